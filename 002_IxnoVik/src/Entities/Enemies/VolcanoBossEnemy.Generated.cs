#define XNA4
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using FlatRedBall;
using FlatRedBall.Math;
using IxnoVik.GlobalDataClasses;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.BonusActions;
using FlatRedBall.Utilities;
using NorroLor;
using IxnoVik.Entities.Loots;

// Generated Usings
using IxnoVik.Entities;
// End Generated Usings


#if FRB_XNA || SILVERLIGHT
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
#endif

namespace IxnoVik.Entities.Enemies
{
    public partial class VolcanoBossEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable
    {
        #region Fields

        public static string ContentManagerName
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
        

        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        
        IxnoVik.Entities.AI.VolcanoBossAI mAI;
        FlatRedBall.Math.Geometry.ShapeCollection mFlameThrowerCollision;
        FlatRedBall.Math.Geometry.ShapeCollection mLaserCollision;
        FlatRedBall.Math.Geometry.Circle mHitCollision;
        
        

        // Static Fields
        static bool IsStaticContentLoaded = false;
        static FlatRedBall.Math.Geometry.ShapeCollection CollectionFile;
        static FlatRedBall.Math.Geometry.ShapeCollection FlameCollision;
        static FlatRedBall.Math.Geometry.ShapeCollection HitCollectionFile;
        static FlatRedBall.Math.Geometry.ShapeCollection LaserCollisionFile;
        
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
        
        #region Properties
        public IxnoVik.Entities.AI.VolcanoBossAI AI { get { return mAI; } }
        public FlatRedBall.Math.Geometry.ShapeCollection FlameThrowerCollision { get { return mFlameThrowerCollision; } }
        public FlatRedBall.Math.Geometry.ShapeCollection LaserCollision { get { return mLaserCollision; } }
        public FlatRedBall.Math.Geometry.Circle HitCollision { get { return mHitCollision; } }
        #endregion


        #endregion
        
        #region Events
        
        #endregion

        #region Methods

        #region Constructors

        public VolcanoBossEnemy(string contentManagerName) 
			: this(contentManagerName, true)
        {
        }

        public VolcanoBossEnemy(string contentManagerName, bool addToManagers) 
			: base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        
        protected override void InitializeEntity(bool addToManagers)
        {
            
            // Generated Build Actions
            LoadStaticContent(ContentManagerName);
            mCollision = CollectionFile.Clone();
            mFlameThrowerCollision = FlameCollision.Clone();
            mLaserCollision = LaserCollisionFile.Clone();
            mLoot = new IxnoVik.Entities.Loots.NoLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";
            mAI = new IxnoVik.Entities.AI.VolcanoBossAI(ContentManagerName, false);
            mAI.Name = "mAI";
            mHitCollision = HitCollectionFile.Circles.FindByName("Circle1").Clone();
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
            
            if (Loot != null)
            {
                Loot.Destroy();
            }
            if (Collision != null)
            {
                Collision.RemoveFromManagers(ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager);
            }
            if (AI != null)
            {
                AI.Destroy();
            }
            if (FlameThrowerCollision != null)
            {
                FlameThrowerCollision.RemoveFromManagers(ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager);
            }
            if (LaserCollision != null)
            {
                LaserCollision.RemoveFromManagers(ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager);
            }
            if (HitCollision != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(HitCollision);
            }

			CustomDestroy();
        }

		public override void PostInitialize()
		{
            base.PostInitialize();

            this.X = 0F;
            this.Y = 0F;
            model_name = "Boss_Volcano";
            Life = 10;
            HitRecoveryTime = 0.5F;
            FirePower = 5;
            Weight = 100000F;
            DodgeDistance = 2F;
            ScorePoints = 30;
            FloatLife = 1500F;
            IsElite = false;
            IsKamikaze = false;
            IsGhost = false;
            IsMovable = false;
            ArcadeWeight = 2;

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
            if (mAI.Parent == null)
            {
                mAI.AttachTo(this, true);
            }
            mFlameThrowerCollision.AddToManagers(layerToAddTo);
            mLaserCollision.AddToManagers(layerToAddTo);
            mLaserCollision.AttachAllDetachedTo(this, true);
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mHitCollision, layerToAddTo);
            if (mHitCollision.Parent == null)
            {
                mHitCollision.AttachTo(this, true);
            }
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
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            this.Loot.ConvertToManuallyUpdated();
            this.AI.ConvertToManuallyUpdated();
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("VolcanoBossEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/volcanobossenemy/collectionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollectionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/volcanobossenemy/collectionfile.shcx", ContentManagerName);
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/volcanobossenemy/flamecollision.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                FlameCollision = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/volcanobossenemy/flamecollision.shcx", ContentManagerName);
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/volcanobossenemy/hitcollectionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                HitCollectionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/volcanobossenemy/hitcollectionfile.shcx", ContentManagerName);
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/volcanobossenemy/lasercollisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                LaserCollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/volcanobossenemy/lasercollisionfile.shcx", ContentManagerName);
                IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
                IxnoVik.Entities.AI.VolcanoBossAI.LoadStaticContent(contentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("VolcanoBossEnemyStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollectionFile != null)
            {
                CollectionFile.RemoveFromManagers(ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager);
                CollectionFile = null;
            }
            if (FlameCollision != null)
            {
                FlameCollision.RemoveFromManagers(ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager);
                FlameCollision = null;
            }
            if (HitCollectionFile != null)
            {
                HitCollectionFile.RemoveFromManagers(ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager);
                HitCollectionFile = null;
            }
            if (LaserCollisionFile != null)
            {
                LaserCollisionFile.RemoveFromManagers(ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager);
                LaserCollisionFile = null;
            }
        }

		public static object GetStaticMember(string memberName)
		{
			switch (memberName)
			{
				case "CollectionFile":
					return CollectionFile;
				case "FlameCollision":
					return FlameCollision;
				case "HitCollectionFile":
					return HitCollectionFile;
				case "LaserCollisionFile":
					return LaserCollisionFile;
			}
			return null;
		}
        #endregion

        #region Private Methods

        private object GetMember(string memberName)
        {
            switch (memberName)
            {
            }
            return null;
        }

        #endregion
        #endregion
    }
}
