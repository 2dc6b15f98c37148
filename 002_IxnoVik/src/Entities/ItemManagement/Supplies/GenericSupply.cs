/*
 * Holds the price, icon key and new-item flag shared by priced supplies, and maps a supply key to
 * its 90-pixel cell in a sprite sheet. Construction stores the content manager name in a static
 * property shared by all instances. It then loads static content once, lets PostInitialize set
 * defaults and, unless told otherwise, registers the object with the sprite manager. Static load
 * flags are reset by a callback registered on a non-global content manager, so a later load runs
 * again after that manager unloads.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math;
using FlatRedBall.Input;

// Generated Imports
using FlatRedBall.Math.Geometry;
using FlatRedBall.Utilities;
using FlatRedBall.Math.Splines;


using Microsoft.Xna.Framework.Input;
using Camera = FlatRedBall.Camera;

namespace IxnoVik.Entities.ItemManagement.Supplies
{
	public class GenericSupply : FlatRedBall.PositionedObject, FlatRedBall.Graphics.IDestroyable
	{
        protected Layer LayerProvidedByContainer = null;

        /// <summary>
        /// mHasRegisteredUnload keeps the unload callback from being registered more than once per
        /// load cycle, and IsStaticContentLoaded makes LoadStaticContent do its work only once
        /// until UnloadStaticContent clears it.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        // This is made global so that static lazy-loaded content can access it.
        public static string ContentManagerName { get; set; }

        // Price
        public virtual int Price { get; set; }

        // Texture icon path
        public virtual string Icon { get; set; }

        // Is new
        public virtual bool New { get; set; }

        // Constructor
        public GenericSupply(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		
		/// <summary>
		/// With addToManagers false the object is built but not registered with the sprite manager,
		/// so the caller must call AddToManagers itself.
		/// </summary>
		public GenericSupply(string contentManagerName, bool addToManagers) 
		{
			ContentManagerName = contentManagerName;
			InitializeEntity(addToManagers);
		}

        /// <summary>
        /// Runs from the constructor, so overrides of this method and of PostInitialize execute
        /// before any derived constructor body. The order is static content, then defaults, then
        /// manager registration, which ends in CustomInitialize.
        /// </summary>
        protected virtual void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
            PostInitialize();
			if (addToManagers)
			{
				AddToManagers(null);
			}
		}

		public virtual	void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			FlatRedBall.SpriteManager.AddPositionedObject(this);
			AddToManagersBottomUp(layerToAddTo);
			CustomInitialize();
		}

		
		public virtual	void Activity()
		{
			 
			
			// Generated Activity
			CustomActivity();
		}
		
		public virtual	void Destroy()
		{
			FlatRedBall.SpriteManager.RemovePositionedObject(this);
			
			CustomDestroy();
		}

        public virtual void PostInitialize()
        {
           
        }
		
		/// <summary>
		/// Saves, zeroes and restores the transform. Entities with attached shapes attach them
		/// while the transform is zero, and nothing is attached here, so the object ends with the
		/// position and rotation it started with.
		/// </summary>
		public virtual	void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			
			// Generated AddToManagersBottomUp
			float oldPositionX, oldPositionY, oldPositionZ, oldRotationX, oldRotationY, oldRotationZ;
			oldPositionX = X;
			oldPositionY = Y;
			oldPositionZ = Z;
			oldRotationX = RotationX;
			oldRotationY = RotationY;
			oldRotationZ = RotationZ;
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
			X = oldPositionX;
			Y = oldPositionY;
			Z = oldPositionZ;
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}

		public virtual	void ConvertToManuallyUpdated ()
		{
			
			// Generated ConvertToManuallyUpdated
			ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
		/// <summary>
		/// Reassigns ContentManagerName on every call, even when content is already loaded. No
		/// unload callback is added for the global content manager.
		/// </summary>
		public static   void LoadStaticContent (string contentManagerName)
		{
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
			{
                IsStaticContentLoaded = true;
                lock(mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GenericSupplyStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
                        mHasRegisteredUnload = true;
                    }
                }
                
                
                CustomLoadStaticContent(contentManagerName);
                
			}
		}
		public static   void UnloadStaticContent () 
		{
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		}
		
		private object GetMember (string memberName)
		{
            switch(memberName)
            {
            }
			return null;
		}

		/// <summary>
		/// Fills a 90x90 rectangle in the sheet's top row, one column per key. For example,
		/// "Supply_LifeSlot" gives X 90, covering 90 to 180. An unknown key still sets the size and
		/// Y but leaves UV.X as passed in.
		/// </summary>
		public static  void GetSupplyUV(string supply, ref Rectangle UV)
		{
			UV.Width = 90;
			UV.Height = 90;
			UV.Y = 0;
			switch(supply)
			{
				case "Supply_Key": 
					UV.X=0;
					break;
				case "Supply_LifeSlot": 
					UV.X=90;
					break;
				case "Supply_LifePart": 
					UV.X=180;
					break;
			}
		}
		
		private void CustomInitialize()
        {

        }

        // CommonUpgradeActivity
        private void CustomActivity()
        {

        }

        // CustomDestroy
        private void CustomDestroy()
        {

        }

        // SetByDerived CustomLoadStaticContent
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
	}
}
