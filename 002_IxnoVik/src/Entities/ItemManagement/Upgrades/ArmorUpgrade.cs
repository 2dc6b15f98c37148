using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.AI.Pathfinding;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Screens;
using IxnoVik.Entities;
using IxnoVik.Entities.ItemManagement;
using FlatRedBall.Graphics;
using FlatRedBall.Data;
using FlatRedBall.Math.Collision;
namespace IxnoVik.Entities.ItemManagement.Upgrades
{
	/// <summary>
	/// Shop upgrade shown with icon "Upgrade_Armor", priced at 200, twice the circle attack
	/// upgrade. It gives the player armour once per instance.
	/// </summary>
	public class ArmorUpgrade : GenericUpgrade, FlatRedBall.Graphics.IDestroyable
	{
		

        /// <summary>
        /// Whether the modifier associated with the item has already been applied
        /// </summary>
        private bool _modifier_applied;

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		public ArmorUpgrade(ArmorUpgrade item, bool addToManagers) : 
				base(item, addToManagers)
		{
			// The copy starts unapplied. The source's flag is not carried over, so a copied
			// upgrade can give armour again.
			_modifier_applied = false;
		}
		
		private void CustomInitialize()
		{
            // CustomInitialize runs on every AddToManagers, so re-adding this instance lets the
            // armour be applied once more.
            _modifier_applied = false;
			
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

        /// <summary>
        /// Apply the item modifier on a player
        /// </summary>
        public override void ApplyModifierOnPlayer(Player playerReference)
        {
            // Later calls do nothing, even with a different player. A null player throws on the
            // first call before the flag is set, so the next call tries again.
            if (!_modifier_applied)
            {
                playerReference.ActiveArmor();
                _modifier_applied = true;
            }
        }

		public static string ContentManagerName
		{
			get
			{
				return IxnoVik.Entities.ItemManagement.Upgrades.GenericUpgrade.ContentManagerName;
			}
			set
			{
				IxnoVik.Entities.ItemManagement.Upgrades.GenericUpgrade.ContentManagerName = value;
			}
		}
		public ArmorUpgrade(string contentManagerName) : 
				this(contentManagerName, true)
		{
		}
		public ArmorUpgrade(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			// This writes the static shared by every upgrade type through GenericUpgrade.
			ContentManagerName = contentManagerName;
		}
		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			base.InitializeEntity(addToManagers);
		}
		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// Resets the applied flag after the base has added the entity.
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
			this.Icon = "Upgrade_Armor";
			this.Price = 200;
			this.New = false;
		}
		
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
			base.AddToManagersBottomUp(layerToAddTo);
            #region Set Variables
            // A child attached here must sit between the zeroing and the restore, so its offset is
            // taken from the origin.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            {
                this.X = 0;
                this.Y = 0;
                this.Z = 0;
                this.RotationX = 0;
                this.RotationY = 0;
                this.RotationZ = 0;
            }
            #endregion
            #region Reassign Old Position Values
            this.X = oldX;
            this.Y = oldY;
            this.Z = oldZ;
            this.RotationX = oldRotationX;
            this.RotationY = oldRotationY;
            this.RotationZ = oldRotationZ;
            #endregion
		}

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are updated before the entity leaves automatic updating.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Runs once until UnloadStaticContent clears the flag. The global content manager gets
            // no unload callback.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ArmorUpgradeStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// This resets static load state only. Each instance's _modifier_applied flag is left
        /// unchanged.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember(string memberName)
        {
            return null;
        }
	}
}
