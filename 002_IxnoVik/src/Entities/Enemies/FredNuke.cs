/*
 * Drives a volley of missiles. FredNuke owns a fixed pool of FredBomb objects and a translucent
 * target plane, and creates all of them once in Initialize. ActivateNuke gives each bomb a random
 * high point and a random speed. UpdateNuke, called every frame, moves each unexploded bomb up to
 * that point and then down onto a spot picked around the target, where it spawns an explosion.
 * Once every bomb has exploded, the plane is hidden and Available turns true again. Initialize
 * must run before the other calls.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;

using EasyPak;
using Microsoft.Xna.Framework.Content;

using IxnoVik.GraphicEngine;
using IxnoVik.Factories;
using IxnoVik.Screens;

using NorroLor;

namespace IxnoVik.Entities.Enemies
{
	/// <summary>
	/// One missile with two phases, a rise from StartPosition to DestinationUp and then a fall to
	/// DestinationDown.
	/// </summary>
	public class FredBomb
	{
		#region		--- FIELDS -----------------------------------------------------------
		public Vector3	DestinationUp;
		public Vector3	DestinationDown;
		public Vector3	StartPosition;
		public Vector3	TargetPosition;

		/// <summary>
		/// Interpolation progress of the current phase, from 0 to 1; it is reset to 0 when each
		/// phase starts.
		/// </summary>
		public float	Amount;
		public float	Speed;

		public bool		Explode;

		private SPG_ModelDrawableBatch _batch;

		/// <summary>
		/// Once set, LerpPositionUp stops advancing and just returns true, so the same Amount can
		/// drive the fall.
		/// </summary>
		private bool	_rising_done;
		#endregion	-------------------------------------------------------------------------------------------

		public FredBomb()
		{
			DestinationUp = Vector3.Zero;
			DestinationDown = Vector3.Zero;
			StartPosition = Vector3.Zero;
			TargetPosition = Vector3.Zero;
			_batch = null;

			Amount = 0.0f;
			Speed = 0.0f;

			Explode = false;
			_rising_done = false;
		}

		/// <summary>
		/// The model stays hidden until PrepareLerp makes it visible.
		/// </summary>
		public void Initialize( )
		{
			_batch = RenderManager.Instance.AddModel( "Enemies/FredWeapons/Missile", 
						                              RenderManager.MaterialType.Default,
													  new Vector3( 0.0f, 0.0f, 0.0f ), 
													  new Vector3( 0.0f, 0.0f, 0.0f ), 
													  new Vector3( 0.75f ),
													  GameplayScreen.EnemiesContent );

			_batch.Visible = false;
		}

		/// <summary>
		/// Resets the phase state so the same bomb can be launched again.
		/// </summary>
		public void PrepareLerp(Vector3 position)
		{
			Amount = 0.0f;

			if( _batch != null )
			{
				_batch.Visible = true;
				_batch.RotationX = 0.0f;
			}

			StartPosition = position;
			Explode	= false;
			_rising_done = false;
		}

		public bool LerpPositionUp()
		{
			if( _rising_done == false )
			{
				// The rise takes about 1/Speed seconds; for example, a Speed of 0.75 gives about
				// 1.33 s.
				Amount += Speed * TimeManager.SecondDifference;
			
				if( _batch != null )
				{
					_batch.Position = SPG_MathUtils.Vec3Lerp( StartPosition, DestinationUp, Amount );
				}
			
				// At the top, the model is rotated by -π about X so it points down, and the
				// landing spot is chosen.
				if( Amount >= 1.0f )
				{
					Amount = 0.0f;
					if( _batch != null )
					{
						_batch.RotationX = -MathHelper.Pi;
					}
					_rising_done = true;

					Vector3 dest_vector = SPG_MathUtils.Instance.RandomPointOnCircle( 4.0f, Vector3.UnitY );
					DestinationDown = TargetPosition + dest_vector;
					// The landing height is forced to 0.5 whatever the target's Z is.
					DestinationDown.Z = 0.5f;

					// Moving DestinationUp over the landing spot while keeping its Z makes the
					// fall drop straight down.
					DestinationUp.X = DestinationDown.X;
					DestinationUp.Y = DestinationDown.Y;
				
					if( _batch != null )
					{
						_batch.Position = DestinationUp;
					}
				}

				// Returns true on the frame the rise ends, so UpdateNuke starts the fall in that
				// same frame.
				return _rising_done;
			}

			return( true );
		}

		public bool LerpPositionDown()
		{
			// The fall runs 1.5 times faster than the rise; a Speed of 1.0 lands in about 0.67 s.
			Amount += Speed * 1.50f * TimeManager.SecondDifference;
		
			if( _batch != null )
			{
				_batch.Position = SPG_MathUtils.Vec3Lerp( DestinationUp, DestinationDown, Amount );
			}
		
			if( Amount >= 1.0f )
			{
				// Explode stops UpdateNuke from calling this method again, so the explosion fires
				// once per launch.
				Explode = true;
				LaunchExplosion();
			}

			return( Explode );
		}

		private void LaunchExplosion()
		{
			// Maps the bomb's X and Y onto the audio X and Z, with a height of 0.
			SP_Game.AudioManager.EmitterPosition = new Vector3( _batch.Position.X, 0.0f, _batch.Position.Y );
			SP_Game.AudioManager.Play3DSound( "Explosion" );		
	
			ExplosionZoneEnemy explosion = ExplosionZoneEnemyFactory.CreateNew();
			explosion.Position = new Vector3( _batch.Position.X, _batch.Position.Y, 1.0f );
			explosion.Activate();
			explosion.Activity();

			// hide missile
			if( _batch != null )
			{
				_batch.Visible = false;
			}
		}
	}

	public class FredNuke
	{	
		#region		--- FIELDS -----------------------------------------------------------
		/// <summary>
		/// Size of the bomb pool; UpdateNuke compares its count of exploded bombs against this.
		/// </summary>
		private const int MAX_BOMBES = 10;
		private const float NUKE_ZONE_DURATION = 3.0f;
		private const float MIN_SPEED = 0.75f;
		private const float MAX_SPEED = 1.25f;
		private const float DEFAULT_NUKE_PLANE_ALPHA = 0.5f;
		
		public bool Available;

		private List<FredBomb> _bomb_list;  
		private SPG_ModelDrawableBatch _nuke_zone;
		/// <summary>
		/// Seconds since activation, used to fade the plane.
		/// </summary>
		private float _nuke_zone_timer;
		#endregion	-------------------------------------------------------------------------------------------
		
		public FredNuke()
		{
			Available = false;
			_bomb_list = null;
			_nuke_zone = null;
			_nuke_zone_timer = 0.0f;
		}
		
		public void Initialize( )
		{
			// create bomb list
			_bomb_list = new List<FredBomb>( MAX_BOMBES );
			for( int i = 0; i < MAX_BOMBES; ++i )
			{
				_bomb_list.Add( new FredBomb() );
				_bomb_list[i].Initialize();
			}

			// create nuke zone
			_nuke_zone = RenderManager.Instance.AddModel( "Enemies/FredWeapons/NukePlane", 
				                                          RenderManager.MaterialType.Default,
														  new Vector3( 0.0f, 0.0f, 0.0f ), 
														  new Vector3( 0.0f, 0.0f, 0.0f ), 
														  new Vector3( 0.7f ),
														  GameplayScreen.EnemiesContent );
			_nuke_zone.Visible = false;
			_nuke_zone.SetAlpha( DEFAULT_NUKE_PLANE_ALPHA, BlendState.Additive, RenderManager.ModelAlphaSortValue.AutoTurret_Zone );
			_nuke_zone_timer = 0.0f;
			
			// not available
			Available = false;
		}

		public void ActivateNuke( Vector3 position, Vector3 target, float threshold )
		{
			for( int i = 0; i < MAX_BOMBES; ++i )
			{
				// Each high point is uniformly random within ±4 of the launch position on X and Y,
				// at height 40.
				_bomb_list[i].DestinationUp.X = MathHelper.Lerp( position.X - 4.0f, position.X + 4.0f, (float)FlatRedBallServices.Random.NextDouble() );
				_bomb_list[i].DestinationUp.Y = MathHelper.Lerp( position.Y - 4.0f, position.Y + 4.0f, (float)FlatRedBallServices.Random.NextDouble() );
				_bomb_list[i].DestinationUp.Z = 40.0f;

				// Random speeds between 0.75 and 1.25 make the bombs land at different times.
				_bomb_list[i].Speed = MathHelper.Lerp( MIN_SPEED, MAX_SPEED, (float)FlatRedBallServices.Random.NextDouble() );

				_bomb_list[i].PrepareLerp( position );
				_bomb_list[i].TargetPosition = target;
			}

			_nuke_zone.Visible = true;
			_nuke_zone.Position = target;
			// The plane's height comes from threshold, not from the target.
			_nuke_zone.Position.Z = threshold;
			
			_nuke_zone_timer = 0.0f;
			
			Available = false;
		}

		public void UpdateNuke()
		{
			int numExplode = 0;

			for( int i = 0; i < MAX_BOMBES; ++i )
			{
				if( _bomb_list[i].Explode == false )
				{
					if( _bomb_list[i].LerpPositionUp() == true )
					{
						_bomb_list[i].LerpPositionDown();
					}
				}
				else
				{
					numExplode++;
				}
			}
	
			_nuke_zone_timer += TimeManager.SecondDifference;
			// Alpha fades from 0.5 toward 0.01 over 3 s; at 1.5 s it is 0.255.
			_nuke_zone.CurrentSPGModel.SetAlpha( MathHelper.Lerp( DEFAULT_NUKE_PLANE_ALPHA, 0.01f, (_nuke_zone_timer / NUKE_ZONE_DURATION ) ) );

			// The count uses each bomb's state from before this frame, so a bomb that explodes now
			// is counted on the next update.
			if( numExplode == MAX_BOMBES )
			{
				DesactivateNuke();
			}
		}
	
		public void DesactivateNuke( )
		{
			Available = true;
			_nuke_zone.Visible = false;
		}
	}
}
