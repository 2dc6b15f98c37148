/*
 * Runs a large block enemy that rejects player hits and acts as a scripted obstacle instead. It
 * can slide in along Z, shrink away and grow back, jitter and spin a full turn as a trap, stretch
 * into a wall along Z, or move out to Z 100 once the player comes close. CustomActivity advances
 * each of these phases every frame, driven by public flags that outside code sets. All phases
 * share one _timer, so callers reset it (ResetTimer, SetTrap, CreateWall, ActivateFade) before
 * starting a phase, and two phases running at once shift each other's timing. Collision is swapped
 * between the loaded shape set and a second set through EnableCollision, and the visual state is
 * picked by moving the model's texture horizontally. The lower section loads both collision files
 * once per content manager, clones them per instance, attaches a NoLoot child and hands the
 * instance back to BigTetrominoFactory on Destroy.
 */
#region Using Statements
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using IxnoVik.GlobalDataClasses;
using NorroLor;
using IxnoVik.GraphicEngine;
using IxnoVik.Performance;
using IxnoVik.Entities;
using IxnoVik.Entities.Loots;
using IxnoVik.Factories;
using IxnoVik.Screens;
#endregion

namespace IxnoVik.Entities.Enemies
{
    public class BigTetromino : BaseEnemy, IDestroyable, IPoolable
    {
        #region Fields
        /// <summary>
        /// Besides naming a scale, MIN_SCALE is reused as the upper jitter offset in PlayRotate360
        /// and as the lower bound of the random blink rate.
        /// </summary>
        private const float MIN_SCALE = 0.1f;
        /// <summary>
        /// Starting Z for the entry slide: ActivateEnter moves Z from 30 down to 0.
        /// </summary>
        private const float SCALE_THRESHOLD = 30.0f;
        private const float MAX_HEIGHT = 100.0f;
        private const float FALL_SPEED = 0.5f;
        private const float ROTATION_SPEED = 0.15f;
        /// <summary>
        /// Compared against Vector3.DistanceSquared, so the trigger radius is the square root of
        /// 64, that is 8 world units.
        /// </summary>
        private const float DISTANCE_TOActivateFall = 64.0f;
        /// <summary>
        /// Public switches polled by CustomActivity each frame; outside code sets them to start a
        /// phase, and most phases clear their own flag when they finish.
        /// </summary>
        public bool ActivateEnter;
        public bool ActivFade;
        public bool Activ360;
        public bool CanHitPlayer;
        public bool Rotate_Around_X;
        public bool IsWall;
        public bool ForceFade;
        public bool CanBeTouch;
        public bool CanActivFall;
        public bool ActivateFall;

        /// <summary>
        /// _create_wall and _reset_wall pick the direction UpdateWall animates; at most one is
        /// true, and both are cleared when the 2-second animation ends.
        /// </summary>
        private bool _create_wall;
        private bool _reset_wall;
        private bool _prepare_fall;
        private bool _fade_out, _fade_in;
        private float _fade_duration;
        private float _fall_amount;
        private float _initial_life;
        /// <summary>
        /// Shared clock for every timed phase (entry, fade, wall, spin, RPS wall); it is advanced
        /// once per frame in CustomActivity and reset by whichever phase starts or ends.
        /// </summary>
        private float _timer;
        private float _lerp_amount;
        private float _lerp_velocity;
        /// <summary>
        /// Target Z scale of a wall; it starts at 10 and each CreateWall call adds to it rather
        /// than replacing it.
        /// </summary>
        private float _max_scale;
        /// <summary>
        /// Scale reached at the end of the shrink, which the grow-back then starts from.
        /// </summary>
        private Vector3 _current_scale;
        private const float FADE_DURATION = 4.0f;
        private const float STUCK_DURATION_MIN = 6.0f;
        private const float STUCK_DURATION_MAX = 8.0f;
        private const float STUCK_DURATION = 4.0f;
        private float _stuck_duration;
        private const float TIME_BEFORE_EMP = 3.0f;
        private const float SHAKE_DURATION = 1.5f;
        private float _shake_duration;
        private const float ROTATE_DURATION = 0.5f;
        private Vector3 _static_position;
        private const float ACTIVATE_DURATION = 2.0f;
        private const float SIZE_X = 6.0f;
        private const float SIZE_Y = 5.0f;
        private const float ACTIVATE_SPEED = 0.15f;

