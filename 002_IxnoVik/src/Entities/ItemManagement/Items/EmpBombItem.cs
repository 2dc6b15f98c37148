/*
 * EMP bomb item: each press of its weapon button outside cooldown and lock creates an EMPZone from
 * its factory at the player's position. UpdateInput sets isUsed from the button's press edge, and
 * UseItemPlayerSpecific spawns a zone when it is set, so one press yields one zone. It has no
 * particles or sound of its own, and its custom hooks are empty. It differs from BombItem in its
 * 15-second Cooldown, icon, price and spawned entity.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Factories;

namespace IxnoVik.Entities.ItemManagement.Items
{
	/// <summary>
	/// EMP bomb: a press sets off an EMP wave at the player's position; the growing EMPZone stuns
	/// every enemy it reaches.
	/// </summary>
	public class EmpBombItem : GenericItem, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields


		/// <summary>
		/// Per-type static state: the lock guards registering the unload callback, and the flags
		/// keep LoadStaticContent's body to one run until UnloadStaticContent resets them.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		#endregion

		#region Initialize

		/// <summary>
		/// Forwards to GenericItem's static name, so the constructor's assignment changes it for
		/// every item type.
		/// </summary>
		public static new string ContentManagerName
		{
			get { return GenericItem.ContentManagerName; }
			set { GenericItem.ContentManagerName = value; }
		}

		public EmpBombItem(string contentManagerName) :
			this(contentManagerName, true)
		{
		}

		public EmpBombItem(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		public EmpBombItem(EmpBombItem item, bool addToManagers) :
			base(item, addToManagers)
		{

		}

		protected override void InitializeEntity(bool addToManagers)
		{
			// Runs before base initialization, with the name the constructors have set.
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

			// Applied after base.PostInitialize so they override it. Heat values are zero, and the
			// 15-second Cooldown is what blocks presses in UpdateInput.
			NeededXP = 15;
			HeatingSpeed = 0f;
			FreshingSpeed = 0f;
			OverHeatingTime = 5f;
			Cooldown = 15f;
			EquipementModel = "equipment1";
			Icon = "Equipment_EMP_Bomb";
			Price = 500;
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
			// Dependencies are updated first so the entity keeps up-to-date positions once it is
			// no longer updated automatically.
			this.ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
		}

		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			// The body runs once per load cycle. The unload callback is skipped for the global
			// content manager and registered only if not already registered.
			if (IsStaticContentLoaded == false)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload &&
						ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EmpBombItemStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static void UnloadStaticContent()
		{
			// Resetting both flags lets a later load register the callback again.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}

		private object GetMember(string memberName)
		{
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
			if (isUsed)
			{
				// Each use spawns its own zone at the player's position, placed at Z 0.1.
				EMPZone zone = EMPZoneFactory.CreateNew();
				zone.Position = playerReference.Position;
				zone.Z = 0.1f;
			}
		}
	}
}
