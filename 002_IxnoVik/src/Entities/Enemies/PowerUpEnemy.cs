using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using SpriteManager = FlatRedBall.SpriteManager;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using FlatRedBall.Input;
using IxnoVik.Factories;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Loots;
using IxnoVik.Performance;

#if FRB_MDX
#else
using Microsoft.Xna.Framework;
#endif

namespace IxnoVik.Entities.Enemies
{
	public partial class PowerUpEnemy : BaseEnemy, IDestroyable, IPoolable
	{
        #region Fields

        private float _initial_life;
        #endregion


        #region Properties

        public override bool Slowed
        {
            get
            {
                return AI.SlowPower != 1;
            }
        }

        public int Index { get; set; }

        public bool Used { get; set; }
        #endregion




        public PowerUpEnemy(string contentManagerName) : this(contentManagerName, true){}

        public PowerUpEnemy(string contentManagerName, bool addToManagers) :
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

			mCollision = ShapeCollectionFile.Clone();

            mLoot = new PowerUpLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new PowerUpAI(ContentManagerName, false);
            mAI.Name = "mAI";

            // save default values for when we need them later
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

            AIXReset = AI.X;
            AIYReset = AI.Y;
            AIZReset = AI.Z;

            AIXVelocityReset = AI.XVelocity;
            AIYVelocityReset = AI.YVelocity;
            AIZVelocityReset = AI.ZVelocity;

            AIRotationXReset = AI.RotationX;
            AIRotationYReset = AI.RotationY;
            AIRotationZReset = AI.RotationZ;

            AIRotationXVelocityReset = AI.RotationXVelocity;
            AIRotationYVelocityReset = AI.RotationYVelocity;
            AIRotationZVelocityReset = AI.RotationZVelocity;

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
            
            Loot.Activity();

            AI.Activity();

            CustomActivity();
		}

		public override void Destroy()
		{
            base.Destroy();

            if(this.Used)
            {
                PowerUpEnemyFactory.MakeUnused(this, false);
            }

            if (Loot != null)
            {
                Loot.Destroy();
            }
            if (Collision != null)
            {
                Collision.RemoveFromManagers(false);
            }

            if (AI != null)
            {
                AI.Destroy();
            }

            CustomDestroy();
		}

		public override void PostInitialize()
		{
			base.PostInitialize();

			X = 0;
			Y = 0;
			this.model_name = "Bonus_Enemy";
            this.Life = 10;
            HitRecoveryTime = 0.5f;
            this.FirePower = 5;
            this.Weight = 1f;  // describe the enemy's mass
            this.DodgeDistance = 2;
            this.ScorePoints = 10;

            this.FloatLife = 50;

            this.IsElite = false;
            this.IsKamikaze = false;
            this.IsGhost = false;
            this.IsMovable = true;

            ArcadeWeight = 2;
		}

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            float xPre = RotationX;
            float yPre = RotationY;
            float zPre = RotationZ;

            float xPos = X;
            float yPos = Y;
            float zPos = Z;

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

            mAI.AddToManagers(layerToAddTo);
            AI.X = AIXReset;
            AI.Y = AIYReset;
            AI.Z = AIZReset;

            AI.XVelocity = AIXVelocityReset;
            AI.YVelocity = AIYVelocityReset;
            AI.ZVelocity = AIZVelocityReset;

            AI.RotationX = AIRotationXReset;
            AI.RotationY = AIRotationYReset;
            AI.RotationZ = AIRotationZReset;

            AI.RotationXVelocity = AIRotationXVelocityReset;
            AI.RotationYVelocity = AIRotationYVelocityReset;
            AI.RotationZVelocity = AIRotationZVelocityReset;

            if (mAI.Parent == null)
            {
                mAI.AttachTo(this, true);
            }

            X = xPos;
            Y = yPos;
            Z = zPos;

            RotationX = xPre;
            RotationY = yPre;
            RotationZ = zPre;
        }
        
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
            Loot.ConvertToManuallyUpdated();
            AI.ConvertToManuallyUpdated();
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("PowerUpEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/enemies/powerupenemy/shapecollectionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                ShapeCollectionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/enemies/powerupenemy/shapecollectionfile.shcx", ContentManagerName);
                PowerUpLoot.LoadStaticContent(contentManagerName);
                PowerUpAI.LoadStaticContent(contentManagerName);


                // Any time you load another file you should have those files repeat the
                // procedure here to make sure that the data stays loaded when it's needed if
                // a different screen is added on top, and then unloaded by the new screen.
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("PowerUpEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }


                CustomLoadStaticContent(contentManagerName);
			}
		} // LoadStaticContent
        
        #region Custom Code


        public sealed override void ActivateEMP()
        {
            AI.ActivateEMP();
            _drawable_batch.CurrentSPGModel.EnableEmp(true);
        }

        public sealed override void ActivateSlow()
        {
            AI.ActivateSlow();
            _drawable_batch.CurrentSPGModel.EnableSlow(true);
        }

        public sealed override void KilledByPlayer()
        {
            base.KilledByPlayer();

            if (_gm != null)
            {
                if (_drawable_batch != null)
                    _gm.ScoreManager.KillEnemy(this.ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, this.Position);
                else
                    _gm.ScoreManager.KillEnemy(this.ScorePoints, false, this.Position);
            }
        }

        private void CustomInitialize()
        {
            _initial_life = FloatLife;
        }

        private void CustomActivity()
        {
            if (FloatLife < _initial_life && AI.State != EnnemyState.EMP)
            {
                AI.State = EnnemyState.Evading;
            }
        }

        private void CustomDestroy()
        {

        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }

        #endregion
	}
}