        /// <summary>
        /// The collision set loaded from collisionfile.shcx, kept so EnableCollision can switch
        /// back to it after Collision has been pointed at Collision1.
        /// </summary>
        private ShapeCollection _initial_collision;
        #endregion

        #region Initialize
        private void CustomInitialize()
        {
            // Captures the loaded set before Collision is replaced; EnableCollision(true) depends
            // on this reference, so this line must stay ahead of the swap.
            _initial_collision = Collision;
            // Entities start with the second shape set active, which is the state
            // EnableCollision(false) also produces.
            Collision = Collision1;

            ActivateEnter = false;
            ForceFade = false;
            ActivFade = false;
            Activ360 = false;
            CanHitPlayer = false;
            Rotate_Around_X = true;
            IsWall = false;
            CanBeTouch = true;
            IsGhost = true;
            CanActivFall = false;

            _prepare_fall = false;
            _fade_out = false;
            _fade_in = false;

            _create_wall = false;
            _reset_wall = false;

            ActivateFall = false;

            // Records FloatLife as it stands when CustomInitialize runs.
            _initial_life = FloatLife;
            _fall_amount = 0.0f;
            _timer = 0.0f;
            _max_scale = 10.0f;
            _fade_duration = FADE_DURATION;
            _lerp_amount = 0.0f;
            _lerp_velocity = 0.0f;
            _current_scale = Vector3.Zero;

            _stuck_duration = STUCK_DURATION;
            // Stage7Screen gets a longer jitter before the spin: 2.25 s instead of 1.5 s.
            _shake_duration = GlobalDatas.Instance.CurrentStage == "Stage7Screen" ? 2.25f : SHAKE_DURATION; //stage7 modif
        }
        #endregion

        #region Public Methods
        public void Prepare(Vector3 position)
        {
            // Position keeps the passed Z, but because Vector3 is a struct, zeroing the parameter
            // afterwards only affects the copy stored in _static_position, so every later reset
            // returns to Z 0.
            Position = position;
            position.Z = 0.0f;
            _static_position = position;

            Model.Scale_X = 8.0f;
            Model.Scale_Y = 10.5f;
            Model.Scale_Z = MIN_SCALE;
            // The texture is scaled to a quarter horizontally; the Enable...Texture methods then
            // select a state by translating it by 0, 1, up to 2 or 3.
            Model.CurrentSPGModel.TextureScale(new Vector2(0.25f, 1.0f));

            EnableDefaultTexture();
        }

        public void ActivateFade(float duration)
        {
            // Ignored while the player stands inside the block's rectangle or while a fade is
            // already running, so a fade never starts under the player and never restarts midway.
            if (!IsPlayerIn(RenderManager.Instance.PlayerBatch.Position) && !ActivFade)
            {
                ActivFade = true;
                _fade_out = true;
                _fade_in = false;
                _timer = 0.0f;
                _fade_duration = duration;
                EnableDefaultTexture();
                EnableCollision(true);
            }
        }

        /// <summary>
        /// Ends the hold phase early (needed when ForceFade blocks the automatic grow-back); if
        /// called during the shrink, growth starts from the partly shrunk _current_scale.
        /// </summary>
        public void ForceFadeIn()
        {
            if (!IsPlayerIn(RenderManager.Instance.PlayerBatch.Position) && ActivFade && !_fade_in)
            {
                _fade_out = false;
                _fade_in = true;
                _timer = 0.0f;
            }
        }
        #endregion

