/*
 * A shop upgrade that, once applied, multiplies the player's current movement speed by SpeedBonus,
 * which is 1.25 unless changed. InitializeEntity first runs the static content load and then hands
 * off to the base. PostInitialize sets the shop-facing values: the bonus, the icon, a price of 200
 * and a New flag of false. Two static flags track whether content is loaded and whether an unload
 * callback is registered with the named content manager. That callback clears both flags, so the
 * next load repeats the registration.
 */
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Input;

namespace IxnoVik.Entities.ItemManagement.Upgrades
{
	public class SpeedUpgrade : GenericUpgrade, FlatRedBall.Graphics.IDestroyable
	{
        // This is made static so that static lazy-loaded content can access it.
        public new static string ContentManagerName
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
		public SpeedUpgrade(string contentManagerName) : 
			this(contentManagerName, true)
		{
            
		}

        /// <summary>
        /// The multiplier used by ApplyModifierOnPlayer, with 1.0 meaning no change. PostInitialize
        /// resets it to 1.25 and the copy constructor copies it.
        /// </summary>
        public float SpeedBonus= 1.25f;

        /// <summary>
        /// Each upgrade class keeps its own lock and flags; these are not shared with
        /// GenericUpgrade.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        public SpeedUpgrade(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
            ContentManagerName = contentManagerName;
		}	

		protected override void InitializeEntity(bool addToManagers)
		{
            // Loads shared content before base initialization. The call also rewrites the static
            // ContentManagerName.
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
		}

		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);

            // CustomInitialize runs only after the base has added the entity to the managers on
            // the given layer.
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
            // The value is reset here on every post-initialize, so a bonus set earlier or copied
            // in is overwritten with 1.25.
            SpeedBonus = 1.25f;
            Icon = "Upgrade_Speed";
            Price = 200;
            New = false;
        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Second Pass - Setup Relative and Absolute to all 0s before calling Add
            float tempRotationX = this.RotationX;
            float tempRotationY = this.RotationY;
            float tempRotationZ = this.RotationZ;
            float tempX = this.X;
            float tempY = this.Y;
            float tempZ = this.Z;
            // Position and rotation are zeroed and then restored at once; with nothing attached in
            // between, the entity ends where it began.
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            this.X = tempX;
            this.Y = tempY;
            this.Z = tempZ;
            this.RotationX = tempRotationX;
            this.RotationY = tempRotationY;
            this.RotationZ = tempRotationZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are refreshed before the engine stops updating the object, so its last
            // computed position is current.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // The flag is set before the lock is taken, so a second call in the same cycle
                // skips the whole block.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Content under the global manager gets no unload callback, so its loaded flag
                    // is never cleared by an unload.
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SpeedUpgradeStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent register again with whatever
            // content manager it is given.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        object GetMember(string memberName)
        {
            // There are no cases, so every member name yields null.
            switch(memberName)
            {
                default:
                    return null;
            }
        }

		public SpeedUpgrade (SpeedUpgrade item, bool addToManagers): base(item, addToManagers) 
		{
            SpeedBonus = item.SpeedBonus;
		}
		
		private void CustomInitialize ()
		{
		}

        private void CustomActivity()
		{
		}

        private void CustomDestroy()
		{
		}

		
		private static void CustomLoadStaticContent (string contentManagerName)
		{
		}

        public override void ApplyModifierOnPlayer(Player playerReference)
        {
            // Example: a speed of 8 with a bonus of 1.25 becomes 10. A second call multiplies
            // again, giving 12.5.
            playerReference.CurrentMovementSpeed *= SpeedBonus;
        }
	}
}
