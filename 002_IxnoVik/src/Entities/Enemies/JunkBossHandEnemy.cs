using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.GlobalDataClasses;
using FlatRedBall.Graphics;
using IxnoVik.GraphicEngine;
using IxnoVik.Factories;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using IxnoVik.Entities.Loots;
using Microsoft.Xna.Framework.Input;
using IxnoVik.Entities.AI;
using IxnoVik.Screens;
using IxnoVik.Entities.Enemies;
using NorroLor;

namespace IxnoVik.Entities.Enemies
{
	public class JunkBossHandEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable
	{
		#region Constants

        private const float SHOOT_ANIM_DURATION = 0.75f;
        private const float MAX_TURN_SPEED = 0.75f;
        private const float CLAP_THRESHOLD = 0.75f;

        private const float TELEPORT_SPEED = 2.5f;

        private const float MIN_BARREL_SPEED = 4.0f;
        private const float MAX_BARREL_SPEED = 8.0f;

        private const float MIN_SLOW_BARREL_SPEED = 4.0f;
        private const float MAX_SLOW_BARREL_SPEED = 8.0f;

        private const float MIN_EXP_BARREL_SPEED = 8.0f;
        private const float MAX_EXP_BARREL_SPEED = 10.0f;

        private const float MIN_EMP_BARREL_SPEED = 8.0f;
        private const float MAX_EMP_BARREL_SPEED = 10.0f;

		#endregion

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

		#region Fields

        private static ShapeCollection CollisionFile;
        private static ShapeCollection CollisionFile2;
        private static ShapeCollection CollisionFile1;
        private static ShapeCollection CollisionFile3;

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

        private ShapeCollection Collision2;
        private IxnoVik.Entities.AI.JunkBossHandAI mAI;
        private ShapeCollection Collision1;
        private ShapeCollection Collision3;

        public Vector3 PositionRight, PositionLeft;
        public Vector3 AttackPositionRight, AttackPositionLeft;

        //ref to head
        public JunkBossEnemy Head = null;

        public ShapeCollection InitialCollision;

        // local fields for hands
        NorroLor.SPG_ModelDrawableBatch _right_hand = null;
        NorroLor.SPG_ModelDrawableBatch _left_hand = null;

        Vector3 _lerp_position_right, _lerp_position_left;
        Vector3 _lerp_target_position_right, _lerp_target_position_left;
        float _lerp_amount;
        public float LerpVelocity;

        Vector3 _lerp_rotation_right, _lerp_rotation_left;
        Vector3 _lerp_rotation_target_right, _lerp_rotation_target_left;
        float _rotation_amount, _rotation_velocity;

        Vector3 _tp_right_target, _tp_left_target;
        float _telport_amount;
        SPG_ParticleHandler _teleport_particles_right, _teleport_particles_left;

        Vector3 _ref_shake_position_right, _ref_shake_position_left;

        float _orientation_right, _orientation_left;
        bool _shoot_right, _shoot_left;
        int _collision_id;
        float _shoot_timer_right, _shoot_timer_left;

		#endregion

		#region Properties
        public static string ContentManagerName
        {
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }

        public JunkBossHandAI AI {
            get { return mAI; }
        }

		#endregion

		#region Events
		#endregion

		#region Initialize

        public JunkBossHandEnemy(string contentManagerName)
            :
            this(contentManagerName, true)
        {
        }

        public JunkBossHandEnemy(string contentManagerName, bool addToManagers)
            :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            mCollision = CollisionFile.Clone();

            Collision2 = CollisionFile2.Clone();
            
            Collision1 = CollisionFile1.Clone();
            
            Collision3 = CollisionFile3.Clone();
            
            mLoot = new IxnoVik.Entities.Loots.NoLoot(ContentManagerName, false);
            mLoot.Name = "mLoot";

            mAI = new IxnoVik.Entities.AI.JunkBossHandAI(ContentManagerName, false);
            mAI.Name = "mAI";

            // Storing for resets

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

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;

            base.AddToManagers(layerToAddTo);

            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();

            // Generated Activity:
            
            Loot.Activity();
            
            
            this.AI.Activity();
            





            CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();

            // Generated Destroy:
            
            if (Loot != null)
            {
                Loot.Destroy();
            }
            
            if (Collision != null)
            {
                (InitialCollision ?? Collision).RemoveFromManagers(ContentManagerName != "Global");
            }
            
            if (Collision2 != null)
            {
                Collision2.RemoveFromManagers(ContentManagerName != "Global");
            }
            
            if (this.AI != null)
            {
                this.AI.Destroy();
            }
            
            if (Collision1 != null)
            {
                Collision1.RemoveFromManagers(ContentManagerName != "Global");
            }
            
            if (Collision3 != null)
            {
                Collision3.RemoveFromManagers(ContentManagerName != "Global");
            }





            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            // Generated AttachTo and X, Y, Z values (do not edit)
            

            
            this.X = 0f;
            this.Y = 0f;

            // Custom SetVariable calls
            model_name = "Boss_Junk_Right_Hand";
            
			Life = 10;

			HitRecoveryTime = 0.5f;

			FirePower = 5;

			Weight = 1000f;

			DodgeDistance = 2f;

			ScorePoints = 10;

			FloatLife = 1000000f;

			IsElite = false;

			IsKamikaze = false;

			IsGhost = false;

