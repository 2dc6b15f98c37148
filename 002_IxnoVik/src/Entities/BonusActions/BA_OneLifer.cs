/*
 * Grants the last-life award by polling the game state every frame. After the base activity it
 * checks the current gameplay screen. When the exit is open and the player has exactly one life,
 * it flags the BA_OneLifer slot of the arcade bonus table and shows the validation.
 * LoadStaticContent and UnloadStaticContent keep a per-class loaded flag, which the named content
 * manager resets when it unloads. PostInitialize fixes the award at 1000 points and marks it as
 * not repeatable.
 */
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

using IxnoVik.Screens;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Locales;

namespace IxnoVik.Entities.BonusActions
{
	/// <summary>
	/// Room cleared while the player is down to his last life: awarded once, when the exit opens
	/// with NbLifes at 1.
	/// </summary>
	public class BA_OneLifer : GenericBonusAction, IDestroyable
	{

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Forwards to the base class's static, so a value set through any bonus action class
        /// becomes the name that all of them read.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericBonusAction.ContentManagerName; }
            set { GenericBonusAction.ContentManagerName = value; }
        }

        public BA_OneLifer(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public BA_OneLifer(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            // Runs after the base constructor has returned and stores the name in the shared
            // static used by InitializeEntity below.
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content is loaded before base initialization runs.
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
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
            // Assigned after the base call, so these values replace whatever the base set.
            BonusPoints = 1000;
            Repetable = false;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;

            // The zeroed values last only until the restore just below. With nothing in between,
            // position and rotation end as they were after the base call.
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
            // Brings this entity and its attachments up to date before the sprite manager stops
            // updating it automatically.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Only the first call after a load or an unload registers the callback and runs the
            // custom loading. Later calls only store the name.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No unload callback is registered for the global content manager, so the
                    // flags stay set under it.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_OneLiferStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent run in full again and register a
            // new callback.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            // Returns null for every name.
            return null;
        }

        private void CustomInitialize()
		{

		}

		private void CustomActivity()
		{
            // While _is_validated is set, the screen is not inspected at all.
            if (_is_validated)
                return;

            GameplayScreen gm = ScreenManager.CurrentScreen as GameplayScreen;
            // All four conditions must hold in the same frame. One life with the exit closed, or
            // two lives with it open, gives nothing. On any other screen the as-cast yields null,
            // which also skips.
            if (gm != null && gm.PlayerInstance != null && gm.IsExitAvailable && gm.PlayerInstance.NbLifes == 1)
            {
                GlobalDatas.Instance.ArcadeDatas.BonusActions[(int)BonusActionsType.BA_OneLifer] = true;
                DisplayBonusActionValidation();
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
            // Returns the same localized name whatever score_screen is, with no count appended.
            return Strings.BA_OneLifer;
        }
	}
}
