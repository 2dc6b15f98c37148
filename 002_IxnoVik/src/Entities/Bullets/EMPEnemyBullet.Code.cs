using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;

// Generated Usings
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Enemies;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Performance;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using IxnoVik.Entities.ItemManagement.Upgrades;

namespace IxnoVik.Entities.Bullets
{
	public partial class EMPEnemyBullet
	{
        protected static Texture2D _bullet_texture;

        /// <summary>
		/// Initialization logic which is execute only one time for this Entity (unless the Entity is pooled).
		/// This method is called when the Entity is added to managers. Entities which are instantiated but not
		/// added to managers will not have this method called.
		/// </summary>
		private void CustomInitialize()
		{
            Collision.Visible = false;

            // RotationZ killt leider die Animation
            RotationZVelocity = 10;

            // The texture is loaded once and shared by all EMP bullets. Preload is public, so it
            // can also be called before the first bullet exists.
            Preload();
		}

        public static void Preload()
        {
            if(_bullet_texture == null)
            {
                _bullet_texture = RenderManager.Instance.StaticContent.Load<Texture2D>("Entities/Bullets/EMPEnemyBullet/EMP_Shoot");
            }
        }

        /// <summary>
        /// Activity method which is called every frame.
        /// </summary>
        private void CustomActivity()
		{



		}

		/// <summary>
		/// Destroy method which is called once when when the Entity is destroyed.
		/// </summary>
		private void CustomDestroy()
		{
            // The reference is cleared so a reused bullet does not remove the same sprite a second
            // time.
            if(_shoot_sprite != null)
            {
                RenderManager.Instance.RemoveSprite(_shoot_sprite);
                _shoot_sprite = null;
            }
		}


        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        public override void AddSprite()
        {
            _shoot_sprite = RenderManager.Instance.AddAnimatedSprite(_bullet_texture, 1f, true, 0f, _effect, 6, true, 0.5f, false);
            // The circle starts at the spawn point, so the first collision test does not use a
            // stale position.
            Collision.Position = Position;
            // hardcoden um sicher zu gehen
            Activity();
        }

        public sealed override bool ManageCollision(Player playerRef)
        {
            bool collision_result = false;
            
            if (!_impact_mode)
            {
                // The circle test runs only for an active player who is not barrel rolling. With
                // masses 0 and 1, the player's hit circle is not pushed.
                collision_result = playerRef.IsActive && !playerRef.BarrelRolling && Collision.CollideAgainstMove(playerRef.HitCollision, 0.0f, 1.0f);

                if (collision_result)
                {
                    // Berserk, the immune upgrade or invincibility block the EMP, but the bullet
                    // still impacts.
                    if(!playerRef.Berserk && !ImmuneUpgrade.UPGRADE_ON && !playerRef.Invincible)
                    {
                        playerRef.StartEMP();
                        SP_Game.AudioManager.PlaySound("Debuff_ElectricShot_01");
                    }
                    ImpactAgainstWall();
                }
            }

            return false;
        }
	}
}
