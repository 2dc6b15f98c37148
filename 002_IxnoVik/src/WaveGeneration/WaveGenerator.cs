using System.Collections.Generic;
using FlatRedBall;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Screens;

namespace IxnoVik.WaveGeneration
{
    /// <summary>
    /// Makes the timed waves of the arcade mode. The run climbs through the steps of a
    /// WaveStepsParams: each step bounds the arcade weight of the enemies on the field, sets how
    /// often waves come and how likely each enemy level is, and tells when the run may go on to the
    /// next step. ActualWaveLevel is the index of the current step (0-based).
    /// </summary>
    public class WaveGenerator
    {
        #region Constants

        /// <summary>
        /// Waves are queued this far ahead, so the spawn gate lights up for its full second before
        /// the first enemy comes out.
        /// </summary>
        private const float SPAWN_DELAY = 1.0f;
        private const float TIME_BETWEEN_SPAWN = 0.5f;
        private const int NB_STEPS = 10;

        #endregion

        #region Fields

        private ArcadeModeScreen _screen;
        private WaveStepsParams _params;

        private int _actual_wave_level;

        private float _wave_timer;
        private float _check_timer;
        private int _nb_waves_since_check;

        private List<Wave> _launched_waves = new List<Wave>();

        #endregion

        #region Properties

        public int ActualWaveLevel
        {
            get { return _actual_wave_level; }
        }

        public WaveStepsParams Params
        {
            get { return _params; }
        }

        private WaveStepParams CurrentStep
        {
            get { return _params.Params[_actual_wave_level]; }
        }

        #endregion

        public WaveGenerator(ArcadeModeScreen screen)
            : this(screen, CreateStageParams(screen.RoomWaves.BackgroundName))
        {
        }

        public WaveGenerator(ArcadeModeScreen screen, WaveStepsParams parameters)
        {
            _screen = screen;
            _params = parameters;

            _actual_wave_level = 0;
            _check_timer = 0.0f;
            _nb_waves_since_check = 0;
            // The first wave comes after the shortest wait of the first step.
            _wave_timer = CurrentStep.MinTimeBetweenWaves;
        }

        #region Refresh

        public void Refresh(float delta_time)
        {
            if (_screen == null || _screen.IsPaused || _screen.RoomFinished || _screen.IsInIntro)
                return;

            // The waves started here are not in the room's list, so they are ticked here until
            // their last enemy is out.
            for (int i = 0; i < _launched_waves.Count; ++i)
            {
                _launched_waves[i].Activity();
                if (!_launched_waves[i].Spawning && _launched_waves[i].NbEnemiesSpawned <= 0)
                {
                    _launched_waves.RemoveAt(i);
                    --i;
                }
            }

            WaveStepParams step = CurrentStep;
            int field_weight = GetFieldWeight();

            _wave_timer -= delta_time;
            _check_timer += delta_time;

            if (_wave_timer <= 0.0f)
            {
                // A full field delays the next waves until enough enemies are down.
                if (field_weight < step.WeigthAllowed)
                {
                    for (int i = 0; i < step.NbSimultaneousWaves; ++i)
                    {
                        if (LaunchWave(step))
                            ++_nb_waves_since_check;
                    }
                }
                _wave_timer = MathHelper.Lerp(step.MinTimeBetweenWaves, step.MaxTimeBetweenWaves, (float)FlatRedBallServices.Random.NextDouble());
            }

            // The run goes one step up once enough waves have come and enough time has passed,
            // provided the player keeps the field light enough.
            if (_nb_waves_since_check >= step.NbWavesBeforeCheck && _check_timer >= step.TimeBeforeCheck)
            {
                if (field_weight <= step.MaxWeightToGoNextStep && _actual_wave_level < _params.Params.Count - 1)
                {
                    ++_actual_wave_level;
                    _screen.UpdateWaveLevel();
                }
                _nb_waves_since_check = 0;
                _check_timer = 0.0f;
            }
        }

        /// <summary>
        /// The screen clears the field when a life is lost: the step count starts again and the
        /// player gets the longest wait of the step before the next wave.
        /// </summary>
        public void OnLifeLost()
        {
            _nb_waves_since_check = 0;
            _check_timer = 0.0f;
            _wave_timer = CurrentStep.MaxTimeBetweenWaves;
        }

        public void Destroy()
        {
            _launched_waves.Clear();
            _screen = null;
        }

        #endregion

        #region Waves

        private int GetFieldWeight()
        {
            int weight = 0;
            for (int i = 0; i < _screen.Enemies.Count; ++i)
            {
                if (_screen.Enemies[i].IsActive)
                    weight += _screen.Enemies[i].GetArcadeWeight();
            }
            return weight;
        }