			IsMovable = true;

			ArcadeWeight = 2;

			Loot.DropRate = 0f;

			Loot.XPReward = 0;

			// End of Custom SetVariable calls
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Generated Arrange assignments (do not edit)
            
            float cachedRotationX = this.RotationX;
            float cachedRotationY = this.RotationY;
            float cachedRotationZ = this.RotationZ;

			float cachedX = this.X;
			float cachedY = this.Y;
			float cachedZ = this.Z;

            this.X = 0f;
            this.Y = 0f;
            this.Z = 0f;
            this.RotationX = 0f;
            this.RotationY = 0f;
            this.RotationZ = 0f;
			mLoot.AddToManagers(layerToAddTo);
			
			mLoot.DropRate = 0f;
			mLoot.XPReward = 0;
			
			
			
			// storing
			

			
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
			
			Collision2.AddToManagers(layerToAddTo);
			mAI.AddToManagers(layerToAddTo);
			
			if (mAI.Parent == null)
			
			{
			
				mAI.AttachTo(this, true);
			
			}
			
			Collision1.AddToManagers(layerToAddTo);
			Collision3.AddToManagers(layerToAddTo);

            this.X = cachedX;
            this.Y = cachedY;
            this.Z = cachedZ;
            this.RotationX = cachedRotationX;
            this.RotationY = cachedRotationY;
            this.RotationZ = cachedRotationZ;

        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            
            
