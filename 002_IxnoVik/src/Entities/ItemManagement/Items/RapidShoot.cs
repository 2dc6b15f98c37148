using System;
using FlatRedBall;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Graphics;
using FlatRedBall.Audio;
using FlatRedBall.Input;
using FlatRedBall.IO;
using FlatRedBall.Instructions;
using FlatRedBall.AI.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.BonusActions;

namespace IxnoVik.Entities.ItemManagement.Items
{
	/// <summary>
	/// Equipment that multiplies fire rate for medium and big bullets while its button is held. It
	/// also drives the heat bonus action BA_HeatLove.
	/// </summary>
	public class RapidShoot : GenericItem, FlatRedBall.Graphics.IDestroyable
	{
        /// <summary>
        /// A factor of 2 doubles the player's fire rate. PostInitialize writes this value again.
        /// </summary>
        public float ShootingSpeedMultiplier = 2;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            get { return GenericItem.ContentManagerName; }
            set { GenericItem.ContentManagerName = value; }
        }

        public RapidShoot(RapidShoot item, Boolean addToManagers) : base(item, addToManagers)
        {

        }

        public RapidShoot(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public RapidShoot(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            // Don't delete this:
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
            // This overwrites any value given in the field initializer.
            ShootingSpeedMultiplier = 2f;
            NeededXP = 15;
            HeatingSpeed = 32f;
            FreshingSpeed = 32f;
            OverHeatingTime = 8f;
            Cooldown = 0f;
            EquipementModel = "Fast_Shoot";
            Icon = "Equipment_Rapid_Shoot";
            Price = 300;
            New = false;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldRotX = RotationX;
            float oldRotY = RotationY;
            float oldRotZ = RotationZ;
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
            RotationX = oldRotX;
            RotationY = oldRotY;
            RotationZ = oldRotZ;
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

            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("RapidShootStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            return null;
        }

		private void CustomInitialize()
		{
            // The bonus action starts inactive. UseItemPlayerSpecific turns it on only while the
            // boost applies.
            BA_HeatLove.Active = false;

            TimeParadoxDependant = false;
        }
		
		private void CustomActivity()
		{
            // Heat must be at least 66% of MAX_HEAT, e.g. 66 when MAX_HEAT is 100, and not
            // overheating. Any frame outside that range resets HeatingTime to 0, so it counts only
            // unbroken hot time.
            if (currentHeat >= MAX_HEAT * 0.66f && IsOverHeating == false)
            {
                BA_HeatLove.HeatingTime += TimeManager.SecondDifference;
            }
            else
            {
                BA_HeatLove.HeatingTime = 0;
            }
		}
		
		private void CustomDestroy()
		{
			
		}

        private static void CustomLoadStaticContent(string contentManagerName)
        {
            

        }

        public override void UpdateInput()
        {
            if (_locked == false)
            {
                // While _locked is set, isUsed keeps its previous value. Overheating always blocks
                // use.
                isUsed = SP_Game.CustomInputManager.ButtonDown(SP_Game.CustomInputManager.GetWeaponButton(associatedButton)) && !IsOverHeating;
            }
            
        }

        public override void UseItemPlayerSpecific(Player playerReference)
        {
            // Holding the button counts only if the player is also shooting.
            isUsed &= playerReference.IsShooting;

            // Active is cleared on every call, so it stays true only in frames where the boost is
            // applied.
            BA_HeatLove.Active = false;

            if (isUsed == true)
            {
                // The minimum heating timer is refilled on every frame of use.
                _min_heat_timer = HEATING_MIN_ACTIVE_TIME;

                if (playerReference.BulletManager.CurrentBulletType == BulletManager.BulletType.Big)
                {
                    // This multiplies into whatever the specific modifier already holds, e.g. 1.5
                    // becomes 3. Small bullets get no boost and leave the bonus action off.
                    playerReference.ShootSpeedSpecificModifier *= ShootingSpeedMultiplier;
                    playerReference.ShootSpeedCumulatedModifier = 1;

                    BA_HeatLove.Active = true;
                }
            }
            else
            {
                // The hit count restarts whenever the item is not in use.
                BA_HeatLove.RapidShootHits = 0;
            }
        }
	}
}
