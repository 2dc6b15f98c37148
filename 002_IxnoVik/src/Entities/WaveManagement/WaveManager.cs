/*
 * Schedules enemy waves over time and spawns them at named spawn locations. InitValues loads waves
 * and spawn locations after construction. Each frame, Activity advances a timer and spawns every
 * wave of the current wave index whose SpawnTime has passed, showing a spawn location's particle
 * effect just before. While no enemies are alive, it skips long gaps and moves on to the next wave
 * index. CheckEnemiesCount sets the pause flag that holds the timer when too many enemy models are
 * on screen. Construction registers the object with SpriteManager and reads the current screen as
 * a GameplayScreen, which the per-frame code then uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall.Content;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;

using FlatRedBall.Math.Geometry;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using Math = System.Math;

namespace IxnoVik.Entities.WaveManagement
{
    public class WaveManager : PositionedObject, IDestroyable
    {
        /// <summary>
        /// Seconds of warning: a spawn location's particle effect starts this long before a wave's
        /// SpawnTime, and fast-forwarding always stops this far before the next spawn.
        /// </summary>
        private const float TimeGateActivatedBeforeSpawn = 1.0f;

        /// <summary>
        /// Per-mode minimum gap, selected in CustomActivity; a gap to the next spawn no longer than
        /// this plus TimeGateActivatedBeforeSpawn plays out in real time instead of being skipped.
        /// </summary>
        const float MAX_TIME_WITHOUT_ENEMIES_ATTACK_MODE = 5;
        const float MAX_TIME_WITHOUT_ENEMIES_SURVIVE_MODE = 0.5f;
        const float MAX_TIME_WITHOUT_ENEMIES_DEFENSE_MODE = 1.0f;

        /// <summary>
        /// Shared by all instances; the lock guards registering the unload callback with the
        /// content manager.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        protected Layer LayerProvidedByContainer;

        private float _timer;
        private Player _player_ref;
        private Polygon _wander_zone;
        private List<Wave> _waves = new List<Wave>();
        private List<SpawnLocation> _spawn_locations = new List<SpawnLocation>();

        /// <summary>
        /// Only waves whose WaveIndex equals this value are checked for spawning.
        /// </summary>
        private int _current_wave_index;

        private bool _pause;

        /// <summary>
        /// Counts only waves added through InitValues; AddWave leaves it unchanged and Clear resets
        /// it to zero.
        /// </summary>
        private int _nb_total_waves;

        public static string ContentManagerName
        {
            get;
            set;
        }

        public WaveManager(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public WaveManager(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;
            InitializeEntity(addToManagers);
        }

        protected virtual void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            PostInitialize();
            if (addToManagers)
            {
                AddToManagers(null);
            }
        }

        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);
            AddToManagersBottomUp(layerToAddTo);
            // CustomInitialize calls Clear, so InitValues must be called after construction or its
            // data is wiped.
            CustomInitialize();
        }

        public virtual void Activity()
        {
            CustomActivity();
        }

        public virtual void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);

            CustomDestroy();
        }

        public virtual void PostInitialize()
        {
        }

        public virtual void AddToManagersBottomUp(Layer layerToAddTo)
        {
            // Position and rotation are saved, zeroed and restored with nothing in between, so the
            // object ends with the same values it started with.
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

            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }

        public virtual void ConvertToManuallyUpdated()
        {
            // Dependencies are updated before the object leaves automatic updating, so its
            // position is current at that point.
            ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload callback is registered once, and not for the global content
                    // manager; UnloadStaticContent clears both flags so that the next load
                    // registers it again.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("WaveManagerStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            return null;
        }

        public int NbTotalWaves
        {
            get
            {
                return _nb_total_waves;
            }
        }

        public int NbWavesLeft
        {
            get
            {
                // Includes waves of later indices; a wave is removed from the list when it spawns.
                return _waves.Count;
            }
        }

        public bool Pause
        {
            get
            {
                return _pause;
            }
            set
            {
                _pause = value;
            }
        }

        private GameplayScreen _gm = null;

        public List<Wave> Waves
        {
            get
            {
                return _waves;
            }
        }

        public int WaveIndex
        {
            get
            {
                return _current_wave_index; 
            }
            set
            {
                // Changing the index drops every remaining wave of the old index without spawning
                // it. Example: waves with indices {0,0,1} at index 0, set to 1, leaves {1} and
                // resets the timer to zero.
                if (_current_wave_index != value)
                {
                    for (int i = 0; i < _waves.Count; ++i)
                    {
                        
                        if (_waves[i].WaveIndex == _current_wave_index)
                        {
                            _waves.RemoveAt(i);
                            // Stepping back re-checks the element that shifted into slot i after
                            // the removal.
                            --i;
                        }
                    }   
                    _current_wave_index = value;
                    _timer = 0; 
                }
            }
        }
        
        private void CustomInitialize()
        {
            Clear();

            // The cast throws if the current screen is not a GameplayScreen; _gm supplies the
            // enemy list and the pause and intro state every frame.
            _gm = (GameplayScreen) ScreenManager.CurrentScreen;
        }

        public void Clear()
        {
            _current_wave_index = 0;
            _timer = 0;
            _pause = false;
            _nb_total_waves = 0;

            _player_ref = null;
            _wander_zone = null;
            _waves.Clear();
            _spawn_locations.Clear();
        }

        private void CustomActivity()
        {
            // Runs before the pause test because it is what sets _pause, so a pause decided here
            // stops the timer on this same frame.
            CheckEnemiesCount();

            if (TimeManager.SecondDifference == 0 || _pause)
                return;

            // SpawnTime is therefore measured in unpaused seconds since the current index started.
            _timer += TimeManager.SecondDifference;

            bool has_wave_left = false;
            // 1000 means no unspawned wave of the current index; otherwise it ends as the smallest
            // time left until a SpawnTime.
            float earlier_spawn = 1000;

            for (int i = 0; i < _waves.Count; ++i)
            {
                if (_waves[i].WaveIndex == _current_wave_index)
                {
                    has_wave_left = true;

                    if (_timer >= _waves[i].SpawnTime)
                    {
                        Vector3 spawn_pos = new Vector3(0);
                        for (int j = 0; j < _spawn_locations.Count; ++j)
                        {
                            // If no location name matches, the wave spawns at the origin.
                            if (_spawn_locations[j].Name.Equals(_waves[i].SpawnLocation))
                            {
                                spawn_pos = _spawn_locations[j].Position;
                                break;
                            }
                        }
                       
                        GlobalDatas.Instance.CurrentDatas.EncounterEnemy(_waves[i].EnemyType);

                        _waves[i].Spawn(spawn_pos, _player_ref, _wander_zone);
                        // i is not decremented, so the wave that shifts into slot i is skipped
                        // this frame and checked on the next one.
                        _waves.RemoveAt(i);
                    }
                    else
                    {
                        // Example: with SpawnTime 10, PlayParticleEffect is called every frame
                        // from timer 9 until the wave spawns.
                        float activationTime = _waves[i].SpawnTime - TimeGateActivatedBeforeSpawn;
                        if (_timer >= activationTime)
                        {
                            for (int j = 0; j < _spawn_locations.Count; ++j)
                            {
                                if (_spawn_locations[j].Name.Equals(_waves[i].SpawnLocation))
                                {
                                    _spawn_locations[j].PlayParticleEffect();

                                    break;
                                }
                            }
                        }
                        if (_waves[i].SpawnTime - _timer < earlier_spawn)
                            earlier_spawn = _waves[i].SpawnTime - _timer;
                    }
                }
            }

            // Modes not listed leave the gate at zero.
            float time_gate = 0;
            switch (GlobalDatas.GetCurrentGameMode())
            {
                case GameMode.Survival:
                    time_gate = MAX_TIME_WITHOUT_ENEMIES_SURVIVE_MODE;
                    break;
                case GameMode.Defense:
                    time_gate = MAX_TIME_WITHOUT_ENEMIES_DEFENSE_MODE;
                        break;
                case GameMode.Attack:
                    time_gate = MAX_TIME_WITHOUT_ENEMIES_ATTACK_MODE;
                    break;
            }

            // Example in Attack mode: timer 2 and next SpawnTime 20 give earlier_spawn 18, which
            // is more than 5 + 1, so the timer jumps by 17 to 19. The warning effect then starts,
            // and the wave spawns one second later.
            if ((earlier_spawn < 1000) && (_gm.Enemies.Count == 0 && earlier_spawn > (time_gate + TimeGateActivatedBeforeSpawn)))
            {
                _timer += earlier_spawn - TimeGateActivatedBeforeSpawn;
            }

            // Advancing needs waves left in the list, so once the list is empty the index stays
            // put; the timer restarts so that the next index's SpawnTime values count from now.
            if (has_wave_left == false && _gm.Enemies.Count == 0 && _waves.Count > 0)
            {
                _timer = 0;
                _current_wave_index++;
            }
        }

        private void CustomDestroy()
        {
            
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
            
        }

        private void CheckEnemiesCount()
        {
            // In FPPBoss mode _pause is left at whatever the Pause property last set.
            if (GlobalDatas.GetCurrentGameMode() == GameMode.FPPBoss)
            {
                return;
            }
            // During these states _pause keeps its previous value.
            if (_gm.IsPaused || _gm.IsInIntro ||
                (_gm.IsExitAvailable && GlobalDatas.GetCurrentGameMode() == GameMode.Attack))
                return;

            int nb_sprite = 0;
            for (int i = 0; i < _gm.Enemies.Count; ++i)
            {
                // Each enemy counts its models plus one; for example, 10 enemies with 7 models
                // each give 80, which is above 75, so spawning pauses.
                nb_sprite += _gm.Enemies[i].NbModels + 1;
            }

            _pause = nb_sprite > 75;

            if (GlobalDatas.GetCurrentGameMode() == GameMode.Arcade)
            {
                ArcadeModeScreen screen = (_gm as ArcadeModeScreen);
                // A finished arcade room keeps spawning paused whatever the count.
                if (screen.RoomFinished)
                    _pause = true;
            }
        }

        public void DesactiveSpawnPoints()
        {
            // Stops the warning effect on every known spawn location.
            for(int i = 0; i < _spawn_locations.Count; ++i)
                _spawn_locations[i].StopParticleEffect();


        }

        /// <summary>
        /// Appends to the existing lists without clearing them. It returns the latest end time,
        /// computed as SpawnTime + TimeBetweenSpawn × NbEnemiesSpawned; for example, 5 + 2 × 4
        /// gives 13.
        /// </summary>
        public float InitValues(PositionedObjectList<Wave> wave_list, PositionedObjectList<SpawnLocation> spawn_locations,
                                Polygon wander_zone, Player player_ref)
        {
            float max_end_time = 0;

            for (int i = 0; i < wave_list.Count; ++i)
            {
                _waves.Add(wave_list[i]);

                for(int j = 0; j < spawn_locations.Count; j++)
                {
                    // The first location with a matching name is linked; a wave with no match
                    // keeps its previous Location.
                    if (wave_list[i].SpawnLocation.Equals(spawn_locations[j].Name))
                    {
                        wave_list[i].Location = spawn_locations[j];
                        break;
                    }
                }

                max_end_time = Math.Max(_waves[i].SpawnTime + _waves[i].TimeBetweenSpawn * _waves[i].NbEnemiesSpawned, max_end_time);

                _nb_total_waves++;
            }

            for (int j = 0; j < spawn_locations.Count; ++j)
            {
                _spawn_locations.Add(spawn_locations[j]);
            }

            _wander_zone = wander_zone;
            _player_ref = player_ref;

            return max_end_time;
        }

        public void AddWave(Wave wave)
        {
            // The given wave is changed in place: its SpawnTime becomes relative to now. For
            // example, with the timer at 12 and SpawnTime 3, it spawns at 15 if its WaveIndex is
            // current.
            wave.SpawnTime += _timer;
            _waves.Add(wave);
        }
    }
}
