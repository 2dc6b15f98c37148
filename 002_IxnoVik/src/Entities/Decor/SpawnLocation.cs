/*
 * A positioned marker that owns one particle system from the render manager, keeps it at its own X
 * and Y each frame, and plays or pauses it on request. Construction loads static content once per
 * unload cycle, runs PostInitialize to set the effect name to "Spawn", and then, if asked,
 * registers with the sprite manager and runs CustomInitialize. Load must come before
 * PlayParticleEffect, because playing does nothing while no particle exists. Destroy hands the
 * particle back to the render manager. The _is_activated flag stops repeated play calls from
 * restarting the effect until StopParticleEffect clears it.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;
using Color = Microsoft.Xna.Framework.Color;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using FlatRedBall.Math.Splines;

namespace IxnoVik.Entities.Decor
{
	public class SpawnLocation : FlatRedBall.PositionedObject, FlatRedBall.Graphics.IDestroyable
	{
        #region Fields
        /// <summary>
        /// Effect name used by Load. PostInitialize sets it to "Spawn" during construction, so a
        /// value assigned before that is overwritten.
        /// </summary>
        public string ParticleEffect = "Spawn";
        protected IxnoVik.GraphicEngine.SPG_ParticleHandler _particle;
        /// <summary>
        /// True from a successful PlayParticleEffect until the next StopParticleEffect.
        /// CustomInitialize clears it each time the object is added to managers.
        /// </summary>
        protected bool _is_activated;

        private static object mLockObject = new object();
        /// <summary>
        /// Static, so all instances share it. It is set after the first unload registration and
        /// cleared by UnloadStaticContent.
        /// </summary>
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        #endregion

        #region Events
        protected FlatRedBall.Graphics.Layer LayerProvidedByContainer = null;
        // Event run before the properties are customized.
        private void CustomInitialize()
        {
            _is_activated = false;
        }

        private void CustomActivity()
        {
            // Before Load there is no particle, so nothing moves. After Load, the particle follows
            // X and Y and its Z is pinned at 1.0.
            if (_particle != null)
                _particle.SetPosition(new Vector3(Position.X, Position.Y, 1.0f));
        }

        private void CustomDestroy()
        {
            if (_particle != null)
            {
                // Clearing the field lets a later Load create a new system instead of keeping the
                // removed one.
                IxnoVik.GraphicEngine.RenderManager.Instance.RemoveParticle(_particle);
                _particle = null;
            }
        }
        /// <summary>
        /// This is called after the static constructor.
        /// </summary>
        /// <param name="contentManagerName">The content manager used to load this class.</param>
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        public void Load()
        {
            // Load only creates a particle when none exists, so a second call is a no-op.
            if (_particle == null)
            {
                // In FPPBoss mode the system is always "Spawning_effect", whatever ParticleEffect
                // holds, and the field is left unchanged.
                if (IxnoVik.GlobalDataClasses.GlobalDatas.GetCurrentGameMode() == IxnoVik.GlobalDataClasses.GameMode.FPPBoss)
                {
                    _particle = IxnoVik.GraphicEngine.RenderManager.Instance.AddParticlesSystem("Spawning_effect", new Vector3(0.0f, 0.0f, 2.0f));
                    return;
                }

                // In every other mode "Spawning_effect" is replaced by "Spawn", so that effect is
                // only ever built in FPPBoss mode.
                if (ParticleEffect == "Spawning_effect")
                    ParticleEffect = "Spawn";

                // The system is created at (0, 0, 2). The next Activity moves it to this object's
                // X and Y at Z 1.
                _particle = IxnoVik.GraphicEngine.RenderManager.Instance.AddParticlesSystem(ParticleEffect, new Vector3(0.0f, 0.0f, 2.0f));
            }
        }

        public void PlayParticleEffect()
        {
            if (_particle != null && !_is_activated)
            {
                _particle.Play();
                // Only the "Spawn" effect gets its emission direction forced along the object's
                // local right axis, taken from its current rotation.
                if (ParticleEffect == "Spawn")
                    _particle.ForceDirection(RotationMatrix.Right);
                _is_activated = true;
            }
        }

        public void StopParticleEffect()
        {
            if (_particle != null)
            {
                // The system is paused, not removed, so it stays owned here and a later
                // PlayParticleEffect can resume it.
                _particle.Pause();
                _is_activated = false;
            }
        }
        #endregion
        /// <summary>
        /// Static, so every constructor and every LoadStaticContent call overwrites it with the
        /// latest name.
        /// </summary>
        public static string ContentManagerName { get; set; }

        #region Methods

        public SpawnLocation(string contentManagerName) 
			: this(contentManagerName, true)
		{
		}

        public SpawnLocation(string contentManagerName, bool addToManagers)
		{
			ContentManagerName = contentManagerName;
			InitializeEntity(addToManagers);
		}

        /// <summary>
        /// The order is static content first, then PostInitialize defaults, then manager
        /// registration with a null layer when addToManagers is true.
        /// </summary>
        protected virtual void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
			
            PostInitialize();
			if (addToManagers)
			{
				AddToManagers(null);
			}
        }

        public virtual void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // CustomInitialize runs last, so each add to the managers resets _is_activated.
            LayerProvidedByContainer = layerToAddTo;
			FlatRedBall.SpriteManager.AddPositionedObject(this);
            AddToManagersBottomUp(layerToAddTo);
			CustomInitialize();
        }
		
		
		public virtual void Activity ()
		{
			CustomActivity();
		}
        
		public virtual void Destroy ()
		{
            // The object leaves the sprite manager before its particle is released.
            FlatRedBall.SpriteManager.RemovePositionedObject(this);

			
			
			CustomDestroy();
			
		}
		
		
		
		public virtual void PostInitialize ()
		{
            ParticleEffect = "Spawn";  
		}
		
		public virtual void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// We save off the position and rotation so that we can use normal movement to update the
			// position.  This is because of attachments.  Since attachments use relative positioning/rotation
			// we have to set the position/rotation to default and perform updates to have the attachments updated
			// accordingly.  Then, we can restore them after the updates to maintain what the user expects.
			float mRotationX = RotationX;
			float mRotationY = RotationY;
			float mRotationZ = RotationZ;
			float mX = X;
			float mY = Y;
			float mZ = Z;
			X = 0f;
			Y = 0f;
			Z = 0f;
			RotationX = 0f;
			RotationY = 0f;
			RotationZ = 0f;
			X = mX;
			Y = mY;
			Z = mZ;
			RotationX = mRotationX;
			RotationY = mRotationY;
			RotationZ = mRotationZ;
			
		}
		
		
		public virtual void ConvertToManuallyUpdated ()
		{
			
            // Dependencies are brought up to date before the sprite manager stops updating this
            // object automatically.
            this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}

		
		public static void LoadStaticContent (string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			// The flag is checked and set outside the lock. Only the unload registration is
			// guarded.
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
			    lock (mLockObject)
			    {
			        // No unload method is registered for the global content manager.
			        if(!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
			        {
			            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SpawnLocationStaticUnload", UnloadStaticContent);
			            mHasRegisteredUnload = true;
			        }
			    }
				CustomLoadStaticContent(contentManagerName);
			}
		}

        /// <summary>
        /// Clearing both flags makes the next LoadStaticContent run its load steps and register
        /// again.
        /// </summary>
        public static void UnloadStaticContent ()
        {
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		}

		/// <summary>
		/// There are no cases, so every name returns null.
		/// </summary>
		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}

        #endregion
    }
}
