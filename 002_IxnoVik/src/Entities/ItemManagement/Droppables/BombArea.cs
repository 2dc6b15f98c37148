/*
 * Builds a short-lived circular damage zone from shapes stored in a shared collision file, hits
 * enemies and destructible objects with a fixed amount and tallies the kills on
 * BA_Bomber.BombKills. InitializeEntity loads the static content, clones the two circles and
 * records their starting offsets; AddToManagersBottomUp then puts the shapes on the layer,
 * restores those offsets and attaches them to the entity. Pooling runs through BombAreaFactory:
 * Destroy hands a used instance back to it. Static content is loaded once per content manager and
 * cleared again by the registered unload callback.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework.Graphics;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Decor;
using IxnoVik.Screens;
using IxnoVik.Factories;
using IxnoVik.Entities.BonusActions;

using IxnoVik.Performance;

namespace IxnoVik.Entities.ItemManagement.Droppables
{
	/// <summary>
	/// Both interfaces are implemented here; the pool bookkeeping lives in the Index and Used
	/// properties below.
	/// </summary>
	public class BombArea : GenericZone, IDestroyable, IPoolable
	{
        /// <summary>
        /// Passed unchanged to each hit in ApplyZoneEffect, with no scaling by frame time, so every
        /// call deals the full 200.
        /// </summary>
        public float DamagePerSecond = 200f;
        /// <summary>
        /// Runs at the end of AddToManagers, after the base class is in the managers, so the values
        /// set here are the ones in place once AddToManagers returns.
        /// </summary>
        private void CustomInitialize()
		{
            // The tally is static, so every new BombArea restarts the count shared by all
            // instances.
            BA_Bomber.BombKills = 0;
            this.LifeTime = 0.000001f;
			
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

        /// <summary>
        /// Enemies and destructible objects are handled independently in one call, and
        /// playerReference is not used. Only the destructible branch tests overlap with EffectArea;
        /// the enemy branch makes no collision test in this method.
        /// </summary>
        public override void ApplyZoneEffect(BaseEnemy enemyReference, Player playerReference, DestructibleObject destr_object)
        {
            // The && chain short-circuits, so HitByPlayer runs and applies damage only to an
            // active, non-ghost enemy; its result decides whether the hit is counted.
            if (enemyReference != null && enemyReference.IsActive && !enemyReference.IsGhost && enemyReference.HitByPlayer(DamagePerSecond))
            {
                // With the weighting flag on, a counted enemy whose Loot.XPReward is 30 adds 30 to
                // BombKills; with it off, the same enemy adds 1.
                if (BonusActions.GenericBonusAction.PONDERATION_SYSTEM)
                    BA_Bomber.BombKills += enemyReference.Loot.XPReward;
                else
                    BA_Bomber.BombKills++;
            }

            // An object named "Fred" is skipped entirely, whatever its overlap.
            if (destr_object != null && destr_object.Name != "Fred" && destr_object.Collision.CollideAgainst(EffectArea))
            {
                destr_object.Hit(DamagePerSecond);
            }
        }

        #region IPoolable

        /// <summary>
        /// Slot number used by the pool; this class only stores it.
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// True while the instance is handed out by its factory; Destroy checks it to return the
        /// instance to the pool.
        /// </summary>
        public bool Used
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Loaded once per class and shared by every instance; InitializeEntity clones circles from
        /// it rather than using them directly.
        /// </summary>
        private static ShapeCollection CollisionFile;
        /// <summary>
        /// These statics hold the starting offsets, velocities and rotations of the cloned shapes.
        /// They are shared by all instances and rewritten on each InitializeEntity, and
        /// AddToManagersBottomUp copies them back onto the shapes.
        /// </summary>
        private static float EffectAreaXReset;
        private static float EffectAreaYReset;
        private static float EffectAreaZReset;
        private static float EffectAreaXVelocityReset;
        private static float EffectAreaYVelocityReset;
        private static float EffectAreaZVelocityReset;
        private static float EffectAreaRotationXReset;
        private static float EffectAreaRotationYReset;
        private static float EffectAreaRotationZReset;
        private static float EffectAreaRotationXVelocityReset;
        private static float EffectAreaRotationYVelocityReset;
        private static float EffectAreaRotationZVelocityReset;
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
        /// Guards only the registration of the unload callback, so it is added once per load.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Forwards to the static on GenericZone, so setting it here also changes the value every
        /// other GenericZone subclass reads.
        /// </summary>
        public static new string ContentManagerName
        {
            get
            {
                return GenericZone.ContentManagerName;
            }
            set
            {
                GenericZone.ContentManagerName = value;
            }
        }

        public BombArea(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        /// <summary>
        /// Stores the name again after the base constructor so the static points at this instance's
        /// content manager.
        /// </summary>
        public BombArea(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// LoadStaticContent must run first because CollisionFile is null until it does, and
        /// FindByName would then fail on the next line.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            // Cloning gives each instance its own circles, so moving or removing them never
            // touches the shapes in the shared file.
            mEffectArea = CollisionFile.Circles.FindByName("Effect").Clone();
            mCollision = CollisionFile.Circles.FindByName("Circle2").Clone();

            EffectAreaXReset = EffectArea.X;
            EffectAreaYReset = EffectArea.Y;
            EffectAreaZReset = EffectArea.Z;
            EffectAreaXVelocityReset = EffectArea.XVelocity;
            EffectAreaYVelocityReset = EffectArea.YVelocity;
            EffectAreaZVelocityReset = EffectArea.ZVelocity;
            EffectAreaRotationXReset = EffectArea.RotationX;
            EffectAreaRotationYReset = EffectArea.RotationY;
            EffectAreaRotationZReset = EffectArea.RotationZ;
            EffectAreaRotationXVelocityReset = EffectArea.RotationXVelocity;
            EffectAreaRotationYVelocityReset = EffectArea.RotationYVelocity;
            EffectAreaRotationZVelocityReset = EffectArea.RotationZVelocity;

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

            // The base call comes last, after the shapes and their reset values exist.
            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// The container's layer is recorded before the base call so later layer placement can use
        /// it.
        /// </summary>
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

        /// <summary>
        /// Order matters: the base teardown runs, then the instance returns to the pool if it was
        /// in use, then its shapes leave the ShapeManager, and finally CustomDestroy runs.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            if (Used)
            {
                BombAreaFactory.MakeUnused(this, false);
            }

            if (EffectArea != null)
            {
                ShapeManager.Remove(EffectArea);
            }
            if (Collision != null)
            {
                ShapeManager.Remove(Collision);
            }

            CustomDestroy();
        }

        /// <summary>
        /// Sets the default state: the entity sits at the origin, lives 0.25 seconds, deals 200 per
        /// hit, and both circles are hidden.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0f;
            Y = 0f;
            LifeTime = 0.25f;
            DamagePerSecond = 200f;
            EffectArea.Visible = false;
            Collision.Visible = false;
        }

        /// <summary>
        /// The entity is moved to the origin with no rotation while its shapes are attached, so
        /// AttachTo with changeRelative true turns the stored absolute offsets into the relative
        /// offsets. Example: a shape reset to X 10 on an entity placed at X 100 ends up 10 to the
        /// right of the entity, not at 10 minus 100.
        /// </summary>
        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;

            X = 0f;
            Y = 0f;
            Z = 0f;
            RotationX = 0f;
            RotationY = 0f;
            RotationZ = 0f;

            // Shapes are added hidden to the given layer before their positions are restored.
            ShapeManager.AddToLayer(mEffectArea, layerToAddTo);
            mEffectArea.Visible = false;
            EffectArea.X = EffectAreaXReset;
            EffectArea.Y = EffectAreaYReset;
            EffectArea.Z = EffectAreaZReset;
            EffectArea.XVelocity = EffectAreaXVelocityReset;
            EffectArea.YVelocity = EffectAreaYVelocityReset;
            EffectArea.ZVelocity = EffectAreaZVelocityReset;
            EffectArea.RotationX = EffectAreaRotationXReset;
            EffectArea.RotationY = EffectAreaRotationYReset;
            EffectArea.RotationZ = EffectAreaRotationZReset;
            EffectArea.RotationXVelocity = EffectAreaRotationXVelocityReset;
            EffectArea.RotationYVelocity = EffectAreaRotationYVelocityReset;
            EffectArea.RotationZVelocity = EffectAreaRotationZVelocityReset;
            // Attaching only when there is no parent keeps a pooled instance, added again, from
            // being attached a second time.
            if (mEffectArea.Parent == null)
            {
                mEffectArea.AttachTo(this, true);
            }

            ShapeManager.AddToLayer(mCollision, layerToAddTo);
            mCollision.Visible = false;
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
            if (mCollision.Parent == null)
            {
                mCollision.AttachTo(this, true);
            }

            // Restoring the saved transform moves the attached shapes along with the entity.
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }

        /// <summary>
        /// Dependencies are forced up to date before the entity leaves automatic updates, so its
        /// last computed positions are the ones kept.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// The name is stored on every call, but loading happens only while IsStaticContentLoaded
        /// is false; after a load, later calls return at once until UnloadStaticContent clears the
        /// flag.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;

            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;

                // Registration is skipped for the global content manager and repeated checks
                // inside the lock keep the callback from being added twice.
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BombAreaStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                // The unload callback is tied to a fresh load only: if the file was already in the
                // content manager, registerUnload stays false and this second registration attempt
                // is skipped.
                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<ShapeCollection>("content/entities/itemmanagement/droppables/bombarea/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<ShapeCollection>("content/entities/itemmanagement/droppables/bombarea/collisionfile.shcx", ContentManagerName);

                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BombAreaStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }

                // contentManagerName is the argument as passed, which equals the stored name set
                // at the top of this method.
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Clearing both flags lets the next LoadStaticContent reload the file and register the
        /// callback again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;

            if (CollisionFile != null)
            {
                // Passes true unless the stored content manager name is "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        /// <summary>
        /// Looks a static up by name; "CollisionFile" is the only name recognised and any other
        /// name, null included, gives null.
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

        /// <summary>
        /// No members are exposed by name here; every name gives null.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;
        }
    }
}
