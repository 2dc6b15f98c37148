/*
 * Tracks a repeatable bonus action worth 250 points that is validated when the static Done flag is
 * seen set on an Activity pass, as long as the action is not already validated. AddToManagers
 * clears Done through CustomInitialize. Each later Activity checks it, records the result in slot
 * 8 of the arcade bonus-action flags, shows the validation and clears it again. Static content
 * loading runs once per load cycle and registers an unload callback with non-global content
 * managers so that it can run again. GetName adds the action count on the score screen.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using FlatRedBall.Math;

namespace IxnoVik.Entities.BonusActions
{
	public class BA_OneTurretKills : GenericBonusAction, FlatRedBall.Graphics.IDestroyable
	{
        #region Enums

        // None

        #endregion

        #region Variables

        private static object mLockObject = new object();
        /// <summary>
        /// True once UnloadStaticContent is registered with the current non-global manager; reset
        /// when that callback runs.
        /// </summary>
        private static bool mHasRegisteredUnload = false;

        private static bool IsStaticContentLoaded = false;

        public static int NbTurretKillsNeeded = 10;

        /// <summary>
        /// Static, so it is shared by all instances; the first instance whose CustomActivity sees
        /// it set consumes it.
        /// </summary>
        public static bool Done;
        #endregion
        


        public static string ContentManagerName
        {
            get
            {
                return GenericBonusAction.ContentManagerName;
            }
            set
            {
                // The name is stored on GenericBonusAction, so every bonus action subtype reads
                // and writes the same value.
                GenericBonusAction.ContentManagerName = value;
            }
        }
        public BA_OneTurretKills(string contentManagerName) :
            this(contentManagerName, true)
        {
        }
        public BA_OneTurretKills(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content is loaded before the base initialisation, and this is a no-op if the
            // content is already loaded for this cycle.
            LoadStaticContent(ContentManagerName);
            

            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo) 
        { 
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Done is cleared only after the base has added the entity, so a value left over from
            // an earlier round is dropped.
            CustomInitialize();
        }
        public override void Activity ()
        { 
            base.Activity();
            
            CustomActivity();
        }
        public override void Destroy ()
        { 
            base.Destroy();

            
            CustomDestroy();
        }
        public override void PostInitialize ()
        { 
            base.PostInitialize();

            // Applied after the base PostInitialize, so these values replace any values the base
            // set.
            BonusPoints = 250;
            Repetable = true;
        }
        
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo) 
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The transform is zeroed and restored so that attachments made in between would use
            // origin-relative offsets; none are made here, so the position is unchanged.
            float old_rot_x = RotationX;
            float old_rot_y = RotationY;
            float old_rot_z = RotationZ;
            float old_x = X;
            float old_y = Y;
            float old_z = Z;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;

            X = old_x;
            Y = old_y;
            Z = old_z;
            RotationX = old_rot_x;
            RotationY = old_rot_y;
            RotationZ = old_rot_z;
        }
        public override void ConvertToManuallyUpdated ()
        { 
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
        public static void LoadStaticContent (string contentManagerName) 
        { 
            ContentManagerName = contentManagerName;
            // The body runs once until UnloadStaticContent clears the flag, while the name
            // assignment above runs on every call.
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Registration is skipped for the global manager and repeated at most once per
                    // load cycle.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_OneTurretKillsStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Kept false, so the registration block below never runs and the one above is the
                // only path.
                bool shouldLoad = false;
                if (shouldLoad && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_OneTurretKillsStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent () 
        { 
            // Resetting both flags re-arms loading and callback registration for the next content
            // manager.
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

        void CustomInitialize()
		{
            Done = false;
		}
		void CustomActivity()
        {
            // After the base marks the action validated, Done is left untouched, so a later raise
            // stays set instead of being consumed here.
            if (_is_validated) return;

            if(Done)
            {
                // Slot 8 of the global arcade bonus-action flags is set before the validation is
                // displayed.
                IxnoVik.GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.BonusActions[8] = true;

                DisplayBonusActionValidation();
                // Consuming the flag means one raise gives one validation.
                Done = false;

            }
		}
		void CustomDestroy()
		{
		}
        static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public override String GetName(bool score_screen)
        {
            // For the score screen the count is appended; for example, with _nb_actions at 2 the
            // result is the localised turret-kills name followed by " x2".
            if(score_screen)                
                return Locales.Strings.BA_TurretKills + " x" + _nb_actions;
            else
                return Locales.Strings.BA_TurretKills;

        }
	}
}
