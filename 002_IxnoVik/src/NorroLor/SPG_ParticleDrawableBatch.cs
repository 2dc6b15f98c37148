/*
 * Wraps a particle system and its emitter as a positioned object that the engine can draw as a
 * batch. Play or RePlay starts a run. Each Update call then advances the timer and either moves
 * the emitter along a ballistic path or adds particles at a fixed point, and it ends the run once
 * lifetime plus duration has passed or the system sets AllowDestroy. Draw renders only during a
 * run that has not finished. Update also computes the sort keys that the engine reads through
 * IDrawableBatch, from Z and the SpecificSort offsets.
 */
using System;
using FlatRedBall.Graphics;
using FlatRedBall;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorroLor {
    public class SPG_ParticleDrawableBatch : PositionedObject, IDrawableBatch {
        public struct SPG_ParticleSystemStruct {
            public SPG_ParticleSystem _system;
            public SPG_ParticleEmitter _emitter;
        }
        private SPG_ParticleSystemStruct _particle_system_struct;
        public SPG_ParticleSystem ParticleSystem {
            get {
                return _particle_system_struct._system;
            }
            set {
                _particle_system_struct._system = value;
            }
        }
        public SPG_ParticleEmitter ParticleEmitter {
            get {
                return _particle_system_struct._emitter;
            }
            set {
                _particle_system_struct._emitter = value;
            }
        }
        /// <summary>
        /// Seconds since the last Reset or RePlay, counted only while playing and not Paused; it
        /// drives both the emitter trajectory and the lifetime checks.
        /// </summary>
        private float _timer;
        public float Timer {
            get {
                return _timer;
            }
            set {
                _timer = value;
            }
        }
        private float _alpha;
        private float _beta;
        /// <summary>
        /// Offset set by SetPosition, added to the system's InitialPosition wherever particles, the
        /// emitter or Position are placed.
        /// </summary>
        private Vector3 _current_position;
        private Vector3 _new_position;

        /// <summary>
        /// True from Play or RePlay until the run finishes, Cut or Destroy is called.
        /// </summary>
        private bool _play;
        public bool IsPlaying {
            get {
                return _play;
            }
        }
        private bool _is_finished;
        public bool IsFinished {
            get {
                return _is_finished;
            }
            set {
                _is_finished = value;
            }
        }
        /// <summary>
        /// While Paused, ParticleSystem.Update still runs, but the timer, emitter movement,
        /// emission and Position stop changing.
        /// </summary>
        public bool Paused;
        private bool _was_paused;

        public float SpecificSortX;
        public float SpecificSortY;
        public float SpecificSortZ;
        private float _x_sort;
        private float _y_sort;
        private float _z_sort;

        /// <summary>
        /// Explicit implementations keep the engine's sort values apart from the PositionedObject
        /// X, Y and Z. Update writes them, and Destroy resets them.
        /// </summary>
        float IDrawableBatch.X {
            get {
                return _x_sort;
            }
            set {
                _x_sort = value;
            }
        }
        float IDrawableBatch.Y {
            get {
                return _y_sort;
            }
            set {
                _y_sort = value;
            }
        }
        float IDrawableBatch.Z {
            get {
                return _z_sort;
            }
            set {
                _z_sort = value;
            }
        }

        private Vector3 _batch_position;

        /// <summary>
        /// Returning false means the engine does not call Update by itself, so the owner must call
        /// it each frame.
        /// </summary>
        public bool UpdateEveryFrame {
            get { return false; }
        }


        public SPG_ParticleDrawableBatch() {
            _timer = 0.0f;
            _alpha = 0.0f;
            _beta = 0.0f;
            _play = false;
            _is_finished = false;

            _particle_system_struct = new SPG_ParticleSystemStruct();
            _particle_system_struct._system = new SPG_ParticleSystem();
            _particle_system_struct._emitter = new SPG_ParticleEmitter();
            _x_sort = 0.0f;
            _y_sort = 0.0f;
            _z_sort = 0.0f;

            _new_position = Vector3.Zero;
            _batch_position = Vector3.Zero;

            Paused = false;
            _was_paused = false;

            // Cleared here because the finish check in Update treats AllowDestroy as a request to
            // end the run at once.
            ParticleSystem.AllowDestroy = false;
            SpecificSortX = 0.0f;
            SpecificSortY = 0.0f;
            SpecificSortZ = 0.0f;
        }
        public void LoadContent() {
            _particle_system_struct._system.Initialize();
        }
        public void Draw(Camera camera) {
            if (_play && !_is_finished) {
                ParticleSystem.Draw();
            }
        }
        /// <summary>
        /// Returns the angle of the vector (value_1, value_2) in the range (-pi/2, 3pi/2]. Example:
        /// (-1, 1) gives atan(-1) = -pi/4, plus pi for the negative value_1, which is 3pi/4. A zero
        /// value_1 gives pi/2 for a positive value_2 and -pi/2 otherwise, including (0, 0).
        /// </summary>
        private float UpdateAngle(float value_1, float value_2) {
            float new_angle = 0.0f;
            if (value_1 != 0) {
                new_angle = (float)Math.Atan(value_2 / value_1);
            }
            else {
                if (value_2 > 0)
                    new_angle = MathHelper.PiOver2;
                else
                    new_angle = -MathHelper.PiOver2;
            }
            if (value_1 < 0)
                new_angle += (float)Math.PI;

            return new_angle;
        }
        /// <summary>
        /// Nothing in this class clears ForceDirection once it is set.
        /// </summary>
        public void ForceDirection(ref Vector3 direction) {
            ParticleSystem.ForceDirection = true;
            ParticleSystem.ParticleDirection = direction;
        }
        public void Update() {
            
            if (_play && !_is_finished) {
                ParticleSystem.Update();
                if (!Paused) {
                    _timer += TimeManager.SecondDifference;
                    if (ParticleSystem.Settings.UseEmitter) {
                        //We need to calculate the horizontal and vertical directions of the emitter
                        _alpha = UpdateAngle(ParticleSystem.Settings.EmitterDirection.X, ParticleSystem.Settings.EmitterDirection.Z);
                        _beta = UpdateAngle(ParticleSystem.Settings.EmitterDirection.Y, ParticleSystem.Settings.EmitterDirection.Z);

                        // Ballistic path from the emitter start. Example: velocity 10, direction
                        // (1, 0, 1), gravity Z -9.8 with sensitivity 1 give alpha = pi/4 and beta
                        // = pi/2. At t = 1 that is X about 7.07, Y about 0 and Z = -4.9 + 7.07,
                        // about 2.17.
                        _new_position.X = ParticleSystem.Settings.EmitterVelocity * (float)Math.Cos(_alpha) * _timer;
                        _new_position.Y = ParticleSystem.Settings.EmitterVelocity * (float)Math.Cos(_beta) * _timer;
                        _new_position.Z = (0.5f * ParticleSystem.Settings.Gravity.Z * ParticleSystem.Settings.GravitySensitivity * _timer * _timer)
                            + (ParticleSystem.Settings.EmitterVelocity * _timer * (float)Math.Sin(_alpha));

                        // The emitter's absolute position is the trajectory offset plus the
                        // initial position plus the SetPosition offset.
                        ParticleSystem.Settings.EmitterPositionX = _new_position.X + ParticleSystem.Settings.InitialPosition.X + _current_position.X;
                        ParticleSystem.Settings.EmitterPositionY = _new_position.Y + ParticleSystem.Settings.InitialPosition.Y + _current_position.Y;
                        ParticleSystem.Settings.EmitterPositionZ = _new_position.Z + ParticleSystem.Settings.InitialPosition.Z + _current_position.Z;
                        ParticleEmitter.UpdateEmitter(ParticleSystem);
                    }
                    else {
                        // A negative Lifetime emits forever. Otherwise one particle is added per
                        // Update call until the timer reaches Lifetime.
                        if (ParticleSystem.Settings.Lifetime < 0 || _timer < ParticleSystem.Settings.Lifetime) {
                            ParticleSystem.AddParticle(ParticleSystem.Settings.InitialPosition + _current_position);
                        }
                    }
                    // Position follows the start point, not the moving emitter.
                    _batch_position = ParticleSystem.Settings.InitialPosition;
                    Vector3.Add(ref _batch_position, ref _current_position, out Position);
                }
                // With Lifetime 2 and Duration 1, the run ends on the first Update after 3
                // seconds. A Lifetime of zero or less never ends by time, only through
                // AllowDestroy, which is reset so the next run is not cut short.
                if ((ParticleSystem.Settings.Lifetime > 0 && _timer > ParticleSystem.Settings.Lifetime + ParticleSystem.Settings.Duration) || ParticleSystem.AllowDestroy) {
                    _is_finished = true;
                    _play = false;
                    ParticleSystem.AllowDestroy = false;
                }
                // A negative Z pins the Z sort key to 10 and leaves the X and Y keys at their last
                // values.
                if (Z >= 0) {
                    _z_sort = Z + ParticleSystem.GlobalPosition.Z + 0.04f + SpecificSortZ;
                    _y_sort = SpecificSortY;
                    _x_sort = SpecificSortX;
                }
                else
                    _z_sort = 10;
            }
        }
        public void SetPosition(Vector3 pos) {
            _current_position = pos;
        }
        /// <summary>
        /// Rewinds the timer, moves the emitter back to its start when one is used, and
        /// reinitializes the system.
        /// </summary>
        public void Reset() {
            _timer = 0.0f;
            if (ParticleSystem.Settings.UseEmitter) {
                _particle_system_struct._emitter.Timer = 0.0f;
                _particle_system_struct._emitter.TimeLeftOver = 0.0f;
                ParticleSystem.Settings.EmitterPosition = ParticleSystem.Settings.InitialPosition + _current_position;
                ParticleEmitter.PreviousPosition = ParticleSystem.Settings.InitialPosition + _current_position;
            }
            ParticleSystem.ReInitialize();
        }
        public void Play() {
            Reset();
            _play = true;
            Paused = false;
            _is_finished = false;
            ParticleSystem.AllowDestroy = false;
        }
        /// <summary>
        /// Same as Play except that the system is not reinitialized, so its current particles are
        /// kept.
        /// </summary>
        public void RePlay() {
            _timer = 0.0f;
            if (ParticleSystem.Settings.UseEmitter) {
                _particle_system_struct._emitter.Timer = 0.0f;
                _particle_system_struct._emitter.TimeLeftOver = 0.0f;
                ParticleSystem.Settings.EmitterPosition = ParticleSystem.Settings.InitialPosition + _current_position;
                ParticleEmitter.PreviousPosition = ParticleSystem.Settings.InitialPosition + _current_position;
            }
            _play = true;
            Paused = false;
            _is_finished = false;
            ParticleSystem.AllowDestroy = false;
        }
        public void SetPause() {
            Paused = true;
        }
        public void UnPause() {
            Paused = false;
        }
        /// <summary>
        /// Stop sets Paused and also the system's Stop flag; UnStop clears both.
        /// </summary>
        public void Stop() {
            Paused = true;
            ParticleSystem.Stop = true;
        }
        public void UnStop() {
            Paused = false;
            ParticleSystem.Stop = false;
        }
        /// <summary>
        /// Ends playback and rewinds, but leaves IsFinished as it was.
        /// </summary>
        public void Cut() {
            _play = false;
            Reset();
        }
        /// <summary>
        /// Clears the playing state and sort keys only; the system and emitter objects are kept.
        /// </summary>
        public void Destroy() {
            _play = false;
            _is_finished = false;
            _x_sort = 0;
            _y_sort = 0;
            _z_sort = 0;
        }
    }
}
