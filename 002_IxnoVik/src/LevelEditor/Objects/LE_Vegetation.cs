/*
 * Level-editor vegetation object. Its settings (scale, size, angle, light colour, model and
 * texture names) are held as XML-serializable properties and mirrored into a vegetation drawable
 * batch from the render manager. Initialize creates the batch and a hidden red selection
 * rectangle. Update copies scale, position and rotation into the batch and the rectangle each
 * frame. Build creates a batch that also receives width, height, angle and colour through
 * SetParams, and Destroy hands the batch back to the render manager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;

using IxnoVik;
using IxnoVik.GraphicEngine;

using DraleTor;
using DraleTor.Objects;

using System.Xml.Serialization;

namespace IxnoVik.LevelEditor.Objects
{
    public class LE_Vegetation : LE_GenericObject
    {
        private Vector3 _scale;
        private float _width;
        private float _height;
        private bool _size_rnd;
        private float _angle;
        private Vector4 _color;
        private string _model_name;
        private string _texture_name;
        private string _texture_file_path;

        [XmlIgnore] private SPG_VegetationDrawableBatch _veget_batch;
        
        public Vector3 Scale { get { return _scale; } set { _scale = value; } }
        /// <summary>
        /// These per-axis views of Scale are marked XmlIgnore, so the scale is serialized once,
        /// through Scale.
        /// </summary>
        [XmlIgnore]public float ScaleX { get { return _scale.X; } set { _scale.X = value; } }
        [XmlIgnore]public float ScaleY { get { return _scale.Y; } set { _scale.Y = value; } }
        [XmlIgnore]public float ScaleZ { get { return _scale.Z; } set { _scale.Z = value; } }

        public float Width { get { return _width; } set { _width = value; } }
        public float Height { get { return _height; } set { _height = value; } }
        public bool SizeRnd { get { return _size_rnd; } set { _size_rnd = value; } }
        public float Angle { get { return _angle; } set { _angle = value; } }
        public Vector4 LightColor { get { return _color; } set { _color = value; } }
        public string ModelName { get { return _model_name; } set { _model_name = value; } }
        public string TextureName { get { return _texture_name; } set { _texture_name = value; } }
        /// <summary>
        /// This is not serialized; only TextureName is written to XML.
        /// </summary>
        [XmlIgnore] public string TextureFilePath { get { return _texture_file_path; } set { _texture_file_path = value; } }

        public LE_Vegetation()
            : base()
        {
            _scale = Vector3.One;
            _height = 1.0f;
            _width = 1.0f;
            _size_rnd = false;
            _angle = 0.0f;
            _color = Vector4.One;
            _texture_file_path = null;
            // Defaults for a freshly placed object are model "grid", unit size and scale, and an
            // all-one colour.
            _model_name = "grid";
            _texture_name = null;

            _scale = Vector3.One;
            _position = new Vector3(0.0f, 0.0f, 0.1f);
            _rotation = Vector3.Zero;

            _veget_batch = null;

            _name = "Vegetation";
        }

        public override void Initialize()
        {
            _object_type = LE_Map.MapObject.MapObject_Vegetation;

            // Initialize passes only the model, position, rotation and scale; width, height, angle
            // and colour reach the batch only through Build.
            _veget_batch = RenderManager.Instance.AddVegetation(_model_name, _position, _rotation, _scale);

            _selection_collision = Polygon.CreateRectangle(1.0f, 1.0f);
            ShapeManager.AddPolygon(_selection_collision);

            _selection_collision.Color = Color.Red;
            _selection_collision.Visible = false;

            SetValue();
        }

        public void SetValue()
        {
        }

        public override void Update()
        {
            if (_veget_batch != null)
            {
                // These values are copied every frame, so edits to Scale, Position or Rotation
                // show at once. The selection rectangle follows only position and Z rotation.
                _veget_batch.Scale_X = _scale.X;
                _veget_batch.Scale_Y = _scale.Y;
                _veget_batch.Scale_Z = _scale.Z;
                _veget_batch.Position = _position;
                _veget_batch.RotationX = _rotation.X;
                _veget_batch.RotationY = _rotation.Y;
                _veget_batch.RotationZ = _rotation.Z;
            }

            if (_selection_collision != null)
            {
                _selection_collision.Position = _position;
                _selection_collision.RotationZ = _rotation.Z;
            }
        }

        public void UpdateTexture(Texture2D texture)
        {
            // This does nothing until a batch exists, that is, before Initialize or Build.
            if (_veget_batch != null)
            {
                _veget_batch.UpdateTexture(texture);
            }
        }

        public void Build()
        {
            _veget_batch = RenderManager.Instance.AddVegetation(_model_name, this.Position, this.Rotation, this.Scale);
            // Unlike Initialize, Build applies the size, angle and colour settings to the new
            // batch.
            _veget_batch.SetParams(_width, _height, _angle, _color);
        }

        public override void Destroy()
        {
            RenderManager.Instance.RemoveVegetation(_veget_batch);
        }
    }
}
