/*
 * Implements a poolable bullet that strips active shields from shielded enemies and stops on
 * walls, using a circle collider cloned from a shared shape file. LoadStaticContent loads the
 * shared file once, InitializeEntity clones the collider, AddToManagersBottomUp attaches the clone
 * at its stored template values, and CustomInitialize gives the bullet a glow sprite. Shoot
 * launches it opposite the player's turret angle, and CustomActivity keeps the body and collider
 * turned along the velocity. A first wall hit switches it to impact mode: it stops, the collider
 * becomes tiny and an animated sprite replaces the glow. It destroys itself on a later hit or once
 * that sprite is no longer visible, and goes back to the factory pool if Used.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities;
using IxnoVik.GraphicEngine;
using IxnoVik.Factories;

namespace IxnoVik.Entities.Bullets
{
    /// <summary>
    /// Index and Used come from the IPoolable contract; Destroy reads Used to decide whether to
    /// hand the instance back to AntiShieldBulletFactory.
    /// </summary>
    public class AntiShieldBullet : GenericBullet, FlatRedBall.Graphics.IDestroyable, Performance.IPoolable
    {
        /// <summary>
        /// Shared shape file loaded by LoadStaticContent; instances never move its circle directly
        /// but clone it, so each bullet's collider moves on its own.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        private FlatRedBall.Math.Geometry.Circle BulletCollision;
        /// <summary>
        /// Template values of the cloned circle, shared by all instances; InitializeEntity refills
        /// them and AddToManagersBottomUp writes them back, which also restores the radius that
        /// ImpactAgainstWall shrank to 0.01 when a pooled bullet is added again.
        /// </summary>
        private static float BulletCollisionXReset;
        private static float BulletCollisionYReset;
        private static float BulletCollisionZReset;
        private static float BulletCollisionXVelocityReset;
        private static float BulletCollisionYVelocityReset;
        private static float BulletCollisionZVelocityReset;
        private static float BulletCollisionRotationXReset;
        private static float BulletCollisionRotationYReset;
        private static float BulletCollisionRotationZReset;
        private static float BulletCollisionRotationXVelocityReset;
        private static float BulletCollisionRotationYVelocityReset;
        private static float BulletCollisionRotationZVelocityReset;
        private static float BulletCollisionRadiusReset;

        /// <summary>
        /// Guards the two checks on mHasRegisteredUnload, so the unload callback is registered with
        /// the content manager at most once until UnloadStaticContent clears the flag.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Set to true at the start of LoadStaticContent and back to false by UnloadStaticContent,
        /// so the collision file is reloaded only after an unload.
        /// </summary>
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Forwards to the static on GenericBullet, so assigning it here, as the constructor and
        /// LoadStaticContent do, changes the name GenericBullet sees too.
        /// </summary>
        public static string ContentManagerName
        {
            get
            {
                return GenericBullet.ContentManagerName;
            }
            set
            {
                GenericBullet.ContentManagerName = value;
            }
        }

        public int Index
        {
            get;
            set;
        }

        public bool Used
        {
            get;
            set;
        }

        public AntiShieldBullet(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public AntiShieldBullet(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            // Throws a null reference if the file has no circle named CircleCollision; the clone
            // gives this bullet its own movable copy.
            BulletCollision = CollisionFile.Circles.FindByName("CircleCollision").Clone();
            BulletCollisionXReset = BulletCollision.X;
            BulletCollisionYReset = BulletCollision.Y;
            BulletCollisionZReset = BulletCollision.Z;
            BulletCollisionXVelocityReset = BulletCollision.XVelocity;
            BulletCollisionYVelocityReset = BulletCollision.YVelocity;
            BulletCollisionZVelocityReset = BulletCollision.ZVelocity;
            BulletCollisionRotationXReset = BulletCollision.RotationX;
            BulletCollisionRotationYReset = BulletCollision.RotationY;
            BulletCollisionRotationZReset = BulletCollision.RotationZ;
            BulletCollisionRotationXVelocityReset = BulletCollision.RotationXVelocity;
            BulletCollisionRotationYVelocityReset = BulletCollision.RotationYVelocity;
            BulletCollisionRotationZVelocityReset = BulletCollision.RotationZVelocity;
            BulletCollisionRadiusReset = BulletCollision.Radius;

            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // CustomInitialize runs after the base add, so each time the bullet enters the
            // managers it gets a fresh glow sprite and leaves impact mode, which a reused pooled
            // instance needs.
            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();
            CustomActivity();
        }

        /// <summary>
        /// Base teardown comes first, then the instance returns to the pool only if it is marked
        /// Used, then the collider leaves the ShapeManager and the sprite leaves the RenderManager.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            if (Used)
            {
                AntiShieldBulletFactory.MakeUnused(this, false);
            }

            if (BulletCollision != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(BulletCollision);
            }

            CustomDestroy();
        }

        /// <summary>
        /// Defaults applied after initialization: origin position, the firing sound key, one point
        /// of fire power and a hidden collider.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();

            X = 0;
            Y = 0;
            SoundEffect = "fusion_shoot";
            FirePower = 1;
            BulletCollision.Visible = false;
        }

        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);


            // Position and rotation are zeroed so that AttachTo with relative change computes the
            // circle's offset from its template values as if the parent sat at the origin;
            // restoring them afterwards carries the circle along to the bullet's real place.
            float oldRotationX = RotationX;
            RotationX = 0;
            float oldRotationY = RotationY;
            RotationY = 0;
            float oldRotationZ = RotationZ;
            RotationZ = 0;
            float oldX = X;
            X = 0;
            float oldY = Y;
            Y = 0;
            float oldZ = Z;
            Z = 0;


            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(BulletCollision, layerToAddTo);
            BulletCollision.Visible = false;
            BulletCollision.X = BulletCollisionXReset;
            BulletCollision.Y = BulletCollisionYReset;
            BulletCollision.Z = BulletCollisionZReset;
            BulletCollision.XVelocity = BulletCollisionXVelocityReset;
            BulletCollision.YVelocity = BulletCollisionYVelocityReset;
            BulletCollision.ZVelocity = BulletCollisionZVelocityReset;
            BulletCollision.RotationX = BulletCollisionRotationXReset;
            BulletCollision.RotationY = BulletCollisionRotationYReset;
            BulletCollision.RotationZ = BulletCollisionRotationZReset;
            BulletCollision.RotationXVelocity = BulletCollisionRotationXVelocityReset;
            BulletCollision.RotationYVelocity = BulletCollisionRotationYVelocityReset;
            BulletCollision.RotationZVelocity = BulletCollisionRotationZVelocityReset;
            BulletCollision.Radius = BulletCollisionRadiusReset;
            // A pooled bullet added to the managers again keeps its existing attachment, so it is
            // attached only once.
            if (BulletCollision.Parent == null)
            {
                BulletCollision.AttachTo(this, true);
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
            // Dependencies are brought up to date before the SpriteManager switches the entity to
            // manual updates, so attached shapes keep current positions.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
        /// <summary>
        /// Loads the shared collision file once until UnloadStaticContent runs. For any content
        /// manager other than the global one, it registers UnloadStaticContent under
        /// "AntiShieldBulletStaticUnload" so the static state is cleared when that manager unloads.
        /// Later calls only update ContentManagerName.
        /// </summary>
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
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("AntiShieldBulletStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // IsLoaded is checked before Load, so shouldLoad records whether this call is the
                // one that pulled the file into the content manager.
                bool shouldLoad = false;
                if (!FlatRedBall.FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/bullets/antishieldbullet/collisionfile.shcx", ContentManagerName))
                {
                    shouldLoad = true;
                }
                CollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/bullets/antishieldbullet/collisionfile.shcx", ContentManagerName);
                if (shouldLoad && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("AntiShieldBulletStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }


                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Registered as the content manager's unload callback; it clears both flags so the next
        /// LoadStaticContent reloads the file and registers again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                // Passes whether the current content manager name differs from "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        /// <summary>
        /// Name-based lookup of static members; only "CollisionFile" is known, and any other name
        /// gives null.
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
        /// No cases exist, so every name returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch (memberName)
            {
            }

            return null;
        }

        private void CustomInitialize()
        {
            // Glow sprite at 0.5 scale with the "Effects/SpriteGlow" effect; CustomActivity moves
            // it with the bullet each frame.
            _shoot_sprite = RenderManager.Instance.AddSprite("Entities/Bullets/BaseBullet/tir_1", 0.5f, true, 0, "Effects/SpriteGlow", false);
            _impact_mode = false;
        }

        private void CustomActivity()
        {
            // At rest, as after ImpactAgainstWall zeroes the velocity, the last heading is kept,
            // because Atan2(0, 0) would snap it to 0.
            if (XVelocity != 0 || YVelocity != 0)
            {
                // Atan2 gives the heading in radians: for a velocity of (-5, 0) it yields π, so
                // the body and collider face left.
                RotationZ = ((float)System.Math.Atan2(YVelocity, XVelocity)); ;
                BulletCollision.RotationZ = ((float)System.Math.Atan2(YVelocity, XVelocity));

            }

            if (_shoot_sprite != null)
            {
                _shoot_sprite.Position = Position;
                _shoot_sprite.RotationZ = RotationZ;

                // In impact mode the animated impact sprite replaces the glow, and once it reports
                // itself not visible the bullet destroys itself.
                if (!_shoot_sprite.Visible)
                {
                    if (_impact_mode)
                    {
                        Destroy();
                    }
                }
            }
        }

        private void CustomDestroy()
        {
            if (_shoot_sprite != null)
            {
                RenderManager.Instance.RemoveSprite(_shoot_sprite);
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Fires opposite the turret angle. With TurretRotation 0, cosRot is -1 and sinRot is 0, so
        /// the velocity is (-speed, 0) and the bullet starts one unit left of the ship model at Z
        /// 1. The texture and effect are only stored in the inherited fields, and the global shot
        /// counter goes up.
        /// </summary>
        public override void Shoot(Player playerRef, Texture2D texture, Effect effect)
        {
            float cosRot = -(float)Math.Cos(playerRef.TurretRotation);
            float sinRot = -(float)Math.Sin(playerRef.TurretRotation);

            XVelocity = cosRot * playerRef.CurrentShootingSpeed;
            YVelocity = sinRot * playerRef.CurrentShootingSpeed;

            Position = playerRef.ShipModel.Position;
            X += cosRot;
            Y += sinRot;
            Z = 1;

            _shoot_texture = texture;
            _shoot_effect = effect;

            GlobalDataClasses.GlobalDatas.Instance.NbBulletsShot++;
        }

        /// <summary>
        /// A first overlap with the level shapes stops the bullet through ImpactAgainstWall; a
        /// further overlap while it is already impacting destroys it.
        /// </summary>
        public override void ManageCollision(FlatRedBall.Math.Geometry.ShapeCollection collision)
        {
            if (BulletCollision.CollideAgainstMove(collision, 0, 1))
            {
                if (!_impact_mode)
                {
                    ImpactAgainstWall();
                }
                else
                {
                    Destroy();
                }
            }
        }

        /// <summary>
        /// Only a ShieldedEnemy with its shield up reacts: touching the shield calls DestroyShield,
        /// and the bullet keeps flying. Other enemies, and shielded ones with no active shield, are
        /// passed through.
        /// </summary>
        public override void ManageCollision(BaseEnemy enemy, Player playerRef)
        {
            ShieldedEnemy e = enemy as ShieldedEnemy;

            if (e != null && e.IsShieldActive)
            {
                if (BulletCollision.CollideAgainstMove(e.Shield, 0, 1))
                {
                    ((ShieldedEnemy)enemy).DestroyShield();
                }
            }
        }

        /// <summary>
        /// Mirrors have no effect on this bullet.
        /// </summary>
        public override void ManageCollision(Mirror mirror)
        {

        }

        /// <summary>
        /// Same two-stage wall handling as the shape-collection overload, here against one wall's
        /// collider.
        /// </summary>
        public override void ManageCollision(Wall wall)
        {
            if (BulletCollision.CollideAgainstMove(wall.Collision, 0, 1))
            {
                if (!_impact_mode)
                {
                    ImpactAgainstWall();
                }
                else
                {
                    Destroy();
                }
            }
        }

        /// <summary>
        /// Swaps the glow for an animated impact sprite, stops the bullet and shrinks the collider
        /// to radius 0.01; _impact_mode then lets CustomActivity or the next wall overlap destroy
        /// it.
        /// </summary>
        public void ImpactAgainstWall()
        {
            RenderManager.Instance.RemoveSprite(_shoot_sprite);
            _shoot_sprite = RenderManager.Instance.AddAnimatedSprite("Entities/Bullets/BaseBullet/tir_3", 0.5f, true, 0, null, 6, false, 0.5f, false);
            XVelocity = 0;
            YVelocity = 0;
            BulletCollision.Radius = 0.01f;
            _impact_mode = true;
        }
    }
}
