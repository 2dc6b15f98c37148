/*
 * Runs a GPU particle system whose particles sit in a ring of quads. Each particle takes four
 * vertices that share one direction, position, speed, random colour and birth time. Four indices
 * split the ring. Particles from _first_active up to _first_new are already uploaded, and those up
 * to _first_free are written but still pending upload. Particles from _first_retired up to
 * _first_active have expired but are held for a few more draws. Use Initialize and Allocate first,
 * then InitializeParameters once ParticleEffect is set, and after that call AddParticle, Update
 * and Draw every frame.
 */
using System;
using FlatRedBall;
using EasyPak;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using SharedData;

namespace NorroLor
{
	public class SPG_ParticleSystem
	{
		/// <summary>
		/// Each particle is drawn from four vertices and six indices, which make two triangles.
		/// </summary>
		private const int NB_VERTEX = 4;
		private SPG_ParticleSettings _settings;
		private Effect _particle_effect;
		private SPG_ParticleVertex[] _particles;
		private DynamicVertexBuffer _vertex_buffer;
		private IndexBuffer _index_buffer;
		private int _first_active_particle;
		private int _first_new_particle;
		private int _first_free_particle;
		private int _first_retired_particle;
		private float _current_time;
		private int _draw_counter;
		private Vector3 _particle_direction;
		/// <summary>
		/// These corner values are written once per quad in Allocate, and AddParticle never changes
		/// them.
		/// </summary>
		private static Short2 CORNER1 = new Short2(-1, -1);
		private static Short2 CORNER2 = new Short2(1, -1);
		private static Short2 CORNER3 = new Short2(1, 1);
		private static Short2 CORNER4 = new Short2(-1, 1);
		private EffectParameter _viewproj_parameter;
		private EffectParameter _current_time_parameter;
		private EffectParameter _global_position_parameter;
		private bool _add_global_position = false;
		private Vector3 _global_position = Vector3.Zero;
		public bool Stop;
		public bool AllowDestroy;
		public bool ForceDirection;

		public SPG_ParticleSettings Settings
		{
			get { return _settings; }
			set { _settings = value; }
		}
		public Effect ParticleEffect
		{
			get { return _particle_effect; }
			set { _particle_effect = value; }
		}
		public Vector3 ParticleDirection
		{
			get { return _particle_direction; }
			set { _particle_direction = value; }
		}
		public bool AddGlobalPosition
		{
			get { return _add_global_position; }
			set { _add_global_position = value; }
		}
		public Vector3 GlobalPosition
		{
			get { return _global_position; }
			set { _global_position = value; }
		}

		public SPG_ParticleSystem()
		{
			_settings = new SPG_ParticleSettings();
		}

		public void Initialize()
		{
			Stop = false;
			AllowDestroy = false;

			_add_global_position = false;
			ForceDirection = false;
			_current_time = 0.0f;
		}

		/// <summary>
		/// The vertex array and buffer are sized from MaxParticles at this call, so 100 particles
		/// gives 400 vertices. The index buffer comes from the settings and must cover six indices
		/// per particle.
		/// </summary>
		public void Allocate()
		{
			_index_buffer = _settings.IndexBuffer;
			_particles = new SPG_ParticleVertex[_settings.MaxParticles * NB_VERTEX];
			for (int i = 0; i < _settings.MaxParticles; i++)
			{
				_particles[i * NB_VERTEX].Corner = CORNER1;
				_particles[i * NB_VERTEX + 1].Corner = CORNER2;
				_particles[i * NB_VERTEX + 2].Corner = CORNER3;
				_particles[i * NB_VERTEX + 3].Corner = CORNER4;
			}
			_vertex_buffer = new DynamicVertexBuffer(FlatRedBallServices.GraphicsDevice, SPG_ParticleVertex.VertexDeclaration,
				_settings.MaxParticles * NB_VERTEX, BufferUsage.WriteOnly);
		}

		/// <summary>
		/// Setting all four ring indices to zero empties the system without allocating anything
		/// new.
		/// </summary>
		public void ReInitialize()
		{
			_first_active_particle = 0;
			_first_new_particle = 0;
			_first_free_particle = 0;
			_first_retired_particle = 0;
			_draw_counter = 0;
			_current_time = 0.0f;
			AllowDestroy = false;
		}

