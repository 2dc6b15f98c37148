/*
 * Holds the settings for one spawn wave as plain mutable values. Each property reads or writes its
 * backing field directly, with no validation or side effects.
 */
namespace SpawningEditor
{
    public class SpawnWave
    {
        float _start_time;
        float _time_between_spawn;
        string _enemy_type;
        int _nb_enemies;
        int _wave_index;
        string _spline;

        public float StartTime
        {
            get
            {
                return _start_time;
            }
            set
            {
                _start_time = value;
            }
        }

        public float TimeBetweenSpawn
        {
            get
            {
                return _time_between_spawn;
            }
            set
            {
                _time_between_spawn = value;
            }
        }

        public string EnemyType
        {
            get
            {
                return _enemy_type;
            }
            set
            {
                _enemy_type = value;
            }
        }

        /// <summary>
        /// No range check is made, so a zero or negative enemy count is stored exactly as given.
        /// </summary>
        public int NbEnemies
        {
            get
            {
                return _nb_enemies;
            }
            set
            {
                _nb_enemies = value;
            }
        }

        public int WaveIndex
        {
            get
            {
                return _wave_index;
            }
            set
            {
                _wave_index = value;
            }
        }

        /// <summary>
        /// Spline is null until a value is assigned, so code that reads it must handle the null
        /// case.
        /// </summary>
        public string Spline
        {
            get
            {
                return _spline;
            }
            set
            {
                _spline = value;
            }
        }

        /// <summary>
        /// A new wave starts at time 0.0, spawns two "Chase" enemies 1.0 apart and has wave index
        /// 0.
        /// </summary>
        public SpawnWave()
        {
            _start_time = 0.0f;
            _time_between_spawn = 1.0f;
            _enemy_type = "Chase";
            _nb_enemies = 2;
            _spline = null;
            _wave_index = 0;
        }
    }
}
