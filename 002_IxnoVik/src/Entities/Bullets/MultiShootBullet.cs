/*
 * A pooled projectile that flies in a straight line, is drawn through RenderManager, and tests a
 * circle cloned from a shared collision file against walls, obstacles, ordinary enemies and two
 * boss types. Shoot sets the velocity from an angle and a speed, places the bullet and creates its
 * sprite, and Activity keeps the sprite and circle aligned with the direction of travel every
 * frame. A hit that does not destroy the bullet directly calls ImpactAgainstWall, which stops it,
 * swaps in an animated impact sprite and sets _impact_mode. Once that sprite reports not visible,
 * Activity destroys the bullet. While _impact_mode is set, the collision routines that check it do
 * nothing. Destroy hands a used bullet back to MultiShootBulletFactory and removes its circle from
 * ShapeManager.
 */
using System;
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Graphics;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Geometry;
using IxnoVik.GlobalDataClasses;
using SpriteManager = FlatRedBall.SpriteManager;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Decor;
using IxnoVik.GraphicEngine;
using IxnoVik.Performance;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Factories;

namespace IxnoVik.Entities.Bullets
{
    public class MultiShootBullet : GenericBullet, IDestroyable, IPoolable
    {
        /// <summary>
        /// Loaded once per content manager and shared by all instances; each instance clones
        /// "Circle1" from it, so moving one bullet's circle never moves the shared shape.
        /// </summary>
        private static ShapeCollection CollisionFile;
        private Circle mBulletCollision;
        public Circle BulletCollision { get { return mBulletCollision; } }

        /// <summary>
        /// Cleared by CustomInitialize. While false, enemy hits add to
        /// BA_PowerSteering.NbMultiShootKills; nothing in this class sets it to true.
        /// </summary>
        public bool Reflected;

        /// <summary>
        /// Forwards to GenericBullet's static, so both names read and write the same value.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericBullet.ContentManagerName; }
            set { GenericBullet.ContentManagerName = value; }
        }

        public int Index { get; set; }
        /// <summary>
        /// Destroy returns the bullet to MultiShootBulletFactory only when this is true.
        /// </summary>
        public bool Used { get; set; }

        public MultiShootBullet(string contentManagerName) : this(contentManagerName, true) { }

        public MultiShootBullet(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers){ContentManagerName = contentManagerName;}

