/*
 * Runs a one-time bonus action that succeeds when the score multiplier reaches a fraction of a
 * running XP total. Each time an instance is added, CustomInitialize turns off immediate scoring
 * and sets the static TotalXP to zero. Because TotalXP is public and static, other code can add to
 * it. IsValid compares the gameplay screen's current multiplier with XPRatio times TotalXP, and on
 * success sets this action's achievement flag. Per-frame activity adds nothing beyond the base.
 * Static content only tracks a loaded flag and an unload callback.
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
    public class BA_XPGetter : GenericBonusAction, IDestroyable
    {
        #region Fields

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// One value is shared by every instance; this class only resets it, in CustomInitialize.
        /// </summary>
        public static int TotalXP = 0;
        /// <summary>
        /// The fraction of TotalXP that the multiplier must reach in IsValid; PostInitialize sets
        /// it back to 0.8.
        /// </summary>
        public float XPRatio = 0.8f;
        #endregion

        #region Properties

        /// <summary>
        /// Forwards to the static name on GenericBonusAction, so any change here is seen through
        /// that base value too.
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

        public BA_XPGetter(string contentManagerName) 
            : this(contentManagerName, true)
        {

        }

        public BA_XPGetter(string contentManagerName, bool addToManagers) 
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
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
            
            
            
            // Runs after base.AddToManagers. Any XP added to TotalXP before this point is
            // discarded.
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

            // Assigned after base.PostInitialize so these values remain: worth 1500 points and not
            // repeatable.
            BonusPoints = 1500;
            XPRatio = 0.8f;
            Repetable = false;
        }
        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            // The transform is saved, zeroed and restored with nothing attached in between, so
            // position and rotation end unchanged.
            base.AddToManagersBottomUp(layerToAddTo);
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
            // The flag is set first, so later calls only update the manager name until
            // UnloadStaticContent clears it.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload callback is registered once, and never for the global content
                    // manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_XPGetterStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool shouldLoad = false;
                
                
                if (shouldLoad && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager) {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_XPGetterStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next load register the callback again.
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

        /// <summary>
        /// Called from AddToManagers after the base work. It clears ImmediateScore and zeroes the
        /// shared TotalXP.
        /// </summary>
        private void CustomInitialize()
        {
            ImmediateScore = false;
            TotalXP = 0;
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

        public override bool IsValid()
        {
            // With TotalXP 50 the threshold is 0.8 × 50 = 40, so a multiplier of 40 passes and 39
            // fails. If TotalXP is still 0 the threshold is 0, so any non-negative multiplier
            // passes. The cast assumes a GameplayScreen.
            if (((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.CurrentMultiplier >= XPRatio * TotalXP)
            {
                // The flag is set on every successful call. A false result leaves it as it was.
                GlobalDatas.Instance.ArcadeDatas.BonusActions[2] = true;
                return true;
            }
            return false;
        }

        public override string GetName(bool score_screen)
        {
            // Unlike BA_HeatLove, the score-screen argument is ignored and no count is appended.
            return Locales.Strings.BA_XPGetter;
        }

        #endregion
    }
}
