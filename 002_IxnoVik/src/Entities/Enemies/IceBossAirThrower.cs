/*
 * Drives one air-cannon emitter of the ice boss on a timed loop gated by CanActive.
 * CustomInitialize must run first: it resets the timers and creates the particle effect at the
 * origin. Each CustomActivity call advances the loop by the frame time: about 3.75 s idle, a 0.25
 * s warm-up that starts the effect and sound, then 5 s with IsActive true. Desactive stops and
 * rearms it; CustomDestroy releases the effect.
 */
using System;
using FlatRedBall.Math.Geometry;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.Enemies
{
	public class IceBossAirThrower
	{
		public Vector3 Position;
		public float RotationZ;

		public bool CanActive;
		public bool IsActive;

		private float _timer;
		private float _active_timer;
		private bool _activate_effect;

		private SPG_ParticleHandler _particle_effect;

		public Vector3 Direction;

		private const float	POWER				= 3.0f;
		private const float	ACTIVATION_DURATION = 4.0f;
		private const float	ACTIV_DURATION		= 5.0f;

		public IceBossAirThrower () {}

		public void CustomInitialize()
		{
			IsActive			= false;
			_activate_effect	= false;
			_particle_effect	= null;

			Position			= Vector3.Zero;
			RotationZ			= 0;

			CanActive			= false;

			// Starting at ACTIVATION_DURATION sends the first frame with CanActive set straight to
			// the active phase.
			_timer				= ACTIVATION_DURATION;
			_active_timer		= 0;

			Direction = new Vector3((float)Math.Cos(RotationZ), (float)Math.Sin(RotationZ), 0.0f);

			_particle_effect = RenderManager.Instance.AddParticlesSystem("IceAirThrower", Position);
		}

		public void CustomActivity(Player playerRef)
		{
			if(CanActive)
			{
				// True from 3.75 s on, the whole active phase included, so the effect keeps
				// following Position and RotationZ while blowing.
				if(_timer >= ACTIVATION_DURATION - 0.25f)
				{
					if(!_activate_effect)
					{
						_activate_effect = true;
						if(_particle_effect != null) {
							if(	_particle_effect.IsAvailable || _particle_effect.IsSystemPaused(0) ) {
								_particle_effect.Play();
								// The 3D sound places the emitter with the game's Y as audio Z.
								SP_Game.AudioManager.EmitterPosition = new Vector3(Position.X, 0.0f, Position.Y);
								SP_Game.AudioManager.Play3DSound("Boss_05_Ship_AirCanon");
							}
						}
					}

					Direction = new Vector3((float)Math.Cos(RotationZ), (float)Math.Sin(RotationZ), 0.0f);
					if(_particle_effect != null) {
						_particle_effect.ForceDirection(Direction);
						_particle_effect.SetPosition(Position);
						_particle_effect.AddGlobalPosition(Position);
					}
				}

				if(_timer >= ACTIVATION_DURATION)
				{
					if(!IsActive)
					{
						_active_timer = 0;
						IsActive = true;
					}
					// After 5 s of activity _timer drops to 0, so the next warm-up starts 3.75 s
					// later.
					if(_active_timer >= ACTIV_DURATION)
					{
						_timer		= 0;
						IsActive	= false;
						_activate_effect = false;
						
						if(_particle_effect != null) {
							_particle_effect.Pause();
						}
					}
					else
					{
						_active_timer += FlatRedBall.TimeManager.SecondDifference;
					}
				}
				else
					_timer += FlatRedBall.TimeManager.SecondDifference;
			}
		}

		public void CustomDestroy()
		{
			if(_particle_effect != null) {
				RenderManager.Instance.RemoveParticle(_particle_effect);
				_particle_effect = null;
			}
		}

		public void Desactive()
		{
			CanActive			= false;
			// Setting 4, the value of ACTIVATION_DURATION, makes the emitter fire at once when
			// CanActive is set again.
			_timer				= 4;
			_active_timer		= 0;
			IsActive			= false;
			_activate_effect	= false;
			if(_particle_effect != null) {
				_particle_effect.Pause();
			}
		}
	}
}
