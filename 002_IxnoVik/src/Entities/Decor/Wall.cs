/*
 * A poolable positioned object that provides a polygon collision and a thin cube model for a wall.
 * The constructor runs InitializeEntity, which loads the shared static shape collection, clones
 * "WallCollision", calls PostInitialize to reset rotation and hide the polygon, and, if asked to,
 * calls AddToManagers. AddToManagers registers the wall with the SpriteManager, attaches the
 * polygon and creates the cube model. After that, each Activity call copies the wall's position
 * and Z rotation onto the cube. A state enum lets the wall snap or rotate over time to Horizontal
 * (1.571 rad about Z). Destroy returns a used wall to WallFactory and removes its shape and model.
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

using FlatRedBall.Math.Geometry;
namespace IxnoVik.Entities.Decor
{
	public class Wall : PositionedObject, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
	{
        // This is made static so that static lazy-loaded content can access it.
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        
        // This is made static so that static lazy-loaded content can access it.
        public static string ContentManagerName{get; set;}

		/// <summary>
		/// Only Horizontal changes rotation; Vertical and Uninitialized leave the current rotation
		/// as it is.
		/// </summary>
		public enum VariableState
		{
			Uninitialized = 0,
			Horizontal = 1,
			Vertical = 2
		}

        private Wall.VariableState mCurrentState;
        private static Wall.VariableState mLoadingState = Wall.VariableState.Uninitialized;

        /// <summary>
        /// Pool bookkeeping for IPoolable; Destroy checks Used to decide whether to hand the wall
        /// back to WallFactory.
        /// </summary>
        public int Index { get; set; }
        public bool Used { get; set; }

        #region State Interpolation
        
        /// <summary>
        /// For Horizontal, sets an angular velocity that reaches 1.571 rad in secondsToTake.
        /// Starting from 0 over 0.5 s, that is 3.142 rad/s. Relative rotation is used when the wall
        /// has a parent. A MethodInstruction scheduled at CurrentTime + secondsToTake then calls
        /// StopStateInterpolation. For Vertical, no motion is started; only the final state
        /// assignment is scheduled.
        /// </summary>
        public FlatRedBall.Instructions.MethodInstruction<Wall> InterpolateToState(Wall.VariableState stateToInterpolateTo, double secondsToTake)
        {
            MethodInstruction<Wall> instruction;                        switch(stateToInterpolateTo)
            {                case VariableState.Horizontal:
                    if (this.Parent != null)
                    {                        this.RelativeRotationZVelocity = (1.571f - this.RelativeRotationZ) / (float)secondsToTake;                    }
                    else
                    {                        this.RotationZVelocity = (1.571f - this.RotationZ) / (float)secondsToTake;                    }                    break;                case VariableState.Vertical:                    break;                            }                        instruction = new MethodInstruction<Wall>(this, "StopStateInterpolation", new object[]{stateToInterpolateTo}, TimeManager.CurrentTime + secondsToTake);
            this.Instructions.Add(instruction);
            return instruction;
        }

        /// <summary>
        /// Halts the spin started by InterpolateToState and then assigns CurrentState, whose setter
        /// snaps Horizontal to exactly 1.571 to absorb any overshoot accumulated over the frames.
        /// </summary>
        public void StopStateInterpolation(Wall.VariableState stateToStop)
        {
            switch(stateToStop)
            {                case VariableState.Horizontal:
                    if (this.Parent != null)
                    {                        this.RelativeRotationZVelocity = 0;                    }
                    else
                    {                        this.RotationZVelocity = 0;                    }                    break;                case VariableState.Vertical:                    break;                            }
            CurrentState = stateToStop;
        }

        #endregion


		#region State: Set/Get methods

		/// <summary>
		/// Setting Horizontal writes the angle directly: absolute RotationZ when the wall has no
		/// parent, RelativeRotationZ when it does.
		/// </summary>
		public Wall.VariableState CurrentState
		{
			get
			{
				return mCurrentState;
			}
			set
			{
				mCurrentState = value;
				switch(mCurrentState)
				{                    case VariableState.Horizontal:                    {                        if (this.Parent == null)                        {                            RotationZ = 1.571f;                        }                        else                        {                            RelativeRotationZ = 1.571f;                        }                        break;                    }                    case VariableState.Vertical:                    {                        break;                    }
				}
			}
		}

		#endregion


		#region State: Set/Get methods

		/// <summary>
		/// Static value that is only stored and returned in this class.
		/// </summary>
		public static Wall.VariableState LoadingState
		{
			get
			{
				return mLoadingState;
			}
			set
			{
				mLoadingState = value;
			}
		}

		#endregion


		public FlatRedBall.Math.Geometry.Polygon Collision
		{
			get
			{
				return mCollision;
			}
		}

        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;

        private FlatRedBall.Math.Geometry.Polygon mCollision;


        /// <summary>
        /// Remembers the layer passed to AddToManagers; it stays null when the wall is added
        /// without a layer.
        /// </summary>
        protected FlatRedBall.Graphics.Layer LayerProvidedByContainer = null;

		public Wall(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public Wall(string contentManagerName, bool addToManagers)
		{


			ContentManagerName = contentManagerName;

			// Runs all setup from the constructor. With addToManagers false, the caller must call
			// AddToManagers later, before Activity runs.
			InitializeEntity(addToManagers);
		}

		protected virtual void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

			

            // The clone gives each wall its own polygon; CollisionFile must already be loaded by
            // the line above.
            mCollision = CollisionFile.Polygons.FindByName("WallCollision").Clone();

			
			
			// Runs before AddToManagers so that rotation is zeroed and the polygon hidden before
			// it is attached.
			PostInitialize();
			if (addToManagers)
			{
				AddToManagers(null);
			}
            
		}

		public virtual void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			// Registers the wall for automatic updates before the children are attached to it.
			FlatRedBall.SpriteManager.AddPositionedObject(this);
			AddToManagersBottomUp(layerToAddTo);
            // Creates the cube model; CustomActivity dereferences it, so Activity must not run
            // before this call.
            CustomInitialize();
            

		}


        
        public virtual void Activity()
		{
			CustomActivity();
			

			

		}

		public virtual void Destroy()
		{
			// Stops automatic updates of the wall first, then releases its pooled slot, its
			// polygon and its model.
			FlatRedBall.SpriteManager.RemovePositionedObject(this);






			// Only a wall marked Used is handed back to WallFactory.
			if (Used)
			IxnoVik.Factories.WallFactory.MakeUnused(this, false);

			if (Collision != null)
			{
				FlatRedBall.Math.Geometry.ShapeManager.Remove(Collision);
			}
			

            CustomDestroy();
		}

		public virtual void PostInitialize ()
		{
			// Rotation is reset to zero on every initialization, so a wall starts unrotated until
			// CurrentState or InterpolateToState changes it.
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0f;
			Collision.Visible = false;
		}

		public virtual void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// Zeroes the transform while attaching, so the polygon keeps its file-space offset
			// relative to the wall; the saved transform is restored afterwards.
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
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mCollision, layerToAddTo);
            // Hidden again here because the polygon is added to the shape manager after
            // PostInitialize first hid it.
            mCollision.Visible = false;
    
            
            if (Collision.Parent == null)
            {
                Collision.AttachTo(this, true);
            }
            
            X = oldPositionX; Y = oldPositionY; Z = oldPositionZ;
			RotationX = oldXFloat; RotationY = oldYFloat; RotationZ = oldZFloat;
		}

        public virtual void ConvertToManuallyUpdated()
        {
            // Brings the attached polygon's absolute position up to date before the SpriteManager
            // stops updating this wall.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            
            
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            // Always stores the latest name, even when the content is already loaded.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Register unload method even if the file is already loaded since it could have been unregistered
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("WallStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }




				bool loadedFromFrb = false;
				if (FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/wall/collisionfile.shcx", ContentManagerName))
				{
					loadedFromFrb = true;
				}
				CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/wall/collisionfile.shcx", ContentManagerName);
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
							FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("WallStaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
					}

				}




				



				CustomLoadStaticContent(contentManagerName);
            }
        }
        /// <summary>
        /// Called on unload. Clearing both flags makes the next LoadStaticContent reload the file
        /// and register the callback again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;









			if (CollisionFile != null)
			{
				CollisionFile.RemoveFromManagers(ContentManagerName != FlatRedBallServices.GlobalContentManager);
				CollisionFile = null;
			}



        }

        /// <summary>
        /// Returns CollisionFile for the name "CollisionFile" and null for any other name.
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
            // The cube is created at the origin with no rotation, scaled to a thin slab of 0.05 ×
            // 0.9 × 0.2; CustomActivity then moves it onto the wall.
            _drawable_batch = GraphicEngine.RenderManager.Instance.AddModel("Models/Meshes/Cube", GraphicEngine.RenderManager.MaterialType.Default, new Microsoft.Xna.Framework.Vector3(0, 0, 0), new Microsoft.Xna.Framework.Vector3(0, 0, 0), new Microsoft.Xna.Framework.Vector3(0.05f, 0.9f, 0.2f));
        
           
        }
		private void CustomActivity()
		{
            // Copies only position and Z rotation each frame, so any X or Y rotation of the wall
            // does not reach the model.
            _drawable_batch.Position = this.Position;
            _drawable_batch.RotationZ = this.RotationZ;
        }
		private void CustomDestroy()
		{
			// Removes the model that CustomInitialize created; the field itself keeps its value.
			GraphicEngine.RenderManager.Instance.RemoveModel(_drawable_batch);
		}
		private static void CustomLoadStaticContent(string contentManagerName)
		{}
        private NorroLor.SPG_ModelDrawableBatch _drawable_batch;
	}
}
