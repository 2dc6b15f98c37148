/*
 * Editor object for a destructible prop. It keeps a model name, hit points and a spline name.
 * Initialize loads the model from Models/DestructibleModels/ through RenderManager with a
 * normal-map material, at the origin and unit scale. It also registers a hidden red 1x1 selection
 * rectangle with ShapeManager. ChangeModel swaps the loaded model afterwards.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using IxnoVik.GraphicEngine;

namespace DraleTor.Objects
{
    public class LE_DestructibleObject : LE_GenericObject
    {
        private string _model_name;
        private int _health_points;
        private string _spline_name;

        public string SplineName
        {
            get { return _spline_name; }
            set { _spline_name = value; }
        }

        public string Model
        {
            get { return _model_name; }
            // Setting Model only changes the name that the next Initialize loads. Use ChangeModel
            // to swap a model that is already loaded.
            set { _model_name = value; }
        }

        public int HP
        {
            get { return _health_points; }
            set { _health_points = value; }
        }

        /*********************************************************************
         *  Constructor
         * ******************************************************************/
        public LE_DestructibleObject()
        {
            // A new object starts with the Spawn model, 50 HP and an empty spline name.
            this._model_name = "Spawn";
            this._health_points = 50;
            if (_spline_name == null)
                _spline_name = "";
        }

        /*********************************************************************
         *  Initialize
         * ******************************************************************/
        public override void Initialize()
        {
            this._object_type = LE_Map.MapObject.MapObject_DestructibleObject;
            this._drawable_batch = RenderManager.Instance.AddModel("Models/DestructibleModels/" + _model_name, RenderManager.MaterialType.NormalMap, Microsoft.Xna.Framework.Vector3.Zero, Microsoft.Xna.Framework.Vector3.Zero, new Microsoft.Xna.Framework.Vector3(1f, 1f, 1f));
            this._selection_collision = Polygon.CreateRectangle(1, 1);
            ShapeManager.AddPolygon(this._selection_collision);
            this._selection_collision.Color = Microsoft.Xna.Framework.Color.Red;
            this._selection_collision.Visible = false;
        }

        /*********************************************************************
         *  Change Model
         * ******************************************************************/
        public void ChangeModel(string new_model_name)
        {
            // Does nothing before Initialize has created a model, and nothing when the name is
            // unchanged. Otherwise the old model is removed before the new one is added. The new
            // model is placed at the origin with unit scale, as in Initialize, whatever transform
            // the old one had.
            if (this._drawable_batch != null)
            {
                if (new_model_name != this._model_name)
                {
                    RenderManager.Instance.RemoveModel(_drawable_batch);
                    this._drawable_batch = RenderManager.Instance.AddModel("Models/DestructibleModels/" + new_model_name, RenderManager.MaterialType.NormalMap, Microsoft.Xna.Framework.Vector3.Zero, Microsoft.Xna.Framework.Vector3.Zero, new Microsoft.Xna.Framework.Vector3(1f, 1f, 1f));
                    _model_name = new_model_name;
                }
            }
        }
    }
}
