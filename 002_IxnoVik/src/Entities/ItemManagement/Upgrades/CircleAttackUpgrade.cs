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
	/// Shop upgrade shown with icon "Upgrade_CircleAttack", priced at 100.
	/// </summary>
	public class CircleAttackUpgrade : GenericUpgrade, FlatRedBall.Graphics.IDestroyable
	{
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
		
		/// <summary>
		/// Copy constructor. This class holds no state of its own, so copying is left entirely to
		/// GenericUpgrade.
		/// </summary>
		public CircleAttackUpgrade(CircleAttackUpgrade item, bool addToManagers) : 
				base(item, addToManagers)
		{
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

		public override void ApplyModifierOnPlayer(Player playerReference)
		{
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
		public CircleAttackUpgrade(string contentManagerName) : 
				this(contentManagerName, true)
		{
		}
		public CircleAttackUpgrade(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			// The setter writes GenericUpgrade's static, so all upgrade types share one content
			// manager name.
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
			// Runs only after the base has added the upgrade to the managers.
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
			this.Icon = "Upgrade_CircleAttack";
			this.Price = 100;
			this.New = false;
		}
		
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
			base.AddToManagersBottomUp(layerToAddTo);
            #region Set Variables
            // Any child attached later must go between the zeroing and the restore, so its
            // relative offset is measured from the origin.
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
            // Positions are made current before the entity leaves automatic updating.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Runs once until UnloadStaticContent clears the flag. No unload callback is
            // registered with the global content manager.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("CircleAttackUpgradeStaticUnload", UnloadStaticContent);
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
	}
}
