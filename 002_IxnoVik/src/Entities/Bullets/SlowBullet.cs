	using System;
	using System.Collections.Generic;
	using System.Linq;
	
	#if ANDROID || IOS || DESKTOP_GL
	using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
	#endif
	using Microsoft.Xna.Framework;
	using FlatRedBall;
	using FlatRedBall.Input;
	using FlatRedBall.Instructions;
	using FlatRedBall.Utilities;
	using IxnoVik.Entities.Decor;
	using IxnoVik.Entities.Enemies;
	using IxnoVik.GraphicEngine;
	using Microsoft.Xna.Framework.Graphics;
	using System.Collections.Generic;
	using FlatRedBall.Math.Geometry;
	using IxnoVik.GraphicEngine;
	using Microsoft.Xna.Framework.Graphics;
	using IxnoVik.Entities.Enemies;
	using IxnoVik.Entities.Decor;
	using IxnoVik.Factories;
	using FlatRedBall.Math;
	namespace IxnoVik.Entities.Bullets
	{
		/// <summary>
		/// Generic Bullet (Type 3 : slows) shot by the player. It has special effects.
		/// </summary>
		public class SlowBullet : GenericBullet, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
		{
			#region Fields
			
			// This is made sstatic so that all instances can use the same mesh and material (works in Glue)
			// For a MonoGame project we'll have to update this to use the ContentManager
			// so that objects are reloaded when the device is lost.
			static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;

			Circle BulletCollision;

			static object mLockObject = new object();
			static bool mHasRegisteredUnload = false;
			static bool IsStaticContentLoaded = false;
			#endregion
			
			#region Properties
			public new static string ContentManagerName
			{
				get
				{
					return GenericBullet.ContentManagerName;
				}
				set
				{
					GenericBullet.ContentManagerName = value;
				}
			}
		public int Index {get; set;}
		public bool Used {get; set;}
		#endregion
		
		#region Constructors and Initialize
		public SlowBullet (string contentManagerName) : 
				this(contentManagerName, true)
			{
			
			}
			
			public SlowBullet (string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
			{
				ContentManagerName = contentManagerName;
				
			}

		protected override void InitializeEntity (bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			BulletCollision = CollisionFile.Circles.FindByName("Circle1").Clone();
			base.InitializeEntity(addToManagers);
		}
		// This is called after this entity is added to the managers.
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo) 
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);
			CustomInitialize();
		}
		public override void Activity()
		{
			// We do this first so that there's opportunity to modify the velocities and absolute values
			// from within CustomActivity
			base.Activity();
			
			CustomActivity();
		}
		
		public override void Destroy()
		{
			base.Destroy();
			
			if(Used)
			{
				IxnoVik.Factories.SlowBulletFactory.MakeUnused(this, false);
			}
			
			if(BulletCollision != null)
			{
				FlatRedBall.Math.Geometry.ShapeManager.Remove(BulletCollision);
			}
			
			CustomDestroy();
		}
		public override void PostInitialize()
		{
			base.PostInitialize();
			SoundEffect = "photon_shoot";
			FirePower = 1;
			this.BulletCollision.Visible = false;
		}
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp (layerToAddTo);
			float originalX = this.RotationX;