        /// <summary>
        /// PostInitialize and AddToManagersBottomUp both dereference mBulletCollision, so the
        /// circle is cloned before base initialization runs.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers) 
        {
            LoadStaticContent(ContentManagerName);
            mBulletCollision = CollisionFile.Circles.FindByName("Circle1").Clone();

            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers (Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Resets _impact_mode and Reflected each time the bullet is added, so a pooled bullet
            // starts its next flight in flight mode.
            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();
            CustomActivity();
        }

        /// <summary>
        /// The base removal runs first, then the pool return, then the shape removal, and finally
        /// CustomDestroy releases the sprite.
        /// </summary>
        public override void Destroy ()
        {
            base.Destroy();
            if(Used)
                MultiShootBulletFactory.MakeUnused(this, false);

            if (BulletCollision != null)
            {
                ShapeManager.Remove(BulletCollision);
            }

            CustomDestroy();
        }

        public override void PostInitialize ()
        {
            base.PostInitialize ();
            // 15 Pt de dégats
            SoundEffect = "photon_shoot";
            // Damage passed to HitByPlayer and to the quantic boss wall hits.
            FirePower = 15;
            BulletCollision.Visible = false;
        }

        /// <summary>
        /// The circle is attached while the entity sits at the origin with no rotation. Because
        /// AttachTo is called with changeRelative true, the circle's offset in the collision file
        /// becomes its relative offset. The saved transform is then restored.
        /// </summary>
        public override void AddToManagersBottomUp (Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;


            // This assigns the Entity's collision to
            // the ShapeManager by finding what Shapes are in the
            // CollisionFile and making them relative to the Entity
            // instead of the layer they're on.  If there is no
            // CollisionFile, then the Entity won't be moved.
			
			// First move the Entity to 0, 0, 0 so that the CollisionFile
			// is positioned correctly.
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;

            ShapeManager.AddToLayer(mBulletCollision, layerToAddTo);
            mBulletCollision.Visible = false;
			
            // A pooled instance added a second time keeps its existing attachment rather than
            // being attached again.
            if (mBulletCollision.Parent == null)
            {
                mBulletCollision.AttachTo(this, true);
            }
            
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
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }
        public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;


            // Only the first call after an unload does any work; later calls just update the
            // static name.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("MultiShootBulletStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                bool performedLoad = false;

                // performedLoad is true only when the file was not already cached in this content
                // manager. It decides whether the unload callback is registered a second time.
                if (!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/bullets/multishootbullet/collisionfile.shcx", ContentManagerName))
                {
                    performedLoad = true;
                }

                CollisionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/bullets/multishootbullet/collisionfile.shcx", ContentManagerName);


                if (performedLoad && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("MultiShootBulletStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent ()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;

            // Setting CollisionFile to null makes the next LoadStaticContent load it again.
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        /// <summary>
        /// String lookup of static members; only "CollisionFile" is recognised, and any other name
        /// returns null.
        /// </summary>
        public static object GetStaticMember (string memberName)
        {
            switch(memberName)
            {
                case "CollisionFile":
                    return CollisionFile;

            }
            return null;
        }
        private Object GetMember (string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }

        #region Partial Methods



        private void CustomInitialize () 
        {
            _impact_mode = false;
            Reflected = false;
        }

        /// <summary>
        /// Rotation is updated only while the bullet moves, so a stopped, impacting bullet keeps
        /// its last heading. For example, a velocity of (0, 5) gives Atan2(5, 0) = π/2.
        /// </summary>
        private void CustomActivity () 
        {
			if (XVelocity != 0.0f || YVelocity != 0.0f)
			{
				// La rotation de la balle pour toujours faire face à sa direction
				RotationZ = (float)Math.Atan2 (YVelocity, XVelocity);
				BulletCollision.RotationZ = (float)Math.Atan2 (YVelocity, XVelocity);
			}
            // The RenderManager sprite is not attached to the entity, so its position and rotation
            // are copied every frame.
            if (_shoot_sprite != null)
            {
                _shoot_sprite.Position = Position;
                _shoot_sprite.RotationZ = RotationZ;

                // In impact mode the bullet removes itself once the animated impact sprite reports
                // not visible.
                if (!_shoot_sprite.Visible && _impact_mode)
                {
                    Destroy ();
                }
            }
           
        }

        private void CustomDestroy () 
        {
            // Nulling the sprite after removal means a later Destroy skips this step.
            if (_shoot_sprite != null)
            {
                RenderManager.Instance.RemoveSprite(_shoot_sprite);
                _shoot_sprite = null;
            }
        }

        private static void CustomLoadStaticContent (string contentManagerName)
        {}
        #endregion

        /// <summary>
        /// With rotationZ 0 and speed 10, the velocity is (10, 0) and the bullet starts one unit
        /// ahead of position along that heading, at Z = 1.
        /// </summary>
        public override sealed void Shoot(Vector3 position, float rotationZ,float speed, Texture2D texture, Texture2D impact_texture, Effect effect)
        {
			XVelocity = (float)Math.Cos(rotationZ) * speed;
            YVelocity = (float)Math.Sin(rotationZ) * speed;
			Position = position;
            X += (float)Math.Cos(rotationZ); Y += (float)Math.Sin(rotationZ); Z = 1;
            this.TextureFrame = texture;
            this.Effect = effect; 
            AddSprite();
        }

        public override void AddSprite()
        {
            // AddSprite also moves the circle to the bullet and runs Activity once, so the new
            // sprite is placed and rotated before its first frame.
            _shoot_sprite = RenderManager.Instance.AddSprite(TextureFrame , 1, true, 0, Effect, false);
            BulletCollision.Position = Position;
            Activity();
        }

        public override sealed void ManageCollision (ShapeCollection collision)
        {
            // CollideAgainstMove with masses 0 and 1 pushes only the bullet out of the overlap;
            // any contact switches the bullet to impact mode.
            if (!_impact_mode && BulletCollision.CollideAgainstMove(collision, 0, 1))
            {
                ImpactAgainstWall();
            }
        }

        /// <summary>
        /// Returns true only when this call caused an impact; a bullet already in impact mode
        /// returns false.
        /// </summary>
        public override sealed bool ManageCollision(Polygon collision)
        {
            if (!_impact_mode && BulletCollision.CollideAgainstMove(collision, 0, 1))
            {
                ImpactAgainstWall();
                return true;
            }
            return false;
        }

        public override void ShowCollision(bool v)
        {
            BulletCollision.Visible = v;
        }

        /// <summary>
        /// Branches are tried in order and only the first match acts. Circle 0 is the damageable
        /// body; circles 1 and 2 and polygon 0 only stop the bullet with a shield sound.
        /// </summary>
        public void ManageIceCollision(IceBossEnemy enemy)
        {
            if (!_impact_mode && enemy.Collision.Circles[0] != null && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[0], 0, 1))
            {
                // Damage is applied only while the base bullet's bounce count is below 3; at 3 or
                // more, a body hit just stops the bullet.
                bool bounce_limit = _nb_bounces < 3;

                if (enemy.AI.CanBeTouch)
                {
                    if (bounce_limit)
                    {
                        // When HitByPlayer returns true, this branch leaves the bullet as it is;
                        // only a false result triggers the impact and the sound.
                        if (!enemy.HitByPlayer(FirePower))
                        {
                            ImpactAgainstWall();
                            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                            SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                        }   
                    }
                    else
                    {
                        ImpactAgainstWall();
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                        SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                    }
                }
                else
                {
                    ImpactAgainstWall();
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                    SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                }
            }
            else if (enemy.Collision.Circles[1] != null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[1], 0, 1))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (enemy.Collision.Circles[2] != null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[2], 0, 1))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (enemy.Collision.Polygons[0] != null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Polygons[0], 0, 1))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
        }

