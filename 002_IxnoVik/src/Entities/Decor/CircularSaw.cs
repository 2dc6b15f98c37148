/*
 * Runs a spinning circular-saw hazard that hurts the player and damages enemies on contact,
 * optionally following a named spline from the current gameplay screen. Static content loads a
 * shape file once per load cycle. Each instance clones its Circle1 circle as a hidden collision
 * shape attached to the saw. Load must create the 3D model before Activity runs, because every
 * Activity pass moves the model to the saw's position. Activity advances the spline path, starts a
 * looping 3D saw cue on the first pass and updates its listener and emitter on later passes.
 * Destroy stops the sound, removes the model and removes the collision shape.
 */
using System;
using System.Collections.Generic;

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Math;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using IxnoVik.Entities.Enemies;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework.Audio;

namespace IxnoVik.Entities.Decor
{
	public class CircularSaw : GenericDecor, FlatRedBall.Graphics.IDestroyable
	{
        #region Enums

        // None

        #endregion
        #region Variables

        private static object mLockObject = new object();
        /// <summary>
        /// True once the unload callback is registered with a non-global manager; cleared by
        /// UnloadStaticContent.
        /// </summary>
        private static bool mHasRegisteredUnload = false;

        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// A clone of Circle1 from CollisionFile, so each saw can resize its own circle without
        /// changing the shared file.
        /// </summary>
        private Circle Collision;   // Corresponds to the saw
        private NorroLor.SPG_ModelDrawableBatch _model;

        /// <summary>
        /// Shared by all saws and loaded once per load cycle; it is the source that each instance
        /// clones.
        /// </summary>
        private static ShapeCollection CollisionFile;

        private Spline _spline;
        /// <summary>
        /// Seconds along the current spline; wraps back to zero once it passes the spline duration.
        /// </summary>
        private float _spline_timer;

        private AudioListener _listener;
        private AudioEmitter _emitter;
        /// <summary>
        /// Null until the first Activity pass starts the looping cue, and null again after
        /// CustomDestroy stops it.
        /// </summary>
        private Cue _saw_sound;

        #endregion


        public static string ContentManagerName
        {
            get
            {
                return GenericDecor.ContentManagerName;
            }
            set
            {
                // Stored on GenericDecor, so a set here changes the name for every decor type.
                GenericDecor.ContentManagerName = value;
            }
        }
        public CircularSaw(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }
        /// <summary>
        /// Damage passed to an enemy's HitByPlayer on contact; PostInitialize sets it back to 50.
        /// </summary>
        public float HitPower = 50f;

        public CircularSaw(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            // Requires LoadStaticContent to have filled CollisionFile with a circle named Circle1;
            // the clone gives this saw its own shape.
            Collision = CollisionFile.Circles.FindByName("Circle1").Clone();

            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo) 
        { 
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // CustomInitialize hides the circle and creates the audio emitter and listener, which
            // Activity needs once the looping cue exists.
            CustomInitialize();
        }
        public override void Activity ()
        { 
            base.Activity();
            
            CustomActivity();
        }
        public override void Destroy ()
        { 
            base.Destroy();

            // The circle is removed from the ShapeManager, which holds it separately from the
            // entity.
            if (Collision != null)
            {
                ShapeManager.Remove(Collision);
            }
            
            CustomDestroy();
        }
        public override void PostInitialize ()
        { 
            base.PostInitialize();

            HitPower = 50.0f;
        }
        
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo) 
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The saw's transform is zeroed before the circle is attached with relative offsets,
            // so the circle keeps its file position as its offset from the saw; the transform is
            // restored afterwards.
            float old_rot_x = RotationX;
            float old_rot_y = RotationY;
            float old_rot_z = RotationZ;
            float old_x = X;
            float old_y = Y;
            float old_z = Z;
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            ShapeManager.AddToLayer(Collision, layerToAddTo);