float originalY = this.RotationY;
float originalZ = this.RotationZ;
float originalPositionX = this.X;
float originalPositionY = this.Y;
float originalPositionZ = this.Z;
this.X = 0f;
this.Y = 0f;
this.Z = 0f;
this.RotationX = 0f;
this.RotationY = 0f;
this.RotationZ = 0f;
FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(this.BulletCollision, layerToAddTo);
this.BulletCollision.Visible = false;if(this.BulletCollision.Parent == null)
{
    this.BulletCollision.AttachTo(this, true);
}
			this.X = originalPositionX;
			this.Y = originalPositionY;
			this.Z = originalPositionZ;
			this.RotationX = originalX;
			this.RotationY = originalY;
			this.RotationZ = originalZ;
		}
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
		public static void LoadStaticContent (string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if(mHasRegisteredUnload == false && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SlowBulletStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				var fileToLoad = "content/entities/bullets/slowbullet/collisionfile.shcx";
				var registerUnload = false;
				if (!FlatRedBall.FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(fileToLoad, ContentManagerName)) 
				{ 
					registerUnload = true; 
				} 
				CollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(fileToLoad, ContentManagerName);

				if (registerUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
					{
						if(mHasRegisteredUnload == false && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
						{
							FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SlowBulletStaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
					}
				}

				
			
			CustomLoadStaticContent(contentManagerName);
			
			}
		}
		public static void UnloadStaticContent ()
		{
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
			if(CollisionFile != null)
			{
				CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
				CollisionFile = null;
			}
		}
		public static object GetStaticMember (string memberName)
		{
			switch(memberName)
			{
				case  "CollisionFile":
					return CollisionFile;
			}
			return null;
		}
		private object GetMember (string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}
		// Generated Properties
		public Circle Collision
		{
			get
			{
				return this.BulletCollision;
			}
		}
		#endregion 
		#region Methods
		#region CustomInitialize
		private void CustomInitialize ()
		{
			_impact_mode = false;	
		}
		#endregion
		#region CustomActivity
		private void CustomActivity ()
		{
			
			
			if(XVelocity != 0 || YVelocity !=0)
			{
				this.RotationZ = (float)Math.Atan2((double)YVelocity,(double)XVelocity);
				this.BulletCollision.RotationZ = (float)Math.Atan2((double)YVelocity,(double)XVelocity);
			}
			if(_shoot_sprite != null)
			{
				_shoot_sprite.Position = this.Position;
				_shoot_sprite.RotationZ = RotationZ;
				
				if(!_shoot_sprite.Visible && _impact_mode){
							Destroy();
						}
			}
		}
		#endregion
		#region CustomDestroy
		private void CustomDestroy ()
		{
			
			if(_shoot_sprite != null)
				{
					IxnoVik.GraphicEngine.RenderManager.Instance.RemoveSprite(_shoot_sprite);
					_shoot_sprite = null;	
				}
		}
		#endregion
		private static void CustomLoadStaticContent (string contentManagerName)
		{
			
			
		}
		/// <summary>
			/// Shoot a bullet in the direction of the turret.
			/// </summary>
			public sealed override void Shoot(Player playerRef, Texture2D texture, Effect effect)
			{
				//Rotation and Velocity
				float X = -(float)Math.Cos((double)playerRef.TurretRotation);
				float Y = -(float)Math.Sin((double)playerRef.TurretRotation);
				this.XVelocity = X * playerRef.CurrentShootingSpeed;
				this.YVelocity = Y * playerRef.CurrentShootingSpeed;
				
				//Position
				Position = playerRef.ShipModel.Position;		
				this.X += X;
				this.Y += Y;
				this.Z = 1f;
				
				_bullet_texture = texture;
				_effect = effect;
				AddSprite();
				
				//Sound
				SP_Game.AudioManager.PlaySound("Weapon_FreezerPlasma_01");
			}
			/// <summary>
			/// Shoot a bullet in the direction of the turret.
			/// </summary>
			public sealed override void Shoot(Player playerRef, Texture2D texture, Texture2D impact_texture, Effect effect)
			{
				//Rotation and Velocity
				float X = -(float)Math.Cos((double)playerRef.TurretRotation);
				float Y = -(float)Math.Sin((double)playerRef.TurretRotation);
				this.XVelocity = X * playerRef.CurrentShootingSpeed;
				this.YVelocity = Y * playerRef.CurrentShootingSpeed;
				
				//Position
				Position = playerRef.ShipModel.Position;
				this.X += X;
				this.Y += Y;
				this.Z = 1f;
				
				_bullet_texture = texture;
				_effect = effect;
				_impact_texture = impact_texture;
				AddSprite();
				
				//Sound
				SP_Game.AudioManager.PlaySound("Weapon_FreezerPlasma_01");
			}
			
			public sealed override void Shoot(Vector3 position, float rotationZ, float speed, Texture2D texture, Effect effect)
			{
				//Rotation and Velocity
				float X = (float)Math.Cos((double)rotationZ);
				float Y = (float)Math.Sin((double)rotationZ);
				this.XVelocity = X * speed;
				this.YVelocity = Y * speed;
				
				//Position
				Position = position;
				this.X += X;
				this.Y += Y;
				this.Z = 1f;
				
				_bullet_texture = texture;
				_effect = effect;
				AddSprite();
				
				//Sound
				SP_Game.AudioManager.PlaySound("Weapon_FreezerPlasma_01");
			}
			
			public sealed override void Shoot(Vector3 position, float rotationZ, float speed, Texture2D texture, Texture2D impact_texture, Effect effect)
			{
				//Rotation and Velocity
				float X = (float)Math.Cos((double)rotationZ);
				float Y = (float)Math.Sin((double)rotationZ);
				this.XVelocity = X * speed;
				this.YVelocity = Y * speed;
				
				//Position
				Position = position;
				this.X += X;
				this.Y += Y;
				this.Z = 1f;
				
				_bullet_texture = texture;
				_effect = effect;
				_impact_texture = impact_texture;
				AddSprite();
				
				//Sound
				SP_Game.AudioManager.PlaySound("Weapon_FreezerPlasma_01");
			}
			
			public override void AddSprite()
			{
				_shoot_sprite = IxnoVik.GraphicEngine.RenderManager.Instance.AddSprite(_bullet_texture,1f, true, 0f, _effect, false);
				this.BulletCollision.Position = this.Position;
				Activity();				
			}
			
			public void ManageIceCollision(IceBossEnemy enemy)
			{
				//Collision && rebondissements
				if(!_impact_mode && enemy.Collision.Circles[0]!=null && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[0],0,1))
				{
					if(_nb_bounces < 3 && enemy.AI.CanBeTouch)
					{
						if(!enemy.HitByPlayer(FirePower))
						{
						ImpactAgainstWall();
						enemy.ActivateSlow();
						enemy.FT_Slowed = false;
						
						//Sound
						SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
						SP_Game.AudioManager.Play3DSound("Ennemy_Hit");
						}
					}
					else
					{
						ImpactAgainstWall();
						//Sound
						SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
						SP_Game.AudioManager.Play3DSound("Ennemy_Hit");
					}
				}
				else if(enemy.Collision.Circles[1]!=null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[1],0,1))
				{
					ImpactAgainstWall();
					//Sound
						SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
						SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
				else if(enemy.Collision.Circles[2]!=null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[2],0,1))
				{
					ImpactAgainstWall();
					
					//Sound
						SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
						SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
				else if(enemy.Collision.Polygons[0]!=null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Polygons[0],0,1))
				{
					ImpactAgainstWall();
					
					//Sound
						SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
						SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
			}
			
			public void ManageQuanticCollision(QuanticBossEnemy enemy)
			{
				if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[0],0,1))
				{
					enemy.AI.HitEastWall(FirePower);
					ImpactAgainstWall();
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[1],0,1))
				{
					enemy.AI.HitWestWall(FirePower);
					ImpactAgainstWall();
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[2],0,1))
				{
					enemy.AI.HitNorthWall(FirePower);
					ImpactAgainstWall();
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[3],0,1))
				{
					enemy.AI.HitSouthWall(FirePower);
					ImpactAgainstWall();
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[1],0,1))
				{
					ImpactAgainstWall();
					
					//Sound
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[2],0,1))
				{
					ImpactAgainstWall();
					//Sound
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[3],0,1))
				{
					ImpactAgainstWall();
					//Sound
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[4],0,1))
				{
					ImpactAgainstWall();
					//Sound
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[5],0,1))
				{
					ImpactAgainstWall();
					//Sound
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[6],0,1))
				{
					ImpactAgainstWall();
					//Sound
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[7],0,1))
				{
					ImpactAgainstWall();
					//Sound
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[8],0,1))
				{
					ImpactAgainstWall();
					//Sound
					SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
					SP_Game.AudioManager.Play3DSound("ShieldImpact");
				}
				else if(!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[0],0,1))
				{
					enemy.HitByPlayer(FirePower);
					Destroy();
				}
				
			}
			
			public sealed override void ManageCollision (ShapeCollection collision)
			{
				if(!_impact_mode && BulletCollision.CollideAgainstMove(collision,0,1))
				{
					ImpactAgainstWall();
				}
			}
			
			public sealed override bool ManageCollision(Polygon collision)
			{
				if(!_impact_mode && BulletCollision.CollideAgainstMove(collision,0,1))
				{
					ImpactAgainstWall();
					return true;
				}
				return false;
			}			
			
			public sealed override void ManageCollision(BaseEnemy enemy, Player playerRef)
			{
				if(!_impact_mode)
				{
					if(enemy.IsActive && !enemy.IsGhost && enemy.Collision.CollideAgainst(BulletCollision))
					{
						enemy.ActivateSlow();
						enemy.FT_Slowed = false;
					}
				}
			}
			
			public sealed override void ManageCollision(Mirror mirror)
			{
				if(!_impact_mode)
				{
					if(BulletCollision.CollideAgainstMove(mirror.NonReflectCol,0,1))
					{
						ImpactAgainstWall();
					}
					else if(BulletCollision.CollideAgainstBounce(mirror.Collision,0,1,1))
					{
						_nb_bounces--;
						if(_nb_bounces<0)
						{
							ImpactAgainstWall();
							return;
						}
						
						//Sound
						SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
						SP_Game.AudioManager.Play3DSound("Room_Shot_rebound");
					}
				}
			}
			
			public override void ShowCollision(bool v)
			{
				BulletCollision.Visible = v;
			}
			
			public sealed override void ManageCollision(Wall wall)
			{
				if(!_impact_mode && BulletCollision.CollideAgainstMove(wall.Collision, 0 , 1))
				{
					ImpactAgainstWall();
				}
			}
			
			public sealed override bool ManageCollision(DestructibleObject obstacle)
			{
				if(!_impact_mode)
				{
					//Collision
					if(BulletCollision.CollideAgainstMove(obstacle.Collision, 0 , 1))
					{
						ImpactAgainstWall();
						return true;
					}
					//Shield Collision
					else if(obstacle.ShieldActive && BulletCollision.CollideAgainstMove(obstacle.Shield, 0 , 1))
					{
						ImpactAgainstWall();
						//Sound
						SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
						SP_Game.AudioManager.Play3DSound("ShieldImpact");
					}
				}
				return false;
			}
			
			public void ImpactAgainstWall()			
			{
				IxnoVik.GraphicEngine.RenderManager.Instance.RemoveSprite(_shoot_sprite);
				_shoot_sprite = IxnoVik.GraphicEngine.RenderManager.Instance.AddAnimatedSprite(_impact_texture, 0.7f, true, 0, _effect, 7, false, 0.15f, false);
				XVelocity = 0;
				YVelocity = 0;
				_impact_mode = true;
				Activity();
			}

		#endregion
			
		}
    }
