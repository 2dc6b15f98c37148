/*
 * Runs a boss fight built from four tetromino wall agents that move over a grid of big squares
 * held by BossGM. Depending on the mode flags, the same agents form the boss's walls, then a
 * PacmanMode ring that moves from square to square, then are lifted away for PongMode. A
 * QuanticBossAgent is built with this instance and updated every frame, and its state is copied
 * into _current_state; the public step methods choose a square, prepare a lerp and lerp until they
 * return true. CustomActivity keeps collision shapes, 3D sound, the PacmanMode drawing, the
 * PongMode rise and the square-rotation trap up to date. Squares are one index into
 * BossGM.BigTetroList (index = column × 6 + row, a step up adding 1, a step right adding 6, 60
 * squares). Boss and BossGM must be assigned, and CustomInitialize must have run, before any of
 * these methods is used.
 */
using System.Collections.Generic;

namespace IxnoVik.Entities.AI
{
	public class QuanticBossAI : BaseAI, FlatRedBall.Graphics.IDestroyable
	{
        #region Attribute

        /// <summary>
        /// Seconds the trap waits, counted by _trap_timer, before it picks and starts the next
        /// rotation of all big squares.
        /// </summary>
        const   float TRAP_DURATION      =   3;
        const   float DEFAULT_SPEED      =   10.0f;
        /// <summary>
        /// Turn rate passed to TurnToFace in UpdateOrientation; PostInitialize also doubles it to
        /// set MaxTurnSpeed.
        /// </summary>
        const   float TURN_SPEED         =   0.25f;
        /// <summary>
        /// Width and height of the rectangle GetIndexByPosition tests around each big square's
        /// position.
        /// </summary>
        const   float SQUARE_LENGTH      =   5.5f;
        const   float SQUARE_HEIGHT      =   4.25f;
        const   float PACMAN_RADIUS      =   2.0f;
        const   float PONG_RADIUS        =   1;
        /// <summary>
        /// LerpPacmanVelocity stays between these bounds. The amount grows by velocity × seconds,
        /// so one square-to-square move takes 1 / velocity seconds: about 0.57 s at 1.75 and about
        /// 0.33 s at 3.
        /// </summary>
        const   float MAX_PACMAN_VELOCITY=   3;
        const   float MIN_PACMAN_VELOCITY=   1.75f;
        /// <summary>
        /// Count of wall agents in TetroAgent. Every loop over the agents uses it, while the
        /// PacmanMode drawing code uses indices 0 to 3 directly.
        /// </summary>
        const int NB_WALL_AGENT = 4;
        /// <summary>
        /// Both are public and never assigned in this class. Most phase methods dereference them
        /// without a null check, so they must be set before those methods are called.
        /// </summary>
        public IxnoVik.Entities.Enemies.QuanticBossEnemy Boss;
        public IxnoVik.Screens.QuanticBossScreen BossGM;
        /// <summary>
        /// UseTrap turns on the trap block at the end of CustomActivity. CanBeTouch gates
        /// ActivateEMP and ActivateSlow. IsEMP is raised by ActivateEMP and is never cleared here.
        /// </summary>
        public bool  UseTrap, CanBeTouch, IsEMP;
        /// <summary>
        /// The PacmanMode shape is only redrawn while PacmanMode and PacmanReady are both true.
        /// PongReady is set by CustomActivity once the lifted walls reach a height of 100.
        /// </summary>
        public bool PacmanReady, PongReady;
        /// <summary>
        /// ChooseDestination adds 1 for each step, and adds 4 (the starting MaxMoves) when the
        /// target sits just outside the boss's square block. MaxMoves starts at 4.
        /// </summary>
        public int NbMoves, MaxMoves;
        public int NbHitPhase1;
        /// <summary>
        /// Fractions of a move per second. LerpVelocity starts at 0, so LerpPosition and LerpFinal
        /// do not advance until another caller sets it.
        /// </summary>
        public float LerpVelocity, LerpPacmanVelocity;
        /// <summary>
        /// The Hit*Wall methods index this list with a TetrominoMode value cast to int. The add
        /// order in CustomInitialize (East, West, North, South) has to match those values.
        /// </summary>
        public List<Enemies.TetrominoAgent> TetroAgent;
        /// <summary>
        /// Square the boss stands on or is heading to, as an index into BossGM.BigTetroList. It is
        /// -1 until PrepareIndex sets it to 28.
        /// </summary>
        public int AI_Index;
        /// <summary>
        /// Previous square in phase 2. It is used to fade that square and, at junction squares, to
        /// decide which way to turn.
        /// </summary>
        int _last_AI_index;
        public bool PacmanMode;
        /// <summary>
        /// Square the PacmanMode shape is heading to, on the same 6-per-column grid. It starts at
        /// square 0.
        /// </summary>
        public int Pacman_Index;
        int _last_pacman_index;
        public bool PongMode;
        public bool RPSMode;
        /// <summary>
        /// Set once by Finish, together with every agent being forced into Exploding.
        /// </summary>
        public bool FinishTetro;
        // Agent
        QuanticBossAgent _agent;

        // Audio
        Microsoft.Xna.Framework.Audio.AudioListener _listener;
        /// <summary>
        /// Reused every frame by Apply3D. The arena's X and Y are mapped to the audio X and Z, and
        /// the audio height is 0.
        /// </summary>
        Microsoft.Xna.Framework.Audio.AudioEmitter _emitter;

        /// <summary>
        /// Progress from 0 to 1 of the current boss move between _lerp_position and _lerp_target.
        /// Reaching 1 or more ends the move.
        /// </summary>
        float _lerp_amount;
        Microsoft.Xna.Framework.Vector3 _lerp_position, _lerp_target;
        // Pacman Attributes
        Microsoft.Xna.Framework.Vector3 _lerp_pacman_position, _lerp_pacman_target;
        /// <summary>
        /// Progress of the PacmanMode move between _lerp_pacman_position and _lerp_pacman_target.
        /// It is advanced only by LerpPacmanPosition.
        /// </summary>
        float _lerp_pacman_amount;
        /// <summary>
        /// Two extra tetromino models that fill the closed mouth of the PacmanMode shape. Whenever
        /// they are not needed they are parked at (100, 100, 100).
        /// </summary>
        NorroLor.SPG_ModelDrawableBatch fake_paku_batch1, fake_paku_batch2;
            
        /// <summary>
        /// Direction of the last grid step. It becomes Way.None when an up or down step is blocked,
        /// which tells the choose methods to fall back to a sideways step.
        /// </summary>
        Way _way;
        /// <summary>
        /// Height of the wall pieces while they rise for PongMode. It starts at 0.75, the same Z
        /// the PacmanMode pieces use, and grows by 30 per second.
        /// </summary>
        float _high;
        /// <summary>
        /// Start angle of the PacmanMode arc. The mouth gap is centred on this angle minus π/4, so
        /// π/4 makes the mouth face +X. The other directions are 3π/4 for +Y, -3π/4 for -X and -π/4
        /// for -Y.
        /// </summary>
        float _pac_orientation;
        /// <summary>
        /// Seconds since the PacmanMode mouth last opened or closed.
        /// </summary>
        float _timer;
        /// <summary>
        /// Radius of the ring of pieces around _pacman_position.
        /// </summary>
        float _radius;
        /// <summary>
        /// Trap state: the seconds waited so far, whether a rotation is in progress, and whether
        /// the current rotation is vertical or horizontal.
        /// </summary>
        float _trap_timer;
        bool _enable_trap;
        bool _vertical_trap;
        /// <summary>
        /// Centre of the PacmanMode shape. It drives the piece positions, collision circle 5,
        /// rectangle 4 and the loop sound emitter.
        /// </summary>
        Microsoft.Xna.Framework.Vector3 _pacman_position;
        /// <summary>
        /// Square where the last PacmanMode move ended; LerpPacmanPosition sets it.
        /// </summary>
        int _hit_index;
        bool _open_pac_mouth;
        /// <summary>
        /// Direction flags for phase 2. ChooseDestinationPhase2 resets them only on junction
        /// squares, so everywhere else the boss keeps the last direction.
        /// </summary>
        bool _go_right, _go_left, _go_up, _go_down;
        /// <summary>
        /// Keeps PongMode slowing from being applied twice, so that StopSlow can divide by exactly
        /// the factor ActivateSlow multiplied in.
        /// </summary>
        bool _is_slow;
        // Sound
        public Microsoft.Xna.Framework.Audio.Cue _sound_loop;
        /// <summary>
        /// Asks the trap block to start the slab-flip loop while it waits. The block clears it when
        /// a rotation begins.
        /// </summary>
        public bool _play_sound;

        /// <summary>
        /// Shared by all instances: a lock for registering the unload method, and flags that make
        /// LoadStaticContent do its work only once per load/unload cycle.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Hides the base property but reads and writes the same static value, so setting it here
        /// also changes BaseAI.ContentManagerName.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }
        #endregion

