namespace IxnoVik.Entities.AI
{
    #region Namespaces

    using System;
    using FlatRedBall;
    using FlatRedBall.Graphics;
    using FlatRedBall.Input;
    using FlatRedBall.Instructions;
    using FlatRedBall.Utilities;
    using IxnoVik.Entities.Bullets;
    using IxnoVik.Entities.Enemies;
    using Microsoft.Xna.Framework;
    using IxnoVik;
    using NorroLor;
    using Color = Microsoft.Xna.Framework.Color;

    #endregion
    
    public class ChargeAI : BaseAI, FlatRedBall.Graphics.IDestroyable
    {
        #region Fields /  Properties
        public float TimeBeforeCharge = 0.5f;
        public float ChargeDistance = 7;
        public float ChargeSpeed = 18; 
        public float ChargeTime = 1;
        public float AfterChargeTime = 1;

        private float chargeTimer = 0;
        public float ChargePrct { get { return chargeTimer / ChargeTime; } }
        #endregion

        #region Initialize

        void CustomInitialize()
        {
            chargeTimer = AfterChargeTime;
            _current_state = EnnemyState.Caught;
            InitializeWander();
        }
        
        void CustomActivity()
        {
            if (!(Parent as BaseEnemy).IsActive) return;
            if (_current_state == EnnemyState.EMP)
            {
                EMPWonder();
                return;
            }

            float elapsed = TimeManager.SecondDifference;
            float d = Vector3.Distance(Position, TargetPosition);
            float speed = 0;

            switch (_current_state)
            {
                case EnnemyState.Wander:
                    _orientation = NorroLor.SPG_MathUtils.TurnToFace(Position, TargetPosition, _orientation, (_max_turn_speed * TimeManager.SecondDifference) / 0.0167f);
                    speed = _max_speed;
                    if (d <= ChargeDistance)
                    {
                        _current_state = EnnemyState.Think;
                        chargeTimer = TimeBeforeCharge;
                    }
                    break;
                case EnnemyState.Think:
                    _orientation = NorroLor.SPG_MathUtils.TurnToFace(Position, TargetPosition, _orientation, (_max_turn_speed * 0.2f * TimeManager.SecondDifference) / 0.0167f);
                    chargeTimer -= elapsed;
                    if (chargeTimer < 0)
                    {
                        _current_state = EnnemyState.Chasing;
                        chargeTimer = ChargeTime;
                    }
                    break;
                case EnnemyState.Chasing:
                    speed = ChargeSpeed;
                    chargeTimer -= elapsed;

                    if (chargeTimer < 0)
                    {
                        _current_state = EnnemyState.Caught;
                        chargeTimer = AfterChargeTime;
                    }
                    break;
                case EnnemyState.Caught:
                    speed = 0;
                    chargeTimer -= elapsed;
                    if (chargeTimer < 0)
                    {
                        _current_state = EnnemyState.Wander;
                        chargeTimer = 0;
                    }
                    break;
                default:
                    break;
            }

            speed *= _slow_power;
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            Parent.XVelocity = _sight.X * speed;
            Parent.YVelocity = _sight.Y * speed;
            Parent.RotationZ = _orientation;
        }
        void CustomDestroy()
        {
        }
        static void CustomLoadStaticContent(string contentManagerName)
        {

        }
        #endregion

        public override void EMPWonder()
        {
            if (_emp_timer >= 0f)
            {
                _emp_timer -= TimeManager.SecondDifference;
            }
            else
            {
                (Parent as ShieldedEnemy).ActivateShield();
                (Parent as BaseEnemy).DesactivateEMP();
                _current_state = EnnemyState.Wander;
            }

            if (FlatRedBallServices.Random.NextDouble() > 0.5)
                _orientation += (float)Math.PI / 16;
            else
                _orientation -= (float)Math.PI / 16;

            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            Parent.XVelocity = _sight.X * (_max_speed / 2);
            Parent.YVelocity = _sight.Y * (_max_speed / 2);
            Parent.RotationZ = _orientation;
        }

        public ChargeAI(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public static new string ContentManagerName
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
		
		public ChargeAI(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			base.InitializeEntity(addToManagers);
		}
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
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

            MaxSpeed = 8f;
            MaxTurnSpeed = 0.5f; 
            CircleDistance = 20f; 
            CircleRadius = 3f;
            WanderTimeOut = 2f; 
            WanderingTurnSpeedCoeff = 0f; 
            WanderingTurnSpeedCoeffLim = 0f;
            TimeBeforeCharge = 0.5f;
            ChargeDistance = 7f;
            ChargeSpeed = 18f; 
            ChargeTime = 1f;
            EMPDuration = 3f;
            AfterChargeTime = 1f;
        }
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
            float tempRotationX = RotationX;
            float tempRotationY = RotationY;
            float tempRotationZ = RotationZ;
            float tempX = X;
            float tempY = Y;
            float tempZ = Z;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            X = tempX;
            Y = tempY;
            Z = tempZ;
            RotationX = tempRotationX;
            RotationY = tempRotationY;
            RotationZ = tempRotationZ;
        }
        public override void ConvertToManuallyUpdated ()
		{
			base.ConvertToManuallyUpdated();
			this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
		}
        private static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
		public static new void LoadStaticContent (string contentManagerName)
		{
            ContentManagerName = contentManagerName; 
			if (IsStaticContentLoaded == false)
			{
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload)
                    {
                        if (ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ChargeAIStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
				CustomLoadStaticContent(contentManagerName);
			}
		}
		public static void UnloadStaticContent ()
		{
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		}
		private object GetMember(string memberName)
		{
			#if DEBUG

			switch (memberName)
			{
                default:
				    return null;
			}
			#else
			return null;
			#endif
		}
    }
}
