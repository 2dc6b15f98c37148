using System;

using SharedData;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.AI.Pathfinding;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Utilities;

using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.Screens;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Decor;
using IxnoVik.Factories;
using IxnoVik.Performance;

namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// Tanker AI. It chases and shoots the player when in range, or otherwise the first colony
	/// building to be defended that is in range. After an EMP it flees, and once it is farther than
	/// HealingDistance it stops and starts healing. Pooled through TankerShootAIFactory.
	/// </summary>
	public class TankerShootAI : BaseAI, FlatRedBall.Graphics.IDestroyable, IPoolable
	{
        Vector3 _current_target_pos;
        
        #region Vars
        /// <summary>
        /// Distances are in world units and times in seconds. PostInitialize assigns the same
        /// values again, so a default changed here alone is overwritten.
        /// </summary>
        public float ShootRange = 13.0f;
        public float ShootFrequency = 2.0f;
        public float HealingDistance = 15.0f;
        public float FleeingDistance = 5.0f;
        public float WarningTime = 0.5f;
        #endregion Vars

        float _timer;

        void CustomInitialize()
		{
            // The first shot comes no earlier than ShootFrequency seconds after spawning.
            _timer = ShootFrequency;
            _current_state = EnnemyState.Chasing;
		}

        void CustomActivity()
        {
            if (!(Parent as BaseEnemy).IsActive)
                return;

            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }

            float dt = TimeManager.SecondDifference;
            float vel = 0;

            // The player is the default target even when out of range, so chasing steers toward
            // the player when no building is in range.
            _current_target_pos = TargetPosition;
            bool can_shoot = false;
            // Distance minus range below zero means in range; for example, distance 10 with range
            // 13 targets the player.
            if (Vector3.Distance(Position, _current_target_pos) - ShootRange < 0) // Player
            {
                _current_target_pos = TargetPosition;
                can_shoot = true;
            }
            else // Colony
            {
                // The current screen must be a GameplayScreen. The first qualifying building in
                // list order is taken, not the nearest.
                GameplayScreen gsc = ScreenManager.CurrentScreen as GameplayScreen;

                for (int i = 0; i < gsc.DestructibleObjectInstances.Count; i++)
                {
                    if (gsc.DestructibleObjectInstances[i].ToBeDefended
                        && Vector3.Distance(Position, gsc.DestructibleObjectInstances[i].Position) - ShootRange < 0)
                    {
                        _current_target_pos = gsc.DestructibleObjectInstances[i].Position;
                        can_shoot = true;
                        break;
                    }
                }
            }

            switch (_current_state)
            {
                case EnnemyState.Evading:
                    // Measured against the current target, which can be a building. Think is never
                    // left from this method.
                    if (Vector3.Distance(Position, _current_target_pos) > HealingDistance)
                    {
                        _current_state = EnnemyState.Think;
                        TankerShootEnemy tmp = Parent as TankerShootEnemy;
                        if (tmp.Model != null && tmp.IsActive)
                        {
                            tmp.Model.CurrentSPGModel.EnableSelfIllumeMap(true);
                            tmp.StartHeal();
                        }
                    }
                    else
                    {
                        // Wander of get far as we can
                        Vector3 dir = Position - TargetPosition;
                        dir.Normalize();

                        // Probe one unit ahead. If that point leaves the WanderZone, try the
                        // perpendicular (dir × Z), then the opposite perpendicular, which is used
                        // without checking.
                        Vector3 target = Position + dir;

                        if (!WanderZone.IsPointInside(ref target))
                        {
                            Vector3 cpy = Vector3.Cross(dir, Vector3.UnitZ);

                            target = Position + cpy;

                            if (!WanderZone.IsPointInside(ref target))
                            {
                                target = Position - cpy;
                            }
                        }

                        // Fleeing turns at the limited _max_turn_speed, while chasing and aiming
                        // use a fixed rate of 5.
                        _orientation = NorroLor.SPG_MathUtils.TurnToFace(Position, target, _orientation, _max_turn_speed);

                        vel = MaxSpeed;
                    }
                    break;

                case EnnemyState.Think:
                    vel = 0;
                    break;

                case EnnemyState.Chasing:
                    // The timer keeps running down while nothing is in range, so a shot starts as
                    // soon as a target enters range.
                    _timer -= dt;
                    if (_timer < 0)
                    {
                        if (can_shoot)
                        {
                            // Warning phase: the tanker stops and aims for WarningTime, so one
                            // cycle is 2 s of chasing plus 0.5 s of aiming.
                            _timer = WarningTime;
                            _current_state = EnnemyState.Shoot;
                        }
                    }

                    _orientation = NorroLor.SPG_MathUtils.TurnToFace(Position, _current_target_pos, _orientation, 5);
                    vel = MaxSpeed;
                    break;

                // vel stays 0 here, so the tanker stands still while aiming.
                case EnnemyState.Shoot:
                    _orientation = NorroLor.SPG_MathUtils.TurnToFace(Position, _current_target_pos, _orientation, 5);
                    Parent.RotationZ = _orientation;
                    _timer -= dt;
                    if (_timer < 0)
                    {
                        _timer = ShootFrequency;
                        (Parent as BaseEnemy).Shoot();
                        _current_state = EnnemyState.Chasing;
                    }
                    break;
            }

            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));

            // _slow_power scales only the final speed; Think and Shoot give zero speed whatever
            // its value.
            Parent.XVelocity = _sight.X * vel * _slow_power;
            Parent.YVelocity = _sight.Y * vel * _slow_power;
            Parent.RotationZ = _orientation;
        }

        /// <summary>
        /// Dispose function
        /// </summary>
        void CustomDestroy()
		{


		}

        /// <summary>
        /// Load static content
        /// </summary>
        /// <param name="contentManagerName"></param>
        static void CustomLoadStaticContent(string contentManagerName)
        {

		}

        #region EMP
        /// <summary>
        /// Jitters at half max speed while _emp_timer counts down. When it expires, the EMP is
        /// cleared and the tanker switches to Evading, but it still jitters for that frame.
        /// </summary>
        public override void EMPWonder()
        {
            if (_emp_timer >= 0)
            {
                _emp_timer -= TimeManager.SecondDifference;
            }
            else
            {
                (Parent as BaseEnemy).DesactivateEMP();

                _current_state = EnnemyState.Evading;
            }

            if (FlatRedBallServices.Random.NextDouble() > 0.5)
            {
                _orientation += MathHelper.Pi / 16.0f;
            }
            else
            {
                _orientation -= MathHelper.Pi / 16.0f;
            }

            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));

            Parent.XVelocity = _sight.X * _max_speed / 2.0f;
            Parent.YVelocity = _sight.Y * _max_speed / 2.0f;
            Parent.RotationZ = _orientation;
        }
        #endregion EMP

        #region Entity
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        public static new string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }

        /// <summary>
        /// Index and Used are the pool bookkeeping for TankerShootAIFactory.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }

        public TankerShootAI(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public TankerShootAI(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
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
            // Only an instance still marked as used is handed back to the pool.
            if (Used)
            {
                TankerShootAIFactory.MakeUnused(this, false);
            }
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            MaxSpeed = 5.0f;
            MaxTurnSpeed = 0.05f;
            CircleDistance = 20.0f;
            CircleRadius = 3.0f;
            WanderTimeOut = 2.0f;
            WanderingTurnSpeedCoeff = 0.0f;
            WanderingTurnSpeedCoeffLim = 0.0f;
            EMPDuration = 3.0f;
            ShootRange = 13.0f;
            ShootFrequency = 2.0f;
            HealingDistance = 15.0f;
            FleeingDistance = 5.0f;
            WarningTime = 0.5f;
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

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TankerShootAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static new void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        #endregion Entity
    }
}
