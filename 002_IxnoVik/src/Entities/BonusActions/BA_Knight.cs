/*
 * Holds the engine-facing half of the knight bonus action. Each lifecycle override calls the base
 * class first and then a hook from the other half, so AddToManagers ends by zeroing the shared
 * blade kill counter and every Activity frame checks it. Static content loads once per unload
 * cycle, guarded by a flag that an unload callback clears. The content manager name is stored on
 * GenericBonusAction.
 */
using FlatRedBall;
using FlatRedBall.Graphics;

namespace IxnoVik.Entities.BonusActions
{
	public partial class BA_Knight : GenericBonusAction, FlatRedBall.Graphics.IDestroyable
	{
        public static string ContentManagerName
        {
            get
            {
                return GenericBonusAction.ContentManagerName;
            }
            set
            {
                GenericBonusAction.ContentManagerName = value;
            }
        }

        public BA_Knight (string contentManagerName) 
			: this(contentManagerName, true)
		{
		}

		public BA_Knight (string contentManagerName, bool addToManagers) 
			: base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		
		protected override void InitializeEntity (bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// Called after the base add, and sets the static NbBladeKills back to 0 for all
			// instances at once.
			CustomInitialize();
		}
		
		public override void Activity()
		{
			base.Activity();
			// After base updates, the custom hook compares NbBladeKills with MinKills (8). On the
			// eighth blade kill it sets slot 18 of the arcade bonus flags, shows the validation
			// and restarts the count from 0.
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
            BonusPoints = 500;
            Repetable = true;
        }

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);

			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			
			float oldPositionX = X;
			float oldPositionY = Y;
			float oldPositionZ = Z;
			
			X = 0;
			Y = 0;
			Z = 0;
			
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
			
			X = oldPositionX;
			Y = oldPositionY;
			Z = oldPositionZ;
			
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
		}

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
		public static void LoadStaticContent (string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			// Setting the flag first means later calls only update the name until
			// UnloadStaticContent clears it.
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        // Registration is skipped for the global content manager, and the lock
                        // keeps the callback from being added twice.
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_KnightStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
			}
		}
        public static void UnloadStaticContent ()
        {
            // Both flags go back to false, so the next load registers the callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember (string memberName)
        {
            return null;
        }
	}
}
