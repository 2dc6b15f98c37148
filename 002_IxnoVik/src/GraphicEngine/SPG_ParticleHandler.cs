using System;
using FlatRedBall;
using Microsoft.Xna.Framework;
using SharedData;
using NorroLor;
using System.Collections.Generic;

namespace IxnoVik.GraphicEngine
{
    // Load and draw particles
    public class SPG_ParticleHandler
    {
        private List<SPG_ParticleDrawableBatch> _particle_batch_list;

        public List<SPG_ParticleDrawableBatch> ParticleBatchList { get { return _particle_batch_list; } }

        /// <summary>
        /// ReadAllSettings accepts at most this many settings. Slots are created once in the
        /// constructor and reused, so a longer list indexes past the list and throws.
        /// </summary>
        public const int MAX_PARTICLE_SYSTEM = 4;
        private int _nb_alive_system = 0;
        private bool[] _finished_counted = new bool[MAX_PARTICLE_SYSTEM];
        /// <summary>
        /// _nb_system counts loaded slots and _nb_alive_system those still counted as playing.
        /// Loops bounded by the alive count touch only slots 0 to alive - 1.
        /// </summary>
        private int _nb_system = 0;
        private bool _available = true;
        private bool _keep_alive = false;
        /// <summary>
        /// Set from outside. RemoveSystem and RemoveAll clear it; Clear leaves it.
        /// </summary>
        private bool _is_used = false;

        public bool IsAvailable { get { return _available; } }

        public bool KeepAlive { get { return _keep_alive; } set { _keep_alive = value; } }

        public bool IsUsed { get { return _is_used; } set { _is_used = value; } }

        public int TotalSystem { get { return _nb_system; } }

        /// <summary>
        /// Loads the particle system.
        /// </summary>
        public SPG_ParticleHandler()
        {
            _particle_batch_list = new List<SPG_ParticleDrawableBatch>(MAX_PARTICLE_SYSTEM);

            for(int i = 0; i < MAX_PARTICLE_SYSTEM; ++i)
                _particle_batch_list.Add(new SPG_ParticleDrawableBatch());
        }

        /// <summary>
        /// Only slot 0 is checked; Pause and UnPause act on all alive slots together.
        /// </summary>
        public bool IsPaused() { return _nb_alive_system > 0 && !_particle_batch_list[0].IsPlaying; }
        /// <summary>
        /// Updates the particle system and remove it when it's done
        /// </summary>
        public void Update()
        {
            // Finished slots are skipped for updating. While the alive count is positive, each
            // finished slot lowers it once per play; with KeepAlive the slot stays
            // loaded for RePlay. Once the count is zero, a finished slot marks the handler
            // available.
            for (int index = 0; index < _nb_system; ++index)
            {
                if (_particle_batch_list[index] != null)
                {
                    if (_particle_batch_list[index].IsFinished)
                    {
                        if (_nb_alive_system > 0 && !_finished_counted[index])
                        {
                            _finished_counted[index] = true;
                            _nb_alive_system--;

                            if (!_keep_alive)
                                RemoveSystem(index);
                        }
                        else if (_nb_alive_system == 0)
                            _available = true;
                    }
                    else
                        _particle_batch_list[index].Update();
                }
            }
        }

        public void SetOrder(float order)
        {
            for (int index = 0; index < _nb_system; ++index)
                _particle_batch_list[index].SpecificSortZ = order;
        }

        public void SetSpecificOrder(Vector3 order)
        {
            for (int index = 0; index < _nb_system; ++index)
            {
                _particle_batch_list[index].SpecificSortX = order.X;
                _particle_batch_list[index].SpecificSortY = order.Y;
                _particle_batch_list[index].SpecificSortZ = order.Z;
            }
        }

        public void ForceDirection(Vector3 direction)
        {
            for (int index = 0; index < _nb_alive_system; ++index)
                _particle_batch_list[index].ForceDirection(ref direction);
        }

        /// <summary>
        /// Plays the particle system
        /// </summary>
        public void Play()
        {
            if (_nb_system > 0) // only if particle are load
            {
                _available = false; // won't be use somewhere else in the code
                // Resets the alive count to the loaded count so Update can count finishes down
                // again. With nothing loaded, Play does nothing and availability is unchanged.
                _nb_alive_system = _nb_system;
                Array.Clear(_finished_counted, 0, _finished_counted.Length);

                // All the system start
                for (int index = 0; index < _nb_alive_system; ++index)
                    _particle_batch_list[index].Play();
            }
        }

        /// <summary>
        /// Plays the particle system at a defined position
        /// </summary>
        /// <param name="pos">Position of the system</param>
        public void Play(Vector3 pos)
        {
            if (_nb_system > 0) // only if particle are load
            {
                _available = false; // won't be use somewhere else in the code
                _nb_alive_system = _nb_system;
                Array.Clear(_finished_counted, 0, _finished_counted.Length);

                // All the system start
                for (int index = 0; index < _nb_alive_system; ++index)
                {
                    // Position is set before Play so the system starts from pos.
                    _particle_batch_list[index].SetPosition(pos);
                    _particle_batch_list[index].Play();
                }
            }
        }

