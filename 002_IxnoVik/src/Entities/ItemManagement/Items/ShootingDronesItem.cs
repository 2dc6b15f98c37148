/*
 * Implements an item that, when triggered, spawns drone models circling the player for LifeTime
 * seconds. While active, the drones fire one bullet each at a fixed interval whenever the player
 * is shooting. UpdateInput decides from the button state whether the item is used.
 * UseItemPlayerSpecific turns the drones on and starts two countdowns. CustomActivity moves the
 * drones, fires them and switches them off when the lifetime runs out. A teleport or an EMP hides
 * the drones at once.
 */
using System;
using FlatRedBall;
using FlatRedBall.Instructions;

using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math;

using FlatRedBall.Math.Geometry;

using IxnoVik.Screens;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Entities.Bullets;

// Generated Import
using IxnoVik.Entities;
using Microsoft.Xna.Framework;
using IxnoVik.GraphicEngine;
using NorroLor;
using IxnoVik.Factories;
// End Generated Import



namespace IxnoVik.Entities.ItemManagement.Items
{
	public partial class ShootingDronesItem : GenericItem
	{
        /// <summary>
        /// NbDrones is added to the static RealNbDrones on each CustomInitialize, and the model
        /// array is sized from that running total.
        /// </summary>
        public static int NbDrones = 2;
        public static int RealNbDrones = 0;

        public float LifeTime = 10;
        public float ShootFrequency = 0.4f;
        public float ShootingSpeed = 40;
        public float RotationSpeed = 5;

        private bool _is_active;
        private NorroLor.SPG_ModelDrawableBatch[] _drones;
        private float _timer;
        private float _shoot_timer;
        private Player _player_instance;

        private void CustomInitialize()
        {
            _is_active = false;
            // With NbDrones = 2, the first instance gets 0 + 2 = 2 models, and a second instance
            // in the same run gets 4.
            RealNbDrones += NbDrones;
            
            if (ScreenManager.CurrentScreen is GameplayScreen)
            {
                // _drones stays null when the current screen is not a GameplayScreen.
                // CustomDestroy checks for that case.
                _drones = new NorroLor.SPG_ModelDrawableBatch[RealNbDrones];
                for (int i = 0; i < RealNbDrones; i++)
                {
                    _drones[i] = RenderManager.Instance.AddModel("Models/Weapons/Drones", RenderManager.MaterialType.Default, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(1.0f));
                    _drones[i].Visible = false;
                    _drones[i].Z = 1;
                }
            }
        }
        private void CustomActivity()
        {
            if (_is_active)
            {
                float delta = TimeManager.SecondDifference;

                // _timer counts down from LifeTime, and a value below zero ends the active phase
                // and hides every drone.
                _timer -= delta;
                if (_timer < 0)
                {
                    _timer = 0f;
                    _is_active = false;

                    for (int i = 0; i < _drones.Length; i++)
                    {
                        _drones[i].Visible = false;
                    }
                }
                else
                {
                    for (int i = 0; i < _drones.Length; i++)
                    {
                        // The drones sit evenly on a circle of radius 1 around the player, at
                        // angle 2π·i/n plus _timer·RotationSpeed. With n = 2 they are on opposite
                        // sides. Because _timer decreases, the angle shrinks by 5 radians per
                        // second.
                        _drones[i].X = _player_instance.X + (float)Math.Cos(MathHelper.TwoPi * i / _drones.Length + (_timer * RotationSpeed)) * 1.0f;
                        _drones[i].Y = _player_instance.Y + (float)Math.Sin(MathHelper.TwoPi * i / _drones.Length + (_timer * RotationSpeed)) * 1.0f;
                        // Height swings between 0.5 and 1.5 as cos(3·_timer) moves between -1 and
                        // 1.
                        _drones[i].Z = 1      + 0.5f * (float)Math.Cos(3.0f * _timer);
                    }

                    // The shot timer keeps falling while the player is not shooting, so the first
                    // shot after a pause fires on the next frame the player shoots.
                    _shoot_timer -= delta;
                    if (_player_instance.IsShooting && _shoot_timer < 0)
                    {
                        Shoot();

                        
                        // With more than two drones the interval becomes 0.4 × 0.75 = 0.3 seconds
                        // instead of 0.4.
                        if (NbDrones > 2)
                        {
                            _shoot_timer = ShootFrequency * 0.75f;
                        }
                        else
                        {
                            _shoot_timer = ShootFrequency;
                        }
                        
                    }

                }
            }
            else
            {
                // The drones kill counter is reset to 0 on every frame the drones are inactive.
                BA_Company.NbDronesKills = 0;
            }

        }
        private void CustomDestroy()
        {
            if (_drones != null)
            {
                for (int i = 0; i < _drones.Length; i++)
                {
                    if (_drones[i] != null)
                        RenderManager.Instance.RemoveModel(_drones[i]);
                }
            }
        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
        public override void UpdateInput()
        {
            if (!IsCooldowning && !_locked)
            {
                // The button is read only when the item is neither cooling down nor locked; in all
                // other cases isUsed is forced to false.
                isUsed = SP_Game.CustomInputManager.ButtonPushed(SP_Game.CustomInputManager.GetWeaponButton(associatedButton));
            }
            else
            {
                isUsed = false;
            }
        }
        public sealed override void OnPlayerTP()
        {
            _timer  = 0f;
            _is_active = false;

            for (int i = 0; i < _drones.Length; i++)
            {
                _drones[i].Visible = false;
            }
        }
        public override void UseItemPlayerSpecific(Player playerReference)
        {
            // Marks the drones as equipped on every call, whether or not the item was triggered.
            BA_Company.DronesEquiped = true;
            if (isUsed)
            {
                _is_active = true;

                if (_player_instance == null)
                {
                    // The player is captured only on the first use, and later calls keep that
                    // first reference.
                    _player_instance = playerReference;
                }

                for (int i = 0; i < _drones.Length; i++)
                {
                    _drones[i].Visible = true;
                }

                _timer = LifeTime;
                // Starting the shot timer at the full interval delays the first volley by 0.4
                // seconds after activation.
                _shoot_timer = ShootFrequency;

                SP_Game.AudioManager.PlaySound("Weapon_AddShips_Start_01");
            }
        }

        void Shoot()
        {
            BulletManager bullet_manager = ((GameplayScreen)ScreenManager.CurrentScreen).PlayerInstance.BulletManager;

            
            BaseBullet bullet_instance = null;


            for (int i = 0; i < _drones.Length; i++)
            {
                bullet_instance = BaseBulletFactory.CreateNew();
                // Each drone fires from its own position at the turret rotation plus π, a
                // half-turn. Textures and the effect come from the player's bullet manager.
                bullet_instance.Shoot(_drones[i].Position, _player_instance.TurretRotation + MathHelper.Pi, ShootingSpeed, bullet_manager.BaseBulletTexture, bullet_manager.BaseBulletImpactTexture, bullet_manager.BaseBulletEffect);
                if (_player_instance.SpecialPongMode)
                    bullet_instance.Sprite.Scale = new Vector2(0.25f);
            }
        }

        public override void GetBackOneItem() {}

        public override string GetDebugDisplay()
        {
            // With Cooldown 30 this returns the name followed by "(30s)".
            return Name + "(" + Cooldown + "s)";
        }
        /// <summary>
        /// Like OnPlayerTP, this ends the active phase at once and hides every drone.
        /// </summary>
        public sealed override void PlayerEMP()
        {
            _timer = 0f;
            _is_active = false;

            for (int i = 0; i < _drones.Length; i++)
            {
                _drones[i].Visible = false;
            }
        }
    }
}
