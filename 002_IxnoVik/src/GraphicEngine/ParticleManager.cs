using System.Collections.Generic;

namespace IxnoVik.GraphicEngine
{
    /// <summary>
    /// Each instance has a fixed number of particles, with a pointer on the first available
    /// </summary>
    public class SPG_ParticleInstance
    {
        /// <summary>
        /// After Init this holds exactly _size handlers; before Init it is null.
        /// </summary>
        List<SPG_ParticleHandler> _particle_array;
        int _size;

        public List<SPG_ParticleHandler> ParticelArray { get { return _particle_array; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public SPG_ParticleInstance()
        {
            _particle_array = null;
            // With size zero every loop below is skipped, so calls made before Init do nothing and
            // GetNextAvailable returns null; only ParticelArray exposes the null list.
            _size = 0;
        }

        /// <summary>
        /// Initializes the instances of ParticleHandler contained in the particle array
        /// </summary>
        /// <param name="name"> Name of the particle</param>
        /// <param name="size"> Size of an instance (number of similar objects that can be displayed at once)  </param>
        public void Init(string name, int size)
        {
            _size = size;
            _particle_array = new List<SPG_ParticleHandler>();
            for (int i = 0; i < _size; i++)
            {
                _particle_array.Add(new SPG_ParticleHandler()); 
                // Every handler reads the settings for the same name, so one instance holds a
                // single kind of particle.
                _particle_array[i].ReadAllSettings(RenderManager.Instance.GetParticleSystemSettings(name));
                _particle_array[i].KeepAlive = true;
            }

        }

        /// <summary>
        /// Find the first availabe ParticleHandler
        /// </summary>
        /// <returns>ParticleHandler available, null if none was found</returns>
        public SPG_ParticleHandler GetNextAvailable()
        {
            // A linear scan from index 0, so lower handlers are handed out first; callers must
            // handle null when every handler is busy.
            for (int i = 0; i < _size; i++)
            {
                if (_particle_array[i].IsAvailable)
                {
                    return _particle_array[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Calls the update function on all of the ParticleHandler in the instance
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < _size; i++)
            {
                _particle_array[i].Update();
            }
        }

        /// <summary>
        /// Stops all emitters, forces them to stop if they are still active
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < _size; i++)
            {
                _particle_array[i].ForceStop();
            }
        }

        /// <summary>
        /// Unforce all emitters
        /// </summary>
        public void Load()
        {
            for (int i = 0; i < _size; i++)
            {
                // This undoes Clear by calling UnForceStop on the same handlers.
                _particle_array[i].UnForceStop();
            }
        }
    }


    /// <summary>
    /// Container for all the particle instances
    /// </summary>
    public class SPG_ParticlePool
    {
        /// <summary>
        /// Indexed by RenderManager.ParticleType, so the order of Add calls must match the enum's
        /// integer values.
        /// </summary>
        List<SPG_ParticleInstance> _particle_pool_list;

        /// <summary>
        /// Constructor
        /// </summary>
        public SPG_ParticlePool()
        {
            _particle_pool_list = new List<SPG_ParticleInstance>();
        }

        /// <summary>
        /// Add a new type of instance to the pool
        /// </summary>
        /// <param name="name">Name of the particle </param>
        /// <param name="size">Size of the corresponding instance</param>
        public void Add(string name, int size)
        {
            SPG_ParticleInstance pi = new SPG_ParticleInstance();
            // Init runs before the instance joins the pool, so a pooled instance never has a null
            // list.
            pi.Init(name, size);
            _particle_pool_list.Add(pi);
        }

        /// <summary>
        /// Retrieves one available ParticleHandler on a particle instance
        /// </summary>
        /// <param name="index">The type of the wanted instance</param>
        /// <returns>Available ParticleHandler object of the required type, null if none was found</returns>
        public SPG_ParticleHandler GetNextAvailable(RenderManager.ParticleType index)
        {
            // An enum value with no matching Add call throws ArgumentOutOfRangeException from the
            // list indexer.
            return _particle_pool_list[(int)index].GetNextAvailable();
        }

        /// <summary>
        /// Updates all particle instances
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < _particle_pool_list.Count; i++)
            {
                _particle_pool_list[i].Update();
            }
        }

        /// <summary>
        /// Stops all emitters, forces them to stop if they are still active
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < _particle_pool_list.Count; i++)
            {
                _particle_pool_list[i].Clear();
            }
        }

        /// <summary>
        /// Unforce all emitters
        /// </summary>
        public void Load()
        {
            for (int i = 0; i < _particle_pool_list.Count; i++)
            {
                _particle_pool_list[i].Load();
            }
        }
    }
}
