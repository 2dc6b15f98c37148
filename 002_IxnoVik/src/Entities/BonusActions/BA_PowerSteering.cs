/*
 * Runs a countdown window after each burst. While Timer is positive, each frame subtracts the
 * elapsed seconds. If NbMultiShootKills has reached MinKills, it flags the BA_PowerSteering slot,
 * shows the validation and clears both counter and timer. If the window closes first, only the
 * counter is cleared. Threshold, counter and timer are public statics written from outside and
 * shared by all instances. Adding the entity to managers zeroes the counter and the timer. The
 * award is repeatable at 750 points.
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
	/// Hits made by one multi-shot burst. MultiShootItem sets Timer to 3 s and starts
	/// NbMultiShootKills over on each burst, and every multi-shot bullet that hits adds one; the
	/// action is awarded when MinKills hits are made before the timer runs out.
	/// </summary>
	public class BA_PowerSteering : GenericBonusAction, IDestroyable
	{
        /// <summary>
        /// The hit threshold is checked once per frame while the window is open. Being static, it
        /// applies to every instance.
        /// </summary>
        public static int MinKills = 10;

        /// <summary>
        /// There is one counter for all instances. This class only reads it and sets it back to
        /// zero.
        /// </summary>
        public static int NbMultiShootKills = 0;

        /// <summary>
        /// Seconds left to count hits of the last burst.
        /// </summary>
        public static float Timer = 0.0f;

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

        public BA_PowerSteering(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public BA_PowerSteering(string contentManagerName, bool addToManagers)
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
            // Runs after the base add, so each time the entity joins the managers it starts with
            // no open window and no hits.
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
            // Assigned after the base call so they override it. Repetable lets a later burst earn
            // the award again.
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_PowerSteeringStaticUnload", UnloadStaticContent);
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
            NbMultiShootKills = 0;
            Timer = 0.0f;
		}

		private void CustomActivity()
		{
            // With Timer at or below zero nothing here runs, so hits counted outside a window are
            // neither awarded nor cleared by this method.
            if (Timer > 0.0f)
            {
                // The timer is decremented before the check, so reaching MinKills in the frame
                // that ends the window still counts. For example, Timer at 0.01 with a 0.016 s
                // frame drops to -0.006, yet 10 hits still award.
                Timer -= TimeManager.SecondDifference;

                if (NbMultiShootKills >= MinKills)
                {
                    GlobalDatas.Instance.ArcadeDatas.BonusActions[(int)BonusActionsType.BA_PowerSteering] = true;
                    DisplayBonusActionValidation();
                    // One award per burst.
                    NbMultiShootKills = 0;
                    Timer = 0.0f;
                }
                else if (Timer <= 0.0f)
                {
                    // The window expired short of MinKills, so for example 7 hits are dropped.
                    // Timer is left negative, which the outer check treats like zero.
                    NbMultiShootKills = 0;
                }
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
                return Strings.BA_PowerSteering + " x" + _nb_actions;
            return Strings.BA_PowerSteering;
        }
	}
}