        #region Initialisation
		/// <summary>
		/// Initializes a new instance of the QuanticBossAI class.
		/// </summary>
		public QuanticBossAI(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

        public QuanticBossAI(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            // Because the property is static, this changes the name for every QuanticBossAI and
            // every BaseAI user.
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content is loaded before the base initialisation runs.
            LoadStaticContent(ContentManagerName);
            
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // The layer is stored before the base add so that anything added by the base or by
            // CustomInitialize can find it. CustomInitialize runs last, once the entity is
            // registered.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            
            CustomInitialize();
        }

        // This gets called when there's an add method call.  Entities don't get activities automatically because they themselves
        // aren't Screens.  The factory will call this as it does for human-created code.
        public override void Activity()
        {
            // Base activity runs first, then the boss logic in CustomActivity.
            base.Activity();
            
            CustomActivity();
        }

        public override void Destroy()
        {
            // CustomDestroy runs after the base teardown and only stops the loop cue.
            base.Destroy();
            
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();

            // These steering values replace the ones the base set in its own PostInitialize. With
            // both wandering turn coefficients at 0, wandering adds no extra turn.
            MaxSpeed        = 20.0f;         //  MaxSpeed;
            MaxTurnSpeed    = TURN_SPEED * 2;       //  MaxTurnSpeed;
            CircleDistance  = 20;                   //  CircleDistance;
            CircleRadius    = 3.0f;                 //  CircleRadius;
            WanderTimeOut   = 2.0f;
            WanderingTurnSpeedCoeff = 0;            //  WanderTurnSpeedCoeff;
            WanderingTurnSpeedCoeffLim = 0;         //  MaxWanderTurnSpeedCoeff;
            EMPDuration     = 3;                    //  EMPDuration;
        }

        /// <summary>
        /// Set self position to 0 and all parents' relative position to its value
        /// </summary>
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float RotationXInverted = RotationX;
            float RotationYInverted = RotationY;
            float RotationZInverted = RotationZ;
            float PositionXInverted = X;
            float PositionYInverted = Y;
            float PositionZInverted = Z;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            X = PositionXInverted;
            Y = PositionYInverted;
            Z = PositionZInverted;
            RotationX = RotationXInverted;
            RotationY = RotationYInverted;
            RotationZ = RotationZInverted;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();

            // Dependencies are forced to update before the entity is handed to the SpriteManager
            // as manually updated, so its last computed transform is current.
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// The name is always updated. Everything else runs only while IsStaticContentLoaded is
        /// false, which happens once until UnloadStaticContent clears it.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;

            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload callback is registered only for a content manager other than the
                    // global one, and only once; the lock guards the registration flag.
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("QuanticBossAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                bool bToReturn = false;
                if (bToReturn && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("QuanticBossAIStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                } // Generated Shared Assets
                // Called once per load cycle with the current content manager name.
                CustomLoadStaticContent(ContentManagerName);
            }
        }

        /// <summary>
        /// Called by the content manager when it unloads. Clearing both flags makes the next
        /// LoadStaticContent load and register again.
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

        #region Activity
        /// <summary>
        /// Called from AddToManagers. It builds the agent, the four wall agents, the two extra
        /// models and the audio objects, and resets every phase flag and index.
        /// </summary>
        void CustomInitialize()
        {
            // Init agent
            _agent = new QuanticBossAgent(this);
            // The agent is created with this instance and initialised before any other field is
            // reset here.
            _agent.Init();

            // Previous variable
            UseTrap                     =   false;
            CanBeTouch                  =   true;
            IsEMP                       =   false;
            FinishTetro                 =   false;

            LerpVelocity                =   0;
            _lerp_amount                =   0;
            _lerp_position              =   Microsoft.Xna.Framework.Vector3.Zero;
            _lerp_target                =   Microsoft.Xna.Framework.Vector3.Zero;

            // PacmanMode moves start at the slowest speed until CustomActivity raises it from
            // Boss.GetPacmanAmount.
            LerpPacmanVelocity          =   MIN_PACMAN_VELOCITY;
            _lerp_pacman_position       =   Microsoft.Xna.Framework.Vector3.Zero;
            _lerp_pacman_target         =   Microsoft.Xna.Framework.Vector3.Zero;
            _lerp_pacman_amount         =   0;

            // -1 marks "no square yet"; ChooseDestinationPhase2 checks _last_AI_index against it
            // before fading.
            AI_Index                    =   -1;
            _last_AI_index              =   -1;
            Pacman_Index                =   0;
            _last_pacman_index          =   0;
            _hit_index                  =   0;
            NbHitPhase1                 =   0;
            _is_slow                    =   false;

            _play_sound                 =   false;

            // The capacity matches the four agents added below.
            TetroAgent = new List<Enemies.TetrominoAgent>(NB_WALL_AGENT);

            // Each agent is initialised with this instance and one wall mode. The add order fixes
            // each agent's list index, which the collision code and the Hit*Wall methods rely on.
            Enemies.TetrominoAgent ta                   =   new Enemies.TetrominoAgent();
            ta.Init(this, Enemies.TetrominoMode.WallEast);
            TetroAgent.Add(ta);

            ta                                          =   new Enemies.TetrominoAgent();
            ta.Init(this, Enemies.TetrominoMode.WallWest);
            TetroAgent.Add(ta);

            ta                                          =   new Enemies.TetrominoAgent();
            ta.Init(this, Enemies.TetrominoMode.WallNorth);
            TetroAgent.Add(ta);

            ta                                          =   new Enemies.TetrominoAgent();
            ta.Init(this, Enemies.TetrominoMode.WallSouth);
            TetroAgent.Add(ta);

            // Two extra copies of the tetromino model, scaled by 1.25 and loaded from the enemies
            // content, used only to fill the closed PacmanMode mouth.
            fake_paku_batch1                            =   IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Enemies/Tetromino",
                                                                                                   IxnoVik.GraphicEngine.RenderManager.MaterialType.EnnemyLambert,
                                                                                                                      Microsoft.Xna.Framework.Vector3.Zero,
                                                                                                                      Microsoft.Xna.Framework.Vector3.Zero,
                                                                                                                      new Microsoft.Xna.Framework.Vector3(1.25f),
                                              (Microsoft.Xna.Framework.Content.ContentManager)IxnoVik.Screens.GameplayScreen.EnemiesContent);
            fake_paku_batch2                            =   IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Enemies/Tetromino",
                                                                                               IxnoVik.GraphicEngine.RenderManager.MaterialType.EnnemyLambert,
                                                                                                                  Microsoft.Xna.Framework.Vector3.Zero,
                                                                                                                  Microsoft.Xna.Framework.Vector3.Zero,
                                                                                                                  new Microsoft.Xna.Framework.Vector3(1.25f),
                                              (Microsoft.Xna.Framework.Content.ContentManager)IxnoVik.Screens.GameplayScreen.EnemiesContent);
            // Parked at (100, 100, 100) until needed, with the texture stretched to half width on
            // X.
            fake_paku_batch1.Position                   =   new Microsoft.Xna.Framework.Vector3(100);
            fake_paku_batch1.CurrentSPGModel.TextureScale(new Microsoft.Xna.Framework.Vector2(0.5f, 1.0f));
            fake_paku_batch2.Position                   =   new Microsoft.Xna.Framework.Vector3(100);
            fake_paku_batch2.CurrentSPGModel.TextureScale(new Microsoft.Xna.Framework.Vector2(0.5f, 1.0f));

            // The starting direction is Left, and MaxMoves starts at 4.
            _way                                        =   Way.Left;
            NbMoves                                     =   0;
            MaxMoves                                    =   4;

            // Pacman Mode
            _pac_orientation                            =   Microsoft.Xna.Framework.MathHelper.PiOver4;
            // The PacmanMode state starts idle, facing π/4 (mouth toward +X), with a ring radius
            // of 2 and the Pong rise height at 0.75.
            _pacman_position                            =   Microsoft.Xna.Framework.Vector3.Zero;
            _radius                                     =   2.0f;
            _open_pac_mouth                             =   false;
            _timer                                      =   0;
            PacmanMode                                  =   false;
            _high                                       =   0.75f;
            _go_right                                   =   false;
            _go_left                                    =   false;
            _go_up                                      =   false;
            _go_down                                    =   false;
            PongMode                                    =   false;
            RPSMode                                     =   false;
            PacmanReady                                 =   false;
            PongReady                                   =   false;

            // New audio objects, reused every frame to place the loop cues in 3D.
            _emitter = new Microsoft.Xna.Framework.Audio.AudioEmitter();
            _listener = new Microsoft.Xna.Framework.Audio.AudioListener();
        }

        /// <summary>
        /// Starts PacmanMode at square 0 with a fresh mouth timer. Boss must already hold at least
        /// six collision circles.
        /// </summary>
        public void InitializePacman()
        {
            _timer                                      =   0;
            // The shape starts on the centre of square 0. The last index is reset too, so the
            // first ChoosePacmanDestination fades square 0.
            _pacman_position                            =   BossGM.BigTetroList[0].Position;
            Pacman_Index                                =   0;
            _last_pacman_index                          =   0;

            // Circle 0 grows to 2.5, and circle 5 becomes the PacmanMode hit circle of radius 2,
            // moved onto the shape's centre.
            Boss.Collision.Circles[0].Radius            =   2.5f;
            Boss.Collision.Circles[5].Radius            =   2.0f;
            Boss.Collision.Circles[5].Position          =   _pacman_position;

            // Each wall agent is forced into PacmanReady and locked there.
            for (int i = 0; i < NB_WALL_AGENT; ++i)
                TetroAgent[i].ForceSetStateAndLock((int)Enemies.EachTetrominoState.PacmanReady, true);
        }

        /// <summary>
        /// Switches from PacmanMode to PongMode. Circles 0 and 1 become radius-1 circles on the
        /// boss, and every other circle is parked at 1000 on each axis with radius 0.8.
        /// </summary>
        public void InitializePong()
        {
            PongMode                                    =   true;
            PacmanMode                                  =   false;
            Boss.Collision.Circles[0].Position          =   this.Position;
            Boss.Collision.Circles[1].Position          =   this.Position;
            for (int i = 2; i < Boss.Collision.Circles.Count; ++i)
            {
                Boss.Collision.Circles[i].Position      =   new Microsoft.Xna.Framework.Vector3(1000);
                Boss.Collision.Circles[i].Radius        =   0.8f;
            }
            Boss.Collision.Circles[0].Radius            =   1.0f;
            Boss.Collision.Circles[1].Radius            =   1.0f;
            // The Pong position starts where the boss stands.
            Boss.PongPosition                           =   this.Position;
        }

