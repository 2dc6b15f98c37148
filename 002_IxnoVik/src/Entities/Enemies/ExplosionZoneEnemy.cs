#if ANDROID || IOS
#define REQUIRES_PRIMARY_THREAD_LOADING
#endif
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Content;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Loots;
using IxnoVik.Factories;
using IxnoVik.Performance;
using Microsoft.Xna.Framework; // For Quaternion.
using Color = Microsoft.Xna.Framework.Color; // To avoid ambiguous references with System.Drawing.
using APoint = FlatRedBall.Math.Geometry.Point;

using IxnoVik.GraphicEngine;


namespace IxnoVik.Entities.Enemies
{
	public class ExplosionZoneEnemy : BaseEnemy, IDestroyable, IPoolable
	{
		// This is made global so that static lazy-loaded content can access it.
		public static new string ContentManagerName
		{
			get { return BaseEnemy.ContentManagerName; }
			set { BaseEnemy.ContentManagerName = value; }
		}
		static object mLockObject = new object();
		static bool mHasRegisteredUnload = false;
		static bool IsStaticContentLoaded = false;
        private static ShapeCollection CollisionFile;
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

        private SPG_ParticleHandler _fire;
        private float _radius;
        private bool _activate;

		private void CustomInitialize()
		{
            _activate = false;
            _radius = 0.1f;
            this.Collision.Circles[0].Radius = _radius;
            _fire = RenderManager.Instance.AddParticlesSystem("Napalm", Position);
		}
        public void Activate()
        {
            _activate = true;
            _fire.SetPosition(Position);
            _fire.Play();
        }
		private void CustomActivity()
		{
            if (_activate)
            {
                if (_radius < MaxRadius)
                    _radius += ExpansionSpeed * TimeManager.SecondDifference;
                _radius = MathHelper.Clamp(_radius, 0.1f, MaxRadius);
                this.Collision.Circles[0].Radius = _radius;

                LifeTime -= TimeManager.SecondDifference;
                if (LifeTime < 0f)
                {
                    if(_fire != null)
                    {
                        RenderManager.Instance.RemoveParticle(_fire);
                        _fire = null;
                    }
                    _activate = false;
                    this.Destroy();
                }
            }
		}
        public sealed override bool HitByPlayerCollision(float life_lost)
        {
            return false;
        }
        public sealed override bool HitByPlayer(float life_lost)
        {
            return false;
        }
		
		private void CustomDestroy()
		{
            if (_fire != null)
            {
                RenderManager.Instance.RemoveParticle(_fire);
                _fire = null;
            }
		
		}
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
	
        #region Variables
        // Variables introduced in Glue
        public float LifeTime = 3f;
        public float MaxRadius = 1.5f;
        public float ExpansionSpeed = 3f;
        #endregion

		/// <summary>
		/// Creates a new ExplosionZoneEnemy object and places it in the CurrentScreen's managers.
		/// </summary>
		public ExplosionZoneEnemy(string contentManagerName) : 
			this(contentManagerName, true)
		{

		}

		public ExplosionZoneEnemy(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

        public int Index { get; set; }
        public bool Used { get; set; }
		protected override void InitializeEntity(bool addToManagers)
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
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		
		
		
		
		
		
		
		public override void Activity()
		{
			// We do this first because some of the other
			// activity functions rely on the collision
			// information.
			base.Activity();
            Loot.Activity();
			CustomActivity();


		}

		public override void Destroy()
		{
			base.Destroy();
            if(Used)
            {
                ExplosionZoneEnemyFactory.MakeUnused(this, false);
            }
            if (Loot != null)
            {
                Loot.Destroy();
            }


			if(Collision != null)
			{

				Collision.RemoveFromManagers(clearThis:false);
			}


			CustomDestroy();
		}

        public override void PostInitialize ()
        {
            base.PostInitialize();
            this.X = 0f;
            this.Y = 0f;
            this.model_name = "";
            this.Life = 10;
            this.HitRecoveryTime = 0.5f;
            this.FirePower = 5;
            this.Weight = 1f;
            this.DodgeDistance = 2f;
            this.ScorePoints = 1;
            this.FloatLife = 5f;
            this.IsElite = false;
            this.IsKamikaze = false;
            this.IsGhost = true;
            this.IsMovable = true;
            ArcadeWeight = 2;
            this.LifeTime = 3f;
            this.MaxRadius = 1.5f;
            this.ExpansionSpeed = 3f;
        }

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// Forces us to ignore the Z position of the entity.
			// AddToManagers will automatically take the Z position
			// set in Glue/CreateAndAdd and apply it to the entity so
			// that things in front/behind the entity can appear above/below it.
			// You can disable this functionality under Screens (expand Gameplay)/
			// Entities, select the entity, change UsesLayerZ to False, and save
			// changes.
			float storeZ = RotationX;
			float storeRy = RotationY;
			float storeRz = RotationZ;
            float storeX = X;
            float storeY = Y;
            float storeZ1 = Z;

            X = 0;
            Y = 0;
            Z = 0;

            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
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
			mCollision.AddToManagers(layerToAddTo);
			mCollision.AttachAllDetachedTo(this, true);
            this.X = storeX;
            this.Y = storeY;
            this.Z = storeZ1;
			this.RotationX = storeZ;
			this.RotationY = storeRy;
			this.RotationZ = storeRz;
		}
		
		public override void ConvertToManuallyUpdated()
		{ 
			base.ConvertToManuallyUpdated();
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
		}
		
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (IsStaticContentLoaded == false)
			{
				IsStaticContentLoaded = true;
                lock (mLockObject)
                {
				    if(!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
				    {
					    FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ExplosionZoneEnemyStaticUnload", UnloadStaticContent);
					    mHasRegisteredUnload = true;
				    }
                }
				{
					bool registerUnload = false;
					if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/explosionzoneenemy/collisionfile.shcx", ContentManagerName))
					{
						registerUnload = true;
					}
					CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/explosionzoneenemy/collisionfile.shcx", ContentManagerName);
                    NoLoot.LoadStaticContent(contentManagerName);
					if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						lock (mLockObject)
						{
							if(!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
							{
								FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ExplosionZoneEnemyStaticUnload", UnloadStaticContent);
								mHasRegisteredUnload = true;
							}
						}
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static new void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {

                CollisionFile.RemoveFromManagers(clearAssociatedContent: ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        public static new object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }
        object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
	}
}
