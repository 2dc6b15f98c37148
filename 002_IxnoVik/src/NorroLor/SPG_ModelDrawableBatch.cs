using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.GraphicEngine;

namespace NorroLor
{
    /// <summary>
    /// Draws one SPG_CustomModel as a FlatRedBall drawable batch. Position and rotation belong to
    /// the positioned object (so velocities and attachments move the model) and are pushed to the
    /// model in Update; scale and visibility are the model's own values. The batches are pooled by
    /// the RenderManager: Initialize and LoadContent take one from the pool, Destroy and Reset
    /// give it back.
    /// </summary>
    public class SPG_ModelDrawableBatch : PositionedObject, IDrawableBatch, FlatRedBall.Performance.IPoolable
    {
        /// <summary>
        /// Number of ModelAlphaSortValue entries; the alpha sort values are spread over the gap
        /// between the alpha and the opaque model batch values in that many steps.
        /// </summary>
        private static readonly int ALPHA_SORT_COUNT = Enum.GetValues(typeof(RenderManager.ModelAlphaSortValue)).Length;

        private SPG_CustomModel _current_model;

        /// <summary>
        /// Scale given to Initialize, used to build the model in LoadContent.
        /// </summary>
        private Vector3 _initial_scale;
        /// <summary>
        /// Scale the model had at the end of the last Update.
        /// </summary>
        private Vector3 _last_scale;

        private bool _basic_draw;
        private float _sort_value;
        private float _specific_sort;

        private float _x_sort;
        private float _y_sort;
        private float _z_sort;

        #region Properties
        public int Index { get; set; }

        public bool Used { get; set; }

        float IDrawableBatch.X { get { return _x_sort; } set { _x_sort = value; } }
        float IDrawableBatch.Y { get { return _y_sort; } set { _y_sort = value; } }
        float IDrawableBatch.Z { get { return _z_sort; } set { _z_sort = value; } }

        /// <summary>
        /// False: the RenderManager calls Update for every model batch it holds.
        /// </summary>
        public bool UpdateEveryFrame { get { return false; } }

        public SPG_CustomModel CurrentSPGModel
        {
            get { return _current_model; }
        }

        public float Rotation_X { get { return mRotationX; } set { mRotationX = value; } }
        public float Rotation_Y { get { return mRotationY; } set { mRotationY = value; } }
        public float Rotation_Z { get { return mRotationZ; } set { mRotationZ = value; } }

        /// <summary>
        /// Scale values are read from and written to the model directly, so a change made through
        /// CurrentSPGModel.Scale and one made here are the same change.
        /// </summary>
        public float Scale_X { get { return _current_model.ScaleX; } set { _current_model.ScaleX = value; } }
        public float Scale_Y { get { return _current_model.ScaleY; } set { _current_model.ScaleY = value; } }
        public float Scale_Z { get { return _current_model.ScaleZ; } set { _current_model.ScaleZ = value; } }

        public Vector3 Scale
        {
            get { return _current_model.Scale; }
            set { _current_model.Scale = value; }
        }

        /// <summary>
        /// The scale the model was drawn with since the last Update, before any change made this
        /// frame.
        /// </summary>
        public Vector3 LastScale
        {
            get { return _last_scale; }
        }

        public bool Visible
        {
            get { return _current_model != null && _current_model.Visible; }
            set
            {
                if (_current_model != null)
                    _current_model.Visible = value;
            }
        }

        /// <summary>
        /// False when the owner draws the model itself (the sky sphere does); Draw then skips it.
        /// </summary>
        public bool BasicDraw
        {
            get { return _basic_draw; }
            set { _basic_draw = value; }
        }

        /// <summary>
        /// Added to Z to make the draw sort key. Opaque models use
        /// RenderManager.BatchSortValue_ModelBatch; SetAlpha puts transparent ones below it.
        /// </summary>
        public float SortValue
        {
            get { return _sort_value; }
            set { _sort_value = value; }
        }