            Loot.ConvertToManuallyUpdated();
            
            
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
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("JunkBossHandEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool registerUnload = false;
            if(!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/enemies/junkbosshandenemy/collisionfile.shcx", ContentManagerName))
            {
                registerUnload = true;
            }
            CollisionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/enemies/junkbosshandenemy/collisionfile.shcx", ContentManagerName);
            if(!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/enemies/junkbosshandenemy/collisionfile2.shcx", ContentManagerName))
            {
                registerUnload = true;
            }
            CollisionFile2 = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/enemies/junkbosshandenemy/collisionfile2.shcx", ContentManagerName);
            if(!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/enemies/junkbosshandenemy/collisionfile1.shcx", ContentManagerName))
            {
                registerUnload = true;
            }
            CollisionFile1 = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/enemies/junkbosshandenemy/collisionfile1.shcx", ContentManagerName);
            if(!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/enemies/junkbosshandenemy/collisionfile3.shcx", ContentManagerName))
            {
                registerUnload = true;
            }
            CollisionFile3 = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/enemies/junkbosshandenemy/collisionfile3.shcx", ContentManagerName);
            NoLoot.LoadStaticContent(contentManagerName);
            JunkBossHandAI.LoadStaticContent(contentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("JunkBossHandEnemyStaticUnload", UnloadStaticContent);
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
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
            if (CollisionFile2 != null)
            {
                CollisionFile2.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile2 = null;
            }
            if (CollisionFile1 != null)
            {
                CollisionFile1.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile1 = null;
            }
            if (CollisionFile3 != null)
            {
                CollisionFile3.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile3 = null;
            }
		}

        public static object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
                case  "CollisionFile2":
                    return CollisionFile2;
                case  "CollisionFile1":
                    return CollisionFile1;
                case  "CollisionFile3":
                    return CollisionFile3;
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

		#endregion

        private void CustomInitialize()
        {
            this.AI.Boss = this;
            this.AI.BossGM = (JunkScreen)ScreenManager.CurrentScreen;

            PositionRight = Vector3.Zero;
            PositionLeft = Vector3.Zero;

            AttackPositionRight = Vector3.Zero;
            AttackPositionLeft = Vector3.Zero;

            _lerp_position_right = Vector3.Zero;
            _lerp_position_left = Vector3.Zero;

            _lerp_target_position_right = Vector3.Zero;
            _lerp_target_position_left = Vector3.Zero;

            _lerp_amount = 0f;
            LerpVelocity = 0f;

            _lerp_rotation_right = Vector3.Zero;
            _lerp_rotation_left = Vector3.Zero;

            _lerp_rotation_target_right = Vector3.Zero;
            _lerp_rotation_target_left = Vector3.Zero;

            _rotation_amount = 0f;
            _rotation_velocity = 0f;

            _tp_right_target = Vector3.One;
            _tp_left_target = Vector3.One;
            _telport_amount = 0f;
            _teleport_particles_right = RenderManager.Instance.AddParticlesSystem("IceBossTeleport", Vector3.Zero);
            _teleport_particles_right.KeepAlive = true;

            _teleport_particles_left = RenderManager.Instance.AddParticlesSystem("IceBossTeleport", Vector3.Zero);
            _teleport_particles_left.KeepAlive = true;

            _ref_shake_position_right = Vector3.Zero;
            _ref_shake_position_left = Vector3.Zero;

            _collision_id = -1;

            _orientation_right = 0f;
            _orientation_left = 0f;

            _shoot_right = false;
            _shoot_left = false;

            _shoot_timer_right = 0f;
            _shoot_timer_left = 0f;
        }

        public Vector3 RightHandPosition()
        {
            return _right_hand.Position;
        }

        public Vector3 LeftHandPosition()
        {
            return _left_hand.Position;
        }


        private void CustomActivity()
        {
            if (!IsActive || ScreenManager.CurrentScreen.IsPaused)
                return;

            // recompute collision if needed
            if (_collision_id == 1)
            {
                // update position of 3rd collision type
                if (Collision3.Circles[0] != null)
                    Collision3.Circles[0].Position = _right_hand.Position;

                if (Collision3.Circles[1] != null)
                    Collision3.Circles[1].Position = _left_hand.Position;
            }

            else if (_collision_id == 2)
            {
                if (AI.BossGM.Phase == 2)
                {
                    // update position of 2nd collision type
                    Collision1.Polygons[0].Position.X = _right_hand.Position.X - 1.5f;
                    Collision1.Polygons[0].Position.Y = _right_hand.Position.Y;

                    // update position of 2nd collision type
                    Collision1.Polygons[1].Position.X = _left_hand.Position.X - 1.5f;
                    Collision1.Polygons[1].Position.Y = _left_hand.Position.Y;

                }

                else
                {
                    // update position of 2nd collision type
                    Collision1.Polygons[0].Position.X = _right_hand.Position.X;
                    Collision1.Polygons[0].Position.Y = _right_hand.Position.Y - 1.5f;

                    // update position of 2nd collision type
                    Collision1.Polygons[1].Position.X = _left_hand.Position.X;
                    Collision1.Polygons[1].Position.Y = _left_hand.Position.Y - 1.5f;
                }

            }

            // shoot equence
            if (_shoot_right)
            {
                if (_shoot_timer_right >= SHOOT_ANIM_DURATION)
                    _shoot_right = false;

                else
                {
                    // random finger offset
                    float x_off = MathHelper.Lerp(-0.15f, 0.15f, (float)FlatRedBallServices.Random.NextDouble());
                    float y_off = MathHelper.Lerp(-0.15f, 0.15f, (float)FlatRedBallServices.Random.NextDouble());
                    _right_hand.Position.X = AttackPositionRight.X + x_off;
                    _right_hand.Position.Y = AttackPositionRight.Y + y_off;

                    _shoot_timer_right += TimeManager.SecondDifference;
                }
            }

            if (_shoot_left)
            {
                if (_shoot_timer_left >= SHOOT_ANIM_DURATION)
                    _shoot_left = false;

                else
                {

                    // random finger offset
                    float x_off = MathHelper.Lerp(-0.15f, 0.15f, (float)FlatRedBallServices.Random.NextDouble());
                    float y_off = MathHelper.Lerp(-0.15f, 0.15f, (float)FlatRedBallServices.Random.NextDouble());
                    _left_hand.Position.X = AttackPositionLeft.X + x_off;
                    _left_hand.Position.Y = AttackPositionLeft.Y + y_off;

                    _shoot_timer_left += TimeManager.SecondDifference;
                }
            }
        }

        private void CustomDestroy()
        {

        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        
        public void Prepare()
        {
            // deactivate self animation
            RenderManager.Instance.RemoveModel(this._drawable_batch);
            _drawable_batch = null;

            _right_hand = RenderManager.Instance.AddModel("Enemies/Boss_Junk_Right_Hand", RenderManager.MaterialType.EnnemyLambert,
                                                   new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f),
                                                   new Vector3(1f), IxnoVik.Screens.GameplayScreen.EnemiesContent);
            _left_hand = RenderManager.Instance.AddModel("Enemies/Boss_Junk_Left_Hand", RenderManager.MaterialType.EnnemyLambert,
                                                   new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f),
                                                   new Vector3(1f), IxnoVik.Screens.GameplayScreen.EnemiesContent);

            // set position
            _right_hand.Position = PositionRight;
            _left_hand.Position = PositionLeft;

            // Pas belle, redressé le model
            _right_hand.RotationZ = (float)Math.PI;
            _left_hand.RotationZ = (float)Math.PI;

            _right_hand.CurrentSPGModel.EnableSelfIllumeMap(false);
            _left_hand.CurrentSPGModel.EnableSelfIllumeMap(false);

            _right_hand.SpecificSort = 15f;
            _left_hand.SpecificSort = 15f;

            InitialCollision = Collision;
            Collision.Visible = false;
            Collision1.Visible = false;
            Collision2.Visible = false;
            Collision3.Visible = false;
        }

        public Vector3 GetRightRotation()
        {
            return new Vector3(_right_hand.Rotation_X, _right_hand.Rotation_Y, _right_hand.Rotation_Z);
        }

        public Vector3 GetLeftRotation()
        {
            return new Vector3(_left_hand.Rotation_X, _left_hand.Rotation_Y, _left_hand.Rotation_Z);
        }

        #region Movements/Rotation/Shake/Aim methods

        public void PrepareLerpPosition(Vector3 target_right, Vector3 target_left, float Velocity)
        {
            _lerp_position_right = _right_hand.Position;
            _lerp_position_left = _left_hand.Position;

            _lerp_target_position_right = target_right;
            _lerp_target_position_left = target_left;

            _lerp_amount = 0f;
            LerpVelocity = Velocity;
        }

        public bool LerpPosition()
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return false;

            _lerp_amount += LerpVelocity * TimeManager.SecondDifference * AI.SlowPower;

            _right_hand.Position = SPG_MathUtils.Vec3Lerp(_lerp_position_right, _lerp_target_position_right, _lerp_amount);
            _left_hand.Position = SPG_MathUtils.Vec3Lerp(_lerp_position_left, _lerp_target_position_left, _lerp_amount);

            return _lerp_amount >= 1f;
        }

        public void LerpPosition(Vector3 lerp_target_right, Vector3 lerp_target_left, float velocity)
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return;

            LerpVelocity = velocity;

            _right_hand.Position = SPG_MathUtils.Vec3Lerp(_right_hand.Position, lerp_target_right, LerpVelocity * TimeManager.SecondDifference * AI.SlowPower);
            _left_hand.Position = SPG_MathUtils.Vec3Lerp(_left_hand.Position, lerp_target_left, LerpVelocity * TimeManager.SecondDifference * AI.SlowPower);
        }

        public void LerpPositionChasePhase1(Vector3 lerp_target, float velocity)
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return;

            LerpVelocity = velocity;

            _right_hand.Position.Y = MathHelper.Lerp(_right_hand.Position.Y, lerp_target.Y, LerpVelocity * TimeManager.SecondDifference * AI.SlowPower);
            _left_hand.Position.Y = MathHelper.Lerp(_left_hand.Position.Y, lerp_target.Y, LerpVelocity * TimeManager.SecondDifference * AI.SlowPower);

            _right_hand.Position.Z = MathHelper.Lerp(_right_hand.Position.Z, lerp_target.Z, LerpVelocity * TimeManager.SecondDifference * AI.SlowPower);
            _left_hand.Position.Z = MathHelper.Lerp(_left_hand.Position.Z, lerp_target.Z, LerpVelocity * TimeManager.SecondDifference * AI.SlowPower);
        }

        public void LerpPositionChasePhase2(Vector3 lerp_target, float velocity)
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return;

            LerpVelocity = velocity;

            _right_hand.Position.X = MathHelper.Lerp(_right_hand.Position.X, lerp_target.X, LerpVelocity * TimeManager.SecondDifference * AI.SlowPower);
            _left_hand.Position.X = MathHelper.Lerp(_left_hand.Position.X, lerp_target.X, LerpVelocity * TimeManager.SecondDifference * AI.SlowPower);

            _right_hand.Position.Z = MathHelper.Lerp(_right_hand.Position.Z, lerp_target.Z, LerpVelocity * TimeManager.SecondDifference * AI.SlowPower);
            _left_hand.Position.Z = MathHelper.Lerp(_left_hand.Position.Z, lerp_target.Z, LerpVelocity * TimeManager.SecondDifference * AI.SlowPower);
        }

