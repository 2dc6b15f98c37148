#if FRB_MDX
using Microsoft.DirectX;
using Direct3D = Microsoft.DirectX.Direct3D;
#else
using Microsoft.Xna.Framework;
using Vector3 = Microsoft.Xna.Framework.Vector3;
#endif
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;

using Microsoft.Xna.Framework.Audio;
using NorroLor;
using IxnoVik.GraphicEngine;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.AI;


namespace IxnoVik.Entities.AI
{
	public class IceBossAI : BaseAI, FlatRedBall.Graphics.IDestroyable
	{
        private const float MAX_STALACTITE = 8;
        private const int NB_WAVES_DEFAULT = 3;
        private const int NB_WAVES_PHASE2 = 4;
        private const int NB_WAVES_PHASE3 = 5;
        private IceBossAgent _agent;

        public IceBossEnemy Boss;
        public Screens.IceBossScreen BossGM;

        public bool CanBeTouch;
        public bool CanPlaySpread;
        public bool CanPlayLanding;
        public bool CanPopXp;
        public bool Phase1;
        public float AvoidPositionY;
        public float CurrentVelocity, LerpVelocity;
        public Cue LoopingSound;

        private float _lerp_amount;
        private Vector3 _lerp_position, _lerp_target;

        private SPG_ParticleHandler _big_spread;
        private SPG_ParticleHandler _landing;

        #region Get / Set

            public Vector3 LerpTarget {
                get { return _lerp_target; }
            }

        #endregion

        #region Tools

            private void CustomInitialize()
            {
                // Create agent
                _agent = new IceBossAgent(this);
                _agent.Init();

                // Custom var initialization
                CanBeTouch = true;
                CanPlaySpread = false;
                CanPlayLanding = false;
                CanPopXp = true;
                Phase1 = false;
                CurrentVelocity = 0;
                AvoidPositionY = 0;

                _lerp_amount = 0;
                _lerp_position = Vector3.Zero;
                _lerp_target = Vector3.Zero;
                LerpVelocity = 0;

                _big_spread = RenderManager.Instance.AddParticlesSystem("BigSpread", Vector3.Zero);
                _landing = RenderManager.Instance.AddParticlesSystem("MachineLanding", Vector3.Zero);
                _big_spread.KeepAlive = true;
                _landing.KeepAlive = true;

                _max_turn_speed = 0.25f;
            }

            public void SetDead()
            {
                Boss.ActivateCollision(1);
                _agent.SetStateAndLock((int)IceBossAgent.States.Dead, true);
            }

            private void CustomActivity()
            {
                if (!((BaseEnemy)this.Parent).IsActive) { return; }

                // Update agent
                _agent.Update();
                _current_state = (EnnemyState)_agent.CurrentState;

                if (Phase1)
                {
                    Boss.RotationChase();
                }

            }

            private void CustomDestroy()
            {
                if (_landing != null)
                {
                    RenderManager.Instance.RemoveParticle(_landing);
                }
                if (_big_spread != null)
                {
                    RenderManager.Instance.RemoveParticle(_big_spread);
                }
            }

            private static void CustomLoadStaticContent(string contentManagerName)
            {
            }

            public void PlayLanding()
            {
                if (CanPlayLanding)
                {
                    CanPlayLanding = false;
                    _landing.Play(new Vector3(0, 9, 1));
                }
            }

            public void ForcePlayerToCenter()
            {
                Target.XVelocity = (Boss.CenterPosition.X - TargetPosition.X) * 2;
                Target.YVelocity = (Boss.CenterPosition.Y - TargetPosition.Y) * 2;
                if (CanPlaySpread)
                {
                    _big_spread.Play(5 * Vector3.UnitZ);
                    CanPlaySpread = false;
                }
            }

            public override void ActivateEMP()
            {
                if (CanBeTouch && _current_state != EnnemyState.Dead && _current_state != EnnemyState.Dodging && _current_state != EnnemyState.Hooking)
                {
                    Phase1 = false;
                    _agent.SetStateAndLock((int)IceBossAgent.States.EMP, true);
                    _current_state = EnnemyState.EMP;
                }
            }

