/*
 * Runs a repeatable bonus action that pays out once a shared count of rapid-fire hits passes a
 * threshold during gameplay. Each frame, Activity runs the base logic and then CustomActivity.
 * CustomActivity does nothing while the gameplay screen reports its exit as available. Otherwise,
 * when RapidShootHits exceeds MinHit, it sets the achievement flag, shows the validation and
 * zeroes the counter so the action can fire again. The counter and threshold are static, so all
 * instances and outside code see one value. Static content handling only keeps a loaded flag and
 * registers an unload callback with the content manager.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Graphics;

using IxnoVik.Screens;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.BonusActions
{
    public class BA_HeatLove : GenericBonusAction, IDestroyable
    {
        #region Fields

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        public static int MinHit = 15;
        public static float HeatingTime = 0f;
        public static int RapidShootHits = 0;
        public static bool Active = false;
        public float MinTime = 10f;
        #endregion

        #region Properties

        /// <summary>
        /// Reads and writes the static name held on GenericBonusAction. Assigning it through this
        /// class changes it for every type that reads that base value.
        /// </summary>
        public static string ContentManagerName
        {
            get { return GenericBonusAction.ContentManagerName; }
            set
            {
                GenericBonusAction.ContentManagerName = value;
            }
        }

        #endregion

        public BA_HeatLove(string contentManagerName) 
            : this(contentManagerName, true)
        {

        }

        public BA_HeatLove(string contentManagerName, bool addToManagers) 
            : base(contentManagerName, addToManagers)
        {
            // Runs after the base constructor has returned and stores the name in that shared
            // static.
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // The first instance marks the class content as loaded. Later instances only update
            // the manager name, because the loaded flag short-circuits the rest.
            LoadStaticContent(ContentManagerName);
            

            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            
            
            
            // Runs after the base has added the entity. Each time an instance is added, the shared
            // hit counter restarts from zero.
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

            // These are set after base.PostInitialize, so they are the values that remain:
            // repeatable and worth 500 points.
            BonusPoints = 500;
            Repetable = true;
            MinTime = 10f;
        }
        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Saves the transform, zeroes it and then restores it. Nothing is attached in between,
            // so the entity ends with the position and rotation it had on entry.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;

            float oldX = X;
            float oldY = Y;
            float oldZ = Z;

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
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            
            
            

        }
        public static void LoadStaticContent(string contentManagerName)
        {

            ContentManagerName = contentManagerName;
            // The flag is set before any work is done. A second call, for any manager name, skips
            // everything until UnloadStaticContent clears the flag.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is registered for the global content manager. For any other
                    // manager the callback is added once, guarded by the lock and
                    // mHasRegisteredUnload.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_HeatLoveStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool shouldLoad = false;
                
                
                if (shouldLoad && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager) {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_HeatLoveStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent register the callback again with
            // whichever manager is current.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        #region Methods

        private object GetMember(string memberName)
        {
            switch(memberName)
            {
                    
            }
            return null;
        }

        private void CustomInitialize()
        {
            RapidShootHits = 0;
        }
        private void CustomActivity()
        {
            // While the exit is available, hits are neither checked nor reset. The cast assumes
            // the current screen is a GameplayScreen.
            if (((GameplayScreen)ScreenManager.CurrentScreen).IsExitAvailable)
            {
                return;
            }

            // The test is strictly greater, so with MinHit 15 the bonus fires on the frame the
            // counter reaches 16, not 15.
            if (RapidShootHits > MinHit)
            {
                GlobalDatas.Instance.ArcadeDatas.BonusActions[21] = true;

                DisplayBonusActionValidation();

                // Resetting the counter means this repeatable action needs another 16 hits before
                // it fires again.
                RapidShootHits = 0;
            }

        }
        private void CustomDestroy()
        {


        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }

        public override string GetName(bool score_screen)
        {
            if (score_screen)
            {
                // On the score screen the count is appended; with _nb_actions 3 the text is the
                // localized name followed by " x3".
                return Locales.Strings.BA_HeatLove + " x" + _nb_actions;
            }
            return Locales.Strings.BA_HeatLove;
        }

        #endregion
    }
}
