/*
 * A pooled bouncing projectile that moves with its own velocity, spins, and carries a circle
 * collider cloned from a shared shape file. Static content is loaded once per content manager and
 * unloaded through a registered callback; each instance clones the template circle and attaches it
 * to itself when added to managers. The ManageCollision overloads are called per obstacle or enemy
 * kind. Walls, polygons, mirrors and destructible obstacles bounce the bullet while _nb_bounces
 * lasts, and enemies may be hit or let it pass. Any terminal contact calls ImpactAgainstWall,
 * which plays an impact animation that CustomActivity waits on before calling Destroy, which
 * returns the instance to its factory pool.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using IxnoVik.Entities;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Screens;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;
using Texture = Microsoft.Xna.Framework.Graphics.Texture2D;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.Bullets
{
	public class BouncingBullet : GenericBullet, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
	{
		/// <summary>
		/// Forwards to the base class's static name, so every bullet type that shares GenericBullet
		/// reads and writes one content manager name.
		/// </summary>
		static public string ContentManagerName { get { return GenericBullet.ContentManagerName; } set { GenericBullet.ContentManagerName = value; } }
		public int Index { get; set; }
		public bool Used { get; set; }
        /// <summary>
        /// Template shape collection shared by all instances; only its circle named "Circle1" is
        /// used, cloned per bullet in InitializeEntity.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// This instance's own clone of the template circle, attached to the bullet so it follows
        /// its position.
        /// </summary>
        private FlatRedBall.Math.Geometry.Circle BulletCollision;
        /// <summary>
        /// Relative transform and velocities captured from the template clone, restored on every
        /// AddToManagersBottomUp so a pooled bullet starts from the template pose. Static, since
        /// every clone comes from the same template.
        /// </summary>
        private static float BulletCollisionXReset;
        private static float BulletCollisionYReset;
        private static float BulletCollisionZReset;
        private static float BulletCollisionXVelocityReset;
        private static float BulletCollisionYVelocityReset;
        private static float BulletCollisionZVelocityReset;
        private static float BulletCollisionRotationXReset;
        private static float BulletCollisionRotationYReset;
        private static float BulletCollisionRotationZReset;
        private static float BulletCollisionRotationXVelocityReset;
        private static float BulletCollisionRotationYVelocityReset;
        private static float BulletCollisionRotationZVelocityReset;
		/// <summary>
		/// Number of bounces allowed before the next contact ends the bullet; PostInitialize sets
		/// it to 2 and CustomInitialize adds one when UPGRADE_ON is set.
		/// </summary>
		public int MaxBounces = 2;
		private int _nb_bounced_kills;
		
		public BouncingBullet(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		
		public BouncingBullet(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		
		/// <summary>
		/// Static content must be loaded first because the circle is cloned from CollisionFile; the
		/// base initialization runs only after the collider and its reset values exist.
		/// </summary>
		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

            BulletCollision = CollisionFile.Circles.FindByName("Circle1").Clone();
            BulletCollisionXReset = BulletCollision.X;
            BulletCollisionYReset = BulletCollision.Y;
            BulletCollisionZReset = BulletCollision.Z;
            BulletCollisionXVelocityReset = BulletCollision.XVelocity;
            BulletCollisionYVelocityReset = BulletCollision.YVelocity;
            BulletCollisionZVelocityReset = BulletCollision.ZVelocity;
            BulletCollisionRotationXReset = BulletCollision.RotationX;
            BulletCollisionRotationYReset = BulletCollision.RotationY;
            BulletCollisionRotationZReset = BulletCollision.RotationZ;
            BulletCollisionRotationXVelocityReset = BulletCollision.RotationXVelocity;
            BulletCollisionRotationYVelocityReset = BulletCollision.RotationYVelocity;
            BulletCollisionRotationZVelocityReset = BulletCollision.RotationZVelocity;
			base.InitializeEntity(addToManagers);
		}
		
		/// <summary>
		/// Per-shot state (bounce count, spin) is reset in CustomInitialize here, after the base
		/// has added the entity, so each reuse from the pool starts fresh.
		/// </summary>
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);
			CustomInitialize();
		}
		
		
		
		public override void Activity()
		{
			base.Activity();

			CustomActivity();
		}
		
		/// <summary>
		/// Tears down in order: base cleanup, returning the instance to BouncingBulletFactory if it
		/// is marked Used, removing the circle from ShapeManager, then dropping the sprite and
		/// stopping the spin.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();
			if (Used)
			{
                BouncingBulletFactory.MakeUnused(this, false);
			}
			if (BulletCollision != null)
			{
                ShapeManager.Remove(BulletCollision);
			}
			CustomDestroy();
		}
	
		/// <summary>
		/// Restores per-shot defaults: sound name, damage of 15 passed to HitByPlayer, two bounces,
		/// and a hidden collider.
		/// </summary>
		public override void PostInitialize()
		{
			base.PostInitialize();
			SoundEffect = "photon_shoot";
			FirePower = 15;
			MaxBounces = 2;
            BulletCollision.Visible = false;
		}
		
		/// <summary>
		/// The entity's pose is saved and zeroed before attaching, so attaching at the origin with
		/// no rotation makes the circle's relative values equal the template reset values. The real
		/// pose is then put back, leaving the circle correctly offset.
		/// </summary>
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp (layerToAddTo);
            float rotationX = RotationX;
            float rotationY = RotationY;
            float rotationZ = RotationZ;
            float x = this.X;
            float y = this.Y;
            float z = this.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            ShapeManager.AddToLayer(BulletCollision, layerToAddTo);
            BulletCollision.Visible = false;
            BulletCollision.X = BulletCollisionXReset;
            BulletCollision.Y = BulletCollisionYReset;
            BulletCollision.Z = BulletCollisionZReset;
            BulletCollision.XVelocity = BulletCollisionXVelocityReset;
            BulletCollision.YVelocity = BulletCollisionYVelocityReset;
            BulletCollision.ZVelocity = BulletCollisionZVelocityReset;
            BulletCollision.RotationX = BulletCollisionRotationXReset;
            BulletCollision.RotationY = BulletCollisionRotationYReset;
            BulletCollision.RotationZ = BulletCollisionRotationZReset;
            BulletCollision.RotationXVelocity = BulletCollisionRotationXVelocityReset;
            BulletCollision.RotationYVelocity = BulletCollisionRotationYVelocityReset;
            BulletCollision.RotationZVelocity = BulletCollisionRotationZVelocityReset;

            // A reused pooled bullet keeps its parent, so attaching is only done the first time.
            if (BulletCollision.Parent == null)
            {
                BulletCollision.AttachTo(this, true);
            }
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.RotationX = rotationX;
            this.RotationY = rotationY;
            this.RotationZ = rotationZ;
		}
		
		/// <summary>
		/// Dependencies are refreshed before the switch so the attached circle holds its final
		/// position when the entity stops being updated automatically.
		/// </summary>
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			this.ForceUpdateDependenciesDeep();
			SpriteManager.ConvertToManuallyUpdated(this);
		}
		
		/// <summary>
		/// Idempotent through IsStaticContentLoaded: later calls only update ContentManagerName.
		/// For a non-global manager, the unload callback is registered once under the lock;
		/// mHasRegisteredUnload keeps the second check from registering it twice.
		/// </summary>
		public static void LoadStaticContent (string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (IsStaticContentLoaded == false)
			{
				IsStaticContentLoaded = true;


				lock (mLockObject)
				{
					if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BouncingBulletStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
                // Whether the file was already in the manager is checked before Load, since Load
                // would make it look loaded.
                bool shouldLoad = false;
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/bullets/bouncingbullet/collisionfile.shcx", ContentManagerName))
                {
                    shouldLoad = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/bullets/bouncingbullet/collisionfile.shcx", ContentManagerName);
                if (shouldLoad == true && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BouncingBulletStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
				
				CustomLoadStaticContent(contentManagerName);
			}
		}
		
		/// <summary>
		/// Clears both flags so the next LoadStaticContent reloads the file and registers the
		/// unload callback again.
		/// </summary>
		public static void UnloadStaticContent ()
		{
			IsStaticContentLoaded = false;

			mHasRegisteredUnload = false;

            if (CollisionFile != null)
            {
                // The argument is true for any manager not named "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }

		}

        /// <summary>
        /// Name-based lookup of static content; any name except "CollisionFile" yields null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch (memberName)
            {
                case "CollisionFile":
                    return CollisionFile;

            }
            return null;
        }

        private object GetMember(string memberName)
        {
            return null;
        }

		
        public FlatRedBall.Math.Geometry.Circle Collision
        {
            get { return BulletCollision; }
        }

		
		/// <summary>
		/// Starts a shot with impact mode off and _nb_bounces equal to MaxBounces. Example: with
		/// UPGRADE_ON and MaxBounces reset to 2 by PostInitialize, both become 3. RotationZVelocity
		/// makes the bullet spin continuously.
		/// </summary>
		private void CustomInitialize()
		{
			_impact_mode = false;
            if (UPGRADE_ON) MaxBounces++;
			_nb_bounces = MaxBounces;
			RotationZVelocity = 10;
			_nb_bounced_kills = 0;
		}
		
		/// <summary>
		/// Keeps the visual sprite glued to the entity each frame. After ImpactAgainstWall, the
		/// bullet stays alive until the impact sprite is no longer visible, and only then is
		/// destroyed.
		/// </summary>
		private void CustomActivity()
		{
			if (_shoot_sprite != null)
			{
				_shoot_sprite.Position = this.Position;
				_shoot_sprite.RotationZ = this.RotationZ;
                if (!_shoot_sprite.Visible && _impact_mode) Destroy();
			}
		}
		
		/// <summary>
		/// Removes the render sprite and clears the reference so a later Destroy or reuse does not
		/// touch the old sprite.
		/// </summary>
		private void CustomDestroy()
		{
			if (_shoot_sprite != null)
			{
                RenderManager.Instance.RemoveSprite(_shoot_sprite);
				_shoot_sprite = null;
			}
			RotationZVelocity = 0;
		}
		
		private static void CustomLoadStaticContent(string contentManagerName)
		{
		}
		
		
		/// <summary>
		/// Fires from the player's ship against the turret angle: velocity is minus (cos, sin) of
		/// TurretRotation times CurrentShootingSpeed. Example: rotation 0 and speed 20 give
		/// XVelocity -20, YVelocity 0, and a start one unit left of the ship.
		/// </summary>
		public sealed override void Shoot(Player playerRef, Texture texture, Microsoft.Xna.Framework.Graphics.Effect effect)
		{
			float RotationXCos = (float) System.Math.Cos(playerRef.TurretRotation);
			float RotationYSin = (float) System.Math.Sin(playerRef.TurretRotation);
			
			this.XVelocity = -RotationXCos * playerRef.CurrentShootingSpeed;
			this.YVelocity = -RotationYSin * playerRef.CurrentShootingSpeed;
			
			this.Position = playerRef.ShipModel.Position;
			this.X += -RotationXCos;
			this.Y += -RotationYSin;
			this.Z = 1; // When created, the bullet sprite has a 0 alpha. The player is also too close from the bullet, which can cause pro bullet's collision to trigger the ship's collision. This way, the bullet appear behind the player
			sprite_texture = texture;
			sprite_effect = effect;
			AddSprite();
            SP_Game.AudioManager.PlaySound("Weapon_BouncingDisk_01");
            GlobalDatas.Instance.NbBulletsShot++;
		}
		
		/// <summary>
		/// Same as the overload above, but also stores the texture ImpactAgainstWall later
		/// animates.
		/// </summary>
		public sealed override void Shoot(Player playerRef, Texture texture, Texture impact_texture, Microsoft.Xna.Framework.Graphics.Effect effect)
		{
			float RotationXCos = (float) System.Math.Cos(playerRef.TurretRotation);
			float RotationYSin = (float) System.Math.Sin(playerRef.TurretRotation);
			
			this.XVelocity = -RotationXCos * playerRef.CurrentShootingSpeed;
			this.YVelocity = -RotationYSin * playerRef.CurrentShootingSpeed;
			
			this.Position = playerRef.ShipModel.Position;
			this.X += -RotationXCos;
			this.Y += -RotationYSin;
			this.Z = 1; // When created, the bullet sprite has a 0 alpha. The player is also too close from the bullet, which can cause pro bullet's collision to trigger the ship's collision. This way, the bullet appear behind the player
			sprite_texture = texture;
			sprite_impact_texture = impact_texture;
			sprite_effect = effect;
			AddSprite();
            SP_Game.AudioManager.PlaySound("Weapon_BouncingDisk_01");
            GlobalDatas.Instance.NbBulletsShot++;
		}
		
		/// <summary>
		/// Fires along rotationZ itself (no sign flip, unlike the player overloads), starting one
		/// unit from position in the travel direction. Example: rotationZ = π/2 and speed 10 give
		/// XVelocity ≈ 0, YVelocity 10.
		/// </summary>
		public sealed override void Shoot(Vector3 position, float rotationZ, float speed, Texture texture, Microsoft.Xna.Framework.Graphics.Effect effect)
		{
			float RotationXCos = (float) System.Math.Cos(rotationZ);
			float RotationYSin = (float) System.Math.Sin(rotationZ);
			
			this.XVelocity = RotationXCos * speed;
			this.YVelocity = RotationYSin * speed;
			
			this.Position = position;

			this.X += RotationXCos;
			this.Y += RotationYSin;
			this.Z = 1;
			sprite_texture = texture;
			sprite_effect = effect;
			AddSprite();
            SP_Game.AudioManager.PlaySound("Weapon_BouncingDisk_01");
            GlobalDatas.Instance.NbBulletsShot++;
		}
		
		/// <summary>
		/// Same as the previous overload plus the impact texture used when the bullet stops.
		/// </summary>
		public sealed override void Shoot(Vector3 position, float rotationZ, float speed, Texture texture, Texture impact_texture, Microsoft.Xna.Framework.Graphics.Effect effect)
		{
			float RotationXCos = (float) System.Math.Cos(rotationZ);
			float RotationYSin = (float) System.Math.Sin(rotationZ);
			
			this.XVelocity = RotationXCos * speed;
			this.YVelocity = RotationYSin * speed;
			
			this.Position = position;

			this.X += RotationXCos;
			this.Y += RotationYSin;
			this.Z = 1;
			sprite_texture = texture;
			sprite_effect = effect;
			sprite_impact_texture = impact_texture;
			AddSprite();
            SP_Game.AudioManager.PlaySound("Weapon_BouncingDisk_01");
            GlobalDatas.Instance.NbBulletsShot++;
		}
		
		/// <summary>
		/// Creates the render sprite, moves the collider to the bullet immediately rather than
		/// waiting for the attachment update, and runs Activity once so the sprite is placed before
		/// the next frame.
		/// </summary>
		public override void AddSprite()
		{
			_shoot_sprite = RenderManager.Instance.AddSprite(sprite_texture, 0.5F, true, 0.0F, sprite_effect, false);
			BulletCollision.Position = this.Position;
			Activity();
		}
		
		/// <summary>
		/// Bounce handling against a generic shape collection: each contact spends one bounce and
		/// plays the rebound sound. Contact with _nb_bounces at 0 stops the bullet and counts a
		/// shot in a wall. Example: MaxBounces 2 bounces twice, then the third contact impacts.
		/// </summary>
		public sealed override void ManageCollision(FlatRedBall.Math.Geometry.ShapeCollection collision)
		{
			if (!_impact_mode)
			{
				if (BulletCollision.CollideAgainstBounce(collision, 0, 1, 1))
				{
					if (_nb_bounces > 0)
					{
						_nb_bounces -= 1;
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                        SP_Game.AudioManager.Play3DSound("Weapon_BouncingDisk_Rebound_01");
					}
					else
					{
						ImpactAgainstWall();
                        GlobalDatas.Instance.NbShootsInWall++;
					}
				}
			}
		}
        /// <summary>
        /// Circle 0 is the damageable body, while circles 1 and 2 and polygon 0 only stop the
        /// bullet with a shield sound. The first shape that collides in this order wins.
        /// </summary>
        public void ManageIceCollision(IceBossEnemy enemy)
        {
            if (!_impact_mode)
            {
                if (enemy.Collision.Circles[0] != null && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[0], 0f, 1f))
                {
                    // Damage needs _nb_bounces below 3. Without the upgrade the count starts at 2,
                    // so a direct shot qualifies; with the upgrade it starts at 3, so the bullet
                    // must bounce once first.
                    bool weaken = (_nb_bounces < 3);
                    if (enemy.AI.CanBeTouch && weaken)
                    {
                        // When HitByPlayer returns true the bullet is left moving; only a false
                        // result ends it here.
                        if (!enemy.HitByPlayer(FirePower))
                        {
                            ImpactAgainstWall();
                            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                            SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                        }
                    }
                    else
                    {
                        ImpactAgainstWall();
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                        SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                    }
                }
                else if (enemy.Collision.Circles[1] != null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[1], 0f, 1f))
                {
                    ImpactAgainstWall();
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                }
                else if (enemy.Collision.Circles[2] != null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[2], 0f, 1f))
                {
                    ImpactAgainstWall();
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                }
                else if (enemy.Collision.Polygons[0] != null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Polygons[0], 0f, 1f))
                {
                    ImpactAgainstWall();
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                }
            }
        }
        /// <summary>
        /// Rectangles 0 to 3 route damage to the boss AI's east, west, north and south wall
        /// handlers. Circles 1 to 8 are shields that only stop the bullet, and circle 0 is checked
        /// last, so a bullet touching a shield and the body together hits the shield.
        /// </summary>
        public void ManageQuanticCollision(QuanticBossEnemy enemy)
        {
            if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[0], 0f, 1f))
            {
                enemy.AI.HitEastWall(FirePower);
                ImpactAgainstWall();
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[1], 0f, 1f))
            {
                enemy.AI.HitWestWall(FirePower);
                ImpactAgainstWall();
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[2], 0f, 1f))
            {
                enemy.AI.HitNorthWall(FirePower);
                ImpactAgainstWall();
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[3], 0f, 1f))
            {
                enemy.AI.HitSouthWall(FirePower);
                ImpactAgainstWall();
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[1], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[2], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[3], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[4], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[5], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[6], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[7], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[8], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[0], 0f, 1f))
            {
                enemy.HitByPlayer(FirePower);
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
            }
        }
		/// <summary>
		/// Same bounce rules as the shape-collection overload, but reports contact: true whenever
		/// the circle touched the polygon, whether it bounced or impacted.
		/// </summary>
		public sealed override bool ManageCollision(FlatRedBall.Math.Geometry.Polygon collision)
		{
			if (!_impact_mode)
			{
				if (BulletCollision.CollideAgainstBounce(collision, 0, 1, 1))
				{
					if (_nb_bounces > 0)
					{
						_nb_bounces -= 1;
						SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                        SP_Game.AudioManager.Play3DSound("Weapon_BouncingDisk_Rebound_01");
					}
					else
					{
						ImpactAgainstWall();
						GlobalDatas.Instance.NbShootsInWall++;
					}
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Branches are tried in order and the first match decides; every branch is skipped once
		/// the bullet is in impact mode.
		/// </summary>
		public sealed override void ManageCollision(BaseEnemy enemy, Player playerRef)
		{
			if (!this._impact_mode)
			{
				if (enemy.IsGhost && GlobalDatas.GetCurrentGameMode() != GameMode.QuanticBoss) //si la balle est arrivé sur un fantome en mode different a QuanticBoss
				{
					return;
				}
				else if (enemy is ShieldedEnemy && (enemy as ShieldedEnemy).IsShieldActive && BulletCollision.CollideAgainstMove((enemy as ShieldedEnemy).Shield, 0, 1))
				{
					Destroy();
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");	
				}
				else if (enemy is EMPShootEnemy && (enemy as EMPShootEnemy).IsShielded && BulletCollision.CollideAgainstMove(enemy.Collision, 0, 1) && enemy.IsActive)
				{
					Destroy();
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");	
				}
				else if (enemy is TriangleEnemy)
				{
					// A shielded triangle only stops the bullet. Unshielded, it is tested against
					// HitCollision rather than Collision.
					if ((enemy as TriangleEnemy).IsShielded)
					{
						if (BulletCollision.CollideAgainstMove((enemy as TriangleEnemy).Collision, 0, 1) && enemy.IsActive)
						{
							ImpactAgainstWall();
							SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
							SP_Game.AudioManager.Play3DSound("ShieldImpact");	
						}
					}
					else
					{
						if (BulletCollision.CollideAgainstMove((enemy as TriangleEnemy).HitCollision, 0, 1) && enemy.IsActive)
						{
							if (enemy.HitByPlayer(FirePower))
							{
                                // The kill counts as a bounce kill only if at least one bounce was
                                // spent, since _nb_bounces starts at MaxBounces. With the
                                // weighting system on, the enemy's XP reward is added instead of
                                // one.
                                if (_nb_bounces < MaxBounces)
                                {
                                    if (GenericBonusAction.PONDERATION_SYSTEM) BA_Bounce.NbBounceKills += enemy.Loot.XPReward;
                                    else BA_Bounce.NbBounceKills++;
                                }
                                Destroy();
							}
							else
							{
								ImpactAgainstWall();
							}
						}
					}
				}
				else if (enemy is SnakeEnemy && (enemy as SnakeEnemy).CollisionWithBody(BulletCollision))
				{
					BulletCollision.CollideAgainstBounce(enemy.Collision, 0, 1, 1);
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");	
				}
				else if (enemy is JungleBossEnemy && (enemy as JungleBossEnemy).CollisionWithBody(BulletCollision))
				{
					ImpactAgainstWall();
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");	
				}
                else if (enemy is TurretEnemy && BulletCollision.CollideAgainstMove(enemy.Collision, 0, 1) && enemy.IsActive)
                {
                    if (enemy.HitByPlayer(FirePower))
                    {
                        if (_nb_bounces < MaxBounces)
                        {
                            if (GenericBonusAction.PONDERATION_SYSTEM) BA_Bounce.NbBounceKills += enemy.Loot.XPReward;
                            else BA_Bounce.NbBounceKills++;
                        }
                        Destroy();
                    }
                    else
                    {
                        ImpactAgainstWall();
                    }
                }
				else if (BulletCollision.CollideAgainst(enemy.Collision) && enemy.IsActive)
				{
					if (!enemy.HitByPlayer(FirePower))
					{
						ImpactAgainstWall();
						SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
						if(GameplayScreen.IsBossMode) SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
						else SP_Game.AudioManager.Play3DSound("Ennemy_Hit");
					}
					else
					{
						if (_nb_bounces < MaxBounces) 
						{
                            if (GenericBonusAction.PONDERATION_SYSTEM) BA_Bounce.NbBounceKills += enemy.Loot.XPReward;
                            else BA_Bounce.NbBounceKills++;
                        }
						// A kill lets the bullet pierce but spends a bounce. Example: with
						// _nb_bounces at 0, a kill takes it to -1, which ends the bullet; at 1 it
						// passes through with 0 left.
						_nb_bounces--;
					
						if (_nb_bounces < 0) ImpactAgainstWall();
					}
				}
			}
		}
		
		/// <summary>
		/// Both the reflecting collider and NonReflectCol bounce the bullet. Because of the
		/// short-circuit, NonReflectCol is tested only when the reflecting collider did not
		/// collide.
		/// </summary>
		public sealed override void ManageCollision(Mirror mirror)
		{
			if (!_impact_mode)
			{
				if (BulletCollision.CollideAgainstBounce(mirror.Collision, 0, 1, 1)
				    || BulletCollision.CollideAgainstBounce(mirror.NonReflectCol, 0, 1, 1))
				{
					if (_nb_bounces > 0)
					{
						_nb_bounces -= 1;
						SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                        SP_Game.AudioManager.Play3DSound("Weapon_BouncingDisk_Rebound_01");
					}
					else
					{
						ImpactAgainstWall();
                        GlobalDatas.Instance.NbShootsInWall++;
					}
				}
			}
		}
        /// <summary>
        /// Toggles visibility of the collision circle for debugging display.
        /// </summary>
        public override void ShowCollision(bool v)
        {
            BulletCollision.Visible = v;
        }
        /// <summary>
        /// Walls never bounce: any contact ends the bullet regardless of bounces left.
        /// </summary>
        public sealed override void ManageCollision(Wall wall)
		{
			if (!_impact_mode)
			{
				if (BulletCollision.CollideAgainstMove(wall.Collision, 0, 1))
				{
					ImpactAgainstWall();
				}
			}
		}
		
		/// <summary>
		/// Returns true only for a contact with the obstacle's body, bounce or impact. A hit on an
		/// active shield stops the bullet but returns false. On the final impact this branch
		/// decrements NbBulletsShot rather than incrementing NbShootsInWall.
		/// </summary>
		public sealed override bool ManageCollision(DestructibleObject obstacle)
		{
            if (!_impact_mode)
            {
				if (BulletCollision.CollideAgainstBounce(obstacle.Collision, 0, 1, 1))
				{
					if (_nb_bounces > 0)
					{
						_nb_bounces -= 1;
						SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                        SP_Game.AudioManager.Play3DSound("Weapon_BouncingDisk_Rebound_01");
					}
					else
					{
						ImpactAgainstWall();
						GlobalDatas.Instance.NbBulletsShot--;
					}
					return true;
				}
				else if (obstacle.ShieldActive && BulletCollision.CollideAgainstMove(obstacle.Shield, 0, 1))
				{
					ImpactAgainstWall();
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
			}
			return false;
		}
        /// <summary>
        /// Switches the bullet into its terminal state: swaps the flight sprite for an animated
        /// impact sprite, stops movement and sets impact mode, which every collision handler checks
        /// first. Calling Activity at once positions the new sprite; CustomActivity destroys the
        /// bullet once it is hidden.
        /// </summary>
        public void ImpactAgainstWall()
        {
            RenderManager.Instance.RemoveSprite(_shoot_sprite);
            _shoot_sprite = RenderManager.Instance.AddAnimatedSprite(sprite_impact_texture, 0.7F, true, 0.0F, sprite_effect, 7, false, 0.15F, false);
            XVelocity = 0;
            YVelocity = 0;
            _impact_mode = true;
            Activity();
        }


        /// <summary>
        /// Guards the unload-callback registration in LoadStaticContent.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        /// <summary>
        /// Global switch read in CustomInitialize; when set, each new shot gets one extra bounce.
        /// </summary>
        public static bool UPGRADE_ON = false;
	}
}