        /// <summary>
        /// Doubles each wall agent's scale and locks it in PongReady, hides both extra models, and
        /// stops the trap loop cue if one exists.
        /// </summary>
        public void SetPongReady()
        {
            for (int i = 0; i < NB_WALL_AGENT; ++i)
            {
                TetroAgent[i].SetScale(2.0f);
                TetroAgent[i].ForceSetStateAndLock((int)Enemies.EachTetrominoState.PongReady, true);
            }
            fake_paku_batch1.Visible                    =   false;
            fake_paku_batch2.Visible                    =   false;
            if (_sound_loop != null)
                _sound_loop.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
        }

        /// <summary>
        /// Sets FinishTetro and locks every wall agent in Exploding.
        /// </summary>
        public void Finish()
        {
            FinishTetro                                 =   true;

            for (int i = 0; i < NB_WALL_AGENT; ++i)
                TetroAgent[i].ForceSetStateAndLock((int)Enemies.EachTetrominoState.Exploding, true);
        }

        /// <summary>
        /// Bounces collision circle 0 off the player's collision, passing masses 0 and 1 and an
        /// elasticity of 1. Then it copies the circle's position to the boss, so in PongMode the
        /// circle leads the boss.
        /// </summary>
        public void UpdateBounce()
        {
            // Test collision boss
            if (Boss.Collision.Circles[0].CollideAgainstBounce(
                            BossGM.PlayerCollision,
                            0,
                            1,
                            1))
            {
                // A hit shakes the camera for 0.25 with a power of 0.5.
                BossGM.CameraShake          = 0.25f;
                BossGM.CameraShakePower     = 0.5f;

                // The 3D rebound sound is placed at the parent's X and Y, mapped to the audio X
                // and Z.
                SP_Game.AudioManager.EmitterPosition    =   new Microsoft.Xna.Framework.Vector3(Parent.X, 0, Parent.Y);
                SP_Game.AudioManager.Play3DSound("Boss06_Phase03_Rebound_01");
            }

            Boss.Position                               =   Boss.Collision.Circles[0].Position;  // transfert boss position to real boss
        }

        /// <summary>
        /// Chooses the first phase 2 direction from the current square. Above 29 it goes right and
        /// otherwise left; for example square 35 goes right and square 23 goes left.
        /// </summary>
        public void SetPhase2StartDestination()
        {
            if (AI_Index > 29)
                _go_right       =   true;
            else
                _go_left        =   true;
        }

        /// <summary>
        /// Lays out the PacmanMode shape once at _pacman_position with the current orientation,
        /// then parks both extra models.
        /// </summary>
        public void BuildPacman()
        {
            float orientation                   =   0;
            // Twelve pieces (four per agent 0 to 2) sit on the circle at π/8 steps from
            // _pac_orientation, so they span 11π/8 and leave a gap of 5π/8 for the mouth.
            for (int i = 0; i < 12; ++i)
            {
                // i = 0 puts agent 0's piece 0 at the start angle; i = 11 ends at the start angle
                // + 11π/8.
                orientation     =   _pac_orientation + i * (Microsoft.Xna.Framework.MathHelper.Pi / 8);
                if (i < 4)
                {
                    TetroAgent[0].TetroList[i].Position.X        =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
                    TetroAgent[0].TetroList[i].Position.Y        =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;
                }
                else if (i < 8)
                {
                    TetroAgent[1].TetroList[i - 4].Position.X    =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
                    TetroAgent[1].TetroList[i - 4].Position.Y    =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;
                }
                else
                {
                    TetroAgent[2].TetroList[i - 8].Position.X    =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
                    TetroAgent[2].TetroList[i - 8].Position.Y    =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;
                }
            }
            // Agent 3 draws the mouth edges: one piece one unit out along the start angle, one at
            // the centre, and two along the start angle + 3π/2 (one unit out and at the ring
            // radius).
            orientation                             =   _pac_orientation;
            TetroAgent[3].TetroList[3].Position.X   =   _pacman_position.X + (float)System.Math.Cos(orientation);
            TetroAgent[3].TetroList[3].Position.Y   =   _pacman_position.Y + (float)System.Math.Sin(orientation);
            TetroAgent[3].TetroList[2].Position.X   =   _pacman_position.X;
            TetroAgent[3].TetroList[2].Position.Y   =   _pacman_position.Y;
            orientation                             =   _pac_orientation + Microsoft.Xna.Framework.MathHelper.PiOver4 * 6;
            TetroAgent[3].TetroList[1].Position.X   =   _pacman_position.X + (float)System.Math.Cos(orientation);
            TetroAgent[3].TetroList[1].Position.Y   =   _pacman_position.Y + (float)System.Math.Sin(orientation);
            TetroAgent[3].TetroList[0].Position.X   =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
            TetroAgent[3].TetroList[0].Position.Y   =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;

            // The extra models are only used when the mouth is closed, so they are parked here.
            fake_paku_batch1.Position               =   new Microsoft.Xna.Framework.Vector3(100);
            fake_paku_batch2.Position               =   new Microsoft.Xna.Framework.Vector3(100);
        }

        /// <summary>
        /// Moves all four agents toward their PacmanMode places with the same two arguments. The
        /// &amp;&amp; short-circuits, so an agent's PlacePacman is only called once every agent
        /// before it has returned true in that call.
        /// </summary>
        public bool PlacePacman()
        {
            if (TetroAgent[0].PlacePacman(30, 0.75f)    &&
                TetroAgent[1].PlacePacman(30, 0.75f)    &&
                TetroAgent[2].PlacePacman(30, 0.75f)    &&
                TetroAgent[3].PlacePacman(30, 0.75f))
                return true;
            return false;
        }

        /// <summary>
        /// Tells the screen the phase is over, makes every wall explode, then locks the agent in
        /// its Dead state.
        /// </summary>
        public void SetDead()
        {
            BossGM.FinishState();
            Finish();
            _agent.SetStateAndLock((int)EnnemyState.Dead, true);
        }

