/*
 * Implements a rotating-blade melee item that hurts whatever overlaps a circle around the player
 * while the weapon button is held and the item is not overheating. UpdateInput sets isUsed from
 * input. UseItemPlayerSpecific then creates the collision circle on first call, cancels use when
 * the player is inactive or shielded, ramps _time_active toward one second, and shows or hides the
 * blade model and looping sound. Activity reads the same isUsed and _time_active to apply damage
 * that scales with frame time and with how long the blades have been spinning. Destroy releases
 * the circle, the model and the cue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Cue = Microsoft.Xna.Framework.Audio.Cue;
using NorroLor;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Entities.Decor;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace IxnoVik.Entities.ItemManagement.Items
{
	public class CircleAttackItem : GenericItem, FlatRedBall.Graphics.IDestroyable
    {
        #region THE Upgrade

        /// <summary>
        /// Serves both as the initial blade spin and as the spin added per second of use:
        /// CustomActivity sets velocity to 10 + _time_active * 10, so the spin goes from 10 to
        /// about 20 after one second.
        /// </summary>
        static float ROTATION_SPEED = 10f;

        /// <summary>
        /// Upgrade ON switch
        /// </summary>
        public static bool UPGRADE_ON = false;

        #endregion

        #region Member variables

        /// <summary>
        /// Cached on first use by a cast of the current screen, so it assumes a gameplay screen is
        /// active whenever the item is used or updated.
        /// </summary>
        private Screens.GameplayScreen _gm;

        /// <summary>
        /// Created on the first UseItemPlayerSpecific call, with the radius AttackRadius has at
        /// that moment; the collision checks in CustomActivity use it.
        /// </summary>
        Circle _attack_zone;
        /// <summary>
        /// Built only when the item is added to managers on a gameplay screen; elsewhere it stays
        /// null.
        /// </summary>
        SPG_ModelDrawableBatch _blades;
        /// <summary>
        /// Looping cue; null means no loop has been started for the current use.
        /// </summary>
        Cue _sound_effect;

        /// <summary>
        /// Seconds of continuous use, capped near one second and reset to zero on release; it
        /// drives both the damage multiplier and the spin speed.
        /// </summary>
        float _time_active;

        #endregion

        #region Public properties

        /// <summary>
        /// The radius of the attack
        /// </summary>
        public float AttackRadius = 2.4f;

        /// <summary>
        /// The amount of damage per second given by Circle Attack.
        /// </summary>
        public float DamagePerSecond = 100f;

        /// <summary>
        /// The threshold value of the monster max life to execute it instead of just hitting it
        /// </summary>
        public float OneShotValue = 5f;

        #endregion

        #region Event handling

        /// <summary>
        /// Class-wide flags: one makes the static load run once until the content manager unloads,
        /// the other keeps the unload callback from being registered twice.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Forwards to GenericItem's static name, so setting it here also changes the value seen by
        /// every other item type that shares the base.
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

        public CircleAttackItem(string contentManagerName) : this(contentManagerName, true)
        {

        }

        public CircleAttackItem(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {

            ContentManagerName = contentManagerName;

        }

        /// <summary>
        /// Static content is loaded before the base initialization runs.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// CustomInitialize runs after the base has added the entity, so the blade model exists
        /// only for instances added to managers.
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
        /// Resets every tuning value each time it runs, overwriting the field initializers and any
        /// earlier changes to AttackRadius, DamagePerSecond or OneShotValue.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            NeededXP = 15;
            HeatingSpeed = 48f;
            FreshingSpeed = 48f;
            OverHeatingTime = 8f;
            Cooldown = 0f;
            EquipementModel = "equipment1";
            Icon = "Equipment_CircleAttack";
            Price = 700;
            AttackRadius = 2.4f;
            DamagePerSecond = 100f;
            New = false;
            OneShotValue = 5f;
        }

        /// <summary>
        /// Position and rotation are zeroed and then restored to their entry values, so the entity
        /// ends with the transform it had on entry.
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
        /// Dependencies are refreshed before the SpriteManager stops updating the entity, so the
        /// transforms it keeps are current.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// The body runs once until UnloadStaticContent clears the flag; the unload callback is
        /// registered only for a non-global content manager, so content under the global manager
        /// never resets the flag.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("CircleAttackItemStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("CircleAttackItemStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Called by the content manager on unload; clearing both flags lets the next load run
        /// again and re-register.
        /// </summary>
        public static void UnloadStaticContent()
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
        /// Initializes a new instance of the item class.
        /// </summary>
        /// <param name="item">The item which the circle attack class should be based on</param>
        /// <param name="addToManagers">Whether to add the GenericItem to the managers</param>
        public CircleAttackItem(CircleAttackItem item, bool addToManagers)
            : base(item, addToManagers)
        {
        }

        #region Custom member methods

        /// <summary>
        /// Initialize circle attack effect.
        /// </summary>
        private void CustomInitialize()
        {
            // Blades are created only on a gameplay screen, with additive blending at 0.8 alpha,
            // and stay hidden until the item is used.
            if (Screens.ScreenManager.CurrentScreen is Screens.GameplayScreen)
            {
                _blades = RenderManager.Instance.AddModel("Models/Weapons/Blades",
                    RenderManager.MaterialType.Default, 
                    new Vector3(0f, 0f, 0f), 
                    new Vector3(0f, 0f, 0f), 
                    new Vector3(1f));
                _blades.SetAlpha(0.8f, BlendState.Additive, RenderManager.ModelAlphaSortValue.Default);
                _blades.Visible = false;
                _blades.Z = 1f;
                _blades.RotationZVelocity = ROTATION_SPEED;
            }
            _time_active = 0f;
        }

        /// <summary>
        /// Activity of the circle attack item
        /// </summary>
        private void CustomActivity()
        {
            if (isUsed)
            {
                // The spin grows with time in use, for example 10 + 0.5 * 10 = 15 half a second
                // in.
                _blades.RotationZVelocity = 10f + _time_active * ROTATION_SPEED;

                if (_gm == null)
                    _gm = (Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen;

                // Damage computation
                float damageAmount = TimeManager.SecondDifference;
                // Walks the list from the end, so if a hit removes an enemy during the pass, the
                // indices still to be visited stay valid.
                for (int i = (_gm.Enemies.Count) - 1; i > -1; i -= 1)
                {
                    // Only active enemies whose collision overlaps the attack circle are hit.
                    if (_gm.Enemies[i].IsActive && (_gm.Enemies[i].Collision.CollideAgainst(_attack_zone)))
                    {
                        // Weak enemies with MaxLife at or below OneShotValue (5) take the full
                        // OneShotValue in a single frame; when HitByPlayer returns true, the
                        // blade-kill counter grows by the enemy's XP reward under the ponderation
                        // system, otherwise by one.
                        if (_gm.Enemies[i].MaxLife <= OneShotValue)
                        {
                            if (_gm.Enemies[i].HitByPlayer(OneShotValue))
                                if (GenericBonusAction.PONDERATION_SYSTEM)
                                    BA_Knight.NbBladeKills += _gm.Enemies[i].Loot.XPReward;
                                else
                                    BA_Knight.NbBladeKills++;
                        }
                        else
                        {
                            // Frame-scaled damage, for example 100 * 0.016 * (1 + 0.5) = 2.4 in
                            // one 60 fps frame half a second in, rising to about 200 per second at
                            // full ramp.
                            if (_gm.Enemies[i].HitByPlayer(DamagePerSecond * damageAmount * (1 + _time_active)))
                                if (GenericBonusAction.PONDERATION_SYSTEM)
                                    BA_Knight.NbBladeKills += _gm.Enemies[i].Loot.XPReward;
                                else
                                    BA_Knight.NbBladeKills++;
                        }
                    }
                }

                // Destructible objects take 20% of the enemy damage rate, about 40 per second at
                // full ramp; one object, excluded by its Name, is never hit.
                for (int i = 0; i < _gm.DestructibleObjectInstances.Count; i++)
                {
                    if (_gm.DestructibleObjectInstances[i].Collision.CollideAgainst(_attack_zone) && _gm.DestructibleObjectInstances[i].Name != "Fred")
                    {
                        _gm.DestructibleObjectInstances[i].Hit(damageAmount * DamagePerSecond * (1 + _time_active) * 0.2f);
                    }
                }
                // With the upgrade on, every enemy bullet handles its own collision against the
                // circle.
                if (UPGRADE_ON)
                {
                    for (int i = 0; i < _gm.Bullets.Count; i++)
                    {
                        EnemyBullet bull = _gm.Bullets[i] as EnemyBullet;
                        if (bull != null)
                        {
                            bull.ManageCollision(_attack_zone);
                        }
                    }
                }
            }
            else
            {
                // The counter is cleared on any frame without use, so it only counts kills within
                // one continuous use.
                BA_Knight.NbBladeKills = 0;
            }
        }

        /// <summary>
        /// Destruction of the circle attack item.
        /// </summary>
        private void CustomDestroy()
        {
            // The circle is detached from the player before it is removed from the ShapeManager.
            if (_attack_zone != null)
            {
                _attack_zone.Detach();
                ShapeManager.Remove(_attack_zone);
            }

            if (_blades != null)
            {
                // References are set to null after release, so a repeated destroy does not release
                // them again.
                RenderManager.Instance.RemoveModel(_blades);
                _blades = null;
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
        /// Pauses the loop sound on player teleportation.
        /// </summary>
        public sealed override void OnPlayerTP()
        {
            // The cue is paused but kept, so a later use finds it non-null and starts no new loop,
            // and the release path in UseItemPlayerSpecific skips stopping a paused cue.
            if (_sound_effect != null && !(_sound_effect.IsPaused))
                _sound_effect.Pause();
        }

        /// <summary>
        /// While _locked is set, isUsed keeps its last value; otherwise the item is in use only
        /// while its bound button is down and it is not overheating.
        /// </summary>
        public override void UpdateInput()
        {
            if (!_locked)
            {
                isUsed = (SP_Game.CustomInputManager.ButtonDown(SP_Game.CustomInputManager.GetWeaponButton(associatedButton)) && (!IsOverHeating));
            }
        }

        /// <summary>
        /// Actions on using the circle attack item.
        /// </summary>
        /// <param name="playerReference">The player reference.</param>
        public override void UseItemPlayerSpecific(Player playerReference)
        {
            // Created once and attached so it follows the player; its radius is fixed at creation.
            if (_attack_zone == null)
            {
                _attack_zone = ShapeManager.AddCircle();
                _attack_zone.Radius = AttackRadius;
                _attack_zone.AttachTo(playerReference, false);
                _attack_zone.Visible = false;
            }

            if (_gm == null)
                _gm = (Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen;

            // Use is cancelled when the player is no longer active or has a shield up.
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
                // The ramp adds frame time only while the value is at most 1, so it stops just
                // above it, for example 0.99 + 0.016 = 1.006.
                if (_time_active <= 1f)
                {
                    _time_active += TimeManager.SecondDifference;
                }
                // The minimum heat timer is re-armed on every frame of use.
                _min_heat_timer = HEATING_MIN_ACTIVE_TIME;
                // The player cannot shoot while the blades are out, and the model is moved onto
                // the player each frame.
                playerReference.IsShooting = false;
                _blades.Position = playerReference.Position;
                _blades.Visible = true;
                // Only one loop is started per use, because the cue is kept until it is stopped on
                // release.
                if (_sound_effect == null)
                    _sound_effect = SP_Game.AudioManager.PlayLoopSound("Weapon_RotatingBlade_Loop_01");
            }
            else
            {
                // On release a playing loop is stopped and cleared, the blades are hidden and the
                // damage ramp restarts from zero.
                if (_sound_effect != null && !(_sound_effect.IsPaused))
                {
                    _sound_effect.Stop(AudioStopOptions.AsAuthored);
                    _sound_effect = null;
                }
                _blades.Visible = false;
                _time_active = 0f;
            }
        }

        #endregion
    }
}
