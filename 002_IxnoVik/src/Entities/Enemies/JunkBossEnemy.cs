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
using System.Collections.Generic;
using FlatRedBall.Screens;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using NorroLor;

namespace IxnoVik.Entities.Enemies
{
    /// <summary>
    /// Head of the junk boss, driven by JunkBossAI's state machine. It throws barrels from its
    /// mouth, aims a laser sight before ramming the player, and only its hands (or the head itself
    /// while it is dazed after a ram) can be hurt; damage done to the hands is passed on to it. The
    /// fight has three phases, each enabling more kinds of barrels.
    /// </summary>
    public class JunkBossEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable
    {
        #region Fields
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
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
        JunkBossAI mAI;
        static float AIXReset;
        static float AIYReset;
        static float AIZReset;
        static float AIXVelocityReset;
        static float AIYVelocityReset;
        static float AIZVelocityReset;
        static float AIRotationXReset;
        static float AIRotationYReset;
        static float AIRotationZReset;
        static float AIRotationXVelocityReset;
        static float AIRotationYVelocityReset;
        static float AIRotationZVelocityReset;
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        const int MAX_EXPLOSION = 5;
        const float EXPLOSION_DELAY = 0.2f;
        List<SPG_ParticleHandler> _boss_explosion_list;
        Vector3 _explosion_position;
        float _explosion_timer;
        int _explosion_index;
        bool _launch_explosion;
        const float MIN_BARREL_SPEED = 6f;
        const float MAX_BARREL_SPEED = 10f;
        /// <summary>
        /// How far in front of the head the mouth, and so the barrels and the laser, start.
        /// </summary>
        const float MOUTH_OFFSET = 2f;
        const float DEFAULT_DAMAGE = 5f;

        static readonly FlatRedBall.Math.Geometry.ShapeCollection NoCollision = new FlatRedBall.Math.Geometry.ShapeCollection();

        public bool UseBarrrel;
        public bool UseExplosiveBarrrel;
        public bool UseEmpBarrrel;
        public bool UseSlowBarrrel;

        FlatRedBall.Math.Geometry.ShapeCollection _body_collision;
        SPG_LaserBeam _laser;
        bool _laser_active;
        Vector3 _laser_end;
        float _mouth_amount;
        float _xp_damage_done;
        bool _is_slowed;
        bool _placed;
        Vector3 _initial_position;
        #endregion

        #region Properties
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        public JunkBossAI AI
        {
            get { return mAI; }
        }
        #endregion