        public void PrepareLerpPositionRight(Vector3 target_right, float Velocity)
        {
            _lerp_target_position_right = target_right;

            _lerp_amount = 0f;
            LerpVelocity = Velocity;
        }

        public void PrepareLerpPositionLeft(Vector3 target_left, float Velocity)
        {
            _lerp_target_position_left = target_left;

            _lerp_amount = 0f;
            LerpVelocity = Velocity;
        }

        public void PrepareCrushRight(Vector3 target_right, float Velocity)
        {
            _lerp_position_right = _right_hand.Position;
            _lerp_target_position_right = target_right;

            _lerp_amount = 0f;
            LerpVelocity = Velocity;
        }

        public void PrepareCrushLeft(Vector3 target_left, float Velocity)
        {
            _lerp_position_left = _left_hand.Position;
            _lerp_target_position_left = target_left;

            _lerp_amount = 0f;
            LerpVelocity = Velocity;
        }
        
        public bool LerpPositionRight()
        {
            _lerp_amount += LerpVelocity * TimeManager.SecondDifference * AI.SlowPower;
            _right_hand.Position = SPG_MathUtils.Vec3Lerp(_lerp_position_right, _lerp_target_position_right, _lerp_amount);

            return _lerp_amount >= 1f;
        }

        public bool LerpPositionLeft()
        {
            _lerp_amount += LerpVelocity * TimeManager.SecondDifference * AI.SlowPower;
            _left_hand.Position = SPG_MathUtils.Vec3Lerp(_lerp_position_left, _lerp_target_position_left, _lerp_amount);

            return _lerp_amount >= 1f;
        }

        public bool LerpPosition(bool right)
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return false;

            _lerp_amount += LerpVelocity * TimeManager.SecondDifference * AI.SlowPower;

            if (_lerp_amount <= 1f)
            {
                // press
                if (right)
                    _right_hand.Position = SPG_MathUtils.Vec3Lerp(_lerp_position_right, _lerp_target_position_right, _lerp_amount);

                else
                    _left_hand.Position = SPG_MathUtils.Vec3Lerp(_lerp_position_left, _lerp_target_position_left, _lerp_amount);

                return false;
            }

            // pressed
            if (GlobalDatas.Instance.OptionsDatas.Vibration)
                InputManager.Xbox360GamePads[0].SetVibration(0.3f, 0.3f);

            Collision2.Polygons[0].Position.X = right ? _right_hand.Position.X : _left_hand.Position.X;
            Collision2.Polygons[0].Position.Y = right ? _right_hand.Position.Y : _left_hand.Position.Y;
            Collision2.Polygons[0].Position.Z = 0.7f;

            if (AI.BossGM.Phase == 2)
                Collision2.Polygons[0].Position.X -= 2f;
            else
                Collision2.Polygons[0].Position.Y -= 2f;

            ActivateCollision(3);

            return true;
        }

