/*
 * Implements a pooled player projectile that loads a shared collision shape file once per content
 * manager, gives each instance its own clone of that file's circle, and draws itself through the
 * game's render manager. Shoot sets the velocity from the turret angle and creates the sprite.
 * Each frame, Activity turns the bullet and its sprite to face the velocity. The ManageCollision
 * overloads and the boss-specific methods test the circle against walls, mirrors, obstacles and
 * enemies, apply damage, update global statistics and play sounds. Most hits end in
 * ImpactAgainstWall, which stops the bullet and swaps in an impact animation; Destroy then hands
 * the bullet back to its factory when it is marked as used.
 */
namespace IxnoVik.Entities.Bullets
{
    using FlatRedBall.Graphics;
    using IxnoVik.Entities.Bullets;
    using IxnoVik.Entities.Enemies;
    using System;
    using System.Collections.Generic;
    using FlatRedBall;
    using FlatRedBall.Instructions;
    using FlatRedBall.Math.Geometry;
    using Microsoft.Xna.Framework.Graphics;
    /// <summary>
    /// Besides the base bullet behaviour, implements IPoolable, whose Index and Used members let
    /// BigBulletFactory reuse the instance between shots.
    /// </summary>
    public class BigBullet : IxnoVik.Entities.Bullets.GenericBullet, FlatRedBall.Graphics.IDestroyable, Performance.IPoolable
    {
        /// <summary>
        /// Holds the shape file loaded by LoadStaticContent, which every instance shares;
        /// InitializeEntity clones its circle named "BulletCollision", so each bullet moves its own
        /// copy.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Per-instance collision circle; AddToManagersBottomUp attaches it to the bullet so it
        /// follows the entity, and Destroy removes it from the ShapeManager.
        /// </summary>
        private FlatRedBall.Math.Geometry.Circle Collision;
        /// <summary>
        /// The twelve Reset fields hold the cloned circle's position, rotation and velocities as
        /// read from the file; each InitializeEntity overwrites them with the same file values, and
        /// AddToManagersBottomUp writes them back before attaching the circle.
        /// </summary>
        private static float CollisionXReset;
        private static float CollisionYReset;
        private static float CollisionZReset;
        private static float CollisionXVelocityReset;
        private static float CollisionYVelocityReset;
        private static float CollisionZVelocityReset;
        private static float CollisionRotationXReset;
        private static float CollisionRotationYReset;
        private static float CollisionRotationZReset;
        private static float CollisionRotationXVelocityReset;
        private static float CollisionRotationYVelocityReset;
        private static float CollisionRotationZVelocityReset;
        /// <summary>
        /// Lets the first kill in the general enemy branch leave the bullet flying;
        /// CustomInitialize sets it to true and that first kill clears it, so the second kill ends
        /// in an impact.
        /// </summary>
        private bool _piercing;
        /// <summary>
        /// Hides the base static and forwards both get and set to it, so BigBullet and
        /// GenericBullet share one content manager name, and setting it here changes it for the
        /// base class too.
        /// </summary>
        public static new string ContentManagerName
        {
            get
            {
                return IxnoVik.Entities.Bullets.GenericBullet.ContentManagerName;
            }
            set
            {
                IxnoVik.Entities.Bullets.GenericBullet.ContentManagerName = value;
            }
        }
        public int Index
        {
            get;
            set;
        }
        /// <summary>
        /// Pool flag; Destroy returns the bullet to BigBulletFactory only while this is true.
        /// </summary>
        public bool Used
        {
            get;
            set;
        }

        public BigBullet(string contentManagerName) :
            this(contentManagerName, true)
        {
        }