            public override void ActivateSlow()
            {
                _slow_timer = 0.5f * SlowTime;
                _slow_power = SlowMultiplier;
            }

            public bool IsInsideCircle(float radius)
            {
                float x_dist = ((this.TargetPosition.X - Boss.CenterPosition.X) * (this.TargetPosition.X - Boss.CenterPosition.X));
                float y_dist = ((this.TargetPosition.Y - Boss.CenterPosition.Y) * (this.TargetPosition.Y - Boss.CenterPosition.Y));
                return x_dist + y_dist < radius * radius;
            }
            
            #region Motion

            public void UpdateOrientation()
            {
                if (Screens.ScreenManager.CurrentScreen.IsPaused) { return; }

                _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
                this.Parent.XVelocity = _sight.X * CurrentVelocity * _slow_power;
                this.Parent.YVelocity = _sight.Y * CurrentVelocity * _slow_power;
                this.Parent.RotationZ = _orientation;
            }

            public void UpdateVelocity()
            {
                if (Screens.ScreenManager.CurrentScreen.IsPaused) { return; }

                _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
                this.Parent.XVelocity = _sight.X * CurrentVelocity * _slow_power;
                this.Parent.YVelocity = _sight.Y * CurrentVelocity * _slow_power;
            }

            public void UpdateRotation()
            {
                if (Screens.ScreenManager.CurrentScreen.IsPaused) { return; }

                this.Parent.RotationX += RotationXVelocity * TimeManager.SecondDifference * _slow_power;
                this.Parent.RotationY += RotationYVelocity * TimeManager.SecondDifference * _slow_power;
                this.Parent.RotationZ += RotationZVelocity * TimeManager.SecondDifference * _slow_power;
            }

            public void PrepareLerp(Vector3 target)
            {
                _lerp_position = this.Parent.Position;
                _lerp_target = target;
                _lerp_amount = 0;
                _lerp_target.Z = 1;
                _lerp_position.Z = 1;
            }

            public bool LerpPosition()
            {
                if (Screens.ScreenManager.CurrentScreen.IsPaused) { return false; }

                _lerp_amount += LerpVelocity * TimeManager.SecondDifference * _slow_power;
                this.Parent.Position = SPG_MathUtils.Vec3Lerp(_lerp_position, _lerp_target, _lerp_amount);

                return _lerp_amount >= 1;
            }

            #endregion

            public void SwapToHookMode()
            {
                if (Boss.LifeLost > 0)
                {
                    if (_current_state == EnnemyState.Chasing)
                    {
                        _agent.SetStateAndLock((int)IceBossAgent.States.Hooking, true);
                        _current_state = EnnemyState.Hooking;
                    }
                    else if (_current_state == EnnemyState.EMP)
                    {
                        Boss.EnableEmpOnModel(false);
                        _agent.SetStateAndLock((int)IceBossAgent.States.Hooking, true);                        
                        _current_state = EnnemyState.Hooking;
                        Phase1 = true;
                    }
                }
            }

            public void LaunchstalactiteRightPhase1(float speed_min, float speed_max, float lifetime)
            {
                const int NB_WAVES = 3;
                for (int i = NB_WAVES-1; i < MAX_STALACTITE - (NB_WAVES-2); ++i)
                {
                    float current_y = (i - (MAX_STALACTITE-3))*3;

                    if (current_y > this.AvoidPositionY || current_y < this.AvoidPositionY)
                    {
                        Stalactite stalactite = Factories.StalactiteFactory.CreateNew();
                        stalactite.Position = new Vector3(-35, current_y + (i - (NB_WAVES+1)), 1);
                        stalactite.Prepare(stalactite.Position + (100) * Vector3.UnitX, MathHelper.Lerp(speed_min, speed_max, (float)FlatRedBall.FlatRedBallServices.Random.NextDouble()), lifetime);
                        stalactite.Activity();
                    }
                }
            }

