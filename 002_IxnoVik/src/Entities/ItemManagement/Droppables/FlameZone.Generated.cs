/*
 * Gives a flame-damage zone entity its two collision circles and the engine hooks that build,
 * update and tear it down. A shape collection file is loaded once per content manager into static
 * state. Each instance clones a "Circle2" from it as the effect area and a "Circle1" as the
 * collision circle, and stores their loaded transforms in static reset fields.
 * AddToManagersBottomUp puts both circles on the layer, restores those transforms and attaches the
 * circles to the entity. The order is the constructor, then InitializeEntity (which loads
 * content), then AddToManagers, which ends in CustomInitialize. Destroy hands a pooled instance
 * back to its factory and removes both shapes.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.ItemManagement.Droppables
{
    public partial class FlameZone : GenericZone
    {
        /// <summary>
        /// Guards only the registration of the unload callback, so that two threads loading at once
        /// register it a single time.
        /// </summary>
        private static object mLockObject = new object();
        #region Fields
        // Static because static content should only be loaded once per lifetime of the entity.
        private static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Set to true before loading starts, so a nested or repeated LoadStaticContent call
        /// returns at once. UnloadStaticContent clears it so the next call loads again.
        /// </summary>
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Shared by every FlameZone instance. Instances clone circles out of it rather than using
        /// it directly, so each zone can move and grow its own copy.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        #endregion


        #region Properties
        /// <summary>
        /// Forwards to GenericZone's static name, so setting it here also changes the name every
        /// other GenericZone type reads.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericZone.ContentManagerName; }
            set { GenericZone.ContentManagerName = value; }
        }
        public int Index {get; set;}
        /// <summary>
        /// When true, Destroy returns this instance to the FlameZoneFactory pool through
        /// MakeUnused.
        /// </summary>
        public bool Used {get; set;}
        #endregion

        public FlameZone(string contentManagerName) : 
            this(contentManagerName, true)
        {


        }

        public FlameZone(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            // Overwrites the shared static name with the one passed in, and InitializeEntity then
            // loads content from it.
            ContentManagerName = contentManagerName;

        }
        
        protected override void InitializeEntity(bool addToManagers)
        {
            // Must run before the clones below, because it fills CollisionFile. Without it the
            // FindByName calls would run on a null collection.
            LoadStaticContent(ContentManagerName);
            // Clone gives this instance its own circle. Moving it or changing its radius then
            // leaves the shared file copy untouched for later instances.
            mEffectArea = (Circle)((Circle)(CollisionFile.Circles.FindByName("Circle2").Clone()));
            mCollision = (Circle)((Circle)(CollisionFile.Circles.FindByName("Circle1").Clone()));
            // Records the cloned circle's position, velocity and rotation as loaded from the file.
            // AddToManagersBottomUp writes these values back after placing the circle on a layer.
            EffectAreaXReset = (float)(EffectArea.X);
            EffectAreaYReset = (float)(EffectArea.Y);
            EffectAreaZReset = (float)(EffectArea.Z);
            EffectAreaXVelocityReset = (float)(EffectArea.XVelocity);
            EffectAreaYVelocityReset = (float)(EffectArea.YVelocity);
            EffectAreaZVelocityReset = (float)(EffectArea.ZVelocity);
            EffectAreaRotationXReset = (float)(EffectArea.RotationX);
            EffectAreaRotationYReset = (float)(EffectArea.RotationY);
            EffectAreaRotationZReset = (float)(EffectArea.RotationZ);
            EffectAreaRotationXVelocityReset = (float)(EffectArea.RotationXVelocity);
            EffectAreaRotationYVelocityReset = (float)(EffectArea.RotationYVelocity);
            EffectAreaRotationZVelocityReset = (float)(EffectArea.RotationZVelocity);
            CollisionXReset = (float)(Collision.X);
            CollisionYReset = (float)(Collision.Y);
            CollisionZReset = (float)(Collision.Z);
            CollisionXVelocityReset = (float)(Collision.XVelocity);
            CollisionYVelocityReset = (float)(Collision.YVelocity);
            CollisionZVelocityReset = (float)(Collision.ZVelocity);
            CollisionRotationXReset = (float)(Collision.RotationX);
            CollisionRotationYReset = (float)(Collision.RotationY);
            CollisionRotationZReset = (float)(Collision.RotationZ);
            CollisionRotationXVelocityReset = (float)(Collision.RotationXVelocity);
            CollisionRotationYVelocityReset = (float)(Collision.RotationYVelocity);
            CollisionRotationZVelocityReset = (float)(Collision.RotationZVelocity);
            // Generated Initialize
            base.InitializeEntity(addToManagers);
        }
        
        /// <summary>
        /// Stores the layer before the base call so that children can use it. CustomInitialize runs
        /// last, after the entity is in the managers.
        /// </summary>
        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Generated AddToManagers



            // End of Generated AddToManagers

            CustomInitialize();
        }



        public override void Activity()
        {
            base.Activity();

            // Generated Activity
            // End of Generated Activity

            CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();

            // Generated Destroy
            if (Used)
            {
                IxnoVik.Factories.FlameZoneFactory.MakeUnused(this, false);
            }
            if (EffectArea != null)
            {
                ShapeManager.Remove(EffectArea);
            }
            if (Collision != null)
            {
                ShapeManager.Remove(Collision);
            }
            // End of Generated Destroy

            CustomDestroy();
        }
        private float _timer = 0.05f;
        /// <summary>
        /// Damage per second of contact. ApplyZoneEffect scales it by the frame time, so at 25 a
        /// 1/60 s frame deals about 0.42.
        /// </summary>
        public float DamageBySecond = 25f;

        /// <summary>
        /// Puts the entity back at the origin and sets a lifetime of 0.5 seconds and a damage rate
        /// of 25.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();

            X = 0;
            Y = 0;
            LifeTime = 0.5f;
            DamageBySecond = 25f;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // We want to set these back
            // after auto attaching occurs so
            // that they are not doubly-offset.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            // With the entity at the origin and unrotated, attaching with relative values
            // recalculated makes each circle's relative offset equal its file position. With the
            // entity still at, say, X = 10, a circle whose file X is 1 would get a relative X of
            // -9.
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            ShapeManager.AddToLayer(mEffectArea, layerToAddTo);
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
            // Attaches only when the circle has no parent yet, so calling this again does not
            // re-parent a circle that is already attached.
            if (mEffectArea.Parent == null)
            {
                mEffectArea.AttachTo(this, true);
            }
            ShapeManager.AddToLayer(mCollision, layerToAddTo);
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
            // Restores the entity's own transform, and the attached circles follow it at their
            // file offsets.
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }





        /// <summary>
        /// Updates attached children once more before the SpriteManager takes the entity off
        /// automatic per-frame updates.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }
        /// <summary>
        /// The name is stored on every call, even when the content is already loaded. The load and
        /// the unload registration happen only on the first call after a reset. The global content
        /// manager never gets an unload callback, so content in it stays loaded.
        /// </summary>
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("FlameZoneStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Records whether the file was already in this content manager before Load, which
                // returns the cached collection in that case.
                bool ShouldLoadFile = false;
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/flamezone/collisionfile.shcx", ContentManagerName))
                {
                    ShouldLoadFile = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/flamezone/collisionfile.shcx", ContentManagerName);
                if (ShouldLoadFile && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("FlameZoneStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Clears both flags so a later LoadStaticContent loads again and registers again. The
        /// argument to RemoveFromManagers is true unless the content manager is named "Global".
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        /// <summary>
        /// Lets callers look up static content by name. It returns CollisionFile for
        /// "CollisionFile" and null for any other name.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }
        /// <summary>
        /// Static, so every instance shares one set of values, and each InitializeEntity rewrites
        /// them from the same file circles.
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
        /// Has no cases, so it returns null for any name.
        /// </summary>
        object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
    }
}
