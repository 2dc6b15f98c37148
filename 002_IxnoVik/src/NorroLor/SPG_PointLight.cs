/*
 * Holds the data for one point light: a position that can be set directly or as an offset from
 * where the light was created, a color and an attenuation value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorroLor
{
    public class SPG_PointLight
    {

	// Public properties (light attributes)
        public Vector3  InitialPosition { get { return _initial_position; } }
        
        public Vector3 Position {
            get { return _position; }
            set { _position = value; }
        }

        public Color Color {
            get { return _color; }
            set { _color = value; }
        }

        public float Attenuation {
            get { return _attenuation; }
            set { _attenuation = value; }
        }

	// Public properties (position coordinate vector components alone)
        public float X {
            get { return _position.X; }
            set { _position.X = value; }
        }

        public float Y {
            get { return _position.Y; }
            set { _position.Y = value; }
        }

        public float Z {
            get { return _position.Z; }
            set { _position.Z = value; }
        }

        public SPG_PointLight(Vector3 position, Color color, float attenuation) {
            _position = position;
            _initial_position = position;
            _color = color;
            _attenuation = attenuation;
        }

        /// <summary>
        /// Not cumulative: the result is always the initial position plus pos, so initial (1,0,0)
        /// with pos (0,2,0) gives (1,2,0) however often it is called, and any value set through
        /// Position or X, Y, Z is discarded.
        /// </summary>
        public void AddPosition(Vector3 pos) {
            _position = _initial_position + pos;
        }

        public void Update() {
        }

        public void Unload() {
        }
        		// Private fields (position_light)
        private Vector3  _position;
        /// <summary>
        /// Set only in the constructor; it is the fixed base that AddPosition offsets from.
        /// </summary>
        private Vector3  _initial_position;

        // Private fields (color_light)
        private Color _color;

        // Private fields (attenuation_light)
        private float _attenuation;
    }
}
