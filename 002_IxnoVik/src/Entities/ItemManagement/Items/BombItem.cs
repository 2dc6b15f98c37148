/*
 * Bomb item: each press of its weapon button, outside cooldown and lock, spawns a BombArea from
 * its factory at the player's position. It also replays one shared explosion particle system there
 * and plays a 3D explosion sound. UpdateInput turns the button's press edge into isUsed, and
 * UseItemPlayerSpecific acts on that flag. The particle system is created in CustomInitialize when
 * the item is added to the managers and removed in CustomDestroy. The static load flags belong to
 * this type alone, while ContentManagerName is forwarded to GenericItem's static value.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.ItemManagement.Items
{
	/// <summary>
	/// Bomb: a press blows up a bomb at the player's position; the BombArea blast hits every enemy
	/// and destructible object in its range once.
	/// </summary>
	public class BombItem : GenericItem, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields

		/// <summary>
		/// Created on each AddToManagers and reused for every blast. It is null when RenderManager
		/// returned no system or after Destroy.
		/// </summary>
		private SPG_ParticleHandler _explosion;

		/// <summary>
		/// Static state shared by all BombItem instances. The lock guards registering the unload
		/// callback, and the two flags let LoadStaticContent run its body only once until
		/// UnloadStaticContent clears them.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		#endregion

		#region Initialize

		/// <summary>
		/// Reads and writes GenericItem's static name, so the assignment in the constructor below
		/// changes the value every item type reads.
		/// </summary>
		public static new string ContentManagerName
		{
			get { return GenericItem.ContentManagerName; }
			set { GenericItem.ContentManagerName = value; }
		}

		public BombItem(string contentManagerName) :
			this(contentManagerName, true)
		{
		}

		public BombItem(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		public BombItem(BombItem item, bool addToManagers) :
			base(item, addToManagers)
		{

		}

		protected override void InitializeEntity(bool addToManagers)
		{
			// Static content is loaded under the shared name before the base initialization runs.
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

			// Set after base.PostInitialize so these values replace the base ones. With zero
			// HeatingSpeed and FreshingSpeed, use is limited by the 12-second Cooldown, which
			// UpdateInput checks through IsCooldowning.
			NeededXP = 15;
			HeatingSpeed = 0f;
			FreshingSpeed = 0f;
			OverHeatingTime = 5f;
			Cooldown = 12f;
			EquipementModel = "equipment1";
			Icon = "Equipment_Bomb";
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
			// Positions are brought up to date through the attachment hierarchy before the entity
			// leaves automatic updating, so it keeps current values.
			base.ConvertToManuallyUpdated();
			this.ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
		}

		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			// The flag is set before the lock, so later calls skip the body. The unload callback
			// is registered at most once and never for the global content manager.
			if (IsStaticContentLoaded == false)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload &&
						ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BombItemStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static void UnloadStaticContent()
		{
			// Clearing both flags makes the next LoadStaticContent register the unload callback
			// again.
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}

		private object GetMember(string memberName)
		{
			return null;
		}

		private void CustomInitialize()
		{
			// One system per item, offset to Z 2, which Play later moves to each blast position.
			_explosion = RenderManager.Instance.AddParticlesSystem("Explosion_mine", new Vector3(0, 0, 2));
			if (_explosion != null)
			{
				// Kept alive so the same system is replayed on every bomb.
				_explosion.KeepAlive = true;
			}
		}

		private void CustomActivity()
		{

		}

		private void CustomDestroy()
		{
			if (_explosion != null)
			{
				RenderManager.Instance.RemoveParticle(_explosion);
				// Nulling it keeps a later Destroy or use from touching the removed system.
				_explosion = null;
			}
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
				// Each use creates a fresh BombArea at the player's position, placed at Z 0.1.
				BombArea area = BombAreaFactory.CreateNew();
				area.Position = playerReference.Position;
				area.Z = 0.1f;

				if (_explosion != null)
					_explosion.Play(playerReference.Position);

				// The player's 2D position maps to the emitter's X and Z with Y at 0, so a player
				// at (3, 4) gives an emitter at (3, 0, 4).
				SP_Game.AudioManager.EmitterPosition = new Vector3(playerReference.X, 0, playerReference.Y);
				SP_Game.AudioManager.Play3DSound("Weapon_Mine_Explode_01");
			}
		}
	}
}
