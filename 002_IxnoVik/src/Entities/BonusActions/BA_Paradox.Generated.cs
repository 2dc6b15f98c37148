/*
 * Tracks a repeatable bonus action. Each frame CustomActivity compares the static NbParadoxKills
 * with MinKills, and on reaching it sets entry 9 of the arcade bonus-action flags, shows the
 * validation display and restarts the count. The counters are static and are reset whenever an
 * instance is added to the managers, so all instances share one tally. Static content is loaded
 * once, with an unload callback registered on a non-global content manager that clears the flags.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using IxnoVik.Entities.BonusActions;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.BonusActions
{
	public class BA_Paradox : GenericBonusAction, FlatRedBall.Graphics.IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Forwards to GenericBonusAction's static name, so a set here changes the value for
            // every class reading that base property.
            get
            {
                return GenericBonusAction.ContentManagerName;
            }
            set
            {
                GenericBonusAction.ContentManagerName = value;
            }
        }
        /// <summary>
        /// Shared by every instance; CustomActivity compares it with MinKills and sets it back to
        /// zero after a validation.
        /// </summary>
        public static int NbParadoxKills = 0;

        public static bool ParadoxActive = false;
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
        /// <summary>
        /// The kill threshold; with 10, the tenth counted kill triggers the bonus on the next
        /// Activity.
        /// </summary>
        public static int MinKills = 10;
        public BA_Paradox(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public BA_Paradox(string contentManagerName, bool addToManagers) :
            base (contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
		
        protected override void InitializeEntity(bool addToManagers)
        {
			// The static load does its work once until UnloadStaticContent clears the flag.
			LoadStaticContent(ContentManagerName);
			base.InitializeEntity(addToManagers);
			
        }

        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            // CustomInitialize runs after the base add, so the shared counters are zeroed each
            // time any instance enters the managers.
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
		
		
        public override void Activity()
        {
            // We do this first so that any Activity code gets called before
            // we do things like assign acceleration and velocity
            base.Activity();

            // Not Generated SpriteCodes
			CustomActivity();
            // End Not Generated SpriteCodes
		}
		
        public override void Destroy()
        {
            base.Destroy();
            // End Not Generated SpriteCodes
            CustomDestroy();
		
        }


        // Generated Methods
        
        public override void PostInitialize ()
        {
            base.PostInitialize ();
            // Assigned after base initialization, so these override whatever the base set.
            this.BonusPoints = 500;
			this.Repetable=true;
        } // PostInitialize
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // Position and rotation are saved, zeroed and restored with nothing in between,
            // leaving the object where it was.
            float originalRotationX = RotationX;
            float originalRotationY = RotationY;
            float originalRotationZ = RotationZ;

            float originalX = X;
            float originalY = Y;
            float originalZ = Z;

            X = 0f;
            Y = 0f;
            Z = 0f;

            RotationX = 0f;
            RotationY = 0f;
            RotationZ = 0f;

            X = originalX;
            Y = originalY;
            Z = originalZ;
            RotationX = originalRotationX;
            RotationY = originalRotationY;
            RotationZ = originalRotationZ;
        }


        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static new void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Only the first call after a load or unload gets past this check; later calls just
            // update ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Skipped for the global content manager; mHasRegisteredUnload keeps the
                    // callback from being added twice.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_ParadoxStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
				
                CustomLoadStaticContent(contentManagerName);
            }
        }


        public static void UnloadStaticContent() 
        {
            // Runs as the unload callback, so the next LoadStaticContent loads and registers
            // again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            // With no cases, this returns null for every name.
            switch(memberName)
            {
            }
            return null;
        }

        // End Generated Methods

        #region Methods

        // Generated Method

        private void CustomInitialize()
        {
            ParadoxActive = false;
            NbParadoxKills = 0;
        }

        private void CustomActivity()
        {
            // Using >= still fires when several kills land between frames, for example a jump from
            // 9 to 11; resetting to 0 then drops the extra kills.
            if(NbParadoxKills >= MinKills)
            {
                // Index 9 is this action's slot in the shared arcade data; the display call
                // follows so the flag is already set when validation shows.
                GlobalDatas.Instance.ArcadeDatas.BonusActions[9] = true;
                DisplayBonusActionValidation();
                NbParadoxKills = 0;
            }
        }

        // Generated Method
        private void CustomDestroy()
        {
        }
        // Generated Method
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
        public override string GetName(bool score_screen)
        {
            // The score-screen form appends the count, so with _nb_actions 3 the name ends in "
            // x3".
            if (score_screen)
                return Locales.Strings.BA_Paradox + " x" + _nb_actions;
            else
                return Locales.Strings.BA_Paradox;
        }




        #endregion

    }
}
