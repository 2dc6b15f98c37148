using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Factories;

namespace IxnoVik.Entities.ItemManagement.Items
{
	/// <summary>
	/// Remote mine: a press lays a mine behind the player and starts the cooldown; the next press
	/// sets it off (Mine.Activate). While a mine waits for its detonation Detonator is set, and
	/// Inventory keeps the item icon shown during the cooldown.
	/// </summary>
	public class MineItem : GenericItem, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields

		/// <summary>
		/// True while a laid mine waits to be set off.
		/// </summary>
		public static bool Detonator = false;

		private Mine _mine;
		private bool _detonate;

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

		public MineItem(string contentManagerName) :
			this(contentManagerName, true)
		{
		}

		public MineItem(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		public MineItem(MineItem item, bool addToManagers) :
			base(item, addToManagers)
		{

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
			HeatingSpeed = 0f;
			FreshingSpeed = 0f;
			OverHeatingTime = 5f;
			Cooldown = 8f;
			EquipementModel = "equipment1";
			Icon = "Equipment_Mine";
			Price = 400;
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
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("MineItemStaticUnload", UnloadStaticContent);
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
			Detonator = false;
			_mine = null;
			_detonate = false;
		}

		private void CustomActivity()
		{
			// A mine taken back by its pool (end of its life time) can no longer be set off.
			if (_mine != null && !_mine.Used)
			{
				_mine = null;
				Detonator = false;
			}
		}

		private void CustomDestroy()
		{
			Detonator = false;
			_mine = null;
		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{
		}

		#endregion

		public override void UpdateInput()
		{
			isUsed = false;
			_detonate = false;
			if (_locked)
				return;

			bool pushed = SP_Game.CustomInputManager.ButtonPushed(SP_Game.CustomInputManager.GetWeaponButton(associatedButton));
			// With a mine waiting, a press sets it off, cooldown or not; otherwise it lays a new
			// one once the cooldown is over.
			if (Detonator && _mine != null)
				_detonate = pushed;
			else if (!IsCooldowning)
				isUsed = pushed;
		}

		public override void UseItemPlayerSpecific(Player playerReference)
		{
			if (_detonate)
			{
				_mine.Activate();
				_mine = null;
				Detonator = false;
				_detonate = false;
			}
			else if (isUsed)
			{
				_mine = MineFactory.CreateNew();
				_mine.Position = playerReference.Position;
				_mine.Z = 0.1f;
				// Laid just behind the ship.
				_mine.X -= (float)Math.Cos(playerReference.RotationZ);
				_mine.Y -= (float)Math.Sin(playerReference.RotationZ);
				Detonator = true;
			}
		}
	}
}
