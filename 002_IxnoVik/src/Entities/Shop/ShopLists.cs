namespace IxnoVik.Entities.Shop
{
	using InstructionManager = FlatRedBall.Instructions.InstructionManager;
	using IDestroyable = FlatRedBall.Graphics.IDestroyable;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    using FlatRedBall;
    using FlatRedBall.Input;
    using FlatRedBall.Instructions;
    using FlatRedBall.Graphics.Animation;
    using FlatRedBall.Graphics.Particle;
    using FlatRedBall.Graphics.Model;
    using FlatRedBall.Math.Geometry;
    using FlatRedBall.Math.Splines;
    using FlatRedBall.Math.Collision;
    using FlatRedBall.Graphics;
    using FlatRedBall.Math;
    using FlatRedBall.Audio;


	/// <summary>
	/// Holds the shop's weapon, upgrade and supply lists. This class never creates them, so they
	/// must be assigned before ConvertToManuallyUpdated, which reads each Count.
	/// </summary>
	public class ShopLists : FlatRedBall.PositionedObject, IDestroyable
	{

		#region Fields
		protected PositionedObjectList<ItemManagement.Items.GenericItem> mShopWeapons;

		protected PositionedObjectList<ItemManagement.Upgrades.GenericUpgrade> mShopUpgrades;

		protected PositionedObjectList<ItemManagement.Supplies.GenericSupply> mShopSupplies;

		protected Layer LayerProvidedByContainer = null;

		private static object mLockObject = new object();

		private static bool mHasRegisteredUnload = false;

		private static bool IsStaticContentLoaded = false;
		#endregion
		#region Properties
		public static string ContentManagerName { get; set; }
		public PositionedObjectList<ItemManagement.Items.GenericItem> ShopWeapons
		{
			get { return mShopWeapons; }
			protected set { mShopWeapons = value;}
		}
		public PositionedObjectList<ItemManagement.Upgrades.GenericUpgrade> ShopUpgrades
		{
			get { return mShopUpgrades; }
			protected set { mShopUpgrades = value;}
		}
		public PositionedObjectList<ItemManagement.Supplies.GenericSupply> ShopSupplies
		{
			get { return mShopSupplies; }
			protected set { mShopSupplies = value;}
		}
		#endregion
		public ShopLists(string contentManagerName) : 
			this(contentManagerName, true)
		{

		}
		public ShopLists(string contentManagerName, bool addToManagers)
		{
            // This must be set before InitializeEntity, because LoadStaticContent reads it. It is
            // static, so the last constructed instance sets it for all.
            ContentManagerName = contentManagerName;
			InitializeEntity(addToManagers);
		}
		protected virtual void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			// PostInitialize runs before AddToManagers, so values it sets are in place when the
			// object joins the managers. With addToManagers false, the caller must add it later.
			PostInitialize();
			if (addToManagers)
			{
				AddToManagers(null);
			}
		}
		public virtual void AddToManagers (Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			// Registration happens before the bottom-up step and CustomInitialize. Destroy removes
			// it again.
			SpriteManager.AddPositionedObject(this);
			AddToManagersBottomUp (layerToAddTo);
			CustomInitialize();
		}
		public virtual void Activity()
		{

			CustomActivity();
		}

		public virtual void Destroy()
		{
            SpriteManager.RemovePositionedObject(this);

			CustomDestroy();
		}
        public virtual void PostInitialize()
        {
			
        }
		/// <summary>
		/// Nothing is attached here, so position and rotation end exactly as they started.
		/// </summary>
		public virtual void AddToManagersBottomUp (Layer layerToAddTo)
		{
            // move to the origin so the child objects are assigned the correct absolute position
            float x = RotationX;
            float y = RotationY;
            float z = RotationZ;
            
            float tempPositionX = this.X;
            float tempPositionY = this.Y;
            float tempPositionZ = this.Z;

            
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            // End MoveToOrigin

            
            this.X = tempPositionX;
            this.Y = tempPositionY;
            this.Z = tempPositionZ;
            this.RotationX = x;
            this.RotationY = y;
            this.RotationZ = z;
            // End MoveFromOrigin

		}

        public virtual void ConvertToManuallyUpdated()
		{
			// Dependencies are forced once so absolute positions are current before per-frame
			// updates stop.
			this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
            for (int i = 0; i < ShopWeapons.Count; i++)
            {
                ShopWeapons[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ShopUpgrades.Count; i++)
            {
                ShopUpgrades[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ShopSupplies.Count; i++)
            {
                ShopSupplies[i].ConvertToManuallyUpdated();
            }
		}





        #region Methods


        /// <summary>
        /// Only the first call after an unload registers the unload hook. Later calls just
        /// overwrite ContentManagerName.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;

				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ShopListsStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Resetting both flags lets the next load register again.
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
        

        #endregion
		#region Virtual Methods
		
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
	}
}
