/*
 * Shop upgrade with an icon and a price of 250. Its data lives in two statics, UPGRADE_ON and
 * Radius, which are reachable from anywhere but neither set nor read inside this class.
 * ApplyModifierOnPlayer is overridden with an empty body, so applying this upgrade changes nothing
 * on the player through that call. The remaining members are the standard lifecycle: static
 * content is flagged as loaded, an unload hook is registered once with a non-global content
 * manager, and the custom hooks do nothing.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.Entities;
using IxnoVik.Screens;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework;
using IxnoVik.Factories;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.ItemManagement.Upgrades
{
	public class KamikazeUpgrade : GenericUpgrade, FlatRedBall.Graphics.IDestroyable
	{

		//This is made global so that static lazy-loaded content can access it.
        public static bool UPGRADE_ON = false;
        /// <summary>
        /// Reads and writes GenericUpgrade's static name, which all upgrade types share.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericUpgrade.ContentManagerName; }
            set { GenericUpgrade.ContentManagerName = value; }
        }
        
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;

        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Static 15 shared by all instances; this class never changes or reads it.
        /// </summary>
        public static float Radius = 15.0f;
        
        public KamikazeUpgrade(string contentManagerName) :
            this(contentManagerName, true)
        {
        }
        public KamikazeUpgrade(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
		{
            ContentManagerName = contentManagerName;
		}
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);

            
        }
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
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
            // These are assigned after the base call, so they win over anything
            // base.PostInitialize sets.
            Icon = @"Upgrade_Kamikaze";
            Price = 250;
            New = false;
        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The transform is read after base registration, zeroed and restored, so it ends as
            // the base call left it.
            float tempRotationX = base.RotationX;
            float tempRotationY = base.RotationY;
            float tempRotationZ = base.RotationZ;
            float tempX = base.X;
            float tempY = base.Y;
            float tempZ = base.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            X = tempX;
            Y = tempY;
            Z = tempZ;
            RotationX = tempRotationX;
            RotationY = tempRotationY;
            RotationZ = tempRotationZ;

        }
        public override void ConvertToManuallyUpdated()
        {
            // Dependencies are updated before SpriteManager stops updating this object.
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;


            // The flag is set outside the lock; only the first call of each load cycle reaches the
            // hook registration.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no hook, so content flagged as loaded under
                    // it stays flagged.
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("KamikazeUpgradeStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                //Initialize End
                CustomLoadStaticContent(ContentManagerName);
            }

        }
        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next load register the hook again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember(string memberName)
        {
            switch (memberName)
            {
            }
            return null;
        }

        /// <summary>
        /// Adds nothing beyond the base copy; the statics are shared and need no copying.
        /// </summary>
        public KamikazeUpgrade(KamikazeUpgrade item, bool addToManagers) : base(item, addToManagers)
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

        /// <summary>
        /// Empty, so the player is left unchanged when this upgrade is applied.
        /// </summary>
        public override void ApplyModifierOnPlayer(Player playerReference)
        {
        }
	}
}
