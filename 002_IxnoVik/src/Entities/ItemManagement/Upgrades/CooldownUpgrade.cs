/*
 * Defines an upgrade entity that, when applied, overwrites the static cooldown modifier on
 * GenericItem with its own CooldownDiviser value. PostInitialize sets its icon key, the 1.34
 * divisor, a price of 350, and clears New. Each lifecycle override calls GenericUpgrade first and
 * then an empty Custom hook. Static content loading is guarded by class-wide flags, which an
 * unload callback clears.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Math;

using Microsoft.Xna.Framework;
using Color = Microsoft.Xna.Framework.Color;
using Keys = Microsoft.Xna.Framework.Input.Keys;

using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage2Screen;
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen;

using IxnoVik.Screens;

namespace IxnoVik.Entities.ItemManagement.Upgrades
{
	public class CooldownUpgrade : GenericUpgrade, FlatRedBall.Graphics.IDestroyable
	{
		/// <summary>
		/// Initialization logic which is execute only one time for this Entity (unless the Entity is pooled).
		/// This method is called when the Entity is added to managers. Entities which are instantiated but not
		/// added to managers will not have this method called.
		/// </summary>
		private void CustomInitialize()
		{


		}

		/// <summary>
		/// Runs at the end of Activity, after base.Activity, and is empty, so the upgrade adds
		/// nothing per frame of its own.
		/// </summary>
		private void CustomActivity()
		{
        
		}

		private void CustomDestroy()
		{


		}

        /// <summary>
        /// Reached from LoadStaticContent only on the first load, or on the first load after
        /// UnloadStaticContent has cleared the flag.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }

        #region Fields

        /// <summary>
        /// Changing only this initializer has no lasting effect, because PostInitialize assigns
        /// 1.34 again.
        /// </summary>
        public float CooldownDiviser = 1.34f;

        #endregion


        /// <summary>
        /// The target is a static member, so the value applies to every GenericItem at once and
        /// playerReference is not read. It is a plain assignment, so applying the upgrade twice
        /// leaves 1.34 and does not stack.
        /// </summary>
        public override void ApplyModifierOnPlayer(Player playerReference)
        {
            IxnoVik.Entities.ItemManagement.Items.GenericItem.CooldownModifier = CooldownDiviser;
        }
        /// <summary>
        /// Forwards to GenericUpgrade's static property, so a set through this class changes the
        /// name that every reader of GenericUpgrade.ContentManagerName sees.
        /// </summary>
        public static string ContentManagerName
		{
			get
			{
				return GenericUpgrade.ContentManagerName;
			}
			set
			{
				GenericUpgrade.ContentManagerName = value;
			}
		}

        public CooldownUpgrade(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }

        public CooldownUpgrade(CooldownUpgrade item, bool addToManagers) : base(item, addToManagers)
        {

            // The base copy runs first, then the divisor is copied, so a clone applies the same
            // modifier.
            CooldownDiviser = item.CooldownDiviser;

        }

        public CooldownUpgrade(string contentManagerName, bool addToManagers)
			: base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content is loaded before base initialization, so the unload callback is
            // registered before the rest of the entity is set up.
            LoadStaticContent(ContentManagerName);

			base.InitializeEntity(addToManagers);

		}
		
		public override void AddToManagers (Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		
		public override void Activity()
		{
            base.Activity();
            
            CustomActivity();
		}
		
		public override void Destroy()
		{
            base.Destroy();
            


            CustomDestroy();

		}

        public override void PostInitialize()
        {
            base.PostInitialize();
            // These run after base.PostInitialize and therefore replace any values GenericUpgrade
            // gave the same members.
            this.Icon = "Upgrade_Cooldown";
            this.CooldownDiviser = 1.34F;
            this.Price = 350;
            this.New = false;
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Position and rotation are saved, zeroed and restored with nothing attached in
            // between, so the entity ends with the transform it started with.
            float oldX = RotationX;
            float oldY = RotationY;
            float oldZ = RotationZ;
            float oldXVal = X;
            float oldYVal = Y; 
            float oldZVal = Z;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            X = oldXVal;
            Y = oldYVal;
            Z = oldZVal;
            RotationX = oldX;
            RotationY = oldY;
            RotationZ = oldZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Brings this object's and its children's transforms up to date before automatic
            // updating stops, so the values that stay in place are current ones.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            // The name is overwritten on every call. Only the first call, or the first after
            // UnloadStaticContent, registers the callback and runs CustomLoadStaticContent.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is registered for the global content manager, and
                    // mHasRegisteredUnload keeps the same key from being added twice.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("CooldownUpgradeStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool reduceMemoryUsageOfQuadTrees = false;
                if (reduceMemoryUsageOfQuadTrees && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("CooldownUpgradeStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Registered with the content manager as its unload method. Clearing both flags lets the
        /// next LoadStaticContent register again and rerun the custom load.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        /// <summary>
        /// The switch has no cases, so every name returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }

        /// <summary>
        /// Class-wide state shared by all instances: the lock guards registration, and the two
        /// flags are set by LoadStaticContent and cleared by UnloadStaticContent.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
	}
}
