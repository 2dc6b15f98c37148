/*
 * Holds a spawn point name with its list of spawn waves. The constructor gives an empty name and
 * an empty list, so neither is null until a setter assigns one.
 */
using System.Collections.Generic;

namespace SpawningEditor
{
    public class SpawnPointWaves
    {
        string _spawn_point;
        public string SpawnPoint
        {
            get { return _spawn_point; }
            set { _spawn_point = value; }
        }

        List<SpawnWave> _waves_list;

        public List<SpawnWave> SpawnWaves
        {
            get { return _waves_list; }
            set { _waves_list = value; }
        }

        /// <summary>
        /// parameterless constructor
        /// </summary>
        public SpawnPointWaves()
        {
            _spawn_point = "";
            _waves_list = new List<SpawnWave>();
        }
    } //end of SpawnPointWaves class
}
