/*
 * Holds the static state shared by every PowerUpEnemy: the loaded shape collection that each
 * instance clones for its collision, and the position, velocity and rotation defaults of its Loot
 * and AI children. InitializeEntity records those defaults and AddToManagersBottomUp writes them
 * back. LoadStaticContent sets the loaded flags and the shape collection, and UnloadStaticContent
 * clears them.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using SpriteManager = FlatRedBall.SpriteManager;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using FlatRedBall.Input;
using IxnoVik.Factories;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Loots;
using IxnoVik.Performance;
namespace IxnoVik.Entities.Enemies
{
	public partial class PowerUpEnemy
	{
        #region Fields
		
		/// <summary>
		/// Guards the check-and-set of mHasRegisteredUnload in LoadStaticContent, so that two loads
		/// cannot both register the unload callback.
		/// </summary>
		static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
        
        private static FlatRedBall.Math.Geometry.ShapeCollection ShapeCollectionFile;
        
        /// <summary>
        /// These reset values are static, so each new instance's InitializeEntity overwrites them,
        /// and every instance restores its Loot to the latest values when it is added again.
        /// </summary>
        private static float LootXReset;
        private static float LootYReset;
        private static float LootZReset;
        
        private static float LootXVelocityReset;
        private static float LootYVelocityReset;
        private static float LootZVelocityReset;

        
        private static float LootRotationXReset;
        private static float LootRotationYReset;
        private static float LootRotationZReset;
        
        private static float LootRotationXVelocityReset;
        private static float LootRotationYVelocityReset;
        private static float LootRotationZVelocityReset;
        private PowerUpAI mAI;
		
        private static float AIXReset;
        private static float AIYReset;
        private static float AIZReset;
        
        private static float AIXVelocityReset;
        private static float AIYVelocityReset;
        private static float AIZVelocityReset;

        
        private static float AIRotationXReset;
        private static float AIRotationYReset;
        private static float AIRotationZReset;
        
        private static float AIRotationXVelocityReset;
        private static float AIRotationYVelocityReset;
        private static float AIRotationZVelocityReset;
        #endregion

        #region Properties

        /// <summary>
        /// This property has no storage of its own. Reads and writes go to BaseEnemy, so setting it
        /// in LoadStaticContent changes the name that BaseEnemy holds.
        /// </summary>
        public static new string ContentManagerName
        {
            get
            {
                return BaseEnemy.ContentManagerName;
            }
            set
            {
                BaseEnemy.ContentManagerName = value;
            }
        }
        
        public PowerUpAI AI
		{
			get { return mAI; }
		}

		#endregion

        #region Methods

		public static void UnloadStaticContent()
        {

			// Clearing both flags makes the next LoadStaticContent reload the file and register
			// this method again.
			IsStaticContentLoaded = false;
            
			mHasRegisteredUnload = false;

            if(ShapeCollectionFile != null)
            {
                ShapeCollectionFile.RemoveFromManagers(ContentManagerName != "Global");
                ShapeCollectionFile = null;
            }
		} // UnloadStaticContent

		public static object GetStaticMember(string memberName)
        {

            // Only ShapeCollectionFile is exposed; any other name, including null, returns null.
            switch(memberName)
            {
				case "ShapeCollectionFile":
					return ShapeCollectionFile;
            }
            return null;
        }


        private object GetMember(string memberName)
        {
            return null;
        }

        #endregion
	}

}
