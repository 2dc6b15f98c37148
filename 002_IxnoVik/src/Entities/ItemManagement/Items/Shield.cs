using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.ItemManagement.Items
{
	/// <summary>
	/// Energy shield: while the button is held the player's shield is up (Player.ShieldActive, which
	/// also shows it). The screens bounce enemies off ShieldCollision and let enemy bullets break on
	/// it; with MirrorShield set (MirrorShieldUpgrade) the bullets are sent back. It heats while in
	/// use, and an EMP bullet overheats it at once.
	/// </summary>
	public class Shield : GenericItem, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields

		/// <summary>
		/// Set each frame by MirrorShieldUpgrade; cleared when a shield is added to the managers.
		/// </summary>
		public static bool MirrorShield = false;

		/// <summary>
		/// Radius of the shield around the player, the size of the shield effect drawn by Player.
		/// </summary>
		public float ShieldRadius = 1.5f;

		private Circle _shield_collision;

		public Circle ShieldCollision { get { return _shield_collision; } }

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		#endregion

		#region Initialize

		public static new string ContentManagerName
		{
			get { return GenericItem.ContentManagerName; }
			set { GenericItem.ContentManagerName = value; }
		}

		public Shield(string contentManagerName) :
			this(contentManagerName, true)
		{
		}

		public Shield(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		public Shield(Shield item, bool addToManagers) :
			base(item, addToManagers)
		{
			ShieldRadius = item.ShieldRadius;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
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

			NeededXP = 15;
			HeatingSpeed = 25f;
			FreshingSpeed = 20f;
			OverHeatingTime = 5f;
			Cooldown = 0f;
			EquipementModel = "equipment1";
			Icon = "Equipment_Shield";
			Price = 500;
			ShieldRadius = 1.5f;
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
			this.ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
		}

		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (IsStaticContentLoaded == false)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload &&
						ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ShieldStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}

		private object GetMember(string memberName)
		{
			return null;
		}

		private void CustomInitialize()
		{
			MirrorShield = false;
			_shield_collision = new Circle();
			_shield_collision.Radius = ShieldRadius;
		}

		private void CustomActivity()
		{

		}

		private void CustomDestroy()
		{
			if (_player_ref != null)
				_player_ref.ShieldActive = false;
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
			_player_ref = playerReference;
			if (!playerReference.IsActive)
				this.isUsed = false;

			if (this.isUsed)
				this._min_heat_timer = HEATING_MIN_ACTIVE_TIME;

			playerReference.ShieldActive = this.isUsed;
			_shield_collision.Position = playerReference.Position;
		}

		public override void PlayerEMP()
		{
			base.PlayerEMP();
			if (_player_ref != null)
				_player_ref.ShieldActive = false;
		}
	}
}
