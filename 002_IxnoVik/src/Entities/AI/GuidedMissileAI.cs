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
	public class GuidedMissileAI : BaseAI, IDestroyable
	{





        [System.Xml.Serialization.XmlIgnore]
        FlatRedBall.PositionedObject _current_target;
        public FlatRedBall.PositionedObject CurrentTarget
        {
            get
            {
                return _current_target;
            }
            set
            {
                _current_target = value;
            }
        }


        bool _direction_chosen;


		private void CustomInitialize()
		{
            CurrentTarget = ((IxnoVik.Screens.GameplayScreen)ScreenManager.CurrentScreen).PlayerInstance;
            _current_state = EnnemyState.Wander;
            _direction_chosen = false;
		}

		private void CustomActivity()
		{
            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }
            if (_current_state == EnnemyState.Caught)
            {
                return;
            }
            float tempSpeed = MaxSpeed;

            _orientation = SPG_MathUtils.TurnToFace(Position, _current_target.Position, _orientation, _max_turn_speed);
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            tempSpeed *= _slow_power;
            Parent.XVelocity = _sight.X * tempSpeed;
            Parent.YVelocity = _sight.Y * tempSpeed;
            Parent.RotationZ = _orientation;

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
                _direction_chosen = false;
            }
            if (!_direction_chosen)
            {
                _sight = new Vector2((float)(FlatRedBallServices.Random.NextDouble() - 0.5), (float)(FlatRedBallServices.Random.NextDouble() - 0.5));
                _sight.Normalize();
                _direction_chosen = true;
            }
            Parent.XVelocity = _sight.X * _max_speed;
            Parent.YVelocity = _sight.Y * _max_speed;
            Parent.RotationZ = (float)Math.Atan2(_sight.Y, _sight.X);
        }
        public static new string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }

        public GuidedMissileAI(string contentManagerName)
            : this(contentManagerName, true)
        {
        }
        public GuidedMissileAI(string contentManagerName, bool addToManagers)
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
            MaxSpeed = 8.5f;
            MaxTurnSpeed = 0.1f;
            CircleDistance = 20;
            CircleRadius = 3;
            WanderTimeOut = 2;
            WanderingTurnSpeedCoeff = 0.0f;
            WanderingTurnSpeedCoeffLim = 0.0f;
            EMPDuration = 3f;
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GuidedMissileAIStaticUnload", UnloadStaticContent);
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
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GuidedMissileAIStaticUnload", UnloadStaticContent);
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
