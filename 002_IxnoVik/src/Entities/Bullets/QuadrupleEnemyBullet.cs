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
	using IxnoVik.GlobalDataClasses;
	
	using IxnoVik.Factories;
	namespace IxnoVik.Entities.Bullets
	{
		/// <summary>
		/// Represents a kind of bullet shot at the player.
		/// </summary>
		public class QuadrupleEnemyBullet : EnemyBullet, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
		{
			#region Fields
			
			// This is made sstatic so that all instances can use the same mesh and material (works in Glue)
			// For a MonoGame project we'll have to update this to use the ContentManager
			// so that objects are reloaded when the device is lost.
			static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;

			protected static Texture2D _bullet_texture;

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
		public QuadrupleEnemyBullet (string contentManagerName) : 
				this(contentManagerName, true)
			{
			
			}
			
			public QuadrupleEnemyBullet (string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
			{
				ContentManagerName = contentManagerName;
				
			}

		protected override void InitializeEntity (bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			mCollision = CollisionFile.Circles.FindByName("Circle1").Clone();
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
				IxnoVik.Factories.QuadrupleEnemyBulletFactory.MakeUnused(this, false);
			}
			
			if(Collision != null)
			{
				FlatRedBall.Math.Geometry.ShapeManager.Remove(Collision);
			}
			
			CustomDestroy();
		}
		public override void PostInitialize()
		{
			base.PostInitialize();
			SoundEffect = "photon_shoot";
			FirePower = 3;
			this.Collision.Visible = false;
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
FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(this.mCollision, layerToAddTo);
this.mCollision.Visible = false;if(this.mCollision.Parent == null)
{
    this.mCollision.AttachTo(this, true);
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
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("QuadrupleEnemyBulletStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				var fileToLoad = "content/entities/bullets/quadrupleenemybullet/collisionfile.shcx";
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
							FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("QuadrupleEnemyBulletStaticUnload", UnloadStaticContent);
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
		#endregion 
		#region Methods
		#region CustomInitialize
		private void CustomInitialize ()
		{
			this.Collision.Visible = false;
			Preload();
			if(GlobalDatas.GetCurrentGameMode() != GameMode.JungleBoss && GlobalDatas.GetCurrentGameMode() != GameMode.JunkBoss && GlobalDatas.GetCurrentGameMode() != GameMode.IceBoss && GlobalDatas.GetCurrentGameMode() != GameMode.QuanticBoss)
			{
				RotationZVelocity=10;
			}
		}
		#endregion
		#region Preload
		public static void Preload()
		{
			if(_bullet_texture == null)
			{
				_bullet_texture = RenderManager.Instance.StaticContent.Load<Texture2D>("Entities/Bullets/QuadrupleEnemyBullet/Quadri_shoot");
			}
		}
		#endregion
		#region CustomActivity
		private void CustomActivity ()
		{
			
			
			
		}
		#endregion
		#region CustomDestroy
		private void CustomDestroy ()
		{
			if(_shoot_sprite != null)
			{
				RenderManager.Instance.RemoveSprite(_shoot_sprite);
				_shoot_sprite = null;	
			}
		}
		#endregion
		private static void CustomLoadStaticContent (string contentManagerName)
		{
			
			
		}
		public override void AddSprite()
		{
			if (GlobalDatas.GetCurrentGameMode() == GameMode.JungleBoss || GlobalDatas.GetCurrentGameMode() == GameMode.VolcanoBoss || 
			    GlobalDatas.GetCurrentGameMode() == GameMode.JunkBoss || GlobalDatas.GetCurrentGameMode() == GameMode.IceBoss || GlobalDatas.GetCurrentGameMode() == GameMode.QuanticBoss) 
			{
				_shoot_sprite = IxnoVik.GraphicEngine.RenderManager.Instance.AddSprite(_texture, 1f, true, 0f, _effect, false);
			} 
			else
			{
				_shoot_sprite = IxnoVik.GraphicEngine.RenderManager.Instance.AddSprite(_bullet_texture, 1f, true, 0f, _effect, false);
			}
			
			this.Collision.Position = this.Position;
			Activity();
		}

		#endregion
			
		}
    }
