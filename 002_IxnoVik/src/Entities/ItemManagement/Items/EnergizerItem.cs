/*
 * Implements a magnet-style item: while the weapon button is held and the item is not overheating,
 * it raises the gameplay screen's EnergizerActive flag, plays a particle effect and a looping
 * sound, and grows the static WeightAttractPower at AttractPower per second. UseItemPlayerSpecific
 * starts and stops the effect only when the flag changes. CustomActivity keeps the particles on
 * the player and, while the flag is down, zeroes WeightAttractPower and the vacuum XP counter each
 * frame. The screen flag and the two public statics are the state it shares with the rest of the
 * game.
 */
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using NorroLor;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace IxnoVik.Entities.ItemManagement.Items
{
    public class EnergizerItem : GenericItem, FlatRedBall.Graphics.IDestroyable
    {
        #region Static energizer

        /// <summary>
        /// Growth of WeightAttractPower per second of activation, for example 25 * 2 = 50 after two
        /// seconds.
        /// </summary>
        public static float AttractPower = 25f;
        /// <summary>
        /// Static, so every instance shares one value; it is zeroed on each frame the energizer is
        /// inactive.
        /// </summary>
        public static float WeightAttractPower = 0f;

        #endregion

        #region Member variables

        /// <summary>
        /// Set by the first UseItemPlayerSpecific call; CustomActivity does nothing until then.
        /// </summary>
        Screens.GameplayScreen _gm;
        /// <summary>
        /// Created at the origin in CustomInitialize and moved onto the player each frame.
        /// </summary>
        SPG_ParticleHandler _particle_effect;

        /// <summary>
        /// Looping cue; null means no loop is playing.
        /// </summary>
        Cue _sound_effect;

        #endregion

        #region Event handling

        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Forwards to GenericItem's static name, so writes here are seen by every item type
        /// sharing the base.
        /// </summary>
        public static string ContentManagerName
        {
            get
            {
                return GenericItem.ContentManagerName;
            }
            set
            {
                GenericItem.ContentManagerName = value;
            }
        }

        public EnergizerItem(string contentManagerName) : this(contentManagerName, true)
        {

        }

		public EnergizerItem(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers)
        {		
			ContentManagerName = contentManagerName;
		}

        /// <summary>
        /// Static content is loaded before the base initialization.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// The particle system is created only after the base has added the entity.
        /// </summary>
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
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
		
		/// <summary>
		/// Resets the tuning values each time it runs; an empty string sets no equipment model for
		/// this item.
		/// </summary>
		public override void PostInitialize()
        {
            base.PostInitialize();
            NeededXP = 15;
            HeatingSpeed = 32f;
            FreshingSpeed = 32f;
            OverHeatingTime = 8f;
            Cooldown = 0f;
            EquipementModel = "";
            Icon = "Equipment_Energizer";
            Price = 400;
            New = false;
        }
		
		/// <summary>
		/// Position and rotation are zeroed and then restored, so the entity ends with the
		/// transform it had on entry.
		/// </summary>
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float RotationXOnEntry = this.RotationX;
            float RotationYOnEntry = this.RotationY;
            float RotationZOnEntry = this.RotationZ;
            float XOnEntry = this.X;
            float YOnEntry = this.Y;
            float ZOnEntry = this.Z;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            X = XOnEntry;
            Y = YOnEntry;
            Z = ZOnEntry;
            RotationX = RotationXOnEntry;
            RotationY = RotationYOnEntry;
            RotationZ = RotationZOnEntry;
        }
		
		/// <summary>
		/// Dependencies are refreshed before the SpriteManager stops updating the entity.
		/// </summary>
		public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
		
		/// <summary>
		/// Runs once until UnloadStaticContent clears the flag; the unload callback is registered
		/// only for a non-global content manager.
		/// </summary>
		public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            bool registerUnload = false;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EnergizerItemStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                if(registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EnergizerItemStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }
		
        /// <summary>
        /// Called by the content manager on unload; clearing both flags lets the next load register
        /// again.
        /// </summary>
        public static void UnloadStaticContent ()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        
        
        private object GetMember(string memberName)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the energizer class.
        /// </summary>
        /// <param name="item">The item which the energizer class should be based on</param>
        /// <param name="addToManagers">Whether to add the GenericItem to the managers</param>
        public EnergizerItem(EnergizerItem item, bool addToManagers)
            : base(item, addToManagers)
        {
        }

        #region Custom member methods

        /// <summary>
        /// Initialize energizer effect.
        /// </summary>
        private void CustomInitialize()
        {
            // Create particle effect
            _particle_effect = RenderManager.Instance.AddParticlesSystem("Energyzer", Microsoft.Xna.Framework.Vector3.Zero);
            
        }

        /// <summary>
        /// Activity of the energizer item
        /// </summary>
        private void CustomActivity()
        {
            if (_gm != null)
            {
                // Active attraction of all XP
                if (_particle_effect != null)
                {
                    // The particle system follows the player, and its global position is offset by
                    // 0.1 on Z.
                    _particle_effect.SetPosition(_gm.PlayerInstance.Position);
                    _particle_effect.AddGlobalPosition((_gm.PlayerInstance.Position + new Vector3(0f, 0f, 0.1f)));
                }
                // While inactive, the vacuum XP counter and the attraction weight are zeroed every
                // frame, so the weight only builds during one continuous activation.
                if (!_gm.EnergizerActive)
                {
                    BonusActions.BA_Vacuum.NbXpGot = 0;
                    WeightAttractPower = 0f;
                    return;
                }

                // At 60 fps this adds about 0.0167 * 25 = 0.42 per frame.
                WeightAttractPower += TimeManager.SecondDifference * AttractPower;
            }
        }

        /// <summary>
        /// Destruction of the energizer item.
        /// </summary>
        private void CustomDestroy()
        {
            // Particles and sound are released and nulled, so a repeated destroy does nothing
            // more.
            if (_particle_effect != null)
            {
                RenderManager.Instance.RemoveParticle(_particle_effect);
                _particle_effect = null;
            }
            if (_sound_effect != null)
            {
                _sound_effect.Stop(AudioStopOptions.AsAuthored);
                _sound_effect = null;
            }
        }

		// Custom Load Static Content
		private static void CustomLoadStaticContent (string contentManagerName)
        {

        }

        /// <summary>
        /// Stops the loop sound on player teleportation.
        /// </summary>
        public sealed override void OnPlayerTP()
        {
            // Stops and clears a playing loop, so the next frame of use starts a fresh one.
            if (_sound_effect != null && !(_sound_effect.IsPaused))
            {
                _sound_effect.Stop(AudioStopOptions.AsAuthored);
                _sound_effect = null;
            }
        }

        /// <summary>
        /// While _locked is set, isUsed keeps its last value; otherwise it follows the bound button
        /// and the overheat state.
        /// </summary>
        public override void UpdateInput()
        {
            if (!_locked)
            {
                isUsed = (SP_Game.CustomInputManager.ButtonDown(SP_Game.CustomInputManager.GetWeaponButton(associatedButton)) && (!IsOverHeating));
            }
        }

        /// <summary>
        /// Actions on using the energizer item.
        /// </summary>
        /// <param name="playerReference">The player reference.</param>
        public override void UseItemPlayerSpecific(Player playerReference)
        {
            if (_gm == null)
                _gm = (Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen;

            // Use is cancelled when the player is inactive or shielded.
            if (isUsed)
            {
                //If the episode is over
                if (!playerReference.IsActive || playerReference.ShieldActive)
                {
                    //We don't use the item anymore
                    isUsed = false;
                }
            }

            if (isUsed)
            {
                // The heat timer is re-armed and player shooting is blocked on every frame of use.
                _min_heat_timer = HEATING_MIN_ACTIVE_TIME;
                playerReference.IsShooting = false;

                // Activate energizer action
                if (!_gm.EnergizerActive)
                {
                    // Start particle effect
                    _particle_effect.Play();
                    // The flag check makes Play run only on the frame the energizer switches on.
                    _gm.EnergizerActive = true;
                }

                // A loop starts only if none is held, so one cue lasts through a continuous use.
                if (_sound_effect == null)
                    _sound_effect = SP_Game.AudioManager.PlayLoopSound("Weapon_EnergyMagnet_Loop_01");
            }
            else
            {
                // Deactivation work happens only on the frame the flag switches off; the loop is
                // stopped only in that case and only if it is not paused.
                if (_gm.EnergizerActive)
                {
                    // Stop particle effect
                    _particle_effect.Pause();

                    _gm.EnergizerActive = false;
                    if (_sound_effect != null && !(_sound_effect.IsPaused))
                    {
                        _sound_effect.Stop(AudioStopOptions.AsAuthored);
                        _sound_effect = null;
                    }
                }
            }
        }

        #endregion
    }
}