        public BigBullet(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// Loads the shared file before cloning, because the clone reads from CollisionFile, which
        /// stays null until LoadStaticContent has run; the base initialization runs last, once
        /// Collision exists.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            BigBullet.LoadStaticContent(ContentManagerName);
            this.Collision = BigBullet.CollisionFile.Circles.FindByName("BulletCollision").Clone();
            BigBullet.CollisionXReset = this.Collision.X;
            BigBullet.CollisionYReset = this.Collision.Y;
            BigBullet.CollisionZReset = this.Collision.Z;
            BigBullet.CollisionXVelocityReset = this.Collision.XVelocity;
            BigBullet.CollisionYVelocityReset = this.Collision.YVelocity;
            BigBullet.CollisionZVelocityReset = this.Collision.ZVelocity;
            BigBullet.CollisionRotationXReset = this.Collision.RotationX;
            BigBullet.CollisionRotationYReset = this.Collision.RotationY;
            BigBullet.CollisionRotationZReset = this.Collision.RotationZ;
            BigBullet.CollisionRotationXVelocityReset = this.Collision.RotationXVelocity;
            BigBullet.CollisionRotationYVelocityReset = this.Collision.RotationYVelocity;
            BigBullet.CollisionRotationZVelocityReset = this.Collision.RotationZVelocity;

            base.InitializeEntity(addToManagers);


        }

        /// <summary>
        /// Records the layer for the base class, then runs CustomInitialize after the base add, so
        /// each time a pooled bullet is added again its impact mode is cleared and piercing is
        /// re-armed.
        /// </summary>
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers (layerToAddTo);

            CustomInitialize();
        }


        public override void Activity()
        {
            // Generated Activity code
            base.Activity();

            CustomActivity();
        }

        /// <summary>
        /// Runs in a fixed order: base cleanup, then the pool return for used instances, then
        /// removal of the circle from the ShapeManager, then removal of the render sprite in
        /// CustomDestroy; an unused instance skips only the pool step.
        /// </summary>
        public override void Destroy()
        {

            base.Destroy();


            if (this.Used)
            {
                Factories.BigBulletFactory.MakeUnused(this, false);
            }
            if (Collision != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(Collision);
            }
            CustomDestroy();
        }

