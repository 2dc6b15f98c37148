/*
 * Defines the Key supply, a GenericSupply whose only settings of its own are applied in
 * PostInitialize: a price of 3000, an icon name and a cleared New flag. Construction goes through
 * InitializeEntity, which loads static content before running the base initialization.
 * AddToManagers records the layer, defers to the base and then calls the empty CustomInitialize
 * hook, and Activity and Destroy likewise run the base behaviour before their empty hooks. A
 * loaded flag, an unload-registered flag and a lock object are static and shared by every Key, and
 * UnloadStaticContent clears both flags once the owning content manager unloads.
 */
#region using Statements

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Utilities;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;

using IxnoVik.Entities;
using IxnoVik.Entities.ItemManagement.Supplies;

using FlatRedBall.Graphics;
using IxnoVik.Entities;
using IxnoVik.Entities.ItemManagement.Supplies;

using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using IxnoVik.Entities;
using IxnoVik.Entities.ItemManagement.Supplies;

#endregion

namespace IxnoVik.Entities.ItemManagement.Supplies
{
	public class Key : GenericSupply, IDestroyable
	{
        #region Fields

        #endregion

        #region Events

        #endregion

        private void CustomInitialize()
        {
        }

        private void CustomActivity()
        {
        }

        private void CustomDestroy()
        {
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

		/// <summary>
		/// Hides the base property but forwards both get and set to GenericSupply's static, so
		/// every supply type shares one value; constructing a Key with "Stage1" also changes what
		/// other GenericSupply subclasses read.
		/// </summary>
		public static new string ContentManagerName
		{
			get { return GenericSupply.ContentManagerName; }
			set { GenericSupply.ContentManagerName = value; }
		}
        
		#region Initialize

        /// <summary>
        /// Convenience overload that always asks for the entity to be added to the managers.
        /// </summary>
        public Key(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public Key(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
			// Stores the name in the shared static after the base constructor has returned.
			ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
		{
            // Static content is loaded before base initialization, so it is ready for anything the
            // base sets up.
            LoadStaticContent(ContentManagerName);
			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (Layer layerToAddTo)
		{
            // The layer is recorded before the base call so that the base and the custom code can
            // both read it.
            LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
            // Runs last, when the entity is already registered with the managers.
            CustomInitialize();
		}
        
		#endregion
		
		#region Activity
		
		public override void Activity()
		{
			base.Activity();
            // After all other activity is finished, this customActivity method will be 
            // called.  This can be used for logic which does not want to be overridden 
            // in inherited entities.
            CustomActivity();
        }
		
		#endregion

        #region Destroy

		public override void Destroy()
		{
			base.Destroy();
            CustomDestroy();
		}

        #endregion

        public override void PostInitialize()
        {
            base.PostInitialize();
            // These are assigned after base.PostInitialize, so they replace whatever values the
            // base sets.
            this.Price = 3000;
            this.Icon = "Supply_Key";
            this.New = false;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float RelativeRotationX = this.RotationX, RelativeRotationY = this.RotationY, RelativeRotationZ = this.RotationZ;
            float RelativeX = this.X, RelativeY = this.Y, RelativeZ = this.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            this.X = RelativeX;
            this.Y = RelativeY;
            this.Z = RelativeZ;
            this.RotationX = RelativeRotationX;
            this.RotationY = RelativeRotationY;
            this.RotationZ = RelativeRotationZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are brought up to date first, so the position that SpriteManager stops
            // updating is current.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            // The name is overwritten on every call, even when the content is already loaded.
            ContentManagerName = contentManagerName;
            // Only the first call after a load or an unload does any work; later calls return at
            // once.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                bool registerUnload = false;
                lock (mLockObject)
                {
                    // Registration happens once per load and is skipped for the global content
                    // manager; the flag is tested and set inside the lock, so two concurrent
                    // callers do not both register.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("KeyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                if ((registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager))
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("KeyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent call load again and register a
            // fresh unload callback.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        /// <summary>
        /// No member names are mapped, so any name yields null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch (memberName)
            {
            }
            return null;
        }
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
	}
}