            public void LaunchstalactiteRight(int nb, float speed_min, float speed_max, float lifetime)
            {
                for (int i = 0; i <= nb; ++i)
                {
                    float current_y = (i - (MAX_STALACTITE - 3)) * 3;

                    if (current_y > this.AvoidPositionY || current_y < this.AvoidPositionY)
                    {
                        Stalactite stalactite = Factories.StalactiteFactory.CreateNew();
                        stalactite.Position = new Vector3(-35, current_y, 1);
                        stalactite.Prepare(stalactite.Position + (100) * Vector3.UnitX, MathHelper.Lerp(speed_min, speed_max, (float)FlatRedBall.FlatRedBallServices.Random.NextDouble()), lifetime);
                        stalactite.Activity();
                    }
                }
            }

            public void LaunchstalactiteLeftPhase1(float speed_min, float speed_max, float lifetime)
            {
                const int NB_WAVES = 3;
                for (int i = NB_WAVES - 1; i < MAX_STALACTITE - (NB_WAVES - 2); ++i)
                {
                    float current_y = (i - (MAX_STALACTITE - 3)) * 3;

                    if (current_y > this.AvoidPositionY || current_y < this.AvoidPositionY)
                    {
                        Stalactite stalactite = Factories.StalactiteFactory.CreateNew();
                        stalactite.Position = new Vector3(30, current_y + (i - (NB_WAVES + 1)), 1);
                        stalactite.Prepare(stalactite.Position - (100) * Vector3.UnitX, MathHelper.Lerp(speed_min, speed_max, (float)FlatRedBall.FlatRedBallServices.Random.NextDouble()), lifetime);
                        stalactite.Activity();
                    }
                }
            }

            public void LaunchstalactiteLeft(int nb, float speed_min, float speed_max, float lifetime)
            {
                for (int i = 0; i <= nb; ++i)
                {
                    float current_y = (i - (MAX_STALACTITE - 3)) * 3;

                    if (current_y > this.AvoidPositionY || current_y < this.AvoidPositionY)
                    {
                        Stalactite stalactite = Factories.StalactiteFactory.CreateNew();
                        stalactite.Position = new Vector3(30, current_y, 1);
                        stalactite.Prepare(stalactite.Position - (100) * Vector3.UnitX, MathHelper.Lerp(speed_min, speed_max, (float)FlatRedBall.FlatRedBallServices.Random.NextDouble()), lifetime);
                        stalactite.Activity();
                    }
                }
            }

            public void LaunchstalactiteFromTop(float speed_min, float speed_max, float lifetime)
            {
                Vector3 target_up = this.TargetPosition;
                target_up.Z = 25;
                Stalactite stalactite = Factories.StalactiteFactory.CreateNew();
                stalactite.PrepareUp(TargetPosition, MathHelper.Lerp(-speed_min, -speed_max, (float)FlatRedBall.FlatRedBallServices.Random.NextDouble()), lifetime);
                stalactite.Position = target_up;
                stalactite.ActivateCollision(1);

                stalactite.Activity();
            }

            #endregion

        #region Entity

            private static object mLockObject = new object();
            private static bool mHasRegisteredUnload = false;
            private static bool IsStaticContentLoaded = false;

            public static new string ContentManagerName
            {
                get { return BaseAI.ContentManagerName; }
                set { BaseAI.ContentManagerName = value; }
            }

            public IceBossAI(string contentManagerName)
                : this(contentManagerName, true)
            {
            }

            public IceBossAI(string contentManagerName, bool addToManagers)
                : base(contentManagerName, addToManagers)
            {
                ContentManagerName = contentManagerName;
            }

            protected override void InitializeEntity(bool addToManagers)
            {
                LoadStaticContent(ContentManagerName);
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
                CustomActivity();
            }

            public override void Destroy()
            {
                base.Destroy();
                CustomDestroy();
            }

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

            public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
            {
                base.AddToManagersBottomUp(layerToAddTo);

                // Reset the transform while the children are set up, then restore it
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
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("IceBossAIStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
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

            private object GetMember(string memberName)
            {
                return null;
            }

        #endregion
		}

}
