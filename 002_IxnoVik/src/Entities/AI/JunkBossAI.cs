/*
 * Controls the boss by handing its state machine to a JunkBossAgent, which CustomInitialize
 * creates. On each Activity frame where the parent BaseEnemy is active, the agent is updated, its
 * state is copied into _current_state, and the AI's position is synced to the parent's. The public
 * helpers move or tilt the boss by advancing an amount from 0 each call and returning true once it
 * reaches 1. A caller sets them up with PrepareLerp, PrepareLerpRotation or ResetLerpRotation,
 * then calls them every frame until they report completion. EMP and slow are accepted only while
 * CanBeTouch is true, and destroying the AI stops the looping sound cue.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using NorroLor;
using IxnoVik.Entities.Enemies;
using IxnoVik.Screens;

namespace IxnoVik.Entities.AI
{
	public class JunkBossAI : BaseAI, IDestroyable
	{
        public JunkBossEnemy     Boss;
        /// <summary>
        /// Shares the static name stored on BaseAI with every other AI type.
        /// </summary>
        public static String ContentManagerName
        {
            get
            {
                return BaseAI.ContentManagerName;
            }
            set
            {
                BaseAI.ContentManagerName = value;
            }
        }
        public JunkScreen BossGM;

        // Sound for boss
        public Cue LoopingSound;
        public Cue ChargeSound;

        public JunkBossAI(string contentManagerName)
            : this(contentManagerName, true)
        {
        }


        public JunkBossAI(string contentManagerName,  bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            // filled in by CodeGen
            ContentManagerName = contentManagerName;
        }

        // Properties

        public Vector3 LerpTarget
        {
            get
            {
                // Destination set by the last PrepareLerp call.
                return _lerp_target;
            }
        }

        // Lerp values
        public float CurrentVelocity;
        /// <summary>
        /// Fraction of a move covered per second by the position lerps; for example, 0.5 makes a
        /// full move take 2 s without slow.
        /// </summary>
        public float LerpVelocity;

        /// <summary>
        /// Progress of the current move, counted from 0; a move is finished once it reaches 1.
        /// </summary>
        private float _lerp_amount;

        private Vector3 _lerp_position;
        private Vector3 _lerp_target;

        /// <summary>
        /// Fraction of the tilt covered per second by LerpRotation.
        /// </summary>
        public float LerpRotationVelocity;
        private float _lerp_rotation_amount;
        private float _lerp_rotation_start_X;
        private float _lerp_rotation_end_X;

        /// <summary>
        /// Current tilt around X applied to the boss, kept so ResetLerpRotation can start from it.
        /// </summary>
        private float _rotation_X;

        public bool CanBeTouch; // booléen gérant la touchabilité du boss

        public Vector3 HeadAttackPosition; // position courante de la tête de l'attaque de tête

        public bool IsReady;

        // Transform origin
        public Matrix OriginalTransform;

        /// <summary>
        /// Owns the boss state machine; it stays null until CustomInitialize runs.
        /// </summary>
        private JunkBossAgent _agent;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        // Methods

        private void CustomInitialize()
        {
            CurrentVelocity = 0f;
            LerpVelocity    = 0f;
            
            CanBeTouch = false;

            _lerp_amount        = 0f;
            _lerp_position      = Vector3.Zero;
            _lerp_target        = Vector3.Zero;

            _lerp_rotation_amount = 0f;
            _lerp_rotation_start_X = 0f;
            _lerp_rotation_end_X = 0f;

            _rotation_X = 0f;

            HeadAttackPosition = new Vector3(0f, 10f, 0f);

            IsReady = false;

            // A new agent is created and initialised on each CustomInitialize, replacing any
            // earlier one.
            _agent = new JunkBossAgent(this);
            _agent.Init();

            // Starts facing -π/2, which makes UpdateOrientation's sight vector (0, -1), pointing
            // down the Y axis.
            this._orientation = -(float)Math.PI/2;
        }

        public void SetDead()
        {
            Boss.ActivateCollision(1);
            // SetDead does not write _current_state itself; it picks up the agent's state on the
            // next active frame.
            _agent.SetStateAndLock((int)EnnemyState.Dead, true);
        }

        /// <summary>
        /// An inactive parent freezes the agent: no update, no state copy and no position sync.
        /// </summary>
        private void CustomActivity()
        {
            // si le boss n'est pas actif, il n'y a rien à faire ici.
            if (!((BaseEnemy) Parent).IsActive)
                return;

            this._agent.Update();

            // Copying the agent's state right after its update keeps _current_state, which
            // ActivateEMP checks, in step with the agent.
            this._current_state = (EnnemyState) this._agent.CurrentState;

            // The AI follows its parent, so code reading the AI's Position sees where the boss
            // actually is.
            this.Position = this.Parent.Position;
        }

        private void CustomDestroy()
        {
            if (LoopingSound != null && LoopingSound.IsPlaying)
            {
                // Stops the loop as authored, letting the cue end through its own release instead
                // of cutting off.
                LoopingSound.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public void ForceState(EnnemyState state)
        {
            // Uses SetState, not the locking variant used by SetDead and ActivateEMP, and writes
            // _current_state at once instead of waiting for the next frame.
            this._agent.SetState((int)state);
            this._current_state = state;
        }

        public void UpdateOrientation()
        {
            // Nothing changes while paused, so the velocities set before the pause stay on the
            // parent.
            if (ScreenManager.CurrentScreen.IsPaused)
                return;

            // Unit vector for the heading. For example, orientation 0 gives (1, 0), so with
            // CurrentVelocity 10 and no slow the parent moves at 10 units per second along X.
            this._sight = new Vector2(
                    (float)Math.Cos((double)_orientation),
                    (float)Math.Sin((double)_orientation)
                );

            this.Parent.XVelocity = this._sight.X * this.CurrentVelocity * this._slow_power;
            this.Parent.YVelocity = this._sight.Y * this.CurrentVelocity * this._slow_power;
            this.Parent.RotationZ = this._orientation;
        }

        // modification d'orientation en Lerp
        public void PrepareLerpRotation()
        {
            // Sets up a tilt around X from 0 to -7π/40 radians (-31.5 degrees), starting from flat
            // whatever the current tilt.
            this._lerp_rotation_amount      = 0f;
            this._lerp_rotation_start_X     = 0f;
            this._lerp_rotation_end_X       = (float)(-Math.PI * 7 / 40);
        }

        public void ResetLerpRotation()
        {
            this._lerp_rotation_amount      = 0f;
            // Returns from the current tilt to 0, so a tilt stopped midway still ends flat.
            this._lerp_rotation_start_X     = this._rotation_X;
            this._lerp_rotation_end_X       = 0f;
        }

        public bool LerpRotation()
        {
            // Progress grows by velocity × seconds × slow factor. With LerpRotationVelocity 2 and
            // 0.016 s frames that is 0.032 per call, or about 32 calls to finish.
            this._lerp_rotation_amount += this.LerpRotationVelocity * TimeManager.SecondDifference * this._slow_power;
            // MathHelper.Lerp does not clamp, so on the call that takes the amount past 1 the tilt
            // lands slightly beyond the end value.
            this._rotation_X = MathHelper.Lerp(this._lerp_rotation_start_X, this._lerp_rotation_end_X, this._lerp_rotation_amount);

            
            this.Boss.RotateX(this._rotation_X);
            
            // Reports completion on the same call that reaches 1; calling again keeps advancing
            // the amount.
            return (this._lerp_rotation_amount >= 1.0f);
        }

        // déplacement en Lerp
        public void PrepareLerp(Vector3 target)
        {
            // Takes the parent's current position as the start and resets progress, so each move
            // begins where the boss stands.
            this._lerp_position     = this.Parent.Position;
            this._lerp_target       = target;
            this._lerp_amount       = 0f;
        }

        public bool LerpPosition()
        {
            // While paused, the move neither advances nor reports completion.
            if (ScreenManager.CurrentScreen.IsPaused)
                return false;

            this._lerp_amount += this.LerpVelocity * TimeManager.SecondDifference * this._slow_power;

            this.Parent.Position = SPG_MathUtils.Vec3Lerp(
                this._lerp_position,
                this._lerp_target,
                this._lerp_amount);

            // Z is forced to 1 after each step, whatever Z the start or target had.
            this.Parent.Position.Z = 1f;


            return (this._lerp_amount >= 1.0f);
        }

        // déplacement en Lerp
        public bool LerpPositionNoZ()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return false;

            // Unlike LerpPosition, progress here ignores the slow factor, and Z is interpolated
            // along with X and Y.
            this._lerp_amount += this.LerpVelocity * TimeManager.SecondDifference;

            this.Parent.Position = SPG_MathUtils.Vec3Lerp(
                this._lerp_position,
                this._lerp_target,
                this._lerp_amount);

            return (this._lerp_amount >= 1.0f);
        }

        public bool LerpPositionPlacing()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return false;
            // Steps while the amount is at most 1, so completion is reported on the call after it
            // passes 1. That last stepping call may place X and Y slightly past the target.
            if (this._lerp_amount <= 1f)
            {
                this._lerp_amount               += this.LerpVelocity * TimeManager.SecondDifference;

                this.Parent.Position.X = MathHelper.Lerp(this._lerp_position.X, this._lerp_target.X, this._lerp_amount);
                this.Parent.Position.Y = MathHelper.Lerp(this._lerp_position.Y, this._lerp_target.Y, this._lerp_amount);

                // valeur max 10 au centre. 
                this.Parent.Position.Z = this._lerp_position.Z + (float)Math.Sin(Math.PI * this._lerp_amount) * 10;
                
                // The height above is start Z + 10·sin(π·amount); for example, amount 0.25 gives
                // start + 7.07. This clamp keeps Z from going below the target Z, which also
                // catches the negative sine once the amount passes 1.
                if (this.Parent.Position.Z <= this._lerp_target.Z)
                    this.Parent.Position.Z = this._lerp_target.Z;

                return false;
            }
            
            // Collision is switched on only after the placing move has finished. It is switched on
            // again on every later call, since the amount stays past 1.
            this.Boss.ActivateCollision(0);

            return true;
        }

        public void ResetPosition()
        {
            // Jumps straight back to the boss's stored initial position, with no lerp.
            this.Parent.Position = this.Boss.InitialPosition;
        }

        // effet EMP
        public override void ActivateEMP()
        {
            // EMP hits count only while the boss is touchable and not dead. They lock the agent in
            // EMP and also trigger the hands' EMP on the screen.
            if (this.CanBeTouch && this._current_state != EnnemyState.Dead)
			{
            	this._agent.SetStateAndLock((int) EnnemyState.EMP, true);
            	this._current_state = EnnemyState.EMP;

                this.BossGM.ActivateHandsEMP();
			}
            
        }

        public override sealed void ActivateSlow()
        {
            if (this.CanBeTouch)
            {
                // A touchable boss is slowed for only a quarter of SlowTime, while the multiplier
                // is applied in full; the method is sealed, so subclasses keep this shorter slow.
                _slow_timer = SlowTime * 0.25f;
                _slow_power = SlowMultiplier;
            }
        }

#region Methods

		protected override void InitializeEntity(bool addToManagers)
{

			LoadStaticContent(ContentManagerName);


			base.InitializeEntity(addToManagers);
}

		public override void AddToManagers (Layer layerToAddTo)
{


			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// CustomInitialize creates the agent here, after base registration, so it exists
			// before Activity can update it.
			CustomInitialize();
}

		public override void Activity ()
{

			
			
			base.Activity();
			
			CustomActivity();
}

		public override void Destroy ()
{

			
			base.Destroy();
			
			
			CustomDestroy();
}

        public override void PostInitialize ()
{
            base.PostInitialize();

            // Boss tuning is applied after base.PostInitialize so it replaces the base values; the
            // turn speed is lower than the turret's 0.5.
            this.MaxSpeed = 20f;
            this.MaxTurnSpeed = 0.1f;
            this.CircleDistance = 20f;
            this.CircleRadius = 3f;
            this.WanderTimeOut = 2f;
            this.WanderingTurnSpeedCoeff = 0f;
            this.WanderingTurnSpeedCoeffLim = 0f;
            this.EMPDuration = 3f;
}
        public override void AddToManagersBottomUp (Layer layerToAddTo)
{

			
			base.AddToManagersBottomUp(layerToAddTo);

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
			this.X = oldX;
			this.Y = oldY;
			this.Z = oldZ;
			this.RotationX = oldRotationX;
			this.RotationY = oldRotationY;
			this.RotationZ = oldRotationZ;
}

		public override void ConvertToManuallyUpdated ()
{

			
			base.ConvertToManuallyUpdated();
			
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
}
		
		public static void LoadStaticContent (string contentManagerName)
{

			ContentManagerName = contentManagerName;

			// The loaded flag is raised before the lock, and only the one-time unload registration
			// is guarded; the global content manager never gets one.
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;

				#region From file
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("JunkBossAIStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				#endregion

				CustomLoadStaticContent(contentManagerName);
			}

}





		public static void UnloadStaticContent ()
{
			// Clearing both flags lets a later load register a new unload callback.
			IsStaticContentLoaded = false;

			mHasRegisteredUnload = false;
		}

		
private object GetMember (string memberName)
{
            return null;
}

#endregion

}
}