        /// <summary>
        /// Runs every frame after the base activity, while the parent enemy is active.
        /// </summary>
        void CustomActivity()
        {
            // The parent must be a BaseEnemy. When it is inactive, nothing below runs, including
            // the collision and agent updates.
            if (!(Parent as Enemies.BaseEnemy).IsActive)
                return;

            // Collision shapes are placed from Position before this frame's copy from the parent
            // below, so they follow the boss one frame late.
            UpdateTetrominoCollision();

            _agent.Update();
            // The agent's integer state is mirrored into the base _current_state, which
            // ActivateEMP checks.
            _current_state                              =   (EnnemyState)_agent.CurrentState;

            for (int i = 0; i < NB_WALL_AGENT; ++i)
                TetroAgent[i].Update();

            // The AI's own position follows the parent enemy, which the lerp methods move.
            Position                                    =   Parent.Position;        // transfert boss position to real boss

            #region Sounds
            // And update the cue (not the janken duel's ambience loop, a 2D cue the agent holds from its death on)
            if (_agent.CurrentState != (int)EnnemyState.Dead && _agent.CurrentState != (int)EnnemyState.Falling && !RPSMode && _agent._sound_loop != null)
            {
                // The listener is taken from the audio manager and the emitter from the parent's X
                // and Y, mapped to the audio X and Z.
                _listener.Position = SP_Game.AudioManager.ListenerPosition;
                _emitter.Position = new Microsoft.Xna.Framework.Vector3(Parent.X, 0, Parent.Y);

                _agent._sound_loop.Apply3D(_listener, _emitter);
            }

            // The trap loop cue, when present in PacmanMode, follows the PacmanMode shape rather
            // than the boss.
            if (_sound_loop != null && PacmanMode)
            {
                _listener.Position = SP_Game.AudioManager.ListenerPosition;
                _emitter.Position = new Microsoft.Xna.Framework.Vector3(_pacman_position.X, 0, _pacman_position.Y);

                _sound_loop.Apply3D(_listener, _emitter);
            }
            #endregion

            #region Pacman Mode
            // Redraws the PacmanMode shape every frame at _pacman_position and animates the mouth.
            if (PacmanMode && PacmanReady)
            {
                // Values outside (0, 1] keep the previous speed. For example 0.5 gives Lerp(1.75,
                // 3, 0.5) = 2.375, so a move then takes about 0.42 s.
                float pourcentage   =   Boss.GetPacmanAmount();
                if (pourcentage > 0 && pourcentage <= 1)
                    LerpPacmanVelocity  =   Microsoft.Xna.Framework.MathHelper.Lerp(MIN_PACMAN_VELOCITY, MAX_PACMAN_VELOCITY, pourcentage);

                // The check runs before the increment, so the mouth flips on the first frame at or
                // past 0.5 s and the timer restarts from 0.
                if (_timer >= 0.5f)
                {
                    _timer                              =   0;
                    _open_pac_mouth                     =   !_open_pac_mouth;
                }
                _timer                                  +=  FlatRedBall.TimeManager.SecondDifference;

                float orientation                       =   0;
                // The same twelve-piece arc as BuildPacman, with each piece's height fixed at
                // 0.75.
                for (int i = 0; i < 12; ++i)
                {
                    orientation     =   _pac_orientation + i * (Microsoft.Xna.Framework.MathHelper.Pi / 8);
                    if (i < 4)
                    {
                        TetroAgent[0].TetroList[i].Position.X        =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
                        TetroAgent[0].TetroList[i].Position.Y        =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;
                        TetroAgent[0].TetroList[i].Position.Z        =   0.75f;
                    }
                    else if (i < 8)
                    {
                        TetroAgent[1].TetroList[i - 4].Position.X    =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
                        TetroAgent[1].TetroList[i - 4].Position.Y    =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;
                        TetroAgent[1].TetroList[i - 4].Position.Z    =   0.75f;
                    }
                    else
                    {
                        TetroAgent[2].TetroList[i - 8].Position.X    =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
                        TetroAgent[2].TetroList[i - 8].Position.Y    =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;
                        TetroAgent[2].TetroList[i - 8].Position.Z    =   0.75f;
                    }
                }

                // Open mouth: agent 3 draws the two edges of the gap instead of closing the ring.
                if (_open_pac_mouth)
                {
                    orientation                             =   _pac_orientation;
                    TetroAgent[3].TetroList[3].Position.X   =   _pacman_position.X + (float)System.Math.Cos(orientation);
                    TetroAgent[3].TetroList[3].Position.Y   =   _pacman_position.Y + (float)System.Math.Sin(orientation);
                    TetroAgent[3].TetroList[3].Position.Z   =   0.75f;
                    TetroAgent[3].TetroList[1].Position.X   =   _pacman_position.X;
                    TetroAgent[3].TetroList[1].Position.Y   =   _pacman_position.Y;
                    TetroAgent[3].TetroList[1].Position.Z   =   0.75f;
                    orientation                             =   _pac_orientation + Microsoft.Xna.Framework.MathHelper.PiOver4 * 6;
                    TetroAgent[3].TetroList[2].Position.X   =   _pacman_position.X + (float)System.Math.Cos(orientation);
                    TetroAgent[3].TetroList[2].Position.Y   =   _pacman_position.Y + (float)System.Math.Sin(orientation);
                    TetroAgent[3].TetroList[2].Position.Z   =   0.75f;
                    TetroAgent[3].TetroList[0].Position.X   =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
                    TetroAgent[3].TetroList[0].Position.Y   =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;
                    TetroAgent[3].TetroList[0].Position.Z   =   0.75f;
                    // The extra models are parked while the mouth is open.
                    fake_paku_batch1.Position               =   new Microsoft.Xna.Framework.Vector3(100);
                    fake_paku_batch2.Position               =   new Microsoft.Xna.Framework.Vector3(100);
                }
                else
                {
                    // Closed mouth: agent 3 puts its four pieces at the start angle + 3π/2, 13π/8,
                    // 7π/4 and 15π/8, continuing the twelve π/8 steps to a full ring of sixteen.
                    orientation                             =   _pac_orientation + Microsoft.Xna.Framework.MathHelper.PiOver4 * 6;
                    TetroAgent[3].TetroList[3].Position.X   =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
                    TetroAgent[3].TetroList[3].Position.Y   =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;
                    TetroAgent[3].TetroList[3].Position.Z   =   0.75f;
                    orientation                             =   _pac_orientation + Microsoft.Xna.Framework.MathHelper.PiOver4 * 6 + Microsoft.Xna.Framework.MathHelper.Pi / 8;
                    TetroAgent[3].TetroList[1].Position.X   =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
                    TetroAgent[3].TetroList[1].Position.Y   =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;
                    TetroAgent[3].TetroList[1].Position.Z   =   0.75f;
                    orientation                             =   _pac_orientation + Microsoft.Xna.Framework.MathHelper.PiOver4 * 7;
                    TetroAgent[3].TetroList[2].Position.X   =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
                    TetroAgent[3].TetroList[2].Position.Y   =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;
                    TetroAgent[3].TetroList[2].Position.Z   =   0.75f;
                    orientation                             =   _pac_orientation + Microsoft.Xna.Framework.MathHelper.PiOver4 * 7 + Microsoft.Xna.Framework.MathHelper.Pi / 8;
                    TetroAgent[3].TetroList[0].Position.X   =   _pacman_position.X + (float)System.Math.Cos(orientation) * _radius;
                    TetroAgent[3].TetroList[0].Position.Y   =   _pacman_position.Y + (float)System.Math.Sin(orientation) * _radius;
                    TetroAgent[3].TetroList[0].Position.Z   =   0.75f;
                    // The extra models fill the inside of the closed ring: one at the centre and
                    // one unit out along the start angle + 7π/4.
                    fake_paku_batch1.Position.X             =   _pacman_position.X;
                    fake_paku_batch1.Position.Y             =   _pacman_position.Y;
                    fake_paku_batch1.Position.Z             =   0.75f;
                    orientation                             =   _pac_orientation + Microsoft.Xna.Framework.MathHelper.PiOver4 * 7;
                    fake_paku_batch2.Position.X             =   _pacman_position.X + (float)System.Math.Cos(orientation);
                    fake_paku_batch2.Position.Y             =   _pacman_position.Y + (float)System.Math.Sin(orientation);
                    fake_paku_batch2.Position.Z             =   0.75f;
                }
            }
            #endregion

            #region Pong Mode
            else if (PongMode && !PongReady)
            {
                // From 0.75, rising at 30 per second, the walls reach 100 in about (100 − 0.75) /
                // 30 ≈ 3.3 s.
                _high                                   +=  30 * FlatRedBall.TimeManager.SecondDifference;

                for (int i = 0; i < NB_WALL_AGENT; ++i)
                {
                    for (int j = 0; j < 4; ++j)
                        TetroAgent[i].TetroList[j].Position.Z = _high;
                }
                fake_paku_batch1.Position.Z             =   _high;
                fake_paku_batch2.Position.Z             =   _high;
                // PongReady stays true from here on, which ends the rise because this branch needs
                // it false.
                if (_high >= 100)
                    PongReady                           =   true;
            }
            #endregion

            #region Trap
            // Trap cycle: wait TRAP_DURATION seconds, pick a rotation axis at random, then call
            // the rotation every frame until the screen reports it has finished.
            if (UseTrap)
            {
                // When phase is over, launch the next trap
                if (_enable_trap)
                {
                    // Clearing the request here makes a new loop cue start only after another
                    // caller sets _play_sound again.
                    _play_sound                         =   false;

                    // The rotation method is called once per frame. Its true result marks the end
                    // of the rotation and restarts the wait from 0.
                    if (_vertical_trap && BossGM.RotateAllBigTetrominoVertical())
                    {
                        _trap_timer                     =   0;
                        _enable_trap                    =   false;
                    }
                    else if (!_vertical_trap && BossGM.RotateAllBigTetrominoHorizontal())
                    {
                        _trap_timer                     =   0;
                        _enable_trap                    =   false;
                    }
                }
                // Else check if we must prepare new trap
                else
                {
                    // The loop cue starts only when requested and when no cue is held.
                    if (_play_sound && _sound_loop == null)
                        _sound_loop = SP_Game.AudioManager.PlayLoopSound("Boss07_Slab_Flip_01");

                    // For example, at 60 frames per second the timer passes 3 after about 180
                    // frames; that frame picks the axis instead of adding time.
                    if (_trap_timer >= TRAP_DURATION)
                    {
                        // NextDouble() >= 0.5 chooses vertical, which makes the two axes equally
                        // likely.
                        _vertical_trap                  =   FlatRedBall.FlatRedBallServices.Random.NextDouble() >= 0.5;
                        // Squares are reset and both rotations are prepared, even though only the
                        // chosen one runs.
                        BossGM.ResetAllBigTetromino();
                        BossGM.PrepareRotateAllBigTetrominoVertical();
                        BossGM.PrepareRotateAllBigTetrominoHorizontal();
                        _enable_trap                    =   true;

                        // The cue is stopped when a rotation starts.
                        if (_sound_loop != null)
                            _sound_loop.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
                    }
                    else
                        _trap_timer                     +=  FlatRedBall.TimeManager.SecondDifference;
                }
            }
            #endregion
        }

