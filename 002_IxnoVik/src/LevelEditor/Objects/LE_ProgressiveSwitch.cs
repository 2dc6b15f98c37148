/*
 * Describes a level-editor switch with a LinkedDoorName, which XmlSerializer writes as a public
 * property when the map is saved. Initialize sets its map object type, adds the switch model
 * through RenderManager and creates a 1×1 red selection rectangle that is registered with the
 * ShapeManager and starts hidden.
 */
using System;
using System.Xml.Serialization;
using FlatRedBall.Math.Geometry;
using IxnoVik.GraphicEngine;
using DraleTor;
using DraleTor.Objects;
using Microsoft.Xna.Framework;

namespace IxnoVik.LevelEditor.Objects
{
    public class LE_ProgressiveSwitch : LE_GenericObject
    {
        private string _linked_door_name;
        public String LinkedDoorName
        {
            get { return _linked_door_name; }
            set { _linked_door_name = value; }
        }

        public override void Initialize()
        {
            // Set before anything else so that LE_Map.AddObject can derive the name from it.
            _object_type = LE_Map.MapObject.MapObject_ProgressiveSwitch;
            _drawable_batch = RenderManager.Instance.AddModel("Models/Meshes/Switch",
                                                                RenderManager.MaterialType.NormalMap,
                                                                Vector3.Zero,
                                                                Vector3.Zero,
                                                                new Vector3(0.5f));
            _selection_collision = Polygon.CreateRectangle(1.0f, 1.0f);
            FlatRedBall.Math.Geometry.ShapeManager.AddPolygon(_selection_collision);
            _selection_collision.Color = Color.Red;
            // Starts hidden; LE_Map.ShowCollision toggles it through SelectionCollision.
            _selection_collision.Visible = false;

            // Only a null name is replaced, so a name loaded from XML, or an empty one, survives
            // Initialize.
            if (_linked_door_name == null) { _linked_door_name = "Door1"; }
        }
    }
}
