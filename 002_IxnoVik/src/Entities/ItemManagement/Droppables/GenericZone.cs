using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using NorroLor;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.ItemManagement.Droppables
{
    /// <summary>
    /// A zone dropped on the ground (mine, bomb blast, slow area, turret...). The screen calls
    /// ApplyZoneEffect for the player, enemies and destructible objects overlapping EffectArea.
    /// The zone lasts LifeTime seconds, counted down by Activity, then destroys itself.
    /// </summary>
    public class GenericZone : PositionedObject, IDestroyable, IxnoVik.Performance.IPoolable
    {
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        protected Layer LayerProvidedByContainer = null;

        protected Circle mEffectArea;
        protected Circle mCollision;
        protected SPG_ModelDrawableBatch _drawable_batch;

        /// <summary>
        /// Seconds left before the zone destroys itself.
        /// </summary>
        public float LifeTime;

        /// <summary>
        /// The item that dropped the zone, if any.
        /// </summary>
        public GenericItem AssociatedItem;

        public static string ContentManagerName { get; set; }

        public int Index { get; set; }
        public bool Used { get; set; }

        public Circle EffectArea
        {
            get { return mEffectArea; }
        }

        public Circle Collision
        {
            get { return mCollision; }
        }

        public GenericZone(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public GenericZone(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;
            InitializeEntity(addToManagers);
        }

        protected virtual void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            PostInitialize();
            if (addToManagers)
            {
                AddToManagers(null);
            }
        }

        /// <summary>
        /// Also runs for a pooled zone taken again: PostInitialize restores its tuning, LifeTime
        /// included.
        /// </summary>
        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);

            PostInitialize();
            AssociatedItem = null;

            AddToManagersBottomUp(layerToAddTo);
        }

        public virtual void AddToManagersBottomUp(Layer layerToAddTo)
        {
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

            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }

        public virtual void PostInitialize()
        {
        }

        public virtual void Activity()
        {
            LifeTime -= TimeManager.SecondDifference;
            if (LifeTime <= 0f)
            {
                Destroy();
            }
        }

        public virtual void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
            if (Used)
            {
                GenericZoneFactory.MakeUnused(this, false);
            }
            if (_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(_drawable_batch);
                _drawable_batch = null;
            }
        }

        public virtual void ConvertToManuallyUpdated()
        {
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// Effect of the zone on whatever overlaps it; the arguments that do not apply are null.
        /// A plain zone has no effect.
        /// </summary>
        public virtual void ApplyZoneEffect(BaseEnemy enemyReference, Player playerReference, DestructibleObject destr_object = null)
        {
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GenericZoneStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
            }
        }

        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
    }
}
