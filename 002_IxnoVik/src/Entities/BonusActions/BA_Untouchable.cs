/*
 * Holds the shared Untouchable flag that outside code clears and reads. The entity itself checks
 * nothing each frame and never writes the arcade bonus table. Adding it to managers sets the flag
 * back to true, so each new instance begins with the condition met. PostInitialize copies
 * ScoreManager.LifePerfectBonus into BonusPoints and makes the award non-repeatable. The name is a
 * fixed literal rather than a localized string. The static loaded flag is reset through the
 * content manager's unload callback.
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
	/// Room finished without losing a life. Untouchable is set when the room starts, and
	/// Player.GotHit keeps it only for hits the armour absorbed; the results screen reads it and
	/// adds ScoreManager.LifePerfectBonus. It has no entry of its own in the bonus action list, so
	/// it is never validated here.
	/// </summary>
	public class BA_Untouchable : GenericBonusAction, IDestroyable
	{
        /// <summary>
        /// Starts true. Being static, one flag is shared by every instance and by any code that
        /// writes it.
        /// </summary>
        public static bool Untouchable = true;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Forwards to the base class's static, so setting it here changes the name every bonus
        /// action reads.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericBonusAction.ContentManagerName; }
            set { GenericBonusAction.ContentManagerName = value; }
        }

        public BA_Untouchable(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public BA_Untouchable(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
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
            // Runs after the base add, so a new instance undoes any earlier clear of the flag.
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
            // LifePerfectBonus is read at the moment PostInitialize runs.
            BonusPoints = ScoreManager.LifePerfectBonus;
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

            // The zeroed values last only until the restore below, so position and rotation end as
            // they were after the base call.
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
            // custom loading.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no unload callback, so the flags stay set
                    // under it.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_UntouchableStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent register a new callback.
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
            Untouchable = true;
		}

		/// <summary>
		/// Empty, so Activity does only the base work for this entity.
		/// </summary>
		private void CustomActivity()
		{

		}

		private void CustomDestroy()
		{

		}

        private static void CustomLoadStaticContent(string contentManagerName)
		{
		}

        public override string GetName(bool score_screen)
        {
            // Returns the same fixed English text for both score_screen values, bypassing Strings
            // unlike the other bonus action names.
            return "Untouchable";
        }
	}
}
