/*
 * Tracks a repeatable bonus action worth 500 points that is validated when the static
 * SlowedEnemies flag is found set during an Activity pass. The engine lifecycle calls route into
 * the Custom hooks. AddToManagers clears the flag. Activity consumes it, records the result in
 * slot 12 of the arcade bonus-action flags and then clears it again. Static content loading runs
 * once per load cycle and registers an unload callback that re-arms it. GetName appends the action
 * count when it is shown on the score screen.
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
	public class BA_Glue : GenericBonusAction, FlatRedBall.Graphics.IDestroyable
	{
        #region Enums

        // None

        #endregion

        #region Variables

        private static object mLockObject = new object();
        /// <summary>
        /// Set once the unload callback is registered with a non-global content manager, and reset
        /// by UnloadStaticContent.
        /// </summary>
        private static bool mHasRegisteredUnload = false;

        /// <summary>
        /// Keeps LoadStaticContent to a single run until UnloadStaticContent clears it.
        /// </summary>
        private static bool IsStaticContentLoaded = false;

        public static int MinEnemies = 10;


        /// <summary>
        /// Static and shared by every instance, so each raise of the flag is consumed by the first
        /// instance whose CustomActivity sees it, because that pass sets it back to false.
        /// </summary>
        public static bool SlowedEnemies = false;
        #endregion
        


        /// <summary>
        /// Forwards to the base class's static name, so a set here changes the content manager name
        /// that every GenericBonusAction subtype sees.
        /// </summary>
        public static string ContentManagerName
        {
            get
            {
                return GenericBonusAction.ContentManagerName;
            }
            set
            {
                GenericBonusAction.ContentManagerName = value;
            }
        }
        public BA_Glue(string contentManagerName) :
            this(contentManagerName, true)
        {
        }
        public BA_Glue(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            // The constructor argument also overwrites the shared static name, so the last entity
            // constructed decides which manager later static loads use.
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity(bool addToManagers)
        {
            // Loads class-wide content before the base initialisation; the call returns at once if
            // it already ran in this load cycle.
            LoadStaticContent(ContentManagerName);
            

            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo) 
        { 
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // CustomInitialize runs after the base has added the entity and clears SlowedEnemies,
            // so a flag raised before this point does not validate the action.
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

            // These are set after the base PostInitialize, so they replace any values it assigned.
            BonusPoints = 500;
            Repetable = true;
        }
        
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo) 
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Saves the transform, zeroes it and restores it, so that any child attached in
            // between would take offsets relative to the origin; nothing is attached here, so the
            // entity ends where it started.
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
            // Written before the loaded check, so even a repeated call changes the shared content
            // manager name.
            ContentManagerName = contentManagerName;
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload callback is registered only for a non-global manager and only
                    // once, checked under the lock.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_GlueStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // With shouldLoad false, the second registration block below is skipped and only
                // the one above can register.
                bool shouldLoad = false;
                if (shouldLoad && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_GlueStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent () 
        { 
            // Clearing both flags lets the next LoadStaticContent redo the loading and register
            // the callback again.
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
            SlowedEnemies = false;
		}
        void CustomActivity()
        {
            if (SlowedEnemies)
            {
                DisplayBonusActionValidation();
                // Marks slot 12 of the global arcade bonus-action flags before the flag is
                // consumed.
                GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.BonusActions[12] = true;
                SlowedEnemies = false;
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
            // On the score screen the localised name gets a count suffix; for example, with
            // _nb_actions at 3 it reads the name followed by " x3".
            if (score_screen)

                return Locales.Strings.BA_Glue + " x" + _nb_actions;
            else
                return Locales.Strings.BA_Glue;
        }
    }
}
