/*
 * Level-editor map object standing for a point light: it keeps red, green, blue and attenuation in
 * its own fields and copies changes into the renderer's light once Initialize has created it.
 * Initialize tags the object as a light, asks the render manager for a light at the current
 * position, and registers a hidden red 1x1 selection rectangle with the shape manager. Each Update
 * moves the light to the object's position, and Destroy removes the light before the base cleanup.
 */
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using IxnoVik.GraphicEngine;
using NorroLor;
using DraleTor.Objects;

namespace DraleTor.Objects
{
    public class LE_Light : LE_GenericObject
    {
        #region Variables
        /// <summary>
        /// Renderer-side light. It stays null until Initialize, so every setter and Update check it
        /// before use.
        /// </summary>
        private SPG_PointLight _light_batch;
        private int _r;
        private int _g;
        private int _b;
        private float _attenuation;
        #endregion

        #region Properties
        public int R
        {
            set
            {
                // Rebuilds the whole Color and takes the other two channels from the light's
                // current color, so changing R alone keeps G and B. The field is stored either
                // way, so values set before Initialize still reach the light when it is created.
                if (_light_batch != null) _light_batch.Color = new Color(value, _light_batch.Color.G, _light_batch.Color.B);
                _r = value;
            }
            get
            {
                return _r;
            }
        }
        public int G
        {
            set
            {
                if (_light_batch != null) _light_batch.Color = new Color(_light_batch.Color.R, value, _light_batch.Color.B);
                _g = value;
            }
            get
            {
                return _g;
            }
        }
        public int B
        {
            set
            {
                if (_light_batch != null) _light_batch.Color = new Color(_light_batch.Color.R, _light_batch.Color.G, value);
                _b = value;
            }
            get
            {
                return _b;
            }
        }
        public float Attenuation
        {
            set
            {
                if (_light_batch != null) _light_batch.Attenuation = value;
                _attenuation = value;
            }
            get
            {
                return _attenuation;
            }
        }
        #endregion

        #region Methods
        public override void Initialize()
        {
            _object_type = LE_Map.MapObject.MapObject_Light;

            // Built from the stored fields and the current position.
            _light_batch = RenderManager.Instance.AddLight(this.Position, new Color(_r, _g, _b), _attenuation);

            _selection_collision = Polygon.CreateRectangle(1, 1);
            ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;   
        }

        public override void Update()
        {
            // Copied every frame, so the render light follows the object's position.
            if (_light_batch != null) _light_batch.Position = Position;
            base.Update();
        }

        public override void Destroy()
        {
            if (_light_batch != null) RenderManager.Instance.RemoveLight(_light_batch);
            base.Destroy();
        }
        #endregion
    }
}
