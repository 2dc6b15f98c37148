/*
 * Drives a boss enemy that carries six satellite cube models joined to it by laser beams, plus a
 * loot child and an AI child that choose what it does each frame. Collision shapes are loaded once
 * per content manager and cloned for each instance. Creation runs InitializeEntity, then
 * AddToManagers, which runs CustomInitialize to link the AI to the current QuanticBossScreen. Each
 * frame, Activity updates the loot and the AI before CustomActivity moves the cubes and lasers for
 * whichever AI mode flag is set. Outside stage 7, damage only reduces FloatLife while the LifeLost
 * budget has room, and the death and explosion sequences are stepped frame by frame.
 */
namespace IxnoVik.Entities.Enemies
{
    using System;
    using System.Collections.Generic;
    using FlatRedBall;
    using FlatRedBall.Graphics;
    using FlatRedBall.Math.Geometry;
    using Microsoft.Xna.Framework;
    using IxnoVik.Entities;
    using IxnoVik.Entities.Bullets;
    using IxnoVik.Factories;
    using IxnoVik.GlobalDataClasses;
    using IxnoVik.GraphicEngine;
    using Microsoft.Xna.Framework.Content;
    using Screens = IxnoVik.Screens;
    using NorroLor;

    /// <summary>
    /// Boss entity whose collision, loot and AI are created here, whose cubes, lasers and particles
    /// come from RenderManager, and whose attack phases are mostly directed by QuanticBossAI and
    /// QuanticBossScreen.
    /// </summary>
    public class QuanticBossEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable
    {
        #region Constants

        private const float HIT_DURATION = 0.3f;
        /// <summary>
        /// Used as the model scale outside stage 7, the X offset of the four corner cubes, the
        /// orbit radius in the AI's RPSMode, and the amplitude of the radius pulse in the PongMode
        /// third style.
        /// </summary>
        private const float MAX_SCALE    = 3f;
        private const float SPIN_SPEED   = 4f;
        /// <summary>
        /// Base orbit radius for the cubes. SetRadius scales it, and PreprareFinal also uses it as
        /// the radius of collision circle 0.
        /// </summary>
        private const float RADIUS       = 1.75f;
        private const float ANIM_DURATION = 2f;

        /// <summary>
        /// Starting value of the LifeLost damage budget: 300, or 375 on stage 7.
        /// </summary>
        private const float MAX_LIFE_PHASE1 = 300f;
        /// <summary>
        /// Denominator in GetPacmanAmount, so that value reaches 0 when LifeLost equals 800.
        /// </summary>
        private const float MAX_LIFE_PHASE2 = 800f;

        /// <summary>
        /// Number of satellite cubes. CustomActivity pairs each cube with the laser of the same
        /// index, so this must match MAX_LASER.
        /// </summary>
        private const Int32 MAX_CUBE            = 6;
        private const Int32 MAX_LASER           = 6;
        /// <summary>
        /// Damage that must build up in _xp_damage_done before HitByPlayer or Hit awards
        /// ScorePoints once.
        /// </summary>
        private const Int32 DEFAULT_DAMAGE      = 5;
        /// <summary>
        /// Number of particle systems created by InitExplosion and played one after another by
        /// LaunchExplosion.
        /// </summary>
        private const Int32 MAX_EXPLOSION       = 5;

        /// <summary>
        /// Spacing in radians between the seven bullets of Shoot, giving a fan from -1.5 to +1.5
        /// radians around RotationZ.
        /// </summary>
        private const float ShootAngle = 0.50f;

        #endregion
        #region Statics
        /// <summary>
        /// Shared collision template, loaded by LoadStaticContent and cloned into each instance's
        /// mCollision.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;

        /// <summary>
        /// The Loot*Reset statics hold the loot's transform captured in InitializeEntity and
        /// restored in AddToManagersBottomUp. Because they are static, each new instance overwrites
        /// them.
        /// </summary>
        private static float LootXReset;
        private static float LootYReset;
        private static float LootZReset;
        private static float LootXVelocityReset;
        private static float LootYVelocityReset;
        private static float LootZVelocityReset;
        private static float LootRotationXReset;
        private static float LootRotationYReset;
        private static float LootRotationZReset;
        private static float LootRotationXVelocityReset;
        private static float LootRotationYVelocityReset;
        private static float LootRotationZVelocityReset;

        /// <summary>
        /// Guards the one-time registration of UnloadStaticContent with the content manager.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Set before loading, so later LoadStaticContent calls skip loading until
        /// UnloadStaticContent clears it. The check itself is made outside the lock.
        /// </summary>
        private static bool IsStaticContentLoaded = false;
        #endregion

        #region Fields/Properties
        private IxnoVik.Entities.AI.QuanticBossAI mAI;

        /// <summary>
        /// Back-wall particle effect. It is created only when the stage is not Stage7Screen, so it
        /// stays null on stage 7.
        /// </summary>
        private SPG_ParticleHandler _back_wall = null;

        public Int32 CurrentPhase;

        /// <summary>
        /// Current cube orbit radius. SetRadius sets it, the PongMode third style recomputes it
        /// every frame, and the PacmanMode and default layouts read it.
        /// </summary>
        private float _radius;
        /// <summary>
        /// Progress of DestroyByPlayer. It grows by 0.5 per second, so 2.0 means four seconds of
        /// pulsing have passed.
        /// </summary>
        private float _final_amount = 0f;
        /// <summary>
        /// Seconds accumulated while the boss is active and the screen is not paused. It drives
        /// every orbit angle and the Z bobbing.
        /// </summary>
        private float _timer        = 0f;

        /// <summary>
        /// Last visibility set by SetVisible, re-applied to the cubes during DestroyByPlayer.
        /// </summary>
        private bool _visible;

        /// <summary>
        /// Remaining damage budget. Outside stage 7, hits take at most this much off FloatLife, so
        /// at 0 the boss takes no damage until something assigns it a new value.
        /// </summary>
        public float LifeLost;
        /// <summary>
        /// Damage carried over between hits that has not yet reached DEFAULT_DAMAGE. It is always
        /// kept below 5 after a hit.
        /// </summary>
        private float _xp_damage_done = 0f;

        /// <summary>
        /// ChangeStylePhase2 switches on the orbiting cubes in PacmanMode, and ChangeStylePhase3
        /// switches on the moving cube ring in PongMode. Both are cleared in CustomInitialize.
        /// </summary>
        public bool ChangeStylePhase2;
        public bool ChangeStylePhase3;

        /// <summary>
        /// Heading in radians of the PongMode ring, turned toward the AI's target each frame.
        /// _sight is its unit direction vector.
        /// </summary>
        private float _orientation = 0f;
        private Vector2 _sight;

        /// <summary>
        /// True on Stage7Screen, where no cubes, lasers or back wall exist, so every path that
        /// touches those lists needs this to be false.
        /// </summary>
        private bool _level7 = false;

