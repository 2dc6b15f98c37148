/*
 * Drives the Fred boss companion: a separate model added through RenderManager, with a reactor
 * particle system, swinging arms and a scripted run of moves. Each frame, Activity runs the base
 * AI and then CustomActivity, which updates the FredBossAgent, copies its state, follows the
 * parent's position, animates the model and, while UseTrap is set, repeats a
 * laser-and-checkerboard trap cycle. The movement methods come in pairs: a Prepare method stores a
 * start and a target and resets the shared _lerp_amount, then the matching Lerp or Jump method is
 * called each frame until it returns true. _teleport_to_machine holds the phase UpdateFred acts
 * on: 0 hovering with a bob, 1 moving toward the machine, 2 attached to the boss, and 3 jumping
 * out.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math;

using IxnoVik.Entities.Enemies;
using IxnoVik.GraphicEngine;
using NorroLor;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Input;

namespace IxnoVik.Entities.AI
{
    public class FredBossAI : BaseAI, IDestroyable
    {
        #region Constant Values

        private const float TRAP_DURATION = 2.5f;
        private const float FRED_MOVE_SPEED = 10f;

        #endregion

        #region Fields

        /// <summary>
        /// Supplies the laser shot for the trap and the position and rotation Fred is pinned to in
        /// phase 2.
        /// </summary>
        public FredBossEnemy Boss;
        /// <summary>
        /// Screen that sets up the checkerboard trap and provides the player position used as the
        /// jump target.
        /// </summary>
        public QuanticBossScreen BossGM;
        /// <summary>
        /// Speed that DoChase multiplies by the unit heading.
        /// </summary>
        public float CurrentVelocity;
        /// <summary>
        /// Fraction of a lerp completed per second, so 0.25 makes each lerp take 4 seconds.
        /// </summary>
        public float LerpVelocity;
        public bool IsDead;
        public bool AnimateFred;
        public bool UseTrap;

        /// <summary>
        /// Progress from 0 upward shared by every lerp, so only one Prepare/Lerp pair can be
        /// running at a time.
        /// </summary>
        private float _lerp_amount;
        private FredBossAgent _agent;
        private SPG_ModelDrawableBatch FredModel;
        private SPG_ParticleHandler _fred_reactor;
        /// <summary>
        /// Rest-pose bone transforms captured once, so the arm animation rotates from a fixed base
        /// each frame instead of building on the previous frame.
        /// </summary>
        private Matrix _original_left_arm_transform;
        private Matrix _original_right_arm_transform;
        /// <summary>
        /// Base position for the hover bob; only its Z is read, in phase 0.
        /// </summary>
        private Vector3 _fred_position;
        private Vector3 _jump_start;
        /// <summary>
        /// Landing point of the jump, also where ExploseFred places the explosion.
        /// </summary>
        private Vector3 _jump_end;
        private Vector3 _lerp_position;
        private Vector3 _lerp_target;
        private float _jump_timer;
        private float _trap_timer;
        private bool _enable_trap;
        /// <summary>
        /// Chooses which orientation of checkerboard trap BossGM prepares next.
        /// </summary>
        private bool _vertical_trap;
        private int _teleport_to_machine;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        #endregion

        #region Audio

        public Cue ChargeSound;

        #endregion

        #region Properties

        /// <summary>
        /// Forwards to the static BaseAI property, so setting it here also changes it for the base
        /// class.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }

        #endregion

        #region Constructors

        public FredBossAI(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public FredBossAI(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        #endregion

        #region Entity Lifecycle

        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content is loaded before the base class initializes the entity.
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // The Fred model, agent and reactor are created only once the entity has been added to
            // managers.
            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();
            CustomDestroy();
        }

        /// <summary>
        /// Tuning for this boss's steering, applied after the base class has set its own values.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            MaxSpeed = 20f;
            MaxTurnSpeed = 0.5f;
            CircleDistance = 20f;
            CircleRadius = 3f;
            WanderTimeOut = 2f;
            WanderingTurnSpeedCoeff = 0f;
            WanderingTurnSpeedCoeffLim = 0f;
            EMPDuration = 3f;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;

            X = 0f;
            Y = 0f;
            Z = 0f;
            RotationX = 0f;
            RotationY = 0f;
            RotationZ = 0f;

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
            // Forces dependencies up to date first so the entity is handed over in its current
            // state.
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// The flag is set before the lock, so only the first call loads content; the unload hook
        /// is registered with the named content manager, but not with the global one.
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName)
                                           .AddUnloadMethod("FredBossAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Clearing both flags lets the next LoadStaticContent call load content and register the
        /// unload hook again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            return null;
        }

        #endregion

        #region Methods

        private void CustomInitialize()
        {
            _agent = new FredBossAgent(this);
            _agent.Init();

            _lerp_position = Vector3.Zero;
            _lerp_target = Vector3.Zero;

            _teleport_to_machine = 0;
            
            _jump_start = Vector3.Zero;
            _jump_end = Vector3.Zero;
            _jump_timer = 0f;

            _trap_timer = 0f;

            // Set directly here; SetTurnSpeed changes it later.
            _max_turn_speed = 0.015f;

            _lerp_amount = 0f;

            AnimateFred = true;
            UseTrap = false;
            _enable_trap = true;
            _vertical_trap = true;

            CurrentVelocity = 2f;
            // At 0.25 per second, every lerp lasts 4 seconds unless a caller changes this.
            LerpVelocity = 0.25f;
            

            // Initialise dependent aspects of the model.
            FredModel = RenderManager.Instance.AddModel("Models/Fred/Fred", RenderManager.MaterialType.EnnemyLambert, Vector3.Zero, Vector3.Zero, Vector3.One);
            // Initial hover spot; copying it into _fred_position makes the phase 0 bob centre on Z
            // = 0.7.
            FredModel.Position = new Vector3(-4.5f,-5.5f, 0.7f);
            _fred_position = FredModel.Position;
            FredModel.Rotation_Z = -MathHelper.PiOver4;
            // Self-illumination stays off until ActiveFred turns it on.
            FredModel.CurrentSPGModel.EnableShadowCatching(false);
            FredModel.CurrentSPGModel.EnableSelfIllumeMap(false);
            FredModel.CurrentSPGModel.SetMeshSelfIllume("Eye",
                                                                RenderManager.Instance.Content.Load<Texture2D>("Models/Fred/Eye_illume2"));

            // Initialise the various arm transforms
            _original_left_arm_transform  = FredModel.CurrentSPGModel.CurrentModel.Bones["Left_Arm"]
                                                                         .Transform;
            _original_right_arm_transform = FredModel.CurrentSPGModel.CurrentModel.Bones["Right_Arm"]
                                                                         .Transform;

            _fred_reactor = RenderManager.Instance.AddParticlesSystem("Fred_Reactor_Small", new Vector3(0f,0f,0f));
            // KeepAlive with Play starts the reactor effect; ReactorPause, LerpFredZ and
            // PrepareJump later pause or restart it.
            _fred_reactor.KeepAlive = true;
            _fred_reactor.Play();
        }
        private void CustomActivity()
        {
            // While the parent enemy is inactive nothing updates: not the agent, the model nor the
            // trap.
            if(!((BaseEnemy)Parent).IsActive)
                return;

            _agent.Update();

            // Copies the agent's state so the base AI sees the same state.
            _current_state = (EnnemyState)_agent.CurrentState;

            Position = Parent.Position;
          
            // Re-applied every frame while IsDead is true, holding the agent in the dead state.
            if (IsDead)
                _agent.SetStateAndLock((int)EnnemyState.EN_STATE_DEAD, true);


            UpdateFred();
            
            // Trap cycle: on the first frame the boss shoots and the trap is prepared, then the
            // timer adds frame time; once it reaches 3 seconds a new orientation is picked and the
            // cycle is re-armed, firing again on the next frame.
            if (UseTrap)
            {
                if (_enable_trap)
                {
                    _trap_timer = 0f;
                    _enable_trap = false;
                    
                    Boss.ShootLaser(8f);
                    
                    BossGM.PrepareFredCheckerboardTrap(_vertical_trap);
                }

                if (_trap_timer >= 3f)
                {
                    // Even chance of a vertical or a horizontal trap next time.
                    _vertical_trap = (FlatRedBallServices.Random.NextDouble() >= 0.5);
                    _enable_trap = true;
                    return;
                }

                _trap_timer += TimeManager.SecondDifference;
            }
        }
        private void UpdateFred()
        {
            // Returns early until CustomInitialize has created the model.
            if(FredModel == null || FredModel.CurrentSPGModel == null) {
                return;
            }

            // Angle is -1 + 0.5·cos(10t), so it swings between -1.5 and -0.5 radians about every
            // 0.63 seconds; the right arm uses sine, a quarter cycle behind the left.
            if (AnimateFred)
            {
                // Apply a sinewave to the left and right arm rotations to
                // allow us to animate them in a way which resembles robot arms.
                FredModel.CurrentSPGModel.ModelTransforms[1] 
                    = Matrix.CreateRotationY(-1f + 0.5f * ((float)Math.Cos(TimeManager.CurrentTime * 10f)))
                      * _original_left_arm_transform;

                FredModel.CurrentSPGModel.ModelTransforms[2]
                    = Matrix.CreateRotationY(-1f + 0.5f * ((float)Math.Sin(TimeManager.CurrentTime * 10f)))
                      * _original_right_arm_transform;
            }
            else
            {
                // With animation off, both arms go back to the rest pose stored at startup.
                FredModel.CurrentSPGModel.ModelTransforms[1]
                    = _original_left_arm_transform;

                FredModel.CurrentSPGModel.ModelTransforms[2]
                    = _original_right_arm_transform;
            }

            float c, s;
            // In phase 3 the reactor follows the model 0.1 units behind it along its heading, with
            // no hover bob.
            if (_teleport_to_machine == 3)
            {
                c = (float)Math.Cos((double)FredModel.RotationZ);
                s = (float)Math.Sin((double)FredModel.RotationZ);
                _fred_reactor.SetPosition(new Vector3(FredModel.Position.X - 0.1f * c, FredModel.Position.Y - 0.1f * s, FredModel.Position.Z));
            }
            else if (_teleport_to_machine == 2)
            {
                
                // In phase 2 the model sits 0.4 units along the boss's negative Up axis, at a
                // fixed Z of 2.5, turned the same way as the boss; the reactor is left where it
                // was.
                FredModel.Position = Boss.Position - (Boss.Model.TransformationMatrix.Up * 0.4f);
                FredModel.Position.Z = 2.5f;
                FredModel.Rotation_Z = Boss.RotationZ;
                    
            }
            else
            {
                c = (float)Math.Cos((double)FredModel.RotationZ);
                s = (float)Math.Sin((double)FredModel.RotationZ);
                _fred_reactor.SetPosition(new Vector3(FredModel.Position.X - 0.1f * c, FredModel.Position.Y - 0.1f * s, FredModel.Position.Z));
            
                // Bob only in phase 0: amplitude 0.05 around the base Z, period about 1.26
                // seconds; in phase 1 LerpFredZ sets the position instead.
                if(_teleport_to_machine == 0) {
                    FredModel.Position.Z = _fred_position.Z + 0.05f * ((float)Math.Cos(TimeManager.CurrentTime * 5f));
                }
            }
        }
        public void ReactorPause()
        {
            _fred_reactor.Pause();
        }
        public void ReactorPlay()
        {
            _fred_reactor.Play();
        }
        private void CustomDestroy()
        {
        }
        private static void CustomLoadStaticContent(string contentManagerName) { }

        /// <summary>
        /// Sets X and Y to the same value, so motion is always along the diagonal; 2 gives a speed
        /// of about 2.83.
        /// </summary>
        public void SetVelocity(float velocity)
        {
            Parent.XVelocity = velocity;
            Parent.YVelocity = velocity;
        }

        /// <summary>
        /// Does nothing while paused; otherwise the orientation becomes a unit heading, e.g.
        /// orientation 0 with CurrentVelocity 2 gives XVelocity 2 and YVelocity 0.
        /// </summary>
        public void DoChase()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return;

            this.Chase(TargetPosition);

            _sight = new Vector2((float)Math.Cos(_orientation), (float)(Math.Sin(_orientation)));
            Parent.XVelocity = (_sight.X * (CurrentVelocity));
            Parent.YVelocity = (_sight.Y * (CurrentVelocity));
            Parent.RotationZ = _orientation;
        }

        public void UpdateOrientation(Vector3 target)
        {
            this.Chase(target);
            Parent.RotationZ = _orientation;
        }

        /// <summary>
        /// The parent takes the orientation from before this Chase call; the return value is
        /// OrientTo's result for the target.
        /// </summary>
        public bool MechaOrientTo(Vector3 target)
        {
            Parent.RotationZ = _orientation;
            this.Chase(target);
            return OrientTo(target);
        }

        public void SetTurnSpeed(float speed)
        {
            _max_turn_speed = speed;
        }

        /// <summary>
        /// Both ends have Z set to 0, so LerpPosition moves the parent only in the plane.
        /// </summary>
        public void PrepareLerp(Vector3 target)
        {
            _lerp_position = Parent.Position;
            _lerp_target = target;
            _lerp_amount = 0f;

            _lerp_target.Z = 0f;
            _lerp_position.Z = 0f;
        }
        /// <summary>
        /// Returns false without progress while paused; at 60 frames a second and LerpVelocity 0.25
        /// each frame adds about 0.004, so it reports true after roughly 240 frames.
        /// </summary>
        public bool LerpPosition()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return false;

            _lerp_amount += LerpVelocity * TimeManager.SecondDifference;
            Parent.Position = SPG_MathUtils.Vec3Lerp(_lerp_position, _lerp_target, _lerp_amount);

            return (_lerp_amount >= 1f);
        }

        /// <summary>
        /// Both ends are pinned to the hover height of 0.7.
        /// </summary>
        public void PrepareLerpFred(Vector3 target)
        {
            _lerp_position = FredModel.Position;
            _lerp_target = target;
            _lerp_amount = 0f;

            _lerp_target.Z =  0.7f;
            _lerp_position.Z = 0.7f;
        }
        /// <summary>
        /// Keeps the target's Z, clears the tilt and heading, and enters phase 1 so UpdateFred
        /// stops the bob.
        /// </summary>
        public void PrepareLerpFredZ(Vector3 target)
        {
            _lerp_position = FredModel.Position;
            _lerp_target = target;
        
            FredModel.Rotation_Z = 0;

            FredModel.Rotation_X = 0f;
            FredModel.Rotation_Y = 0f;

            _lerp_amount = 0f;

            _teleport_to_machine = 1;
        }
        /// <summary>
        /// Places the model first and moves the bob base with it, so the lerp starts from pos.
        /// </summary>
        public void PrepareLerpFredFrontCam(Vector3 pos, Vector3 target)
        {
            FredModel.Position = pos;
            _fred_position = FredModel.Position;
            _lerp_position = FredModel.Position;
            _lerp_target = target;
            _lerp_amount = 0f;
        }
        /// <summary>
        /// Turns the model to face the target and tilts it 0.375 radians toward its heading, worked
        /// out from RotationZ plus a quarter turn.
        /// </summary>
        public bool LerpFred()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return false;

            _lerp_amount += LerpVelocity * TimeManager.SecondDifference;
            
            FredModel.Position   = SPG_MathUtils.Vec3Lerp(_lerp_position, _lerp_target, _lerp_amount);
            FredModel.Rotation_Z = SPG_MathUtils.TurnToFace(FredModel.Position, _lerp_target,FredModel.Rotation_Z,1);

            FredModel.Rotation_X = 0.375f * (float)Math.Cos(MathHelper.PiOver2 + FredModel.RotationZ);
            FredModel.Rotation_Y = 0.375f * (float)Math.Sin(MathHelper.PiOver2 + FredModel.RotationZ);

            return (_lerp_amount >= 1f);
        }
        /// <summary>
        /// On reaching the target it stops the arms, pauses the reactor and enters phase 2, after
        /// which UpdateFred pins the model to the boss.
        /// </summary>
        public bool LerpFredZ()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return false;

            _lerp_amount += LerpVelocity * TimeManager.SecondDifference;

            FredModel.Position = SPG_MathUtils.Vec3Lerp(_lerp_position, _lerp_target, _lerp_amount);
            
            if (_lerp_amount >= 1f)
            {
                AnimateFred = false;
                _teleport_to_machine = 2;
                _fred_reactor.Pause();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Holds a fixed pose facing the front camera while the position moves.
        /// </summary>
        public bool LerpFredFrontCam()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return false;

            _lerp_amount += LerpVelocity * TimeManager.SecondDifference;

            FredModel.Position = SPG_MathUtils.Vec3Lerp(_lerp_position, _lerp_target, _lerp_amount);
            
            FredModel.Rotation_X = -1;
            FredModel.Rotation_Y = 0;
            FredModel.Rotation_Z = -1.5f ;

            return (_lerp_amount >= 1f);
        }

        /// <summary>
        /// Moves the bob base as well, so the next phase 0 bob centres on the new Z.
        /// </summary>
        public void SetFredPosition(Vector3 position)
        {
            FredModel.Position = position;
            _fred_position = FredModel.Position;
        }
        public void ActiveFred()
        {
            FredModel.CurrentSPGModel.EnableSelfIllumeMap(true);
        }

        /// <summary>
        /// Aims 2 units past the player in both X and Y, enters phase 3 and restarts the reactor
        /// paused in LerpFredZ.
        /// </summary>
        public void PrepareJump()
        {
            _jump_start = FredModel.Position;
            _jump_end =  BossGM.PlayerInstance.Position + 2f * new Vector3(1f,1f,0f);
            _jump_timer = 0f;
            _teleport_to_machine = 3;
            _fred_reactor.Play();
        }
        /// <summary>
        /// _jump_timer counts seconds, so the jump takes about 1 second: Z follows 8·sin(πt) + 0.7,
        /// peaking at 8.7 at t = 0.5 and landing at 0.7; the model spins 0.1 radians per axis each
        /// frame.
        /// </summary>
        public bool JumpOutMachine()
        {
            _jump_timer += TimeManager.SecondDifference;

            FredModel.Position.X = MathHelper.Lerp(_jump_start.X, _jump_end.X, _jump_timer);
            FredModel.Position.Y = MathHelper.Lerp(_jump_start.Y, _jump_end.Y, _jump_timer);
            FredModel.Position.Z = ((float)Math.Sin(MathHelper.Pi*_jump_timer)) * 8f + 0.7f;

            FredModel.Rotation_X += 0.1f;
            FredModel.Rotation_Y += 0.1f;
            FredModel.Rotation_Z += 0.1f;
            
            return (_jump_timer >= 1f);
        }
        /// <summary>
        /// Removes the reactor and the model from rendering, plays the explosion sound with the
        /// game's X and Y mapped to audio X and Z, and starts an explosion 0.5 above the jump
        /// landing point if an instance is available.
        /// </summary>
        public void ExploseFred()
        {
            RenderManager.Instance.RemoveParticle(_fred_reactor);
            RenderManager.Instance.RemoveModel(FredModel);
            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
            SP_Game.AudioManager.Play3DSound("Explosion");
        
            SPG_ParticleHandler ps = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
            
            if(ps != null) {
                ps.Play(_jump_end + new Vector3(0f,0f,0.5f));
            }
        }

        #endregion
    }
}