        public void PrepareLerpRotation(Vector3 rotation_trg_right, Vector3 rotation_trg_left, float velocity)
        {
            _lerp_rotation_right = new Vector3(_right_hand.Rotation_X, _right_hand.Rotation_Y, _right_hand.Rotation_Z);
            _lerp_rotation_left = new Vector3(_left_hand.Rotation_X, _left_hand.Rotation_Y, _left_hand.Rotation_Z);

            _lerp_rotation_target_right = rotation_trg_right;
            _lerp_rotation_target_left = rotation_trg_left;

            _rotation_amount = 0f;
            _rotation_velocity = velocity;
        }

        public void PrepareLerpRotationZ(float velocity)
        {
            _lerp_rotation_right.Z = _right_hand.Rotation_Z;
            _lerp_rotation_left.Z = _left_hand.Rotation_Z;

            if (AI.BossGM.Phase == 2)
                _lerp_rotation_target_right.Z = SPG_MathUtils.TurnToFace(_right_hand.Position, AttackPositionRight - 10f * Vector3.UnitX,
                                                                         _right_hand.Rotation_Z, 10f);

            else
                _lerp_rotation_target_right.Z = SPG_MathUtils.TurnToFace(_right_hand.Position, AttackPositionRight - 10f * Vector3.UnitY,
                                                                         _right_hand.Rotation_Z, 10f);

            _lerp_rotation_target_right.Z -= MathHelper.PiOver2;

            if (AI.BossGM.Phase == 2)
                _lerp_rotation_target_left.Z = SPG_MathUtils.TurnToFace(_left_hand.Position, AttackPositionLeft - 10f * Vector3.UnitX,
                                                                        _left_hand.Rotation_Z, 10f);

            else
                _lerp_rotation_target_left.Z = SPG_MathUtils.TurnToFace(_left_hand.Position, AttackPositionLeft - 10f * Vector3.UnitY,
                                                                        _left_hand.Rotation_Z, 10f);

            _lerp_rotation_target_left.Z -= MathHelper.PiOver2;

            _rotation_amount = 0f;
            _rotation_velocity = velocity;
        }

        public void PrepareLerpRotationZ(float rotation_trg_right_z, float rotation_trg_left_z, float velocity)
        {
            _lerp_rotation_right.Z = _right_hand.Rotation_Z;
            _lerp_rotation_left.Z = _left_hand.Rotation_Z;

            float deltaangle = SPG_MathUtils.WrapAngle(rotation_trg_right_z - _right_hand.Rotation_Z);
            _lerp_rotation_target_right.Z = SPG_MathUtils.WrapAngle(_right_hand.Rotation_Z + deltaangle);

            deltaangle = SPG_MathUtils.WrapAngle(rotation_trg_left_z - _left_hand.Rotation_Z);
            _lerp_rotation_target_left.Z = SPG_MathUtils.WrapAngle(_left_hand.Rotation_Z + deltaangle);

            _rotation_amount = 0f;
            _rotation_velocity = velocity;
        }

        public bool LerpRotationZ()
        {
            _rotation_amount += _rotation_velocity * TimeManager.SecondDifference;

            _right_hand.Rotation_Z = MathHelper.Lerp(_lerp_rotation_right.Z, _lerp_rotation_target_right.Z, _rotation_amount);
            _left_hand.Rotation_Z = MathHelper.Lerp(_lerp_rotation_left.Z, _lerp_rotation_target_left.Z, _rotation_amount);

            return _rotation_amount >= 1f;
        }

        public void PrepareLerpRotationX(float rotation_trg_right_x, float rotation_trg_left_x, float velocity)
        {
            _lerp_rotation_right.X = _right_hand.Rotation_X;
            _lerp_rotation_left.X = _left_hand.Rotation_X;

            float deltaangle = SPG_MathUtils.WrapAngle(rotation_trg_right_x - _right_hand.Rotation_X);
            _lerp_rotation_target_right.X = SPG_MathUtils.WrapAngle(_right_hand.Rotation_X + deltaangle);

            deltaangle = SPG_MathUtils.WrapAngle(rotation_trg_left_x - _left_hand.Rotation_X);
            _lerp_rotation_target_left.X = SPG_MathUtils.WrapAngle(_left_hand.Rotation_X + deltaangle);

            _rotation_amount = 0f;
            _rotation_velocity = velocity;
        }

        public void PrepareLerpRotationY(float rotation_trg_right_y, float rotation_trg_left_y, float velocity)
        {
            _lerp_rotation_right.Y = _right_hand.Rotation_Y;
            _lerp_rotation_left.Y = _left_hand.Rotation_Y;

            float deltaangle = SPG_MathUtils.WrapAngle(rotation_trg_right_y - _right_hand.Rotation_Y);
            _lerp_rotation_target_right.Y = SPG_MathUtils.WrapAngle(_right_hand.Rotation_Y + deltaangle);

            deltaangle = SPG_MathUtils.WrapAngle(rotation_trg_left_y - _left_hand.Rotation_Y);
            _lerp_rotation_target_left.Y = SPG_MathUtils.WrapAngle(_left_hand.Rotation_Y + deltaangle);

            _rotation_amount = 0f;
            _rotation_velocity = velocity;
        }