        /// <summary>
        /// Six cube models, or null on stage 7. They are removed from RenderManager in
        /// CustomDestroy.
        /// </summary>
        private List<NorroLor.SPG_ModelDrawableBatch> _boss_cube_list = null;
        private List<NorroLor.SPG_LaserBeam> _laser_list = null;

        #region XML Fields
        #endregion

        #region Properties

        /// <summary>
        /// Forwards to the static BaseEnemy.ContentManagerName, so setting it here changes the
        /// value seen through the base class.
        /// </summary>
        public static string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value;}
        }
        
        public IxnoVik.Entities.AI.QuanticBossAI AI
        {
            get { return mAI; }
        }
        #endregion
        #endregion

        public QuanticBossEnemy (string contentManagerName)
            : this(contentManagerName, true)
        {

        }
        /// <summary>
        /// Records the content manager name in the shared static before any later static loading
        /// reads it.
        /// </summary>
        public QuanticBossEnemy (string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
            
        }
        
        /// <summary>
        /// Loads the shared content first, because cloning CollisionFile needs it loaded. The loot
        /// and AI are built with addToManagers false, so AddToManagersBottomUp adds and attaches
        /// them later. The loot's freshly built transform is captured before base initialization
        /// runs.
        /// </summary>
        protected override void InitializeEntity (bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            mCollision = CollisionFile.Clone();

            mLoot = new IxnoVik.Entities.Loots.NoLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";


            mAI = new IxnoVik.Entities.AI.QuanticBossAI(ContentManagerName, false);
            mAI.Name = "mAI";

            LootXReset = this.Loot.X;
            LootYReset = this.Loot.Y;
            LootZReset = this.Loot.Z;
            LootXVelocityReset = this.Loot.XVelocity;
            LootYVelocityReset = this.Loot.YVelocity;
            LootZVelocityReset = this.Loot.ZVelocity;
            LootRotationXReset = this.Loot.RotationX;
            LootRotationYReset = this.Loot.RotationY;
            LootRotationZReset = this.Loot.RotationZ;
            LootRotationXVelocityReset = this.Loot.RotationXVelocity;
            LootRotationYVelocityReset = this.Loot.RotationYVelocity;
            LootRotationZVelocityReset = this.Loot.RotationZVelocity;

            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// Stores the layer and adds everything to the managers before CustomInitialize, which
        /// needs Model, Collision and the current screen to be ready.
        /// </summary>
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        /// <summary>
        /// The AI updates before CustomActivity, so the mode flags and the TargetPosition read
        /// there are from this frame.
        /// </summary>
        public override void Activity ()
        {
            base.Activity();
            
            mLoot.Activity();
            this.AI.Activity();
            CustomActivity();
        }
        /// <summary>
        /// Destroys the base first, then the loot, collision and AI children, then the cubes and
        /// lasers in CustomDestroy. Collision removal passes true unless the content manager is
        /// named "Global".
        /// </summary>
        public override void Destroy ()
        {
            base.Destroy();
            
            if (mLoot != null)
            {
                mLoot.Destroy();
            }
            
            
            if (this.mCollision != null)
            {
                base.Collision.RemoveFromManagers(ContentManagerName != "Global");
            }
            if (this.AI != null)
            {
                this.AI.Destroy();
            }

            CustomDestroy();
        }
        
        /// <summary>
        /// Sets the base stats, including 2500 FloatLife. On stage 7, CustomInitialize multiplies
        /// FloatLife by 1.25, which gives 3125 from this value.
        /// </summary>
        public override void PostInitialize ()
        {
            base.PostInitialize();
            base.X = 0;
            base.Y = 0;

            model_name     = "Boss_Quantic";
            Life           = 10;
            HitRecoveryTime = 0.5f;
            FirePower      = 5;
            Weight         = 10000.0f;
            DodgeDistance  = 2;
            ScorePoints    = 10;
            FloatLife      = 2500.0f;
            IsElite        = false;
            IsKamikaze     = false;
            IsGhost        = false;
            IsMovable      = true;
            ArcadeWeight   = 2;
        }
               
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // We want to save the rotation, then zero it out before
            // attaching items (other than the model).  This is a hack because
            // FRB doesn't handle attachment rotation very well.
            float oldRotationX = this.RotationX;
            float oldRotationY = this.RotationY;
            float oldRotationZ = this.RotationZ;

            float oldX = this.X;
            float oldY = this.Y;
            float oldZ = this.Z;

            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;

            mLoot.AddToManagers(layerToAddTo);

            // Restores the loot transform captured in InitializeEntity, undoing any change made
            // while the loot was added to the managers.
            this.Loot.X                 = LootXReset;
            this.Loot.Y                 = LootYReset;
            this.Loot.Z                 = LootZReset;
            this.Loot.XVelocity         = LootXVelocityReset;
            this.Loot.YVelocity         = LootYVelocityReset;
            this.Loot.ZVelocity         = LootZVelocityReset;
            this.Loot.RotationX         = LootRotationXReset;
            this.Loot.RotationY         = LootRotationYReset;
            this.Loot.RotationZ         = LootRotationZReset;
            this.Loot.RotationXVelocity = LootRotationXVelocityReset;
            this.Loot.RotationYVelocity = LootRotationYVelocityReset;
            this.Loot.RotationZVelocity = LootRotationZVelocityReset;
            // Attaches only when no parent is set yet, so a second call does not re-attach a
            // child.
            if (this.mLoot.Parent == null)
            {
                this.mLoot.AttachTo(
                    this, true);
            }
                
                
                
            if (base.mCollision != null)
            {
                base.mCollision.AddToManagers(layerToAddTo);
            }
            this.AI.AddToManagers(layerToAddTo);
            if (this.AI.Parent == null)
            {
                this.AI.AttachTo(
                    this, true);
            }

            // Puts the boss back where it was, now carrying the loot and the AI with it.
            this.X = oldX;
            this.Y = oldY;
            this.Z = oldZ;
            
            this.RotationX = oldRotationX;
            this.RotationY = oldRotationY;
            this.RotationZ = oldRotationZ;
        }
        
        /// <summary>
        /// Forces dependencies to update first, so the boss and its children are frozen at their
        /// current positions before manual updating begins.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            this.mLoot.ConvertToManuallyUpdated();
            this.AI.ConvertToManuallyUpdated();
        }

        /// <summary>
        /// Always records the name, but loads only when IsStaticContentLoaded is false.
        /// Registration of the unload callback is checked again inside the lock and is skipped for
        /// the global content manager, so the callback is added at most once until
        /// UnloadStaticContent clears mHasRegisteredUnload. The loot and AI static content load in
        /// the same pass.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("QuanticBossEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Unloading is only needed if this call brings the file into the content manager
                // rather than finding it already loaded.
                bool registerUnload = false;
                if (!FlatRedBall.FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/quanticbossenemypart1/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/quanticbossenemypart1/collisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                IxnoVik.Entities.AI.QuanticBossAI.LoadStaticContent(contentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("QuanticBossEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Clears both flags so the next LoadStaticContent reloads the file and registers the
        /// callback again.
        /// </summary>
        public static void UnloadStaticContent ()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        /// <summary>
        /// Name-based lookup of static members. Only "CollisionFile" is recognised, and any other
        /// name returns null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
                default:
                    return null;
            }
        }
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        #region AddToManagers

        #endregion

        #region Functions

        #region CustomInitialize
        /// <summary>
        /// The explicit cast throws if the current screen is not a QuanticBossScreen. The AI gets
        /// references to both the boss and the screen so it can call back into them.
        /// </summary>
        private void CustomInitialize()
        {
            this.AI.Boss = this;

            BossGM = (IxnoVik.Screens.QuanticBossScreen)Screens.ScreenManager.CurrentScreen;
            this.AI.BossGM = BossGM;

            // The texture is scaled to 0.2 horizontally. The Response methods further down pick a
            // frame by shifting it in whole units along X.
            this.Model.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
            this.Model.CurrentSPGModel.TextureScale(new Vector2(0.2f, 1.0f));

            // Stage 7 enlarges the model to 12, widens collision circle 0 to 4 and creates no
            // cubes, lasers or back wall.
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                this.Model.Scale_X = 12.0f;
                this.Model.Scale_Y = 12.0f;
                this.Model.Scale_Z = 12.0f;

                this.Collision.Circles[0].Radius = 4f;

                _level7 = true;
                
            }

            else
            {

                this.Model.Scale_X = MAX_SCALE;
                this.Model.Scale_Y = MAX_SCALE;
                this.Model.Scale_Z = MAX_SCALE;

                _level7 = false;
                

                _back_wall = RenderManager.Instance.AddParticlesSystem("BackWall", Vector3.Zero);

                

                this._boss_cube_list = new List<SPG_ModelDrawableBatch>(MAX_CUBE);



                // Cubes are 1.5 scale and use the same texture setup as the boss, so the Response
                // methods can shift every texture together.
                for (Int32 i = 0; i < MAX_CUBE; i++)
                {
                    SPG_ModelDrawableBatch cube = RenderManager.Instance.AddModel("Enemies/Boss_Quantic", RenderManager.MaterialType.Lambert, Vector3.Zero, Vector3.Zero, Vector3.One, Screens.GameplayScreen.EnemiesContent);
                    cube.SetScale(new Vector3(1.5f));

                    cube.CurrentSPGModel.TextureTranslate(new Vector2(0, 0));
                    cube.CurrentSPGModel.TextureScale(new Vector2(0.2f, 1.0f));

                    _boss_cube_list.Add(cube);
                }


                _laser_list = new List<SPG_LaserBeam>(MAX_LASER);

                // Each laser starts degenerate at UnitZ and is given real endpoints by
                // UpdatePositionV3 in CustomActivity.
                for (Int32 i = 0; i < MAX_LASER; i++)
                {
                    SPG_LaserBeam laser = new SPG_LaserBeam(Vector3.UnitZ, Vector3.UnitZ, 0.25f, Color.DarkGreen, Color.Green);
                    _laser_list.Add(laser);
                }
            }
            _radius = RADIUS;

            this._timer = 0f;

            this._visible = true;

            CurrentPhase = 1;
            ChangeStylePhase2 = false;
            ChangeStylePhase3 = false;

            PongPosition = Vector3.Zero;
            _orientation = 0f;
            _sight = Vector2.UnitX;
            

            this._xp_damage_done = 0f;

            // With stage 7 the budget becomes 375, and MaxLife is set to the raised FloatLife, for
            // example 2500 × 1.25 = 3125.
            this.LifeLost = MAX_LIFE_PHASE1;

            InitExplosion();

            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                FloatLife *= 1.25f;
                LifeLost = MAX_LIFE_PHASE1 * 1.25f;
                MaxLife = FloatLife;
            }
        }

        #endregion

        public void ActivateWall()
        {
        }
        public void ResetVelocity()
        {
            this.Velocity = Vector3.Zero;
        }

        #region CustomActivity
        /// <summary>
        /// Returns early while the boss is inactive or the screen is paused, which also freezes
        /// _timer. The mode flags are tested in order: PacmanMode, PongMode, RPSMode, then a
        /// default layout used only off stage 7. The explosion chain advances on every active frame
        /// whatever the mode.
        /// </summary>
        private void CustomActivity()
        {
            if (!IsActive || BossGM.IsPaused) { return; }

            _timer += TimeManager.SecondDifference;

            if (this.AI.PacmanMode)
            {

                // Spins the boss 0.1 radian per update call. This step is not scaled by frame
                // time.
                this.RotationZ += 0.1f;

                if (ChangeStylePhase2)
                {
                    float _angle = 0f;

                    for (Int32 i = 0; i < MAX_CUBE; i++)
                    {
                        // Cubes sit 60° (π/3) apart and turn at 4 radians per second. For example,
                        // at _timer 0 cube 3 is at angle π, directly left of the boss.
                        _angle = _timer * SPIN_SPEED + i * (MathHelper.Pi / 3f);

                        // The ring radius is _radius × 1.25, so at the default 1.75 the cubes
                        // orbit 2.1875 units out. Each laser then runs from its cube to the boss
                        // centre.
                        this._boss_cube_list[i].Position.X = this.Position.X + (float)Math.Cos(_angle) * _radius * 1.25f;
                        this._boss_cube_list[i].Position.Y = this.Position.Y + (float)Math.Sin(_angle) * _radius * 1.25f;
                        this._boss_cube_list[i].Position.Z = this.Position.Z + 0.1f * (float)(Math.Sin(_timer));

                        _laser_list[i].UpdatePositionV3(this._boss_cube_list[i].Position, this.Position);
                    }
                }
            
            }

            else if (this.AI.PongMode)
            {
                this.RotationZ += 0.1f;

                if (ChangeStylePhase3)
                {
                    // The ring only moves while the AI is neither Dead nor in its EMP state.
                    if (this.AI.State != IxnoVik.Entities.AI.EnnemyState.Dead && this.AI.State != IxnoVik.Entities.AI.EnnemyState.EMP)
                    {
                        float _angle = 0f;
                        // The radius pulses between -1.25 and 4.75. Below zero, each cube crosses
                        // to the opposite side of the centre. Collision circle 1 stays 0.5 wider
                        // than the ring.
                        _radius = RADIUS + MAX_SCALE * (float)Math.Sin(_timer);
                        this.Collision.Circles[1].Radius = _radius + 0.5f;
                        for (Int32 i = 0; i < MAX_CUBE; i++)
                        {
                            _angle = _timer * SPIN_SPEED + i * (MathHelper.Pi / 3f);

                            // In this style the ring orbits PongPosition, not the boss, and the
                            // lasers point at that centre.
                            this._boss_cube_list[i].Position.X = PongPosition.X + (float)Math.Cos(_angle) * _radius;
                            this._boss_cube_list[i].Position.Y = PongPosition.Y + (float)Math.Sin(_angle) * _radius;
                            this._boss_cube_list[i].Position.Z = PongPosition.Z + 0.1f * (float)(Math.Sin(_timer));

                            _laser_list[i].UpdatePositionV3(this._boss_cube_list[i].Position, PongPosition);
                        }

                    
                        // The heading turns toward the AI's target, and circle 1 is pushed along
                        // it at 6 units per second scaled by AI.SlowPower.
                        _orientation = SPG_MathUtils.TurnToFace(PongPosition, AI.TargetPosition, _orientation, 0.5f);
                        _sight       = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));

                        this.Collision.Circles[1].XVelocity = _sight.X * 6f * AI.SlowPower;
                        this.Collision.Circles[1].YVelocity = _sight.Y * 6f * AI.SlowPower;

                        // PongPosition follows collision circle 1, so the ring centre trails
                        // wherever the circle's velocity has carried it.
                        PongPosition = this.Collision.Circles[1].Position;
                    }
                
                }

                else
                {
                    // Outside the third style, circle 1 is held still.
                    this.Collision.Circles[1].XVelocity = 0f;
                    this.Collision.Circles[1].YVelocity = 0f;
                }
            
            }

            else if (this.AI.RPSMode)
            {
                this.RotationZ += 0.1f;

                float _angle = 0f;

                for (Int32 i = 0; i < MAX_CUBE; i++)
                {
                    _angle = _timer * SPIN_SPEED + i * (MathHelper.Pi / 3f);

                    // The ring radius is fixed at MAX_SCALE (3), regardless of _radius.
                    this._boss_cube_list[i].Position.X = this.Position.X + (float)Math.Cos(_angle) * MAX_SCALE;
                    this._boss_cube_list[i].Position.Y = this.Position.Y + (float)Math.Sin(_angle) * MAX_SCALE;
                    this._boss_cube_list[i].Position.Z = this.Position.Z + 0.1f * (float)(Math.Sin(_timer));

                    _laser_list[i].UpdatePositionV3(this._boss_cube_list[i].Position, this.Position);
                }

            }

            else if (!_level7)
            {
                this.RotationZ += 0.1f;

                // Four cubes sit at fixed corners (±3, ±2.5) around the boss and spin 0.2 radian
                // per call. Cubes 4 and 5 orbit instead.
                this._boss_cube_list[0].Position = this.Position + new Vector3(MAX_SCALE, 2.5f, 0f);
                this._boss_cube_list[1].Position = this.Position + new Vector3(MAX_SCALE, -2.5f, 0f);
                this._boss_cube_list[2].Position = this.Position + new Vector3(-MAX_SCALE, -2.5f, 0f);
                this._boss_cube_list[3].Position = this.Position + new Vector3(-MAX_SCALE, 2.5f, 0f);

                this._boss_cube_list[0].RotationZ += 0.2f;
                this._boss_cube_list[1].RotationZ += 0.2f;
                this._boss_cube_list[2].RotationZ += 0.2f;
                this._boss_cube_list[3].RotationZ += 0.2f;

                _laser_list[0].UpdatePositionV3(this._boss_cube_list[0].Position, this.Position);
                _laser_list[1].UpdatePositionV3(this._boss_cube_list[1].Position, this.Position);
                _laser_list[2].UpdatePositionV3(this._boss_cube_list[2].Position, this.Position);
                _laser_list[3].UpdatePositionV3(this._boss_cube_list[3].Position, this.Position);
                _laser_list[4].UpdatePositionV3(this._boss_cube_list[4].Position, this.Position);
                _laser_list[5].UpdatePositionV3(this._boss_cube_list[5].Position, this.Position);

                float _angle = 0f;

                for (Int32 i = 4; i < MAX_CUBE; i++)
                {
                    // With an offset of i × π, cubes 4 and 5 stay exactly opposite each other on
                    // the circle of radius _radius. They bob 0.25 in Z, more than the 0.1 used in
                    // the other modes.
                    _angle = _timer * SPIN_SPEED + i * (MathHelper.Pi);

                    this._boss_cube_list[i].Position.X = this.Position.X + (float)Math.Cos(_angle) * _radius;
                    this._boss_cube_list[i].Position.Y = this.Position.Y + (float)Math.Sin(_angle) * _radius;
                    this._boss_cube_list[i].Position.Z = this.Position.Z + 0.25f * (float)(Math.Sin(_timer));
                }
            }

            if (_launch_explosion)
            {
                LaunchExplosion();
            }


        }
        #endregion


        /// <summary>
        /// Shakes the camera, plays the screen's explosion, hides the boss model and fades bloom to
        /// zero over 2 seconds.
        /// </summary>
        public override void Explode(bool play_sound)
        {
            BossGM.CameraShake = 1f;

            BossGM.PlayExplosion();

            if (_drawable_batch != null)
            {
                _drawable_batch.Visible = false;
            }

            RenderManager.Instance.FadeBloom(0f, 0f, 2f, true);
        }

        public void HideWall()
        {
        }

        /// <summary>
        /// For example, mul 2 gives a radius of 3.5. The PongMode third style overwrites this on
        /// its next frame.
        /// </summary>
        public void SetRadius(float mul)
        {
            _radius = RADIUS * mul;
        }

        /// <summary>
        /// Assumes the six cubes exist. The stored value is re-applied to the cubes in
        /// DestroyByPlayer.
        /// </summary>
        public void SetVisible(bool visibility)
        {
            this.Model.Visible = visibility;
            for (Int32 i = 0; i < 6; i++)
            {
                _boss_cube_list[i].Visible = visibility;
            }

            _visible = visibility;
        }

        /// <summary>
        /// Sets the model to 5 and the cubes to 2.5, the base scales that DestroyByPlayer pulses
        /// around.
        /// </summary>
        public void PrepareRPSPhase()
        {
            SetVisible(true);
            this.Model.Scale_X = 5f;
            this.Model.Scale_Y = 5f;
            this.Model.Scale_Z = 5f;

            for (Int32 i = 0; i < 6; i++)
            {
                this._boss_cube_list[i].Scale_X = 2.5f;
                this._boss_cube_list[i].Scale_Y = 2.5f;
                this._boss_cube_list[i].Scale_Z = 2.5f;
            }
        }

        /// <summary>
        /// Hides the boss, resets collision circle 0 to RADIUS, moves the boss to a fixed spot and
        /// lets the AI be touched again.
        /// </summary>
        public void PreprareFinal()
        {
            SetVisible(false);
            this.Collision.Circles[0].Radius = RADIUS;
            this.Position = new Vector3(-25f, -11f, 0.7f);
            this.AI.CanBeTouch = true;
        }

        /// <summary>
        /// Restarts the DestroyByPlayer progress and hides every laser. Call it once before calling
        /// DestroyByPlayer each frame.
        /// </summary>
        public void PrepareExplodeByPlayer()
        {
            _final_amount = 0f;

            for (Int32 i = 0; i < MAX_CUBE; i++)
            {
                this._laser_list[i].SetVisibility(false);
            }
        }
        /// <summary>
        /// Call once per frame until it returns true. For the first 4 seconds, scales pulse at 8
        /// radians per second: the model between 3 and 7, the cubes between 0.5 and 4.5, with Z
        /// following cosine. After that, the explosion chain starts and the scales are lerped from
        /// LastScale toward 0.01. The method returns true once _final_amount passes 2.75, about 5.5
        /// seconds in. The AI is shaken on every call.
        /// </summary>
        public bool DestroyByPlayer()
        {
            _final_amount += 0.5f * TimeManager.SecondDifference;

            this.AI.Shake(new Vector3(2.75f, 3f, 1f), 0.25f, 0.25f);

            if (_final_amount <= 2f)
            {
                float _angle = 0f;

                _angle = _final_amount * 16f;

                Model.Scale_X = 5f + 2.0f * (float)Math.Sin(_angle);
                Model.Scale_Y = 5f + 2.0f * (float)Math.Sin(_angle);
                Model.Scale_Z = 5f + 2.0f * (float)Math.Cos(_angle);

                for (Int32 i = 0; i < MAX_CUBE; i++)
                {
                    this._boss_cube_list[i].Visible = _visible;
                    this._boss_cube_list[i].Scale_X = 2.5f + 2.0f * (float)Math.Sin(_angle);
                    this._boss_cube_list[i].Scale_Y = 2.5f + 2.0f * (float)Math.Sin(_angle);
                    this._boss_cube_list[i].Scale_Z = 2.5f + 2.0f * (float)Math.Cos(_angle);
                }
            }
            else
            {
                // Called every frame in this branch, but PlayExplosion ignores calls while a chain
                // is already running.
                PlayExplosion();

                Model.Scale_X = MathHelper.Lerp(Model.LastScale.X, 0.01f, _final_amount - 2f);
                Model.Scale_Y = MathHelper.Lerp(Model.LastScale.Y, 0.01f, _final_amount - 2f);
                Model.Scale_Z = MathHelper.Lerp(Model.LastScale.Z, 0.01f, _final_amount - 2f);

                for (Int32 i = 0; i < MAX_CUBE; i++)
                {
                    this._boss_cube_list[i].Scale_X = MathHelper.Lerp(_boss_cube_list[i].LastScale.X, 0.01f, _final_amount - 2f);
                    this._boss_cube_list[i].Scale_Y = MathHelper.Lerp(_boss_cube_list[i].LastScale.Y, 0.01f, _final_amount - 2f);
                    this._boss_cube_list[i].Scale_Z = MathHelper.Lerp(_boss_cube_list[i].LastScale.Z, 0.01f, _final_amount - 2f);
                }

                if (_final_amount - 2f >= 0.75f)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Removes the cubes and clears the lasers only off stage 7, the only case where those
        /// lists exist.
        /// </summary>
        private void CustomDestroy()
        {
            if (!_level7)
            {
                if (_boss_cube_list != null)
                {
                    for (Int32 i = 0; i < 6; i++)
                    {
                        RenderManager.Instance.RemoveModel(this._boss_cube_list[i]);
                    }
                }

                if (_laser_list != null)
                {
                    _laser_list.Clear();
                }
            }
        }

        /// <summary>
        /// Reports the kill to the current GameplayScreen's score manager, with the model's EMP
        /// state when a model exists. It then counts the kill globally and stops the boss moving
        /// and turning.
        /// </summary>
        public void Kill()
        {
            if (_drawable_batch != null)
            {
                ((Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen).ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, this.Position);
            }
            else
            {
                ((Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen).ScoreManager.KillEnemy(ScorePoints, false, this.Position);
            }
            GlobalDatas.Instance.NbEnemiesDestroyed++;
            this.XVelocity = 0f;
            this.YVelocity = 0f;
            this.RotationZ = 0f;
        }

        #region Custom functions
        private static void CustomLoadStaticContent (string contentManagerName)
        {
        }

        public sealed override void ActivateEMP ()
        {
            AI.ActivateEMP();
            _drawable_batch.CurrentSPGModel.EnableEmp(true);
        }

        /// <summary>
        /// Unlike ActivateEMP, this checks for a missing model before changing its look.
        /// </summary>
        public sealed override void ActivateSlow()
        {
            AI.ActivateSlow();
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.EnableSlow(true);
            }
        }

        /// <summary>
        /// With a zero budget, hits off stage 7 no longer reduce FloatLife until LifeLost is given
        /// a new value.
        /// </summary>
        public void ResetLifeLost()
        {
            LifeLost = 0f;
        }

        /// <summary>
        /// Awards ScorePoints on every collision hit and flashes the boss and the background. On
        /// stage 7 the full fire power comes off FloatLife and the method returns false. Elsewhere,
        /// damage is capped by LifeLost: for example, LifeLost 10 and fire_power 25 take only 10
        /// off FloatLife and leave the budget at 0. A result of zero life or less marks the AI
        /// dead, makes it untouchable, stops enemy collision checks and returns true.
        /// </summary>
        public sealed override bool HitByPlayerCollision(float fire_power)
        {
            ((Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen).ScoreManager.AddScore(ScorePoints, ScoreManager.ScoreType.Enemies);
            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.Hit();
            }
            if (BossGM.BackgroundBatch != null)
            {
                BossGM.BackgroundBatch.CurrentSPGModel.Hit();
            }

            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                FloatLife -= fire_power;
            }
            else
            {
                if (LifeLost >= fire_power)
                {
                    LifeLost -= fire_power;
                    FloatLife -= fire_power;
                }
                else
                {
                    FloatLife   -= LifeLost;
                    LifeLost     = 0f;
                }
            
                if (FloatLife <= 0f)
                {
                    AI.SetDead();
                    AI.CanBeTouch = false;
                    AI.BossGM.CanCheckEnemyCollision = false;
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Score is paid per 5 damage rather than per hit. For example, 3 carried over plus
        /// fire_power 12 makes 15, which pays three awards and leaves 0. Damage and death are
        /// handled as in HitByPlayerCollision.
        /// </summary>
        public sealed override bool HitByPlayer(float fire_power)
        {
            _xp_damage_done += fire_power;

            while (_xp_damage_done >= DEFAULT_DAMAGE)
            {
                _xp_damage_done -= DEFAULT_DAMAGE;
                ((Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen).ScoreManager.AddScore(ScorePoints, ScoreManager.ScoreType.Enemies);
            }

            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.Hit();
            }
            if (BossGM.BackgroundBatch != null)
            {
                BossGM.BackgroundBatch.CurrentSPGModel.Hit();
            }

            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                FloatLife -= fire_power;
            }

            else
            {
                if (LifeLost >= fire_power)
                {
                    LifeLost -= fire_power;
                    FloatLife -= fire_power;
                }
                else
                {
                    FloatLife -= LifeLost;
                    LifeLost = 0f;
                }

                if (FloatLife <= 0f)
                {
                    AI.SetDead();
                    AI.CanBeTouch = false;
                    AI.BossGM.CanCheckEnemyCollision = false;
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Same accounting as HitByPlayer: score per DEFAULT_DAMAGE, a budget-capped life loss off
        /// stage 7, and death handling when FloatLife reaches zero.
        /// </summary>
        public sealed override bool Hit(float fire_power)
        {
            _xp_damage_done += fire_power;

            while (_xp_damage_done >= DEFAULT_DAMAGE)
            {
                _xp_damage_done -= DEFAULT_DAMAGE;
                ((Screens.GameplayScreen)Screens.ScreenManager.CurrentScreen).ScoreManager.AddScore(ScorePoints, ScoreManager.ScoreType.Enemies);
            }

            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.Hit();
            }
            if (BossGM.BackgroundBatch != null)
            {
                BossGM.BackgroundBatch.CurrentSPGModel.Hit();
            }

            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                FloatLife -= fire_power;
            }

            else
            {
                if (LifeLost >= fire_power)
                {
                    LifeLost -= fire_power;
                    FloatLife -= fire_power;
                }
                else
                {
                    FloatLife -= LifeLost;
                    LifeLost = 0f;
                }

                if (FloatLife <= 0f)
                {
                    AI.SetDead();
                    AI.CanBeTouch = false;
                    AI.BossGM.CanCheckEnemyCollision = false;
                    return true;
                }

            }

            return false;
        }
        /// <summary>
        /// Returns false at once if the boss is already at zero life, so a death is not counted
        /// twice. Poison gives no score and no hit flash. On death, the kill goes to the flame
        /// counter if FT_Slowed is set, otherwise to the poison counter, counting Loot.XPReward or
        /// 1 depending on PONDERATION_SYSTEM. Unlike the other hit methods, it leaves CanBeTouch
        /// and the collision checks alone.
        /// </summary>
        public sealed override bool HitByPoison(float fire_power) 
        {
            if (FloatLife <= 0f)
            {
                return false;
            }

            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                FloatLife -= fire_power;
            }

            else
            {

                if (LifeLost >= fire_power)
                {
                    LifeLost -= fire_power;
                    FloatLife -= fire_power;
                }
                else
                {
                    FloatLife -= LifeLost;
                    LifeLost = 0f;
                }

                if (FloatLife <= 0f)
                {
                    if (FT_Slowed)
                    {
                        if (BonusActions.GenericBonusAction.PONDERATION_SYSTEM)
                        {
                            BonusActions.BA_BBQ.NbFlameKills += Loot.XPReward;
                        }

                        else
                        {
                            BonusActions.BA_BBQ.NbFlameKills += 1;
                        }
                    }
                    else
                    {
                        if (BonusActions.GenericBonusAction.PONDERATION_SYSTEM)
                        {
                            BonusActions.BA_Slow.NbEnemiesDeadByPoison += Loot.XPReward;
                        }

                        else
                        {
                            BonusActions.BA_Slow.NbEnemiesDeadByPoison += 1;
                        }
                    }

                    AI.SetDead();
                    return true;
                }

            }

            return false;
        }

        public void PlayBackWallFx()
        {
            // The boss's 2D X and Y are passed as the audio emitter's X and Z.
            SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0f, this.Y);
            SP_Game.AudioManager.Play3DSound("Boss06_Side_Return_01");

            // The back wall is null on stage 7, so the effect is skipped there.
            if (_back_wall != null)
            {
                _back_wall.Play(this.Position);
                _back_wall.AddGlobalPosition(this.Position + 2.0f * Vector3.UnitZ);
            }
        }

        public void PauseBackWallFx()
        {
            if (_back_wall != null)
            {
                _back_wall.Pause();
            }
        }

        /// <summary>
        /// Sets the boss and every cube back to texture offset zero.
        /// </summary>
        public void ResetRepsonse()
        {
            this.Model.CurrentSPGModel.TextureTranslate(Vector2.Zero);

            for (Int32 i = 0; i < MAX_CUBE; i++)
            {
                this._boss_cube_list[i].CurrentSPGModel.TextureTranslate(Vector2.Zero);
            }
        }

        /// <summary>
        /// For RPS_Index 0, 1 or 2, this uses offset 1, 2 or 3. Together with the False and Good
        /// methods, each index gets three different offsets between 1 and 3.
        /// </summary>
        public void SetBossSameResponse()
        {
            this.Model.CurrentSPGModel.TextureTranslate(new Vector2(this.AI.BossGM.RPS_Index + 1, 0f));

            for (Int32 i = 0; i < MAX_CUBE; i++)
            {
                this._boss_cube_list[i].CurrentSPGModel.TextureTranslate(new Vector2(this.AI.BossGM.RPS_Index + 1, 0f));
            }
        }

        public void SetBossFalseResponse()
        {
            // Maps index 0 to 3, 1 to 1 and 2 to 2. Any other index leaves the textures unchanged.
            Int32 translate = -1;

            if (this.AI.BossGM.RPS_Index == 0)
            {
                translate = 3;
            }

            else if (this.AI.BossGM.RPS_Index == 1)
            {
                translate = 1;
            }

            else if (this.AI.BossGM.RPS_Index == 2)
            {
                translate = 2;
            }

            if (translate != -1)
            {
                this.Model.CurrentSPGModel.TextureTranslate(new Vector2(translate, 0f));

                for (Int32 i = 0; i < MAX_CUBE; i++)
                {
                    this._boss_cube_list[i].CurrentSPGModel.TextureTranslate(new Vector2(translate, 0f));
                }
            }
        }

        public void SetBossGoodResponse()
        {
            // Maps index 0 to 2, 1 to 3 and 2 to 1. Any other index leaves the textures unchanged.
            Int32 translate = -1;

            if (this.AI.BossGM.RPS_Index == 0)
            {
                translate = 2;
            }

            else if (this.AI.BossGM.RPS_Index == 1)
            {
                translate = 3;
            }

            else if (this.AI.BossGM.RPS_Index == 2)
            {
                translate = 1;
            }

            if (translate != -1)
            {
                this.Model.CurrentSPGModel.TextureTranslate(new Vector2(translate, 0f));

                for (Int32 i = 0; i < MAX_CUBE; i++)
                {
                    this._boss_cube_list[i].CurrentSPGModel.TextureTranslate(new Vector2(translate, 0f));
                }
            }
        }

        /// <summary>
        /// Offset 4 is applied to the boss and all cubes, whatever the index.
        /// </summary>
        public void SetBossNrollResponse()
        {
            this.Model.CurrentSPGModel.TextureTranslate(new Vector2(4, 0f));

            for (Int32 i = 0; i < MAX_CUBE; i++)
            {
                this._boss_cube_list[i].CurrentSPGModel.TextureTranslate(new Vector2(4, 0f));
            }
        }

        /// <summary>
        /// Each index enables two of the entries 25, 31 and 37 and leaves the third out: index 0
        /// skips 25, 1 skips 31 and 2 skips 37. BigTetroList needs at least 38 entries.
        /// </summary>
        public void PrepareRPSWall()
        {
            if (this.AI.BossGM.RPS_Index == 0)
            {
                this.AI.BossGM.BigTetroList[31].EnableCollision(true);
                this.AI.BossGM.BigTetroList[31].ResetTimer();
                this.AI.BossGM.BigTetroList[37].EnableCollision(true);
                this.AI.BossGM.BigTetroList[37].ResetTimer();
            }

            else if (this.AI.BossGM.RPS_Index == 1)
            {
                this.AI.BossGM.BigTetroList[25].EnableCollision(true);
                this.AI.BossGM.BigTetroList[25].ResetTimer();
                this.AI.BossGM.BigTetroList[37].EnableCollision(true);
                this.AI.BossGM.BigTetroList[37].ResetTimer();
            }

            else if (this.AI.BossGM.RPS_Index == 2)
            {
                this.AI.BossGM.BigTetroList[25].EnableCollision(true);
                this.AI.BossGM.BigTetroList[25].ResetTimer();
                this.AI.BossGM.BigTetroList[31].EnableCollision(true);
                this.AI.BossGM.BigTetroList[31].ResetTimer();
            }
        }

        /// <summary>
        /// Disables the same pair that PrepareRPSWall enabled for the current index, restarting
        /// their timers.
        /// </summary>
        public void PrepareDesactiveRPSWall()
        {
            if (this.AI.BossGM.RPS_Index == 0)
            {
                this.AI.BossGM.BigTetroList[31].EnableCollision(false);
                this.AI.BossGM.BigTetroList[31].ResetTimer();
                this.AI.BossGM.BigTetroList[37].EnableCollision(false);
                this.AI.BossGM.BigTetroList[37].ResetTimer();
            }

            else if (this.AI.BossGM.RPS_Index == 1)
            {
                this.AI.BossGM.BigTetroList[25].EnableCollision(false);
                this.AI.BossGM.BigTetroList[25].ResetTimer();
                this.AI.BossGM.BigTetroList[37].EnableCollision(false);
                this.AI.BossGM.BigTetroList[37].ResetTimer();
            }

            else if (this.AI.BossGM.RPS_Index == 2)
            {
                this.AI.BossGM.BigTetroList[25].EnableCollision(false);
                this.AI.BossGM.BigTetroList[25].ResetTimer();
                this.AI.BossGM.BigTetroList[31].EnableCollision(false);
                this.AI.BossGM.BigTetroList[31].ResetTimer();
            }
        }

        /// <summary>
        /// Both walls are advanced on every call before either result is tested, so one finishing
        /// early does not stop the other. The method returns true only when both report done, and
        /// false for any index other than 0 to 2.
        /// </summary>
        public bool CreateRPSWall()
        {
            if (this.AI.BossGM.RPS_Index == 0)
            {
                bool done1 = this.AI.BossGM.BigTetroList[31].CreateRPSWall();
                bool done2 = this.AI.BossGM.BigTetroList[37].CreateRPSWall();

                if (done1)
                {
                    return done2;
                }
                else
                {
                    return false;
                }
            }

            else if (this.AI.BossGM.RPS_Index == 1)
            {
                bool done1 = this.AI.BossGM.BigTetroList[25].CreateRPSWall();
                bool done2 = this.AI.BossGM.BigTetroList[37].CreateRPSWall();

                if (done1)
                {
                    return done2;
                }
                else
                {
                    return false;
                }
            }

            else if (this.AI.BossGM.RPS_Index == 2)
            {
                bool done1 = this.AI.BossGM.BigTetroList[25].CreateRPSWall();
                bool done2 = this.AI.BossGM.BigTetroList[31].CreateRPSWall();

                if (done1)
                {
                    return done2;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Like CreateRPSWall, both removal steps run on every call, and true means both are
        /// finished.
        /// </summary>
        public bool DesactiveRPSWall()
        {
            if (this.AI.BossGM.RPS_Index == 0)
            {
                bool done1 = this.AI.BossGM.BigTetroList[31].DesactiveRPSWall();
                bool done2 = this.AI.BossGM.BigTetroList[37].DesactiveRPSWall();

                if (done1)
                {
                    return done2;
                }
                else
                {
                    return false;
                }
            }

            else if (this.AI.BossGM.RPS_Index == 1)
            {
                bool done1 = this.AI.BossGM.BigTetroList[25].DesactiveRPSWall();
                bool done2 = this.AI.BossGM.BigTetroList[37].DesactiveRPSWall();

                if (done1)
                {
                    return done2;
                }
                else
                {
                    return false;
                }
            }

            else if (this.AI.BossGM.RPS_Index == 2)
            {
                bool done1 = this.AI.BossGM.BigTetroList[25].DesactiveRPSWall();
                bool done2 = this.AI.BossGM.BigTetroList[31].DesactiveRPSWall();

                if (done1)
                {
                    return done2;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

		/// <summary>
		/// Runs the base behaviour, then reports the kill to the score manager only when _gm is
		/// set.
		/// </summary>
		public sealed override void KilledByPlayer()
        {
			base.KilledByPlayer();
			if(_gm == null)
				return;

			if(_drawable_batch != null)
			{
				_gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, this.Position);
			}
			else
			{
				_gm.ScoreManager.KillEnemy(ScorePoints, false, this.Position);
			}

			
		}

        /// <summary>
        /// For example, LifeLost 800 gives 0, 400 gives 0.5 and 0 gives 1. The starting budget of
        /// 300 gives 0.625.
        /// </summary>
        public float GetPacmanAmount()
        {
            return 1f - LifeLost / MAX_LIFE_PHASE2;
        }

        /// <summary>
        /// Fires seven lasers at RotationZ + k × 0.5 for k from -3 to 3. With RotationZ 0, they
        /// cover -1.5 to 1.5 radians. Each bullet starts 3 units out along its direction at Z 0.7
        /// and moves at speed along that direction. One sound plays for the whole volley.
        /// </summary>
        public void Shoot(float speed, float duration)
        {
            LaserBullet bullet = null;
            Vector3 position   = Vector3.Zero;
            float shootCosAngle = 0f;
            float shootSinAngle = 0f;

         
            shootCosAngle = (float)Math.Cos(RotationZ - 3.0f * ShootAngle);
            shootSinAngle = (float)Math.Sin(RotationZ - 3.0f * ShootAngle);

            position = this.Position + 3.0f * new Vector3(shootCosAngle, shootSinAngle, 0f);
            position.Z = 0.7f;

            bullet = LaserBulletFactory.CreateNew();
            bullet.ShootNoSound(position, new Vector3(shootCosAngle * speed, shootSinAngle * speed, 0f), duration);
            
            
            shootCosAngle = (float)Math.Cos(RotationZ - 2.0f * ShootAngle);
            shootSinAngle = (float)Math.Sin(RotationZ - 2.0f * ShootAngle);

            position = this.Position + 3.0f * new Vector3(shootCosAngle, shootSinAngle, 0f);
            position.Z = 0.7f;

            bullet = LaserBulletFactory.CreateNew();
            bullet.ShootNoSound(position, new Vector3(shootCosAngle * speed, shootSinAngle * speed, 0f), duration);
            
                        
            shootCosAngle = (float)Math.Cos(RotationZ - ShootAngle);
            shootSinAngle = (float)Math.Sin(RotationZ - ShootAngle);

            position = this.Position + 3.0f * new Vector3(shootCosAngle, shootSinAngle, 0f);
            position.Z = 0.7f;

            bullet = LaserBulletFactory.CreateNew();
            bullet.ShootNoSound(position, new Vector3(shootCosAngle * speed, shootSinAngle * speed, 0f), duration);
            
            
            shootCosAngle = (float)Math.Cos(RotationZ);
            shootSinAngle = (float)Math.Sin(RotationZ);

            position = this.Position + 3.0f * new Vector3(shootCosAngle, shootSinAngle, 0f);
            position.Z = 0.7f;

            bullet = LaserBulletFactory.CreateNew();
            bullet.ShootNoSound(position, new Vector3(shootCosAngle * speed, shootSinAngle * speed, 0f), duration);
            

            shootCosAngle = (float)Math.Cos((RotationZ + ShootAngle));
            shootSinAngle = (float)Math.Sin((RotationZ + ShootAngle));

            position = this.Position + 3.0f * new Vector3(shootCosAngle, shootSinAngle, 0f);
            position.Z = 0.7f;

            bullet = LaserBulletFactory.CreateNew();
            bullet.ShootNoSound(position, new Vector3(shootCosAngle * speed, shootSinAngle * speed, 0f), duration);
            
             
            shootCosAngle = (float)Math.Cos((RotationZ + 2.0f * ShootAngle));
            shootSinAngle = (float)Math.Sin((RotationZ + 2.0f * ShootAngle));

            position = this.Position + 3.0f * new Vector3(shootCosAngle, shootSinAngle, 0f);
            position.Z = 0.7f;

            bullet = LaserBulletFactory.CreateNew();
            bullet.ShootNoSound(position, new Vector3(shootCosAngle * speed, shootSinAngle * speed, 0f), duration);
            
            
            shootCosAngle = (float)Math.Cos((RotationZ + 3.0f * ShootAngle));
            shootSinAngle = (float)Math.Sin((RotationZ + 3.0f * ShootAngle));

            position = this.Position + 3.0f * new Vector3(shootCosAngle, shootSinAngle, 0f);
            position.Z = 0.7f;

            bullet = LaserBulletFactory.CreateNew();
            bullet.ShootNoSound(position, new Vector3(shootCosAngle * speed, shootSinAngle * speed, 0f), duration);

                        
            SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0f, this.Y);
            SP_Game.AudioManager.Play3DSound("Boss_Generic_Shot_01");
        }
        
        /// <summary>
        /// Resets the chain state and creates the five explosion particle systems. CustomInitialize
        /// calls it.
        /// </summary>
        private void InitExplosion()
        {
            _launch_explosion = false;
            _explosion_timer = 0f;
            _explosion_index = 0;
            _explosion_position = Vector3.Zero;

            _boss_explosion_list = new List<SPG_ParticleHandler>(MAX_EXPLOSION);

            for (Int32 i = 0; i < MAX_EXPLOSION; i++)
            {
                SPG_ParticleHandler explosion = RenderManager.Instance.AddParticlesSystem("Explosion_Boss", Vector3.Zero);
                _boss_explosion_list.Add(explosion);
            }
        }

        /// <summary>
        /// Ignored while a chain is running. The timer starts at 0.2, so the first burst comes 0.15
        /// seconds later. Bursts are centred on the boss position at launch.
        /// </summary>
        public void PlayExplosion()
        {
            if (!_launch_explosion)
            {
                BossGM.CameraShake = 1.5f;
                _launch_explosion = true;
                _explosion_timer = 0.2f;
                _explosion_index = 0;
                _explosion_position = this.Position;
            }
        }

        /// <summary>
        /// The chain state below is shared by PlayExplosion, LaunchExplosion and InitExplosion.
        /// </summary>
        private float _explosion_timer = 0f;
        private Int32 _explosion_index = 0;
        private List<IxnoVik.GraphicEngine.SPG_ParticleHandler> _boss_explosion_list = null;
        private Vector3 _explosion_position;
        private bool _launch_explosion;

        /// <summary>
        /// Centre of the PongMode ring, updated from collision circle 1 and reset to the origin in
        /// CustomInitialize.
        /// </summary>
        public Vector3 PongPosition;

        private IxnoVik.Screens.QuanticBossScreen BossGM;

        /// <summary>
        /// Every 0.35 seconds, plays the next particle system at a position nudged by a random
        /// offset, so bursts land at about 0.15, 0.5, 0.85, 1.2 and 1.55 seconds. On the sixth tick
        /// the chain stops and the model is hidden. The index keeps counting past MAX_EXPLOSION,
        /// and the bounds check keeps it from reading past the list.
        /// </summary>
        private void LaunchExplosion()
        {
            _explosion_timer += TimeManager.SecondDifference;

            if (_explosion_timer >= 0.35f)
            {
                _explosion_timer = 0f;
            
                if (_explosion_index < MAX_EXPLOSION)
                {
                    if (this._boss_explosion_list[_explosion_index] != null)
                    {
                        // The offsets accumulate, so each burst starts from the previous one. Both
                        // Z bounds of the jitter range are 0.5.
                        _explosion_position += SPG_MathUtils.Instance.RandomVec3(new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f));

                        this._boss_explosion_list[_explosion_index].Play(_explosion_position);
                    }
                }
                else
                {
                    _launch_explosion = false;
                    if (_drawable_batch != null)
                    {
                        _drawable_batch.Visible = false;
                    }
                }

                _explosion_index++;
            }
        }

        #endregion
        #endregion
    }
}
