/*
 * Turns emitter movement between frames into evenly timed particle spawns. Each UpdateEmitter call
 * spends the frame time plus the leftover from earlier frames in steps of one over the per-second
 * rate. Each spawned particle is placed along the line from the previous emitter position to the
 * current one. Spawning stops once the timer reaches a non-negative Lifetime, while a negative
 * Lifetime means the emitter never stops.
 */
using System;
using FlatRedBall;
using Microsoft.Xna.Framework;

namespace NorroLor
{
	public class SPG_ParticleEmitter
	{
		private Vector3 _previous_position;
		private float _time_between_particles;
		private float _time_left_over;
		private float _timer;
		private bool _stop_emitter;

		public Vector3 PreviousPosition
		{
			get { return _previous_position; }
			set { _previous_position = value; }
		}
		public float TimeBetweenParticle
		{
			get { return _time_between_particles; }
			set { _time_between_particles = value; }
		}
		public float TimeLeftOver
		{
			get { return _time_left_over; }
			set { _time_left_over = value; }
		}
		public float Timer
		{
			get { return _timer; }
			set { _timer = value; }
		}
		public bool StopEmitter
		{
			get { return _stop_emitter; }
			set { _stop_emitter = value; }
		}

		public SPG_ParticleEmitter()
		{
			_time_between_particles = 0.1f;
			_previous_position = Vector3.Zero;
			_time_left_over = 0.0f;
		}

		public void UpdateEmitter(SPG_ParticleSystem particle_system)
		{
			float time = TimeManager.SecondDifference;
			if (particle_system.Settings.Lifetime < 0.0f ||
				_timer < particle_system.Settings.Lifetime)
			{
				_time_between_particles = 1.0f / particle_system.Settings.EmitterNbParticlePerSec;

				// A negative frame time raises an exception instead of spawning.
				if (time >= 0.0f)
				{
					float time_to_spend = _time_left_over + time;
					float t = -_time_left_over;
					// Example: at 10 per second the step is 0.1. With a leftover of 0.05 and a
					// frame of 0.25, spawns fall at s=0.2 and s=0.6, and 0.1 carries over because
					// the comparison is strict.
					while (time_to_spend > _time_between_particles)
					{
						t += _time_between_particles;
						time_to_spend -= _time_between_particles;

						float s = t / time;

						Vector3 position = Vector3.Lerp(_previous_position, particle_system.Settings.EmitterPosition, s);

						particle_system.AddParticle(position);
					}
					_time_left_over = time_to_spend;
				}
				else
					throw new System.ArgumentNullException("elapsedTime is null");
				// The end point is saved so the next frame interpolates from here.
				_previous_position = particle_system.Settings.EmitterPosition;
			}
			// The timer keeps advancing after the lifetime ends.
			_timer += time;
		}
	}
}
