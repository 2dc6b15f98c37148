/*
 * Slow-motion item: a button push scales game time down, lowers the global audio pitch and boosts
 * the owning player's stats until a countdown runs out. UpdateInput sets isUsed from the mapped
 * weapon button. UseItemPlayerSpecific first advances the countdown, then starts a new paradox if
 * the button was pushed. Starting sets TimeManager.TimeFactor and the timer; each later refresh
 * scales the player's stats until the timer drops below zero, when StopTimeParadox restores pitch
 * and time factor. CustomActivity mirrors the running state into the static BA_Paradox flags, and
 * a player hit or EMP stops the effect at once.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.Entities;
using IxnoVik.Screens;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using IxnoVik.Entities.BonusActions;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.ItemManagement.Items
{
	public class TimeParadoxItem : GenericItem, FlatRedBall.Graphics.IDestroyable
	{

		//This is made global so that static lazy-loaded content can access it.

        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;

        static bool IsStaticContentLoaded = false;
        /// <summary>
        /// Static and hidden with new, it reads and writes GenericItem's name, so every item type
        /// sharing that property sees the last value set by any constructor or LoadStaticContent
        /// call.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericItem.ContentManagerName; }
            set { GenericItem.ContentManagerName = value; }
        }
        
        public TimeParadoxItem(string contentManagerName) :
            this(contentManagerName, true)
        {
        }
        /// <summary>
        /// Length of the effect: the timer starts at this value and each decrement is also divided
        /// by it, so 1.5 lasts about 1.5 × 1.5 = 2.25 of summed SecondDifference.
        /// </summary>
        public float SlowTimeDuration = 1.5f;
        public float SlowTimeMultiplier = 0.3f;
        private float _timer;
        private Cue _sound_effect;

        public TimeParadoxItem(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
		{
            ContentManagerName = contentManagerName;
		}
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);

			
        }
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Resets the timer after base registration, so an entity added again starts with no
            // paradox running.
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
            NeededXP = 15;
            HeatingSpeed = 0.0f;
            FreshingSpeed = 0.0f;
            OverHeatingTime = 5.0f;
            Cooldown = 20.0f;
            EquipementModel = "";
            Icon = "Equipment_Time_Paradox";
            Price = 600;

            // Restores the slow-time defaults, replacing any value assigned before PostInitialize
            // runs.
            SlowTimeDuration = 1.5f;
            SlowTimeMultiplier = 0.3f;
            New = false;
        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The transform is read after base registration, zeroed and then written back, so the
            // entity ends with the position and rotation the base call left it with.
            float tempRotationX = base.RotationX;
            float tempRotationY = base.RotationY;
            float tempRotationZ = base.RotationZ;
            float tempX = base.X;
            float tempY = base.Y;
            float tempZ = base.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            X = tempX;
            Y = tempY;
            Z = tempZ;
            RotationX = tempRotationX;
            RotationY = tempRotationY;
            RotationZ = tempRotationZ;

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


            // Only the first call after start-up or after UnloadStaticContent reaches the hook
            // registration; later calls just update ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TimeParadoxItemStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                //Initialize End
                CustomLoadStaticContent(ContentManagerName);
            }

        }
        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent call register the hook again
            // with whatever content manager is current then.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember(string memberName)
        {
            switch (memberName)
            {
            }
            return null;
        }

        /// <summary>
        /// The slow-time fields are not copied here and keep their initializer values of 1.5 and
        /// 0.3.
        /// </summary>
        public TimeParadoxItem(TimeParadoxItem item, bool addToManagers) : base(item, addToManagers)
		{
		}


        private void CustomInitialize()
        {
            _timer = 0;
        }


		private void CustomActivity()
		{
            // BA_Paradox fields are static, so this item's timer decides the shared flag each
            // frame, and the kill count restarts at zero whenever no paradox is running.
            BA_Paradox.ParadoxActive = _timer > 0;
            if (BA_Paradox.ParadoxActive == false)
                BA_Paradox.NbParadoxKills = 0;
		}

		private void CustomDestroy()
		{
		}
        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }

        public override void UpdateInput()
        {
            // isUsed is forced false while cooling down or locked, so UseItemPlayerSpecific cannot
            // start a paradox then.
            if (!IsCooldowning && !_locked)
                isUsed = SP_Game.CustomInputManager.ButtonPushed(SP_Game.CustomInputManager.GetWeaponButton(associatedButton));
            else
                isUsed = false;
        }

        private void StartTimeParadox()
        {
            _sound_effect = SP_Game.AudioManager.PlaySound("Weapon_TimeStoper_01");
            
            // Set the sound global breaking effect!
            SP_Game.AudioManager.ChangeSettings("GlobalPitch", -21, 0.5f);
            // With the default multiplier the time factor becomes 0.3, and the render effect gets
            // twice SlowTimeDuration, 3 with the default.
            TimeManager.TimeFactor = SlowTimeMultiplier;
            RenderManager.Instance.ActiveTimeParadox(SlowTimeDuration* 2);
            _timer = SlowTimeDuration;
        }
        private void RefreshTimeParadox(float delta_time)
        {
            // The stat changes run on every call while the timer is positive, not once at the
            // start: with 0.3, inertia grows by 0.6, movement and shooting speed are divided by
            // 0.3 (about 3.33 times) and shooting time is multiplied by 0.3. A timer of exactly
            // zero, the idle state StopTimeParadox leaves, takes neither branch.
            if (_timer > 0)
            {
                _timer -= delta_time/ SlowTimeDuration;
                _player_ref.CurrentInertia += SlowTimeMultiplier*2;
                _player_ref.CurrentMovementSpeed /= SlowTimeMultiplier;
                _player_ref.CurrentShootingSpeed /= SlowTimeMultiplier;
                _player_ref.CurrentShootingTime *= SlowTimeMultiplier;
            }
            else if(_timer < 0)
            {
                StopTimeParadox();
            }
        }
        private void StopTimeParadox()
        {
            // The cue is stopped only if it is still playing; this method also runs when no
            // paradox is active and still resets pitch and TimeFactor to 1.
            if (_sound_effect != null && _sound_effect.IsPlaying)
            {
                _sound_effect.Stop(AudioStopOptions.AsAuthored);
                _sound_effect = null;
            }
            // Set the sound global breaking effect!
            SP_Game.AudioManager.ChangeSettings("GlobalPitch", 0, 0.5f);
            TimeManager.TimeFactor = 1;
            _timer = 0;
        }

        public override void UseItemPlayerSpecific(Player playerReference)
        {
            // The refresh runs before a possible start, so a paradox begun in this call is not
            // counted down until the next one; pushing again while it runs restarts the timer at
            // full duration.
            RefreshTimeParadox(TimeManager.SecondDifference);
            if (isUsed)
            {
                // The first player passed in stays bound, and refreshes only scale stats once a
                // start has set this reference.
                if (_player_ref == null)
                    _player_ref = playerReference;

                StartTimeParadox();
            }
        }

        public override void OnPlayerHit()
        {
            StopTimeParadox();
        }
        public override sealed void PlayerEMP()
        {
            StopTimeParadox();
        }
	}
}
