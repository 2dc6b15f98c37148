using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.Entities.Enemies;
using IxnoVik.Screens;
using Microsoft.Xna.Framework;
using NorroLor;
using FlatRedBall.Math.Geometry;
#if FRB_MDX
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
#else
using Microsoft.Xna.Framework.Graphics;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
#endif

namespace IxnoVik.Entities.AI
{
	public class ButterflyAI : BaseAI, IDestroyable
	{
        public float PauseTime = 0.1f;
        public float ShootTime = 2.0f;
        public float StrafeSpeed = 15.0f;
        public float ShootingRange = 13.0f;
        public float MinStrafeTime = 0.2f;
        public float MaxStrafeTime = 0.4f;
        public float AfterShootTime = 0.5f;


        float _current_direction;
        float _strafe_timer;
        float _shoot_timer;
		private void CustomInitialize()
		{
            _current_state = EnnemyState.Think;
            _current_direction = 0;
            _strafe_timer = 0;
            _shoot_timer = ShootTime;
            InitializeWander();
		}

		private void CustomActivity()
		{
            if (!(Parent as BaseEnemy).IsActive)
            {
                return;
            }
            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }
            float tempTimeDif = FlatRedBall.TimeManager.SecondDifference;
            float distToTarget = Vector3.Distance(this.Position, this.TargetPosition);
            float tempSpeed = 0;

            _shoot_timer -= tempTimeDif;

            switch (_current_state)
            {
                case EnnemyState.Wander:
                    if (_strafe_timer > 0)
                    {
                        _strafe_timer -= tempTimeDif;
                        tempSpeed = StrafeSpeed;
                    }
                    else
                    {
                        _strafe_timer = 0;
                        _current_state = EnnemyState.Think;
                        _strafe_timer = PauseTime;
                    }
                    
                    break;
                case EnnemyState.Think:
                    if (_strafe_timer > 0)
                    {
                        _strafe_timer -= tempTimeDif;
                        break;
                    }
                    if (_shoot_timer <= 0 && distToTarget <= ShootingRange)
                    {
                        (Parent as BaseEnemy).Shoot();
                        _current_state = EnnemyState.Think;
                        _shoot_timer = ShootTime / _slow_power;
                        _strafe_timer = AfterShootTime / _slow_power;
                    }
                    else
                    {
                        _current_direction = (float)FlatRedBallServices.Random.NextDouble() * MathHelper.TwoPi;
                        Vector3 newPosition = this.Position + this.MaxStrafeTime * this.StrafeSpeed * new Vector3((float)Math.Cos(_current_direction), (float)Math.Sin(_current_direction), 0);
                        if (!WanderZone.IsPointInside(ref newPosition))
                        {
                            _current_direction = (float)Math.Atan2(-this.Y, -this.X);
                        }
                        _current_state = EnnemyState.Wander;
                        _strafe_timer = (MinStrafeTime + (float)FlatRedBallServices.Random.NextDouble() * (MaxStrafeTime - MinStrafeTime)) / _slow_power;
                    }
                    break;
            }

            
            tempSpeed *= _slow_power;
            _orientation = SPG_MathUtils.TurnToFace(Position, this.TargetPosition, _orientation, 5);
            _sight = new Vector2((float)Math.Cos(_current_direction), (float)Math.Sin(_current_direction));
            this.Parent.XVelocity = _sight.X * tempSpeed;
            this.Parent.YVelocity = _sight.Y * tempSpeed;
            this.Parent.RotationZ = _orientation;

		}

		private void CustomDestroy()
		{

		}

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public override void EMPWonder()
        {
            if (_emp_timer >= 0)
            {
                _emp_timer -= TimeManager.SecondDifference;
            }
            else
            {
                (Parent as BaseEnemy).DesactivateEMP();
                _current_state = EnnemyState.Wander;
            }
            if (FlatRedBallServices.Random.NextDouble() > 0.5)
            {
                _orientation += (float)(Math.PI / 16);
            }
            else
            {
                _orientation -= (float)(Math.PI / 16);
            }
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            Parent.XVelocity = _sight.X * _max_speed / 8;
            Parent.YVelocity = _sight.Y * _max_speed / 8;
            Parent.RotationZ = _orientation;
        }
        public static new string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }

        public ButterflyAI(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public ButterflyAI(string contentManagerName, bool addToManagers)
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
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            MaxSpeed = 20;
            MaxTurnSpeed = 5f;
            CircleDistance = 20;
            CircleRadius = 3;
            WanderTimeOut = 2;
            WanderingTurnSpeedCoeff = 0.0f;
            WanderingTurnSpeedCoeffLim = 0.0f;
            EMPDuration = 3f;
            PauseTime = 0.1f;
            ShootTime = 2.0f;
            StrafeSpeed = 15.0f;
            ShootingRange = 13.0f;
            MinStrafeTime = 0.2f;
            MaxStrafeTime = 0.4f;
            AfterShootTime = 0.5f;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float rotationX = this.RotationX;
            float rotationY = this.RotationY;
            float rotationZ = this.RotationZ;
            float positionX = this.X;
            float positionY = this.Y;
            float positionZ = this.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            this.X = positionX;
            this.Y = positionY;
            this.Z = positionZ;
            this.RotationX = rotationX;
            this.RotationY = rotationY;
            this.RotationZ = rotationZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ButterflyAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                #region loading singleTexture section
                bool registerUnload = false;
                #endregion
                #region loading fileName section
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ButterflyAIStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                #endregion
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;


            #region Fields to re-null

            mHasRegisteredUnload = false;

            #endregion

        }


        private object GetMember(string memberName)
        {
            switch (memberName)
            {

            }
            return null;
        }

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

    }
}