        #region Initialize
        public JunkBossEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public JunkBossEnemy(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();
            mLoot = new IxnoVik.Entities.Loots.NoLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new JunkBossAI(ContentManagerName, false);
            mAI.Name = "mAI";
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
            AIXReset = mAI.X;
            AIYReset = mAI.Y;
            AIZReset = mAI.Z;
            AIXVelocityReset = mAI.XVelocity;
            AIYVelocityReset = mAI.YVelocity;
            AIZVelocityReset = mAI.ZVelocity;
            AIRotationXReset = mAI.RotationX;
            AIRotationYReset = mAI.RotationY;
            AIRotationZReset = mAI.RotationZ;
            AIRotationXVelocityReset = mAI.RotationXVelocity;
            AIRotationYVelocityReset = mAI.RotationYVelocity;
            AIRotationZVelocityReset = mAI.RotationZVelocity;
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();
            Loot.Activity();
            mAI.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();
            if (Loot != null)
            {
                Loot.Destroy();
            }
            if (Collision != null)
            {
                Collision.RemoveFromManagers(false);
            }
            if (mAI != null)
            {
                mAI.Destroy();
            }
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0;
            Y = 0;
            model_name = "Boss_Junk";
            Life = 300;
            HitRecoveryTime = 0.5f;
            FirePower = 10;
            Weight = 100f;
            DodgeDistance = 0f;
            ScorePoints = 10;
            FloatLife = 300f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = false;
            ArcadeWeight = 0;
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
            if (mLoot.Parent == null)
            {
                mLoot.AttachTo(this, true);
            }
            mCollision.AddToManagers(layerToAddTo);
            mCollision.AttachAllDetachedTo(this, true);
            mAI.AddToManagers(layerToAddTo);
            mAI.X = AIXReset;
            mAI.Y = AIYReset;
            mAI.Z = AIZReset;
            mAI.XVelocity = AIXVelocityReset;
            mAI.YVelocity = AIYVelocityReset;
            mAI.ZVelocity = AIZVelocityReset;
            mAI.RotationX = AIRotationXReset;
            mAI.RotationY = AIRotationYReset;
            mAI.RotationZ = AIRotationZReset;
            mAI.RotationXVelocity = AIRotationXVelocityReset;
            mAI.RotationYVelocity = AIRotationYVelocityReset;
            mAI.RotationZVelocity = AIRotationZVelocityReset;
            if (mAI.Parent == null)
            {
                mAI.AttachTo(this, true);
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
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
            mAI.ConvertToManuallyUpdated();
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("JunkBossEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool collisionFileExisted = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/junkbossenemy/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/junkbossenemy/collisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                JunkBossAI.LoadStaticContent(contentManagerName);
                if (!collisionFileExisted && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("JunkBossEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static new void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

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
            AI.Boss = this;
            AI.BossGM = ScreenManager.CurrentScreen as JunkScreen;
            UseBarrrel = false;
            UseExplosiveBarrrel = false;
            UseEmpBarrrel = false;
            UseSlowBarrrel = false;
            MaxLife = FloatLife;
            _body_collision = Collision;
            _xp_damage_done = 0f;
            _is_slowed = false;
            _placed = false;
            _mouth_amount = 0f;
            _laser = new SPG_LaserBeam(Position, Position, 1f, Color.Red, Color.OrangeRed);
            _laser.SetVisibility(false);
            _laser_active = false;
            _laser_end = Position;
            InitExplosion();
        }

        private void CustomActivity()
        {
            // The screen places the head after building it, so its first position is taken on the first
            // frame.
            if (!_placed)
            {
                _initial_position = Position;
                _placed = true;
            }
            if (_launch_explosion)
            {
                LaunchExplosion();
            }
        }

        private void CustomDestroy()
        {
            if (_laser != null)
            {
                _laser.Remove();
                _laser = null;
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Scores the boss once its death sequence is over; SetExploded has already hidden it.
        /// </summary>
        public void Kill()
        {
            if (_drawable_batch != null)
                ((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            else
                ((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.KillEnemy(ScorePoints, false, Position);
            GlobalDatas.Instance.NbEnemiesDestroyed += 1;
            XVelocity = 0f;
            YVelocity = 0f;
            RotationZ = 0f;
        }

        private void InitExplosion()
        {
            _launch_explosion = false;
            _explosion_timer = 0f;
            _explosion_index = 0;
            _explosion_position = Vector3.Zero;
            _boss_explosion_list = new List<SPG_ParticleHandler>(MAX_EXPLOSION);
            for (int i = 0; i < MAX_EXPLOSION; i++)
            {
                _boss_explosion_list.Add(RenderManager.Instance.AddParticlesSystem("Explosion_Boss", Vector3.Zero));
            }
        }

        /// <summary>
        /// Starts the chain of MAX_EXPLOSION blasts around the boss, one every EXPLOSION_DELAY seconds,
        /// with a strong camera shake.
        /// </summary>
        public void PlayExplosion()
        {
            ((GameplayScreen)ScreenManager.CurrentScreen).CameraShake = 1.5f;
            _launch_explosion = true;
            _explosion_timer = EXPLOSION_DELAY;
            _explosion_index = 0;
            _explosion_position = Position;
        }

        private void LaunchExplosion()
        {
            _explosion_timer += TimeManager.SecondDifference;
            if (_explosion_timer >= EXPLOSION_DELAY)
            {
                _explosion_timer = 0f;
                if (_explosion_index < MAX_EXPLOSION)
                {
                    if (_boss_explosion_list[_explosion_index] != null)
                    {
                        _explosion_position += SPG_MathUtils.Instance.RandomVec3(new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f));
                        SP_Game.AudioManager.EmitterPosition = new Vector3(_explosion_position.X, 0, _explosion_position.Y);
                        SP_Game.AudioManager.Play3DSound("Explosion");
                        _boss_explosion_list[_explosion_index].Play(_explosion_position);
                    }
                }
                else
                {
                    _launch_explosion = false;
                    if (_drawable_batch != null)
                        _drawable_batch.Visible = false;
                }
                _explosion_index++;
            }
        }

        public Vector3 InitialPosition
        {
            get { return _initial_position; }
        }

        private Vector3 MouthPosition
        {
            get { return Position + MOUTH_OFFSET * new Vector3((float)Math.Cos(RotationZ), (float)Math.Sin(RotationZ), 0f); }
        }

        /// <summary>
        /// 0 gives the head its body collision back; 1 (dead) leaves it with nothing to collide with.
        /// </summary>
        public void ActivateCollision(int id)
        {
            Collision = id == 0 ? _body_collision : NoCollision;
        }

        public void RotateX(float angle)
        {
            if (_drawable_batch != null)
            {
                _drawable_batch.Rotation_X = angle;
            }
        }

        /// <summary>
        /// Opens the mouth a little more each frame at rate openings per second; the mouth glows once
        /// it is three quarters open, warning that a barrel is coming.
        /// </summary>
        public void OpenMouth(float rate)
        {
            _mouth_amount = MathHelper.Clamp(_mouth_amount + rate * TimeManager.SecondDifference, 0f, 1f);
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(_mouth_amount >= 0.75f);
            }
        }

        public void ResetMouthAnim()
        {
            _mouth_amount = 0f;
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(false);
            }
        }

        /// <summary>
        /// Throws one barrel from the mouth at the player, picked at random among the kinds the current
        /// phase allows; the first phase only throws plain barrels.
        /// </summary>
        public void LaunchBarrelFromHead()
        {
            List<int> kinds = new List<int>(4);
            if (UseBarrrel) kinds.Add(0);
            if (UseExplosiveBarrrel) kinds.Add(1);
            if (UseEmpBarrrel) kinds.Add(2);
            if (UseSlowBarrrel) kinds.Add(3);
            int kind = kinds.Count == 0 ? 0 : kinds[FlatRedBallServices.Random.Next(kinds.Count)];
            float speed = MathHelper.Lerp(MIN_BARREL_SPEED, MAX_BARREL_SPEED, (float)FlatRedBallServices.Random.NextDouble());
            Vector3 start = MouthPosition;

            SP_Game.AudioManager.EmitterPosition = start;
            SP_Game.AudioManager.Play3DSound("Boss_04_Rolling_Send");
            switch (kind)
            {
                case 1:
                    ExplosiveBarrel explosive = ExplosiveBarrelFactory.CreateNew();
                    explosive.Position = start;
                    explosive.Prepare(AI.TargetPosition, speed);
                    explosive.Activity();
                    break;
                case 2:
                    EMPBarrel emp = EMPBarrelFactory.CreateNew();
                    emp.Position = start;
                    emp.Prepare(AI.TargetPosition, speed);
                    emp.Activity();
                    break;
                case 3:
                    SlowBarrel slow = SlowBarrelFactory.CreateNew();
                    slow.Position = start;
                    slow.Prepare(AI.TargetPosition, speed);
                    slow.Activity();
                    break;
                default:
                    Barrel barrel = BarrelFactory.CreateNew();
                    barrel.Position = start;
                    barrel.Prepare(AI.TargetPosition, speed);
                    barrel.CanDropXP = false;
                    barrel.Activity();
                    break;
            }
        }

        /// <summary>
        /// Shows or hides the laser sight drawn from the mouth.
        /// </summary>
        public void ActiveLaser(bool active)
        {
            _laser_active = active;
            if (_laser != null)
            {
                _laser.SetVisibility(active);
            }
        }

        /// <summary>
        /// Redraws the laser sight from the mouth; with follow_target it swings onto the player,
        /// otherwise it stays on the last point it aimed at.
        /// </summary>
        public void UpdateLaser(bool follow_target)
        {
            if (follow_target)
            {
                _laser_end = AI.TargetPosition;
            }
            if (_laser != null && _laser_active)
            {
                _laser.UpdatePositionV3(MouthPosition, _laser_end);
            }
        }

        /// <summary>
        /// The point the laser sight last locked on.
        /// </summary>
        public Vector3 LaserTarget
        {
            get { return _laser_end; }
        }

        public override bool HitByPlayerCollision(float life_lost)
        {
            return false;
        }

        /// <summary>
        /// Takes damage from the player: straight from bullets while the head can be touched, and from
        /// hits on the hands, which pass them on. Every DEFAULT_DAMAGE points of damage score once.
        /// </summary>
        public override bool HitByPlayer(float life_lost)
        {
            if (FloatLife <= 0)
            {
                return false;
            }
            _xp_damage_done += life_lost;
            while (_xp_damage_done >= DEFAULT_DAMAGE)
            {
                _xp_damage_done -= DEFAULT_DAMAGE;
                ((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.AddScore(ScorePoints, ScoreManager.ScoreType.Enemies);
            }
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.Hit();
            }
            AI.BossGM.HitHands();
            return TakeDamage(life_lost);
        }

        public override bool Hit(float life_lost)
        {
            if (!AI.CanBeTouch || FloatLife <= 0)
            {
                return false;
            }
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.Hit();
            }
            return TakeDamage(life_lost);
        }

        public override bool HitByPoison(float fire_power)
        {
            if (FloatLife <= 0)
            {
                return false;
            }
            return TakeDamage(fire_power);
        }

        private bool TakeDamage(float damage)
        {
            FloatLife -= damage;
            if (FloatLife <= 0)
            {
                FloatLife = 0;
                AI.SetDead();
                AI.BossGM.HandsDead();
                return true;
            }
            return false;
        }

        public override void ActivateEMP()
        {
            AI.ActivateEMP();
        }

        public override void EnableEmpOnModel(bool val)
        {
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableEmp(val);
            }
        }

        public override void ActivateSlow()
        {
            if (AI.CanBeTouch && !_is_slowed)
            {
                HandActiveSlow();
                AI.BossGM.ActivateHandsSlow();
            }
        }

        /// <summary>
        /// A slowed hand slows the head too.
        /// </summary>
        public void HandActiveSlow()
        {
            if (_is_slowed)
            {
                return;
            }
            _is_slowed = true;
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableSlow(true);
            }
            AI.ActivateSlow();
        }

        public override void DesactivateSlow()
        {
            if (_is_slowed)
            {
                _is_slowed = false;
                if (_drawable_batch != null)
                {
                    _drawable_batch.CurrentSPGModel.EnableSlow(false);
                }
                AI.BossGM.DesactivateHandsSlow();
            }
        }
        #endregion
    }
}
