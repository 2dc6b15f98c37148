/*
 * Pooled experience pickup. Each instance carries a clone of the LootCollision circle from a shape
 * collection loaded once per load cycle, plus an optional 3D model added through RenderManager.
 * The clone's starting transform and velocities are stored in static reset fields during
 * InitializeEntity and written back in AddToManagersBottomUp, so an object taken again from the
 * pool starts fresh. Destroy returns a used instance to XPLootFactory and removes its circle from
 * ShapeManager. PickedUp grants XPReward to the player and destroys the enemy the loot is attached
 * to; while the energizer is active, it also adds the reward to BA_Vacuum's running total.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.Entities;
using IxnoVik.Screens;
using IxnoVik.GraphicEngine;
using IxnoVik.Factories;
using FlatRedBall.Math.Geometry;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Entities.Enemies;

namespace IxnoVik.Entities.Loots
{
	public class XPLoot : GenericLoot, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
	{
		// This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            get { return GenericLoot.ContentManagerName; }
            set { GenericLoot.ContentManagerName = value; }
        }
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        //This is the static content (this means shared across all instances) for the shapecollection.
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;

        // This stores values which can be reset when reusing an object
        private static float CollisionXReset;
        private static float CollisionYReset;
        private static float CollisionZReset;
        private static float CollisionXVelocityReset;
        private static float CollisionYVelocityReset;
        private static float CollisionZVelocityReset;
        private static float CollisionRotationXReset;
        private static float CollisionRotationYReset;
        private static float CollisionRotationZReset;
        private static float CollisionRotationXVelocityReset;
        private static float CollisionRotationYVelocityReset;
        private static float CollisionRotationZVelocityReset;
	    /// <summary>
	    /// Index and Used come from the pooling interface; Destroy hands the object back to the
	    /// factory only while Used is true.
	    /// </summary>
	    public int Index {get; set;}
        public bool Used {get; set; }
        // End of reset variables

        static bool IsStaticContentLoaded = false;
        public XPLoot(string contentManagerName) :
            this(contentManagerName, true)
        {
        }
        public XPLoot(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
		{
            ContentManagerName = contentManagerName;

            
		}
        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content must be loaded first, because the clone below reads CollisionFile,
            // which is null until loaded.
            LoadStaticContent(ContentManagerName);

            //This gets the collision we defined in Glue.
            mCollision = CollisionFile.Circles.FindByName("LootCollision").Clone();
            
            // Each instance overwrites these statics with values read from its own fresh clone
            // before anything moves it; every clone comes from the same named circle.
            CollisionXReset = Collision.X;
            CollisionYReset = Collision.Y;
            CollisionZReset = Collision.Z;
            CollisionXVelocityReset = Collision.XVelocity;
            CollisionYVelocityReset = Collision.YVelocity;
            CollisionZVelocityReset = Collision.ZVelocity;
            CollisionRotationXReset = Collision.RotationX;
            CollisionRotationYReset = Collision.RotationY;
            CollisionRotationZReset = Collision.RotationZ;
            CollisionRotationXVelocityReset = Collision.RotationXVelocity;
            CollisionRotationYVelocityReset = Collision.RotationYVelocity;
            CollisionRotationZVelocityReset = Collision.RotationZVelocity;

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
            // Only a Used instance is handed back to the pool, and the circle is removed from
            // ShapeManager either way.
            if (Used)
                // Destroying means returning to the pool.
                XPLootFactory.MakeUnused(this, false);
            if (Collision != null)
                ShapeManager.Remove(Collision);
            CustomDestroy();

        }
        public override void PostInitialize()
        {
            base.PostInitialize();
            // Fixed loot values: 0.5 drop rate, 5 XP and 5 seconds before destruction; model_name
            // picks the mesh that CustomInitialize loads.
            DropRate = 0.5f;
            XPReward = 5;
            TimeBeforeDestroy = 5.0f;
            model_name = "Xp_item";

            // Visibility is off!
            Collision.Visible = false;
        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The entity is moved to the origin with no rotation before the circle is attached, so
            // AttachTo with true computes a relative offset equal to the circle's reset
            // coordinates; restoring the saved transform at the end then carries the circle along.
            float tempRotationX = base.RotationX;
            float tempRotationY = base.RotationY;
            float tempRotationZ = base.RotationZ;
            float tempX = base.X;
            float tempY = base.Y;
            float tempZ = base.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            // The circle joins the given layer each time the object is added, including on reuse.
            ShapeManager.AddToLayer(mCollision, layerToAddTo);


            // We do this here so that if it's being recycled, it gets a fresh start:
            Collision.Visible = false;
            Collision.X = CollisionXReset;
            Collision.Y = CollisionYReset;
            Collision.Z = CollisionZReset;
            Collision.XVelocity = CollisionXVelocityReset;
            Collision.YVelocity = CollisionYVelocityReset;
            Collision.ZVelocity = CollisionZVelocityReset;
            Collision.RotationX = CollisionRotationXReset;
            Collision.RotationY = CollisionRotationYReset;
            Collision.RotationZ = CollisionRotationZReset;
            Collision.RotationXVelocity = CollisionRotationXVelocityReset;
            Collision.RotationYVelocity = CollisionRotationYVelocityReset;
            Collision.RotationZVelocity = CollisionRotationZVelocityReset;

            // A recycled instance keeps its existing attachment, so the circle is attached only
            // once.
            if (mCollision.Parent == null)
            {
                mCollision.AttachTo(this, true);
            }
            X = tempX;
            Y = tempY;
            Z = tempZ;
            RotationX = tempRotationX;
            RotationY = tempRotationY;
            RotationZ = tempRotationZ;
            

        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;


            // Only the first call per load cycle loads the shape file and registers the hook;
            // later calls only change ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("XPLootStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                // IsLoaded is checked before Load so the block below can tell whether this call
                // brought the file in; that block tests the same flag as the first one and so adds
                // no second hook.
                bool fileAlreadyLoaded = false;
                // Try to see if it is loaded first.
                fileAlreadyLoaded = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/loots/xploot/collisionfile.shcx", ContentManagerName);
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/loots/xploot/collisionfile.shcx", ContentManagerName);
                if (fileAlreadyLoaded == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("XPLootStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }

                //Initialize End
                CustomLoadStaticContent(ContentManagerName);
            }

        }
        public static void UnloadStaticContent()
        {
            // The flags are cleared first; RemoveFromManagers gets true unless the name is
            // "Global", and CollisionFile goes back to null so the next load fetches it again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }
        /// <summary>
        /// Looks up static content by name; only "CollisionFile" is recognized, and any other name
        /// returns null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch (memberName)
            {
                case "CollisionFile":
                    return CollisionFile;

            }
            return null;
        }
        private object GetMember(string memberName)
        {
            switch (memberName)
            {
            }
            return null;
        }

        private void CustomInitialize()
        {

            // An empty model_name adds no model; otherwise the mesh is placed at the current
            // Position, turned 90 degrees about X with unit scale, and its handle is kept in
            // _drawable_batch.
            if (model_name.Length > 0)
            {
                _drawable_batch = RenderManager.Instance.AddModel("Models/Meshes/" + model_name, RenderManager.MaterialType.Lambert, this.Position, new Microsoft.Xna.Framework.Vector3(Microsoft.Xna.Framework.MathHelper.ToRadians(90), 0, 0), new Microsoft.Xna.Framework.Vector3(1f, 1f, 1f));
            }
        }


		private void CustomActivity()
		{
		}

		private void CustomDestroy()
		{


		}
        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }

        public override void PickedUp(Player playerRef)
        {
            // Parent must be a BaseEnemy and the current screen a GameplayScreen; any other type
            // makes a cast throw, and a null Parent fails when Destroy is called on it.
            playerRef.AddXP(XPReward);
            SP_Game.AudioManager.PlaySound("XPGet");
            // Suppression de la ref au PF
            (((BaseEnemy)this.Parent)).Destroy();
            GameplayScreen gs = (GameplayScreen)ScreenManager.CurrentScreen;
            // While the energizer is active, each pickup adds its reward to the static vacuum
            // total, so two 5-XP pickups add 10.
            if (gs.EnergizerActive == true)
            {
                BA_Vacuum.NbXpGot += XPReward;
            }
        }
	}
}
