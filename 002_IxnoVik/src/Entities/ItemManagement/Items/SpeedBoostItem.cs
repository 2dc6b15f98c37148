/*
 * Dash item: a press outside cooldown, with the player active, starts a BoostTime countdown.
 * During the countdown the player's CurrentMovementSpeed is multiplied by SpeedBoost each frame.
 * BA_Nitro.NitroStart holds where the dash began, and BA_Nitro.NitroDist holds the straight-line
 * distance from there. Both are reset when the boost ends or when the item is destroyed mid-boost.
 * UpdateInput supplies the press edge, and UseItemPlayerSpecific both starts and advances the
 * countdown, so the boost only runs down while that method is called.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.BonusActions;

namespace IxnoVik.Entities.ItemManagement.Items
{
	/// <summary>
	/// Dash ("Equipment_Dash"): a press multiplies the player's speed by SpeedBoost for BoostTime
	/// seconds. The distance covered during the boost is kept in BA_Nitro (NitroStart is the start
	/// point while a boost runs, zero otherwise).
	/// </summary>
	public class SpeedBoostItem : GenericItem, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields

		/// <summary>
		/// Defaults that PostInitialize assigns again; the copy constructor copies both from the
		/// source item.
		/// </summary>
		public float BoostTime = 1.5f;
		public float SpeedBoost = 2.0f;

		/// <summary>
		/// Seconds of boost left; zero means no boost is running.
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

		public SpeedBoostItem(string contentManagerName) :
			this(contentManagerName, true)
		{
		}

		public SpeedBoostItem(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		public SpeedBoostItem(SpeedBoostItem item, bool addToManagers) :
			base(item, addToManagers)
		{
			BoostTime = item.BoostTime;
			SpeedBoost = item.SpeedBoost;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			// Static content is loaded under the shared name before base initialization.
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
			HeatingSpeed = 0f;
			FreshingSpeed = 0f;
			OverHeatingTime = 5f;
			// No heat is used; the 6-second Cooldown blocks presses through IsCooldowning in
			// UpdateInput.
			Cooldown = 6f;
			EquipementModel = "equipment1";
			Icon = "Equipment_Dash";
			Price = 300;
			BoostTime = 1.5f;
			SpeedBoost = 2.0f;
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
			// Dependencies are updated before manual updating begins so positions are current.
			this.ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
		}

		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			// The body runs once per load cycle, and the unload callback is never registered for
			// the global content manager.
			if (IsStaticContentLoaded == false)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload &&
						ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SpeedBoostItemStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static void UnloadStaticContent()
		{
			// Clearing both flags lets the next load run and register again.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}

		private object GetMember(string memberName)
		{
			return null;
		}

		private void CustomInitialize()
		{
			// Reset on every AddToManagers, so a re-added item starts with no boost running.
			_timer = 0.0f;
		}

		private void CustomActivity()
		{

		}

		private void CustomDestroy()
		{
			// BA_Nitro's values are cleared only when a boost was running, so destroying an idle
			// item leaves them as they are.
			if (_timer > 0.0f)
			{
				BA_Nitro.NitroStart = Vector3.Zero;
				BA_Nitro.NitroDist = 0f;
			}
			_timer = 0.0f;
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
			if (isUsed && playerReference.IsActive)
			{
				// The countdown and the measuring start are both taken from this frame, and the
				// countdown runs in the block below.
				_timer = BoostTime;
				BA_Nitro.NitroStart = playerReference.Position;
				BA_Nitro.NitroDist = 0f;
			}

			if (_timer > 0.0f)
			{
				// Counts down by frame time: at 60 frames per second each step takes about 0.0167,
				// so a 1.5-second boost lasts about 90 frames.
				_timer -= TimeManager.SecondDifference;
				// Applied before the expiry check, so the frame that takes the timer to zero or
				// below is still boosted.
				playerReference.CurrentMovementSpeed *= SpeedBoost;
				// Straight-line distance, not path length: from a start at (0, 0, 0) to (3, 4, 0)
				// it is 5.
				BA_Nitro.NitroDist = Vector3.Distance(BA_Nitro.NitroStart, playerReference.Position);

				if (_timer <= 0.0f)
				{
					// Clamped so a negative remainder such as -0.006 becomes zero, and the next
					// frame's check sees no boost.
					_timer = 0.0f;
					BA_Nitro.NitroStart = Vector3.Zero;
					BA_Nitro.NitroDist = 0f;
				}
			}
		}
	}
}
