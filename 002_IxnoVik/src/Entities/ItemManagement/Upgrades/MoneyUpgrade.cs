/*
 * An upgrade entity that, in PostInitialize, sets its Icon key to "Upgrade_Money", its Price to
 * 100 and its New flag to false. It reads and writes the content manager name through
 * GenericUpgrade's static property. InitializeEntity loads the class's static content before
 * handing off to the base initialization. LoadStaticContent and UnloadStaticContent toggle a pair
 * of static flags, so loading again after an unload repeats the unload registration and the custom
 * load step.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.ItemManagement.Upgrades
{
	public class MoneyUpgrade : GenericUpgrade, FlatRedBall.Graphics.IDestroyable
	{
		/// <summary>
		/// Passes an existing instance and the manager flag straight to the GenericUpgrade copy
		/// constructor; no field is copied here.
		/// </summary>
		public MoneyUpgrade(MoneyUpgrade item, bool addToManagers) : base(item, addToManagers)
		{
		}
		#region Variables
		/// <summary>
		/// Static and mutable, so one value is shared by every MoneyUpgrade and by any code that
		/// reads it through the class.
		/// </summary>
		public static bool MONEY_UPGRADE_ON = false;
		public static float MoneyMultiplicator = 2f;

		/// <summary>
		/// Hides the base member with new, but both accessors go to
		/// GenericUpgrade.ContentManagerName, so a write here changes the name seen through the
		/// base class too.
		/// </summary>
		public static new string ContentManagerName
		{
			get { return GenericUpgrade.ContentManagerName; }
			set { GenericUpgrade.ContentManagerName = value; }
		}


		#endregion

		#region Events

		#endregion

		#region Methods
		#region Extra Methods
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
		public override void ApplyModifierOnPlayer(Player playerReference)
		{
		}
		#endregion

		#region Initialize Methods

		public MoneyUpgrade(string contentManagerName) :
			this(contentManagerName, true)
		{


		}

		public MoneyUpgrade(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			// Assigned after the base constructor returns, which leaves the shared static name
			// equal to this instance's manager name.
			ContentManagerName = contentManagerName;
		}

		/// <summary>
		/// Guards the unload registration in LoadStaticContent; the flag below stops a second
		/// registration until UnloadStaticContent clears it.
		/// </summary>
		static object mLockObject = new object();
		static bool mHasRegisteredUnload = false;

		protected override void InitializeEntity(bool addToManagers)
		{

			// Static content is loaded first, so it is in place before base.InitializeEntity runs.
			LoadStaticContent(ContentManagerName);




			base.InitializeEntity(addToManagers);
		}

		public override void AddToManagers(Layer layerToAddTo)
		{
			// The layer is recorded before the base call, and CustomInitialize runs only after the
			// base has added the entity.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}

		#endregion

		#region Activity Methods

		public override void Activity()
		{
			base.Activity();


			CustomActivity();
		}

		#endregion

		#region Destroy Methods

		public override void Destroy()
		{
			base.Destroy();

						CustomDestroy();

				}
		public override void PostInitialize()
		{
			base.PostInitialize();
			// Set after base.PostInitialize, so these values replace whatever the base assigned.
			this.Icon = "Upgrade_Money";
			this.Price = 100;
			this.New = false;

		}
		/// <summary>
		/// Position and rotation are saved, zeroed and restored with nothing attached in between,
		/// so they end where they started.
		/// </summary>
		public override void AddToManagersBottomUp(Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;
			this.X = 0.0F;
			this.Y = 0.0F;
			this.Z = 0.0F;
			this.RotationX = 0.0F;
			this.RotationY = 0.0F;
			this.RotationZ = 0.0F;
			this.X = oldX;
			this.Y = oldY;
			this.Z = oldZ;
			this.RotationX = oldRotationX;
			this.RotationY = oldRotationY;
			this.RotationZ = oldRotationZ;
		}
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Dependencies are brought up to date before the SpriteManager conversion, so the
			// entity's last computed position is the one it keeps.
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					// No unload method is registered on the global content manager; for any other
					// manager it is registered once per load cycle.
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("MoneyUpgradeStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				CustomLoadStaticContent(contentManagerName);


			} // if (!IsStaticContentLoaded)
		} // LoadStaticContent
		public static void UnloadStaticContent()
		{
			// Clearing both flags lets the next LoadStaticContent register the unload method and
			// run CustomLoadStaticContent again.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;


		} // UnloadStaticContent
		private static bool IsStaticContentLoaded = false;
		/// <summary>
		/// The switch has no cases, so every member name returns null.
		/// </summary>
		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}
		#endregion
		#endregion
	}
}
