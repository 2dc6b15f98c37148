/*
 * Hooks the drones item into the engine's entity lifecycle. The constructor stores the content
 * manager name. InitializeEntity loads static content, which for this item only registers an
 * unload callback. AddToManagers, Activity and Destroy each call the base method and then the
 * matching Custom method. PostInitialize sets the item's stats.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.ItemManagement.Items
{
    public partial class ShootingDronesItem : GenericItem
    {
        /// <summary>
        /// Guards the unload-callback registration in LoadStaticContent.
        /// </summary>
        private static object mLockObject = new object();
        #region Fields
        // Static because static content should only be loaded once per lifetime of the entity.
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        #endregion


        #region Properties
        /// <summary>
        /// Forwards to GenericItem's static name, which all item types share.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericItem.ContentManagerName; }
            set { GenericItem.ContentManagerName = value; }
        }
        #endregion

        public ShootingDronesItem(string contentManagerName) : 
            this(contentManagerName, true)
        {


        }

        public ShootingDronesItem(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;

        }
        
        /// <summary>
        /// Loads static content before the base initialization runs.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            // Generated Initialize
            base.InitializeEntity(addToManagers);
        }
        
        /// <summary>
        /// Stores the layer first. CustomInitialize then creates the drone models once the item is
        /// in the managers.
        /// </summary>
        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Generated AddToManagers



            // End of Generated AddToManagers

            CustomInitialize();
        }



        public override void Activity()
        {
            base.Activity();

            // Generated Activity
            // End of Generated Activity

            CustomActivity();
        }

        /// <summary>
        /// The base teardown runs before CustomDestroy removes the drone models.
        /// </summary>
        public override void Destroy()
        {


            base.Destroy();

            CustomDestroy();
        }


        public override void PostInitialize()
        {
            base.PostInitialize();


            // Sets the stats once the base has initialized. LifeTime, ShootFrequency,
            // ShootingSpeed and RotationSpeed get the same values as their field initializers in
            // the other part of the class.
            NeededXP = 15;
            HeatingSpeed = 0f;
            FreshingSpeed = 0f;
            OverHeatingTime = 5f;
            Cooldown = 30f;
            EquipementModel = "equipment1";
            Icon = "Equipment_Shooting_Drones";
            Price = 600;
            LifeTime = 10f;
            ShootFrequency = 0.4f;
            ShootingSpeed = 40f;
            RotationSpeed = 5f;
            New = false;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // We want to set these back
            // after auto attaching occurs so
            // that they are not doubly-offset.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            // No shapes or children are attached between saving and restoring, so the entity's
            // position and rotation end up unchanged.
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }





        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }
        /// <summary>
        /// No files are loaded. The first call after a reset only registers UnloadStaticContent
        /// with a content manager other than the global one.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ShootingDronesItemStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Clears both flags so the next LoadStaticContent registers the callback again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;

        }


        object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }


        /// <summary>
        /// Builds a new item from an existing one by passing both arguments to the base
        /// constructor.
        /// </summary>
        public ShootingDronesItem (ShootingDronesItem item, bool addToManagers)
            : base(item, addToManagers)
        {
        }
    }
}
