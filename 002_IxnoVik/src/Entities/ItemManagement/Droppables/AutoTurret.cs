/*
 * Places a turret that fades in, keeps a ring model under itself, turns toward the nearest active
 * non-ghost enemy reported to it, and fires bullets on a cooldown. Each frame the zone-effect
 * methods update RotationZ and _target_pos and raise _shoot. Activity then fires at most one
 * volley, checks the kill goal, and pushes _target_pos far away so the next frame's search starts
 * over. Collision shapes come from one static file; each instance clones its circles and
 * re-applies their file offsets when added to a layer. Destroy hands the instance back to the
 * pool, removes its shapes and ring, and plays a particle effect and sound.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Instructions;
using IxnoVik.Screens;
using IxnoVik.Entities;
using IxnoVik.Factories;
using IxnoVik.Performance;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Enemies;
using IxnoVik.GraphicEngine;
using IxnoVik.Entities.BonusActions;
using NorroLor;
using IxnoVik.Entities.Decor;

namespace IxnoVik.Entities.ItemManagement.Droppables
{
    /// <summary>
    /// Index and Used let AutoTurretFactory reuse instances. PostInitialize and CustomInitialize
    /// restore per-turret state each time an instance is reused.
    /// </summary>
    public class AutoTurret : GenericZone, FlatRedBall.Graphics.IDestroyable, IPoolable
    {
        #region Fields

        /// <summary>
        /// Compared in CustomActivity against BA_OneTurretKills.NbTurretKillsNeeded and set back to
        /// 0 whenever it reaches that value, so it only counts toward the current goal.
        /// </summary>
        public int NbEnemiesKilled
        {
            set
            {
                _nb_enemies_killed = value;
            }
            get
            {
                return _nb_enemies_killed;
            }
        }
        /// <summary>
        /// Shared by every turret. CustomInitialize reads it only when the models are created, but
        /// Shoot reads it on every shot, so toggling it changes firing at once while the model
        /// changes only after the next initialization.
        /// </summary>
        public static bool UPGRADE_ON = false;
        /// <summary>
        /// Passed to each bullet's Shoot call. PostInitialize resets this and ShootingTime to the
        /// same defaults on reuse.
        /// </summary>
        public float ShootingSpeed = 40.0f;
        public float ShootingTime = 0.3f;
        public float TurnSpeed = 10.0f;
        /// <summary>
        /// Alpha grows by SecondDifference times this value and stops once it reaches 0.9. At 60
        /// fps that is about 0.0167 per frame, so roughly 54 frames.
        /// </summary>
        private const float _fade_speed = 1.0f; //Number of seconds the turret takes to appear
        /// <summary>
        /// Ring model created in CustomInitialize, moved to the turret each frame, and removed in
        /// CustomDestroy.
        /// </summary>
        protected SPG_ModelDrawableBatch _zone;
        /// <summary>
        /// Static, so one value changes the LifeTime drift of every turret; see CustomActivity for
        /// the arithmetic.
        /// </summary>
        public static float LifeTimeModifier = 1.0f;



        /// <summary>
        /// Cooldown in seconds, where 0 means ready. Shoot fires only when the value is exactly 0.
        /// </summary>
        private float _shootingTimer;
        private float _current_alpha;
        /// <summary>
        /// Rest transform of the "Canon" bone. Each frame's rotation is applied on top of this
        /// fixed matrix rather than the previous frame's result, so rotations never accumulate.
        /// </summary>
        private Matrix _original_transform;
        private int _nb_enemies_killed;
        /// <summary>
        /// Position of the nearest candidate found so far this frame. It starts each frame at the
        /// far point set at the end of CustomActivity.
        /// </summary>
        private Vector3 _target_pos;
        /// <summary>
        /// Raised by the zone-effect methods and consumed once per Activity, so several reported
        /// enemies still give one Shoot call per frame.
        /// </summary>
        private bool _shoot;
        #endregion

        #region Methods

        /// <summary>
        /// Called from AddToManagers after the base add, so every time a pooled turret is added it
        /// gets fresh models and zeroed counters.
        /// </summary>
        private void CustomInitialize()
        {
            _shootingTimer = 0.0f;
            if (UPGRADE_ON)
                _drawable_batch = RenderManager.Instance.AddModel("Models/Weapons/Turret_Hero_Double", RenderManager.MaterialType.Default, new Vector3(0, 0, 0), new Vector3(0), new Vector3(1));
            else
                _drawable_batch = RenderManager.Instance.AddModel("Models/Weapons/Object_Turret", RenderManager.MaterialType.Default, new Vector3(0, 0, 0), new Vector3(0), new Vector3(1));
            // The turret model starts fully transparent; CustomActivity fades it in. The ring
            // below starts at full alpha and is visible immediately.
            _drawable_batch.SetAlpha(0, Microsoft.Xna.Framework.Graphics.BlendState.Additive, RenderManager.ModelAlphaSortValue.AutoTurret);

            _zone = RenderManager.Instance.AddModel("Models/Weapons/Turret_Hero_Zone",
            RenderManager.MaterialType.Default, new Vector3(0, 0, 0), new Vector3(0), new Vector3(1));
            _zone.SetAlpha(1f, Microsoft.Xna.Framework.Graphics.BlendState.Additive, RenderManager.ModelAlphaSortValue.AutoTurret_Zone);

            _current_alpha = 0;
            // Both turret models are expected to contain a bone named "Canon".
            _original_transform = _drawable_batch.CurrentSPGModel.CurrentModel.Bones["Canon"].Transform;

            _shoot = false;
            _target_pos = Vector3.Zero;
            _nb_enemies_killed = 0;
        }

        private void CustomActivity()
        {
            #region Apparition
            if (_current_alpha < 0.9f)
            {
                _current_alpha += TimeManager.SecondDifference * _fade_speed;
                if (_drawable_batch != null)
                    _drawable_batch.CurrentSPGModel.SetAlpha(_current_alpha);
            }
            #endregion

            #region Ring

            if (_zone != null)
            {
                _zone.Position = this.Position;
                // The ring's depth is pinned to .35 regardless of the turret's own Z.
                _zone.Z = .35f;
            }
            #endregion
            // Counts the cooldown down and clamps at 0 so Shoot's exact-zero test can pass. For
            // example, 0.01 s left minus a 0.0167 s frame gives -0.0067, which is clamped to 0.
            if (_shootingTimer > 0)
            {
                _shootingTimer -= TimeManager.SecondDifference;
                if (_shootingTimer < 0) _shootingTimer = 0;
            }
            if (_drawable_batch != null)
            {
                _drawable_batch.Position = Position;
                // Maps the entity's Z rotation onto a rotation about the model's Y axis, offset by
                // a quarter turn. For example, RotationZ = pi/2 gives an angle of 0, leaving the
                // bone at its rest transform.
                _drawable_batch.CurrentSPGModel.ModelTransforms[2] = Matrix.CreateRotationY(-this.RotationZ + MathHelper.Pi / 2) * _original_transform;

            }

            // Adds (m-1)/m seconds of LifeTime per second of play, where m is LifeTimeModifier.
            // With m = 2 that is +0.5 per second, with m = 1 nothing changes, and with m = 0.5 it
            // is -1 per second. m = 0 is skipped to avoid dividing by zero.
            if (LifeTimeModifier != 0)
                LifeTime += TimeManager.SecondDifference * (LifeTimeModifier - 1) / LifeTimeModifier;
            if (_shoot)
            {
                Shoot();
                _shoot = false;
            }
            // Sets the static BA_OneTurretKills.Done flag and starts counting toward the goal
            // again.
            if (_nb_enemies_killed >= BA_OneTurretKills.NbTurretKillsNeeded)
            {
                BA_OneTurretKills.Done = true;
                _nb_enemies_killed = 0;
            }
            // Moves the target point far away so later zone-effect calls pick the nearest enemy
            // afresh. An enemy farther from the turret than this point never becomes the target,
            // though it still raises _shoot.
            _target_pos = new Vector3(1000, 1000, 1000);
        }

        /// <summary>
        /// Removes only the ring model here. The teleport particles and the 3D sound play at the
        /// turret's X,Y, mapped onto the audio X,Z plane.
        /// </summary>
        private void CustomDestroy()
        {
            if (_zone != null)
            {
                RenderManager.Instance.RemoveModel(_zone);
                _zone = null;
            }
            SPG_ParticleHandler part = RenderManager.Instance.AddParticlesSystem("Fred_Teleport", Position);
            part.Play();

            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y); ;

            SP_Game.AudioManager.Play3DSound("Weapon_Turret_Off_01");
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }

        #endregion

        #region Apply Effect

        /// <summary>
        /// Only enemyReference is used. Squared distances keep the same ordering as real distances
        /// without a square root. The turret turns only when this enemy is nearer than the current
        /// target, but _shoot is raised for any active non-ghost enemy.
        /// </summary>
        public override void ApplyZoneEffect(BaseEnemy enemyReference, Player playerReference, DestructibleObject destr_object)
        {
            if (enemyReference != null && enemyReference.IsActive && !enemyReference.IsGhost)
            {
                float distancePrec = Vector3.DistanceSquared(this._target_pos, this.Position);
                float distanceCurrent = Vector3.DistanceSquared(enemyReference.Position, this.Position);
                if (distanceCurrent < distancePrec)
                {
                    this.RotationZ = SPG_MathUtils.TurnToFace(this.Position, enemyReference.Position, this.RotationZ, 1000);
                    this._target_pos = enemyReference.Position;
                }
                _shoot = true;
            }
        }

        /// <summary>
        /// Like ApplyZoneEffect, but it measures each collision shape of the enemy, using only the
        /// first non-empty shape list in the order polygons, circles, rectangles. distancePrec is
        /// recomputed on every pass because _target_pos may change inside the loop. An enemy with
        /// no shapes never raises _shoot.
        /// </summary>
        public void ApplySpecialZoneEffect(BaseEnemy enemyReference)
        {
            if (enemyReference != null && enemyReference.IsActive && !enemyReference.IsGhost)
            {
                if (enemyReference.Collision.Polygons.Count > 0)
                {
                    for (int i = 0; i < enemyReference.Collision.Polygons.Count; i++)
                    {

                        float distancePrec = Vector3.DistanceSquared(this._target_pos, this.Position);
                        float distanceCurrent = Vector3.DistanceSquared(enemyReference.Collision.Polygons[i].Position, this.Position);
                        if (distanceCurrent < distancePrec)
                        {
                            this.RotationZ = SPG_MathUtils.TurnToFace(this.Position, enemyReference.Collision.Polygons[i].Position, this.RotationZ, 1000);
                            this._target_pos = enemyReference.Collision.Polygons[i].Position;
                        }
                    }
                    _shoot = true;
                }
                else if (enemyReference.Collision.Circles.Count > 0)
                {
                    for (int i = 0; i < enemyReference.Collision.Circles.Count; i++)
                    {
                        float distancePrec = Vector3.DistanceSquared(this._target_pos, this.Position);
                        float distanceCurrent = Vector3.DistanceSquared(enemyReference.Collision.Circles[i].Position, this.Position);
                        if (distanceCurrent < distancePrec)
                        {
                            this.RotationZ = SPG_MathUtils.TurnToFace(this.Position, enemyReference.Collision.Circles[i].Position, this.RotationZ, 1000);
                            this._target_pos = enemyReference.Collision.Circles[i].Position;
                        }
                    }
                    _shoot = true;
                }
                else if (enemyReference.Collision.AxisAlignedRectangles.Count > 0)
                {
                    for (int i = 0; i < enemyReference.Collision.AxisAlignedRectangles.Count; i++)
                    {
                        float distancePrec = Vector3.DistanceSquared(this._target_pos, this.Position);
                        float distanceCurrent = Vector3.DistanceSquared(enemyReference.Collision.AxisAlignedRectangles[i].Position, this.Position);
                        if (distanceCurrent < distancePrec)
                        {
                            this.RotationZ = SPG_MathUtils.TurnToFace(this.Position, enemyReference.Collision.AxisAlignedRectangles[i].Position, this.RotationZ, 1000);
                            this._target_pos = enemyReference.Collision.AxisAlignedRectangles[i].Position;
                        }
                    }
                    _shoot = true;
                }
            }
        }

        /// <summary>
        /// Fires only when the cooldown is exactly 0, then restarts the cooldown. If the cooldown
        /// is still running, the call does nothing.
        /// </summary>
        public void Shoot()
        {
            if (_shootingTimer == 0)
            {
                // The cast throws InvalidCastException if the current screen is not a
                // GameplayScreen.
                BulletManager bullet_manager = ((GameplayScreen)ScreenManager.CurrentScreen).PlayerInstance.BulletManager;

                BaseBullet bullet = BaseBulletFactory.CreateNew();
                // Links the bullet back to this turret.
                bullet.Turret = this;

                if (UPGRADE_ON)
                {
                    // The upgraded volley fires two bullets offset 0.15 units to either side of
                    // the aim direction, and both travel along RotationZ. For example, RotationZ =
                    // 0 gives spawn offsets (0, 0.15, 0) and (0, -0.15, 0).
                    bullet.Shoot(Position + 0.15f * new Vector3((float)Math.Cos(this.RotationZ + MathHelper.Pi / 2), (float)Math.Sin(this.RotationZ + MathHelper.Pi / 2), 0), this.RotationZ, ShootingSpeed,
                        bullet_manager.BaseBulletTexture, bullet_manager.BaseBulletImpactTexture, bullet_manager.BaseBulletEffect);

                    bullet = BaseBulletFactory.CreateNew();
                    bullet.Turret = this;
                    bullet.Shoot(Position + 0.15f * new Vector3((float)Math.Cos(this.RotationZ - MathHelper.Pi / 2), (float)Math.Sin(this.RotationZ - MathHelper.Pi / 2), 0), this.RotationZ, ShootingSpeed,
                        bullet_manager.BaseBulletTexture, bullet_manager.BaseBulletImpactTexture, bullet_manager.BaseBulletEffect);

                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y); ;
                    SP_Game.AudioManager.Play3DSound("Weapon_Turret_Upgraded_Shoot_01");
                    // The upgraded cooldown is 0.3 * 0.75 = 0.225 s with the default ShootingTime.
                    _shootingTimer = ShootingTime * 0.75f;
                }
                else
                {
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y); ;
                    SP_Game.AudioManager.Play3DSound("PlayerShoot");
                    // The normal shot is a single bullet from the turret's centre, followed by the
                    // full ShootingTime cooldown.
                    bullet.Shoot(Position, this.RotationZ, ShootingSpeed,
                        bullet_manager.BaseBulletTexture, bullet_manager.BaseBulletImpactTexture, bullet_manager.BaseBulletEffect);
                    _shootingTimer = ShootingTime;
                }
            }
        }
        #endregion
        #region Associated: EffectArea, Collision
        /// <summary>
        /// Loaded once per content manager and shared. Each instance clones its own circles from it
        /// in InitializeEntity.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        #region Effect Reset Variables
        // This stores the initial value of objects that are attached
        // to EffectArea so that they may be properly moved to Layers.
        private static float EffectAreaXReset;
        private static float EffectAreaYReset;
        private static float EffectAreaZReset;
        private static float EffectAreaXVelocityReset;
        private static float EffectAreaYVelocityReset;
        private static float EffectAreaZVelocityReset;
        private static float EffectAreaRotationXReset;
        private static float EffectAreaRotationYReset;
        private static float EffectAreaRotationZReset;
        private static float EffectAreaRotationXVelocityReset;
        private static float EffectAreaRotationYVelocityReset;
        private static float EffectAreaRotationZVelocityReset;
        #endregion
        #region Collision Reset Variables
        // This stores the initial value of objects that are attached
        // to Collision so that they may be properly moved to Layers.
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
        #endregion
        #endregion

        // IPoolable Implementation
        public int Index { get; set; }
        /// <summary>
        /// Set through the pool. Destroy returns the instance to AutoTurretFactory only while this
        /// is true.
        /// </summary>
        public bool Used { get; set; }
        /// <summary>
        /// Reads and writes GenericZone's static value, so setting it here changes it for every
        /// zone type.
        /// </summary>
        public static string ContentManagerName
        {
            get
            {
                return GenericZone.ContentManagerName;
            }
            set
            {
                GenericZone.ContentManagerName = value;
            }
        }
        /// <summary>
        /// Defaults to adding the turret to the managers.
        /// </summary>
        public AutoTurret(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }
        public AutoTurret(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        /// <summary>
        /// Loads the shared shapes if needed, clones the circles named "EffectArea" and
        /// "TurretCollision", and records their file-relative values in the static reset fields.
        /// Every instance overwrites those fields with the same file values.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            mEffectArea = CollisionFile.Circles.FindByName("EffectArea").Clone();
            mCollision = CollisionFile.Circles.FindByName("TurretCollision").Clone();
            #region Effect Reset Variables

            EffectAreaXReset = this.EffectArea.X;
            EffectAreaYReset = this.EffectArea.Y;
            EffectAreaZReset = this.EffectArea.Z;

            EffectAreaXVelocityReset = this.EffectArea.XVelocity;
            EffectAreaYVelocityReset = this.EffectArea.YVelocity;
            EffectAreaZVelocityReset = this.EffectArea.ZVelocity;

            EffectAreaRotationXReset = this.EffectArea.RotationX;
            EffectAreaRotationYReset = this.EffectArea.RotationY;
            EffectAreaRotationZReset = this.EffectArea.RotationZ;

            EffectAreaRotationXVelocityReset = this.EffectArea.RotationXVelocity;
            EffectAreaRotationYVelocityReset = this.EffectArea.RotationYVelocity;
            EffectAreaRotationZVelocityReset = this.EffectArea.RotationZVelocity;
            #endregion

            #region Collision Reset Variables

            CollisionXReset = this.Collision.X;
            CollisionYReset = this.Collision.Y;
            CollisionZReset = this.Collision.Z;

            CollisionXVelocityReset = this.Collision.XVelocity;
            CollisionYVelocityReset = this.Collision.YVelocity;
            CollisionZVelocityReset = this.Collision.ZVelocity;

            CollisionRotationXReset = this.Collision.RotationX;
            CollisionRotationYReset = this.Collision.RotationY;
            CollisionRotationZReset = this.Collision.RotationZ;

            CollisionRotationXVelocityReset = this.Collision.RotationXVelocity;
            CollisionRotationYVelocityReset = this.Collision.RotationYVelocity;
            CollisionRotationZVelocityReset = this.Collision.RotationZVelocity;
            #endregion


            base.InitializeEntity(addToManagers);
        }
        /// <summary>
        /// The base add comes before CustomInitialize, which creates the turret and ring models.
        /// </summary>
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        /// <summary>
        /// Base behaviour runs first, then the turret's fade, aim and fire logic.
        /// </summary>
        public override void Activity()
        {
            base.Activity();
            CustomActivity();
        }
        /// <summary>
        /// Base teardown runs first. The instance then returns to the pool if Used, its two shapes
        /// are removed from ShapeManager, and CustomDestroy cleans up the ring and plays the
        /// departure effect.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            if (Used)
            {
                AutoTurretFactory.MakeUnused(this, false);
            }
            if (this.EffectArea != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(EffectArea);
            }
            if (this.Collision != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(Collision);
            }
            CustomDestroy();
        }
        /// <summary>
        /// Restores defaults for a fresh or reused turret, including a LifeTime of 15, and hides
        /// both shapes.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            this.X = 0f;
            this.Y = 0f;
            this.ShootingSpeed = 40.0f;
            this.ShootingTime = 0.3f;
            this.TurnSpeed = 10.0f;
            this.LifeTime = 15f;
            this.EffectArea.Visible = false;
            this.Collision.Visible = false;
        }
        /// <summary>
        /// Zeroes the turret's position and rotation before attaching the shapes. With the parent
        /// at the origin and unrotated, AttachTo(this, true) turns each shape's restored file
        /// position into an identical relative offset. The turret's saved transform is restored
        /// afterwards.
        /// </summary>
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            #region Store the_current_position, the_current_rotation of this so that we can reset it after attaching.

            float old_rot_x = RotationX;
            float old_rot_y = RotationY;
            float old_rot_z = RotationZ;

            float old_pos_x = X;
            float old_pos_y = Y;
            float old_pos_z = Z;

            this.X = 0; 
            this.Y = 0; 
            this.Z = 0;

            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            #endregion
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mEffectArea, layerToAddTo);
            this.EffectArea.Visible = false;
            #region Re-set EffectArea


            this.EffectArea.X = EffectAreaXReset;
            this.EffectArea.Y = EffectAreaYReset;
            this.EffectArea.Z = EffectAreaZReset;

            this.EffectArea.XVelocity = EffectAreaXVelocityReset;
            this.EffectArea.YVelocity = EffectAreaYVelocityReset;
            this.EffectArea.ZVelocity = EffectAreaZVelocityReset;

            this.EffectArea.RotationX = EffectAreaRotationXReset;
            this.EffectArea.RotationY = EffectAreaRotationYReset;
            this.EffectArea.RotationZ = EffectAreaRotationZReset;

            this.EffectArea.RotationXVelocity = EffectAreaRotationXVelocityReset;
            this.EffectArea.RotationYVelocity = EffectAreaRotationYVelocityReset;
            this.EffectArea.RotationZVelocity = EffectAreaRotationZVelocityReset;
            #endregion

            // Attaches only when the shape has no parent, so repeated adds do not re-attach it.
            if (this.mEffectArea.Parent == null)
            {
                this.mEffectArea.AttachTo(this, true);
            }
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mCollision, layerToAddTo);
            this.Collision.Visible = false;
            #region Re-set Collision


            this.Collision.X = CollisionXReset;
            this.Collision.Y = CollisionYReset;
            this.Collision.Z = CollisionZReset;

            this.Collision.XVelocity = CollisionXVelocityReset;
            this.Collision.YVelocity = CollisionYVelocityReset;
            this.Collision.ZVelocity = CollisionZVelocityReset;

            this.Collision.RotationX = CollisionRotationXReset;
            this.Collision.RotationY = CollisionRotationYReset;
            this.Collision.RotationZ = CollisionRotationZReset;

            this.Collision.RotationXVelocity = CollisionRotationXVelocityReset;
            this.Collision.RotationYVelocity = CollisionRotationYVelocityReset;
            this.Collision.RotationZVelocity = CollisionRotationZVelocityReset;
            #endregion

            if (this.mCollision.Parent == null)
            {
                this.mCollision.AttachTo(this, true);
            }
            #region Reset the_current_position, the_current_rotation of this to it's original value.

            this.X = old_pos_x;
            this.Y = old_pos_y;
            this.Z = old_pos_z;

            this.RotationX = old_rot_x;
            this.RotationY = old_rot_y;
            this.RotationZ = old_rot_z;
            #endregion
        }
        /// <summary>
        /// Updates attached children once, so their positions are current before the sprite manager
        /// stops updating this entity each frame.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }
        /// <summary>
        /// Loads the shape file only while the loaded flag is clear; the flag is set before loading
        /// begins. Unless the manager is the global one, it registers UnloadStaticContent with the
        /// named content manager so unloading clears the flags.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                object lockObject = mLockObject;
                lock (lockObject)
                {
                    // The lock and the mHasRegisteredUnload flag keep the unload method registered
                    // once per load cycle.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("AutoTurretStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                
                var fileExists = false;
                // fileExists is true when the file was not yet loaded in this content manager
                // before the Load call below.
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/autoturret/collisionfile.shcx", ContentManagerName))
				{
					fileExists = true;
				}
				CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/autoturret/collisionfile.shcx", ContentManagerName);
                if (fileExists && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lockObject = mLockObject;
                    lock (lockObject)
                    {
                        // Reached only if the first registration block did not already set the
                        // flag.
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("AutoTurretStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Clearing both flags makes the next LoadStaticContent reload the file and register the
        /// unload method again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }
        //Generated Code
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        /// <summary>
        /// Matches the name with its exact case despite the variable name. Only "CollisionFile" is
        /// recognised; any other name returns null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            string memberNameLower = memberName;
            switch(memberNameLower)
            {
                    case  "CollisionFile":
                        return CollisionFile;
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
    }
}
