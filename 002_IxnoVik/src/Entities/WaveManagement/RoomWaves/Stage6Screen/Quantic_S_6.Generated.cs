/*
 * Sets up the room Quantic_S_6 on top of BaseRoomWaves. It creates the wave, score-level and
 * destructible-pointer lists, builds five ScoreLevel children with fixed thresholds and rewards,
 * and sets the room's camera bounds and timers. Each override extends a base lifecycle step:
 * initialization fills the lists before handing off to the base, and AddToManagers attaches the
 * five levels to this object. Activity also updates the score levels and both pointer lists, and
 * Destroy tears down every child list after the base cleanup. The class keeps its own static
 * content flags and unload registration, apart from the base class's.
 */
#region Using Statements
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Content;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Utilities;
using FlatRedBall.Math.Splines;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.Screens;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities;
using IxnoVik.Factories;
#endregion

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	public partial class Quantic_S_6 : BaseRoomWaves
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Both accessors forward to the base static property, so the two classes read and
            // write one shared value.
            get
            {
                return BaseRoomWaves.ContentManagerName;
            }
            set
            {
                BaseRoomWaves.ContentManagerName = value;
            }
        }

		#region Constructors
        
        public Quantic_S_6(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }

        /// <summary>
        /// By the time this body runs, the base constructor has already called the overridden
        /// InitializeEntity. The levels therefore exist and, when addToManagers is true, are
        /// already attached.
        /// </summary>
        public Quantic_S_6(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// Called from the base constructor. The lists and Level1 to Level5 must be created before
        /// base.InitializeEntity, because that call runs PostInitialize, which writes to the
        /// levels, and AddToManagers, which attaches them.
        /// </summary>
        protected override void InitializeEntity (bool addToManagers)
        {
            // This resolves to this class's static loader. base.InitializeEntity then runs the
            // base class's loader as well, each with its own flags.
            LoadStaticContent(ContentManagerName);

            // Initialize the PositionedObjectLists even if this is not an XML created Entity.  This allows Entities to programmatically
            // create children without having to worry about whether the XML created a variable referencing the empty list.
            mWaves = new PositionedObjectList<Wave>();
			mScoreLevels = new PositionedObjectList<ScoreLevel>();


            // Created with addToManagers false, so the levels are registered only when
            // AddToManagersBottomUp adds them to the chosen layer.
            Level1 = new ScoreLevel(ContentManagerName, false);
            Level1.Name = "Level1";

            Level2 = new ScoreLevel(ContentManagerName, false);
            Level2.Name = "Level2";

            Level3 = new ScoreLevel(ContentManagerName, false);
            Level3.Name = "Level3";

            Level4 = new ScoreLevel(ContentManagerName, false);
            Level4.Name = "Level4";

            Level5 = new ScoreLevel(ContentManagerName, false);
            Level5.Name = "Level5";

            mObjectToDestroyList = new PositionedObjectList<DestructibleObjectPointer>();
			mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();



            // The order sets the index: Level1 is ScoreLevels[0] and Level5 is ScoreLevels[4],
            // which the base Generate methods index directly.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);





            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// Stores the layer, then the base call registers this object, runs this class's
        /// AddToManagersBottomUp and then the base CustomInitialize. This class's CustomInitialize
        /// runs last.
        /// </summary>
        public override void AddToManagers (Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);


            CustomInitialize();
        }


        /// <summary>
        /// The base activity updates the waves first. The remaining lists are then walked from the
        /// end, so an item removed during its own Activity does not make the loop skip the next
        /// one.
        /// </summary>
        public override void Activity ()
        {
            base.Activity();

			for (int i = mScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < mScoreLevels.Count)
				{
					// Activity calls might destroy the object, so this
					// for loop checks to make sure the object still exists
					// before calling activity.
					mScoreLevels[i].Activity();
				}
			}

			for (int i = mObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < mObjectToDestroyList.Count)
				{
					// Activity calls might destroy the object, so this
					// for loop checks to make sure the object still exists
					// before calling activity.
					mObjectToDestroyList[i].Activity();
				}
			}

			for (int i = mObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < mObjectToDefendList.Count)
				{
					// Activity calls might destroy the object, so this
					// for loop checks to make sure the object still exists
					// before calling activity.
					mObjectToDefendList[i].Activity();
				}
			}


            CustomActivity();
        }

		/// <summary>
		/// The base destroy first removes this object from SpriteManager and clears the
		/// DestructibleObject lists. Children are then destroyed from the last index down, so a
		/// list that shrinks during the loop does not skip entries.
		/// </summary>
		public override void Destroy()
		{
            base.Destroy();


            for (int i = Waves.Count - 1; i > -1; i--)
            {
                Waves[i].Destroy();
            }


            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                ScoreLevels[i].Destroy();
            }

            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                ObjectToDestroyList[i].Destroy();
            }

            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                ObjectToDefendList[i].Destroy();
            }

            CustomDestroy();
        }


        /// <summary>
        /// Runs during base initialization, after the levels exist. The camera limits span X from
        /// -12 to 12 and Y from -35 to -15. Score thresholds rise 0, 8000, 15000, 20000, 25000
        /// while money rewards fall from 50 to 5.
        /// </summary>
        public override void PostInitialize ()
        {
            base.PostInitialize();
            RoomName = "Quantic_S_6";
            BackgroundName = "Quantic_BiSphere";
            CameraMinimumX = -12f;
            CameraMinimumY = -35f;
            CameraMaximumX = 12f;
            CameraMaximumY = -15f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 0f;
            UnlockedItem = "";
            HasLight = false;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;

            Level2.MoneyReward = 20;
            Level2.ScoreValue = 8000;

            Level3.MoneyReward = 15;
            Level3.ScoreValue = 15000;

            Level4.MoneyReward = 10;
            Level4.ScoreValue = 20000;

            Level5.MoneyReward = 5;
            Level5.ScoreValue = 25000;
        }

        /// <summary>
        /// Sets this object's position and rotation to zero while adding and attaching the levels,
        /// then restores them. AttachTo with true computes each level's relative offset from its
        /// current world placement, so attaching while this object is at the origin makes those
        /// offsets equal the levels' own coordinates.
        /// </summary>
        public override void AddToManagersBottomUp (Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldRotationX = RotationX;
            RotationX = 0;
            float oldRotationY = RotationY;
            RotationY = 0;
            float oldRotationZ = RotationZ;
            RotationZ = 0;
            float oldX = X;
            X = 0;
            float oldY = Y;
            Y = 0;
            float oldZ = Z;
            Z = 0;
            Level1.AddToManagers(layerToAddTo);
            // Thresholds and rewards are written again here with the same values as
            // PostInitialize, so any values set before AddToManagers are replaced. Computed
            // thresholds must be written after this step.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // Skips a level that already has a parent, so a repeated call does not reattach it.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 8000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 15000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 20000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 25000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;





        }

        /// <summary>
        /// Leaves this object and every child in the four lists in manual-update mode.
        /// </summary>
        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
            for (int i = 0; i < this.Waves.Count; i++)
            {
                this.Waves[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ScoreLevels.Count; i++)
            {
                this.ScoreLevels[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ObjectToDestroyList.Count; i++)
            {
                this.ObjectToDestroyList[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ObjectToDefendList.Count; i++)
            {
                this.ObjectToDefendList[i].ConvertToManuallyUpdated();
            }
        }
        /// <summary>
        /// Hides the base loader. It uses the same run-once steps, but with its own flags and
        /// unload name, so this class's static state is tracked apart from BaseRoomWaves'.
        /// </summary>
        public static new void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (ContentManagerName != FlatRedBallServices.GlobalContentManager &&
                        mHasRegisteredUnload == false)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_S_6StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool ItemNotFoundInContent = false;
                if (ItemNotFoundInContent && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (ContentManagerName != FlatRedBallServices.GlobalContentManager &&
                            mHasRegisteredUnload == false)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_S_6StaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Registered with the content manager under this class's own name. Clears only this
        /// class's flags.
        /// </summary>
        public static new void UnloadStaticContent ()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
		private object GetMember(string memberName)
		{
			return null;
		}
        #region Private Fields

        /// <summary>
        /// Separate from the base class's private statics of the same names, and shared by all
        /// Quantic_S_6 instances.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;

        // This is used to track if Static Content has been loaded already.
        private static bool IsStaticContentLoaded = false;

        #endregion
        #endregion
	}
}
