/*
 * Gives the player entity its gameplay: CustomInitialize and LoadHUD create the ship model,
 * shield, particles and HUD life icons, CustomActivity updates them every frame, and CustomDestroy
 * releases them. Each frame applies item modifiers and power-up effects, counts down EMP and slow
 * effects, fires through ManageBulletShoot, keeps the model and engine trail on the player, and
 * blinks the ship during post-hit invincibility. GotHit decides what a hit costs and returns true
 * only when the last life is gone. Fred mode swaps model, lives and collision size and turns
 * shooting and turret control off.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Instructions;
using IxnoVik.Screens;
using NorroLor;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.GraphicEngine;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using FlatRedBall.Math.Geometry;
using IxnoVik.Entities.Loots;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.ItemManagement;
using IxnoVik.Entities.Bullets;
using IxnoVik.Factories;

namespace IxnoVik.Entities
{
	public partial class Player
	{
        #region Properties
        #region Gameplay Properties

        /// <summary>
        /// Null until LoadCursorData runs; UpdateCursorData reads it without a check, so
        /// LoadCursorData must be called first.
        /// </summary>
        public NorroLor.SPG_LightningBolt Bolt = null;
        public NorroLor.SPG_ModelDrawableBatch TurretSight = null;


        #endregion Gameplay Properties
        #endregion Properties


        /// <summary>
        /// Static, so low-energy mode is shared by every Player instance even though
        /// LOW_ENERGY_MODE is an instance property.
        /// </summary>
        private static bool _low_energy = false;


        #region Fields
        #region Value
        // Other values
        private float     _shootingTimer;
        /// <summary>
        /// Delay between two shots that ManageBulletShoot loads into _shootingTimer; it starts at
        /// ShootingTime.
        /// </summary>
        private float       _currentShootingTime;
        private float       _currentMovementSpeed;
        private float       _currentShootingSpeed;
        private float       _shooting_time_cumulated_modifier;
        private float       _shooting_time_specific_modifier;
        private float       _currentInertia;
        private bool        _isShooting;
        private bool        _canShoot;
        private bool        _isActive;
        /// <summary>
        /// Seconds of post-hit invincibility left; it counts down only while _isActive is false and
        /// lives remain.
        /// </summary>
        private float       _invicibility_timer;
        private bool        _shield_active;
        private bool        _barrel_rolling;
        private bool        _berserking;
        /// <summary>
        /// Seconds of EMP left; while positive, CustomActivity forces _canShoot to false every
        /// frame.
        /// </summary>
        private float       _emp_timer;
        private float       _slow_timer;
        HUD_Sprite          _text_display;
        /// <summary>
        /// Power-up timers count down only while nonzero, and they are reset to exactly 0 when they
        /// run out.
        /// </summary>
        private float       _superior_shoot_timer;
        private float       _bomb_timer;
        /// <summary>
        /// Seconds the power-up text keeps rising; OpenPowerUpText sets it to 0.8.
        /// </summary>
        private float       _pu_text_timer;
        /// <summary>
        /// Static and rewritten every frame by ApplyPowerUpsEffect: 2 while SuperiorShoot holds,
        /// otherwise 1.
        /// </summary>
        public static float DamageMultiplier = 1.0f;
        public bool Invincible = false;
        float               _turret_rotation = 0.0f;
        /// <summary>
        /// Turret bone transform captured when the model loads. TurretRotation builds each new
        /// rotation on top of this transform instead of the previous one, so rotations do not add
        /// up.
        /// </summary>
        Matrix              _original_turret_transform;
        bool                _fred_mode = false;
        SPG_ModelDrawableBatch _ship_drawable_batch;
        NorroLor.SPG_EnergyShield _shield;
        /// <summary>
        /// Built by LoadHUD and rebuilt by SwitchToFredMode; GotHit, RestoreAllLife and
        /// CustomDestroy index it, so LoadHUD must run before any of them.
        /// </summary>
        HUD.HUD_Sprite[] _life_sprites;
        SPG_ParticleHandler _particle_trail;
        SPG_ParticleHandler _bomb_particle;
        SPG_ParticleHandler _explosion;
        bool _armor_active;
        private SPG_PointLight _player_light;
        public bool ActivateLight;
        public bool SpecialPongMode = false;
        /// <summary>
        /// Looping layers used by RefreshGrapinSounds; each one is created the first time it is
        /// needed and afterwards only paused and resumed.
        /// </summary>
        private Cue _grapin_sound_lvl1;
        private Cue _grapin_sound_lvl2;
        private Cue _grapin_sound_lvl3;
        private Cue _grapin_sound_lvl4;
        #endregion Value
        #endregion Fields


		/// <summary>
		/// Runs from AddToManagers after the children are attached. It copies the tunables into the
		/// _current runtime fields and clears every state flag and timer for a fresh start.
		/// </summary>
		private void CustomInitialize()
		{
            Invincible = false;
            _shootingTimer = 0.0f;
            _currentShootingTime = ShootingTime;
            _currentMovementSpeed = MovementSpeed;
            _currentShootingSpeed = ShootingSpeed;
            _shooting_time_cumulated_modifier = 1;
            _shooting_time_specific_modifier = 1;
            _currentInertia = Inertie;
            _isShooting = false;
            _isActive = true;
            _barrel_rolling = false;
            _berserking = false;
            _emp_timer = 0.0f;
            _slow_timer = 0.0f;
            _fred_mode = false;

            // The model and the entity start at the same point, Z 0.7, because Position is set to
            // this vector below.
            var position = new Vector3(0.0f, 0.0f, 0.7f);
            _ship_drawable_batch = RenderManager.Instance.AddModel("Models/Hero/Hero_FPP", RenderManager.MaterialType.HeroNormalMap, position, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(1.0f));
            RenderManager.Instance.PlayerBatch = _ship_drawable_batch;
            _turret_rotation = 0.0f;
            // The original turret transform is captured only when the model loaded and has a
            // turret bone.
            if (_ship_drawable_batch != null && _ship_drawable_batch.CurrentSPGModel.CurrentModel.Bones["turret"] != null)
            {
                _original_turret_transform = (Matrix)_ship_drawable_batch.CurrentSPGModel.CurrentModel.Bones["turret"].Transform;
            }


            Position = position;
            // The shield starts hidden; CustomActivity shows it only while ShieldActive is set.
            _shield = new NorroLor.SPG_EnergyShield(Vector3.Zero, 1.5f, "Weapons/Shield");
            _shield_active = false;

           



            // A negative BOSS_RUSH_LEVEL means a normal run: arcade starts with a single life, and
            // otherwise the saved life count is used. A boss rush uses its own saved count. This
            // replaces the 5 set by PostInitialize.
            if (ItemChoiceScreen.BOSS_RUSH_LEVEL < 0)
            {
                if (ItemChoiceScreen.ARCADE_MODE)
                {
                    NbLifes = 1;
                }
                else
                {
                    NbLifes = GlobalDatas.Instance.CurrentDatas.NbLives;
                }
            }
            else
            {
                NbLifes = GlobalDatas.Instance.CurrentDatas.BR_NbLives;
            }
          
            


            _armor_active = false;

            DamageMultiplier = 1.0f;

            HitCollision.Visible = false;
            PlayerCollision.Visible = false;

            // The bomb particle system is created once here and played again at each bomb
            // explosion in RefreshBombPowerUp.
            _bomb_particle = RenderManager.Instance.AddParticlesSystem("Bomb", Vector3.Zero);
            if (_bomb_particle != null)
                _bomb_particle.KeepAlive = true;



            // One shared window for the power-up countdown text; it starts with empty text and is
            // shown through OpenPowerUpText.
            _text_display = SP_Game.HUDManager.AddWindow("PowerUpText", "", Vector2.Zero, false, false, null);
            _text_display.TextFontSize = 16;
            _text_display.TextCentered = true;
            _text_display.Stroke = true;

            


            this.SpecialPongMode = false;

            this.ForceVisible = false;

		}

        /// <summary>
        /// Creates the aiming cursor model and the bolt, adds the bolt to the effects batch and
        /// hides both.
        /// </summary>
        public void LoadCursorData()
        {
            TurretSight = RenderManager.Instance.AddModel("Models/Weapons/CursorZone", RenderManager.MaterialType.Default, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.25f));
            TurretSight.SetAlpha(1.0f, BlendState.Additive, RenderManager.ModelAlphaSortValue.Cursor_Zone);
            Bolt = new NorroLor.SPG_LightningBolt(Vector2.Zero, Vector2.Zero, Color.DarkCyan, 1, 0.0f, 0.04f, 1.0f);
            Bolt.BlendState = BlendState.Additive;
            RenderManager.Instance.FXBatch.AddBolt(Bolt);
            SetCursorDataVisible(false);
        }

        /// <summary>
        /// Does nothing under gamepad control, so the cursor keeps whatever visibility it last had
        /// there, which is hidden after LoadCursorData.
        /// </summary>
        public void SetCursorDataVisible(bool visible)
        {
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                if (this.TurretSight != null && this.TurretSight.CurrentSPGModel != null)
                {
                    this.TurretSight.Visible = visible;
                }
                if (this.Bolt != null)
                {
                    this.Bolt.Visible = visible;
                }
            }
        }

        /// <summary>
        /// Draws the bolt backwards along the turret's forward axis: with a forward of (0, 1) its
        /// end lands at (X, Y - 80). Normalizing first keeps the length at BOLT_LENTGH whatever
        /// scale the transform carries.
        /// </summary>
        public void UpdateCursorData()
        {
            Bolt.StartX = this.X;
            Bolt.StartY = this.Y;
            var direction = new Vector2(TurretTransform.Forward.X, TurretTransform.Forward.Y);
            direction.Normalize();
            Bolt.End = Bolt.Start - BOLT_LENTGH * direction;
            Bolt.Update();
        }

        /// <summary>
        /// Sizes the life row by the maximum for the current mode and greys out the slots beyond
        /// the current count.
        /// </summary>
        public void LoadHUD()
        {
            Inventory.LoadHUD();
            BulletManager.LoadContent();

            if (ItemChoiceScreen.BOSS_RUSH_LEVEL < 0)
            {
                _life_sprites = new HUD.HUD_Sprite[GlobalDatas.Instance.CurrentDatas.MaxLives];
            }
            else
            {
                _life_sprites = new HUD.HUD_Sprite[GlobalDatas.Instance.CurrentDatas.BR_MaxLives];
            }

            // Icons are placed 0.021 apart starting at x 0.05, so slot 2 sits at 0.092. Adding i
            // to the depth stacks higher slots above lower ones.
            for (int i = _life_sprites.Length - 1; i >= 0; --i)
            {
                _life_sprites[i] = SP_Game.HUDManager.AddWindow("Life" + i, "Icons/Icons_Sheet", new Rectangle(35, 0, 35, 35), new Vector2(0.05f + i * 0.021f, 0.07f), true, false);
                _life_sprites[i].Depth += i;
                if (ItemChoiceScreen.BOSS_RUSH_LEVEL < 0)
                {
                    if (i >= GlobalDatas.Instance.CurrentDatas.NbLives)
                    {
                        // Moves the icon's source from x 35 to x 70 on the sheet, the tile used
                        // for a slot that is not held.
                        _life_sprites[i].DrawableBatch.UV.X = 70;
                    }
                }
                else if (i >= GlobalDatas.Instance.CurrentDatas.BR_NbLives)
                {
                    _life_sprites[i].DrawableBatch.UV.X = 70;
                }

                // In Arcade and NoobRoom modes the icons exist but stay hidden.
                if (GlobalDatas.GetCurrentGameMode() == GameMode.Arcade || GlobalDatas.GetCurrentGameMode() == GameMode.NoobRoom)
                {
                    _life_sprites[i].Visible = false;
                }
            }
            RenderManager.Instance.ReOrderSpriteListByZ();
        }

		/// <summary>
		/// The order of steps matters. Item modifiers run before the EMP check, so the EMP branch
		/// makes the last write to _canShoot before ManageBulletShoot reads it. UpdateFredMovement
		/// runs after the model copies the player's rotation, so its tilt replaces that rotation.
		/// </summary>
		private void CustomActivity()
		{
            // Created on the first frame, with 7 or 0 as its third argument depending on
            // ActivateLight; after that only its position follows the player, at a fixed Z of 4.
            if (_player_light == null)
            {
                var light_color = new Color(150, 150, 200);
                _player_light = new SPG_PointLight(this.Position, light_color, this.ActivateLight ? 7 : 0);
                RenderManager.Instance.RendererBatch.LightRenderer.AddLight(_player_light);
            }
            else
            {
                var pos = this.Position;
                pos.Z = 4;
                _player_light.Position = pos;
            }
            
            var time = TimeManager.SecondDifference;



            this.UpdatePowerUpTextPos(time);


            // In low-energy mode the item modifiers are skipped entirely.
            if (!LOW_ENERGY_MODE)
            {
                Inventory.ApplyItemsModifierToPlayer(this);
            }
            ApplyPowerUpsEffect();
            // EMP Shoot
            if (_emp_timer > 0)
            {
                _emp_timer -= time;
                _canShoot = false;
                // Stops only on the frame the timer crosses below zero; setting it to 0 keeps this
                // block from running again.
                if (_emp_timer < 0)
                {
                    this._emp_timer = 0;
                    this.StopEMP();
                }
            }
            // Slow Shoot
            if (_slow_timer > 0)
            {
                _slow_timer -= time;
                // Dividing by 1.1 damps speed per frame, not per second: after 10 frames about 39%
                // of the velocity remains.
                Velocity /= 1.1f;
                if (_slow_timer < 0)
                {
                    this._slow_timer = 0;
                    this.StopSlow();
                }
            }


            // In Fred mode there is no shooting, and the current screen must be a BonusRoomScreen
            // or the cast throws.
            if (!this._fred_mode)
            {
                ManageBulletShoot();
            }
            else
            {
                ((BonusRoomScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).UpdateFredSpeed();
            }
            // During a barrel roll the model is not synced to the player here.
            if (this._ship_drawable_batch != null && !this._barrel_rolling)
            {
                this._ship_drawable_batch.Position = this.Position;

                if (_fred_mode)
                {
                    // The Fred model is turned a quarter turn relative to the entity.
                    this._ship_drawable_batch.RotationZ = this.RotationZ + (float)Math.PI / 2.0f;
                }
                else
                {
                    this._ship_drawable_batch.RotationZ = this.RotationZ;
                }
                this._ship_drawable_batch.RotationX = this.RotationX;
                this._ship_drawable_batch.RotationY = this.RotationY;
            }


            // Places the trail behind the ship using the negated unit vector at RotationZ - π/2.
            // With RotationZ 0 that vector is (0, 1), so the trail sits at (X, Y - 0.5, Z - 0.9),
            // or 0.2 behind at the same Z in Fred mode.
            if (_particle_trail != null)
            {
                float mod_x = -(float)Math.Cos(RotationZ - Math.PI / 2.0f);
                float mod_y = -(float)Math.Sin(RotationZ - Math.PI / 2.0f);
                if (_fred_mode)
                {
                    _particle_trail.SetPosition(new Vector3(this.X - mod_x * 0.2f, this.Y - mod_y * 0.2f, this.Z));
                }
                else
                {
                    _particle_trail.SetPosition(new Vector3(this.X - mod_x * 0.5f, this.Y - mod_y * 0.5f, this.Z - 0.9f));
                }

            }
            else
            {
                // The trail is created on the first frame, and its system depends on whether Fred
                // mode is on at that moment; this code does not choose it again later.
                float mod_x = -(float)Math.Cos(RotationZ - Math.PI / 2.0f);
                float mod_y = -(float)Math.Sin(RotationZ - Math.PI / 2.0f);
                if (_fred_mode)
                {
                    _particle_trail = RenderManager.Instance.AddParticlesSystem("Fred_Reactor_Small", new Vector3(0, 0, 0));
                    if (_particle_trail != null)
                    {
                        _particle_trail.SetPosition(new Vector3(this.X - mod_x * 0.2f, this.Y - mod_y * 0.2f, this.Z));
                    }
                }
                else
                {
                    _particle_trail = RenderManager.Instance.AddParticlesSystem("Hero_Engine", new Vector3(0, 0, 0));
                    if (_particle_trail != null)
                    {
                        _particle_trail.SetPosition(new Vector3(this.X - mod_x * 0.5f, this.Y - mod_y * 0.5f, this.Z - 0.9f));
                    }
                }
            }
            if (_explosion == null)
            {
                _explosion = RenderManager.Instance.AddParticlesSystem("Explosion_mine", new Vector3(0, 0, 0));
            }


            // After a non-fatal hit the ship blinks by flipping its visibility every frame, unless
            // ForceVisible holds it visible. When the timer runs out, time factor, pitch and item
            // use return to normal.
            if (!_isActive && NbLifes > 0)
            {
                this._ship_drawable_batch.Visible = this.ForceVisible || !this._ship_drawable_batch.Visible;
                this._invicibility_timer -= time;
                if (this._invicibility_timer <= 0)
                {
                    this._isActive = true;
                    this._ship_drawable_batch.Visible = true;
                    SP_Game.AudioManager.ChangeSettings("GlobalPitch", 0.0f, 0.5f);
                    FlatRedBall.TimeManager.TimeFactor = 1;
                    this.Inventory.ItemsLocked = false;
                }
            }
            // The shield follows the player each frame, and its visibility is set from
            // ShieldActive.
            if (this._shield != null)
            {
                this._shield.Update(this.Position);
                this._shield.SetVisible(this._shield_active);
            }

            if (_fred_mode)
                UpdateFredMovement();


            RefreshGrapinSounds();
            
            // Publishes this frame's shooting permission through a static field of DodgeAI.
            DodgeAI.PlayerCanShoot = this._canShoot;
		}
		/// <summary>
		/// Releases what CustomInitialize, LoadHUD and CustomActivity created. It also resets the
		/// global time factor, low-energy mode and pitch, which are shared state.
		/// </summary>
		private void CustomDestroy()
		{
            if (this._ship_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(this._ship_drawable_batch);
                this._ship_drawable_batch = null;
            }
            // _life_sprites is read without a null check, so LoadHUD must have run.
            for (int i = 0; i < _life_sprites.Length; ++i)
            {
                if (_life_sprites[i] != null)
                {
                    SP_Game.HUDManager.RemoveWindow(_life_sprites[i]);
                }
            }
            if (_bomb_particle != null)
            {
                RenderManager.Instance.RemoveParticle(this._bomb_particle);
                this._bomb_particle = null;
            }
            if (_particle_trail != null)
            {
                RenderManager.Instance.RemoveParticle(this._particle_trail);
                this._particle_trail = null;
            }
            if (_explosion != null)
            {
                RenderManager.Instance.RemoveParticle(this._explosion);
                this._explosion = null;
            }
            if (_player_light != null)
            {
                RenderManager.Instance.RendererBatch.LightRenderer.RemoveLight(_player_light);
            }
            SP_Game.HUDManager.RemoveWindow(_text_display);

            SP_Game.HUDManager.RemoveWindow("Armor");

            if (_shield != null)
            {
                this._shield.Remove();
            }

            TimeManager.TimeFactor = 1;
            // Clearing the flag also calls Inventory.ShowHUD through the property setter.
            LOW_ENERGY_MODE = false;
            SP_Game.AudioManager.ChangeSettings("GlobalPitch", 0.0f, 0.01f);
        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Lasts EMPTime seconds, 3 by default, and locks items; the render effect is given one
        /// extra second, 4 by default.
        /// </summary>
        public void StartEMP()
        {
            this._emp_timer = EMPTime;
            this.Inventory.ItemsLocked = true;
            this.Inventory.PlayerEMP();
            this._ship_drawable_batch.CurrentSPGModel.EnableHeroEmp(true);
            RenderManager.Instance.EMPPlayer(this._emp_timer + 1.0f);
        }
        public void StopEMP()
        {
            this._emp_timer = 0; 
            this.Inventory.ItemsLocked = false;
            this._ship_drawable_batch.CurrentSPGModel.EnableHeroEmp(false);
        }
        /// <summary>
        /// The render slow effect is given exactly SlowTime seconds.
        /// </summary>
        public void StartSlow()
        {
            this._slow_timer = SlowTime;
            this._ship_drawable_batch.CurrentSPGModel.EnableHeroSlow(true);
            RenderManager.Instance.SlowPlayer(this._slow_timer);
        }
        public void StopSlow()
        {
            this._slow_timer = 0;
            this._ship_drawable_batch.CurrentSPGModel.EnableHeroSlow(false);
        }

        /// <summary>
        /// Does nothing in Fred mode. The armor icon goes in the slot after the last life: with 5
        /// maximum lives it sits at x 0.05 + 5 × 0.021 = 0.155. Its depth is raised by 50 so it
        /// stays above the life icons.
        /// </summary>
        public void ActiveArmor()
        {
            if (_fred_mode)
                return;

            HUD_Sprite sprite = null;
            if (ItemChoiceScreen.BOSS_RUSH_LEVEL < 0)
            {
                sprite = SP_Game.HUDManager.AddWindow("Armor", "Icons/Icons_Sheet", new Rectangle(0, 0, 35, 35), new Vector2(0.05f + GlobalDatas.Instance.CurrentDatas.MaxLives * 0.021f, 0.07f), true, false);
            }
            else
            {
                sprite = SP_Game.HUDManager.AddWindow("Armor", "Icons/Icons_Sheet", new Rectangle(0, 0, 35, 35), new Vector2(0.05f + GlobalDatas.Instance.CurrentDatas.BR_MaxLives * 0.021f, 0.07f), true, false);
            }


            sprite.Depth += 50.0f;
            RenderManager.Instance.ReOrderSpriteListByZ();

            _armor_active = true;
        }
        
        #region Input Management
        /// <summary>
        /// Fires only when the timer is exactly zero, then loads the full delay. Otherwise the
        /// timer counts down and is clamped to 0 so the equality test can succeed. At 60 fps with
        /// 0.18 s the timer needs 11 frames to run out, giving one shot every 12 frames.
        /// </summary>
        private void ManageBulletShoot()
        {
            if (_isShooting && this._shootingTimer == 0.0f && this._canShoot)
            {
                // SpecialPongMode replaces the ordinary shot with PlayerSpecialShoot.
                if (this.SpecialPongMode == true)
                {
                    BulletManager.PlayerSpecialShoot();
                }
                else
                {
                    BulletManager.PlayerShoot();
                }
                this._shootingTimer = _currentShootingTime;
            }
            else if (_shootingTimer > 0.0f)
            {
                this._shootingTimer -= TimeManager.SecondDifference;
                if (this._shootingTimer < 0.0f)
                {
                    this._shootingTimer = 0.0f;
                }
            }
        }
        #endregion Input Management
        public void AddXP(int xp)
        {
            Inventory.GainXP(xp);
        }
        public string GetDebugInfos()
        {
            return this.Inventory.GetDebugInfos();
        }

        /// <summary>
        /// Must be called while a GameplayScreen is current, or the cast throws. Berserk,
        /// Invincible and a barrel roll each cancel the hit before any state changes.
        /// </summary>
        public bool GotHit()
        {
            GameplayScreen gmp = (GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;

            if (_berserking)
                return false;

            if (Invincible)
                return false;

            if (_barrel_rolling)
            {
                return false;
            }
            // Any hit that gets past these checks ends the kill chain and sets the untouchable
            // flag to whether armor is up at this moment.
            BA_ChainKills.StopChain();
            BA_Untouchable.Untouchable = this._armor_active;

            // With the kamikaze upgrade, each active enemy closer than KamikazeUpgrade.Radius to
            // the player takes 100 damage.
            if (KamikazeUpgrade.UPGRADE_ON)
            {
                for (int i = gmp.Enemies.Count - 1; i >= 0; i--)
                {
                    if (gmp.Enemies[i].IsActive && Vector3.Distance(gmp.PlayerInstance.Position, gmp.Enemies[i].Position) < KamikazeUpgrade.Radius)
                    {
                        gmp.Enemies[i].HitByPlayer(100.0f);
                    }
                }
            }

            StopEMP();
            

            Inventory.OnPlayerHit();

            // For a non-fatal hit, items stay locked until the invincibility blink ends in
            // CustomActivity.
            Inventory.ItemsLocked = true;


            // The screen is told whether armor takes this hit before the armor flag is cleared
            // below.
            gmp.OnPlayerHit(_armor_active);

            // Récupération de l'état de l'armure
            if (!this._fred_mode && _armor_active)
            {
                // Disparition de l'armure
                this._armor_active = false;
                gmp.CameraShake = 0.2f;
                SP_Game.HUDManager.RemoveWindow("Armor");
            }
                
            else if (GlobalDatas.GetCurrentGameMode() != GameMode.Arcade)
            {
                // Outside arcade mode, a hit with no armor costs one life, and the slot at the new
                // count switches to the lost tile: going from 3 to 2 lives greys slot 2.
                NbLifes--;
                if (NbLifes >= 0 && _life_sprites[NbLifes] != null)
                {
                    _life_sprites[NbLifes].DrawableBatch.UV.X = 70;
                }
            }
            SP_Game.AudioManager.PlaySound("PlayerHit");
            gmp.CameraShake = 0.3f;

            SP_Game.AudioManager.ChangeSettings("GlobalPitch", -5.0f, 0.5f);
            // Halves game time. The render hit effect then lasts InvicibilityWhenDeadTime divided
            // by the new factor, which is 2 / 0.5 = 4 by default.
            FlatRedBall.TimeManager.TimeFactor = 0.5;
            RenderManager.Instance.HitPlayer(this.InvicibilityWhenDeadTime / (float)TimeManager.TimeFactor);

            // On the last life the ship explodes, stops moving and pauses the tractor loops, and
            // GotHit returns true without starting the invincibility timer.
            if (NbLifes <= 0)
            {
                SetCursorDataVisible(false);

                if (_particle_trail != null)
                    _particle_trail.Stop();

                if (_explosion != null)
                    _explosion.Play(Position);
                SP_Game.AudioManager.PlaySound("Explosion");

                this._ship_drawable_batch.Visible = false;
                this.Acceleration = Vector3.Zero;
                this.Velocity = Vector3.Zero;
                _isActive = false;

                if (this._grapin_sound_lvl1 != null && _grapin_sound_lvl1.IsPlaying)
                {
                    _grapin_sound_lvl1.Pause();
                }
                if (this._grapin_sound_lvl2 != null && _grapin_sound_lvl2.IsPlaying)
                {
                    _grapin_sound_lvl2.Pause();
                }
                if (this._grapin_sound_lvl3 != null && _grapin_sound_lvl3.IsPlaying)
                {
                    _grapin_sound_lvl3.Pause();
                }
                if (_grapin_sound_lvl4 != null && _grapin_sound_lvl4.IsPlaying)
                {
                    _grapin_sound_lvl4.Pause();
                }

                return true;
            }

            // After a non-fatal hit, being inactive starts the blink in CustomActivity for
            // InvicibilityWhenDeadTime seconds.
            _invicibility_timer = InvicibilityWhenDeadTime;
            _isActive = false;

            return false;
        } // returns if player is dead

        /// <summary>
        /// Maps each trigger and shoulder button to an item slot, with the shoulders crossed (left
        /// 3, right 2); any other button gives -1.
        /// </summary>
        public static int GetItemSlotByButton(FlatRedBall.Input.Xbox360GamePad.Button button)
        {
            switch(button)
            {
                case FlatRedBall.Input.Xbox360GamePad.Button.LeftTrigger:
                    return 0;
                case FlatRedBall.Input.Xbox360GamePad.Button.RightTrigger:
                    return 1;
                case FlatRedBall.Input.Xbox360GamePad.Button.LeftShoulder:
                    return 3;
                case FlatRedBall.Input.Xbox360GamePad.Button.RightShoulder:
                    return 2;
            }
            return -1;

        }
        public void UnlockEquipement(FlatRedBall.Input.Xbox360GamePad.Button button)
        {
            GetItemSlotByButton(button);
        }

        public void ForceStopParticle()
        {
            if (this._particle_trail != null)
            {
                this._particle_trail.Stop();
            }
        }
        /// <summary>
        /// Restarts the trail directly under the ship, without the rotation-based offset that
        /// CustomActivity applies from the next frame on.
        /// </summary>
        public void PlayParticle()
        {
            if (this._particle_trail != null)
            {
                this._particle_trail.Play();
                this._particle_trail.SetPosition(new Vector3(this.X, this.Y, this.Z - 0.9f));
            }
        }
        /// <summary>
        /// Replaces the ship model and rebuilds the life row with FredLives icons. It moves the hit
        /// circle up 0.2 and shrinks it by 0.1, gives the first PlayerCollision circle the same
        /// radius, hides the inventory HUD and removes the turret sight.
        /// </summary>
        public void SwitchToFredMode()
        {
            RenderManager.Instance.RemoveModel(this._ship_drawable_batch);
            this._ship_drawable_batch = RenderManager.Instance.AddModel("Models/Fred/Fred", RenderManager.MaterialType.HeroNormalMap, new Vector3(0.0f, 0.0f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(2.0f));

            for (int i = 0; i < this._life_sprites.Length; ++i)
            {
                if (_life_sprites[i] != null)
                {
                    SP_Game.HUDManager.RemoveWindow(_life_sprites[i]);
                }
            }

            this.NbLifes = this.FredLives;
            this._life_sprites = new HUD.HUD_Sprite[this.NbLifes];
            for (int i = _life_sprites.Length - 1; i >= 0; --i)
            {
                _life_sprites[i] = SP_Game.HUDManager.AddWindow("Life" + i, "Icons/Icons_Sheet", new Rectangle(35, 0, 35, 35), new Vector2(0.05f + i * 0.021f, 0.07f), true, false);
                _life_sprites[i].Depth += i;
                if (i >= GlobalDatas.Instance.CurrentDatas.NbLives)
                {
                    _life_sprites[i].DrawableBatch.UV.X = 70;
                }
            }


            this.HitCollision.RelativePosition.Y += 0.2f;
            this.HitCollision.Radius -= 0.1f;
            this.PlayerCollision.Circles[0].RelativePosition.Y += 0.2f;
            this.PlayerCollision.Circles[0].Radius = this.HitCollision.Radius;

            this.Inventory.HideHUD();

            // Written straight to the field; once _fred_mode is true the CanShoot setter ignores
            // writes, so shooting stays off through that property.
            this._canShoot = false;


            this._fred_mode = true;
            ImmuneUpgrade.UPGRADE_ON = false;
            if (this.TurretSight != null)
                RenderManager.Instance.RemoveModel(this.TurretSight);
        }

        /// <summary>
        /// Bobs the model around Z 0.7 by ±0.05, with a period of about 1.26 s, and tilts it in
        /// proportion to speed. Because cos(π + r) = -cos r, at RotationZ 0 and speed 100 RotationX
        /// becomes -1.5 and RotationY 0.
        /// </summary>
        private void UpdateFredMovement()
        {
            this._ship_drawable_batch.Z = 0.05f * (float)(Math.Cos(TimeManager.CurrentTime * 5)) + 0.7f;
            this._ship_drawable_batch.RotationX = 0.015f * this.Velocity.Length() * (float)(Math.Cos((Math.PI / 2.0f) + (this.RotationZ + Math.PI / 2.0f)));
            this._ship_drawable_batch.RotationY = 0.015f * this.Velocity.Length() * (float)(Math.Sin((Math.PI / 2.0f) + (this.RotationZ + Math.PI / 2.0f)));
        }

        // Méthode appelée dans "Player.cs"
        // Cette méthode s'occupe de jouer les différents sons du grapin grâbe au AudioManager
        // Elle joue un son en fonction du nombre de GrapinEnemy en vie
        private void RefreshGrapinSounds()
        {
            // Tractor loops are layered by the number of active grapin enemies; with none, or
            // while the player is inactive, all of them are paused.
            if (GrapinEnemy.NbActiveGrapinEnemies == 0 || !_isActive)
            {
                if (this._grapin_sound_lvl1 != null && _grapin_sound_lvl1.IsPlaying)
                {
                    this._grapin_sound_lvl1.Pause();
                }
                if (this._grapin_sound_lvl2 != null && _grapin_sound_lvl2.IsPlaying)
                {
                    this._grapin_sound_lvl2.Pause();
                }
                if (this._grapin_sound_lvl3 != null && _grapin_sound_lvl3.IsPlaying)
                {
                    this._grapin_sound_lvl3.Pause();
                }
                if (this._grapin_sound_lvl4 != null && _grapin_sound_lvl4.IsPlaying)
                {
                    this._grapin_sound_lvl4.Pause();
                }
            }
            else
            {
                // Each threshold starts or resumes its own layer and pauses the layers above it,
                // so a later, higher threshold wins. With 3 enemies, layers 1 to 3 play and layer
                // 4 is paused.
                if (GrapinEnemy.NbActiveGrapinEnemies > 0)
                {
                    if (this._grapin_sound_lvl1 == null)
                    {
                        this._grapin_sound_lvl1 = SP_Game.AudioManager.PlayLoopSound("Ennemy_TractorBeam_Lvl01_Loop_01");
                    }
                    else
                    {
                        if (this._grapin_sound_lvl1.IsPaused)
                            this._grapin_sound_lvl1.Resume();
                    }
                    if (this._grapin_sound_lvl2 != null && _grapin_sound_lvl2.IsPlaying)
                    {
                        this._grapin_sound_lvl2.Pause();
                    }
                    if (this._grapin_sound_lvl3 != null && _grapin_sound_lvl3.IsPlaying)
                    {
                        this._grapin_sound_lvl3.Pause();
                    }
                    if (this._grapin_sound_lvl4 != null && _grapin_sound_lvl4.IsPlaying)
                    {
                        this._grapin_sound_lvl4.Pause();
                    }
                }
                if (GrapinEnemy.NbActiveGrapinEnemies > 1)

                {
                    if (this._grapin_sound_lvl2 == null)
                    {
                        this._grapin_sound_lvl2 = SP_Game.AudioManager.PlayLoopSound("Ennemy_TractorBeam_Lvl02_add_01");
                    }
                    else
                    {
                        if (this._grapin_sound_lvl2.IsPaused)
                            this._grapin_sound_lvl2.Resume();
                    }
                    if (this._grapin_sound_lvl3 != null && _grapin_sound_lvl3.IsPlaying)
                    {
                        this._grapin_sound_lvl3.Pause();
                    }
                    if (this._grapin_sound_lvl4 != null && _grapin_sound_lvl4.IsPlaying)
                    {
                        this._grapin_sound_lvl4.Pause();
                    }
                }
                if (GrapinEnemy.NbActiveGrapinEnemies > 2)
                {
                    if (this._grapin_sound_lvl3 == null)
                    {
                        this._grapin_sound_lvl3 = SP_Game.AudioManager.PlayLoopSound("Ennemy_TractorBeam_Lvl03_add_01");
                    }
                    else
                    {
                        if (this._grapin_sound_lvl3.IsPaused)
                            this._grapin_sound_lvl3.Resume();
                    }
                    if (this._grapin_sound_lvl4 != null && _grapin_sound_lvl4.IsPlaying)
                    {
                        this._grapin_sound_lvl4.Pause();
                    }
                }
                if (GrapinEnemy.NbActiveGrapinEnemies > 3)
                {
                    if (this._grapin_sound_lvl4 == null)
                    {
                        this._grapin_sound_lvl4 = SP_Game.AudioManager.PlayLoopSound("Ennemy_TractorBeam_Lvl04_add_01");
                    }
                    else
                    {
                        if (this._grapin_sound_lvl4.IsPaused)
                            this._grapin_sound_lvl4.Resume();
                    }
                }
            }
        }

        /// <summary>
        /// Refills to the normal MaxLives whatever the mode and redraws every slot: indexes below
        /// the count show the held tile at x 35, the rest the lost tile at x 70. Every slot must
        /// exist.
        /// </summary>
        public void RestoreAllLife()
        {
            this.NbLifes = GlobalDatas.Instance.CurrentDatas.MaxLives;

            for (int i = _life_sprites.Length - 1; i >= 0; --i)
            {
                if (i >= NbLifes)
                {
                    _life_sprites[i].DrawableBatch.UV.X = 70;
                }
                else
                {
                    _life_sprites[i].DrawableBatch.UV.X = 35;
                }
            }
        }


        /// <summary>
        /// Multipliers that CustomInitialize resets to 1.
        /// </summary>
        public float ShootSpeedCumulatedModifier { get { return _shooting_time_cumulated_modifier; } set { _shooting_time_cumulated_modifier = value; } }
        public float ShootSpeedSpecificModifier { get { return _shooting_time_specific_modifier; } set { _shooting_time_specific_modifier = value; } }


        /// <summary>
        /// Does nothing while the timer is exactly zero; otherwise it counts down and clamps to 0,
        /// which turns SuperiorShoot off.
        /// </summary>
        public void RefreshShootPowerUp(float delta_time)
        {
            if (_superior_shoot_timer == 0.0f)
                return;

            _superior_shoot_timer -= delta_time;
            if (_superior_shoot_timer < 0.0f)
            {
                _superior_shoot_timer = 0.0f;
            }
        }
        /// <summary>
        /// Counts down a pending bomb and sets it off at the player's position once the timer drops
        /// below zero.
        /// </summary>
        public void RefreshBombPowerUp(float delta_time)
        {
            if (_bomb_timer == 0.0f)
                return;

            _bomb_timer -= delta_time;

            // While the text is hidden, reopens it with the whole seconds left: 2.7 shows "2".
            // Below one second nothing is shown, because the cast truncates to 0.
            if (!this._text_display.Visible)
            {
                int ceil = (int)this._bomb_timer;
                if (ceil > 0)
                {
                    _text_display.SetText("" + ceil);
                    this.OpenPowerUpText(PowerUpLoot.PowerUp_Type.Bomb);
                }
            }

            if (_bomb_timer < 0.0f)
            {
                // The new bomb's Activity is called right away, in this same frame.
                var bomb = BombAreaFactory.CreateNew();
                bomb.Position = Position;
                bomb.Activity();
                SP_Game.AudioManager.PlaySound("Weapon_SpiralBomb_01");
                if (this._bomb_particle != null)
                {
                    this._bomb_particle.Play(new Vector3(this.X, this.Y,0));
                }
                // Reset to exactly 0 so the early return stops further countdown.
                _bomb_timer = 0.0f;
            }

        }
        /// <summary>
        /// Recomputed from scratch every frame, so doubled damage ends on the frame that
        /// SuperiorShoot does.
        /// </summary>
        private void ApplyPowerUpsEffect()
        {
            DamageMultiplier = 1.0f;

            if (SuperiorShoot == true)
            {
                DamageMultiplier = 2.0f;
            }
        }
        /// <summary>
        /// Clearing the flag also shows the inventory HUD; setting it does not hide anything here.
        /// </summary>
        public bool LOW_ENERGY_MODE
        {
            get { return _low_energy; }
            set
            {
                if (!value)
                {
                    Inventory.ShowHUD();
                }
                _low_energy = value;
            }
        }
        /// <summary>
        /// Both IsActiv and IsActive report _isActive, which is false during the post-hit blink and
        /// after death.
        /// </summary>
        public bool IsActiv
        {
            get { return this._isActive; }
        }
        public bool IsSlow
        {
            get { return this._slow_timer > 0.0f; }
        }
        public bool IsEMP
        {
            get { return this._emp_timer > 0.0f; }
        }
        public bool SuperiorShoot
        {
            get { return this._superior_shoot_timer > 0.0f; }
        }
        public SPG_ModelDrawableBatch ShipModel
        {
            get { return this._ship_drawable_batch; }
        }
        /// <summary>
        /// True once the last life is gone and the explosion effect, if there is one, has finished.
        /// </summary>
        public bool Exploded
        {
            get { return this.NbLifes <= 0 && (this._explosion == null || this._explosion.IsOver()); }
        }

        public bool IsActive { get { return this._isActive; } }

        public bool FredMode { get { return this._fred_mode; } }

        /// <summary>
        /// Writes are ignored in Fred mode.
        /// </summary>
        public bool CanShoot
        {
            get { return this._canShoot; }
            set
            {
                if (!this._fred_mode)
                    this._canShoot = value;
            }
        }
        public bool IsShooting { get { return _isShooting; } set { _isShooting = value; } }
        public float CurrentMovementSpeed { get { return _currentMovementSpeed; } set { _currentMovementSpeed = value; } }
        public float CurrentShootingTime { get { return _currentShootingTime; } set { _currentShootingTime = value; } }
        public float CurrentShootingSpeed { get { return _currentShootingSpeed; } set { _currentShootingSpeed = value; } }
        public float CurrentInertia { get { return _currentInertia; } set { _currentInertia = value; } }
        public bool BarrelRolling { get { return _barrel_rolling; } set { _barrel_rolling = value; } }
        public bool Berserk { get { return _berserking; } set { _berserking = value; } }
        public bool ShieldActive { get { return _shield_active; } set { _shield_active = value; } }
        public SPG_ParticleHandler Trail { get { return _particle_trail; } set { _particle_trail = value; } }

        /// <summary>
        /// Ignored in Fred mode. Builds the turret's Y rotation from -value + ship RotationZ + π/2
        /// on top of the original transform. It stores value - π, so setting π reads back 0.
        /// </summary>
        public float TurretRotation
        {
            get { return this._turret_rotation; }
            set
            {
                if (!this._fred_mode)
                {
                    ShipModel.CurrentSPGModel.ModelTransforms[1] = Matrix.CreateRotationY(-value + ShipModel.RotationZ + MathHelper.PiOver2) * _original_turret_transform;
                    this._turret_rotation = value - MathHelper.Pi;
                }
            }
        }
        /// <summary>
        /// Turret bone transform in world space; UpdateCursorData uses its Forward vector as the
        /// aim direction.
        /// </summary>
        public Matrix TurretTransform
        {
            get { return ShipModel.CurrentSPGModel.ModelTransforms[1] * ShipModel.CurrentSPGModel.Transform; }
        }

        /// <summary>
        /// Colors the text by power-up type, opens it and starts the 0.8 s rise; any other type
        /// keeps the last color.
        /// </summary>
        private void OpenPowerUpText(PowerUpLoot.PowerUp_Type type)
        {
            switch (type)
            {
                case PowerUpLoot.PowerUp_Type.Bomb:
                    this._text_display.SetTextColor(0, 200, 200);
                    break;
                case PowerUpLoot.PowerUp_Type.Shoot:
                    this._text_display.SetTextColor(255, 132, 49);
                    break;
                case PowerUpLoot.PowerUp_Type.Invincible:
                    this._text_display.SetTextColor(200, 200, 0);
                    break;
                case PowerUpLoot.PowerUp_Type.OneUp:
                    this._text_display.SetTextColor(200, 200, 200);
                    break;
            }
            this._text_display.Open();
            this._pu_text_timer = 0.8f;
        }

        /// <summary>
        /// Projects a point above the player into window coordinates. Its Z offset is 2.0 - 1.2 ×
        /// timer, so over the 0.8 s it climbs from Z + 1.04 to Z + 2.0, and then the text is
        /// hidden.
        /// </summary>
        private void UpdatePowerUpTextPos(float delta_time)
        {
            if (this._pu_text_timer <= 0)
                return;

            this._pu_text_timer -= delta_time;
            int window_x = 0;
            int window_y = 0;
            FlatRedBall.Math.MathFunctions.AbsoluteToWindow(this.X, this.Y, this.Z + 2.0f - 1.2f * this._pu_text_timer, ref window_x, ref window_y, FlatRedBall.SpriteManager.Camera);
            this._text_display.RealPosition = new Vector3(window_x, window_y, 0.0f);
            if (this._pu_text_timer <= 0.0f)
            {
                this._pu_text_timer = 0.0f;
                this._text_display.Visible = false;
            }
                
        }

        /// <summary>
        /// Sets the light's attenuation to 10 whenever the light exists.
        /// </summary>
        public void ActiveLight(bool active)
        {
            if (this._player_light != null)
            {
                this._player_light.Attenuation = 10;
            }
        }
    }
}
