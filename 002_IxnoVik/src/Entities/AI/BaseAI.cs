using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using NorroLor;
using IxnoVik.Entities.Enemies;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// Base of the enemy AIs. An AI is attached to its enemy (Parent) and steers it: it keeps a
    /// heading (_orientation, _sight), a state (_current_state), the target player, the zone it
    /// wanders in, and the EMP and slow timers. _slow_power is the speed factor, 1 when not
    /// slowed.
    /// </summary>
    public abstract class BaseAI : PositionedObject, IDestroyable
    {
        #region Fields

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        protected Layer LayerProvidedByContainer = null;

        protected EnnemyState _current_state = EnnemyState.Wander;
        protected float _orientation;
        protected float _wanted_orient;
        protected Vector2 _sight;
        protected float _max_speed;
        protected float _max_turn_speed;
        protected float _hysteresis;

        protected float _slow_power = 1f;
        protected float _slow_timer;
        protected float _emp_timer;
        protected float _wander_timer;
        private Vector3 _wander_point;

        public float CircleDistance;
        public float CircleRadius;
        public float WanderTimeOut;
        public float WanderingTurnSpeedCoeff;
        public float WanderingTurnSpeedCoeffLim;
        public float EMPDuration;

        #endregion

        #region Properties

        public static string ContentManagerName { get; set; }

        /// <summary>
        /// The enemy this AI is attached to.
        /// </summary>
        public new BaseEnemy Parent
        {
            get { return base.Parent as BaseEnemy; }
        }

        public Player Target { get; set; }

        /// <summary>
        /// Position of the target player, or Vector3.Zero (the "no target" value of the AIs) when
        /// there is none.
        /// </summary>
        public Vector3 TargetPosition
        {
            get { return Target != null ? Target.Position : Vector3.Zero; }
        }

        public Polygon WanderZone { get; set; }

        public float MaxSpeed
        {
            get { return _max_speed; }
            set { _max_speed = value; }
        }

        public float MaxTurnSpeed
        {
            get { return _max_turn_speed; }
            set { _max_turn_speed = value; }
        }

        public EnnemyState State
        {
            get { return _current_state; }
            set { _current_state = value; }
        }

        public float Orientation
        {
            get { return _orientation; }
        }

        /// <summary>
        /// Heading of the enemy, e.g. the rotation of its spawn location.
        /// </summary>
        public float Rotation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                _wanted_orient = value;
                _sight = new Vector2((float)Math.Cos(value), (float)Math.Sin(value));
            }
        }

        public Vector2 Sight
        {
            get { return _sight; }
        }

        public float SlowPower
        {
            get { return _slow_power; }
            set { _slow_power = value; }
        }

        /// <summary>
        /// Duration of a slow, in seconds.
        /// </summary>
        public float SlowTime { get; set; } = 3f;

        /// <summary>
        /// Speed factor while slowed.
        /// </summary>
        public float SlowMultiplier { get; set; } = 0.5f;

        #endregion

        #region Initialize

        protected BaseAI(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        protected BaseAI(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;
            InitializeEntity(addToManagers);
        }

        protected virtual void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            PostInitialize();
            if (addToManagers)
            {
                AddToManagers(null);
            }
        }

        /// <summary>
        /// Also runs for a pooled AI taken again: tuning from PostInitialize, no slow, no EMP.
        /// </summary>
        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);

            PostInitialize();
            _slow_power = 1f;
            _slow_timer = 0f;
            _emp_timer = 0f;

            AddToManagersBottomUp(layerToAddTo);
        }

        public virtual void AddToManagersBottomUp(Layer layerToAddTo)
        {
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

            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }

        public virtual void PostInitialize()
        {
        }

        /// <summary>
        /// Runs the slow countdown; the AI logic itself is in the derived Activity.
        /// </summary>
        public virtual void Activity()
        {
            if (_slow_timer > 0f)
            {
                _slow_timer -= TimeManager.SecondDifference;
                if (_slow_timer <= 0f)
                {
                    StopSlow();
                }
            }
        }

        public virtual void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
        }

        public virtual void ConvertToManuallyUpdated()
        {
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BaseAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
            }
        }

        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        #endregion

        #region EMP and slow

        /// <summary>
        /// Stuns the AI for EMPDuration seconds; the derived Activity runs EMPWonder meanwhile.
        /// </summary>
        public virtual void ActivateEMP()
        {
            _current_state = EnnemyState.EMP;
            _emp_timer = EMPDuration;
        }

        /// <summary>
        /// Stunned drift: the heading jitters by Pi/16 each frame at an eighth of the speed. When
        /// the EMP time is over the enemy's EMP ends and the AI wanders again.
        /// </summary>
        public virtual void EMPWonder()
        {
            if (_emp_timer >= 0f)
            {
                _emp_timer -= TimeManager.SecondDifference;
            }
            else
            {
                if (Parent != null)
                    Parent.DesactivateEMP();
                _current_state = EnnemyState.Wander;
            }

            if (FlatRedBallServices.Random.NextDouble() > 0.5)
                _orientation += (float)(Math.PI / 16);
            else
                _orientation -= (float)(Math.PI / 16);

            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            if (Parent != null)
            {
                Parent.XVelocity = _sight.X * _max_speed / 8;
                Parent.YVelocity = _sight.Y * _max_speed / 8;
                Parent.RotationZ = _orientation;
            }
        }

        /// <summary>
        /// Slows the AI to SlowMultiplier of its speed for SlowTime seconds.
        /// </summary>
        public virtual void ActivateSlow()
        {
            _slow_timer = SlowTime;
            _slow_power = SlowMultiplier;
        }

        /// <summary>
        /// Ends the slow, on the AI and on the enemy's model.
        /// </summary>
        public virtual void StopSlow()
        {
            _slow_timer = 0f;
            _slow_power = 1f;
            if (Parent != null)
                Parent.DesactivateSlow();
        }

        #endregion

        #region Steering

        /// <summary>
        /// Turns the heading toward the target by at most _max_turn_speed.
        /// </summary>
        public void Chase(Vector3 target)
        {
            _orientation = SPG_MathUtils.TurnToFace(Position, target, _orientation, _max_turn_speed);
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
        }

        /// <summary>
        /// Same turn as Chase; true once the heading is on the target.
        /// </summary>
        public bool OrientTo(Vector3 target)
        {
            bool on_target = SPG_MathUtils.TurnToFace(Position, target, ref _orientation, _max_turn_speed);
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            return on_target;
        }

        /// <summary>
        /// Puts the enemy at a random offset, between min and max on X and Y, from a fixed
        /// reference position.
        /// </summary>
        public void Shake(Vector3 ref_position, float min, float max)
        {
            if (Parent == null)
                return;

            Parent.X = ref_position.X + MathHelper.Lerp(min, max, (float)FlatRedBallServices.Random.NextDouble());
            Parent.Y = ref_position.Y + MathHelper.Lerp(min, max, (float)FlatRedBallServices.Random.NextDouble());
        }

        /// <summary>
        /// Starts wandering from the current heading; a first wander point is chosen at once.
        /// </summary>
        public void InitializeWander()
        {
            _wanted_orient = _orientation;
            _wander_timer = 0f;
            _wander_point = Position;
        }

        /// <summary>
        /// Every WanderTimeOut seconds a new point is picked on a circle of CircleRadius placed
        /// CircleDistance ahead. The heading turns toward it at WanderingTurnSpeedCoeff times the
        /// turn speed, or WanderingTurnSpeedCoeffLim times when the point lies outside WanderZone,
        /// in which case the zone's centre is aimed at instead.
        /// </summary>
        public void Wander()
        {
            _wander_timer -= TimeManager.SecondDifference;
            if (_wander_timer <= 0f)
            {
                _wander_timer = WanderTimeOut;

                Vector3 ahead = Position + CircleDistance * new Vector3((float)Math.Cos(_orientation), (float)Math.Sin(_orientation), 0f);
                double angle = FlatRedBallServices.Random.NextDouble() * MathHelper.TwoPi;
                _wander_point = ahead + CircleRadius * new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0f);
            }

            float turn_speed = _max_turn_speed * WanderingTurnSpeedCoeff;
            Vector3 point = _wander_point;
            if (WanderZone != null && !WanderZone.IsPointInside(ref point))
            {
                point = WanderZone.Position;
                turn_speed = _max_turn_speed * WanderingTurnSpeedCoeffLim;
            }

            _orientation = SPG_MathUtils.TurnToFace(Position, point, _orientation, turn_speed);
            _wanted_orient = _orientation;
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
        }

        #endregion
    }
}