        public void LerpRotationX()
        {
            if (_rotation_amount <= 1f)
            {
                _rotation_amount += _rotation_velocity * TimeManager.SecondDifference;

                _right_hand.Rotation_X = MathHelper.Lerp(_lerp_rotation_right.X, _lerp_rotation_target_right.X, _rotation_amount);
                _left_hand.Rotation_X = MathHelper.Lerp(_lerp_rotation_left.X, _lerp_rotation_target_left.X, _rotation_amount);
            }
        }

        public void LerpRotationY()
        {
            if (_rotation_amount <= 1f)
            {
                _rotation_amount += _rotation_velocity * TimeManager.SecondDifference;

                _right_hand.Rotation_Y = MathHelper.Lerp(_lerp_rotation_right.Y, _lerp_rotation_target_right.Y, _rotation_amount);
                _left_hand.Rotation_Y = MathHelper.Lerp(_lerp_rotation_left.Y, _lerp_rotation_target_left.Y, _rotation_amount);
            }
        }
        
        public void PrepareShakeHand()
        {
            _ref_shake_position_right = _right_hand.Position;
            _ref_shake_position_left = _left_hand.Position;
        }

        public void ShakeHand(float min, float max)
        {
            if (ScreenManager.CurrentScreen.IsPaused)
                return;

            // random finger offset
            float x_off = MathHelper.Lerp(min, max, (float)FlatRedBallServices.Random.NextDouble());
            float y_off = MathHelper.Lerp(min, max, (float)FlatRedBallServices.Random.NextDouble());
            _right_hand.Position.X = _ref_shake_position_right.X + x_off;
            _right_hand.Position.Y = _ref_shake_position_right.Y + y_off;

            _left_hand.Position.X = _ref_shake_position_left.X + x_off;
            _left_hand.Position.Y = _ref_shake_position_left.Y + y_off;
        }

        public void RotateRightX(float angle)
        {
            _right_hand.Rotation_X = angle;
        }

        public void RotateRightY(float angle)
        {
            _right_hand.Rotation_Y = angle;
        }

        public void RotateRightZ(float angle)
        {
            _right_hand.Rotation_Z = angle;
        }


        public void RotateLeftX(float angle)
        {
            _left_hand.Rotation_X = angle;
        }

        public void RotateLeftY(float angle)
        {
            _left_hand.Rotation_Y = angle;
        }

        public void RotateLeftZ(float angle)
        {
            _left_hand.Rotation_Z = angle;
        }

        public void SetPosition(Vector3 right, Vector3 left)
        {
            _right_hand.Position = right;
            _left_hand.Position = left;
        }

        public void Aim()
        {
            _orientation_right = SPG_MathUtils.TurnToFace(_right_hand.Position, AI.TargetPosition, _orientation_right, MAX_TURN_SPEED);
            _right_hand.Rotation_Z = _orientation_right - MathHelper.PiOver2;

            _orientation_left = SPG_MathUtils.TurnToFace(_left_hand.Position, AI.TargetPosition, _orientation_left, MAX_TURN_SPEED);
            _left_hand.Rotation_Z = _orientation_left - MathHelper.PiOver2;
        }

        
        // lance la sequence de rapprochement des mains avant de taper
        public void ComputeClap()
        {
            // find direction between the 2 hands & move both hands towards their midpoint
            Vector3 direction_dist = _right_hand.Position - _left_hand.Position;
            float TotalMoveDistance = 0.5f * direction_dist.Length();
            direction_dist.Normalize();

            Vector3 fin_right_target = _right_hand.Position - TotalMoveDistance * direction_dist;
            if (AI.BossGM.Phase == 2)
                fin_right_target.Y = -CLAP_THRESHOLD;
            else
                fin_right_target.X = -CLAP_THRESHOLD;

            Vector3 fin_left_target = _left_hand.Position + TotalMoveDistance * direction_dist;
            if (AI.BossGM.Phase == 2)
                fin_left_target.Y = CLAP_THRESHOLD;
            else
                fin_left_target.X = CLAP_THRESHOLD;

            fin_right_target.Z = 2.25f;
            fin_left_target.Z = 2.25f;

            PrepareLerpPosition(fin_right_target, fin_left_target, 0f);
        }

        public void PrepareTeleport(bool threshold)
        {
            if (threshold)
            {
                _teleport_particles_right.Play(_right_hand.Position - TELEPORT_SPEED * Vector3.UnitY);
                _teleport_particles_left.Play(_left_hand.Position - TELEPORT_SPEED * Vector3.UnitY);
            }

            else
            {
                _teleport_particles_right.Play(_right_hand.Position);
                _teleport_particles_left.Play(_left_hand.Position);
            }

            _telport_amount = 0f;
        }

        public void SetTeleportTarget(Vector3 trg_right, Vector3 trg_left)
        {
            _tp_right_target = trg_right;
            _tp_left_target = trg_left;
        }

        public bool TeleportCash()
        {
            // Lerp to 0 scale
            _telport_amount += TELEPORT_SPEED * TimeManager.SecondDifference;

            _right_hand.Scale = SPG_MathUtils.Vec3Lerp(Vector3.One, Vector3.Zero, _telport_amount);
            _left_hand.Scale = SPG_MathUtils.Vec3Lerp(Vector3.One, Vector3.Zero, _telport_amount);

            if (_telport_amount >= 1f)
            {
                _right_hand.Position = _tp_right_target;
                _left_hand.Position = _tp_left_target;

                _right_hand.Scale = Vector3.One;
                _left_hand.Scale = Vector3.One;

                return true;
            }

            return false;
        }