        #region Activity
        private void CustomActivity()
        {
            var player_position = RenderManager.Instance.PlayerBatch.Position;
            _timer += TimeManager.SecondDifference;

            if (ActivateEnter)
            {
                // Lerp does not clamp, so the check below snaps Z to exactly 0; for example at
                // _timer 0.075 Z is 15, and at 0.15 it is set to 0.
                Position.Z = MathHelper.Lerp(SCALE_THRESHOLD, 0.0f, _timer/ACTIVATE_SPEED);
                if (_timer >= ACTIVATE_SPEED)
                {
                    Position.Z = 0;
                    ActivateEnter = false;
                }
            }

            if (IsWall)
            {
                UpdateWall();
            }

            // Three phases share _timer: shrink over _fade_duration, hold for _stuck_duration (4
            // s), then grow over _fade_duration; with a 4 s fade the block is fully back after
            // about 12 s.
            if (ActivFade)
            {
                // ForceFade keeps the validation texture refreshed every frame and, below,
                // suppresses the automatic grow-back, leaving the block shrunk until ForceFadeIn
                // is called.
                if (ForceFade)
                    EnableValidationTexture(1.0f);
                if (ActivFade)
                {
                    if (_fade_out)
                    {
                        if (_timer > _fade_duration)
                        {
                            _current_scale.X = 0.01f;
                            _current_scale.Y = 0.01f;
                            _current_scale.Z = 0.01f;
                            _drawable_batch.SetScale(_current_scale);
                            _fade_out = false;
                            _timer = 0.0f;
                        }
                        else
                        {
                            // Shrinks from the full size 8 x 10.5 x 0.25 towards 0.01; halfway
                            // through a 4 s fade, X is about 4.0.
                            _current_scale.X = MathHelper.Lerp(8.0f, 0.01f, _timer / _fade_duration);
                            _current_scale.Y = MathHelper.Lerp(10.5f, 0.01f, _timer / _fade_duration);
                            _current_scale.Z = MathHelper.Lerp(0.25f, 0.01f, _timer / _fade_duration);
                            _drawable_batch.SetScale(_current_scale);
                        }
                    }
                    else if (_timer >= _stuck_duration && !_fade_out && !_fade_in)
                    {
                        if (!ForceFade)
                            _fade_in = true;
                        _timer = 0.0f;
                    }
                    else if (_fade_in)
                    {
                        if (_timer > _fade_duration)
                        {
                            ActivFade = false;
                            _timer = 0.0f;
                            // The fade ends by switching back to the second shape set, undoing the
                            // EnableCollision(true) made when it started.
                            EnableCollision(false);
                        }
                        else
                            _drawable_batch.SetScale(SPG_MathUtils.Vec3Lerp(_current_scale, new Vector3(8.0f, 10.5f, 0.25f), _timer/_fade_duration));
                    }
                }
            }

            if (Activ360)
                PlayRotate360();

            if (CanActivFall)
            {
                // Once ActivateFall is set it stays set, so Fall keeps running even after the
                // player moves away.
                if (Vector3.DistanceSquared(Position, player_position) <= DISTANCE_TOActivateFall)
                    ActivateFall = true;
                if (ActivateFall)
                    Fall();
            }
        }
        #endregion

        #region Public Member Methods
        public void RestoreScale()
        {
            // Writes the scale on Model directly, whereas the fade and wall code scale
            // _drawable_batch.
            Model.SetScale(new Vector3(8.0f, 0.25f, 10.5f));
        }
        #endregion

