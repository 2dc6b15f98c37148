/*
 * Berserk item. A press starts a timer of BerserkTime seconds; while it runs, Player.Berserk is
 * on, the ship model shows the berserk look, and the player's movement speed is multiplied by
 * SpeedBoost on each call. UseItemPlayerSpecific both starts the timer and counts it down by the
 * frame time. StopBerserk ends the effect when the timer runs out, and CustomDestroy calls it too
 * if the item is destroyed mid-effect. The player is stored at start so the effect can be ended
 * without a player argument.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.ItemManagement.Items
{
	/// <summary>
	/// Berserk: a press makes the player berserk for BerserkTime seconds (Player.Berserk). He then
	/// takes no hit and no EMP, his other items are off, and ramming an enemy deals
	/// DamagePerSecond (GameplayScreen collisions).
	/// </summary>
	public class BerserkItem : GenericItem, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields

		/// <summary>
		/// Damage per second dealt to an enemy the berserk player touches.
		/// </summary>
		public static float DamagePerSecond = 300f;

		/// <summary>
		/// Length of one berserk in seconds and the factor applied to movement speed;
		/// PostInitialize puts both back to 5 and 1.2.
		/// </summary>
		public float BerserkTime = 5.0f;
		public float SpeedBoost = 1.2f;

		/// <summary>
		/// Seconds left of the current berserk. Zero or less means none is running, and a new one
		/// can start only then.
		/// </summary>
		private float _timer;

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

		public BerserkItem(string contentManagerName) :
			this(contentManagerName, true)
		{
		}

		public BerserkItem(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		/// <summary>
		/// Copies the two berserk settings after the base copy; _timer is not copied, so the copy
		/// starts with no berserk running.
		/// </summary>
		public BerserkItem(BerserkItem item, bool addToManagers) :
			base(item, addToManagers)
		{
			BerserkTime = item.BerserkTime;
			SpeedBoost = item.SpeedBoost;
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

			// Cooldown of 20 seconds and price of 800. BerserkTime and SpeedBoost are reset here
			// as well, so values copied or changed earlier are replaced whenever PostInitialize
			// runs.
			NeededXP = 20;
			HeatingSpeed = 0f;
			FreshingSpeed = 0f;
			OverHeatingTime = 5f;
			Cooldown = 20f;
			EquipementModel = "equipment1";
			Icon = "Equipment_Berserk";
			Price = 800;
			BerserkTime = 5.0f;
			SpeedBoost = 1.2f;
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
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BerserkItemStaticUnload", UnloadStaticContent);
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
			// Clears any running countdown each time the item is added to the managers, without
			// touching the player's Berserk flag.
			_timer = 0.0f;
		}

		private void CustomActivity()
		{

		}

		private void CustomDestroy()
		{
			// Ends an effect that is still running, so a destroyed item does not leave the player
			// berserk.
			if (_timer > 0.0f)
				StopBerserk();
		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{
		}

		#endregion

		public override void UpdateInput()
		{
			// One press gives one use; input is ignored during cooldown or while locked.
			if (!IsCooldowning && !_locked)
			{
				isUsed = SP_Game.CustomInputManager.ButtonPushed(SP_Game.CustomInputManager.GetWeaponButton(associatedButton));
			}
			else
			{
				isUsed = false;
			}
		}

		public override void UseItemPlayerSpecific(Player playerReference)
		{
			// Starting needs a press, no berserk running and an active player, so a press during a
			// berserk does nothing.
			if (isUsed && _timer <= 0.0f && playerReference.IsActive)
			{
				_player_ref = playerReference;
				_timer = BerserkTime;
				playerReference.Berserk = true;
				playerReference.ShipModel.CurrentSPGModel.EnableHeroBerserk(true);
			}

			// This also runs on the starting call, so the first frame already uses up time and
			// gets the boost. Example: a BerserkTime of 5 with 0.02 second frames gives 250 calls,
			// and each call multiplies the current speed by 1.2, turning 10 into 12.
			if (_timer > 0.0f)
			{
				_timer -= TimeManager.SecondDifference;
				playerReference.CurrentMovementSpeed *= SpeedBoost;
				// Once the count reaches zero or below, the effect ends within the same call.
				if (_timer <= 0.0f)
					StopBerserk();
			}
		}

		/// <summary>
		/// Setting _timer to 0 keeps CustomDestroy from stopping the effect a second time; the null
		/// check covers the case where no player has been stored.
		/// </summary>
		private void StopBerserk()
		{
			_timer = 0.0f;
			if (_player_ref != null)
			{
				_player_ref.Berserk = false;
				_player_ref.ShipModel.CurrentSPGModel.EnableHeroBerserk(false);
			}
		}
	}
}
