namespace IxnoVik.Entities.ItemManagement.Upgrades
{
    using System.Linq;
    using FlatRedBall;
    using FlatRedBall.Input;
    using FlatRedBall.Instructions;
    using FlatRedBall.Graphics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Media;
    using SpriteManager = FlatRedBall.SpriteManager;
    using FlatRedBall.Math.Geometry;

    using IxnoVik.Entities.ItemManagement.Items;

    /// <summary>
    /// Upgrade whose effect goes through ShootingDronesItem.RealNbDrones: each time it is added to
    /// the managers, it raises that count by NbAdditionalDrones.
    /// </summary>
    public class DronesUpgrade : GenericUpgrade, IDestroyable
    {
        // This is made global so that static lazy-loaded content can access it.
        public new static string ContentManagerName
        {
            get
            {
                return GenericUpgrade.ContentManagerName;
            }
            set
            {
                GenericUpgrade.ContentManagerName = value;
            }
        }

        /// <summary>
        /// Defaults to 1, and PostInitialize sets it to 1 again.
        /// </summary>
        public int NbAdditionalDrones = 1;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        private void CustomInitialize()
        {
            // RealNbDrones is static, so increments from separate instances and calls add up. For
            // example, two upgrades with the default of 1 raise it by 2. CustomDestroy leaves it
            // unchanged.
            ShootingDronesItem.RealNbDrones += NbAdditionalDrones;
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

        // This constructor is needed by screens since they take this form.  Entities can be added 
        // with other forms.
        public DronesUpgrade(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }

        /// <summary>
        /// Copy constructor: after the base copy, takes the source upgrade's drone count.
        /// </summary>
        public DronesUpgrade(DronesUpgrade item, bool addToManagers) : 
                base(item, addToManagers)
        {
            this.NbAdditionalDrones = item.NbAdditionalDrones;
        }

        // This constructor is called either by the screen or by other Entities.
        // It assigns the ContentManagerName then calls an internal method.  This
        // is done for cleaner organization.

        public DronesUpgrade(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        // Initialize is called by the base Entity.  The funtions called within here
        // are the ones which actually create the objectrs and prepare everything for use.
        // This method should not be called by your code.  

        // Note that there is no parameterless version of Initialize.  This is to decrease
        // the chance that code from Entity (or a child class of Entity) that expects code
        // to be necessarily run in the ctor (if we had a parameterless version of 
        // Initialize.

        protected override void InitializeEntity(bool addToManagers)
        {
            // Initialize the content manager BEFORE we call entity initialize.
            // This is because the Entity initialize classes
            // may rely on content being loaded.

            LoadStaticContent(ContentManagerName);

            // Call base initialize to make sure everything is properly created.

            base.InitializeEntity(addToManagers);

        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // The drone increment happens here, when the upgrade is added to the managers, not
            // during construction.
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
            this.Icon = "Upgrade_Drones";
            // Shop price for one extra drone.
            this.Price = 300;
            this.NbAdditionalDrones = 1;
            // This upgrade is never flagged as newly unlocked by default.
            this.New = false;
        }

        /// <summary>
        /// No children are attached here, so zeroing and restoring leaves position and rotation as
        /// they were.
        /// </summary>
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldXVelocity = base.RotationX;
            float oldYVelocity = base.RotationY;
            float oldZVelocity = base.RotationZ;
            float oldXPosition = base.X;
            float oldYPosition = base.Y;
            float oldZPosition = base.Z;

            base.X = 0;
            base.Y = 0;
            base.Z = 0;

            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;

            X = oldXPosition;
            Y = oldYPosition;
            Z = oldZPosition;

            RotationX = oldXVelocity;
            RotationY = oldYVelocity;
            RotationZ = oldZVelocity;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if(!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                // Registers the unload callback once per content manager and never for the global
                // one.
                lock (mLockObject) // To avoid thread race conditions.
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod(
                            "DronesUpgradeStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;

                    }

                }
                bool shouldLoadContent = false;
                if(shouldLoadContent && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject) // To avoid thread race conditions.
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod(
                                "DronesUpgradeStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;

                        }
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

        /// <summary>
        /// Leaves the player untouched; the upgrade acts only through RealNbDrones.
        /// </summary>
        public override void ApplyModifierOnPlayer(Player playerReference)
        {
        }
    }
}
