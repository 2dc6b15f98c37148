using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using NorroLor;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Enemies;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.Decor
{
    /// <summary>
    /// Mirror placed from the map (the run-time object of the level editor's LE_Mirror). It is a
    /// panel of the editor's size, 0.5 by 1.8 (Polygon.CreateRectangle half sizes) turned by
    /// RotationZ. Bullets bounce off its face (Collision, the +X side) and are stopped by its back
    /// (NonReflectCol, the -X half, which the bullets test first). The player and the enemies are
    /// pushed out of it.
    /// </summary>
    public class Mirror : GenericDecor, IDestroyable, IxnoVik.Performance.IPoolable
    {
        private const float HALF_WIDTH = 0.5f;
        private const float HALF_LENGTH = 1.8f;

        private Polygon mCollision;
        private Polygon mNonReflectCol;
        private SPG_ModelDrawableBatch _drawable_batch;

        public static new string ContentManagerName
        {
            get { return GenericDecor.ContentManagerName; }
            set { GenericDecor.ContentManagerName = value; }
        }

        public int Index { get; set; }
        public bool Used { get; set; }

        /// <summary>
        /// The reflecting panel.
        /// </summary>
        public Polygon Collision
        {
            get { return mCollision; }
        }

        /// <summary>
        /// The back of the panel, which absorbs bullets.
        /// </summary>
        public Polygon NonReflectCol
        {
            get { return mNonReflectCol; }
        }

        public Mirror(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public Mirror(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            mCollision = Polygon.CreateRectangle(HALF_WIDTH, HALF_LENGTH);
            mNonReflectCol = Polygon.CreateRectangle(HALF_WIDTH / 2f, HALF_LENGTH);
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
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

            ShapeManager.AddPolygon(mCollision);
            ShapeManager.AddPolygon(mNonReflectCol);
            mCollision.Visible = false;
            mNonReflectCol.Visible = false;
            mCollision.Position = Vector3.Zero;
            mNonReflectCol.Position = new Vector3(-HALF_WIDTH / 2f, 0f, 0f);
            if (mCollision.Parent == null)
            {
                mCollision.AttachTo(this, true);
            }
            if (mNonReflectCol.Parent == null)
            {
                mNonReflectCol.AttachTo(this, true);
            }

            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }

        public override void Activity()
        {
            base.Activity();
            if (_drawable_batch != null)
            {
                _drawable_batch.Position = Position;
                // Same quarter-turn correction as the level editor's mirror model.
                _drawable_batch.RotationZ = RotationZ - MathHelper.PiOver2;
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            if (Used)
            {
                MirrorFactory.MakeUnused(this, false);
            }
            if (mCollision != null)
            {
                ShapeManager.Remove(mCollision);
            }
            if (mNonReflectCol != null)
            {
                ShapeManager.Remove(mNonReflectCol);
            }
            if (_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(_drawable_batch);
                _drawable_batch = null;
            }
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// The model is loaded at the mirror's final place and rotation.
        /// </summary>
        public override void Load()
        {
            if (_drawable_batch == null)
            {
                _drawable_batch = RenderManager.Instance.AddModel("Models/Decors/Mirror", RenderManager.MaterialType.Lambert,
                    Position, new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f));
            }
            _drawable_batch.Position = Position;
            _drawable_batch.RotationZ = RotationZ - MathHelper.PiOver2;
        }

        public override void CollideAgainstPlayer(Player playerRef)
        {
            playerRef.PlayerCollision.CollideAgainstMove(mCollision, 0, 1);
        }

        public override void CollideAgainstEnemy(BaseEnemy enemy)
        {
            if (enemy.Collision != null && !enemy.IsGhost)
            {
                enemy.Collision.CollideAgainstMove(mCollision, 0, 1);
            }
        }

        /// <summary>
        /// Each bullet type has its own mirror rule (bounce or stop).
        /// </summary>
        public override void CollideAgainstBullet(GenericBullet bullet)
        {
            bullet.ManageCollision(this);
        }
    }
}