        /// <summary>
        /// Places Boss's collision shapes for the current mode. Any shape that should take no part
        /// is moved to 1000 on each axis.
        /// </summary>
        public void UpdateTetrominoCollision()
        {
            #region Story Mode
            // On the screen named Stage7Screen, or while RPSMode is on, only circle 0 is kept, on
            // the boss; every other circle and rectangle is parked.
            if (IxnoVik.GlobalDataClasses.GlobalDatas.Instance.CurrentStage == "Stage7Screen" || RPSMode)
            {
                Boss.Collision.Circles[0].Position      =   Position;
                for (int i = 1; i < Boss.Collision.Circles.Count; ++i)
                {
                    Boss.Collision.Circles[i].Position  =   new Microsoft.Xna.Framework.Vector3(1000);
                }
                for (int i = 0; i < Boss.Collision.AxisAlignedRectangles.Count; ++i)
                {
                    Boss.Collision.AxisAlignedRectangles[i].Position = new Microsoft.Xna.Framework.Vector3(1000);
                }
            }
            #endregion
            #region Pacman
            else if (PacmanMode)
            {
                // Circle 0 stays on the boss and every other circle is parked first; circle 5 is
                // placed after the loop, so this order is needed.
                Boss.Collision.Circles[0].Position      =   Position;
                for (int i = 1; i < Boss.Collision.Circles.Count; ++i)
                {
                    Boss.Collision.Circles[i].Position  =   new Microsoft.Xna.Framework.Vector3(1000);
                }
                // Rectangles 0 to 3 are parked. Rectangle 4 and circle 5 both follow the
                // PacmanMode centre, moved 0.15 down on Y.
                Boss.Collision.AxisAlignedRectangles[0].Position    =   new Microsoft.Xna.Framework.Vector3(1000);
                Boss.Collision.AxisAlignedRectangles[1].Position    =   new Microsoft.Xna.Framework.Vector3(1000);
                Boss.Collision.AxisAlignedRectangles[2].Position    =   new Microsoft.Xna.Framework.Vector3(1000);
                Boss.Collision.AxisAlignedRectangles[3].Position    =   new Microsoft.Xna.Framework.Vector3(1000);
                Boss.Collision.Circles[5].Position                  =   _pacman_position - 0.15f * Microsoft.Xna.Framework.Vector3.UnitY;
                Boss.Collision.AxisAlignedRectangles[4].Position    =   _pacman_position - 0.15f * Microsoft.Xna.Framework.Vector3.UnitY;
            }
            #endregion
            #region Pong
            else if (PongMode)
            {
                // Every rectangle and circles 2 to 4 are parked. Circles 0 and 1 are left where
                // InitializePong and UpdateBounce put them.
                for (int i = 0; i < Boss.Collision.AxisAlignedRectangles.Count; ++i)
                    Boss.Collision.AxisAlignedRectangles[i].Position    =   new Microsoft.Xna.Framework.Vector3(1000);
                for (int i = 2; i < 5; ++i)
                {
                    Boss.Collision.Circles[i].Position                  =   new Microsoft.Xna.Framework.Vector3(1000);
                }
            }
            #endregion
            #region Default
            else
            {
                // Change shape collision when agent change his state
                if (TetroAgent[0].IsInSquareMode)
                {
                    // Agent i uses rectangle i or circle i + 1 at its current position, never
                    // both: the circle in square mode, the rectangle otherwise.
                    Boss.Collision.AxisAlignedRectangles[0].Position    =   new Microsoft.Xna.Framework.Vector3(1000);
                    Boss.Collision.Circles[1].Position                  =   TetroAgent[0].CurrentPosition;
                }
                else
                {
                    Boss.Collision.AxisAlignedRectangles[0].Position    =   TetroAgent[0].CurrentPosition;
                    Boss.Collision.Circles[1].Position                  =   new Microsoft.Xna.Framework.Vector3(1000);
                }

                if (TetroAgent[1].IsInSquareMode)
                {
                    Boss.Collision.AxisAlignedRectangles[1].Position    =   new Microsoft.Xna.Framework.Vector3(1000);
                    Boss.Collision.Circles[2].Position                  =   TetroAgent[1].CurrentPosition;
                }
                else
                {
                    Boss.Collision.AxisAlignedRectangles[1].Position    =   TetroAgent[1].CurrentPosition;
                    Boss.Collision.Circles[2].Position                  =   new Microsoft.Xna.Framework.Vector3(1000);
                }

                if (TetroAgent[2].IsInSquareMode)
                {
                    Boss.Collision.AxisAlignedRectangles[2].Position    =   new Microsoft.Xna.Framework.Vector3(1000);
                    Boss.Collision.Circles[3].Position                  =   TetroAgent[2].CurrentPosition;
                }
                else
                {
                    Boss.Collision.AxisAlignedRectangles[2].Position    =   TetroAgent[2].CurrentPosition;
                    Boss.Collision.Circles[3].Position                  =   new Microsoft.Xna.Framework.Vector3(1000);
                }

                if (TetroAgent[3].IsInSquareMode)
                {
                    Boss.Collision.AxisAlignedRectangles[3].Position    =   new Microsoft.Xna.Framework.Vector3(1000);
                    Boss.Collision.Circles[4].Position                  =   TetroAgent[3].CurrentPosition;
                }
                else
                {
                    Boss.Collision.AxisAlignedRectangles[3].Position    =   TetroAgent[3].CurrentPosition;
                    Boss.Collision.Circles[4].Position                  =   new Microsoft.Xna.Framework.Vector3(1000);
                }

                // always update boss collision
                Boss.Collision.Circles[0].Position      =   Position;
                // Circles 5 to 8 sit at the four corners around the boss, ±3 on X and ±2.5 on Y,
                // slightly below it. Rectangle 4 is only used in PacmanMode, so it is parked.
                Boss.Collision.Circles[5].Position      =   Position + new Microsoft.Xna.Framework.Vector3( 3.00f,  2.50f,-0.25f);
                Boss.Collision.Circles[6].Position      =   Position + new Microsoft.Xna.Framework.Vector3( 3.00f, -2.50f,-0.25f);
                Boss.Collision.Circles[7].Position      =   Position + new Microsoft.Xna.Framework.Vector3(-3.00f,  2.50f,-0.25f);
                Boss.Collision.Circles[8].Position      =   Position + new Microsoft.Xna.Framework.Vector3(-3.00f, -2.50f,-0.25f);
                Boss.Collision.AxisAlignedRectangles[4].Position = new Microsoft.Xna.Framework.Vector3(1000);
            }
            #endregion
        }
        /// <summary>
        /// Stops the loop cue and drops the reference, so a destroyed instance holds no cue.
        /// </summary>
        void CustomDestroy()
        {
            // Free sound
            if (_sound_loop != null)
            {
                _sound_loop.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
                _sound_loop = null;
            }
        }


        /// <summary>
        /// Empty; LoadStaticContent calls it once per load cycle.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        #endregion
        #region Wall movement
        /// <summary>
        /// Each Hit*Wall method forwards the lost life to the agent at the list index of its
        /// TetrominoMode value.
        /// </summary>
        public void HitEastWall(float life_lost)
        {
            TetroAgent[(int)Enemies.TetrominoMode.WallEast].HitTetro(life_lost);
        }

        public void HitWestWall(float life_lost)
        {
            TetroAgent[(int)Enemies.TetrominoMode.WallWest].HitTetro(life_lost);
        }

        public void HitNorthWall(float life_lost)
        {
            TetroAgent[(int)Enemies.TetrominoMode.WallNorth].HitTetro(life_lost);
        }

        public void HitSouthWall(float life_lost)
        {
            TetroAgent[(int)Enemies.TetrominoMode.WallSouth].HitTetro(life_lost);
        }
        #endregion

        #region Phase 2
        /// <summary>
        /// Checks the agents in order 0 to 3 and locks only the first one inside its boundary into
        /// OnLineIdle. Returns true if one was found.
        /// </summary>
        public bool IsInBoundary()
        {
            bool launched   =   false;
            if (TetroAgent[0].IsInBoundary)
            {
                TetroAgent[0].ForceSetStateAndLock((int)Enemies.EachTetrominoState.OnLineIdle, true);
                launched    =   true;
            }
            else if (TetroAgent[1].IsInBoundary)
            {
                TetroAgent[1].ForceSetStateAndLock((int)Enemies.EachTetrominoState.OnLineIdle, true);
                launched    =   true;
            }
            else if (TetroAgent[2].IsInBoundary)
            {
                TetroAgent[2].ForceSetStateAndLock((int)Enemies.EachTetrominoState.OnLineIdle, true);
                launched    =   true;
            }
            else if (TetroAgent[3].IsInBoundary)
            {
                TetroAgent[3].ForceSetStateAndLock((int)Enemies.EachTetrominoState.OnLineIdle, true);
                launched    =   true;
            }
            return launched;
        }
        // Check if a agent has launch a wall push when player hit an enemy
        public bool CheckWall()
        {
            // Only the first launched agent, in order 0 to 3, is locked into Shake. Any others
            // stay launched for a later call.
            bool hit            =   false;
            if (TetroAgent[0].Launched)
            {
                TetroAgent[0].ForceSetStateAndLock((int)Enemies.EachTetrominoState.Shake, true);
                hit             =   true;
            }
            else if (TetroAgent[1].Launched)
            {
                TetroAgent[1].ForceSetStateAndLock((int)Enemies.EachTetrominoState.Shake, true);
                hit             =   true;
            }
            else if (TetroAgent[2].Launched)
            {
                TetroAgent[2].ForceSetStateAndLock((int)Enemies.EachTetrominoState.Shake, true);
                hit             =   true;
            }
            else if (TetroAgent[3].Launched)
            {
                TetroAgent[3].ForceSetStateAndLock((int)Enemies.EachTetrominoState.Shake, true);
                hit             =   true;
            }
            return hit;
        }

        #region Pacman Moving
        /// <summary>
        /// Sets the orientation so the mouth faces +X and steps one column right (+6). In the last
        /// column (54 to 59) it turns up or down instead.
        /// </summary>
        void MovePacmanRight(float sign)
        {
            _pac_orientation                            =   Microsoft.Xna.Framework.MathHelper.PiOver4;
            // 54 is the bottom square of the last column, so it can only go up; 59 is the top, so
            // it can only go down; 55 to 58 follow the sign.
            if (Pacman_Index == 54)
                MovePacmanUp();
            else if (Pacman_Index == 55 ||
                     Pacman_Index == 56 ||
                     Pacman_Index == 57 ||
                     Pacman_Index == 58)
            {
                // sign ≥ 0 means the target is level with or above the shape, so it moves up.
                if (sign >= 0)
                    MovePacmanUp();
                else
                    MovePacmanDown();
            }
            else if (Pacman_Index == 59)    MovePacmanDown();
            else 
                Pacman_Index        +=  6;
        }

        /// <summary>
        /// Mouth faces -X (-3π/4 − π/4 = -π). Steps one column left (−6); in the first column (0 to
        /// 5) it turns up or down, like MovePacmanRight.
        /// </summary>
        void MovePacmanLeft(float sign)
        {
            _pac_orientation                            =   Microsoft.Xna.Framework.MathHelper.PiOver4 * -3;
            if (Pacman_Index == 0)
                MovePacmanUp();
            else if (Pacman_Index == 1 ||
                     Pacman_Index == 2 ||
                     Pacman_Index == 3 ||
                     Pacman_Index == 4)
            {
                if (sign >= 0)
                    MovePacmanUp();
                else
                    MovePacmanDown();
            }
            else if (Pacman_Index == 5)     MovePacmanDown();
            else
                Pacman_Index        -=  6;
        }

