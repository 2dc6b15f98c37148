/*
 * Triple shot mode: it sets the player's bullet type to Triple on each frame that meets all of
 * these conditions: its weapon button is held, the item is neither locked nor overheating, and the
 * player is shooting. UpdateInput reads the held button and the heat state into isUsed.
 * UseItemPlayerSpecific then narrows isUsed by IsShooting before refreshing the heat timer and
 * switching the bullet type. Heat figures come from PostInitialize, and CustomInitialize marks the
 * item as not time-paradox dependant on every add to the managers.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.Bullets;

namespace IxnoVik.Entities.ItemManagement.Items
{
	/// <summary>
	/// Triple shot mode: while the button is held with the main weapon firing, the player fires
	/// triple bullets (three at once; big ones when TripleBullet.TripleType is Big). It heats while
	/// in use.
	/// </summary>
	public class TripleShoot : GenericItem, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields


		/// <summary>
		/// Per-type static state: the lock guards unload registration, and the flags keep
		/// LoadStaticContent to one run until UnloadStaticContent resets them.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		#endregion

		#region Initialize

		/// <summary>
		/// Forwards to GenericItem's static name, so changing it here changes it for all item
		/// types.
		/// </summary>
		public static new string ContentManagerName
		{
			get { return GenericItem.ContentManagerName; }
			set { GenericItem.ContentManagerName = value; }
		}

		public TripleShoot(string contentManagerName) :
			this(contentManagerName, true)
		{
		}

		public TripleShoot(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		public TripleShoot(TripleShoot item, bool addToManagers) :
			base(item, addToManagers)
		{

		}

		protected override void InitializeEntity(bool addToManagers)
		{
			// Static content is loaded under the shared name before base initialization runs.
			LoadStaticContent(ContentManagerName);
			base.InitializeEntity(addToManagers);
		}

		public override void AddToManagers(Layer layerToAddTo)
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

			// Set after the base values. Heating and cooling at 30 with no Cooldown mean the mode
			// stops through IsOverHeating in UpdateInput.
			NeededXP = 15;
			HeatingSpeed = 30f;
			FreshingSpeed = 30f;
			OverHeatingTime = 6f;
			Cooldown = 0f;
			EquipementModel = "equipment1";
			Icon = "Equipment_Triple_Shoot";
			Price = 600;
			New = false;
		}

		public override void AddToManagersBottomUp(Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);

			float storeRotationX = RotationX;
			float storeRotationY = RotationY;
			float storeRotationZ = RotationZ;
			float storeX = X;
			float storeY = Y;
			float storeZ = Z;
			this.X = 0f;
			this.Y = 0f;
			this.Z = 0f;
			this.RotationX = 0;
			this.RotationY = 0;
			this.RotationZ = 0;
			X = storeX;
			Y = storeY;
			Z = storeZ;
			RotationX = storeRotationX;
			RotationY = storeRotationY;
			RotationZ = storeRotationZ;
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Positions are brought up to date through the attachment hierarchy before the entity
			// leaves automatic updating.
			this.ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
		}

		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			// The flag is set before the lock, so later calls do nothing. The callback is skipped
			// for the global content manager and registered at most once.
			if (IsStaticContentLoaded == false)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload &&
						ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TripleShootStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static void UnloadStaticContent()
		{
			// Resetting both flags makes the next load register the unload callback again.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}

		private object GetMember(string memberName)
		{
			return null;
		}

		/// <summary>
		/// Runs from AddToManagers, after the base registration, each time the item is added.
		/// </summary>
		private void CustomInitialize()
		{
			// Like the other shot modes, it is not affected by time paradox.
			this.TimeParadoxDependant = false;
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

		#endregion

		public override void UpdateInput()
		{
			if (!_locked)
			{
				// The mode stays on while the button is held and drops out once overheating.
				isUsed = SP_Game.CustomInputManager.ButtonDown(SP_Game.CustomInputManager.GetWeaponButton(associatedButton)) && !IsOverHeating;
			}
		}

		public override void UseItemPlayerSpecific(Player playerReference)
		{
			// Only while the main weapon fires.
			this.isUsed &= playerReference.IsShooting;
			// Because of the &= above, holding the button while not shooting leaves isUsed false,
			// and the heat timer and bullet type stay untouched.
			if (this.isUsed)
			{
				// Refreshed to HEATING_MIN_ACTIVE_TIME on every frame of use.
				this._min_heat_timer = HEATING_MIN_ACTIVE_TIME;
				playerReference.BulletManager.CurrentBulletType = BulletManager.BulletType.Triple;
			}
		}
	}
}
