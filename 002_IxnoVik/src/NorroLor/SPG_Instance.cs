/*
 * Holds the state of one placed copy of a model: position, rotation, scale, a world matrix, and a
 * Vector3 that packs three per-instance values. Update must run each frame. It rebuilds the world
 * matrix from the current fields and sets the status value from the flags. A hit started by
 * EnableHit outranks Emp and Slow until its timer runs out. DisplayModel hides the copy by
 * collapsing its scale to zero, so the next Update yields a zero-scale matrix.
 */
using FlatRedBall;
using Microsoft.Xna.Framework;
using System;

namespace NorroLor
{
    public class SPG_Instance
    {
        // ----- CONSTANTS -----
        protected const float HIT_DURATION = 0.25f;


        // ----- PRIVATE ATTRIBUTES -----
        Vector3 _initial_position;
        Vector3 _position;
        Vector3 _rotation;
        Vector3 _scale;
        public Vector3 ScaleSaved;

        Matrix _transform;

        /// <summary>
        /// X is self-illumination (1 or 0), Y is the status code (-1 none, 0.5 hit, 1.5 Emp, 2.5
        /// Slow), and Z is visibility (1 shown, -1 hidden).
        /// </summary>
        Vector3 _vertex_infos;

        int _index;

        public float HitTimer;
        public bool Hit;
        public bool Emp;
        public bool Slow;

        bool _display_model;

        // ----- PROTECTED ATTRIBUTES -----
        protected BoundingSphere _bounding_sphere;


        // ----- GETTERS AND SETTERS -----
        public Vector3 Position { get { return _position; } set { _position = value; } }
        public float PositionX { get { return _position.X; } set { _position.X = value; } }
        public float PositionY { get { return _position.Y; } set { _position.Y = value; } }
        public float PositionZ { get { return _position.Z; } set { _position.Z = value; } }


        public Vector3 Rotation { get { return _rotation; } set { _rotation = value; } }
        public float RotationX { get { return _rotation.X; } set { _rotation.X = value; } }
        public float RotationY { get { return _rotation.Y; } set { _rotation.Y = value; } }
        public float RotationZ { get { return _rotation.Z; } set { _rotation.Z = value; } }


        public Vector3 Scale { get { return _scale; } set { _scale = value; } }
        public float ScaleX { get { return _scale.X; } set { _scale.X = value; } }
        public float ScaleY { get { return _scale.Y; } set { _scale.Y = value; } }
        public float ScaleZ { get { return _scale.Z; } set { _scale.Z = value; } }


        public Matrix Transform { get { return _transform; } set { _transform = value; } }


        public Vector3 VertexInfos { get { return _vertex_infos; } set { _vertex_infos = value; } }


        public int Index { get { return _index; } set { _index = value; } }

       /// <summary>
       /// Only scale and translation are applied, and rotation is ignored. A unit sphere at the
       /// origin with scale (2,2,2) and position (5,0,0) gives centre (5,0,0) and radius 2. A
       /// hidden copy gives radius 0.
       /// </summary>
       public BoundingSphere BoundingSphere { get { BoundingSphere sphere = _bounding_sphere.Transform(Matrix.CreateScale(_scale) * Matrix.CreateTranslation(_position)); return sphere; } }


        // ----- CONSTRUCTOR -----
        public SPG_Instance(ref Vector3 position, ref Vector3 rotation, ref Vector3 scale, int index, BoundingSphere sphere) {
            _initial_position = position;
            _position = _initial_position;
            _rotation = rotation;
            _scale = scale;
            _index = index;

            // Stays at identity until the first Update call.
            _transform = Matrix.Identity;

            _vertex_infos = new Vector3(0f, -1f, 1f);

            _bounding_sphere = sphere;
            // Starting at the full duration means no hit is in progress.
            HitTimer = HIT_DURATION;
            Hit = false;
            Emp = false;
            Slow = false;

            _display_model = true;
        }


        // ----- PUBLIC METHODS -----
        public void DisplayModel(bool val) {
            if (_display_model == val) return;
            _display_model = val;
            if (val) {
                // This restores whatever was saved by the last hide. A call that does not change
                // the display state returns early, so the scale is left as it is.
                _scale = ScaleSaved;
                _vertex_infos.Z = 1f;
            }
            else {
                // Only reached when the model is currently shown, so the saved scale is never zero.
                ScaleSaved = _scale;
                _scale = Vector3.Zero;
                _vertex_infos.Z = -1f;
            }

        }

        public void EnableHit() {
            // Calling this during a hit restarts the full duration.
            Hit = true;
            HitTimer = 0f;
        }

        public void EnableSelfIllume(bool val)
        {
            _vertex_infos.X = (val) ? 1f : 0f;
        }

        public void Update() {
            // XNA uses row vectors, so this order scales first, then rotates about Y, X and Z, and
            // translates last.
            Matrix.CreateScale(ref _scale, out _transform);

            Matrix m = Matrix.CreateRotationY(_rotation.Y) * Matrix.CreateRotationX(_rotation.X) * Matrix.CreateRotationZ(_rotation.Z);
            Matrix.Multiply(ref _transform, ref m, out _transform);

            m = Matrix.CreateTranslation(_position);
            Matrix.Multiply(ref _transform, ref m, out _transform);

            if (Hit) {
                _vertex_infos.Y = 0.5f;
                // Y is set to 0.5 on the frame the hit ends as well. With a step of 0.1 s, the
                // timer reads 0, 0.1 and 0.2 on the first three calls and 0.3 on the fourth, which
                // clears Hit, so the hit lasts four calls.
                if (HitTimer > HIT_DURATION) {
                    Hit = false;
                }
                else {
                    HitTimer += TimeManager.SecondDifference;
                }
            }
            else if (Emp) {
                // Emp takes precedence over Slow when both are set.
                _vertex_infos.Y = 1.5f;
            }
            else if (Slow) {
                _vertex_infos.Y = 2.5f;
            }
            else {
                _vertex_infos.Y = -1f;
            }
        }
    }
}