        /// <summary>
        /// Mouth faces +Y. Steps up one row unless the index is a top-row square (5, 11, … 53) or
        /// 59 or more. In that case it sets _way to None and leaves the index unchanged.
        /// </summary>
        void MovePacmanUp()
        {
            _pac_orientation                            =   Microsoft.Xna.Framework.MathHelper.PiOver4 * 3;
            if (Pacman_Index < 59 &&
                Pacman_Index != 5 &&
                Pacman_Index != 11 &&
                Pacman_Index != 17 &&
                Pacman_Index != 23 &&
                Pacman_Index != 29 &&
                Pacman_Index != 35 &&
                Pacman_Index != 41 &&
                Pacman_Index != 47 &&
                Pacman_Index != 53)
                ++Pacman_Index;
            else
                _way = Way.None;
        }

        /// <summary>
        /// Mouth faces -Y. Steps down one row unless the index is a bottom-row square (0, 6, … 54).
        /// In that case it sets _way to None.
        /// </summary>
        void MovePacmanDown()
        {
            _pac_orientation                            =   -Microsoft.Xna.Framework.MathHelper.PiOver4;
            if (Pacman_Index > 0 &&
                Pacman_Index != 6 &&
                Pacman_Index != 12 &&
                Pacman_Index != 18 &&
                Pacman_Index != 24 &&
                Pacman_Index != 30 &&
                Pacman_Index != 36 &&
                Pacman_Index != 42 &&
                Pacman_Index != 48 &&
                Pacman_Index != 54)
                --Pacman_Index;
            else
                _way = Way.None;
        }
        #endregion

        /// <summary>
        /// Phase 1 keeps the boss on squares 19–22, 25–28, 31–34 and 37–40, rows 1 to 4 of columns
        /// 3 to 6. In column 6 (37 to 40), a step right becomes a step up or down.
        /// </summary>
        void MoveRight(float sign)
        {
            _way = Way.Right;
            if (AI_Index == 37)
                MoveUp();
            else if (AI_Index == 38 ||
                     AI_Index == 39)
            {
                if (sign >= 0) MoveUp();
                else MoveDown();
            }
            else if (AI_Index == 40)
                MoveDown();
            else
                AI_Index += 6;
        }

        /// <summary>
        /// In column 3 (19 to 22), a step left becomes up (from 19), down (from 22), or up or down
        /// by sign (20, 21). Elsewhere it moves −6.
        /// </summary>
        void MoveLeft(float sign)
        {
            _way                                        =   Way.Left;
            if (AI_Index == 19)
                MoveUp();
            else if (AI_Index == 20 ||
                     AI_Index == 21)
            {
                if (sign >= 0) MoveUp();
                else MoveDown();
            }
            else if (AI_Index == 22)
                MoveDown();
            else
                AI_Index -= 6;
        }

        /// <summary>
        /// Blocked at the block's top row (22, 28, 34, 40) or at 59 and above, in which case _way
        /// becomes None.
        /// </summary>
        void MoveUp()
        {
            _way                                        =   Way.Up;
            if (AI_Index < 59 &&
                AI_Index != 22 &&
                AI_Index != 28 &&
                AI_Index != 34 &&
                AI_Index != 40)
                ++AI_Index;
            else
                _way                                    =   Way.None;
        }

        /// <summary>
        /// Blocked at the block's bottom row (19, 25, 31, 37) or at 0, in which case _way becomes
        /// None.
        /// </summary>
        void MoveDown()
        {
            _way                                        =   Way.Down;
            if (AI_Index > 0 &&
                AI_Index != 19 &&
                AI_Index != 25 &&
                AI_Index != 31 &&
                AI_Index != 37)
                --AI_Index;
            else
                _way                                    =   Way.None;
        }

        /// <summary>
        /// Puts the boss index on square 28 and highlights it. It has to run before
        /// ChooseDestination, which indexes BigTetroList with AI_Index.
        /// </summary>
        public void PrepareIndex()
        {
            AI_Index                    =   28;
            BossGM.BigTetroList[AI_Index].EnableValidationTexture(1.0f);
        }

        /// <summary>
        /// Picks one grid step toward the screen's target square. It turns off the current
        /// highlight, moves AI_Index, counts the move, highlights the new square and tells every
        /// agent the direction.
        /// </summary>
        public void ChooseDestination()
        {
            BossGM.BigTetroList[AI_Index].EnableDefaultTexture();
            // -1 means there is no target; then the highlight is only turned off and nothing
            // moves.
            int target                  =   BossGM.GetTargetIndex();

            // When the target touches the boss's current edge square from outside the block, the
            // boss does not move and NbMoves grows by 4. For example, at 19 with target 12, 13 or
            // 18.
            if (AI_Index == 19)
            {
                switch (target)
                {
                    case 12:
                    case 13:
                    case 18:
                        NbMoves     += 4;
                        return;
                    default:
                        break;
                }
            }
            else if (AI_Index == 20 || AI_Index == 21)
            {
                if (target == AI_Index - 6)
                {
                    NbMoves     += 4;
                    return;
                }
            }
            else if (AI_Index == 22)
            {
                switch (target)
                {
                    case 16:
                    case 17:
                    case 23:
                        NbMoves     += 4;
                        return;
                    default:
                        break;
                }
            }
            else if (AI_Index == 28 || AI_Index == 34)
            {
                if (target == AI_Index + 1)
                {
                    NbMoves     += 4;
                    return;
                }
            }
            else if (AI_Index == 40)
            {
                switch (target)
                {
                    case 41:
                    case 46:
                    case 47:
                        NbMoves     += 4;
                        return;
                    default:
                        break;
                }
            }
            else if (AI_Index == 39 || AI_Index == 38)
            {
                if (target == AI_Index + 6)
                {
                    NbMoves     += 4;
                    return;
                }
            }
            else if (AI_Index == 37)
            {
                switch (target)
                {
                    case 36:
                    case 42:
                    case 43:
                        NbMoves     += 4;
                        return;
                    default:
                        break;
                }
            }
            else if (AI_Index == 25 || AI_Index == 31)
            {
                if (target == AI_Index - 1)
                {
                    NbMoves     += 4;
                    return;
                }
            }

            // A target on the boss's own square also leaves it in place, without counting a move.
            if (target != -1 && AI_Index != target)
            {
                Microsoft.Xna.Framework.Vector3 playerPosInWall
                                                    =   Position;
                // Z is dropped from the boss position so the direction is measured in the grid
                // plane.
                playerPosInWall.Z                   =   0;
                // dif points from the target to the boss, so dotx > 0 means the target is to the
                // left (−X).
                Microsoft.Xna.Framework.Vector3 dif =   playerPosInWall - BossGM.BigTetroList[target].Position;
                dif.Normalize();
                float dotx = (float)Microsoft.Xna.Framework.Vector3.Dot(dif, Microsoft.Xna.Framework.Vector3.UnitX);
                // The Z of dif × UnitX equals −dif.Y, so sign ≥ 0 means the target is level with
                // or above the boss.
                float sign = (float)System.Math.Sign(Microsoft.Xna.Framework.Vector3.Cross(dif, Microsoft.Xna.Framework.Vector3.UnitX).Z);

                // Mostly sideways targets (|dotx| > 0.8, within about 37° of the X axis) give a
                // step left or right. Otherwise the boss steps up or down. For example, dif =
                // (0.6, −0.8) gives dotx 0.6 and sign +1, so it moves up.
                if (sign >= 0)
                {
                    if (dotx >= 0.5f)
                    {
                        if (dotx > 0.8f)
                            MoveLeft(sign);
                        else
                            MoveUp();
                    }
                    else if (dotx <= -0.5f)
                    {
                        if (dotx < -0.8f)
                            MoveRight(sign);
                        else
                            MoveUp();
                    }
                    else
                        MoveUp();
                }
                else
                {
                    if (dotx >= 0.5f)
                    {
                        if (dotx > 0.8f)
                            MoveLeft(sign);
                        else
                            MoveDown();
                    }
                    else if (dotx <= -0.5f)
                    {
                        if (dotx < -0.8f)
                            MoveRight(sign);
                        else
                            MoveDown();
                    }
                    else
                        MoveDown();
                }
                // A blocked vertical step is turned into a column step away from the boss along
                // dif: −6 if the target is to the left, +6 otherwise.
                if (_way == Way.None)
                {
                    if (dotx > 0) AI_Index -= 6;
                    else AI_Index += 6;
                    _way    =   dotx > 0 ? Way.Left : Way.Right;
                }
                // One move is counted per step, whatever direction was taken.
                ++NbMoves;
                BossGM.BigTetroList[AI_Index].EnableValidationTexture(1.0f);
                // Every agent gets the final direction, including the fallback.
                for (int i = 0; i < NB_WALL_AGENT; ++i)
                    TetroAgent[i].EnableDestination(_way);
            }
        }

