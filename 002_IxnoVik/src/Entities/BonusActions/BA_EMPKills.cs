/*
 * Defines a repeatable bonus action driven by a shared static EMP kill counter. Once per frame the
 * action compares the counter with the required count. When the counter reaches it, the action
 * sets entry 7 of the arcade bonus-action flags, shows the validation and resets the counter.
 * Static content is loaded once per loaded state. When the content manager is not the global one,
 * an unload callback is registered so the loaded flag is cleared when that manager unloads.
 */
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;

using IxnoVik.GlobalDataClasses;
using IxnoVik.Locales;

namespace IxnoVik.Entities.BonusActions
{
    public class BA_EMPKills : GenericBonusAction, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// Reads and writes the static name held by GenericBonusAction, so setting it here changes
        /// the value every bonus action sees.
        /// </summary>
        public static string ContentManagerName
        {
            get { return GenericBonusAction.ContentManagerName; }
            set { GenericBonusAction.ContentManagerName = value; }
        }

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Threshold compared against NbEmpKills each frame; with 15, the bonus fires on the first
        /// frame the counter is at 15 or more.
        /// </summary>
        public static int NbEmpKillsNeeded = 15;
        /// <summary>
        /// Static, so all instances share one counter; it is reset to 0 when an instance is added
        /// to managers and after each validation.
        /// </summary>
        public static int NbEmpKills = 0;    

        public BA_EMPKills(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }
        public BA_EMPKills(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content for this class is loaded before the base initialization runs.
            LoadStaticContent(ContentManagerName);

            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;

            base.AddToManagers(layerToAddTo);
            // Runs after base registration so the kill counter restarts from zero for each newly
            // added instance.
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

            // Set after base.PostInitialize so these values replace whatever the base assigned.
            BonusPoints = 500;
            Repetable = true;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldXForCollision = this.RotationX;
            float oldYForCollision = this.RotationY;
            float oldZForCollision = this.RotationZ;
            float oldX = this.X;
            float oldY = this.Y;
            float oldZ = this.Z;

            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;

            this.X = oldX;
            this.Y = oldY;
            this.Z = oldZ;
            this.RotationX = oldXForCollision;
            this.RotationY = oldYForCollision;
            this.RotationZ = oldZForCollision;

        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;


            // The flag is set before the lock, so later calls skip registration and custom loading
            // until UnloadStaticContent clears it.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is registered for the global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName !=
                        FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod
                            ("BA_EMPKillsStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
            
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent call load again and register the
            // callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }


        private object GetMember(string memberName)
        {
            return null;
        }

        private void CustomInitialize()
        {
            NbEmpKills = 0;
        }

        private void CustomActivity()
        {
            // Uses >= so a counter that jumps past the threshold in one frame still triggers; e.g.
            // going from 14 to 16 validates once and resets to 0, so the extra kill does not carry
            // over.
            if (NbEmpKills >= NbEmpKillsNeeded)
            {
                GlobalDatas.Instance.ArcadeDatas.BonusActions[7] = true;
                DisplayBonusActionValidation();
                NbEmpKills = 0;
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
                // On the score screen the number of performed actions is appended; e.g.
                // _nb_actions of 3 gives the localized name followed by " x3".
                return Strings.BA_EMPKills + " x" + _nb_actions;
            }
            return Strings.BA_EMPKills;
        }

    }
}