		public void Dispose()
		{
			_vertex_buffer.Dispose();
		}

		/// <summary>
		/// The emitter direction is randomised first, then effect parameters are looked up by name.
		/// ViewportScale and ProjectionScale are set only when the effect declares them; an aspect
		/// ratio of 16/9 gives a ViewportScale of (0.28125, -0.5).
		/// </summary>
		public void InitializeParameters()
		{
			_settings.EmitterDirectionX = MathHelper.Lerp(_settings.MinEmitterHorizontalDirection,
				_settings.MaxEmitterHorizontalDirection, (float)FlatRedBallServices.Random.NextDouble());
			_settings.EmitterDirectionY = MathHelper.Lerp(_settings.MinEmitterDepthDirection,
				_settings.MaxEmitterDepthDirection, (float)FlatRedBallServices.Random.NextDouble());
			_settings.EmitterDirectionZ = MathHelper.Lerp(_settings.MinEmitterVerticalDirection,
				_settings.MaxEmitterVerticalDirection, (float)FlatRedBallServices.Random.NextDouble());

			_viewproj_parameter = _particle_effect.Parameters["ViewProjection"];
			_current_time_parameter = _particle_effect.Parameters["CurrentTime"];
			_global_position_parameter = _particle_effect.Parameters["GlobalPosition"];
			if (_particle_effect.Parameters["ViewportScale"] != null)
			{
				_particle_effect.Parameters["ViewportScale"].SetValue(new Vector2(0.5f / FlatRedBallServices.GraphicsDevice.Viewport.AspectRatio, -0.5f));
			}
			if (_particle_effect.Parameters["ProjectionScale"] != null)
			{
				_particle_effect.Parameters["ProjectionScale"].SetValue(FlatRedBall.Graphics.Renderer.Camera.Projection.M22);
			}
		}

		/// <summary>
		/// This redraws only the random emitter direction and leaves the effect parameters alone.
		/// </summary>
		public void InitializeEmitter()
		{
			_settings.EmitterDirectionX = MathHelper.Lerp(_settings.MinEmitterHorizontalDirection,
				_settings.MaxEmitterHorizontalDirection, (float)FlatRedBallServices.Random.NextDouble());
			_settings.EmitterDirectionY = MathHelper.Lerp(_settings.MinEmitterDepthDirection,
				_settings.MaxEmitterDepthDirection, (float)FlatRedBallServices.Random.NextDouble());
			_settings.EmitterDirectionZ = MathHelper.Lerp(_settings.MinEmitterVerticalDirection,
				_settings.MaxEmitterVerticalDirection, (float)FlatRedBallServices.Random.NextDouble());
		}

		public void Update()
		{
			_current_time += FlatRedBall.TimeManager.SecondDifference;
			// Retiring runs before freeing, so slots retired this frame are not freed in the same
			// call.
			RetireActiveParticles();
			FreeRetiredParticles();
			// When the ring is empty, time is rewound to zero, since no live particle holds an
			// older birth time. A stopped system then reports AllowDestroy.
			if (_first_active_particle == _first_free_particle)
			{
				_current_time = 0.0f;
				if (Stop && AllowDestroy == false)
					AllowDestroy = true;
			}
			// When nothing is waiting to be freed, the draw counter restarts, which keeps the
			// retirement stamps small.
			if (_first_retired_particle == _first_active_particle)
			{
				_draw_counter = 0;
			}
		}

		private void RetireActiveParticles()
		{
			// Particles enter the ring in birth order, so the first one younger than Duration ends
			// the scan.
			while (_first_active_particle != _first_new_particle)
			{
				float particle_age = _current_time - _particles[_first_active_particle * NB_VERTEX].Time;
				if (particle_age < _settings.Duration)
					break;
				// The first vertex's Time field is reused to hold the draw count at retirement,
				// and FreeRetiredParticles reads it back.
				_particles[_first_active_particle * NB_VERTEX].Time = _draw_counter;
				_first_active_particle++;
				if (_first_active_particle >= _settings.MaxParticles)
					_first_active_particle = 0;
			}
		}

