using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using NorroLor;
using IxnoVik.Entities.Enemies;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.Loots
{
    /// <summary>
    /// Loot carried by an enemy (attached to it). It is shown (unless Visible is false) once the
    /// enemy has dropped it, i.e. while the enemy is in BaseEnemy.EnemyMode.Loot, and lasts
    /// TimeBeforeDestroy seconds from Activate: then the carrier enemy is destroyed with it.
    /// Picking it up also ends the carrier.
    /// </summary>
    public class GenericLoot : PositionedObject, IDestroyable, IxnoVik.Performance.IPoolable
    {
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        protected Layer LayerProvidedByContainer = null;

        protected Circle mCollision;
        protected SPG_ModelDrawableBatch _drawable_batch;
        protected string model_name = "";
        /// <summary>
        /// Seconds left before the dropped loot disappears.
        /// </summary>
        protected float timeBeforeDestroy;
        private bool mVisible = true;

        /// <summary>
        /// Probability, from 0 to 1, that the enemy drops this loot when the player kills it.
        /// </summary>
        public float DropRate;
        public int XPReward;
        /// <summary>
        /// Lifetime of the dropped loot, in seconds.
        /// </summary>
        public float TimeBeforeDestroy;

        public static string ContentManagerName { get; set; }

        public int Index { get; set; }
        public bool Used { get; set; }

        public Circle Collision
        {
            get { return mCollision; }
        }

        /// <summary>
        /// False keeps the loot's model hidden, even once dropped.
        /// </summary>
        public bool Visible
        {
            get { return mVisible; }
            set
            {
                mVisible = value;
                if (_drawable_batch != null && !value)
                {
                    _drawable_batch.Visible = false;
                }
            }
        }

        public GenericLoot(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public GenericLoot(string contentManagerName, bool addToManagers)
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
        /// Also runs for a pooled loot taken again: tuning from PostInitialize, not dropped yet.
        /// </summary>
        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);

            PostInitialize();
            timeBeforeDestroy = TimeBeforeDestroy;
            mVisible = true;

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

        /// <summary>
        /// The model shows only while the carrier is in Loot mode, at the loot's place. The
        /// lifetime runs down from then on.
        /// </summary>
        public virtual void Activity()
        {
            BaseEnemy carrier = Parent as BaseEnemy;
            bool dropped = carrier != null && carrier.CurrentMode == BaseEnemy.EnemyMode.Loot;

            if (_drawable_batch != null)
            {
                _drawable_batch.Visible = dropped && mVisible;
                if (dropped)
                {
                    _drawable_batch.Position = Position;
                }
            }

            if (dropped)
            {
                timeBeforeDestroy -= TimeManager.SecondDifference;
                if (timeBeforeDestroy <= 0f)
                {
                    carrier.Destroy();
                }
            }
        }

        public virtual void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
            if (Used)
            {
                GenericLootFactory.MakeUnused(this, false);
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
        /// Called when the carrier drops the loot: the model shows at once and the lifetime
        /// starts.
        /// </summary>
        public virtual void Activate()
        {
            timeBeforeDestroy = TimeBeforeDestroy;
            if (_drawable_batch != null)
            {
                _drawable_batch.Visible = mVisible;
                _drawable_batch.Position = Position;
                _drawable_batch.RotationZ = RotationZ;
            }
        }

        /// <summary>
        /// The player collects the loot: XPReward experience, and the carrier enemy is done.
        /// </summary>
        public virtual void PickedUp(Player playerRef)
        {
            if (XPReward > 0)
            {
                playerRef.AddXP(XPReward);
            }
            if (Parent is BaseEnemy)
            {
                ((BaseEnemy)Parent).Destroy();
            }
            else
            {
                Destroy();
            }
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GenericLootStaticUnload", UnloadStaticContent);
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

        public static object GetStaticMember(string memberName)
        {
            return null;
        }
    }
}
