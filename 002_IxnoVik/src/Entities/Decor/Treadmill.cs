/*
 * A decor entity that pushes enemies and the player along a direction while they overlap a hidden
 * polygon, and scrolls a texture on its model so the belt appears to move. It uses the same shared
 * static shape collection as the other decor entities and clones "Polygon1" from it for each
 * instance. Load creates the model rotated by RotationZ and computes the unit push direction from
 * that angle, so pushes only have effect after Load. CustomActivity scrolls the texture while a
 * model exists, and the collision methods either add to or replace velocity, depending on the
 * enemy type and its state.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Utilities;
using FlatRedBall.Content;
using IxnoVik.Factories;
using IxnoVik.Entities.Enemies;

using FlatRedBall.Math.Geometry;
namespace IxnoVik.Entities.Decor
{
	public class Treadmill : IxnoVik.Entities.Decor.GenericDecor, FlatRedBall.Graphics.IDestroyable
	{
        // This is made static so that static lazy-loaded content can access it.
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        
        // This is made static so that static lazy-loaded content can access it.
        public new static string ContentManagerName
        {
            get
            {
                return IxnoVik.Entities.Decor.GenericDecor.ContentManagerName;
            }
            set
            {
                IxnoVik.Entities.Decor.GenericDecor.ContentManagerName = value;
            }
        }



		/// <summary>
		/// Read-only access to this instance's cloned push polygon.
		/// </summary>
		public FlatRedBall.Math.Geometry.Polygon EffectArea
		{
			get
			{
				return mEffectArea;
			}
		}

        /// <summary>
        /// Push strength per overlapping call; enemies receive the full value and the player
        /// receives half of it.
        /// </summary>
        public float Power = 2f;

        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;

        private FlatRedBall.Math.Geometry.Polygon mEffectArea;

        /// <summary>
        /// Remains the zero vector until Load runs, so pushes computed before then add nothing, or
        /// set velocity to zero.
        /// </summary>
        private Microsoft.Xna.Framework.Vector3 _direction;
        private NorroLor.SPG_ModelDrawableBatch _model;
        /// <summary>
        /// Texture offset for the belt mesh; CustomInitialize resets it to zero and CustomActivity
        /// decreases it over time.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2 _texture_position;

        /// <summary>
        /// Unit vector in the XY plane that matches the treadmill's Z rotation at the time Load
        /// ran.
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 Direction
        {
            get
            {
                return _direction;
            }
        }


        public Treadmill(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public Treadmill(string contentManagerName, bool addToManagers)  : 
			base(contentManagerName, addToManagers)
		{


			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			// Loads the shared collection first, because the clone below reads from it.
			LoadStaticContent(ContentManagerName);

			

            // Cloned so that each treadmill attaches and moves its own polygon.
            mEffectArea = CollisionFile.Polygons.FindByName("Polygon1").Clone();


			base.InitializeEntity(addToManagers);
			
			
            
		}



        
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;

			base.AddToManagers(layerToAddTo);
            CustomInitialize();
            

		}



        public override void Activity()
		{
			base.Activity();
			CustomActivity();
			
		}

		public override void Destroy()
		{
			// The base entity is torn down first; the polygon and the model belong to this class
			// and are removed afterwards.
			base.Destroy();






			if (EffectArea != null)
			{
				FlatRedBall.Math.Geometry.ShapeManager.Remove(EffectArea);
			}
			

            CustomDestroy();
		}

		public override void PostInitialize ()
		{

			base.PostInitialize();
			// Resets to the default after base post-initialization.
			Power = 2f;

			
			
			
			
			

		}

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{

			base.AddToManagersBottomUp(layerToAddTo);

			// Zeroes position and rotation so that AttachTo with changeRelative true keeps the
			// polygon's file-space offset and orientation relative to the entity. The real values
			// are restored afterwards.
			float oldXFloat = RotationX;
			float oldYFloat = RotationY;
			float oldZFloat = RotationZ;
			float oldPositionX = X; float oldPositionY = Y; float oldPositionZ = Z;
			            X = 0f;
            Y = 0f;
            Z = 0f;
			RotationX = 0.0f;
			RotationY = 0.0f;
			RotationZ = 0.0f;
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mEffectArea, layerToAddTo);
    
			
            if (EffectArea.Parent == null)
            {
                EffectArea.AttachTo(this, true);
            }
			
			X = oldPositionX; Y = oldPositionY; Z = oldPositionZ;
			RotationX = oldXFloat; RotationY = oldYFloat; RotationZ = oldZFloat;
		}

        public override void ConvertToManuallyUpdated()
        {

            base.ConvertToManuallyUpdated();

            // Brings the polygon's absolute coordinates up to date before automatic updates stop.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            
            
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            // Always stores the latest name, so a later unload uses it.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Register unload method even if the file is already loaded since it could have been unregistered
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TreadmillStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }




				bool loadedFromFrb = false;
				if (FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/treadmill/collisionfile.shcx", ContentManagerName))
				{
					loadedFromFrb = true;
				}
				CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/treadmill/collisionfile.shcx", ContentManagerName);
				// We want to preserve the file state here.
				// If it's already loaded, then this would be an unnecessary increment, and our content
				// manager reference status wouldb e off.
				if (!loadedFromFrb && ContentManagerName != FlatRedBallServices.GlobalContentManager)
				{
					// Register the unload here just in case the static collisionfile is actually shared.
					// This way we don't crash when unloading the EntityList for collision if the collision file
					// was the only thing that was shared.
					// If the file was already loaded as non-static, then the ref count would have already been managed,
					// but we can't know that until runtime, so we need to just blanket unregister here.
					lock (mLockObject)
					{
						if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
						{
							FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TreadmillStaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
					}

				}




				



				CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Called by the content manager on unload. Clearing the flags lets LoadStaticContent
            // load the file and register the callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;









			if (CollisionFile != null)
			{
				CollisionFile.RemoveFromManagers(ContentManagerName != FlatRedBallServices.GlobalContentManager);
				CollisionFile = null;
			}



        }

        /// <summary>
        /// Returns the shared collection when asked for "CollisionFile", and null for any other
        /// name.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }

        /// <summary>
        /// The switch has no cases, so this always returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }

		private void CustomInitialize()
		{
            EffectArea.Visible = false;
            // Starts the belt scroll from zero each time the entity is added to the managers.
            _texture_position = new Microsoft.Xna.Framework.Vector2(0f);
		}

		private void CustomActivity()
		{
            if (_model != null)
            {
                // Scales the step by frame time: after 2 seconds the offset has moved by -0.2,
                // whatever the frame rate.
                _texture_position.X -= 0.1f * TimeManager.SecondDifference;
                _model.CurrentSPGModel.MeshTextureTranslate("Treadmill_Center", _texture_position);
            }
		}

		private void CustomDestroy()
		{
            if (_model != null)
            {
                GraphicEngine.RenderManager.Instance.RemoveModel(_model);
                _model = null;
            }
		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{}

        public sealed override void Load()
        {
            // The model is rotated by the same RotationZ used for the push direction, so the
            // visible belt lines up with the force.
            _model = GraphicEngine.RenderManager.Instance.AddModel("Models/Decors/Treadmill", GraphicEngine.RenderManager.MaterialType.NormalMap, Position, new Microsoft.Xna.Framework.Vector3(0f, 0f, RotationZ), new Microsoft.Xna.Framework.Vector3(1f));
            // For example, RotationZ = π/2 gives (0,1,0), which pushes along +Y.
            _direction = new Microsoft.Xna.Framework.Vector3((float)System.Math.Cos(RotationZ), (float)System.Math.Sin(RotationZ), 0f);
        }

        public sealed override void CollideAgainstEnemy(BaseEnemy enemy)
        {
            // Ghost enemies, immovable enemies and enemies outside the polygon are skipped.
            if (!enemy.IsGhost && enemy.IsMovable && enemy.Collision.CollideAgainst(EffectArea))
            {
                KamikazeEnemy kamikaze = enemy as KamikazeEnemy;
                // An inactive KamikazeEnemy in mode 0 is not pushed.
                if (kamikaze != null && !kamikaze.IsActive && kamikaze.CurrentMode == 0)
                {
                    return;
                }

                if (enemy is TwinEnemy)
                {
                    // A TwinEnemy gets its velocity replaced, not added to, either while active or
                    // while low (Z ≤ 0.7) and standing still. With Power 2 and direction (1,0,0),
                    // its velocity becomes (2,0,0).
                    if (enemy.IsActive || (enemy.Z <= 0.7f && enemy.Velocity == Microsoft.Xna.Framework.Vector3.Zero))
                    {
                        enemy.Velocity = _direction * Power;
                    }
                }
                else if (!(enemy is PounderEnemy))
                {
                    if (enemy.IsActive)
                    {
                        // Pushes accumulate on each overlapping call: a velocity of (1,0,0) with
                        // direction (1,0,0) and Power 2 becomes (3,0,0).
                        enemy.Velocity += _direction * Power;
                    }
                    else if (enemy.Z <= 0.7f && enemy.Velocity == Microsoft.Xna.Framework.Vector3.Zero)
                    {
                        enemy.Velocity = _direction * Power;
                    }
                }
            }
        }

        public sealed override void CollideAgainstPlayer(Player playerRef)
        {
            IxnoVik.Screens.ArcadeModeScreen arcadeScreen = IxnoVik.Screens.ScreenManager.CurrentScreen as IxnoVik.Screens.ArcadeModeScreen;
            // No push is applied while the arcade screen has frozen controls; on any other screen
            // the cast yields null and the push goes ahead.
            if (arcadeScreen != null && arcadeScreen.FreezeControl)
            {
                return;
            }

            if (playerRef.IsActive && playerRef.HitCollision.CollideAgainst(EffectArea))
            {
                // The player receives half strength: with Power 2 this adds 1 unit along the
                // direction per overlapping call.
                playerRef.Velocity += _direction * Power * 0.5f;
            }
        }
}
}
