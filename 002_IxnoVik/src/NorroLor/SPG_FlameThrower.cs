/*
 * Drives a flame particle effect from a position and an aim direction, switching it between paused
 * and playing. The effect is created once in the constructor through RenderManager. Each Update
 * applies a two-state rule, then pushes the direction and position to the effect. OverHeat is set
 * from outside and cleared by Restore.
 */
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using IxnoVik.GraphicEngine;

namespace NorroLor
{
    internal class SPG_FlameThrower
    {
        public enum FlameThrowerState
        {
            Stop,
            Running
        };




        private SPG_ParticleHandler _particle_effect;

        /// <summary>
        /// Starts as Stop, the enum's default, so the first Update with a long enough direction and
        /// no overheat calls Play.
        /// </summary>
        private FlameThrowerState _current_state;

        public bool OverHeat;

        /// <summary>
        /// Compared with the squared length of the direction, so the 0.1 default stops the flame
        /// below a length of about 0.316; (0.3, 0, 0) gives 0.09 and pauses it.
        /// </summary>
        public float DirectionMagnitudeThreshold;


        public void Restore()
        {
            OverHeat = false;
        }

        public SPG_FlameThrower(string particle_name)
        {
            _particle_effect = RenderManager.Instance.AddParticlesSystem(particle_name, Vector3.Zero);
            OverHeat = false;
            DirectionMagnitudeThreshold = 0.1f;
        }

        public void Update(Vector3 position, Vector3 direction)
        {
            if (_particle_effect != null)
            {
                if(_current_state == FlameThrowerState.Running)
                {
                    // Setting OverHeat pauses a running flame on the next Update, and it cannot
                    // restart until Restore clears it.
                    if(direction.LengthSquared() < DirectionMagnitudeThreshold || OverHeat == true)
                    {
                       _particle_effect.Pause();
                       _current_state = FlameThrowerState.Stop;
                    }
                }
                else if(_current_state == FlameThrowerState.Stop)
                {
                    if(direction.LengthSquared() >= DirectionMagnitudeThreshold && OverHeat == false)
                    {
                        _current_state = FlameThrowerState.Running;
                        _particle_effect.Play();
                    }

                }
                // Runs on every Update in either state, so the paused effect keeps following its
                // owner and resumes in place.
                _particle_effect.ForceDirection(direction);
                _particle_effect.AddGlobalPosition(position);
            }
        }



    }
}
