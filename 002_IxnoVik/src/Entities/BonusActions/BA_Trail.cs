/*
 * Watches the static TrailKills total raised by outside code. On any frame it stands at MinKills
 * or more, it flags the BA_FireWall slot of the arcade bonus table, shows the validation and
 * zeroes the total. Adding the entity to managers zeroes the total too, so a fresh instance never
 * inherits earlier kills. The award is repeatable at 750 points, and its score-screen name appends
 * the repeat count. The static loaded flag is reset through the content manager's unload callback.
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
	/// Kills made by the burning trail. TrailZone adds each kill to TrailKills (its XP reward under
	/// PONDERATION_SYSTEM) and TrailItem starts the count over when the trail is lit again; the
	/// action (the FireWall entry) is awarded each time the count reaches MinKills.
	/// </summary>
	public class BA_Trail : GenericBonusAction, IDestroyable
	{
        /// <summary>
        /// The threshold is compared with the total every frame. Being public and static, a change
        /// applies to all instances at once.
        /// </summary>
        public static int MinKills = 10;

        /// <summary>
        /// There is one total for all instances. This class only reads it and sets it back to zero.
        /// </summary>
        public static int TrailKills = 0;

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

        public BA_Trail(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public BA_Trail(string contentManagerName, bool addToManagers)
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
            // CustomInitialize follows the base add, so the total is zeroed each time the entity
            // joins the managers.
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
            // Assigned after the base call so they override it. Repetable lets the award be
            // granted more than once.
            BonusPoints = 750;
            Repetable = true;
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_TrailStaticUnload", UnloadStaticContent);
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
            TrailKills = 0;
		}

		private void CustomActivity()
		{
            // At most one award per frame; the count starts again from 0 after each award.
            if (TrailKills >= MinKills)
            {
                // Example: a total of 13 against MinKills 10 gives a single award. The surplus 3
                // is dropped rather than kept toward the next one.
                GlobalDatas.Instance.ArcadeDatas.BonusActions[(int)BonusActionsType.BA_FireWall] = true;
                DisplayBonusActionValidation();
                TrailKills = 0;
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
                return Strings.BA_Trail + " x" + _nb_actions;
            return Strings.BA_Trail;
        }
	}
}
