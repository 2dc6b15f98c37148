/*
 * Drives a two-part sliding door: the left and right halves are polygons cloned from "DoorL" and
 * "DoorR" in a shared collision file, and each half has a render model. Load creates the models,
 * applies the entity's transformation matrix to both polygons and records their closed separation.
 * SwitchHit starts a short opening timer. CustomActivity pushes the halves apart along the
 * entity's RotationZ axis while that timer runs and MaxSpread is not reached, then pulls them back
 * slowly with a looping 3D sound until they return to the recorded closed separation. The models
 * copy the polygon positions each frame. Players and enemies are pushed out by the halves, and
 * bullets are passed to ManageCollision.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math.Splines;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.Decor
{
    public class ProgressiveDoor : GenericDecor, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// Tuning values. The speeds are units per second, because each step multiplies them by
        /// TimeManager.SecondDifference. MaxSpread is compared squared against the squared distance
        /// between the halves. PostInitialize writes these same defaults back.
        /// </summary>
        public float OpeningSpeed = 3.0f;
        public float ClosingSpeed = 0.5f;
        public float OpeningTime = 0.15f;
        public float MaxSpread = 14;

        /// <summary>
        /// Created in Load and removed in CustomDestroy. They stay null before Load, so
        /// CustomActivity checks them before use.
        /// </summary>
        private NorroLor.SPG_ModelDrawableBatch _left_door_model;
        private NorroLor.SPG_ModelDrawableBatch _right_door_model;
        /// <summary>
        /// Squared distance between the halves at Load time; closing stops once the spread is no
        /// longer above it. It is 0 until Load runs.
        /// </summary>
        private float _closed_squared_distance;
        /// <summary>
        /// Seconds of opening left. SwitchHit sets it and CustomActivity counts it down.
        /// </summary>
        private float _opening_timer;
        /// <summary>
        /// When true, the timer stops counting down and the closing branch never runs, so the door
        /// keeps whatever state it is in.
        /// </summary>
        public bool DontClose;
        /// <summary>
        /// The closing loop is created once and then paused or resumed instead of being started
        /// again.
        /// </summary>
        private Microsoft.Xna.Framework.Audio.Cue _closing_sound;

        /// <summary>
        /// Used only to position the closing loop through Apply3D.
        /// </summary>
        private Microsoft.Xna.Framework.Audio.AudioListener _listener;
        private Microsoft.Xna.Framework.Audio.AudioEmitter _emitter;


        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;

        private FlatRedBall.Math.Geometry.Polygon mLeftDoorCol;
        public FlatRedBall.Math.Geometry.Polygon LeftDoorCol
        {
            get
            {
                return mLeftDoorCol;
            }
        }
        /// <summary>
        /// Static, so all doors share these. Each InitializeEntity overwrites them from a freshly
        /// cloned polygon, and AddToManagersBottomUp writes them back onto the halves.
        /// </summary>
        private static float LeftDoorColXReset;
        private static float LeftDoorColYReset;
        private static float LeftDoorColZReset;
        private static float LeftDoorColXVelocityReset;
        private static float LeftDoorColYVelocityReset;
        private static float LeftDoorColZVelocityReset;
        private static float LeftDoorColRotationXReset;
        private static float LeftDoorColRotationYReset;
        private static float LeftDoorColRotationZReset;
        private static float LeftDoorColRotationXVelocityReset;
        private static float LeftDoorColRotationYVelocityReset;
        private static float LeftDoorColRotationZVelocityReset;

        private FlatRedBall.Math.Geometry.Polygon mRightDoorCol;
        public FlatRedBall.Math.Geometry.Polygon RightDoorCol
        {
            get
            {
                return mRightDoorCol;
            }
        }
        private static float RightDoorColXReset;
        private static float RightDoorColYReset;
        private static float RightDoorColZReset;
        private static float RightDoorColXVelocityReset;
        private static float RightDoorColYVelocityReset;
        private static float RightDoorColZVelocityReset;
        private static float RightDoorColRotationXReset;
        private static float RightDoorColRotationYReset;
        private static float RightDoorColRotationZReset;
        private static float RightDoorColRotationXVelocityReset;
        private static float RightDoorColRotationYVelocityReset;
        private static float RightDoorColRotationZVelocityReset;

        private void CustomInitialize()
        {
            _closed_squared_distance = 0.0f;
            _opening_timer = 0.0f;

            _emitter = new Microsoft.Xna.Framework.Audio.AudioEmitter(); ;
            _listener = new Microsoft.Xna.Framework.Audio.AudioListener();
        }

        public sealed override void Load()
        {
            // Reads LeftDoorCol and RightDoorCol, so it needs InitializeEntity to have cloned them
            // already. The right model's third vector adds π to the left one's Z value.
            _left_door_model = IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Models/Decors/ProgressiveDoor", IxnoVik.GraphicEngine.RenderManager.MaterialType.EnnemyLambert, (Microsoft.Xna.Framework.Vector3)LeftDoorCol.Position, new Microsoft.Xna.Framework.Vector3(0.0f, 0.0f, 1.5f), new Microsoft.Xna.Framework.Vector3(1.0f));
            _right_door_model = IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Models/Decors/ProgressiveDoor", IxnoVik.GraphicEngine.RenderManager.MaterialType.EnnemyLambert, (Microsoft.Xna.Framework.Vector3)RightDoorCol.Position, new Microsoft.Xna.Framework.Vector3(0.0f, 0.0f, 1.5f + (float)Math.PI), new Microsoft.Xna.Framework.Vector3(1.0f));

            // Folds the entity's transform into each polygon, which moves and turns the halves to
            // match the door's placement.
            LeftDoorCol.TransformationMatrix *= TransformationMatrix;
            RightDoorCol.TransformationMatrix *= TransformationMatrix;

            // Copied after the matrix multiply so each model's RotationZ matches its transformed
            // polygon.
            _left_door_model.RotationZ = LeftDoorCol.RotationZ;
            _right_door_model.RotationZ = RightDoorCol.RotationZ;

            // For example, halves 2 units apart give 4. CustomActivity compares its spread against
            // this value.
            _closed_squared_distance = Microsoft.Xna.Framework.Vector3.DistanceSquared(LeftDoorCol.Position, RightDoorCol.Position);
        }

        private void CustomActivity()
        {
            // Example with the defaults: one hit gives 0.15 s of opening at 3 units/s, so each
            // half moves about 0.45 units out and the gap grows by about 0.9. Closing at 0.5
            // units/s per half takes about 0.9 s to undo that.
            float delta = TimeManager.SecondDifference;
            if (_opening_timer > 0 && !DontClose)
            {
                _opening_timer -= delta;
            }

            float spread = Microsoft.Xna.Framework.Vector3.DistanceSquared(LeftDoorCol.Position, RightDoorCol.Position);
            // Squared distances are compared on both sides; the default MaxSpread of 14 gives a
            // limit of 196.
            if (spread < MaxSpread * MaxSpread && _opening_timer > 0)
            {
                // The axis is the entity's own RotationZ: the left half moves against (cos, sin)
                // and the right half moves along it.
                LeftDoorCol.Position -= OpeningSpeed * new Microsoft.Xna.Framework.Vector3((float)Math.Cos(RotationZ), (float)Math.Sin(RotationZ), 0) * FlatRedBall.TimeManager.SecondDifference;
                RightDoorCol.Position += OpeningSpeed * new Microsoft.Xna.Framework.Vector3((float)Math.Cos(RotationZ), (float)Math.Sin(RotationZ), 0) * FlatRedBall.TimeManager.SecondDifference;
            }
            else if (spread > _closed_squared_distance && !DontClose)
            {
                if (_closing_sound == null)
                {
                    _closing_sound = SP_Game.AudioManager.Play3DLoopSound("Object_Gate_Close");
                }
                else if (_closing_sound.IsPaused)
                {
                    _closing_sound.Resume();
                }

                LeftDoorCol.Position += ClosingSpeed * new Microsoft.Xna.Framework.Vector3((float)Math.Cos(RotationZ), (float)Math.Sin(RotationZ), 0) * FlatRedBall.TimeManager.SecondDifference;
                RightDoorCol.Position -= ClosingSpeed * new Microsoft.Xna.Framework.Vector3((float)Math.Cos(RotationZ), (float)Math.Sin(RotationZ), 0) * FlatRedBall.TimeManager.SecondDifference;

                // The door's 2D X and Y are mapped to the audio space's X and Z, with height set
                // to 0.
                _listener.Position = SP_Game.AudioManager.ListenerPosition;
                _emitter.Position = new Microsoft.Xna.Framework.Vector3(X, 0, Y);

                if (_closing_sound != null)
                {
                    _closing_sound.Apply3D(_listener, _emitter);
                }
            }
            else if (_closing_sound != null && !_closing_sound.IsPaused)
            {
                _closing_sound.Pause();
            }

            if (_left_door_model != null)
            {
                // Runs every frame, so any change to the polygons, including UpDown, reaches the
                // models here.
                _left_door_model.Position = LeftDoorCol.Position;
            }

            if (_right_door_model != null)
            {
                _right_door_model.Position = RightDoorCol.Position;
            }
        }

        /// <summary>
        /// Sets only the height of both halves; their X and Y are not changed.
        /// </summary>
        public void UpDown(float z_value)
        {
            LeftDoorCol.Position.Z = z_value;
            RightDoorCol.Position.Z = z_value;
        }

        /// <summary>
        /// Each hit plays the hit sound at the door, silences the closing loop and resets the timer
        /// to the full OpeningTime. Repeated hits therefore keep the door opening.
        /// </summary>
        public void SwitchHit()
        {
            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(X, 0, Y);
            SP_Game.AudioManager.Play3DSound("Object_Gate_Hit");
            if (_closing_sound != null && !_closing_sound.IsPaused)
            {
                _closing_sound.Pause();
            }
            _opening_timer = OpeningTime;
        }

        private void CustomDestroy()
        {
            if (_closing_sound != null)
            {
                // Stopped immediately and set to null so no looping cue outlives the door.
                _closing_sound.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                _closing_sound = null;
            }

            if (_right_door_model != null)
            {
                IxnoVik.GraphicEngine.RenderManager.Instance.RemoveModel(_right_door_model);
                _right_door_model = null;
            }

            if (_left_door_model != null)
            {
                IxnoVik.GraphicEngine.RenderManager.Instance.RemoveModel(_left_door_model);
                _left_door_model = null;
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        public sealed override void CollideAgainstPlayer(Player playerRef)
        {
            // With the player's mass 0 and the door's mass 1, only the player's shape is pushed
            // out, and the halves stay in place.
            playerRef.PlayerCollision.CollideAgainstMove(RightDoorCol, 0, 1.0f);
            playerRef.PlayerCollision.CollideAgainstMove(LeftDoorCol, 0, 1.0f);
        }

        public sealed override void CollideAgainstBullet(IxnoVik.Entities.Bullets.GenericBullet bullet)
        {
            // Each half is tested on its own, right half first.
            bullet.ManageCollision(RightDoorCol);
            bullet.ManageCollision(LeftDoorCol);
        }
        public sealed override void CollideAgainstEnemy(IxnoVik.Entities.Enemies.BaseEnemy enemy)
        {
            // The door's mass is 1 and the enemy's is 0, so the enemy's collision is moved out
            // while the halves stay in place.
            RightDoorCol.CollideAgainstMove(enemy.Collision, 1.0f, 0);
            LeftDoorCol.CollideAgainstMove(enemy.Collision, 1.0f, 0);
        }


        /// <summary>
        /// Forwards to GenericDecor's static value, which all users of
        /// GenericDecor.ContentManagerName share.
        /// </summary>
        public static string ContentManagerName
        {
            get
            {
                return GenericDecor.ContentManagerName;
            }
            set
            {
                GenericDecor.ContentManagerName = value;
            }
        }

        public ProgressiveDoor(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public ProgressiveDoor(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity(bool addToManagers)
        {
            // The static file must be loaded before the clones below can read from it.
            LoadStaticContent(ContentManagerName);
            // Each door clones its own polygons, so sliding one door never moves the shared shapes
            // in CollisionFile.
            mLeftDoorCol = CollisionFile.Polygons.FindByName("DoorL").Clone();
            mRightDoorCol = CollisionFile.Polygons.FindByName("DoorR").Clone();
            // Records the clones' starting transform and velocities for AddToManagersBottomUp to
            // restore.
            LeftDoorColXReset = LeftDoorCol.X;
            LeftDoorColYReset = LeftDoorCol.Y;
            LeftDoorColZReset = LeftDoorCol.Z;
            LeftDoorColXVelocityReset = LeftDoorCol.XVelocity;
            LeftDoorColYVelocityReset = LeftDoorCol.YVelocity;
            LeftDoorColZVelocityReset = LeftDoorCol.ZVelocity;
            LeftDoorColRotationXReset = LeftDoorCol.RotationX;
            LeftDoorColRotationYReset = LeftDoorCol.RotationY;
            LeftDoorColRotationZReset = LeftDoorCol.RotationZ;
            LeftDoorColRotationXVelocityReset = LeftDoorCol.RotationXVelocity;
            LeftDoorColRotationYVelocityReset = LeftDoorCol.RotationYVelocity;
            LeftDoorColRotationZVelocityReset = LeftDoorCol.RotationZVelocity;
            RightDoorColXReset = RightDoorCol.X;
            RightDoorColYReset = RightDoorCol.Y;
            RightDoorColZReset = RightDoorCol.Z;
            RightDoorColXVelocityReset = RightDoorCol.XVelocity;
            RightDoorColYVelocityReset = RightDoorCol.YVelocity;
            RightDoorColZVelocityReset = RightDoorCol.ZVelocity;
            RightDoorColRotationXReset = RightDoorCol.RotationX;
            RightDoorColRotationYReset = RightDoorCol.RotationY;
            RightDoorColRotationZReset = RightDoorCol.RotationZ;
            RightDoorColRotationXVelocityReset = RightDoorCol.RotationXVelocity;
            RightDoorColRotationYVelocityReset = RightDoorCol.RotationYVelocity;
            RightDoorColRotationZVelocityReset = RightDoorCol.RotationZVelocity;

            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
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
            base.Destroy();
            // The polygons are removed from ShapeManager before CustomDestroy stops the sound and
            // removes the models.
            if (LeftDoorCol != null)
                FlatRedBall.Math.Geometry.ShapeManager.Remove(LeftDoorCol);
            if (RightDoorCol != null)
                FlatRedBall.Math.Geometry.ShapeManager.Remove(RightDoorCol);
            CustomDestroy();
        }
        public override void PostInitialize()
        {
            base.PostInitialize();

            // Overwrites any tuning values a caller set before PostInitialize ran.
            OpeningSpeed = 3.0f;
            ClosingSpeed = 0.5f;
            OpeningTime = 0.15f;
            MaxSpread = 14;

            LeftDoorCol.Visible = false;
            RightDoorCol.Visible = false;
        }
        /// <summary>
        /// The entity transform is zeroed while the polygons are added and reset, then restored.
        /// Unlike the bullet, the polygons are not attached to the entity; Load applies the
        /// entity's matrix to them instead.
        /// </summary>
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldShapeRotationX = this.RotationX;
            float oldShapeRotationY = this.RotationY;
            float oldShapeRotationZ = this.RotationZ;
            float oldShapeX = this.X;
            float oldShapeY = this.Y;
            float oldShapeZ = this.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mLeftDoorCol, layerToAddTo);
            mLeftDoorCol.Visible = false;
            // Puts the half back to its cloned starting position and motion, which clears any
            // sliding from an earlier use.
            LeftDoorCol.X = LeftDoorColXReset;
            LeftDoorCol.Y = LeftDoorColYReset;
            LeftDoorCol.Z = LeftDoorColZReset;
            LeftDoorCol.XVelocity = LeftDoorColXVelocityReset;
            LeftDoorCol.YVelocity = LeftDoorColYVelocityReset;
            LeftDoorCol.ZVelocity = LeftDoorColZVelocityReset;
            LeftDoorCol.RotationX = LeftDoorColRotationXReset;
            LeftDoorCol.RotationY = LeftDoorColRotationYReset;
            LeftDoorCol.RotationZ = LeftDoorColRotationZReset;
            LeftDoorCol.RotationXVelocity = LeftDoorColRotationXVelocityReset;
            LeftDoorCol.RotationYVelocity = LeftDoorColRotationYVelocityReset;
            LeftDoorCol.RotationZVelocity = LeftDoorColRotationZVelocityReset;

            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mRightDoorCol, layerToAddTo);
            mRightDoorCol.Visible = false;
            RightDoorCol.X = RightDoorColXReset;
            RightDoorCol.Y = RightDoorColYReset;
            RightDoorCol.Z = RightDoorColZReset;
            RightDoorCol.XVelocity = RightDoorColXVelocityReset;
            RightDoorCol.YVelocity = RightDoorColYVelocityReset;
            RightDoorCol.ZVelocity = RightDoorColZVelocityReset;
            RightDoorCol.RotationX = RightDoorColRotationXReset;
            RightDoorCol.RotationY = RightDoorColRotationYReset;
            RightDoorCol.RotationZ = RightDoorColRotationZReset;
            RightDoorCol.RotationXVelocity = RightDoorColRotationXVelocityReset;
            RightDoorCol.RotationYVelocity = RightDoorColRotationYVelocityReset;
            RightDoorCol.RotationZVelocity = RightDoorColRotationZVelocityReset;

            this.X = oldShapeX;
            this.Y = oldShapeY;
            this.Z = oldShapeZ;
            this.RotationX = oldShapeRotationX;
            this.RotationY = oldShapeRotationY;
            this.RotationZ = oldShapeRotationZ;
        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
        /// <summary>
        /// Loads the collision file once per load cycle. The unload callback is registered only for
        /// managers other than the global one, and only once until UnloadStaticContent clears the
        /// flag.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ProgressiveDoorStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                var registerUnload = false;
                // registerUnload is true only when this manager had not cached the file before
                // this Load call.
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/progressivedoor/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/progressivedoor/collisionfile.shcx", ContentManagerName);
                if (registerUnload &&
                    ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ProgressiveDoorStaticUnload", UnloadStaticContent);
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
                // The argument is true for any manager other than "Global". Setting CollisionFile
                // to null lets the next InitializeEntity load the file again.
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }
        /// <summary>
        /// Only "CollisionFile" is recognised; any other name gives null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch (memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }
        private object GetMember(string memberName)
        {
            return null;
        }
        /// <summary>
        /// Shared by all ProgressiveDoor instances; the lock guards mHasRegisteredUnload.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

    }
}
