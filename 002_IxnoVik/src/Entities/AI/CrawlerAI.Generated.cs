/*
 * Wires the crawler AI into the engine's entity life cycle: adding to managers runs
 * CustomInitialize, each frame runs the base then CustomActivity, and destroy runs CustomDestroy.
 * PostInitialize sets the tuning values, and the static-content pair loads once per content
 * manager, registering an unload callback that clears the loaded flags so the next load runs
 * again. The content manager name is stored on BaseAI, so every AI type reads and writes the same
 * static value.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;


namespace IxnoVik.Entities.AI
{
    public partial class CrawlerAI : BaseAI, FlatRedBall.Graphics.IDestroyable
    {
        #region Initialize

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Runs after the base has been added, so the timers and Think state are reset each
            // time the AI is added to managers.
            CustomInitialize();

        }

        public override void Activity()
        {
            // Generated Activity
            base.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            // Generated Destroy
            base.Destroy();
            CustomDestroy();
        }

        public override void PostInitialize()
        {

            base.PostInitialize();
            // Sets the base and crawler tuning values; the crawler values repeat the field
            // initializers, so edits to either must be kept in step.
            this.MaxSpeed = 6f;
            this.MaxTurnSpeed = 0.5f;
            this.CircleDistance = 20;
            this.CircleRadius = 3;
            this.WanderTimeOut = 2;
            this.WanderingTurnSpeedCoeff = 0;
            this.WanderingTurnSpeedCoeffLim = 0;
            this.EMPDuration = 3;
            this.TimeBetweenDrop = 0.2f;
            this.ChangeDirectionTime = 0.5f;
            this.ChangeDirectionHysteresis = 0.5f;
            this.AnimationTime = 0.5f;   
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Zeroes position and rotation after the base call, then restores the saved values, so
            // they end where they were before.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            X = 0f;
            Y = 0f;
            Z = 0f;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            this.X = oldX;
            this.Y = oldY;
            this.Z = oldZ;
            this.RotationX = oldRotationX;
            this.RotationY = oldRotationY;
            this.RotationZ = oldRotationZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Updates attached objects before the engine stops updating this object each frame.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The flag is set before the work inside, so a second call while it is still set does
            // nothing until UnloadStaticContent clears it.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager is never unloaded through this path, so only
                    // other managers get the unload callback, and only once.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("CrawlerAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool ContentAlreadyLoaded = false;
                if (ContentAlreadyLoaded && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("CrawlerAIStaticUnload", UnloadStaticContent);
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
            // Clearing both flags lets the next LoadStaticContent register a new unload callback
            // and run CustomLoadStaticContent again.
            mHasRegisteredUnload = false;
        }
        /// <summary>
        /// The switch has no cases, so every name returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch (memberName)
            {
         
            }
            return null;
        }
		
        
        
		
        // This is made static so that static lazy-loaded content can access it.
        public static string ContentManagerName
        { 
            get 
			{ 
				return BaseAI.ContentManagerName;
			}
            set 
			{ 
				BaseAI.ContentManagerName = value;
			}
        }
		
		static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;


        public CrawlerAI(string contentManagerName) 
			: this(contentManagerName, true)
        {
        }
		
		public CrawlerAI(string contentManagerName, bool addToManagers) 
			: base(contentManagerName, addToManagers)
        {
			// Overwrites the shared BaseAI name, which affects every other AI type that reads it.
			ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
			// Static content is loaded before the base initialisation, which may add the entity to
			// managers.
			LoadStaticContent(ContentManagerName);

            base.InitializeEntity(addToManagers);
        }
        #endregion

        #region Variables
		
        
        
        #endregion
        #region Public Properties
		


        #endregion

    }
}