        public bool TeleportV1()
        {
            _telport_amount += TELEPORT_SPEED * TimeManager.SecondDifference;

            _right_hand.Scale = SPG_MathUtils.Vec3Lerp(Vector3.One, Vector3.Zero, _telport_amount);
            _left_hand.Scale = SPG_MathUtils.Vec3Lerp(Vector3.One, Vector3.Zero, _telport_amount);

            if (_telport_amount >= 1f)
            {
                _right_hand.Position = _tp_right_target;
                _left_hand.Position = _tp_left_target;

                _right_hand.Rotation_X = 0f;
                _right_hand.Rotation_Y = 0f;
                _right_hand.Rotation_Z = 0f;

                _left_hand.Rotation_X = 0f;
                _left_hand.Rotation_Y = 0f;
                _left_hand.Rotation_Z = 0f;

                return true;
            }

            return false;
        }

        public bool TeleportV2()
        {
            _telport_amount += TELEPORT_SPEED * TimeManager.SecondDifference;

            _right_hand.Scale = SPG_MathUtils.Vec3Lerp(Vector3.Zero, Vector3.One, _telport_amount);
            _left_hand.Scale = SPG_MathUtils.Vec3Lerp(Vector3.Zero, Vector3.One, _telport_amount);

            if (_telport_amount >= 1f)
            {
                return true;
            }

            return false;
        }

        public void ShootAnim(bool right)
        {
            if (right)
            {
                _shoot_timer_right = 0f;
                _shoot_right = true;
            }

            else
            {
                _shoot_timer_left = 0f;
                _shoot_left = true;
            }
        }

        public void Activate(bool activ)
        {
            _right_hand.CurrentSPGModel.EnableSelfIllumeMap(activ);
            _left_hand.CurrentSPGModel.EnableSelfIllumeMap(activ);
        }


        public void ActivateCollision(int id)
        {
            _collision_id = id;

            if (id == 0)
                this.Collision = InitialCollision;

            else if (id == 1)
                this.Collision = Collision3;

            else if (id == 2)
            {
                if (AI.BossGM.Phase == 2)
                {
                    Collision1.Polygons[0].RotationZ = MathHelper.PiOver2;
                    Collision1.Polygons[1].RotationZ = MathHelper.PiOver2;
                }

                this.Collision = Collision1;
            }

            else if (id == 3)
            {
                if (AI.BossGM.Phase == 2)
                    Collision2.Polygons[0].RotationZ = MathHelper.PiOver2;

                this.Collision = Collision2;
            }

        }

        #endregion

        #region Hit/EMP/Slow
        sealed public override bool HitByPlayerCollision(float life_lost)
        {
            return false;
        }

        public override bool HitByPlayer(float life_lost)
        {
            if (AI.CanBeTouch)
            {
                (ScreenManager.CurrentScreen as IxnoVik.Screens.GameplayScreen).ScoreManager.AddScore(ScorePoints, ScoreManager.ScoreType.Enemies);

                if (Head != null)
                    Head.HitByPlayer(life_lost);

                if (_right_hand != null)
                    _right_hand.CurrentSPGModel.Hit();

                if (_left_hand != null)
                    _left_hand.CurrentSPGModel.Hit();

                if (Head.FloatLife <= 0f)
                    return true;
            }

            return false;
        }

        public sealed override bool HitByPoison(float fire_power)
        {
            return Head == null ? false : Head.HitByPoison(fire_power);
        }
        
        public void SetHit()
        {
             if (_right_hand != null)
                _right_hand.CurrentSPGModel.Hit();

            if (_left_hand != null)
                _left_hand.CurrentSPGModel.Hit();
        }

        public sealed override bool Hit(float life_lost)
        {
            if (_right_hand != null)
                _right_hand.CurrentSPGModel.Hit();

            if (_left_hand != null)
                _left_hand.CurrentSPGModel.Hit();
        
            return false;
        }
        

        public sealed override void ActivateEMP()
        {
            AI.ActivateEMP();
        }

        public sealed override void EnableEmpOnModel(bool val)
        {
            if (_right_hand != null)
                _right_hand.CurrentSPGModel.EnableEmp(val);

            if (_left_hand != null)
                _left_hand.CurrentSPGModel.EnableEmp(val);
        }

        public sealed override void ActivateSlow()
        {
            if (_right_hand != null)
                _right_hand.CurrentSPGModel.EnableSlow(true);

            if (_left_hand != null)
                _left_hand.CurrentSPGModel.EnableSlow(true);

            AI.ActivateSlow();

            Head.HandActiveSlow();
        }

        public void HeadActiveSlow()
        {
             if (_right_hand != null)
                _right_hand.CurrentSPGModel.EnableSlow(true);

            if (_left_hand != null)
                _left_hand.CurrentSPGModel.EnableSlow(true);

            AI.ActivateSlow();
        }

        public void HeadDesactiveSlow()
        {
            if (_right_hand != null)
                _right_hand.CurrentSPGModel.EnableSlow(false);

            if (_left_hand != null)
                _left_hand.CurrentSPGModel.EnableSlow(false);
        }