        /// <summary>
        /// Replays the particle system
        /// </summary>
        public void RePlay()
        {
            if (_nb_system > 0) // only if particle are load
            {
                _available = false; // won't be use somewhere else in the code
                _nb_alive_system = _nb_system;
                Array.Clear(_finished_counted, 0, _finished_counted.Length);

                // All the system re-start
                for (int index = 0; index < _nb_alive_system; ++index)
                    _particle_batch_list[index].RePlay();
            }
        }

        /// <summary>
        /// Sets the Pause of the particle system
        /// </summary>
        public void Pause()
        {
            for (int index = 0; index < _nb_alive_system; ++index)
                _particle_batch_list[index].SetPause();
        }

        /// <summary>
        /// Leaves Pause
        /// </summary>
        public void UnPause()
        {
            for (int index = 0; index < _nb_alive_system; ++index)
                _particle_batch_list[index].UnPause();
        }

        public bool IsSystemPaused(int index) { return _particle_batch_list[index].Paused; }

        /// <summary>
        /// Stops the particle system
        /// </summary>
        public void Stop()
        {
            for (int index = 0; index < _nb_alive_system; ++index)
                _particle_batch_list[index].Stop();
        }

        /// <summary>
        /// Unstop the particle system
        /// </summary>
        public void UnForceStop()
        {
            for (int index = 0; index < _nb_system; ++index)
            {
                // Leaves every loaded slot unpaused, unstopped and reset but not playing; the
                // alive count is not changed.
                _particle_batch_list[index].UnPause();
                _particle_batch_list[index].UnStop();
                _particle_batch_list[index].Reset();
            }

            _available = true; // can be use again
        }

        /// <summary>
        /// Stops the particle system even if it's the first launch
        /// </summary>
        public void ForceStop()
        {
            // The loop is bounded by the loaded count, so slots already finished or never started
            // are stopped and cut too.
            for (int index = 0; index < _nb_system; ++index)
            {
                _particle_batch_list[index].UnPause();
                _particle_batch_list[index].Stop();
                _particle_batch_list[index].Cut();
            }
            _available = true; // can be use again
        }

        /// <summary>
        /// Cuts the current particle
        /// </summary>
        public void Cut()
        {
            for (int index = 0; index < _nb_alive_system; ++index)
                _particle_batch_list[index].Cut();
        }

        /// <summary>
        /// Resets the particle system
        /// </summary>
        public void Reset()
        {
            for (int index = 0; index < _nb_alive_system; ++index)
                _particle_batch_list[index].Reset();
        }

        /// <summary>
        /// Sets the position of the particle system
        /// </summary>
        /// <param name="pos">New position</param>
        public void SetPosition(Vector3 pos)
        {
            for (int index = 0; index < _nb_alive_system; ++index)
                _particle_batch_list[index].SetPosition(pos);
        }

        public void AddGlobalPosition(Vector3 global_pos)
        {
            for (int index = 0; index < _nb_alive_system; ++index)
            {
                // The local position is zeroed so placement comes from GlobalPosition.
                _particle_batch_list[index].SetPosition(Vector3.Zero);
                _particle_batch_list[index].ParticleSystem.AddGlobalPosition = true;
                _particle_batch_list[index].ParticleSystem.GlobalPosition = global_pos;
            }
           
            
        }

        /// <summary>
        /// Returns system's settings
        /// </summary>
        /// <param name="index">Index</param>
        public SPG_ParticleSettings GetSettings(int index)
        {
            return _particle_batch_list[index].ParticleSystem.Settings;
        }

        /// <summary>
        /// Sends settings parameters to the particle system.
        /// </summary>
        /// <param name="settings">Particle settings</param>
        /// <param name="index">Index</param>
        public void SetSettings(SPG_ParticleSettings settings, int index)
        {
                // Unlike ReadAllSettings, this does not copy ParticleEffect or call Allocate and
                // InitializeParameters.
                _particle_batch_list[index].ParticleSystem.Settings = settings;
        }