            // The circle is attached only once, so a second call does not re-parent it.
            if (Collision.Parent == null)
            {
                Collision.AttachTo(this, true);
            }
            X = old_x;
            Y = old_y;
            Z = old_z;
            RotationX = old_rot_x;
            RotationY = old_rot_y;
            RotationZ = old_rot_z;
        }
        public override void ConvertToManuallyUpdated ()
        { 
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
        public static void LoadStaticContent (string contentManagerName) 
        { 
            ContentManagerName = contentManagerName;
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("CircularSawStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool shouldLoad = false;
                // shouldLoad records whether this call is the one that brings the file into the
                // named manager.
                if (!FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/decor/circularsaw/collisionfile.shcx", ContentManagerName))
                {
                    shouldLoad = true;
                }
                // Load returns the file already cached in the content manager when one is present,
                // so all saws share a single ShapeCollection.
                CollisionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/decor/circularsaw/collisionfile.shcx", ContentManagerName);
                if (shouldLoad && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("CircularSawStaticUnload", UnloadStaticContent);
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
                // The flag passed is true for any content manager name other than "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }
        /// <summary>
        /// Name-based lookup of static content; it returns null for any name other than
        /// "CollisionFile".
        /// </summary>
        public static object GetStaticMember (string memberName) 
        { 
            switch(memberName)
            {
                case "CollisionFile":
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

        public NorroLor.SPG_ModelDrawableBatch Model
        {
            get { return _model; }
            set { _model = value; }
        }
        public Circle SawCollision
        {
            get { return this.Collision;}
        }
        void CustomInitialize()
		{
            Collision.Visible = false;
            _emitter = new AudioEmitter();
            _listener = new AudioListener();
        }
		void CustomActivity()
		{
            if(_spline != null)
            {
                // Advances by the frame time; for example, with a duration of 4 s, a timer of 3.98
                // plus 0.033 gives 4.013, which passes the duration and resets to 0 rather than
                // carrying the 0.013 over.
                _spline_timer += TimeManager.SecondDifference;

                if (_spline_timer > _spline.Duration){
                    _spline_timer = 0.0f;
                }

                // The spline position overwrites the entity position each frame, so a saw on a
                // spline ignores any other movement.
                Microsoft.Xna.Framework.Vector3 position = _spline.GetPositionAtTime(_spline_timer);
                this.Position = position;
            }

            if (_saw_sound == null)
                _saw_sound = SP_Game.AudioManager.Play3DLoopSound("CircularSaw");
            else
            {
                _listener.Position = SP_Game.AudioManager.ListenerPosition;
                // The game's X/Y plane is mapped onto the audio X/Z plane, with the height fixed
                // at 0.
                _emitter.Position = new Microsoft.Xna.Framework.Vector3(X, 0f, Y);

                if (_saw_sound != null)
                    _saw_sound.Apply3D(_listener, _emitter);
            }

            // Throws if Load has not created the model; this line keeps the drawn model at the
            // saw's position.
            _model.Position = Position;
		}
		void CustomDestroy()
		{
            if (_saw_sound != null)
            {
                // Stopped immediately so the looping cue does not keep playing after the saw is
                // gone.
                _saw_sound.Stop(AudioStopOptions.Immediate);
                _saw_sound = null;
            }
            if (_model != null)
            {
                // The spin is stopped before the model is handed back to the RenderManager and the
                // reference is dropped.
                _model.RotationZVelocity = 0f;
                RenderManager.Instance.RemoveModel(_model);
                _model = null;
            }
		}
        static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        #region Actions

        public override sealed void Load()
        {
            // Creates the model at the current position with zero rotation and unit scale, and
            // gives it a constant Z spin of 10.
            _model = IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Models/Decors/Circular_Saw", RenderManager.MaterialType.EnnemyLambert, Position, new Microsoft.Xna.Framework.Vector3(0, 0, 0), new Microsoft.Xna.Framework.Vector3(1, 1, 1));
            _model.RotationZVelocity = 10.0f;
        }

        public void LoadSpline(String spline_name)
        {
            // An empty name leaves the saw without a path; for any other name the current screen
            // must be a GameplayScreen, or the cast throws.
            if (spline_name != "")
            {
                IxnoVik.Screens.GameplayScreen _gs = (IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;
                // An unknown name sets _spline to null, which stops spline movement in Activity.
                _spline = _gs.SplineList.FindByName(spline_name);

                if (_spline != null)
                {
                    // Velocities and accelerations are computed before any GetPositionAtTime call,
                    // and the timer restarts at the path start.
                    _spline.CalculateVelocities();
                    _spline.CalculateAccelerations();
                    _spline_timer = 0.0f;
                }
            }
        }

        public void Scale(float val)
        {
            // The same value sets both the collision radius and the uniform model scale, so a
            // scale of 2 gives a radius of 2; the model must already be loaded.
            SawCollision.Radius = val;
            _model.SetScale(new Microsoft.Xna.Framework.Vector3(val));
        }

        public override sealed void CollideAgainstPlayer(Player playerRef)
        {

            // Inactive players are ignored; on overlap the player takes a hit.
            if (playerRef.IsActive)
            {
                // player/ennemy collision
                if (Collision.CollideAgainst(playerRef.HitCollision))
                {
                    playerRef.GotHit();
                }
            }
        }
        public override sealed void CollideAgainstEnemy(BaseEnemy enemy)
        {
            // Inactive enemies are ignored; on overlap the enemy is damaged by HitPower, as if the
            // player had hit it.
            if (enemy.IsActive)
            {
                // put aside enemy / enemy collision
                if (Collision.CollideAgainst(enemy.Collision))
                {
                    enemy.HitByPlayer(HitPower);
                }
            }
        }
		#endregion
    }
}
