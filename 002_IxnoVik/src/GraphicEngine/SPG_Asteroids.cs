/*
 * Drives a ring of instanced asteroid models. LoadContent registers one instanced model with the
 * RenderManager, gives each instance a random spiral speed and spin speed, and places it at the
 * given position. Update then moves every loaded instance along a circle around that position
 * while spinning it on all three axes. The per-instance speeds in _spinning share their index with
 * the generator's instances, and _nb_instances counts how many were set up, so Update only has
 * something to move after LoadContent has run.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using NorroLor;

namespace IxnoVik.GraphicEngine
{
    internal class SPG_Asteroids
    {
        private const float MIN_SCALE = 0.075f;
        private const float MAX_SCALE = 0.075f;
        private const float MIN_SPIRAL_SPEED = 0.005f;
        private const float MAX_SPIRAL_SPEED = 0.015f;
        private const float MIN_SPIN_SPEED = 0.1f;
        private const float MAX_SPIN_SPEED = 0.25f;
        private const float DEFAULT_SPIRAL_SIZE = 30f;
        /// <summary>
        /// The clock starts here rather than at zero, so the first frame already shows the
        /// asteroids spread around their circles: with a spiral speed of 0.01 the starting angle is
        /// about 6 radians.
        /// </summary>
        private const float DEFAULT_TIME_VALUE = 600f;

        struct SpinningInstance
        {
            public float _spiral_speed;
            public float _spin_speed;
            public SpinningInstance(float size, float spiral_speed, float spin_speed)
            {
                _spiral_speed = spiral_speed;
                _spin_speed = spin_speed;
            }
        }

        SPG_InstancedModels _instance_generator;
        /// <summary>
        /// Holds 50 entries, the same count requested from AddInstancedModel, and is indexed by
        /// instance number, so it covers generators with up to 50 instances.
        /// </summary>
        SpinningInstance[] _spinning;
        float _time;
        float _spiral_size;
        Vector3 _initial_pos;
        int _nb_instances;
        public SPG_Asteroids()
        {
            _initial_pos = Vector3.Zero;
            _spinning = new SpinningInstance[50];
            _spiral_size = DEFAULT_SPIRAL_SIZE;
            _time = DEFAULT_TIME_VALUE;
            _instance_generator = null;
        }

        public void LoadContent(string name, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            _nb_instances = 0;
            _initial_pos = position;
            // A null result leaves _nb_instances at zero, and Update's loop then does nothing.
            _instance_generator = RenderManager.Instance.AddInstancedModel("Asteroids/" + name, RenderManager.MaterialType.NormalMap, ref position, ref rotation, ref scale, 50);

            if (_instance_generator != null)
            {
                for (int i = 0; i < _instance_generator.NbInstances; i++)
                {
                    SPG_Instance instance = _instance_generator.GetInstance(i);
                    instance.DisplayModel(true);

                    float rnd_scale = SPG_MathUtils.RandomNumberBetween(MIN_SCALE, MAX_SCALE);
                    _spinning[i]._spiral_speed = SPG_MathUtils.RandomNumberBetween(MIN_SPIRAL_SPEED, MAX_SPIRAL_SPEED);
                    _spinning[i]._spin_speed = SPG_MathUtils.RandomNumberBetween(MIN_SPIN_SPEED, MAX_SPIN_SPEED);

                    instance.ScaleX = scale.X + rnd_scale;
                    instance.ScaleY = scale.Y + rnd_scale;
                    instance.ScaleZ = scale.Z + rnd_scale;

                    // These positions hold only until the first Update, which recomputes X, Y and
                    // Z for every instance.
                    instance.PositionX = _initial_pos.X;
                    instance.PositionY = _initial_pos.Y;
                    instance.PositionZ = _initial_pos.Z + rnd_scale + SPG_MathUtils.RandomNumberBetween(-2, -2);

                    _nb_instances++;
                }
            }
        }

        public void Update()
        {
            // Elapsed seconds accumulate here, so each instance's rotation and orbit angle both
            // grow linearly with time at that instance's own rate.
            _time += FlatRedBall.TimeManager.SecondDifference;
            // Rotating instances
            for (int i = 0; i < _nb_instances; i++)
            {
                _instance_generator.GetInstance(i).RotationX = _time * _spinning[i]._spin_speed;
                _instance_generator.GetInstance(i).RotationY = _time * _spinning[i]._spin_speed;
                _instance_generator.GetInstance(i).RotationZ = _time * _spinning[i]._spin_speed;

                // Spiral generator management
                float angle = _time * _spinning[i]._spiral_speed;
                // Each later instance orbits half a unit further out: with the default size of 30,
                // instance 0 circles at radius 30 and instance 10 at radius 35.
                float radius = _spiral_size + 0.5f * i;
                _instance_generator.GetInstance(i).PositionX = _initial_pos.X + (float) Math.Cos(angle) * radius;
                _instance_generator.GetInstance(i).PositionY = _initial_pos.Y + (float) Math.Sin(angle) * radius;
                _instance_generator.GetInstance(i).PositionZ = _initial_pos.Z;
            }
        }

        public void Destroy()
        {

        }
    }
}