        /// <summary>
        /// Picks an enemy level by the step's odds, an enemy of that level and a spawn location,
        /// and queues the wave in the screen's WaveManager. Stronger enemies come in smaller
        /// groups: three of level 1, two of level 2, one of level 3.
        /// </summary>
        private bool LaunchWave(WaveStepParams step)
        {
            if (_screen.SpawnLocations.Count == 0)
                return false;

            int level = PickLevel(step);
            List<string> enemies = GetLevelEnemies(level);
            if (enemies.Count == 0)
            {
                level = 1;
                enemies = _params.Level1Enemies;
                if (enemies.Count == 0)
                    return false;
            }

            SpawnLocation location = _screen.SpawnLocations[FlatRedBallServices.Random.Next(_screen.SpawnLocations.Count)];

            Wave wave = new Wave();
            wave.EnemyType = enemies[FlatRedBallServices.Random.Next(enemies.Count)];
            wave.NbEnemiesSpawned = 4 - level;
            wave.TimeBetweenSpawn = TIME_BETWEEN_SPAWN;
            wave.SpawnLocation = location.Name;
            wave.Location = location;
            wave.WaveIndex = _screen.WaveManager.WaveIndex;
            wave.SpawnTime = SPAWN_DELAY;

            _screen.WaveManager.AddWave(wave);
            _launched_waves.Add(wave);
            return true;
        }

        private int PickLevel(WaveStepParams step)
        {
            float total = step.Level_1_Allowed + step.Level_2_Allowed + step.Level_3_Allowed;
            if (total <= 0.0f)
                return 1;

            float pick = (float)FlatRedBallServices.Random.NextDouble() * total;
            if (pick < step.Level_1_Allowed)
                return 1;
            if (pick < step.Level_1_Allowed + step.Level_2_Allowed)
                return 2;
            return 3;
        }

        private List<string> GetLevelEnemies(int level)
        {
            switch (level)
            {
                case 2:
                    return _params.Level2Enemies;
                case 3:
                    return _params.Level3Enemies;
                default:
                    return _params.Level1Enemies;
            }
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Ten steps for the arcade room of a stage. The enemies are those the screen preloads for
        /// that room (GameplayScreen.PreloadArcadeEnemies), sorted into three levels; the steps
        /// raise the allowed weight and the odds of strong enemies, and shorten the waits.
        /// </summary>
        public static WaveStepsParams CreateStageParams(string backgroundName)
        {
            WaveStepsParams parameters = new WaveStepsParams();

            switch (backgroundName)
            {
                case "Stage1Room":
                    parameters.Level1Enemies.AddRange(new string[] { "Chase", "Dodge", "Shoot" });
                    parameters.Level2Enemies.AddRange(new string[] { "Grapin", "Shield", "MissileLauncher" });
                    parameters.Level3Enemies.AddRange(new string[] { "EliteChase" });
                    break;
                case "Stage2Room":
                    parameters.Level1Enemies.AddRange(new string[] { "Chase", "Dodge", "Butterfly" });
                    parameters.Level2Enemies.AddRange(new string[] { "ArmoredChase", "Grapin", "ShootTriple" });
                    parameters.Level3Enemies.AddRange(new string[] { "Snake" });
                    break;
                case "Stage3Room":
                    parameters.Level1Enemies.AddRange(new string[] { "Shoot", "Dodge", "Crawler" });
                    parameters.Level2Enemies.AddRange(new string[] { "ArmoredChase", "Shield" });
                    parameters.Level3Enemies.AddRange(new string[] { "Quadra", "EliteChase" });
                    break;
                case "Stage4Room":
                    parameters.Level1Enemies.AddRange(new string[] { "Chase", "Disloker" });
                    parameters.Level2Enemies.AddRange(new string[] { "EMP_Disloker", "MissileLauncher", "Tanker" });
                    parameters.Level3Enemies.AddRange(new string[] { "Pounder", "Tanker_Shoot" });
                    break;
                case "Stage5Room":
                    parameters.Level1Enemies.AddRange(new string[] { "Shoot", "ArmoredChase", "Kamikaze" });
                    parameters.Level2Enemies.AddRange(new string[] { "ShootTriple", "EMP_Shield" });
                    parameters.Level3Enemies.AddRange(new string[] { "Quadra", "Twin" });
                    break;
                case "Stage6Room":
                    parameters.Level1Enemies.AddRange(new string[] { "Dodge", "ArmoredChase", "Kamikaze", "Crawler" });
                    parameters.Level2Enemies.AddRange(new string[] { "EMP_Disloker", "ShootTriple", "Tanker_Shoot" });
                    parameters.Level3Enemies.AddRange(new string[] { "Twin", "Triangle" });
                    break;
                default:
                    parameters.Level1Enemies.AddRange(new string[] { "Chase", "Dodge" });
                    parameters.Level2Enemies.AddRange(new string[] { "Shoot" });
                    parameters.Level3Enemies.AddRange(new string[] { "EliteChase" });
                    break;
            }

            for (int i = 0; i < NB_STEPS; ++i)
            {
                WaveStepParams step = new WaveStepParams();
                step.WeigthAllowed = 8 + 4 * i;
                step.Level_1_Allowed = 1.0f - 0.07f * i;
                step.Level_2_Allowed = 0.05f * i;
                step.Level_3_Allowed = i < 3 ? 0.0f : 0.04f * (i - 2);
                step.NbSimultaneousWaves = 1 + i / 4;
                step.MinTimeBetweenWaves = 4.0f - 0.25f * i;
                step.MaxTimeBetweenWaves = 7.0f - 0.4f * i;
                step.NbWavesBeforeCheck = 3 + i / 3;
                step.TimeBeforeCheck = 15.0f;
                step.MaxWeightToGoNextStep = step.WeigthAllowed / 2;
                parameters.Params.Add(step);
            }

            return parameters;
        }

        #endregion
    }
}
