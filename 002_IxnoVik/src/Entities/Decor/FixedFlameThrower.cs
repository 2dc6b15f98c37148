using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using FlatRedBall;
using FlatRedBall.Graphics;
using Point = FlatRedBall.Math.Geometry.Point;
using Polygon = FlatRedBall.Math.Geometry.Polygon;
using ShapeManager = FlatRedBall.Math.Geometry.ShapeManager;
namespace IxnoVik.Entities.Decor
{
	public class FixedFlameThrower : GenericDecor
#if FRB_MDX
		, System.IDisposable
#else
		,FlatRedBall.Graphics.IDestroyable
#endif
	{
		#region Enums

		#endregion

		#region Variables
	
		private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
	
		private FlatRedBall.Math.Geometry.Polygon FlameZone;
	
		private FlatRedBall.Math.Geometry.Polygon Collision;
	
	
		bool _is_active;
		float _timer;
		float _warning_timer;
		bool _warning_bool;
		bool _warning_played;
		float _delay;
		IxnoVik.GraphicEngine.SPG_ParticleHandler _particle_effect;
		NorroLor.SPG_ModelDrawableBatch _model;		
		AudioEmitter _emitter;
		Cue _flame_sound;
		Cue _warning_sound;
		AudioListener _listener;

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
		private static float WARNING_FREQUENCE = 0.2f;
		#endregion

		#region Properties

		public static string ContentManagerName
		{
			get{return GenericDecor.ContentManagerName;}
			set{GenericDecor.ContentManagerName = value;}
		}
		public float DamagePerSecond = 50;
		public float ActiveTime = 3;
		public float SleepTime = 6;
		public float WarningTime = 2;
		public float EffectPreDelay = 0.5f;
		#endregion

		public FixedFlameThrower(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public FixedFlameThrower(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{	
			ContentManagerName = contentManagerName;	
		}
		
		protected override void InitializeEntity(bool addToManagers)
		{
			// First load the file:
			LoadStaticContent(ContentManagerName);
			
			FlameZone = CollisionFile.Polygons.FindByName("FlameZone").Clone();
			Collision = CollisionFile.Polygons.FindByName("Polygon2").Clone();
			base.InitializeEntity(addToManagers);

	
		}
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);
			CustomInitialize();
		}


		public override void Activity()
		{
			// We do this first because if the Entity was destroyed, 
			// then we don't want to go any further - we don't want to 
			// perform the base Entity activity because the Entity has
			// already been destroyed and doing so might lead to exceptions.
			base.Activity();
			CustomActivity();
		}

		public override void Destroy()
		{
			base.Destroy();

			// Remove Polygons from the ShapeManager

			if (FlameZone != null)
			{
				ShapeManager.Remove(FlameZone);
			}
	
			if (Collision != null)
			{
				ShapeManager.Remove(Collision);
			}
			
			// Custom Destroy
			CustomDestroy();
		}
	
		public override void PostInitialize()
		{
			base.PostInitialize();
			DamagePerSecond = 50;
			ActiveTime = 3;
			SleepTime = 6;
			WarningTime = 2;
			EffectPreDelay = 0.5f;
			FlameZone.Visible = false;
		Collision.Visible = false;
		}
    
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;
			
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
			
			ShapeManager.AddToLayer(FlameZone, layerToAddTo);
			FlameZone.Visible = false;
			if (FlameZone.Parent == null)
			{
				FlameZone.AttachTo(this, true);
			}	
			ShapeManager.AddToLayer(Collision, layerToAddTo);
			Collision.Visible = false;
			if (Collision.Parent == null)
			{
				Collision.AttachTo(this, true);
			}	
			X = oldX;
			Y = oldY;
			Z = oldZ;
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}
		
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						var contentManager = FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName);
						contentManager.AddUnloadMethod("FixedFlameThrowerStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				bool registerUnload = false;
				if(!FlatRedBall.FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/fixedflamethrower/collisionfile.shcx", ContentManagerName))
				{
					registerUnload = true;
				}
				CollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/fixedflamethrower/collisionfile.shcx", ContentManagerName);
				if (registerUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
					{
						if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
						{
							var contentManager = FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName);
							contentManager.AddUnloadMethod("FixedFlameThrowerStaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}
		public static void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
			if (CollisionFile != null)
			{
				CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
				CollisionFile = null;
			}
		}
		public static object GetStaticMember(string memberName)
		{
			switch(memberName)
			{
				case  "CollisionFile":
					return CollisionFile;
			}
		    return null;
		}
		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}
		#region Delay
		
		public float Delay
		{
			get{return _delay;}
			set{_delay = value;}
		}
		#endregion
		private void CustomInitialize()
		{
			_is_active = false;
			_warning_timer = WARNING_FREQUENCE;
		
		
			_emitter = new AudioEmitter();
			_listener = new AudioListener();
		}
	
		private void CustomActivity()
		{
			_timer -= TimeManager.SecondDifference;
			if (_timer < 0)
			{
				// We change the state
				if (_is_active)
				{
					// Deactivating
					_is_active = false;
					_timer = SleepTime;
					_warning_played = false;
					_model.CurrentSPGModel.EnableSelfIllumeMap(false);
					if (_particle_effect != null)
					{
						_particle_effect.Pause();
					}
					if (_flame_sound != null)
					{
						_flame_sound.Pause();
					}
				}
				else
				{
					// Activating
					_is_active = true;
					_timer = ActiveTime;				}
			}
			else
			{
				// Nothing changed. If it's not active, maybe an effect needs to be played.
				if (!_is_active)
				{
					if (_timer < EffectPreDelay)
					{
						// Play particle effect if possible and model self illume map
						if (_particle_effect != null && (_particle_effect.IsAvailable || _particle_effect.IsSystemPaused(0)))
						{
							_particle_effect.Play();
							_model.CurrentSPGModel.EnableSelfIllumeMap(true);
							SP_Game.AudioManager.Play3DSound("Object_FireTorch_Init_OS_01");
							if (_flame_sound == null)
							{
								_flame_sound = SP_Game.AudioManager.Play3DLoopSound("Object_FireTorch_Loop_01");
							}
							else if(_flame_sound.IsPaused)
							{
								_flame_sound.Resume();
							}
						}
					}
					else if (_timer < WarningTime)
					{
						// Change color of emmisive		
						_warning_timer -= TimeManager.SecondDifference;
						if (_warning_timer < 0)
						{
							_warning_bool = !_warning_bool;
							_warning_timer = WARNING_FREQUENCE;
							_model.CurrentSPGModel.EnableSelfIllumeMap(_warning_bool);
						}
					}
					else if (_timer < WarningTime + 0.2f && !_warning_played)
					{
						_warning_played = true;
						_warning_sound = SP_Game.AudioManager.Play3DSound("Object_FireTorch_Warning_OS_01");
					}
				}
			}
			if (_particle_effect != null)
			{
				float alpha = RotationZ + (float)Math.PI/2;
				_particle_effect.ForceDirection(new Vector3((float)Math.Cos(alpha), (float)Math.Sin(alpha), 0));
				_particle_effect.AddGlobalPosition(Position);
			}
			
			_listener.Position = SP_Game.AudioManager.ListenerPosition;
			_emitter.Position = new Vector3(X,0,Y);
			if (_flame_sound != null)
			{
				_flame_sound.Apply3D(_listener, _emitter);
			}
			if (_warning_sound != null)
			{
				_warning_sound.Apply3D(_listener, _emitter);
			}
		}
	
		private void CustomDestroy()
		{
			if (_flame_sound != null)
			{
				_flame_sound.Stop(AudioStopOptions.Immediate);
				_flame_sound = null;
			}
			if (_particle_effect != null)
			{
				GraphicEngine.RenderManager.Instance.RemoveParticle(_particle_effect);
				_particle_effect = null;
			}
			if (_model != null)
			{
				GraphicEngine.RenderManager.Instance.RemoveModel(_model);
				_model = null;
			}
		}
		private static void CustomLoadStaticContent(string contentManagerName)
		{
			
		}
		
		public sealed override void Load()
		{
			
			_model = GraphicEngine.RenderManager.Instance.AddModel("Models/Decors/Flame_Thrower", GraphicEngine.RenderManager.MaterialType.EnnemyLambert, Position, new Vector3(0, 0, RotationZ), new Vector3(1,1,1));
			_particle_effect = GraphicEngine.RenderManager.Instance.AddParticlesSystem(@"Flamethrower_Red", Position);

			_model.CurrentSPGModel.EnableSelfIllumeMap(false);
			_timer = SleepTime + _delay;
		}
		
		public sealed override void CollideAgainstPlayer(Player playerRef)
		{
			Collision.CollideAgainstMove(playerRef.PlayerCollision,1,0);
			if (_is_active && playerRef.IsActive &&! ItemManagement.Upgrades.ImmuneUpgrade.UPGRADE_ON && FlameZone.CollideAgainst(playerRef.HitCollision))
			{
				playerRef.GotHit();
			}
		}
		public sealed override void CollideAgainstBullet(Bullets.GenericBullet bullet)
		{
			bullet.ManageCollision(Collision);
		}
		
		public sealed override void CollideAgainstEnemy(Enemies.BaseEnemy enemy)
		{
			Collision.CollideAgainstMove(enemy.Collision,1,0);
			if (_is_active && enemy.IsActive && ! enemy.IsGhost)
			{
				if (enemy.Collision.CollideAgainst(FlameZone))
				{
					enemy.HitByPlayer(DamagePerSecond*TimeManager.SecondDifference);
				}
			
			}
		}
	}
}
