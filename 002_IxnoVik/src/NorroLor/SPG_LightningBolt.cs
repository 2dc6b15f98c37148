/*
 * Builds a jagged line from Start to End out of a fixed number of SPG_Line segments and
 * re-randomizes it on demand. The constructor splits the straight path into equal steps and
 * creates one line per step, joined end to end, with each joint pushed sideways by a random amount
 * within plus or minus threshold. Update repeats the same walk over the existing lines, using
 * whatever Start and End currently hold. Visible, BlendState, TechniqueName and Color are only
 * stored here for the code that draws Lines.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FlatRedBall;

namespace NorroLor
{
    public class SPG_LightningBolt
    {
        private Vector2 _start;
        private Vector2 _end;
        private int _nb_segment;
        private float _threshold;
        private float _height;
        private float _thickness;
        private float _radius;
        /// <summary>
        /// Keeps the constructor's color even after Color is changed through its setter.
        /// </summary>
        public Color InitialColor;
        private Color _color;
        private List<SPG_Line> _lines;

        /// <summary>
        /// Step vector for one segment: the normalized direction times the total length divided by
        /// the segment count.
        /// </summary>
        private Vector2 _size;
        private bool _visible;
        private BlendState _blend_state;
        private String _technique_name;

        private bool _need_segment_update;

        /// <summary>
        /// Scratch points shared by the constructor and Update: P0 is the previous joint and P1 the
        /// next, so each segment starts where the last one ended.
        /// </summary>
        private Vector2 P0;
        private Vector2 P1;
        private Vector2 _direction;
        private float _rnd_value_X, _rnd_value_Y;
        private float _length;

        public Vector2 Start
        {
            get { return _start; }
            set { _start = value; }
        }
        public float StartX
        {
            get { return _start.X; }
            set { _start.X = value; }
        }
        public float StartY
        {
            get { return _start.Y; }
            set { _start.Y = value; }
        }
        public Vector2 End
        {
            get { return _end; }
            set { _end = value; }
        }
        public float EndX
        {
            get { return _end.X; }
            set { _end.X = value; }
        }
        public float EndY
        {
            get { return _end.Y; }
            set { _end.Y = value; }
        }
        /// <summary>
        /// Read-only because Update rewrites exactly NbSegment existing entries of Lines and never
        /// adds or removes any.
        /// </summary>
        public int NbSegment
        {
            get { return _nb_segment; }
        }
        public float Threshold
        {
            get { return _threshold; }
            set { _threshold = value; }
        }
        public float Height
        {
            get { return _height; }
            set { _height = value; }
        }
        public float Thickness
        {
            get { return _thickness; }
            set { _thickness = value; }
        }
        public float Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
        public List<SPG_Line> Lines
        {
            get { return _lines; }
        }
        public Vector2 Size
        {
            get { return _size; }
            set { _size = value; }
        }
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        public BlendState BlendState
        {
            get { return _blend_state; }
            set { _blend_state = value; }
        }
        public String TechniqueName
        {
            get { return _technique_name; }
            set { _technique_name = value; }
        }
        public bool NeedSegmentUpdate
        {
            get { return _need_segment_update; }
            set { _need_segment_update = value; }
        }

        public SPG_LightningBolt(Vector2 start, Vector2 end, Color color, int nb_segment, float threshold, float thickness, float height)
        {
            _visible = true;
            _need_segment_update = true;
            _technique_name = "Standard";
            _blend_state = BlendState.Opaque;
            _lines = new List<SPG_Line>();

            _threshold = threshold;
            _nb_segment = nb_segment;
            _color = color;
            InitialColor = color;
            _thickness = thickness;
            _height = height;
            
            _end = end;
            _start = start;
            _direction = _end - _start;
            _length = _direction.Length();
            _direction.Normalize();
            _size.X = _direction.X * (_length/_nb_segment);
            _size.Y = _direction.Y * (_length/_nb_segment);

            P1 = new Vector2(_start.X, _start.Y);
            // Add the total number of lines that compose the lightning bolt
            for (int i = 1; i < (_nb_segment + 1); i++)
            {
                _rnd_value_X = MathHelper.Lerp(-_threshold, _threshold, (float)FlatRedBallServices.Random.NextDouble());
                
                P0.X = P1.X;
                P0.Y = P1.Y;
                // The random offset is scaled by the other axis of the direction, which pushes the
                // joint across the bolt: for a horizontal bolt with direction (1, 0), the X offset
                // vanishes and only the Y term moves the joint.
                P1.X = _start.X + i * _size.X + _rnd_value_X * _direction.Y;
                P1.Y = _start.Y + i * _size.Y + _rnd_value_Y * _direction.X;

                _lines.Add(new SPG_Line(P0, P1));
            }
        }

        public void Update()
        {
            _direction = _end - _start;
            _length = _direction.Length();
            _direction.Normalize();
            _size.X = _direction.X * (_length / _nb_segment);
            _size.Y = _direction.Y * (_length / _nb_segment);

            P1.X = _start.X;
            P1.Y = _start.Y;

            // Update the total number of lines that compose the lightning bolt
            for (int i = 1; i < (_nb_segment + 1); i++)
            {
                // On the last segment both offsets are zero, so the final joint lands exactly on
                // End. For example, Start (0, 0), End (10, 0) and 5 segments give a step of (2,
                // 0), joints at X = 2, 4, 6 and 8 with a random Y within plus or minus threshold,
                // and the last joint at (10, 0).
                _rnd_value_X = (i == _nb_segment) ? 0.0f : MathHelper.Lerp(-_threshold, _threshold, (float)FlatRedBallServices.Random.NextDouble());
                _rnd_value_Y = (i == _nb_segment) ? 0.0f : MathHelper.Lerp(-_threshold, _threshold, (float)FlatRedBallServices.Random.NextDouble());

                P0.X = P1.X;
                P0.Y = P1.Y;
                
                P1.X = _start.X + i * _size.X + _rnd_value_X * _direction.Y;
                P1.Y = _start.Y + i * _size.Y + _rnd_value_Y * _direction.X;

                // Lines are changed in place at index i - 1 because joints are counted from 1; new
                // Start and End values show up only when Update runs.
                _lines[i-1].Begin = P0;
                _lines[i-1].End = P1;
            }
        }
    }
}
