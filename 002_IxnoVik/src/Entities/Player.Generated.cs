/*
 * Holds the shared collision data and the fixed setup for the player entity. LoadStaticContent
 * loads two shape collections once into static fields. Each new player clones its collision shapes
 * from them, creates an Inventory and a BulletManager, and resets its tunable fields to their
 * defaults. AddToManagers registers the player, attaches every child at its file offset through
 * AddToManagersBottomUp, and only then runs CustomInitialize. Each frame Activity updates the
 * inventory, then the bullet manager, then CustomActivity, while UnloadStaticContent, registered
 * with the content manager, clears the static collections so the next load reads them again.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Entities;
using IxnoVik.Entities.ItemManagement;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.Screens;
using NorroLor;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using IxnoVik.Entities.Loots;
using IxnoVik.Entities.AI;
using Microsoft.Xna.Framework.Input;
namespace IxnoVik.Entities
{
	public partial class Player : PositionedObject, IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static string ContentManagerName { get; set; }
        /// <summary>
        /// Length in world units of the aiming bolt that UpdateCursorData draws from the player.
        /// </summary>
        private const float BOLT_LENTGH = 80.0f;
        /// <summary>
        /// Shared by all players and loaded once per load cycle; instances only take clones of its
        /// two named circles.
        /// </summary>
        static ShapeCollection PlayerCollisionFile;
        /// <summary>
        /// Shared source for PlayerCollision; each instance works on a clone of it rather than on
        /// this object.
        /// </summary>
        static ShapeCollection PlayerColFile;
        /// <summary>
        /// Guards only the registration of the unload callback, not the file loading itself.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Set before any loading starts, so a repeated call in the same cycle skips the load;
        /// UnloadStaticContent clears it again.
        /// </summary>
        static bool IsStaticContentLoaded = false;
        ShapeCollection mPlayerCollision;
        public ShapeCollection PlayerCollision
        {
            get { return mPlayerCollision; }
        }
        Inventory mInventory;
        public Inventory Inventory
        {
            get { return mInventory; }
        }
        BulletManager mBulletManager;
        public BulletManager BulletManager
        {
            get { return mBulletManager; }
        }
        Circle mPlayerAttractCircle;
        public Circle PlayerAttractCircle
        {
            get { return mPlayerAttractCircle; }
        }
        Circle mHitCollision;
        public Circle HitCollision
        {
            get { return mHitCollision; }
        }
        
        protected FlatRedBall.Graphics.Layer LayerProvidedByContainer = null;

        /// <summary>
        /// Convenience constructor that always adds the player to the managers straight away.
        /// </summary>
        public Player(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

        /// <summary>
        /// Tunable defaults; PostInitialize writes these same values back during construction, so
        /// adjust them only after the constructor returns.
        /// </summary>
        public float ShootingSpeed = 40.0f;
        public float ShootingTime = 0.18f;
        public float MovementSpeed = 135.0f;
        public float Inertie = 10.0f;
        public int NbLifes = 5;
        public float InvicibilityWhenDeadTime = 2.0f;
        public float MovementDeadZone = 0.2f;
        public float ShootDeadZone = 0.2f;
        public int MaxEquipementSlots = 4;
        public int CollisionFirePower = 10;
        public float AttractXpPower = 50.0f;
        public float EMPTime = 3f;
        public int FredLives = 3;
        public float Weight = 10f;
        public float SlowTime = 3f;

        public bool ForceVisible;

		/// <summary>
		/// Stores the name in the shared static property, so the most recently constructed player
		/// decides which content manager later static calls use.
		/// </summary>
		public Player(string contentManagerName, bool addToManagers) 
		{
			ContentManagerName = contentManagerName;
			this.InitializeEntity(addToManagers);
		}

		/// <summary>
		/// Order matters here: static content must be loaded before the clones are taken from it,
		/// and PostInitialize reads the cloned circles. With addToManagers false, CustomInitialize
		/// has not run yet, so the caller must call AddToManagers before using the player.
		/// </summary>
		protected virtual void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);


            // The player gets a clone of the shared collection, so later edits to its circles are
            // made on the clone, not on the static field.
            mPlayerCollision = PlayerColFile.Clone();
            mInventory = new IxnoVik.Entities.ItemManagement.Inventory(ContentManagerName, false);
            mInventory.Name = "mInventory";

            mBulletManager = new IxnoVik.Entities.Bullets.BulletManager(ContentManagerName, false);
            mBulletManager.Name = "mBulletManager";
            mPlayerAttractCircle = PlayerCollisionFile.Circles.FindByName("PlayerAttractCircle").Clone();
            mHitCollision = PlayerCollisionFile.Circles.FindByName("HitCollision").Clone();


			PostInitialize();
			if (addToManagers)
			{
			    AddToManagers(null);
			}

		}

		/// <summary>
		/// CustomInitialize runs last because it reads HitCollision and PlayerCollision, which must
		/// already be added to the managers and attached.
		/// </summary>
		public virtual void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
            LayerProvidedByContainer = layerToAddTo;

            FlatRedBall.SpriteManager.AddPositionedObject(this);
            AddToManagersBottomUp(layerToAddTo);
            CustomInitialize();
		}


		/// <summary>
		/// Per-frame entry point: the children update first, so CustomActivity works with this
		/// frame's inventory and bullet state.
		/// </summary>
		public virtual void Activity()
		{
            Inventory.Activity();
            BulletManager.Activity();
            CustomActivity();
		}

		/// <summary>
		/// Removes the player from SpriteManager, then every child that exists, and finally calls
		/// CustomDestroy. CustomDestroy releases the models, HUD windows, particles and light
		/// created by the custom part.
		/// </summary>
		public virtual void Destroy()
		{
            

			FlatRedBall.SpriteManager.RemovePositionedObject(this);
			

            if (this.PlayerCollision != null)
            {
                PlayerCollision.RemoveFromManagers(ContentManagerName != "Global");
            }

            if (this.Inventory != null)
            {
                Inventory.Destroy();
            }

            if (this.BulletManager != null)
            {
                BulletManager.Destroy();
            }

            if (this.PlayerAttractCircle != null)
            {
                ShapeManager.Remove(PlayerAttractCircle);
            }

            if (this.HitCollision != null)
            {
                ShapeManager.Remove(HitCollision);
            }
			CustomDestroy();


		}


		/// <summary>
		/// Writes every tunable back to the value of its field initializer, assigning only where
		/// the value differs, then hides both circles.
		/// </summary>
		public virtual void PostInitialize ()
		{

			


            if (ShootingSpeed != 40.0f)

            {

                ShootingSpeed = 40.0f;

            }
            if (ShootingTime != 0.18f)

            {

                ShootingTime = 0.18f;

            }
            if (MovementSpeed != 135.0f)

            {

                MovementSpeed = 135.0f;


            }
            if (Inertie != 10.0f)

            {

                Inertie = 10.0f;

            }
            if (NbLifes != 5)

            {

                NbLifes = 5;


            }
            if (InvicibilityWhenDeadTime != 2.0f)

            {

                InvicibilityWhenDeadTime = 2.0f;


            }
            if (MovementDeadZone != 0.2f)

            {

                MovementDeadZone = 0.2f;


            }
            if (ShootDeadZone != 0.2f)

            {

                ShootDeadZone = 0.2f;


            }
            if (MaxEquipementSlots != 4)

            {

                MaxEquipementSlots = 4;


            }
            if (CollisionFirePower != 10)

            {

                CollisionFirePower = 10;


            }
            if (AttractXpPower != 50.0f)

            {

                AttractXpPower = 50.0f;


            }
            if (EMPTime != 3f)

            {

                EMPTime = 3f;


            }
            if (FredLives != 3)

            {

                FredLives = 3;


            }
            if (Weight != 10f)

            {

                Weight = 10f;


            }
            if (SlowTime != 3f)

            {

                SlowTime = 3f;


            }
            PlayerAttractCircle.Visible = false;
            HitCollision.Visible = false;

		}

		/// <summary>
		/// The player is moved to the origin with no rotation before its children are attached. The
		/// relative offsets computed by AttachTo(this, true) therefore equal each shape's own
		/// loaded coordinates. After that the real transform is restored.
		/// </summary>
		public virtual void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			float oldXFor3rdGen = X;
            float oldYFor3rdGen = Y;
            float oldZFor3rdGen = Z;
            float oldRotationXFor3rdGen = RotationX;
            float oldRotationYFor3rdGen = RotationY;
            float oldRotationZFor3rdGen = RotationZ;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            mPlayerCollision.AddToManagers(layerToAddTo);
            mPlayerCollision.AttachAllDetachedTo(this, true);
            mInventory.AddToManagers(layerToAddTo);
            // Only children that have no parent yet are attached, so a repeated call keeps the
            // existing attachments.
            if (mInventory.Parent == null)
            {
                mInventory.AttachTo(this, true);
            }
            mBulletManager.AddToManagers(layerToAddTo);
            if (mBulletManager.Parent == null)
            {
                mBulletManager.AttachTo(this, true);
            }
            ShapeManager.AddToLayer(mPlayerAttractCircle, layerToAddTo);
            mPlayerAttractCircle.Visible = false;
            if (mPlayerAttractCircle.Parent == null)
            {
                mPlayerAttractCircle.AttachTo(this, true);
            }
            ShapeManager.AddToLayer(mHitCollision, layerToAddTo);
            mHitCollision.Visible = false;
            if (mHitCollision.Parent == null)
            {
                mHitCollision.AttachTo(this, true);
            }
            // Restores the saved transform; the attached children now follow it through their
            // relative offsets.
            X = oldXFor3rdGen;
            Y = oldYFor3rdGen;
            Z = oldZFor3rdGen;
            RotationX = oldRotationXFor3rdGen;
            RotationY = oldRotationYFor3rdGen;
            RotationZ = oldRotationZFor3rdGen;
		}

        /// <summary>
        /// Updates dependencies once before switching to manual updating, so the children's
        /// absolute positions are current when automatic updates stop.
        /// </summary>
        public virtual void ConvertToManuallyUpdated()
        {
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            Inventory.ConvertToManuallyUpdated();
            BulletManager.ConvertToManuallyUpdated();
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload callback is registered at most once per load cycle, and never for
                    // the global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("PlayerStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Records whether either file had to be read by this call instead of already being
                // loaded in the named content manager.
                bool shapeCollectionNeedsRemoveFromManagers = false;
                if (!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/player/playercollisionfile.shcx", ContentManagerName))
                {
                    shapeCollectionNeedsRemoveFromManagers = true;
                }
                PlayerCollisionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/player/playercollisionfile.shcx", ContentManagerName);
                if (!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/player/playercolfile.shcx", ContentManagerName))
                {
                    shapeCollectionNeedsRemoveFromManagers = true;
                }
                PlayerColFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/player/playercolfile.shcx", ContentManagerName);
                IxnoVik.Entities.ItemManagement.Inventory.LoadStaticContent(contentManagerName);
                IxnoVik.Entities.Bullets.BulletManager.LoadStaticContent(contentManagerName);
                // When a file was read fresh, registration is tried again; the
                // mHasRegisteredUnload check keeps the callback from being added twice.
                if (shapeCollectionNeedsRemoveFromManagers && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("PlayerStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }


                // Hook into the custom part of the class, whose body is empty.
                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Both flags are reset first, so the next LoadStaticContent reads the files again and
        /// registers the callback again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (PlayerCollisionFile != null)
            {
                PlayerCollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                PlayerCollisionFile = null;
            }
            if (PlayerColFile != null)
            {
                PlayerColFile.RemoveFromManagers(ContentManagerName != "Global");
                PlayerColFile = null;
            }
        }
        /// <summary>
        /// Returns a static collection by its field name; any other name gives null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case  "PlayerCollisionFile":
                    return PlayerCollisionFile;
                case  "PlayerColFile":
                    return PlayerColFile;
            }
            return null;
        }
        /// <summary>
        /// Returns null for every name.
        /// </summary>
        private object GetMember(string memberName)
		{
			return null;
		}
	}
}