        /// <summary>
        /// Extra amount added on top of Z and SortValue, for a model that has to be drawn after the
        /// others whatever its height.
        /// </summary>
        public float SpecificSort
        {
            get { return _specific_sort; }
            set { _specific_sort = value; }
        }
        #endregion

        public SPG_ModelDrawableBatch()
        {
            Reset();
        }

        #region Methods
        /// <summary>
        /// Places the batch before LoadContent builds the model at that place.
        /// </summary>
        public void Initialize(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            Position = position;
            mRotationX = rotation.X;
            mRotationY = rotation.Y;
            mRotationZ = rotation.Z;
            _initial_scale = scale;
            _last_scale = scale;
        }

        /// <summary>
        /// Loads the model from content_manager with the material type and builds its transforms
        /// from the values given to Initialize.
        /// </summary>
        public void LoadContent(string model_path, RenderManager.MaterialType mat_type, ContentManager content_manager)
        {
            Vector3 position = Position;
            Vector3 rotation = new Vector3(mRotationX, mRotationY, mRotationZ);
            Vector3 scale = _initial_scale;

            _current_model = new SPG_CustomModel(model_path, mat_type, ref position, ref rotation, ref scale, content_manager);
            _current_model.Update();
            _last_scale = _current_model.Scale;
            UpdateSortValues();
        }

        public void SetScale(Vector3 scale)
        {
            _current_model.Scale = scale;
        }

        /// <summary>
        /// Sets the alpha of every mesh and the blend state, and moves the batch into the alpha
        /// models' sort range, ordered by sort_value.
        /// </summary>
        public void SetAlpha(float alpha, BlendState blend_state, RenderManager.ModelAlphaSortValue sort_value)
        {
            _current_model.SetAlpha(alpha);
            _current_model.BlendState = blend_state;
            _sort_value = RenderManager.BatchSortValue_ModelBatchAlpha
                + (RenderManager.BatchSortValue_ModelBatch - RenderManager.BatchSortValue_ModelBatchAlpha) * (int)sort_value / ALPHA_SORT_COUNT;
        }

        /// <summary>
        /// Brings the model to the batch's current place and bakes that world into its materials.
        /// A static model that moves afterwards has to be made static again.
        /// </summary>
        public void SetStatic()
        {
            Update();
            _current_model.SetStatic();
        }

        private void UpdateSortValues()
        {
            _x_sort = X;
            _y_sort = Y;
            _z_sort = Z + _sort_value + _specific_sort;
        }

        public void Draw(Camera camera)
        {
            if (_basic_draw && _current_model != null)
            {
                _current_model.Draw();
            }
        }

        /// <summary>
        /// Pushes position and rotation to the model and rebuilds its world matrices.
        /// </summary>
        public void Update()
        {
            if (_current_model == null)
                return;

            _current_model.Position = Position;
            _current_model.Rotation = new Vector3(mRotationX, mRotationY, mRotationZ);
            _current_model.Update();
            _last_scale = _current_model.Scale;

            UpdateSortValues();
        }

        /// <summary>
        /// Releases the model's materials; the batch cannot draw again until LoadContent.
        /// </summary>
        public void Destroy()
        {
            if (_current_model != null)
                _current_model.Destroy();
        }

        /// <summary>
        /// Returns the batch to its pooled state: no model, at the origin, not moving, default
        /// sort values.
        /// </summary>
        public void Reset()
        {
            _current_model = null;

            Position = Vector3.Zero;
            Velocity = Vector3.Zero;
            Acceleration = Vector3.Zero;
            mRotationX = 0.0f;
            mRotationY = 0.0f;
            mRotationZ = 0.0f;
            RotationXVelocity = 0.0f;
            RotationYVelocity = 0.0f;
            RotationZVelocity = 0.0f;

            _initial_scale = Vector3.One;
            _last_scale = Vector3.One;

            _basic_draw = true;
            _sort_value = RenderManager.BatchSortValue_ModelBatch;
            _specific_sort = 0.0f;

            _x_sort = 0.0f;
            _y_sort = 0.0f;
            _z_sort = 0.0f;
        }
        #endregion
    }
}
