/*
 * Defines the maze map supply, priced at 1000, and hooks it into the engine's entity lifecycle.
 * Initialization loads the class's static content once. Adding to managers stores the layer before
 * the base call and runs a local hook after it, and activity and destroy likewise run the base
 * before their hooks. Static loading registers an unload callback with any content manager other
 * than the global one, and that callback clears the loaded flag so the next load starts over. The
 * content manager name is shared with every supply through GenericSupply, while the loaded and
 * registered flags belong to this class alone.
 */
using FlatRedBall;
using FlatRedBall.Graphics;

namespace IxnoVik.Entities.ItemManagement.Supplies
{
	/// <summary>
	/// Maze map ("Supply_Map"): once bought, PlayerDatas.UnlockSupply sets MazeScreen.MapBought and
	/// the maze shows its whole layout.
	/// </summary>
	public class Map : GenericSupply, IDestroyable
	{

		/// <summary>
		/// Reads and writes GenericSupply's static, so setting it here, as each constructor and
		/// LoadStaticContent do, changes the name seen by every supply class.
		/// </summary>
		public static new string ContentManagerName
		{
			get { return GenericSupply.ContentManagerName; }
			set { GenericSupply.ContentManagerName = value; }
		}

        public Map(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public Map(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
			ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
		{
            // Loads static content before the base initialization, so the loaded flag is already
            // set when the base entity sets itself up.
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
            // Assigned after base.PostInitialize so these values replace whatever the base set.
            this.Price = 1000;
            this.Icon = "Supply_Map";
            this.New = false;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Saves position and rotation, zeroes them, then writes the saved values back, so
            // every value ends where it began.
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
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // The flag is set before the lock is taken, so any later call skips registration
                // and the custom load until UnloadStaticContent clears it.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is attached to the global content manager; for any other
                    // manager, mHasRegisteredUnload limits registration to one callback per load
                    // cycle.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("MapStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent call register again with
            // whichever manager name is current then.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            // Returns null for every member name.
            return null;
        }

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

        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
	}
}
