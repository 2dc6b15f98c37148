#if FRB_XNA || SILVERLIGHT
extern alias GlobalExtensions;
#endif
using System;

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework;
using IxnoVik.Performance;
using IxnoVik.Entities.Loots;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.Enemies
{
	public class SlowBarrel : IxnoVik.Entities.Enemies.BaseEnemy, FlatRedBall.Graphics.IDestroyable, IPoolable
	{
		private const float MIN_DURATION =  0.75f; 
		private const float MAX_DURATION = 3f;
		private const float BLINK_FREQUENCY = 4f;
		private const float SLOW_DURATION = 2f;
		private const float SLOW_POWER = 0.2f;

		public int Index { get; set; }
		public bool Used { get; set; }
		
		private float _timer;
		private float _duration;
		private float _rotation_speed;
		private bool _self_explode;
		public float RestrictX;
		public float RestrictY;
		private Vector3 _initial_velocity;
        private float _orientation;
        private float _slow_timer;
        private bool _is_slow;


		#region Enumerations

		#endregion

		#region Properties
		
        public Vector3 InitialVelocity
        { 
            get { return _initial_velocity; }
            set { _initial_velocity = value; }
        }
		#endregion

		#region Events
		
		// This is made global so that static lazy events can access it.
		private static object mLockObject = new object();
		
		// This is made global so that static lazy events can access it.
		private static bool mHasRegisteredUnload = false;

		private static bool IsStaticContentLoaded = false;

        #endregion

		#region Initialize
        
        public static new string ContentManagerName
        {
            get
            {
                return BaseEnemy.ContentManagerName;
            }
            set
            {
                BaseEnemy.ContentManagerName = value;
            }
        }

		static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
		
		// These are variables used to reset shared objects that are attached to the Entity that are not created in this Entity.
		static float LootXReset;
		static float LootYReset;
		static float LootZReset;
		static float LootXVelocityReset;
		static float LootYVelocityReset;
		static float LootZVelocityReset;
		static float LootRotationXReset;
		static float LootRotationYReset;
		static float LootRotationZReset;
		static float LootRotationXVelocityReset;
		static float LootRotationYVelocityReset;
		static float LootRotationZVelocityReset;
        
		public SlowBarrel(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		public SlowBarrel(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
		{
            ContentManagerName  = contentManagerName;
		}

			
		protected override void InitializeEntity (bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			
			mCollision = CollisionFile.Clone();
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
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers (layerToAddTo);
            CustomInitialize();
		}
		
		public override void Activity()
		{
			// We do this first because the CustomActivity
			// may activate a state which would anihilate it.
			base.Activity();

            Loot.Activity();
            CustomActivity();
		}
		
		public override void Destroy()
		{
			base.Destroy();

            if (Used) SlowBarrelFactory.MakeUnused(this, false);
            if (this.Loot != null)
            {
                this.Loot.Destroy();
            }
            if (this.Collision != null)
            {
               this.Collision.RemoveFromManagers(false);
            }
            CustomDestroy();
        }
        
        public override void PostInitialize ()
		{
			base.PostInitialize();


			X = 0;
Y = 0;
model_name = "Slow_Barrel";
Life = 
15;
HitRecoveryTime = 
0.5f;
FirePower = 
5;
Weight = 
1f;
DodgeDistance = 
2f;
ScorePoints = 
0;
FloatLife = 
15;
IsElite = 
false;
IsKamikaze = 
false;
IsGhost = 
false;
IsMovable = 
true;
ArcadeWeight = 
2;


		}
		
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// Access shadowed members here so events execute:
			float oldX;
			float oldY;
			float oldZ;
			float oldRotationX;
			float oldRotationY;
			float oldRotationZ;
			oldRotationX = base.RotationX;
			oldRotationY = base.RotationY;
			oldRotationZ = base.RotationZ;
			oldX = base.X;
			oldY = base.Y;
			oldZ = base.Z;
			base.X = 0;
			base.Y = 0;
			base.Z = 0f;
			base.RotationX = 0f;
			base.RotationY = 0f;
			base.RotationZ = 0f;
			mLoot.AddToManagers( layerToAddTo);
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
				mLoot.AttachTo( this, true);
			}
			mCollision.AddToManagers( layerToAddTo);
			mCollision.AttachAllDetachedTo( this, true);
			base.X = oldX;
			base.Y = oldY;
			base.Z = oldZ;
			base.RotationX = oldRotationX;
			base.RotationY = oldRotationY;
			base.RotationZ = oldRotationZ;
		}		

		public override void ConvertToManuallyUpdated ()
		{
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
            this.Loot.ConvertToManuallyUpdated();
        }

		public static void LoadStaticContent (string contentManagerName)
		{
			ContentManagerName = contentManagerName;


			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
                lock (mLockObject)
                {
				    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager) 
				    {
					    FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SlowBarrelStaticUnload", UnloadStaticContent);
					    mHasRegisteredUnload = true;
				    }
                }
                {
                    bool shouldLoad = false;
				    if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/slowbarrel/collisionfile.shcx", ContentManagerName))
				    {
					    shouldLoad = true;
				    }
					CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/slowbarrel/collisionfile.shcx", ContentManagerName);
				    NoLoot.LoadStaticContent(contentManagerName);
				    
                    if (shouldLoad && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
				    {
                        lock (mLockObject)
                        {
				            if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager) 
				            {
				            	FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SlowBarrelStaticUnload", UnloadStaticContent);
					            mHasRegisteredUnload = true;
				            }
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
			
			if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }

		}

		public static object GetStaticMember(string memberName)
		{
			switch(memberName)
			{
			case "CollisionFile":
				return CollisionFile;
			}
			return null;

		}

		private object GetMember(string memberName)
		{
			switch(memberName)
			{
				default:
					break;
			}
			return null;
		}

        #endregion

		#region Methods
		
        #region MethodGroup [Partial]
        public void Prepare(Vector3 target_position, float velocity)
        {
            _orientation = NorroLor.SPG_MathUtils.TurnToFace(this.Position, target_position, _orientation, 10);
            Vector2 direction = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            this.Velocity.X = direction.X * velocity;
            this.Velocity.Y = direction.Y * velocity;
            RotationZ = _orientation;
            _rotation_speed = Velocity.Length() * MIN_DURATION;
            _initial_velocity = Velocity;

            
        }

        public sealed override bool HitByPlayerCollision(float life_lost)
        {
            this.FloatLife = 0;
            this.KilledByPlayer();
            return true;
        }

        public sealed override bool HitByPlayer(float life_lost)
        {
            this.FloatLife -= life_lost;
            if(_drawable_batch != null) _drawable_batch.CurrentSPGModel.Hit();
            if (this.FloatLife <= 0)
            {
                this.KilledByPlayer();
                return true;
            }
            return false;
        }

        public sealed override void Explode(bool play_sound)
        {
            XVelocity = 0;
            YVelocity = 0;
            RotationZ = 0;

            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
            SP_Game.AudioManager.Play3DSound("Explosion");
            _explosion = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
            if (_explosion != null) _explosion.Play(Position + new Vector3(0, 0, 0.5f));
            if (_drawable_batch != null) _drawable_batch.Visible = false;
            _exploded = true;
            ItemManagement.Droppables.EnemySlowArea area = EnemySlowAreaFactory.CreateNew();
            area.Position = new Vector3(X, Y, 1f);
            area.Activate();
            area.Activity();
            this.Destroy();
        }

        private void CheckRestriction()
        {
            if(this.Position.X >= RestrictX || this.Position.X <= -RestrictX || this.Position.Y <= -RestrictY)
            {
                _timer = 0;
                _self_explode = true;
                this.Explode(true);
                this.Killed(true);
            }
        }

        public sealed override void ActivateSlow()
        {
            _is_slow = true;
            _slow_timer = 0f;
            this.Model.CurrentSPGModel.EnableSlow(true);
        }

        #endregion
        
        #region MethodGroup[Partial: CustomInitialize, CustomActivity, CustomDestroy, ExplodeJustAnimation, ExplodeAnimationFinished, KilledByPlayer]

        private void CustomInitialize()
		{
            _timer = 0;
            _self_explode = false;
            _duration = MathHelper.Lerp(MIN_DURATION, MAX_DURATION, (float)FlatRedBallServices.Random.NextDouble());
            _drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(false);
            _drawable_batch.CurrentSPGModel.YawPitchRollUpdate = false;
            RestrictX = float.MaxValue;
            RestrictY = float.MaxValue;
            this.Collision.Visible = false;
            _orientation = 0;

            _slow_timer = 0;
            _is_slow = false;
            _initial_velocity = Vector3.Zero;
        }
		
		private void CustomActivity()
		{
            if (this.IsActive && _drawable_batch != null)
            {
                if (_is_slow)
                {
                    _slow_timer += TimeManager.SecondDifference;
                    if (_slow_timer >= SLOW_DURATION)
                    {
                        _is_slow = false;
                        Model.CurrentSPGModel.EnableSlow(false);
                    }      
                }
                Velocity = _is_slow ? _initial_velocity * SLOW_POWER : _initial_velocity;

                CheckRestriction();

                _timer += TimeManager.SecondDifference;
                if (_timer > _duration && !_self_explode)
                {
                    _timer = 0;
                    _self_explode = true;
                    this.Explode(true);
                    this.Killed(true);
                }
                else 
                    if(_timer > _duration - 1 && _drawable_batch != null)
                    {
                        _drawable_batch.CurrentSPGModel.EnableSelfIllumeMap(true);
                        _drawable_batch.CurrentSPGModel.Blink(BLINK_FREQUENCY, 0.25f);
                    }
                if (Model != null && !_self_explode) Model.Rotation_X -= TimeManager.SecondDifference * _rotation_speed;
            }
		}
		
		private void CustomDestroy()
		{
		}
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public sealed override void KilledByPlayer()
		{
            base.KilledByPlayer();
            if (_gm == null) return;
            if (_drawable_batch != null)
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            }
            else
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
            }
		}
        #endregion

		#endregion
	}
}
