/*
 * Runs a pooled rolling barrel enemy. It is thrown in a straight line, tumbles its model as it
 * travels and bursts after a random fuse, leaving an enemy EMP zone where it stops.
 * InitializeEntity loads the shared collision shapes and builds a loot child. AddToManagers then
 * calls CustomInitialize, which picks the fuse and zeroes the stored throw velocity, so Prepare
 * has to come after it. Each frame CustomActivity reapplies that stored velocity, runs the slow
 * and fuse timers and calls Explode when the fuse runs out. Explode spawns the zone and calls
 * Destroy, which returns a pooled barrel to its factory.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Loots;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.Enemies
{
    /// <summary>
    /// Rolling barrel that leaves an enemy EMP zone where it bursts, like the slow barrel leaves a
    /// slow area.
    /// </summary>
    public class EMPBarrel : BaseEnemy, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        #region Fields
        /// <summary>
        /// Collision shapes loaded once per load cycle and held by the type. Each barrel works on
        /// its own Clone of them, taken in InitializeEntity.
        /// </summary>
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Start transform of the loot child, read in InitializeEntity and written back in
        /// AddToManagersBottomUp. These fields are static, so every newly built barrel overwrites
        /// them with the values of its own fresh loot.
        /// </summary>
        static float LootXReset;
        static float LootYReset;
        static float LootZReset;
        static float LootXVelocityReset;
        static float LootYVelocityReset;
        static float LootZVelocityReset;
        static float LootRotationXReset;
        static float LootRotationYReset;
        static float LootRotationZReset;
        static float LootRotationXVelocityReset;
        static float LootRotationYVelocityReset;
        static float LootRotationZVelocityReset;
        /// <summary>
        /// Guards the unload registration in LoadStaticContent. Together with mHasRegisteredUnload
        /// it keeps UnloadStaticContent from being added more than once per load cycle.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Set as soon as loading starts and cleared by UnloadStaticContent. Only the first
        /// LoadStaticContent call after an unload reads any files.
        /// </summary>
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Fuse bounds in seconds: CustomInitialize picks each barrel's fuse in the range 0.75 to
        /// 3. MIN_DURATION also scales the roll rate in Prepare.
        /// </summary>
        private const float MIN_DURATION = 0.75f;
        private const float MAX_DURATION = 3f;
        private const float BLINK_FREQUENCY = 4f;
        private const float SLOW_DURATION = 2f;
        /// <summary>
        /// Fraction of the thrown velocity kept while slowed. A throw of (5, 0, 0) moves at (1, 0,
        /// 0) for SLOW_DURATION seconds.
        /// </summary>
        private const float SLOW_POWER = 0.2f;
        /// <summary>
        /// Seconds since CustomInitialize, compared with _duration to start blinking and then to
        /// burst.
        /// </summary>
        private float _timer;
        private float _duration;
        private float _rotation_speed;
        /// <summary>
        /// Latches once the fuse fires, so the burst runs only once and the model stops rolling.
        /// </summary>
        private bool _self_explode;
        /// <summary>
        /// Throw velocity set by Prepare. CustomActivity copies it, or its slowed fraction, into
        /// Velocity every frame, so any other write to Velocity lasts at most one frame.
        /// </summary>
        private Vector3 _initial_velocity;
        private float _orientation;
        private float _slow_timer;
        private bool _is_slow;
        #endregion

        #region Properties
        /// <summary>
        /// Reads and writes BaseEnemy's static name, so setting it here also changes the name every
        /// class that forwards the same way sees.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        /// <summary>
        /// Pool bookkeeping. Destroy hands the barrel back to EMPBarrelFactory only while Used is
        /// true.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }
        #endregion

        #region Initialize
        public EMPBarrel(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public EMPBarrel(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Must run before the Clone below, because CollisionFile stays null until static
            // content is loaded.
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();
            mLoot = new IxnoVik.Entities.Loots.NoLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            // Records the loot's fresh transform so AddToManagersBottomUp can restore it as an
            // offset from the barrel.
            LootXReset = Loot.X;
            LootYReset = Loot.Y;
            LootZReset = Loot.Z;
            LootXVelocityReset = Loot.XVelocity;
            LootYVelocityReset = Loot.YVelocity;
            LootZVelocityReset = Loot.ZVelocity;
            LootRotationXReset = Loot.RotationX;
            LootRotationYReset = Loot.RotationY;
            LootRotationZReset = Loot.RotationZ;
            LootRotationXVelocityReset = Loot.RotationXVelocity;
            LootRotationYVelocityReset = Loot.RotationYVelocity;
            LootRotationZVelocityReset = Loot.RotationZVelocity;
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Runs after base.AddToManagers on every add, so a reused pooled barrel gets a new
            // random fuse and a zero throw velocity each time.
            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();
            // The loot child is ticked here by hand, after the base logic and before the barrel's
            // own.
            Loot.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            // base.Destroy runs first, followed in order by the pool return, the loot, the
            // collision shapes and CustomDestroy.
            base.Destroy();
            // Only pooled instances go back to the factory. A barrel built directly has Used false
            // and is only torn down.
            if (Used)
            {
                IxnoVik.Factories.EMPBarrelFactory.MakeUnused(this, false);
            }
            if (Loot != null)
            {
                Loot.Destroy();
            }
            if (Collision != null)
            {
                Collision.RemoveFromManagers(false);
            }
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0;
            Y = 0;
            model_name = "EMP_Barrel";
            // HitByPlayer counts down FloatLife, set below to 15, so three hits of 5 kill.
            Life = 15;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 1f;
            DodgeDistance = 2f;
            // Killing a barrel scores nothing: KilledByPlayer passes this 0 to
            // ScoreManager.KillEnemy.
            ScorePoints = 0;
            FloatLife = 15f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = true;
            ArcadeWeight = 2;
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Children attach while the parent is at the origin, so their reset values become
            // their relative offsets; the parent's transform is put back afterwards.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            mLoot.AddToManagers(layerToAddTo);
            Loot.X = LootXReset;
            Loot.Y = LootYReset;
            Loot.Z = LootZReset;
            Loot.XVelocity = LootXVelocityReset;
            Loot.YVelocity = LootYVelocityReset;
            Loot.ZVelocity = LootZVelocityReset;
            Loot.RotationX = LootRotationXReset;
            Loot.RotationY = LootRotationYReset;
            Loot.RotationZ = LootRotationZReset;
            Loot.RotationXVelocity = LootRotationXVelocityReset;
            Loot.RotationYVelocity = LootRotationYVelocityReset;
            Loot.RotationZVelocity = LootRotationZVelocityReset;
            // Attaches only while the loot has no parent, so a reused barrel whose loot is still
            // attached is not attached a second time.
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            mCollision.AddToManagers(layerToAddTo);
            // From here on, the shapes cloned from CollisionFile follow the barrel.
            mCollision.AttachAllDetachedTo(this, true);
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
            // The barrel's and its children's positions are brought up to date before automatic
            // updating stops.
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            // The name is updated on every call, even when the content is already loaded and
            // nothing else runs.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                // Registers UnloadStaticContent with this content manager at most once per load
                // cycle. The global content manager never gets the callback.
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EMPBarrelStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Records whether the shapes were already held by this content manager before the
                // load. When they were not, the registration below is tried again, and its flag
                // check stops a second add.
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/empbarrel/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/empbarrel/collisionfile.shcx", ContentManagerName);
                // NoLoot's static content is loaded under the same name, since every barrel builds
                // one in InitializeEntity.
                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EMPBarrelStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static new void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent reload the shapes and register
            // the callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                // Passes true unless the current content manager is named "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        /// <summary>
        /// Matches the exact member name. Any other name, including one in a different case,
        /// returns null.
        /// </summary>
        public static new object GetStaticMember(string memberName)
        {
            switch (memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }
        #endregion

        #region Methods
        private void CustomInitialize()
        {
            _timer = 0;
            _self_explode = false;
            // Worked example: NextDouble returning 0.5 gives a fuse of 0.75 + 2.25 × 0.5 = 1.875
            // seconds.
            _duration = MathHelper.Lerp(MIN_DURATION, MAX_DURATION, (float)FlatRedBallServices.Random.NextDouble());
            _drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(false);
            _drawable_batch.CurrentSPGModel.YawPitchRollUpdate = false;
            this.Collision.Visible = false;
            _orientation = 0;
            _slow_timer = 0;
            _is_slow = false;
            // Zeroed here, so Prepare must be called after the barrel is added to managers;
            // otherwise CustomActivity holds it still.
            _initial_velocity = Vector3.Zero;
        }

        private void CustomActivity()
        {
            if (this.IsActive && _drawable_batch != null)
            {
                // The slow ends SLOW_DURATION seconds after the latest ActivateSlow. That call
                // resets _slow_timer, so a second slow during the first restarts the full 2
                // seconds.
                if (_is_slow)
                {
                    _slow_timer += TimeManager.SecondDifference;
                    if (_slow_timer >= SLOW_DURATION)
                    {
                        _is_slow = false;
                        Model.CurrentSPGModel.EnableSlow(false);
                    }
                }
                // Velocity is rebuilt from the thrown value every frame instead of being scaled in
                // place, so when the slow ends the exact throw speed returns.
                Velocity = _is_slow ? _initial_velocity * SLOW_POWER : _initial_velocity;

                _timer += TimeManager.SecondDifference;
                // With a 1.875 s fuse, this fires on the first frame _timer passes 1.875. _timer
                // is then reset and _self_explode latched, so the branch never runs again.
                if (_timer > _duration && !_self_explode)
                {
                    _timer = 0;
                    _self_explode = true;
                    // Explode runs first, spawning the zone and calling Destroy, and Killed(true)
                    // is called after it.
                    this.Explode(true);
                    this.Killed(true);
                }
                else if (_timer > _duration - 1 && _drawable_batch != null)
                {
                    // Warning phase covering the last second of the fuse. When the fuse is under 1
                    // s, _duration - 1 is negative, so a 0.75 s barrel blinks from its first
                    // frame.
                    _drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(true);
                    _drawable_batch.CurrentSPGModel.Blink(BLINK_FREQUENCY, 0.25f);
                }
                // The model tumbles about its X axis at the rate set in Prepare and stops once the
                // fuse has fired.
                if (Model != null && !_self_explode) Model.Rotation_X -= TimeManager.SecondDifference * _rotation_speed;
            }
        }

        private void CustomDestroy()
        {
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public override void KilledByPlayer()
        {
            base.KilledByPlayer();
            // base.KilledByPlayer still runs when no game manager is set; only the score call is
            // skipped.
            if (_gm == null)
            {
                return;
            }
            if (_drawable_batch != null)
            {
                // Whether the model currently shows the EMP look is passed along with the score.
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            }
            else
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
            }
        }

        public Vector3 InitialVelocity
        {
            get { return _initial_velocity; }
            set { _initial_velocity = value; }
        }

        /// <summary>
        /// Throws the barrel toward target_position at the given speed; the faster it goes, the faster
        /// its model rolls.
        /// </summary>
        public void Prepare(Vector3 target_position, float velocity)
        {
            // The angle returned by TurnToFace, given the current _orientation and 10, becomes the
            // heading, and RotationZ is set to it below.
            _orientation = NorroLor.SPG_MathUtils.TurnToFace(this.Position, target_position, _orientation, 10);
            // Unit vector for the heading. Orientation 0 gives (1, 0), so a velocity of 4 throws
            // the barrel at (4, 0).
            Vector2 direction = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            this.Velocity.X = direction.X * velocity;
            this.Velocity.Y = direction.Y * velocity;
            RotationZ = _orientation;
            // The roll rate grows with speed: a speed of 4 gives 4 × 0.75 = 3 per second on the
            // model's X rotation.
            _rotation_speed = Velocity.Length() * MIN_DURATION;
            // Z velocity keeps whatever value it had, and the whole vector, Z included, becomes
            // what CustomActivity reapplies.
            _initial_velocity = Velocity;
        }

        public override bool HitByPlayerCollision(float life_lost)
        {
            // Any player collision kills the barrel outright. life_lost is ignored and the method
            // always reports a kill.
            this.FloatLife = 0;
            this.KilledByPlayer();
            return true;
        }

        public override bool HitByPlayer(float life_lost)
        {
            // Hits add up: starting from 15, three hits of 5 leave 10, 5 and 0, and the third hit
            // returns true.
            this.FloatLife -= life_lost;
            if (_drawable_batch != null) _drawable_batch.CurrentSPGModel.Hit();
            if (this.FloatLife <= 0)
            {
                this.KilledByPlayer();
                return true;
            }
            return false;
        }

        public override void ActivateSlow()
        {
            _is_slow = true;
            // Resetting the timer gives a repeated slow a fresh, full SLOW_DURATION.
            _slow_timer = 0f;
            this.Model.CurrentSPGModel.EnableSlow(true);
        }

        public override void Explode(bool play_sound)
        {
            // Stops the barrel and clears its heading before it is torn down.
            XVelocity = 0;
            YVelocity = 0;
            RotationZ = 0;

            // The sound is placed by mapping the game plane into audio space, with Y as the depth
            // axis.
            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
            SP_Game.AudioManager.Play3DSound("Explosion");
            _explosion = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
            // The particle plays half a unit above the barrel. No effect plays when
            // GetParticleInstance returns null.
            if (_explosion != null) _explosion.Play(Position + new Vector3(0, 0, 0.5f));
            if (_drawable_batch != null) _drawable_batch.Visible = false;
            _exploded = true;
            // The zone sits at the barrel's X and Y with Z 1. It is activated and given one
            // Activity call straight away.
            IxnoVik.Entities.ItemManagement.Droppables.EnemyEMPZone zone = EnemyEMPZoneFactory.CreateNew();
            zone.Position = new Vector3(X, Y, 1f);
            zone.Activate();
            zone.Activity();
            // Finishes with Destroy, which returns a pooled barrel to its factory.
            this.Destroy();
        }
        #endregion
    }
}