        public override void Explode(bool play_sound)
        {
            if (play_sound)
            {
                SP_Game.AudioManager.EmitterPosition = _right_hand.Position;
                SP_Game.AudioManager.Play3DSound("Explosion");

                SP_Game.AudioManager.EmitterPosition = _left_hand.Position;
                SP_Game.AudioManager.Play3DSound("Explosion");
            }

            _explosion = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
            if (_explosion != null)
                _explosion.Play(_right_hand.Position + new Vector3(0f, 0f, 0.5f));

            SPG_ParticleHandler left_explosion = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
            if (left_explosion != null)
                left_explosion.Play(_left_hand.Position + new Vector3(0f, 0f, 0.5f));

            if (_right_hand != null)
                _right_hand.Visible = false;

            if (_left_hand != null)
                _left_hand.Visible = false;

            _exploded = true;
        }

        sealed public override void DesactivateSlow()
        {
            if (_right_hand != null)
                _right_hand.CurrentSPGModel.EnableSlow(false);

            if (_left_hand != null)
                _left_hand.CurrentSPGModel.EnableSlow(false);

            if (Head.Model != null)
                Head.Model.CurrentSPGModel.EnableSlow(false);
        }

        #endregion

        #region Barrels
        
        public void LaunchBarrel(bool drop, bool right)
        {
            Barrel barrel = BarrelFactory.CreateNew();
            barrel.Position = right ? _right_hand.Position : _left_hand.Position;

            // play sound
            SP_Game.AudioManager.EmitterPosition = barrel.Position;
            SP_Game.AudioManager.Play3DSound("Boss_04_Rolling_Send");

            // set its reference position slightly further where it's thrown
            Vector3 dir = AI.TargetPosition - barrel.Position;
            dir.Normalize();
            barrel.Position.X += 0.25f * dir.X;
            barrel.Position.Y += 0.25f * dir.Y;

            barrel.Prepare(AI.TargetPosition, MathHelper.Lerp(MIN_BARREL_SPEED, MAX_BARREL_SPEED, (float)FlatRedBallServices.Random.NextDouble()));
            barrel.CanDropXP = drop;
            barrel.Activity();

            ShootAnim(right);
        }

        public void LaunchSlowBarrel(bool right)
        {
            SlowBarrel barrel = SlowBarrelFactory.CreateNew();

            barrel.Position = right ? _right_hand.Position : _left_hand.Position;

            // play sound
            SP_Game.AudioManager.EmitterPosition = barrel.Position;
            SP_Game.AudioManager.Play3DSound("Boss_04_Rolling_Send");

            // set its reference position slightly further where it's thrown
            Vector3 dir = AI.TargetPosition - barrel.Position;
            dir.Normalize();
            barrel.Position.X += 0.25f * dir.X;
            barrel.Position.Y += 0.25f * dir.Y;

            barrel.Prepare(AI.TargetPosition, MathHelper.Lerp(MIN_SLOW_BARREL_SPEED, MAX_SLOW_BARREL_SPEED, (float)FlatRedBallServices.Random.NextDouble()));
            barrel.Activity();

            ShootAnim(right);
        }

        public void LaunchExplosiveBarrel(bool right)
        {
            ExplosiveBarrel barrel = ExplosiveBarrelFactory.CreateNew();

            barrel.Position = right ? _right_hand.Position : _left_hand.Position;

            // play sound
            SP_Game.AudioManager.EmitterPosition = barrel.Position;
            SP_Game.AudioManager.Play3DSound("Boss_04_Rolling_Send");

            // set its reference position slightly further where it's thrown
            Vector3 dir = AI.TargetPosition - barrel.Position;
            dir.Normalize();
            barrel.Position.X += 0.25f * dir.X;
            barrel.Position.Y += 0.25f * dir.Y;

            barrel.Prepare(AI.TargetPosition, MathHelper.Lerp(MIN_EXP_BARREL_SPEED, MAX_EXP_BARREL_SPEED, (float)FlatRedBallServices.Random.NextDouble()));
            barrel.Activity();

            ShootAnim(right);
        }

        public void LaunchEMPBarrel(bool right)
        {
            EMPBarrel barrel = EMPBarrelFactory.CreateNew();

            barrel.Position = right ? _right_hand.Position : _left_hand.Position;

            // play sound
            SP_Game.AudioManager.EmitterPosition = barrel.Position;
            SP_Game.AudioManager.Play3DSound("Boss_04_Rolling_Send");

            // set its reference position slightly further where it's thrown
            Vector3 dir = AI.TargetPosition - barrel.Position;
            dir.Normalize();
            barrel.Position.X += 0.25f * dir.X;
            barrel.Position.Y += 0.25f * dir.Y;

            barrel.Prepare(AI.TargetPosition, MathHelper.Lerp(MIN_EMP_BARREL_SPEED, MAX_EMP_BARREL_SPEED, (float)FlatRedBallServices.Random.NextDouble()));
            barrel.Activity();

            ShootAnim(right);
        }

        #endregion
        public void KillHands()
        {
            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
            SP_Game.AudioManager.Play3DSound("Explosion");

            _explosion = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
            if (_explosion != null)
                _explosion.Play(Position + new Vector3(0f, 0f, 0.5f));

            if (_right_hand != null)
                _right_hand.Visible = false;
            if (_left_hand != null)
                _left_hand.Visible = false;

            _exploded = true;
        }
    }
}
