/*
 * Runs the wander-and-shoot cycle of an AI whose Parent is a QuadraEnemy, and sets the parent's
 * velocity and spin each frame. While wandering it spins at RotationSpeed and counts down a
 * cooldown. When the cooldown is spent and the target is within ShootingRange, it stops, lights
 * the parent with ActivateSelfIllume, waits TimeBeforeShoot and then calls Shoot.
 * PrepareFinalShoot moves it to a Preparing state that freezes the parent until FinalShoot is
 * called. Static content loading registers an unload hook with the content manager, and
 * UnloadStaticContent clears the flags so the next load registers again.
 */
namespace IxnoVik.Entities.AI
{
	public class QuadraAI : BaseAI, FlatRedBall.Graphics.IDestroyable
	{

        public float ShootingRange=12f;
        public float RotationSpeed=2f;
        public float ShootTimer=3f;
        public float TimeBeforeDeathShoot=1f;
        public float TimeBeforeShoot=0.5f;
        private float _timer;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        public static string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }

        public QuadraAI(string contentManagerName) : this(contentManagerName, true)
        {
        }

        public QuadraAI(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers)
        {
            // This sets the static name that BaseAI and every QuadraAI share, so the most recently
            // constructed instance decides which content manager is used.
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
            // This runs after the base registration, so the AI starts in Wander with a full
            // ShootTimer cooldown and its first shot is at least ShootTimer seconds away.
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
            // These tuning values replace anything assigned to the fields before PostInitialize,
            // including the field initializers.
            MaxSpeed = 2f;
            MaxTurnSpeed = 0.2f;
            CircleDistance = 3f;
            CircleRadius = 3f;
            WanderTimeOut = 1.5f;
            WanderingTurnSpeedCoeff = 0f;
            WanderingTurnSpeedCoeffLim = 0f;
            EMPDuration = 3f;
            ShootingRange = 12f;
            RotationSpeed = 2f;
            ShootTimer = 3f;
            TimeBeforeDeathShoot = 1f;
            TimeBeforeShoot = 0.5f;
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // After the base call, position and rotation are saved, zeroed and then restored, so
            // the entity keeps the transform it had after base.AddToManagersBottomUp.
            float oldRotationX = base.RotationX;
            float oldRotationY = base.RotationY;
            float oldRotationZ = base.RotationZ;
            float oldX = base.X;
            float oldY = base.Y;
            float oldZ = base.Z;

            base.X = 0f;
            base.Y = 0f;
            base.Z = 0f;
            base.RotationX = 0f;
            base.RotationY = 0f;
            base.RotationZ = 0f;

            base.X = oldX;
            base.Y = oldY;
            base.Z = oldZ;
            base.RotationX = oldRotationX;
            base.RotationY = oldRotationY;
            base.RotationZ = oldRotationZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            base.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;

            // Only the first call after startup or after an unload registers the hook; later calls
            // just update ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;

                lock (mLockObject)
                {
                    // The global content manager never gets an unload hook, so content loaded
                    // under it stays flagged as loaded.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("QuadraAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent register the unload method
            // again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }


        private void CustomInitialize()
        {
            _current_state = EnnemyState.Wander;
            _timer = ShootTimer;
        }

		private void CustomActivity()
		{
            // The parent must be a BaseEnemy; while it is inactive, no state or velocity is
            // updated.
            if (!(Parent as IxnoVik.Entities.Enemies.BaseEnemy).IsActive) { return; }

            // EMP handling bypasses the shooting logic and the velocity calculation at the end of
            // this method.
            if (_current_state == EnnemyState.EMP) { EMPWonder(); return; }

            float delta = FlatRedBall.TimeManager.SecondDifference;

            if (_current_state == EnnemyState.Preparing)
            {
                _timer -= delta;

                Parent.XVelocity = 0f;
                Parent.YVelocity = 0f;
                Parent.RotationZVelocity = 0f;

                // This branch leaves the state at Preparing, so FinalShoot is reached on each
                // frame once the countdown has passed zero.
                if (_timer < 0)
                {
                    (Parent as IxnoVik.Entities.Enemies.QuadraEnemy).FinalShoot();
                }

                return;
            }
            switch(_current_state)
            {
                case EnnemyState.Wander:

                    _max_speed = MaxSpeed;
                    Wander();
                    Parent.RotationZVelocity = RotationSpeed;

                    // The timer is clamped to exactly zero so the equality test below can fire;
                    // for example 0.01 minus a 0.016 frame gives -0.006, which becomes 0.
                    if (_timer>0) //refrech rate on the shooting
                    {
                        _timer -= delta;
                        if (_timer < 0) { _timer = 0; }
                    }

                    //process the shooting
                    if (_timer == 0 && Microsoft.Xna.Framework.Vector3.Distance(TargetPosition, Position) < ShootingRange)
                    {
                        _current_state = EnnemyState.Shoot;
                        (Parent as Entities.Enemies.QuadraEnemy).ActivateSelfIllume();
                        // The wind-up is stretched by slowing; with TimeBeforeShoot 0.5 and
                        // _slow_power 0.5 it lasts 1 second.
                        _timer = TimeBeforeShoot / _slow_power;
                    }

                    break;

                case EnnemyState.Shoot:

                    Parent.RotationZVelocity = 0f;
                    _max_speed = 0; //stop !

                    if (_timer>0)
                    {
                        _timer -= delta;

                        // Crossing below zero fires the shot and reloads the cooldown, so
                        // ShootTimer 3 with _slow_power 0.5 gives 6 seconds before the next shot.
                        if (_timer <0 ) //firepower !
                        {
                            _current_state = EnnemyState.Wander;
                            _timer = ShootTimer / _slow_power;
                            (Parent as Entities.Enemies.BaseEnemy).Shoot();
                        }
                    }

                break;
            }

            // Velocity is the unit heading times _max_speed times _slow_power; orientation 0,
            // MaxSpeed 2 and _slow_power 0.5 give XVelocity 1 and YVelocity 0. In Shoot,
            // _max_speed is 0, so the parent stays still.
            _sight = new Microsoft.Xna.Framework.Vector2((float)System.Math.Cos(_orientation), (float)System.Math.Sin(_orientation));
			Parent.XVelocity = _sight.X * _max_speed * _slow_power;
			Parent.YVelocity = _sight.Y * _max_speed * _slow_power;

		}

        public void PrepareFinalShoot()
        {
            _current_state = EnnemyState.Preparing;
            // Unlike the other countdowns, this one is not divided by _slow_power.
            _timer = TimeBeforeDeathShoot;

            // The 2D position is mapped to 3D with Y in the Z slot, so the sound plays from the
            // entity's location on the ground plane.
            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(base.X, 0, base.Y);
            SP_Game.AudioManager.Play3DSound("Ennemy_RedCube_Death_01");
        }


		private void CustomDestroy()
		{
		}

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

	}
}
