/*
 * Drives the laser enemy bullet. CustomInitialize picks textures by stage, Shoot or ShootNoSound
 * place, orient and create the sprite, and CustomActivity advances the bullet each frame. A timer
 * counts up from each shot. After the chase delay the bullet re-aims at the player every frame,
 * except on "Stage7Screen", and once the delay plus the lifetime has passed it calls
 * ImpactAgainstWall. The sprite copies the entity's velocity, position and rotation each frame.
 * When the sprite turns invisible during impact, the entity destroys itself.
 */
using FlatRedBall;
using System;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;

// Generated Usings
using IxnoVik.Entities.Enemies;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Performance;
using Microsoft.Xna.Framework.Graphics;
using NorroLor;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.Bullets
{
	public partial class LaserBullet
	{
		/// <summary>
		/// Initialization logic which is execute only one time for this Entity (unless the Entity is pooled).
		/// This method is called when the Entity is added to managers. Entities which are instantiated but not
		/// added to managers will not have this method called.
		/// </summary>
		private void CustomInitialize()
		{
            // Shoot and ShootNoSound later replace the chase delay and reset the timer, but
            // neither changes _life_time.
            _life_time = 3.0f;
            _chase_duration = 1.0f;
            _chase_timer = 0.0f;

            Collision.Visible = false;

            // BulletTexture is static and loaded only while it is null, so it keeps the texture
            // chosen at the first initialization. The shared EnemyBullet impact texture is
            // assigned on every call, so it follows the current stage.
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                if (BulletTexture == null)
                {
                    BulletTexture = RenderManager.Instance.StaticContent.Load<Texture2D>("Entities/Bullets/LaserBullet/FinalBoss_shoot");
                }
                EnemyBullet._impact_texture = RenderManager.Instance.StaticContent.Load<Texture2D>("Entities/Bullets/EnemyBullet/impact_enemy");
            }
            else
            {
                if (BulletTexture == null)
                {
                    BulletTexture = RenderManager.Instance.StaticContent.Load<Texture2D>("Entities/Bullets/LaserBullet/Aiming_shoot");
                }
                EnemyBullet._impact_texture = RenderManager.Instance.StaticContent.Load<Texture2D>("Entities/Bullets/EnemyBullet/impact_enemy2");
            }
		}

        /// <summary>
		/// Activity method which is called every frame.
		/// </summary>
		private void CustomActivity()
		{
            // Nothing advances until a sprite exists, and the sprite is created by AddSprite from
            // Shoot or ShootNoSound.
            if (_shoot_sprite != null)
            {
                _chase_timer += TimeManager.SecondDifference;

                // Example: with a duration of 1, chasing starts on the first frame where the timer
                // reaches 1 s and then repeats every frame. On "Stage7Screen" the bullet keeps its
                // launch direction.
                if (GlobalDatas.Instance.CurrentStage != "Stage7Screen" && _chase_timer >= _chase_duration)
                {
                    Chase();
                }

                // With the defaults, impact begins once the timer reaches 1 + 3 = 4 s. The
                // _impact_mode check skips the call while the bullet is already impacting.
                if (_chase_timer >= _chase_duration + _life_time && !_impact_mode)
                {
                    ImpactAgainstWall();
                }

                // BulletVelocity acts as an acceleration: a BulletVelocity.X of 2 adds 2 units per
                // second, about 0.033 per frame at 60 fps. While chasing, Chase has just reset the
                // speed to 10, so this only nudges it.
                Velocity.X += BulletVelocity.X * TimeManager.SecondDifference;
                Velocity.Y += BulletVelocity.Y * TimeManager.SecondDifference;


                _shoot_sprite.Velocity = Velocity;
                _shoot_sprite.Position = Position;
                _shoot_sprite.RotationZ = RotationZ;



                // Destroy is called from inside CustomActivity once the impact sprite has become
                // invisible, and the timer is then cleared.
                if (_impact_mode && !_shoot_sprite.Visible)
                {
                    Destroy();
                    _chase_timer = 0.0f;
                }
            }
		}

		/// <summary>
		/// Destroy method which is called once when when the Entity is destroyed.
		/// </summary>
		private void CustomDestroy()
		{


		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        public virtual void Shoot(Microsoft.Xna.Framework.Vector3 position, Microsoft.Xna.Framework.Vector3 initial_velocity, float duration)
        {
            Velocity = initial_velocity;
            Position = position;
            // The target point lies along initial_velocity from the start position, so the bullet
            // faces its direction of travel. (100 / 10) is integer division and equals 10.
            RotationZ = NorroLor.SPG_MathUtils.TurnToFace(Position, Position + (100 / 10) * initial_velocity, RotationZ, 10);

            AddSprite();

            // Each shot restarts the timer and takes its own delay before homing from duration.
            _chase_timer = 0.0f;
            _chase_duration = duration;

            // The emitter is placed at (X, 0, Y), so the bullet's screen Y becomes the audio Z
            // axis.
            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(this.X, 0, this.Y);
            SP_Game.AudioManager.Play3DSound("EnemyShoot");
        }

        /// <summary>
        /// Same setup as Shoot, without positioning the emitter or playing the sound.
        /// </summary>
        public virtual void ShootNoSound(Microsoft.Xna.Framework.Vector3 position, Microsoft.Xna.Framework.Vector3 initial_velocity, float duration)
        {
            Velocity = initial_velocity;
            Position = position;
            RotationZ = NorroLor.SPG_MathUtils.TurnToFace(Position, Position + (100 / 10) * initial_velocity, RotationZ, 10);

            AddSprite();

            _chase_timer = 0.0f;
            _chase_duration = duration;
        }

        public void Chase()
        {
            // The heading turns from the current RotationZ toward the player's position. The
            // velocity is then set to 10 units along that angle: RotationZ 0 gives (10, 0) and π/2
            // gives (0, 10). Velocity.Z is left unchanged.
            RotationZ = NorroLor.SPG_MathUtils.TurnToFace(Position, RenderManager.Instance.PlayerBatch.Position, RotationZ, 10);
            var direction = new Microsoft.Xna.Framework.Vector2((float)Math.Cos(RotationZ), (float)Math.Sin(RotationZ));

            Velocity.X = direction.X * 10f;
            Velocity.Y = direction.Y * 10f;
        }

        public override void AddSprite()
        {
            // On "Stage7Screen" 0.5 is passed instead of 1 as the second argument.
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                _shoot_sprite = RenderManager.Instance.AddSprite(BulletTexture, 0.5f, true, 0f, _effect, false);
            }
            else
            {
                _shoot_sprite = RenderManager.Instance.AddSprite(BulletTexture, 1f, true, 0f, _effect, false);
            }
        }
	}
}
