/*
 * Editor data root holding the list of spawn point wave sets.
 */
using System.Collections.Generic;

namespace SpawningEditor
{
    // Spawning data
    public class Spawning
    {
        private List<SpawnPointWaves> _spawn_point_waves_list;

        public List<SpawnPointWaves> SpawnPointWaves 
        {
            get { return _spawn_point_waves_list; }
            set { _spawn_point_waves_list = value; }
        }
        

        public Spawning()
        {
            // The list starts empty rather than null. The setter can still replace it.
            _spawn_point_waves_list = new List<SpawnPointWaves>();
        }
    }


}