        /// <summary>
        /// Moves the boss one square around the phase 2 paths. The previous square fades, the old
        /// highlight is removed, junction squares pick a new direction from where the boss came
        /// from, and then the index moves with priority right, left, up, down before the new square
        /// is highlighted.
        /// </summary>
        public void ChooseDestinationPhase2()
        {
            // On the first call _last_AI_index is -1, so there is nothing to fade.
            if (_last_AI_index != -1)
                BossGM.BigTetroList[_last_AI_index].ActivateFade(1.0f);
            BossGM.BigTetroList[AI_Index].EnableDefaultTexture();
            // Corner 0: arriving from 1 (moving down) turns right to 6; arriving from 6 turns up
            // to 1. Any other previous square clears all four flags, and the index then stays put.
            if (AI_Index == 0)
            {
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                if (_last_AI_index == 1)
                    _go_right       =   true;
                else if (_last_AI_index == 6)
                    _go_up          =   true;
            }
            else if (AI_Index == 5)
            {
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                if (_last_AI_index == 4)
                    _go_right       =   true;
                else if (_last_AI_index == 11)
                    _go_down        =   true;
            }
            else if (AI_Index == 3)
            {
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                // Square 3 is on the left edge: arriving from above or below continues right
                // across row 3, and arriving from 9 turns up or down with even odds.
                if (_last_AI_index == 4 || _last_AI_index == 2)
                    _go_right       =   true;
                else if (_last_AI_index == 9)
                {
                    // NextDouble() > 0.5 gives each choice half the chance.
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_up      =   true;
                    else
                        _go_down    =   true;
                }
            }
            else if (AI_Index == 54)
            {
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                if (_last_AI_index == 55)
                    _go_left        =   true;
                else if (_last_AI_index == 48)
                    _go_up          =   true;
            }
            else if (AI_Index == 59)
            {
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                if (_last_AI_index == 58)
                    _go_left        =   true;
                else if (_last_AI_index == 53)
                    _go_down        =   true;
            }
            else if (AI_Index == 57)
            {
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                if (_last_AI_index == 58 || _last_AI_index == 56)
                    _go_left        =   true;
                else if (_last_AI_index == 51)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_up      =   true;
                    else
                        _go_down    =   true;
                }
            }
            else if (AI_Index == 24)
            {
                // Square 24, like the other interior junctions below, turns a fixed way when
                // arriving from one side and picks between two directions at random when arriving
                // from the others.
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                if (_last_AI_index == 18)
                    _go_up          =   true;
                else if (_last_AI_index == 25)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_right   =   true;
                    else
                        _go_left    =   true;
                }
                else if (_last_AI_index == 30)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_up      =   true;
                    else
                        _go_left    =   true;
                }
            }
            else if (AI_Index == 30)
            {
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                if (_last_AI_index == 36)
                    _go_up          =   true;
                else if (_last_AI_index == 31)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_right   =   true;
                    else
                        _go_left    =   true;
                }
                else if (_last_AI_index == 24)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_up      =   true;
                    else
                        _go_right   =   true;
                }
            }
            else if (AI_Index == 29)
            {
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                if (_last_AI_index == 23)
                    _go_down        =   true;
                else if (_last_AI_index == 28)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_right   =   true;
                    else
                        _go_left    =   true;
                }
                else if (_last_AI_index == 35)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_down    =   true;
                    else
                        _go_left    =   true;
                }
            }
            else if (AI_Index == 35)
            {
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                if (_last_AI_index == 41)
                    _go_down        =   true;
                else if (_last_AI_index == 34)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_right   =   true;
                    else
                        _go_left    =   true;
                }
                else if (_last_AI_index == 29)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_down    =   true;
                    else
                        _go_right   =   true;
                }
            }
            else if (AI_Index == 27)
            {
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                if (_last_AI_index == 21 || _last_AI_index == 33)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_down    =   true;
                    else
                        _go_up      =   true;
                }
                else if (_last_AI_index == 28 || _last_AI_index == 26)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_right   =   true;
                    else
                        _go_left    =   true;
                }
            }
            else if (AI_Index == 33)
            {
                _go_right   =   false;
                _go_left    =   false;
                _go_up      =   false;
                _go_down    =   false;
                if (_last_AI_index == 27 || _last_AI_index == 39)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_down    =   true;
                    else
                        _go_up      =   true;
                }
                else if (_last_AI_index == 34 || _last_AI_index == 32)
                {
                    if (FlatRedBall.FlatRedBallServices.Random.NextDouble() > 0.5)
                        _go_right   =   true;
                    else
                        _go_left    =   true;
                }
            }
            // put current to last
            _last_AI_index              =   AI_Index;

            // choose new current
            if (_go_right)
                AI_Index                +=  6;
            else if (_go_left)
                AI_Index                -=  6;
            else if (_go_up)
                ++AI_Index;
            else if (_go_down)
                --AI_Index;

            // apply texture to new current
            BossGM.BigTetroList[AI_Index].EnableValidationTexture(1.0f);
        }

        /// <summary>
        /// Moves the PacmanMode target one square toward the screen's target, using the same
        /// direction rules as ChooseDestination. It fades the square it left, marks the new one
        /// with the trap texture, and records it as the last index.
        /// </summary>
        public void ChoosePacmanDestination()
        {
            // _last_pacman_index is the square reached by the previous call (0 right after
            // InitializePacman).
            BossGM.BigTetroList[_last_pacman_index].ActivateFade(0.75f);
            BossGM.BigTetroList[Pacman_Index].EnableDefaultTexture();
            int target  =   BossGM.GetTargetIndex();

            // With no target (-1), or when the target is already reached, Pacman_Index stays the
            // same and no square is marked.
            if (target != -1 && Pacman_Index != target)
            {
                Microsoft.Xna.Framework.Vector3 playerPosInWall
                                                        =   _pacman_position;
                playerPosInWall.Z                       =   0;
                Microsoft.Xna.Framework.Vector3 dif     =   playerPosInWall - BossGM.BigTetroList[target].Position;
                dif.Normalize();
                float dotx      =   (float)Microsoft.Xna.Framework.Vector3.Dot(dif, Microsoft.Xna.Framework.Vector3.UnitX);
                float sign      =   (float)System.Math.Sign(Microsoft.Xna.Framework.Vector3.Cross(dif, Microsoft.Xna.Framework.Vector3.UnitX).Z);

                if (sign >= 0)
                {
                    if (dotx >= 0.5f)
                    {
                        if (dotx > 0.8f)
                            MovePacmanLeft(sign);
                        else
                            MovePacmanUp();
                    }
                    else if (dotx <= -0.5f)
                    {
                        if (dotx < -0.8f)
                            MovePacmanRight(sign);
                        else
                            MovePacmanUp();
                    }
                    else
                        MovePacmanUp();
                }
                else
                {
                    if (dotx >= 0.5f)
                    {
                        if (dotx > 0.8f)
                            MovePacmanLeft(sign);
                        else
                            MovePacmanDown();
                    }
                    else if (dotx <= -0.5f)
                    {
                        if (dotx < -0.8f)
                            MovePacmanRight(sign);
                        else
                            MovePacmanDown();
                    }
                    else
                        MovePacmanDown();
                }
                // When a vertical step is blocked at the top or bottom row, it becomes a step of
                // one column toward the target. _way is set to match that step.
                if (_way == Way.None)
                {
                    if (dotx > 0)    Pacman_Index   -= 6;
                    else             Pacman_Index   += 6;
                    _way    =   dotx > 0 ? Way.Left : Way.Right;
                }
                BossGM.BigTetroList[Pacman_Index].EnableTrapTexture();
            }
            // Recorded even without a move, so the next call fades this square.
            _last_pacman_index              =   Pacman_Index;
        }

        /// <summary>
        /// Snaps the parent's X and Y to the current square's position and leaves its Z unchanged.
        /// </summary>
        public void SetDestination()
        {
            Parent.Position.X           =   BossGM.BigTetroList[AI_Index].Position.X ;    // ne pas adapter au rebond
            Parent.Position.Y           =   BossGM.BigTetroList[AI_Index].Position.Y;
        }

        /// <summary>
        /// Returns the first square from 12 to 47 whose SQUARE_LENGTH × SQUARE_HEIGHT rectangle
        /// contains the point, or -1 if none does; squares outside that range are never returned.
        /// </summary>
        public int GetIndexByPosition(Microsoft.Xna.Framework.Vector2 position)
        {
            Microsoft.Xna.Framework.Vector2 pos =   Microsoft.Xna.Framework.Vector2.Zero;

            for (int i = 12; i < 48; ++i)
            {
                pos.X                   =   BossGM.BigTetroList[i].Position.X;
                pos.Y                   =   BossGM.BigTetroList[i].Position.Y;
                if (NorroLor.SPG_MathUtils.IsInRectangle(position, pos, SQUARE_LENGTH, SQUARE_HEIGHT))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Forwards the texture refresh to each wall agent.
        /// </summary>
        public void UpdateTextures()
        {
            for (int i = 0; i < NB_WALL_AGENT; ++i)
                TetroAgent[i].UpdateTexture();
        }

        /// <summary>
        /// Walks the boss up one square per call until it reaches 23, 29, 35 or 41, the top row of
        /// columns 3 to 6. It returns true there without changing anything.
        /// </summary>
        public bool PrepareDestinationPhase2()
        {
            if (AI_Index == 23 ||
                AI_Index == 29 ||
                AI_Index == 35 ||
                AI_Index == 41)
                return true;
            if (_last_AI_index != -1)
                BossGM.BigTetroList[_last_AI_index].ActivateFade(1.0f);
            BossGM.BigTetroList[AI_Index].EnableDefaultTexture();
            _last_AI_index                                  =   AI_Index;
            // For example, from 27 the index becomes 28, then 29 on the next call, and the call
            // after that returns true.
            ++AI_Index;

            BossGM.BigTetroList[AI_Index].EnableValidationTexture(1.0f);

            return false;
        }

        /// <summary>
        /// Plays a move sound, then starts a lerp from the parent's position to the current square,
        /// raised to Z 0.7. Call it after the index is chosen and before LerpPosition.
        /// </summary>
        public void PrepareLerp()
        {
            SP_Game.AudioManager.EmitterPosition    =   new Microsoft.Xna.Framework.Vector3(Parent.X, 0, Parent.Y);
            if (PacmanMode)
                SP_Game.AudioManager.PlaySound("Boss06_Phase02_Move_01");
            else
            {
                // Outside PacmanMode, the sound follows NbHitPhase1: 0 slow, 1 mid, 2 fast, and
                // any other value plays nothing.
                if (NbHitPhase1 == 0)
                    SP_Game.AudioManager.PlaySound("Boss06_Move_Slow_01");
                else if (NbHitPhase1 == 1)
                    SP_Game.AudioManager.PlaySound("Boss06_Move_Mid_01");

                if (NbHitPhase1 == 2)
                    SP_Game.AudioManager.PlaySound("Boss06_Move_Fast_01");
            }

            // The start and target are captured once, so later index changes do not affect this
            // move.
            _lerp_position      =   Parent.Position;
            _lerp_target        =   BossGM.BigTetroList[AI_Index].Position;
            _lerp_target.Z      =   0.7f;
            _lerp_amount        =   0;
        }
        /// <summary>
        /// Advances the boss move by LerpVelocity × seconds × _slow_power. While the current screen
        /// is paused it returns false without advancing.
        /// </summary>
        public bool LerpPosition()    //true stop
        {
            if (IxnoVik.Screens.ScreenManager.CurrentScreen.IsPaused)
                return false;
            // With _slow_power at 0.25 from ActivateSlow, a move that normally takes 1 s takes 4
            // s.
            _lerp_amount        +=  LerpVelocity * FlatRedBall.TimeManager.SecondDifference * _slow_power;
            Parent.Position     =   NorroLor.SPG_MathUtils.Vec3Lerp(_lerp_position, _lerp_target, _lerp_amount);
            return _lerp_amount >=  1;
        }

        /// <summary>
        /// Like PrepareLerp, but aimed at a given point (Z forced to 0.7) and without a sound.
        /// </summary>
        public void PrepareLerpFinal(Microsoft.Xna.Framework.Vector3 target)
        {
            _lerp_position      =   Parent.Position;
            _lerp_target        =   target;
            _lerp_target.Z      =   0.7f;
            _lerp_amount        =   0;
        }
        /// <summary>
        /// Like LerpPosition, but ignores _slow_power, so slowing does not stretch this move.
        /// </summary>
        public bool LerpFinal()    //true stop
        {
            if (IxnoVik.Screens.ScreenManager.CurrentScreen.IsPaused)
                return false;
            _lerp_amount        +=  LerpVelocity * FlatRedBall.TimeManager.SecondDifference;
            Parent.Position     =   NorroLor.SPG_MathUtils.Vec3Lerp(_lerp_position, _lerp_target, _lerp_amount);
            return _lerp_amount >=  1;
        }

        /// <summary>
        /// Restarts a lerp from where the parent is now toward the previous target's X and Y, at Z
        /// 0.7.
        /// </summary>
        public void SetLerpPosition()
        {
            _lerp_position      =   Parent.Position;
            _lerp_target.Z      =   0.7f;
            _lerp_amount        =   0;
        }

        #region Pacman
        /// <summary>
        /// Starts a PacmanMode move from the shape's current centre to the centre of square
        /// Pacman_Index.
        /// </summary>
        public void PreparePacmanLerp()
        {
            _lerp_pacman_position   =   _pacman_position;
            _lerp_pacman_target     =   BossGM.BigTetroList[Pacman_Index].Position;
            _lerp_pacman_amount     =   0;
        }

        /// <summary>
        /// Advances the shape by LerpPacmanVelocity × seconds. Paused frames return false and do
        /// not advance. On reaching 1 it records the square as the last hit and returns true.
        /// </summary>
        public bool LerpPacmanPosition()    //true stop
        {
            if (IxnoVik.Screens.ScreenManager.CurrentScreen.IsPaused)
                return false;
            _lerp_pacman_amount     +=  LerpPacmanVelocity * FlatRedBall.TimeManager.SecondDifference;
            _pacman_position        =   NorroLor.SPG_MathUtils.Vec3Lerp(_lerp_pacman_position, _lerp_pacman_target, _lerp_pacman_amount);
            if (_lerp_pacman_amount >=  1)
            {
                _hit_index          =   Pacman_Index;    // last eaten square
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Turns RotationZ toward the current lerp target by at most TURN_SPEED per call, skipped
        /// while paused.
        /// </summary>
        public void UpdateOrientation()
        {
            if (IxnoVik.Screens.ScreenManager.CurrentScreen.IsPaused)
                return;
            RotationZ               =   NorroLor.SPG_MathUtils.TurnToFace(Position, _lerp_target, RotationZ, TURN_SPEED);
        }

        /// <summary>
        /// Has no effect while CanBeTouch is false or the boss is Dead. Otherwise it locks the
        /// agent in EMP and mirrors that at once in _current_state.
        /// </summary>
        public override void ActivateEMP()
        {
            if (CanBeTouch && _current_state != EnnemyState.Dead)
            {
                IsEMP               =   true;
                _agent.SetStateAndLock((int)EnnemyState.EMP, true);
                _current_state      =   EnnemyState.EMP;
            }
        }

        /// <summary>
        /// In PongMode the first call scales circle 0's velocity by 0.75. In every other case,
        /// including PongMode when already slowed, it sets the base slow timer to a quarter of
        /// SlowTime and _slow_power to 0.25.
        /// </summary>
        public sealed override void ActivateSlow()
        {
            if (CanBeTouch)
            {
                if (PongMode && !_is_slow )
                {
                    Boss.Collision.Circles[0].Velocity  *=  0.75f;
                    _is_slow                            =   true;
                }
                else
                {
                    _slow_timer         =   SlowTime * 0.25f;
                    _slow_power         =   0.25f;
                }
            }
        }

        /// <summary>
        /// Undoes ActivateSlow. In PongMode while slowed it divides the velocity by 0.75. Otherwise
        /// it clears the timer, restores _slow_power to 1 and tells the parent enemy to stop its
        /// slow.
        /// </summary>
        public sealed override void StopSlow ()
        {
            if (PongMode && _is_slow)
            {
                Boss.Collision.Circles[0].Velocity  /=  0.75f;
                _is_slow                            =   false;
            }
            else
            {
                _slow_timer         =   0;
                _slow_power         =   1.0f;
                (Parent as Enemies.BaseEnemy).DesactivateSlow();
            }
        }

        /// <summary>
        /// Restores squares 12 to 47 except the boss's own square, then highlights each square an
        /// agent sits on while that agent is not back.
        /// </summary>
        public void RestoreBigTetro()
        {
            for (int i = 12; i < 48; ++i)
            {
                if (i != AI_Index)
                    BossGM.BigTetroList[i].Restore();
                for (int j = 0; j < NB_WALL_AGENT; ++j)
                {
                    if (i == TetroAgent[j].Index && !TetroAgent[j].IsBack)
                        BossGM.BigTetroList[i].EnableValidationTexture(1.0f);
                }
            }
        }

        /// <summary>
        /// Resets the PacmanMode centre to square 0 and restores squares 12 to 47, including the
        /// boss's square.
        /// </summary>
        public void ForceRestoreBigTetro()
        {
            _pacman_position            =   BossGM.BigTetroList[0].Position;
            for (int i = 12; i < 48; ++i)
                BossGM.BigTetroList[i].Restore();
        }

        /// <summary>
        /// Restores all 60 squares.
        /// </summary>
        public void ForceRestoreAllBigTetro()
        {
            for (int i = 0; i < 60; ++i)
                BossGM.BigTetroList[i].Restore();
        }

        /// <summary>
        /// Spawns a falling cube above TargetPosition with a random speed and a given lifetime,
        /// then runs its first activity right away.
        /// </summary>
        public void LaunchCubeFromTop(float speed_min, float speed_max, float lifetime)
        {
            Microsoft.Xna.Framework.Vector3 stalactitePosition =   TargetPosition;
            // The cube starts at height 25 over the target's X and Y.
            stalactitePosition.Z        =   25;
            Enemies.Stalactite s        =   Factories.StalactiteFactory.CreateNew();
            // The factory's default model is removed from the render manager and replaced with the
            // cube model at scale 1.
            IxnoVik.GraphicEngine.RenderManager.Instance.RemoveModel(s.Model);
            s.Model                     =   IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Enemies/BossCube2",
                                                                                    IxnoVik.GraphicEngine.RenderManager.MaterialType.Lambert,
                                                                                    Microsoft.Xna.Framework.Vector3.Zero,
                                                                                    Microsoft.Xna.Framework.Vector3.Zero,
                                                                                    Microsoft.Xna.Framework.Vector3.One,
                                                                                    (Microsoft.Xna.Framework.Content.ContentManager)IxnoVik.Screens.GameplayScreen.EnemiesContent);
            // The speed is a negative value drawn uniformly between -speed_min and -speed_max; for
            // example, 10 and 20 with a random value of 0.3 give -13.
            s.PrepareUp(TargetPosition, Microsoft.Xna.Framework.MathHelper.Lerp(-speed_min, -speed_max, (float)FlatRedBall.FlatRedBallServices.Random.NextDouble()), lifetime);
            s.Position                  =   stalactitePosition;
            // Collision is turned on before the first activity, so the cube can hit on its first
            // frame.
            s.ActivateCollision(Enemies.EnnemyPart.Other);
            s.Activity();
        }
        #endregion
    }
}