        #region Destroy
        /// <summary>
        /// Stops motion and removes the model from RenderManager; Model is null afterwards, so
        /// texture and rotation methods must not be called on a destroyed instance.
        /// </summary>
        private void CustomDestroy()
        {
            Velocity = Vector3.Zero;
            Acceleration = Vector3.Zero;
            if (Model != null)
            {
                RenderManager.Instance.RemoveModel(Model);
                Model = null;
            }
        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Orient the object
        /// </summary>
        public void Orient()
        {
            // Turns RotationZ toward the world origin, passing the current rotation and 1.0 to
            // TurnToFace.
            RotationZ = SPG_MathUtils.TurnToFace(Position, new Vector3(0, 0, 0), RotationZ, 1.0f);
        }

        public void Fall()
        {
            // The first call turns collision on and zeroes progress; _prepare_fall is not cleared
            // anywhere in the code shown, so later calls only continue the movement.
            if (!_prepare_fall)
            {
                _prepare_fall = true;
                _fall_amount = 0.0f;
                EnableCollision(true);
            }

            if (_fall_amount <= 1.0f)
            {
                // Progress grows by 0.5 per second, so Z travels from 0 to 100 in about 2 s; the
                // check runs before the increment, so the last step can carry Z slightly past 100.
                _fall_amount += FALL_SPEED * TimeManager.SecondDifference;
                Position.Z = MathHelper.Lerp(0, MAX_HEIGHT, _fall_amount);
            }
        }

        public void ResetTimer()
        {
            _timer = 0.0f;
        }

        /// <summary>
        /// Called each frame while Activ360 is set; with the default 1.5 s jitter, the spin covers
        /// 1.5 s to 2.0 s, and at _timer 1.75 the rotation is (0.25 / 0.5) x 2π = π.
        /// </summary>
        public void PlayRotate360()
        {
            if (_timer < _shake_duration)
            {
                // Offsets X and Y by random amounts between -0.1 and 0.1 around _static_position.
                Shake(-0.1f, MIN_SCALE);
            }
            else if (_timer <= _shake_duration + ROTATE_DURATION)
            {

                // On the boss screen the boss AI's sound loop is stopped at the start of the spin;
                // setting _play_sound makes this run once, because the check fails on later
                // frames.
                var stage4 = ScreenManager.CurrentScreen as QuanticBossScreen;
                if (stage4 != null && !stage4.BossEnemy.AI._play_sound)
                {
                    if (stage4.BossEnemy.AI._sound_loop != null)
                    {
                        stage4.BossEnemy.AI._sound_loop.Stop(AudioStopOptions.AsAuthored);
                        stage4.BossEnemy.AI._sound_loop = null;
                    }
                    stage4.BossEnemy.AI._play_sound = true;

                }
                // Snaps back to the resting spot after the jitter, and the block can hit the
                // player only during the spin itself.
                Position = _static_position;
                CanHitPlayer = true;

                if (Rotate_Around_X)
                    Model.Rotation_X = MathHelper.Lerp(0.0f, MathHelper.TwoPi, (_timer - _shake_duration) / ROTATE_DURATION);
                else
                    Model.Rotation_Y = MathHelper.Lerp(0.0f, MathHelper.TwoPi, (_timer - _shake_duration) / ROTATE_DURATION);
            }
            else
            {

                // Both axes are set to a full turn whichever one was animated, so the block ends
                // visually unrotated; the texture then goes back to the stage's resting look.
                Model.Rotation_X = MathHelper.TwoPi;
                Model.Rotation_Y = MathHelper.TwoPi;
                _timer = 0.0f;
                if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                    EnableLightTexture();
                else
                    EnableDefaultTexture();
                Activ360 = false;
                CanHitPlayer = false;
            }
        }

        /// <summary>
        /// Has no flag of its own: the caller drives it each frame, and because _timer wraps to 0
        /// after 0.5 s, continued calls spin again; only Rotation_X is animated.
        /// </summary>
        public void PlayRotate360NoShake()
        {

            if (_timer > ROTATE_DURATION)
            {
                Model.Rotation_X = MathHelper.TwoPi;
                _timer = 0.0f;
                CanHitPlayer = false;
            }
            else
            {
                Position = _static_position;
                CanHitPlayer = true;
                Model.Rotation_X = MathHelper.Lerp(0.0f, MathHelper.TwoPi, _timer / ROTATE_DURATION);

            }
        }

        /// <summary>
        /// Returns the block to its resting state from any phase: all phase flags cleared, pose and
        /// full scale restored, resting texture for the stage, collision on the second set and
        /// _timer at 0.
        /// </summary>
        public void Restore()
        {
            ActivFade = false;
            ActivateEnter = false;
            Activ360 = false;
            IsWall = false;
            CanHitPlayer = false;
            Rotate_Around_X = true;
            ForceFade = false;
            CanActivFall = false;
            ActivateFall = false;

            Position = _static_position;
            Model.Position = Position;
            Model.SetScale(new Vector3(8.0f, 10.5f, 0.25f));
            Model.Rotation_X = 0;
            Model.Rotation_Y = 0;
            RotationZ = 0;
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                EnableLightTexture();
            else
                EnableDefaultTexture();

            EnableCollision(false);
            _timer = 0.0f;
        }

        /// <summary>
        /// Rectangle test around the current Position, with SIZE_X 6 and SIZE_Y 5 as the extents
        /// passed to IsInRectangle.
        /// </summary>
        public bool IsPlayerIn(Vector3 player_pos)
        {
            return SPG_MathUtils.IsInRectangle(player_pos, Position, SIZE_X, SIZE_Y);
        }

        /// <summary>
        /// Each call draws new offsets relative to _static_position, so repeated calls jitter in
        /// place rather than drifting away.
        /// </summary>
        public void Shake(float min, float max)
        {
            float rx = MathHelper.Lerp(min, max, (float)FlatRedBallServices.Random.NextDouble());
            float ry = MathHelper.Lerp(min, max, (float)FlatRedBallServices.Random.NextDouble());
            Position.X = _static_position.X + rx;
            Position.Y = _static_position.Y + ry;
        }

        public void PrepareLerp()
        {
            _lerp_amount = 0.0f;
            // Picks a per-block speed between 0.25 and 0.75 per second, so several blocks started
            // together move apart at different rates.
            _lerp_velocity = MathHelper.Lerp(0.25f, 0.75f, (float)FlatRedBallServices.Random.NextDouble());
        }

        public void Lerp()
        {
            _lerp_amount += _lerp_velocity * TimeManager.SecondDifference;
            // Lerp is not clamped, so calling this after _lerp_amount passes 1 keeps moving past Z
            // 40; at speed 0.5, Z reaches 40 after 2 s.
            Position.Z = MathHelper.Lerp(_static_position.Z, 40.0f, _lerp_amount);
        }

        public void EnableCollision(bool val)
        {
            // true selects the loaded shape set captured in CustomInitialize; false selects
            // Collision1.
            Collision = val ? _initial_collision : Collision1;
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Both hit handlers return false, so player shots and contact never damage this enemy.
        /// </summary>
        public sealed override bool HitByPlayerCollision(float lost)
        {
            return false;
        }

        public sealed override bool HitByPlayer(float lost)
        {
            return false;
        }

        public void EnableDefaultTexture()
        {
            Model.CurrentSPGModel.EnableSelfIllumeMap(false);
            Model.CurrentSPGModel.TextureTranslate(new Vector2(0.0f, 0.0f));
        }

        /// <summary>
        /// Self-illumination with a random blink rate between 0.1 and 2 and a texture offset of 3.
        /// </summary>
        public void EnableFinalTexture()
        {
            Model.CurrentSPGModel.EnableSelfIllumeMap(true);
            Model.CurrentSPGModel.Blink(MathHelper.Lerp(MIN_SCALE, 2.0f, (float)FlatRedBallServices.Random.NextDouble()), 0.5f);
            Model.CurrentSPGModel.TextureTranslate(new Vector2(3.0f, 0.0f));
        }
        public void EnableLightTexture()
        {
            Model.CurrentSPGModel.EnableSelfIllumeMap(true);
            Model.CurrentSPGModel.Blink(MathHelper.Lerp(MIN_SCALE, 2.0f, (float)FlatRedBallServices.Random.NextDouble()), 0.5f);
            Model.CurrentSPGModel.TextureTranslate(new Vector2(1.0f, 0.0f));
        }

        public void EnableValidationTexture(float val)
        {
            Model.CurrentSPGModel.EnableSelfIllumeMap(true);
            Model.CurrentSPGModel.Blink(1.0f, 0.25f);
            // Caps the value at 1, so the offset ranges up to 2; a value of 0.4 gives an offset of
            // 1.4.
            val = Math.Min(val, 1.0f);
            Model.CurrentSPGModel.TextureTranslate(new Vector2(1.0f + val, 0.0f));
        }

        public void EnableTrapTexture()
        {
            Model.CurrentSPGModel.EnableSelfIllumeMap(true);
            Model.CurrentSPGModel.Blink(2.0f, 0.5f);
            Model.CurrentSPGModel.TextureTranslate(new Vector2(0.0f, 0.0f));
        }

        public void SetZScale(float val)
        {
            _drawable_batch.Scale_Z = val;
        }

        public void CreateWall(float min, float max)
        {
            // Adds a random amount between min and max to the current _max_scale; with min 2 and
            // max 4 after a fresh start, the wall grows to between 12 and 14.
            _max_scale += MathHelper.Lerp(min, max, (float)FlatRedBallServices.Random.NextDouble());
            EnableCollision(true);
            _create_wall = true;
            _reset_wall = false;
            _timer = 0.0f;
            IsWall = true;
        }

        /// <summary>
        /// Only starts the shrink; UpdateWall still needs IsWall to be true, so this works on a
        /// wall that is already up.
        /// </summary>
        public void ResetWall()
        {
            _reset_wall = true;
            _create_wall = false;
            _timer = 0.0f;
        }

        public void UpdateWall()
        {
            // Both directions take 2 s; Scale_Z goes from 0.25 to _max_scale or back.
            if (_create_wall)
                _drawable_batch.Scale_Z = MathHelper.Lerp(0.25f, _max_scale, (_timer / 2.0f));
            else if (_reset_wall)
                _drawable_batch.Scale_Z = MathHelper.Lerp(_max_scale, 0.25f, (_timer / 2.0f));

            if (_timer >= 2.0f)
            {
                _timer = 0.0f;
                // A finished wall keeps IsWall and collision on with the light texture; only a
                // finished reset clears IsWall and collision.
                if (_create_wall)
                {
                    EnableLightTexture();
                }
                if (_reset_wall)
                {
                    IsWall = false;
                    EnableCollision(false);
                    EnableDefaultTexture();
                }
                _create_wall = false;
                _reset_wall = false;
                _timer = 0.0f;
            }
        }

        /// <summary>
        /// One-second variant that does not reset _timer itself; callers zero it with ResetTimer
        /// first and poll the return value until it reports true at _timer 1.
        /// </summary>
        public bool CreateRPSWall()
        {
            _drawable_batch.Scale_Z = MathHelper.Lerp(0.25f, _max_scale, _timer);
            return (_timer >= 1.0f);
        }

        public bool DesactiveRPSWall()
        {
            _drawable_batch.Scale_Z = MathHelper.Lerp(_max_scale, 0.25f, _timer);
            return (_timer >= 1.0f);
        }

        /// <summary>
        /// Arms the spin trap: _timer is zeroed so the jitter phase of PlayRotate360 starts from
        /// the beginning, and the block is thickened so the spin is visible.
        /// </summary>
        public void SetTrap()
        {
            ResetTimer();
            Rotate_Around_X = true;
            Activ360 = true;
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                _drawable_batch.Scale_Z = 0.5f;
                EnableValidationTexture(1.0f);
            }
            else
            {
                _drawable_batch.Scale_Z = 0.35f;
                EnableTrapTexture();
            }
        }

        public sealed override void KilledByPlayer()
        {
        }
        #endregion

        #region Generated
        /// <summary>
        /// Shapes loaded once per content manager and shared by all instances; each instance works
        /// on its own clones.
        /// </summary>
        private static ShapeCollection CollisionFile;
        private static ShapeCollection CollisionFile1;

        /// <summary>
        /// Values read once from a fresh NoLoot in InitializeEntity and written back onto Loot
        /// every time the entity is added to managers, so a pooled instance starts with the loot in
        /// its default pose.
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

        private ShapeCollection Collision1;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Forwards to the static name on BaseEnemy, so setting it here changes the value every
        /// enemy type reads.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        /// <summary>
        /// Used is read in Destroy to decide whether to return this instance to
        /// BigTetrominoFactory.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }

        public BigTetromino(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public BigTetromino(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            // Clones each shape set so that attaching and moving shapes on one instance never
            // changes the shared templates.
            mCollision = CollisionFile.Clone();
            Collision1 = CollisionFile1.Clone();
            mLoot = new NoLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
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

        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // CustomInitialize runs after base.AddToManagers, so the shape swap and flag defaults
            // apply each time the entity is added, pooled reuse included.
            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();
            Loot.Activity();
            // Base movement and loot update first, then this entity's phases, so CustomActivity
            // sees this frame's base state.
            CustomActivity();
        }

        /// <summary>
        /// The loaded set is removed whichever set EnableCollision picked last, and Collision1 is
        /// removed separately.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            if (Used)
            {
                // Called with false, this releases the instance back to the factory's pool on
                // destroy.
                BigTetrominoFactory.MakeUnused(this, false);
            }
            if (Loot != null)
            {
                Loot.Destroy();
            }
            if (Collision != null)
            {
                (_initial_collision ?? Collision).RemoveFromManagers(false);
            }
            if (Collision1 != null)
            {
                Collision1.RemoveFromManagers(false);
            }
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0f;
            Y = 0f;
            // Default stats for this enemy, applied after the base values.
            model_name = "BigTetromino";
            Life = 10;
            HitRecoveryTime = 0.5f;
            FirePower = 5;
            Weight = 1000f;
            DodgeDistance = 2f;
            ScorePoints = 0;
            FloatLife = 500f;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = true;
            IsMovable = true;
            ArcadeWeight = 2;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // The entity's own pose is zeroed while children are attached, so AttachTo and
            // AttachAllDetachedTo record their current world positions as offsets from an
            // unrotated origin; the pose is restored afterwards.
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
            // Both shape sets are added and attached even though only one is assigned to Collision
            // at a time.
            mCollision.AddToManagers(layerToAddTo);
            mCollision.AttachAllDetachedTo(this, true);
            Collision1.AddToManagers(layerToAddTo);
            Collision1.AttachAllDetachedTo(this, true);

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
            // Dependencies are updated before the switch to manual updating, so attached shapes
            // and loot keep their last computed positions.
            ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The flag is set before loading, so a second call made during loading returns at
            // once, and the name update above still applies on every call.
            if (IsStaticContentLoaded)
                return;

            IsStaticContentLoaded = true;
            lock (mLockObject)
            {
                // The unload method is registered at most once per load cycle, never for the
                // global content manager, and under a lock because the flag is static.
                if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BigTetrominoStaticUnload", UnloadStaticContent);
                    mHasRegisteredUnload = true;
                }
            }

            bool registerUnload = false;
            if (!FlatRedBallServices.IsLoaded<ShapeCollection>("content/entities/enemies/bigtetromino/collisionfile.shcx", ContentManagerName))
            {
                registerUnload = true;
            }
            CollisionFile = FlatRedBallServices.Load<ShapeCollection>("content/entities/enemies/bigtetromino/collisionfile.shcx", ContentManagerName);
            if (!FlatRedBallServices.IsLoaded<ShapeCollection>("content/entities/enemies/bigtetromino/collisionfile1.shcx", ContentManagerName))
            {
                registerUnload = true;
            }
            CollisionFile1 = FlatRedBallServices.Load<ShapeCollection>("content/entities/enemies/bigtetromino/collisionfile1.shcx", ContentManagerName);
            NoLoot.LoadStaticContent(contentManagerName);

            // Registration is retried only if either file was freshly loaded here; the flag check
            // inside the lock stops a second registration.
            if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
            {
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BigTetrominoStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
            }
            CustomLoadStaticContent(contentManagerName);
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent call reload the files and
            // register the unload method again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                // Passes false only when the content manager name is "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
            if (CollisionFile1 != null)
            {
                CollisionFile1.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile1 = null;
            }
        }

        /// <summary>
        /// Returns one of the two shared shape sets by name, and null for any other name.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch (memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
                case "CollisionFile1":
                    return CollisionFile1;
            }
            return null;
        }

        /// <summary>
        /// Returns null for every name.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;
        }
        #endregion
    }
}