        /// <summary>
        /// After base initialization, sets the shot sound name and a fire power of 6, and hides the
        /// circle. Every damage call in this class passes that fire power, multiplied by
        /// Player.DamageMultiplier only on the general enemy paths.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            this.SoundEffect = "photon_shoot";
            this.FirePower = 6;
            this.Collision.Visible = false;
        }


        /// <summary>
        /// The entity's position and rotation are zeroed while the circle is reset and attached, so
        /// AttachTo with true works out the circle's relative offset against a parent at the
        /// origin; the file offsets therefore become the relative ones. The real transform is
        /// restored afterwards.
        /// </summary>
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp (layerToAddTo);


            float originalRotationX = RotationX;
            float originalRotationY = RotationY;
            float originalRotationZ = RotationZ;

            float originalPositionX = X;
            float originalPositionY = Y;
            float originalPositionZ = Z;

            X = 0;
            Y = 0;
            Z = 0;

            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;

            // The circle is put on the given layer and hidden on every add, since ShowCollision
            // may have left it visible.
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(Collision, layerToAddTo);
            Collision.Visible = false;
            Collision.X = CollisionXReset;
            Collision.Y = CollisionYReset;
            Collision.Z = CollisionZReset;
            Collision.XVelocity = CollisionXVelocityReset;
            Collision.YVelocity = CollisionYVelocityReset;
            Collision.ZVelocity = CollisionZVelocityReset;
            Collision.RotationX = CollisionRotationXReset;
            Collision.RotationY = CollisionRotationYReset;
            Collision.RotationZ = CollisionRotationZReset;
            Collision.RotationXVelocity = CollisionRotationXVelocityReset;
            Collision.RotationYVelocity = CollisionRotationYVelocityReset;
            Collision.RotationZVelocity = CollisionRotationZVelocityReset;
            // A circle reused from the pool keeps its parent, so it is attached only on the first
            // add.
            if (Collision.Parent == null)
            {
                Collision.AttachTo(this, true);
            }

            X = originalPositionX;
            Y = originalPositionY;
            Z = originalPositionZ;



            RotationX = originalRotationX;
            RotationY = originalRotationY;
            RotationZ = originalRotationZ;
        }
        /// <summary>
        /// Dependencies are forced up to date first, so the entity and its attached children hold
        /// current positions before the SpriteManager stops updating them every frame.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
        /// <summary>
        /// Stores the name on every call but loads only while IsStaticContentLoaded is false, and
        /// that flag is raised before the load so later calls skip it. For any manager other than
        /// the global one, UnloadStaticContent is registered once, guarded by mHasRegisteredUnload
        /// under mLockObject. Unloading that manager then clears CollisionFile and both flags, and
        /// the next call loads the file again.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BigBulletStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Records whether the shape file was already cached in this content manager before
                // the Load call below.
                bool existedBefore = true;
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/bullets/bigbullet/collisionfile.shcx", ContentManagerName))
                {
                    existedBefore = false;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/bullets/bigbullet/collisionfile.shcx", ContentManagerName);
                // Repeats the guarded registration check from above, so it adds nothing once
                // mHasRegisteredUnload is true.
                if (existedBefore == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BigBulletStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Clears both flags so the next LoadStaticContent reloads the file and registers again.
        /// The shapes are removed from the managers, passing true for any manager not named
        /// "Global", and the reference is dropped.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers((ContentManagerName != "Global"));
                CollisionFile = null;
            }
        }
        /// <summary>
        /// Looks up static members by name; "CollisionFile" is the only name recognized, and any
        /// other string, including null, yields null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case  "CollisionFile":
                    return IxnoVik.Entities.Bullets.BigBullet.CollisionFile;
            }
            return null;
        }
        /// <summary>
        /// Has no cases, so it returns null for every name.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        /// <summary>
        /// Gets bullet collision
        /// </summary>
        public FlatRedBall.Math.Geometry.Circle BulletCollision
        {
            get
            {
                return Collision;
            }
        }
        /// <summary>
        /// Called from AddToManagers, so a reused bullet starts each shot out of impact mode and
        /// with its one pierce available.
        /// </summary>
        private void CustomInitialize()
        {
            this._impact_mode = false;
            this._piercing = true;
        }
        /// <summary>
        /// Turns the bullet along its velocity and keeps its sprite in sync, destroying it once the impact animation is over
        /// </summary>
        private void CustomActivity()
        {
            // Rotation changes only while the bullet is moving, so a stopped bullet, such as one
            // in impact mode, keeps its last heading. Atan2 gives radians: a velocity of (0, 5)
            // gives pi/2, and (-3, 0) gives pi.
            if (this.XVelocity != 0 || this.YVelocity != 0)
            {
                this.RotationZ = (float)Math.Atan2(this.YVelocity, this.XVelocity);
                this.Collision.RotationZ = (float)Math.Atan2(this.YVelocity, this.XVelocity);

            }
            // Copying position and rotation every frame keeps the sprite, which the render manager
            // holds, on top of the entity.
            if (_shoot_sprite != null)
            {
                this._shoot_sprite.Position = this.Position;
                this._shoot_sprite.RotationZ = this.RotationZ;

                // Once ImpactAgainstWall has switched to the impact sprite, the bullet is
                // destroyed on the first frame that sprite reports itself invisible; a hidden
                // flight sprite alone never ends the bullet here.
                if (!this._shoot_sprite.Visible && _impact_mode)
                {
                    this.Destroy();
                }
            }

        }


        /// <summary>
        /// Nulling the field after removal keeps a later Destroy or Activity from touching the
        /// removed sprite.
        /// </summary>
        private void CustomDestroy()
        {
            if (this._shoot_sprite != null)
            {
                GraphicEngine.RenderManager.Instance.RemoveSprite(this._shoot_sprite);
                this._shoot_sprite = null;
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        /// <summary>
        /// Shoots the bullet
        /// </summary>
        /// <param name="playerRef">The player ref.</param>
        /// <param name="texture">The texture.</param>
        /// <param name="effect">The effect.</param>
        public sealed override void Shoot(Player playerRef, Texture2D texture, Effect effect)
        {
            // The bullet travels opposite to the cosine and sine of TurretRotation. A rotation of
            // 0 gives the unit direction (-1, 0), so with a CurrentShootingSpeed of 10 the
            // velocity is (-10, 0).
            float moveX = -(float)Math.Cos(playerRef.TurretRotation);
            float moveY = -(float)Math.Sin(playerRef.TurretRotation);

            this.XVelocity = moveX * playerRef.CurrentShootingSpeed;
            this.YVelocity = moveY * playerRef.CurrentShootingSpeed;
            // Starts at the ship model's position, then steps one unit along the direction so it
            // appears just ahead of the ship, at Z 1.
            this.Position = playerRef.ShipModel.Position;

            //to spawn it in front of the player
            this.X += moveX;
            this.Y += moveY;
            this.Z = 1f;
            // This overload does not assign _impact_texture, so the impact animation uses whatever
            // texture that field already holds.
            _shoot_texture = texture;
            _shoot_effect = effect;
            AddSprite();

            // play sound
            SP_Game.AudioManager.PlaySound("PlayerShoot");

            // Counts every shot in the global statistics; a hit on a DestructibleObject subtracts
            // it again.
            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NbBulletsShot++;
        }
        /// <summary>
        /// Moves the circle to the bullet straight away and runs Activity once, so the new sprite
        /// gets its position and heading in the same frame instead of on the next update.
        /// </summary>
        public override void AddSprite()
        {
            this._shoot_sprite = GraphicEngine.RenderManager.Instance.AddSprite(this._shoot_texture, 0.5f, true, 0f, _shoot_effect, false);
            this.Collision.Position = this.Position;
            this.Activity();
        }

        /// <summary>
        /// Manage the collision with object which has a polygon for collision
        /// </summary>
        /// <param name="collision">The collision shapes</param>
        public sealed override void ManageCollision(ShapeCollection collision)
        {
            // Nothing is tested while the impact animation plays, so a stopped bullet cannot hit
            // anything or be counted again.
            if (!_impact_mode)
            {
                // CollideAgainstMove both reports overlap and separates the two shapes according
                // to the weights 0 and 1.
                if (Collision.CollideAgainstMove(collision, 0, 1.0f))
                {
                    ImpactAgainstWall(); // bullet destroyed 
                    // enregistre la donnée dans l'objet global result
                    IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NbShootsInWall++;
                }
            }
        }

        /// <summary>
        /// Checks the ice boss shapes in a fixed order: Circles[0] as the body, then Circles[1],
        /// Circles[2] and Polygons[0] as shield parts. The else-if chain means one call reacts to
        /// at most one shape.
        /// </summary>
        public void ManageIceCollision(Enemies.IceBossEnemy enemy)
        {
            if (!this._impact_mode)
            {
                if (enemy.Collision.Circles[0] != null && (this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[0], 0, 1.0f)))
                {
                    // Damage needs both AI.CanBeTouch and fewer than three bounces. With
                    // _nb_bounces at 3, for example, the else branch runs and the bullet only
                    // impacts, with the boss hit sound.
                    bool bounceOn = this._nb_bounces < 3;
                    if(enemy.AI.CanBeTouch && bounceOn)
                    {
                        // When HitByPlayer returns true, no impact or sound happens here and the
                        // bullet keeps moving.
                        if(!enemy.HitByPlayer(this.FirePower))
                        {
                            ImpactAgainstWall(); // bullet destroyed 

                            // The 3D emitter takes the bullet's X and Y as its X and Z with a
                            // height of 0, mapping the 2D play plane onto the audio ground plane.
                            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                            SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                        }
                    }
                    else
                    {
                        ImpactAgainstWall(); // bullet destroyed 

                        SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                        SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                    }
                }

                else if (enemy.Collision.Circles[1] != null && !this._impact_mode && (this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[1], 0, 1.0f)))
                {
                    ImpactAgainstWall(); // bullet destroyed 

                    SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                }
                else if (enemy.Collision.Circles[2] != null && !this._impact_mode && (this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[2], 0, 1.0f)))
                {
                    ImpactAgainstWall(); // bullet destroyed 

                    SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                }
                else if (enemy.Collision.Polygons[0] != null && !this._impact_mode && (this.BulletCollision.CollideAgainstMove(enemy.Collision.Polygons[0], 0, 1.0f)))
                {
                    ImpactAgainstWall(); // bullet destroyed 

                    SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                }
            }
        }



        /// <summary>
        /// Checks the quantic boss in order. Rectangles 0 to 3 each pass FirePower to the east,
        /// west, north and south wall handlers of the AI. Circles 1 to 8 only stop the bullet, and
        /// circle 0, checked last, deals damage. Because of the else-if chain, a bullet overlapping
        /// a shield circle and circle 0 at once is stopped without damage.
        /// </summary>
        public void ManageQuanticCollision(Enemies.QuanticBossEnemy enemy)
        {
            if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[0], 0, 1.0f))
            {
                enemy.AI.HitEastWall(this.FirePower);
                ImpactAgainstWall();
            }
            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[1], 0, 1.0f))
            {
                enemy.AI.HitWestWall(this.FirePower);
                ImpactAgainstWall();
            }
            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[2], 0, 1.0f))
            {
                enemy.AI.HitNorthWall(this.FirePower);
                ImpactAgainstWall();
            }
            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[3], 0, 1.0f))
            {
                enemy.AI.HitSouthWall(this.FirePower);
                ImpactAgainstWall();
            }

            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[1], 0, 1.0f))
            {
                ImpactAgainstWall();
            }
            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[2], 0, 1.0f))
            {
                ImpactAgainstWall(); // bullet destroyed 

                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[3], 0, 1.0f))
            {
                ImpactAgainstWall(); // bullet destroyed 

                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[4], 0, 1.0f))
            {
                ImpactAgainstWall(); // bullet destroyed 

                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[5], 0, 1.0f))
            {
                ImpactAgainstWall(); // bullet destroyed 

                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[6], 0, 1.0f))
            {
                ImpactAgainstWall(); // bullet destroyed 

                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[7], 0, 1.0f))
            {
                ImpactAgainstWall(); // bullet destroyed 

                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[8], 0, 1.0f))
            {
                ImpactAgainstWall(); // bullet destroyed 

                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!this._impact_mode && this.BulletCollision.CollideAgainstMove(enemy.Collision.Circles[0], 0, 1.0f))
            {
                // Damage here uses FirePower alone, and the bullet impacts whatever HitByPlayer
                // returns.
                enemy.HitByPlayer(this.FirePower);
                ImpactAgainstWall(); 
            }
        }

        /// <summary>
        /// Sets the circle's visibility; AddToManagersBottomUp hides it again on the next add.
        /// </summary>
        public override void ShowCollision(bool v)
        {
            this.Collision.Visible = v;

        }


        /// <summary>
        /// Manage the collision with object which has a polygon for collision
        /// </summary>
        /// <param name="collision">The collision polygon.</param>
        public sealed override bool ManageCollision(Polygon collision)
        {
            // Works like the ShapeCollection overload but reports the hit to the caller, returning
            // false in impact mode or when nothing overlaps.
            if (!_impact_mode)
            {
                if (Collision.CollideAgainstMove(collision, 0, 1.0f))
                {
                    ImpactAgainstWall(); // bullet destroyed 
                    IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NbShootsInWall++;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// manage collision with enemy
        /// </summary>
        /// <param name="enemy">target enemy</param>
        /// <param name="playerRef">shooter player</param>
        public sealed override void ManageCollision(Enemies.BaseEnemy enemy, Player playerRef)
        {
            // Returns at once in impact mode, for ghost enemies outside QuanticBoss mode and for
            // CrawlerDropEnemy. Shield cases come next: an untouchable volcano boss, an active
            // ShieldedEnemy shield and a shielded EMPShootEnemy only stop the bullet, with the
            // shield sound. TriangleEnemy is handled on its own and always returns after it; snake
            // and jungle boss bodies act as shields. Turrets and all other enemies take FirePower
            // times Player.DamageMultiplier.
            if (_impact_mode)
                return;
            if (enemy.IsGhost && GlobalDataClasses.GlobalDatas.GetCurrentGameMode() != GlobalDataClasses.GameMode.QuanticBoss)
                return;
            VolcanoBossEnemy volcanoBoss = enemy as VolcanoBossEnemy;
            // CollideAgainst only tests for overlap here and, unlike the CollideAgainstMove calls
            // elsewhere, does not separate the shapes.
            if (volcanoBoss != null && !volcanoBoss.AI.CanBeTouch &&
                this.Collision.CollideAgainst(volcanoBoss.Collision))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }
            CrawlerDropEnemy drop = enemy as CrawlerDropEnemy;
            if (drop != null)
                return;
            ShieldedEnemy shielded = enemy as ShieldedEnemy;
            if (shielded != null && shielded.IsShieldActive &&
                this.Collision.CollideAgainstMove(shielded.Shield, 0, 1.0f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }
            EMPShootEnemy shootEnemy = enemy as EMPShootEnemy;
            if (shootEnemy != null && shootEnemy.IsShielded &&
                this.Collision.CollideAgainstMove(enemy.Collision, 0, 1.0f) && enemy.IsActive)
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }
            // collision enemies
            TriangleEnemy tEnemy = enemy as TriangleEnemy;
            if (tEnemy != null)
            {
                // A shielded triangle is tested with its Collision shape and only stops the
                // bullet; an unshielded one is tested with its HitCollision shape and takes
                // damage.
                if (tEnemy.IsShielded)
                {
                    if (this.BulletCollision.CollideAgainstMove(tEnemy.Collision, 0, 1.0f)
                        && tEnemy.IsActive)
                    {
                        ImpactAgainstWall(); // bullet destroyed 

                        SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                        SP_Game.AudioManager.Play3DSound("ShieldImpact");
                    }

                }
                else
                {
                    if (this.BulletCollision.CollideAgainstMove(tEnemy.HitCollision, 0, 1.0f)
                        && tEnemy.IsActive)
                    {
                        // A true result ends the bullet at once through Destroy, with no impact
                        // animation. The company kill count then grows by the enemy's XP reward
                        // when PONDERATION_SYSTEM is on, or by one otherwise; an XP reward of 5,
                        // for example, adds 5 in the first case and 1 in the second.
                        if (enemy.HitByPlayer(this.FirePower * Player.DamageMultiplier))
                        {
                            this.Destroy();

                            if (BonusActions.GenericBonusAction.PONDERATION_SYSTEM)
                                BonusActions.BA_Company.NbDronesKills += tEnemy.Loot.XPReward;
                            else
                                BonusActions.BA_Company.NbDronesKills++;
                        }
                        else
                        {
                            ImpactAgainstWall(); // bullet destroyed 

                            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                            SP_Game.AudioManager.Play3DSound("Ennemy_Hit");
                        }
                        // Every hit that reaches the damage step, whatever HitByPlayer returns,
                        // adds one to the HeatLove rapid shot counter while that bonus is active.
                        if (BonusActions.BA_HeatLove.Active)
                            BonusActions.BA_HeatLove.RapidShootHits++;
                    }

                }
                return;
            }
            SnakeEnemy snake = enemy as SnakeEnemy;
            if (snake != null && snake.CollisionWithBody(this.Collision))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else
            {
                JungleBossEnemy jBoss = enemy as JungleBossEnemy;
                if (jBoss != null && jBoss.CollisionWithBody(this.Collision))
                {
                    ImpactAgainstWall();
                    SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                }
                else
                {
                    // Turrets follow the triangle pattern, where a true HitByPlayer result
                    // destroys the bullet outright. A turret that is not hit falls through to the
                    // general branch, which tests it again.
                    TurretEnemy turret = enemy as TurretEnemy;
                    if (turret != null && this.Collision.CollideAgainstMove(enemy.Collision, 0, 1.0f)
                             && enemy.IsActive)
                    {
                        if (enemy.HitByPlayer(this.FirePower * Player.DamageMultiplier))
                        {
                            this.Destroy();
                            if (BonusActions.GenericBonusAction.PONDERATION_SYSTEM)
                                BonusActions.BA_Company.NbDronesKills += enemy.Loot.XPReward;
                            else
                                BonusActions.BA_Company.NbDronesKills++;
                        }
                        else
                        {
                            ImpactAgainstWall(); // bullet destroyed 

                            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                            SP_Game.AudioManager.Play3DSound("Ennemy_Hit");
                        }
                        if (BonusActions.BA_HeatLove.Active)
                            BonusActions.BA_HeatLove.RapidShootHits++;
                    }
                    else if (this.Collision.CollideAgainstMove(enemy.Collision, 0, 1.0f)
                        && enemy.IsActive)
                    {
                        // When HitByPlayer returns false, the bullet impacts, with the boss sound
                        // in boss mode and the regular hit sound otherwise.
                        if (!enemy.HitByPlayer(this.FirePower * Player.DamageMultiplier))
                        {
                            ImpactAgainstWall(); // bullet destroyed 

                            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                            if (Screens.GameplayScreen.IsBossMode)
                                SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                            else
                                SP_Game.AudioManager.Play3DSound("Ennemy_Hit");
                        }
                        else
                        {
                            // With the triple bullet type and an enemy worth XP, this records
                            // whether the bullet was within the enemy's DodgeDistance of the
                            // player. A bullet 3 units from the player with a DodgeDistance of 4,
                            // for example, sets EnemyTripleKilled to true; a later kill can set it
                            // back to false.
                            if (enemy.Loot.XPReward > 0 && playerRef.BulletManager.CurrentBulletType == BulletManager.BulletType.Triple)
                            {
                                BonusActions.BA_Shotgun.EnemyTripleKilled = (Microsoft.Xna.Framework.Vector3.Distance(this.Position, playerRef.Position) <= enemy.DodgeDistance);
                            }
                            if (BonusActions.GenericBonusAction.PONDERATION_SYSTEM)
                                BonusActions.BA_Company.NbDronesKills += enemy.Loot.XPReward;
                            else
                                BonusActions.BA_Company.NbDronesKills++;

                            // The first kill in this branch leaves the bullet flying and clears
                            // _piercing, and every later kill impacts; triangle and turret kills
                            // never use this flag.
                            if (!this._piercing)
                                ImpactAgainstWall();
                            this._piercing = false;
                        }

                        if (BonusActions.BA_HeatLove.Active)
                            BonusActions.BA_HeatLove.RapidShootHits++;

                    }
                }
            }
        }
        /// <summary>
        /// Manage the collision with object which has a polygon for collision
        /// </summary>
        /// <param name="mirror">The mirror.</param>
        public sealed override void ManageCollision(IxnoVik.Entities.Decor.Mirror mirror)
        {
            // NonReflectCol is checked first, so a bullet touching both surfaces impacts instead
            // of bouncing. Each bounce counts _nb_bounces down: starting from 2, the first two
            // bounces play the rebound sound (leaving 1, then 0), and the third drops it to -1 and
            // impacts.
            if (!_impact_mode)
            {
                if (Collision.CollideAgainstMove(mirror.NonReflectCol, 0, 1.0f))
                {
                    ImpactAgainstWall(); // bullet destroyed 
                    IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NbShootsInWall = 
                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NbShootsInWall +1;
                }
                else 
                if (this.Collision.CollideAgainstBounce(mirror.Collision, 0, 1.0f, 1.0f))
                {
                    this._nb_bounces--;
                    if (this._nb_bounces < 0)
                    {
                        ImpactAgainstWall(); // bullet destroyed 
                        IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NbShootsInWall =
                            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NbShootsInWall + 1;
                    }
                    else
                    {
                        SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);    
                        SP_Game.AudioManager.Play3DSound("Room_Shot_rebound");                        
                    }


                }
            }
        }
        /// <summary>
        /// Manage the collision with object which has a polygon for collision
        /// </summary>
        /// <param name="wall">The wall.</param>
        public sealed override void ManageCollision(IxnoVik.Entities.Decor.Wall wall)
        {
            // Walls stop the bullet without changing any statistic, unlike the ShapeCollection,
            // Polygon and Mirror cases.
            if (!_impact_mode)
            {
                if (this.Collision.CollideAgainstMove(wall.Collision, 0, 1.0f))
                {
                    ImpactAgainstWall(); // bullet destroyed 
                }
            }
        }
        /// <summary>
        /// Manage the collision with object which has a polygon for collision in the destrucible case
        /// </summary>
        /// <param name="obstacle">The obstacle.</param>
        public sealed override bool ManageCollision(Decor.DestructibleObject obstacle)
        {
            // A hit on the obstacle itself returns true and takes the shot back out of
            // NbBulletsShot; a hit on its active shield impacts with the shield sound but returns
            // false.
            if (!_impact_mode)
            {
                if (Collision.CollideAgainstMove(obstacle.Collision, 0.0f, 1.0f))
                {
                    ImpactAgainstWall(); // bullet destroyed 
                    // enregistre la donnée dans l'objet global result
                    IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NbBulletsShot--;
                    return true;
                }
                else if (obstacle.ShieldActive && Collision.CollideAgainstMove(obstacle.Shield, 0.0f, 1.0f))
                {
                    ImpactAgainstWall();

                    SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                }
            }
            return false;
        }
        /// <summary>
        /// Shoots the specified player reference.
        /// </summary>
        /// <param name="playerRef">The player ref.</param>
        /// <param name="texture">The texture.</param>
        /// <param name="impact_texture">The impact_texture.</param>
        /// <param name="effect">The effect.</param>
        public sealed override void Shoot(Player playerRef, Texture2D texture, Texture2D impact_texture, Effect effect)
        {
            // Aims and spawns the bullet the same way as the three-argument Shoot, and also stores
            // the impact texture that ImpactAgainstWall animates.
            float moveX = -(float)Math.Cos(playerRef.TurretRotation);
            float moveY = -(float)Math.Sin(playerRef.TurretRotation);

            this.XVelocity = moveX * playerRef.CurrentShootingSpeed;
            this.YVelocity = moveY * playerRef.CurrentShootingSpeed;
            this.Position = playerRef.ShipModel.Position;

            //to spawn it in front of the player
            this.X += moveX;
            this.Y += moveY;
            this.Z = 1f;
            _shoot_texture = texture;
            _shoot_effect = effect;
            _impact_texture = impact_texture;
            AddSprite();

            SP_Game.AudioManager.PlaySound("PlayerShoot");

            // enregistre la donnée dans l'objet global result
            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NbBulletsShot++;
        }

        /// <summary>
        /// Replaces the flight sprite with an animated impact sprite, stops the bullet and sets
        /// impact mode, which every collision method checks before doing anything. Activity runs at
        /// once so the new sprite is placed; once the animation leaves that sprite invisible, a
        /// later Activity destroys the bullet.
        /// </summary>
        public void ImpactAgainstWall()
        {
            IxnoVik.GraphicEngine.RenderManager.Instance.RemoveSprite(this._shoot_sprite);

            _shoot_sprite = IxnoVik.GraphicEngine.RenderManager.Instance.AddAnimatedSprite(_impact_texture, 0.7f, true, 0, _shoot_effect, 7, false, 0.15f, false);
            this.XVelocity = 0f;
            this.YVelocity = 0f;
            _impact_mode = true;

            Activity();
        }

        /// <summary>
        /// Guards the unload registration in LoadStaticContent.
        /// </summary>
        private static object mLockObject = new object();
        /// <summary>
        /// True once UnloadStaticContent has been registered with a content manager;
        /// UnloadStaticContent clears it again.
        /// </summary>
        private static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Raised at the start of the first LoadStaticContent and cleared by UnloadStaticContent.
        /// </summary>
        private static bool IsStaticContentLoaded = false;
    }
}
