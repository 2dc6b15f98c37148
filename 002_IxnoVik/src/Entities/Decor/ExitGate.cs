/*
 * Places an exit gate: a positioned object with a collision circle cloned from a shared shape
 * file, plus a pod model, a floating arrow, a particle effect and sounds driven through the game's
 * render and audio managers. Construction loads the shape collection once per load cycle, clones
 * the circle, registers the object, attaches the circle and starts the gate inactive with the
 * circle hidden. Load builds the visuals for a normal or bonus room, and Activity keeps them on
 * the gate each frame. Activate, Confirm, UnConfirm and Desactivate switch the active flag, arrow,
 * particle and sounds, and Destroy releases them.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Utilities;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using FlatRedBall.Math;





using IxnoVik.Screens;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Locales;
using IxnoVik.Entities;
using IxnoVik.Entities.Enemies;
using IxnoVik.GraphicEngine;
using IxnoVik.Factories;
using NorroLor;

namespace IxnoVik.Entities.Decor
{
	public class ExitGate : FlatRedBall.PositionedObject, FlatRedBall.Graphics.IDestroyable
	{
		
		static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Shared by all gates; loaded by LoadStaticContent and set to null by UnloadStaticContent.
        /// </summary>
        static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
    
		
		/// <summary>
		/// Each gate's own circle, so attaching and moving it never moves the one held in
		/// CollisionFile.
		/// </summary>
		private FlatRedBall.Math.Geometry.Circle mGateCollision;

		public FlatRedBall.Math.Geometry.Circle GateCollision
		{
			get { return mGateCollision; }
		}
		
		public static string ContentManagerName{get;set;}	
        protected FlatRedBall.Graphics.Layer LayerProvidedByContainer = null;
        static bool IsStaticContentLoaded = false;
        public ExitGate(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        
        public ExitGate(string contentManagerName, bool addToManagers) 
        {
			ContentManagerName = contentManagerName;
            // Called from the constructor, so a subclass override of InitializeEntity runs before
            // that subclass's constructor body.
            InitializeEntity(addToManagers);
        }
		
		
		
		protected virtual void InitializeEntity (bool addToManagers)
		{
            LoadStaticContent(ContentManagerName);
						// Cloning leaves the shared circle in CollisionFile untouched; each gate
						// attaches and moves its own copy.
						mGateCollision = CollisionFile.Circles.FindByName("GateCollision").Clone();
			
            // PostInitialize runs before AddToManagers, so anything it sets is in place when
            // CustomInitialize runs.
            PostInitialize();
            if (addToManagers)
            {
                AddToManagers(null);
            }
        }
        
        
		public virtual void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
            LayerProvidedByContainer = layerToAddTo;
						// Registering with the sprite manager makes the engine update this object,
						// and the circle attached to it, every frame.
						SpriteManager.AddPositionedObject(this);
			AddToManagersBottomUp(layerToAddTo);
            // Runs last, once the circle is attached, because CustomInitialize sets the circle's
            // visibility.
            CustomInitialize();
		}

		
		public virtual void Activity()
		{
			 
			
			CustomActivity();
		}
		
		public virtual void Destroy()
		{
			SpriteManager.RemovePositionedObject(this);
			
			// The circle is removed from the shape manager only if it exists.
			if (GateCollision != null)
			{
				ShapeManager.Remove(GateCollision);
			}
            CustomDestroy();
		}
		
		public virtual void PostInitialize ()
		{
			
		}
		
		public virtual void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
            // We move the instance to (0,0,0) so that the shape will be in the correct position 
            // and we save the position to restore it after we attach it and add it to the manager.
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
			
			ShapeManager.AddToLayer(mGateCollision, layerToAddTo);
			// Attaching only when the circle has no parent means a repeated call does not
			// re-attach it.
			if (mGateCollision.Parent == null)
			{
				// With the gate at the origin and unrotated, attaching with changed relative
				// values keeps the circle's file offset as its relative position: a circle at
				// (3,4) in the file ends at (103,54) once the gate returns to (100,50).
				mGateCollision.AttachTo(this, true);
			}

            // Restore the Shape's position now that everything is attached and managed.
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
			
            
		}
		
		public virtual void ConvertToManuallyUpdated () 
        {
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
			
		}

		public static void LoadStaticContent (string contentManagerName)
		{
						// Stored on every call, even when the shapes are already loaded.
						ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ExitGateStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool shapeCollectionExists = false;
				
						// The flag is true when the file was not yet loaded in this content
						// manager before the Load call below.
						if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/exitgate/collisionfile.shcx", ContentManagerName))
				{
					shapeCollectionExists = true;
				}
				// Loaded each time the guarded body runs, which after an unload means the
				// collision shapes are created again.
				CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/exitgate/collisionfile.shcx", ContentManagerName);
				if (shapeCollectionExists && ContentManagerName != FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ExitGateStaticUnload", UnloadStaticContent);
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
					        if (CollisionFile != null)
            {				
                // We want to re-create the collisions 
                // the next time this class is used:
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
				// Clearing the reference makes the next LoadStaticContent load the file again.
				CollisionFile = null;
					
			}
		}
		/// <summary>
		/// Only "CollisionFile" is recognized; any other name returns null.
		/// </summary>
		public static object GetStaticMember (string memberName)
		{
			switch(memberName)
			{
				
				case  "CollisionFile":
					return CollisionFile;
							}
			return null;
		}	
		object GetMember (string memberName)
		{
			return null;
		}
		
		
		
		
		


        public NorroLor.SPG_ModelDrawableBatch Model
        {
            get { return _model; }
        }

        /// <summary>
        /// The setter changes only the flag; unlike Activate or Desactivate it does not touch the
        /// arrow or the pod lighting.
        /// </summary>
        public bool IsActive
        {
            get { return _is_active; }
            set { _is_active = value; }
        }


        private void CustomInitialize()
        {
            _is_active = false;
            // The circle is hidden, matching the inactive state the gate starts in.
            GateCollision.Visible = _is_active;
        }

        private void CustomActivity()
        {

            if (_model != null)
            {
                // The model is snapped to the gate position every frame, so moving the gate moves
                // its pod.
                _model.Position = Position;
            }

            if (ExitArrow != null)
            {
                ExitArrow.Position = Position;
                // The arrow is reset to the gate position before the lift is added, so the offset
                // never builds up. With the gate at Z 0 it swings between 1.7 and 2.3, one cycle
                // every 2π/5, about 1.26 seconds.
                ExitArrow.Z += 2.0f + (float)Math.Cos(TimeManager.CurrentTime * 5) * 0.3f;
            }
        }

        private void CustomDestroy()
        {

            // Each render resource is removed and its field set to null, so a later Load or
            // Confirm creates new ones instead of reusing removed ones.
            if (_confirm_particle != null)
            {
                RenderManager.Instance.RemoveParticle(_confirm_particle);
                _confirm_particle = null;
            }

            if (_model != null)
            {
                RenderManager.Instance.RemoveModel(_model);
                _model = null;
            }

            if (ExitArrow != null)
            {
                RenderManager.Instance.RemoveModel(ExitArrow);
                ExitArrow = null;
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }


        // Place here vars modifier from edition
        bool _is_active;
        /// <summary>
        /// Created by Load on normal rooms or on demand by Confirm.
        /// </summary>
        SPG_ParticleHandler _confirm_particle;
        SPG_ModelDrawableBatch _model;
        public SPG_ModelDrawableBatch ExitArrow;
        /// <summary>
        /// Last "ExitRay" cue, kept so Confirm does not start another while it plays and UnConfirm
        /// can stop it.
        /// </summary>
        Cue _sound;
        /// <summary>
        /// Cue started by Activate when a power-up drops, kept for StopFallSound.
        /// </summary>
        Cue _fall_sound;

        public void Load(bool bonus_room)
        {

            // Bonus rooms get only the bonus pod, with no arrow or particle system created here.
            if (bonus_room)
            {
                // Each resource is created only if missing, so repeated Load calls reuse what
                // already exists.
                if (_model == null)
                {
                    _model = RenderManager.Instance.AddModel("Models/Decors/Bonus_Pod", RenderManager.MaterialType.NormalMap, new Vector3(X, Y, 0), Vector3.Zero, Vector3.One);
                }
            }
            else
            {


                if (_confirm_particle == null)
                {
                    _confirm_particle = RenderManager.Instance.AddParticlesSystem("Exit_Confirm", Position);
                }

                if (_model == null)
                {
                    _model = RenderManager.Instance.AddModel("Models/Decors/Teleport_Pod", RenderManager.MaterialType.NormalMap, new Vector3(X, Y, 0), Vector3.Zero, Vector3.One);
                    // Self-illumination starts off; Activate and ActivateDontStopMusic turn it on.
                    _model.CurrentSPGModel.EnableSelfIllumeMap(false);
                }

                if (ExitArrow == null)
                {
                    ExitArrow = RenderManager.Instance.AddModel("Models/Decors/Exit_Arrow", RenderManager.MaterialType.Default, new Vector3(X, Y, 1), Vector3.Zero, Vector3.One);
                    // Additive blending adds the arrow's colors to what is behind it.
                    ExitArrow.CurrentSPGModel.BlendState = BlendState.Additive;
                }
                // The arrow stays hidden, even when reused, until Activate or UnConfirm shows it.
                ExitArrow.Visible = false;
            }

        }

        public void Confirm()
        {

            // Created here when Load did not, for example in a bonus room.
            if (_confirm_particle == null)
            {
                _confirm_particle = RenderManager.Instance.AddParticlesSystem("Exit_Confirm", Position);
            }

            if (_confirm_particle != null)
            {
                // Play is only called while the effect is paused, so repeated Confirm calls do not
                // restart it.
                if (_confirm_particle.IsPaused())
                {
                    _confirm_particle.Play(Position);
                }
            }

            // A new "ExitRay" cue starts only when there is none or the previous one has stopped,
            // so repeated calls do not stack sounds.
            if (_sound == null || !_sound.IsPlaying)
            {
                _sound = SP_Game.AudioManager.PlaySound("ExitRay");
            }

            if (ExitArrow != null)
            {
                ExitArrow.Visible = false;
            }
        }

        public void UnConfirm()
        {

            if (_confirm_particle != null)
            {
                _confirm_particle.Cut();
            }


            if (_sound != null)
            {
                // AsAuthored lets the cue end the way it was authored, rather than cutting it off.
                _sound.Stop(AudioStopOptions.AsAuthored);
            }

            if (ExitArrow != null)
            {
                // The arrow is shown again once the gate is no longer confirmed.
                ExitArrow.Visible = true;
            }
        }

        public void ForceUnConfirm()
        {
            // UnConfirm shows the arrow, and ForceUnConfirm then hides it, so the gate ends
            // unconfirmed with the arrow hidden.
            UnConfirm();
            if (ExitArrow != null)
            {
                ExitArrow.Visible = false;
            }
        }

        public void Activate()
        {

            // Spawn un power up
            if (((GameplayScreen)ScreenManager.CurrentScreen).UnlockedItemDisplay != "")
            {
                PowerUpEnemy pu = PowerUpEnemyFactory.CreateNew();
                pu.Model.Visible = false;
                // The enemy's own model is hidden and unloaded; the power-up appears through its
                // Loot, placed on the gate.
                pu.UnloadEnemyModel();
                pu.CurrentMode = BaseEnemy.EnemyMode.Loot;
                pu.X = X;
                pu.Y = Y;
                pu.Z = 50;
                pu.RotationX = 0;
                pu.RotationY = 0;
                pu.RotationZ = 0;
                pu.Activity();
                pu.Loot.Activate();
                pu.Loot.X = X;
                pu.Loot.Y = Y;
                pu.Loot.Z = 50;
                // Starts at Z 50 above the gate with a negative Z velocity, so it moves down
                // toward the gate.
                pu.ZVelocity = -40;
                pu.Loot.Activity();
                // Kept so StopFallSound can stop it later.
                _fall_sound = SP_Game.AudioManager.PlaySound("Item_Fall_01");
            }

            // Marks the gate active, lights the pod and shows the arrow.
            _is_active = true;

            if (_model != null)
            {
                _model.CurrentSPGModel.EnableSelfIllumeMap(true);
            }
            if (ExitArrow != null)
            {
                ExitArrow.Visible = true;
            }


			
            // Music keeps playing in a BonusRoomScreen and is stopped on any other screen.
            if (ScreenManager.CurrentScreen is IxnoVik.Screens.BonusRoomScreen == false)
            {
                ((GameplayScreen)ScreenManager.CurrentScreen).StopMusic();
            }
        }

        public void ActivateDontStopMusic()
        {
            // Same state and visuals as Activate, without the power-up drop, the fall sound or the
            // music change.
            _is_active = true;

            if (_model != null)
            {
                _model.CurrentSPGModel.EnableSelfIllumeMap(true);
            }
            if (ExitArrow != null)
            {
                ExitArrow.Visible = true;
            }
        }

        public void KeepParticle(bool keep)
        {

            if (_confirm_particle != null)
            {
                // Has no effect until a particle system exists, that is after Load on a normal
                // room or after Confirm.
                _confirm_particle.KeepAlive = keep;
            }
        }

        public void Desactivate()
        {
            // Only the flag and the arrow change; the pod's self-illumination stays as Activate
            // left it.
            _is_active = false;

            if (ExitArrow != null)
            {
                ExitArrow.Visible = false;
            }
        }

        public void StopFallSound()
        {
            if (_fall_sound != null)
            {
                // The cue is stopped and cleared only while it is playing; a cue that has already
                // finished stays referenced.
                if (_fall_sound.IsPlaying)
                {
                    _fall_sound.Stop(AudioStopOptions.AsAuthored);
                    _fall_sound = null;
                }
            }
        }
	}
}