        /// <summary>
        /// Rectangles 0 to 3 pass damage to the boss AI as east, west, north and south wall hits,
        /// and circles 1 to 8 act as shields. The body circle 0 is tested last, so a bullet
        /// touching both a shield and the body counts as a shield hit.
        /// </summary>
        public void ManageQuanticCollision(QuanticBossEnemy enemy)
        {
            if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[0], 0, 1))
            {
                enemy.AI.HitEastWall(FirePower);
                ImpactAgainstWall();
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[1], 0, 1))
            {
                enemy.AI.HitWestWall(FirePower);
                ImpactAgainstWall();
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[2], 0, 1))
            {
                enemy.AI.HitNorthWall(FirePower);
                ImpactAgainstWall();
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[3], 0, 1))
            {
                enemy.AI.HitSouthWall(FirePower);
                ImpactAgainstWall();
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[1], 0, 1))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact"); 
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[2], 0, 1))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact"); 
            }
			
			else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[3], 0, 1))
			{
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact"); 
			}
			
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[4], 0, 1))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact"); 
            }
			
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[5], 0, 1))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact"); 
            }
			
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[6], 0, 1))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact"); 
            }
			
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[7], 0, 1))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact"); 
            }
			
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[8], 0, 1))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
			else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[0], 0, 1))
            {
                // The result of HitByPlayer is not used here; the bullet always impacts.
                enemy.HitByPlayer(FirePower);
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01"); 
            }
        }

        /// <summary>
        /// Enemy types are checked in a fixed order, and each matching branch returns, so an enemy
        /// is handled by at most one rule.
        /// </summary>
        public override sealed void ManageCollision(BaseEnemy enemy, Player playerRef)
        {
            if (_impact_mode)
                return;

            // Ghost enemies can only be hit in the QuanticBoss game mode.
            if (enemy.IsGhost && GlobalDatas.GetCurrentGameMode() != GameMode.QuanticBoss)
                return;

            // The shield test uses CollideAgainst, which does not push the bullet; the bullet is
            // destroyed at once, with no impact animation.
            if (enemy is ShieldedEnemy && ((ShieldedEnemy)enemy).IsShieldActive && BulletCollision.CollideAgainst(((ShieldedEnemy)enemy).Shield))
            {
                Destroy ();
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                
                    return;
            }
            if (enemy is EMPShootEnemy && ((EMPShootEnemy)enemy).IsShielded && BulletCollision.CollideAgainstMove(((EMPShootEnemy)enemy).Collision,0, 1) && enemy.IsActive)
            {
                Destroy();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }
            if(enemy is TriangleEnemy)
            {
                TriangleEnemy triangle = (TriangleEnemy)enemy;

                // A shielded triangle stops the bullet on its outer Collision; an unshielded one
                // is damaged only through HitCollision.
                if (triangle.IsShielded)
                {
                    if (BulletCollision.CollideAgainstMove(((TriangleEnemy)enemy).Collision,0, 1) && enemy.IsActive)
                    {
                        ImpactAgainstWall();
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                        SP_Game.AudioManager.Play3DSound("ShieldImpact");
                    }  
                }
                else
                {
                    if (BulletCollision.CollideAgainstMove(((TriangleEnemy)enemy).HitCollision, 0, 1) && enemy.IsActive)
                    {
                        // The kill counter is incremented on every hit by a non-reflected bullet,
                        // before HitByPlayer reports the result.
                        if (!Reflected)
                            BA_PowerSteering.NbMultiShootKills++;

                        // A true result destroys the bullet immediately; a false result plays the
                        // impact animation instead.
                        if (enemy.HitByPlayer(FirePower))
                        {
                            Destroy();
                        }
                        else
                        {
                            ImpactAgainstWall();
                        }
                    }  
                }

                return;
            }
            if (enemy is SnakeEnemy && ((SnakeEnemy)enemy).CollisionWithBody(BulletCollision))
            {
                // The return value of this check is not used; the bullet always impacts with a
                // shield sound.
                BulletCollision.CollideAgainst(enemy.Collision);
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }
            if (enemy is JungleBossEnemy && ((JungleBossEnemy)enemy).CollisionWithBody(BulletCollision))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }
            if (enemy is TurretEnemy && BulletCollision.CollideAgainstMove(enemy.Collision, 0, 1) && enemy.IsActive)
            {
                if (!Reflected)
                    BA_PowerSteering.NbMultiShootKills++;

                if (enemy.HitByPlayer(FirePower))
                {
                    Destroy();
                }
                else
                    ImpactAgainstWall();

                return;
            }
            // Fallback for every other enemy type, tested with a non-moving overlap check.
            if (BulletCollision.CollideAgainst(enemy.Collision) && enemy.IsActive)
            {
                if (!Reflected)
                    BA_PowerSteering.NbMultiShootKills++;

                // Only a false result from HitByPlayer destroys the bullet and plays a sound. On
                // true, the bullet is left as it is.
                if (!enemy.HitByPlayer(FirePower))
                {
                    Destroy();
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);

                    // The hit sound depends on whether the gameplay screen is in boss mode.
                    if (IxnoVik.Screens.GameplayScreen.IsBossMode)
                        SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01"); 
                    else
                        SP_Game.AudioManager.Play3DSound("Ennemy_Hit"); 
                    
                }
            }

        }

        /// <summary>
        /// Mirrors have no effect on this bullet, and the sealed override keeps it that way in
        /// subclasses.
        /// </summary>
        public sealed override void ManageCollision(Mirror mirror)
        {
        }

        public override sealed void ManageCollision (Wall wall)
        {
            if (!_impact_mode && BulletCollision.CollideAgainstMove(wall.Collision, 0, 1))
            {
                ImpactAgainstWall ();
            }
        }

        /// <summary>
        /// Returns true only for a hit on the obstacle's body. A hit on an active shield also stops
        /// the bullet, but returns false.
        /// </summary>
        public override sealed bool ManageCollision(DestructibleObject obstacle)
        {
            if (!_impact_mode)
            {
                if (BulletCollision.CollideAgainstMove(obstacle.Collision, 0, 1))
                {
                    ImpactAgainstWall();
                    return true;
                }
                if (obstacle.ShieldActive && BulletCollision.CollideAgainstMove(obstacle.Shield, 0, 1))
                {
                    ImpactAgainstWall();
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                }
            }
            return false;
        }

        /// <summary>
        /// Shared end-of-flight step: the flight sprite is swapped for the impact animation, motion
        /// stops, and _impact_mode blocks further hits. Activity then runs at once, placing the new
        /// sprite and checking its visibility.
        /// </summary>
        public void ImpactAgainstWall()
        {
            RenderManager.Instance.RemoveSprite(_shoot_sprite);
            _shoot_sprite = RenderManager.Instance.AddAnimatedSprite(_shoot_impact_sprite, 0.7f, true, 0, Effect, 7, false, 0.15f, false);
            XVelocity = 0;
            YVelocity = 0;
            _impact_mode = true;
            Activity ();
        }

        /// <summary>
        /// These statics are separate from those of GenericBullet and of every other entity type.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
    }
}