        /// <summary>
        /// Sets the particles with random directions
        /// </summary>
        public void SetNewDirection(float velocity)
        {
            for (int index = 0; index < _nb_alive_system; ++index)
            {
                // Ranges of -1 to 1 on every axis and -velocity to velocity spread particles in
                // all directions; ResetDirection puts the direction ranges back to 0.
                _particle_batch_list[index].ParticleSystem.Settings.MinVelocity = -velocity;
                _particle_batch_list[index].ParticleSystem.Settings.MaxVelocity = velocity;
                _particle_batch_list[index].ParticleSystem.Settings.MinHorizontalDirection = -1;
                _particle_batch_list[index].ParticleSystem.Settings.MaxHorizontalDirection = 1;
                _particle_batch_list[index].ParticleSystem.Settings.MinDepthDirection = -1;
                _particle_batch_list[index].ParticleSystem.Settings.MaxDepthDirection = 1;
                _particle_batch_list[index].ParticleSystem.Settings.MinVerticalDirection = -1;
                _particle_batch_list[index].ParticleSystem.Settings.MaxVerticalDirection = 1;
            }
        }

        /// <summary>
        /// Sets the particles with standard directions
        /// </summary>
        public void ResetDirection(float velocity)
        {
            for (int index = 0; index < _nb_alive_system; ++index)
            {
                _particle_batch_list[index].ParticleSystem.Settings.MinVelocity = -velocity;
                _particle_batch_list[index].ParticleSystem.Settings.MaxVelocity = velocity;
                _particle_batch_list[index].ParticleSystem.Settings.MinHorizontalDirection = 0;
                _particle_batch_list[index].ParticleSystem.Settings.MaxHorizontalDirection = 0;
                _particle_batch_list[index].ParticleSystem.Settings.MinDepthDirection = 0;
                _particle_batch_list[index].ParticleSystem.Settings.MaxDepthDirection = 0;
                _particle_batch_list[index].ParticleSystem.Settings.MinVerticalDirection = 0;
                _particle_batch_list[index].ParticleSystem.Settings.MaxVerticalDirection = 0;
            }
        }
        
        /// <summary>
        /// Gets if the system is over
        /// </summary>
        public bool IsOver() { return _nb_alive_system == 0; }

        /// <summary>
        /// Reads a list of SPG_ParticleSettings by loading all the particle system needed
        /// </summary>
        /// <param name="settings_list">List of particle settings</param>
        public void ReadAllSettings(List<SPG_ParticleSettings> settings_list)
        {
            // Call this on an empty handler. AddSytem loads slot _nb_alive_system while settings
            // go to slot index, so both must start at 0. An empty list loads nothing and sets the
            // loaded count to the current alive count.
            for (int index = 0; index < settings_list.Count; ++index)
            {
                AddSytem();
                _particle_batch_list[index].ParticleSystem.Settings = settings_list[index];
                _particle_batch_list[index].ParticleSystem.ParticleEffect = settings_list[index].ParticleEffect;
                _particle_batch_list[index].ParticleSystem.Allocate();
                _particle_batch_list[index].ParticleSystem.InitializeParameters();
            }

            _nb_system = _nb_alive_system;
        }

        private void AddSytem()
        {
            // Registering with SpriteManager makes FlatRedBall draw the batch every frame until
            // RemoveDrawableBatch.
            _particle_batch_list[_nb_alive_system].LoadContent();
            SpriteManager.AddDrawableBatch(_particle_batch_list[_nb_alive_system]);
            _finished_counted[_nb_alive_system] = false;
            ++_nb_alive_system;
        }

        private void RemoveSystem(int index)
        {
            _particle_batch_list[index].Destroy();
            _particle_batch_list[index].ParticleSystem.Dispose();
            SpriteManager.RemoveDrawableBatch(_particle_batch_list[index]);

            // Update lowers the alive count before calling this, so the condition holds only on
            // the last removal. The handler is then reset for reuse and the global particle system
            // count drops by one.
            if (_nb_alive_system == 0)
            {
                _nb_system = 0;
                _available = true;
                _is_used = false;
                RenderManager.Instance.NbParticleSystem -= 1;
            }
        }

        public void RemoveAll()
        {
            for (int index = 0; index < _nb_system; ++index)
            {
                _particle_batch_list[index].Destroy();
                _particle_batch_list[index].ParticleSystem.Dispose();
                SpriteManager.RemoveDrawableBatch(_particle_batch_list[index]);
            }

            _nb_alive_system = 0;
            _nb_system = 0;
            _available = true;
            _is_used = false;
        }

        public void Dispose()
        {
            // Only disposes the systems; the batches stay registered with SpriteManager and the
            // counts stay as they are.
            for (int index = 0; index < _nb_system; ++index)
                _particle_batch_list[index].ParticleSystem.Dispose();
        }

        public void Clear()
        {
            for (int index = 0; index < _nb_system; ++index)
            {
                // Unlike RemoveAll, Clear sets AllowDestroy to false before Destroy, does not
                // Dispose the systems and leaves IsUsed unchanged.
                _particle_batch_list[index].ParticleSystem.AllowDestroy = false;
                _particle_batch_list[index].Destroy();
                SpriteManager.RemoveDrawableBatch(_particle_batch_list[index]);
            }

            _nb_alive_system = 0;
            _nb_system = 0;
            _available = true;
        }
    }
}
