namespace IxnoVik.Entities.ItemManagement.Upgrades
{
	using FlatRedBall;
	using FlatRedBall.Graphics;
	using FlatRedBall.Math.Geometry;
	using FlatRedBall.Math.Splines;

	using Keys = Microsoft.Xna.Framework.Input.Keys;

	/// <summary>
	/// Upgrade that speeds up firing. Its defaults come from PostInitialize, which the base
	/// constructor calls.
	/// </summary>
	public class RapidShootUpgrade : GenericUpgrade, IDestroyable
	{
		// This is made global so that static lazy-loaded content can access it.
		public static new string ContentManagerName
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
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;

		#region Fields

	/// <summary>
	/// Field initializers run before the base constructor, so this value already exists when
	/// PostInitialize is reached from it.
	/// </summary>
	public float ShootSpeedBonus = 1.25f;

		private static bool IsStaticContentLoaded = false;

		#endregion

		#region Initialize Methods

		public RapidShootUpgrade(string contentManagerName) : this(contentManagerName, true)
		{
			
		}

        public RapidShootUpgrade (string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers)
        {
			ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// Runs this class's static load first, then the base load through base.InitializeEntity.
        /// Each class keeps its own loaded flag.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
			LoadStaticContent(ContentManagerName);

 
            base.InitializeEntity(addToManagers);

        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;


			base.AddToManagers(layerToAddTo);
			// Base AddToManagers has already run GenericUpgrade's private CustomInitialize. This
			// call runs RapidShootUpgrade's own.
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
			// Must match a case in GetUpgradeUV for the icon to get its own sheet cell.
			Icon = "Upgrade_Shoot_Speed";
			ShootSpeedBonus = 1.25f;
			Price = 300;
			New = false;
		}

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
			// We want the rotation to be correct when the child is attached.  Therefore, we're going to save off the RX, RY, RZ here
			// then apply them after the child is attached.  Eventually we'll want to have a better solution for this that doesn't require
			// this awkward unattach, apply, then re-attach.
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;

			X = 0.0f;
			Y = 0.0f;
			Z = 0.0f;
			RotationX = 0.0f;
			RotationY = 0.0f;
			RotationZ = 0.0f;
			X = oldX;
			Y = oldY;
			Z = oldZ;

			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;

        }

		public override void ConvertToManuallyUpdated()
		{
			// This should happen before conversion just in case
			// this is a child entity attached to a parent.  In this case
			// it needs to update parent information.
            base.ConvertToManuallyUpdated();


			this.ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
		}

		public static new void LoadStaticContent(string contentManagerName)
		{
            ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;

			lock (mLockObject)
			{
				if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
				{
					FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("RapidShootUpgradeStaticUnload", UnloadStaticContent);
					mHasRegisteredUnload = true;
				}
			}

				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static new void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
		

			mHasRegisteredUnload = false;
		}

		private object GetMember(string memberName)
		{
			return null;
		}

		#endregion

		#region Utility Methods

		#endregion

		#region Container Methods

		#endregion

		#region Public Methods

		#endregion

		#region Event Handlers


		#endregion

        #region Constructeur
        public RapidShootUpgrade(RapidShootUpgrade item, bool addToManagers) : base(item, addToManagers)
        {
            // Set after the base copy, so it replaces the 1.25 that PostInitialize wrote.
            this.ShootSpeedBonus = item.ShootSpeedBonus;
        }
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
		#region Helper Methods
		public override void ApplyModifierOnPlayer(Player playerReference)
        {
            // Dividing compounds with each application: 1.0 becomes 0.8, then 0.64 after a second
            // one. A ShootSpeedBonus of 0 would give infinity.
            playerReference.ShootSpeedCumulatedModifier /= ShootSpeedBonus;
		}
		#endregion
	}
}