		private void FreeRetiredParticles()
		{
			while (_first_retired_particle != _first_active_particle)
			{
				int age = _draw_counter - (int)_particles[_first_retired_particle * NB_VERTEX].Time;
				// A retired slot stays out of reuse until three Draw calls have passed since it
				// retired, because uploads use NoOverwrite and earlier draws may still reference
				// it.
				if (age < 3)
					break;
				_first_retired_particle++;
				if (_first_retired_particle >= _settings.MaxParticles)
					_first_retired_particle = 0;
			}
		}

		public void Draw()
		{
			// If the device lost the buffer contents, the whole array is uploaded again.
			if (_vertex_buffer.IsContentLost)
				_vertex_buffer.SetData(_particles);
			if (_first_new_particle != _first_free_particle)
			{
				AddNewParticlesToVertexBuffer();
			}
			if (_first_active_particle != _first_free_particle)
			{
				FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
				// BlendState values 0 to 3 each select a state, and any other value keeps the
				// device's current blend state.
				if (_settings.BlendState == 0)
					FlatRedBallServices.GraphicsDevice.BlendState = BlendState.NonPremultiplied;
				else if (_settings.BlendState == 1)
					FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Additive;
				else if (_settings.BlendState == 2)
					FlatRedBallServices.GraphicsDevice.BlendState = BlendState.AlphaBlend;
				else if (_settings.BlendState == 3)
					FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;

				FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
				FlatRedBallServices.GraphicsDevice.SamplerStates[0] = IxnoVik.GraphicEngine.RenderManager.Instance.SamplerLinearClampPoint;

				// GlobalPosition is sent only when AddGlobalPosition is set; otherwise the effect
				// keeps whatever value it had before.
				if (_add_global_position)
					_global_position_parameter.SetValue(_global_position);
				_current_time_parameter.SetValue(_current_time);
				_viewproj_parameter.SetValue(FlatRedBall.Graphics.Renderer.Camera.ViewProjection);
				FlatRedBallServices.GraphicsDevice.SetVertexBuffer(_vertex_buffer);
				FlatRedBallServices.GraphicsDevice.Indices = _index_buffer;
				_particle_effect.CurrentTechnique.Passes[0].Apply();
				// When the live range does not wrap, one call draws it. For example, active 2 and
				// free 7 draws five particles from vertex 8 and index 12 as ten triangles.
				if (_first_active_particle < _first_free_particle)
				{
					FlatRedBallServices.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, _first_active_particle * NB_VERTEX,
						(_first_free_particle - _first_active_particle) * NB_VERTEX,
						_first_active_particle * 6, (_first_free_particle - _first_active_particle) * 2);
				}
				else
				{
					// When the live range wraps, it is drawn in two calls. For example, with
					// MaxParticles 100, active 90 and free 10, the first call draws particles 90
					// to 99 from vertex 360 and index 540, and the second draws particles 0 to 9.
					FlatRedBallServices.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, _first_active_particle * NB_VERTEX,
						(_settings.MaxParticles - _first_active_particle) * NB_VERTEX, _first_active_particle * 6,
						(_settings.MaxParticles - _first_active_particle) * 2);
					if (_first_free_particle > 0)
					{
						FlatRedBallServices.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0,
							0, _first_free_particle * NB_VERTEX, 0, _first_free_particle * 2);
					}
				}
				// Depth and blend states are restored afterwards, while the rasterizer and sampler
				// states are left as set.
				FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
				FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
			}
			// The counter advances on every Draw, even one that draws nothing, so retired
			// particles keep aging toward being freed.
			_draw_counter++;
		}

		private void AddNewParticlesToVertexBuffer()
		{
			// The value 40 serves as the byte size of one vertex when computing buffer offsets.
			int stride = 40;
			if (_first_new_particle < _first_free_particle)
			{
				// Example: new 5 and free 8 uploads 12 vertices from array index 20 to byte offset
				// 800.
				_vertex_buffer.SetData(_first_new_particle * stride * NB_VERTEX, _particles,
					_first_new_particle * NB_VERTEX,
					(_first_free_particle - _first_new_particle) * NB_VERTEX, stride, SetDataOptions.NoOverwrite);
			}
			else
			{
				_vertex_buffer.SetData(_first_new_particle * stride * NB_VERTEX, _particles,
					_first_new_particle * NB_VERTEX,
					(_settings.MaxParticles - _first_new_particle) * NB_VERTEX, stride,
					SetDataOptions.NoOverwrite);
				if (_first_free_particle > 0)
				{
					_vertex_buffer.SetData(0, _particles, 0,
						_first_free_particle * NB_VERTEX, stride,
						SetDataOptions.NoOverwrite);
				}
			}
			// After the upload, every written particle counts as active.
			_first_new_particle = _first_free_particle;
		}

		/// <summary>
		/// Moves the spawn point by a random point in the configured shape, and any other emitter
		/// type leaves it unchanged.
		/// </summary>
		public void SetPredefineType(ref Vector3 position)
		{
			switch (_settings.EmitterType)
			{
			case SPG_BaseParticleSettings.ParticleEmitterType.Sphere:
				position += SPG_MathUtils.Instance.RandomPointOnSphere(_settings.Radius);
				break;

			case SPG_BaseParticleSettings.ParticleEmitterType.Diskus:
				position += SPG_MathUtils.Instance.RandomPointOnCircle(_settings.Radius, _settings.DiskusAxis);
				break;
			case SPG_BaseParticleSettings.ParticleEmitterType.Cube:
				position += SPG_MathUtils.Instance.RandomVec3(_settings.MinCubePosition, _settings.MaxCubePosition);
				break;
			case SPG_BaseParticleSettings.ParticleEmitterType.Triangle:
				position += SPG_MathUtils.RandomPointOnTriangle(_settings.TrianglePoint1, _settings.TrianglePoint2, _settings.TrianglePoint3);
				break;
			}
		}

		public void AddParticle(Vector3 position)
		{
			SetPredefineType(ref position);
			float speed;
			int next_free_particle = _first_free_particle + 1;
			if (next_free_particle >= _settings.MaxParticles)
				next_free_particle = 0;
			// One slot always stays empty between free and retired, so when the ring is full the
			// new particle is dropped silently. With MaxParticles 100, at most 99 slots are in
			// use.
			if (next_free_particle == _first_retired_particle)
				return;
			speed = MathHelper.Lerp(_settings.MinVelocity, _settings.MaxVelocity, (float)FlatRedBallServices.Random.NextDouble());
			// ForceToCenter aims the particle from its spawn point back to InitialPosition.
			// ForceDirection keeps the direction set through ParticleDirection. Otherwise each
			// axis is picked at random within its min and max range.
			if (_settings.ForceToCenter)
				_particle_direction = _settings.InitialPosition - position;
			else if (!ForceDirection)
			{
				_particle_direction.X = MathHelper.Lerp(_settings.MinHorizontalDirection,
					_settings.MaxHorizontalDirection, (float)FlatRedBallServices.Random.NextDouble());
				_particle_direction.Y = MathHelper.Lerp(_settings.MinDepthDirection,
					_settings.MaxDepthDirection, (float)FlatRedBallServices.Random.NextDouble());
				_particle_direction.Z = MathHelper.Lerp(_settings.MinVerticalDirection,
					_settings.MaxVerticalDirection, (float)FlatRedBallServices.Random.NextDouble());
			}
			// With UseEmitter set, the emitter direction is added on top and the speed is scaled
			// by its sensitivity.
			if (_settings.UseEmitter)
			{
				_particle_direction += Settings.EmitterDirection;
				speed *= _settings.EmitterVelocitySensitivity;
			}
			// Random.Next(255) gives 0 to 254 per channel, and alpha is always 0.
			Color ran = new Color((byte)FlatRedBallServices.Random.Next(255),
				(byte)FlatRedBallServices.Random.Next(255), (byte)FlatRedBallServices.Random.Next(255), (byte)0);
			// All four vertices get identical particle data and differ only in the Corner written
			// by Allocate.
			for (int i = 0; i < NB_VERTEX; i++)
			{
				_particles[_first_free_particle * NB_VERTEX + i].Direction = _particle_direction;
				_particles[_first_free_particle * NB_VERTEX + i].Position = position;
				_particles[_first_free_particle * NB_VERTEX + i].Velocity = speed;
				_particles[_first_free_particle * NB_VERTEX + i].Random = ran;
				// The birth time is compared against Duration in RetireActiveParticles.
				_particles[_first_free_particle * NB_VERTEX + i].Time = _current_time;
			}
			// The particle is now pending and reaches the vertex buffer at the next Draw.
			_first_free_particle = next_free_particle;
		}
	}
}
