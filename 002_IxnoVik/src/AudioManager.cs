/*
 * Wraps an XACT audio engine as a game component. The constructor opens the engine,
 * LoadAudioContent picks one sound bank and a set of wave banks from the current game mode and
 * stage, and UnloadContent disposes them again. Cues are fetched by name from the loaded sound
 * bank and played plain, looping, or positioned in 3D from one shared emitter and listener.
 * Looping cues are also kept in a list, so FreezeSounds and UnfreezeSounds can pause and later
 * resume only those that were running. Update must run every frame: it pumps the engine and
 * advances at most one timed ramp of a global XACT variable started by ChangeSettings.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using FlatRedBall;
using IxnoVik.GlobalDataClasses;
using FlatRedBall.Input;

namespace IxnoVik
{
    // Handly class for doing audio.
    public class AudioManager : GameComponent
    {
        /// <summary>
        /// MAX_WAVE_BANKS must be modified everytime a new wave banks is added in LoadAudioContent
        /// </summary>
        public static int MAX_WAVE_BANKS = 5;

        /// <summary>
        /// Created in the constructor from the global settings file; the sound bank and every wave
        /// bank below are opened against it.
        /// </summary>
        AudioEngine _audio_engine;
        /// <summary>
        /// Only one sound bank is held at a time. It stays null until LoadAudioContent runs, and
        /// GetSound, PlaySound and the loop methods return null while it is.
        /// </summary>
        SoundBank _sound_bank;
        /// <summary>
        /// MAX_WAVE_BANKS is only the starting capacity, and the list grows past it if needed.
        /// Arcade mode loads up to five banks and FPPBoss loads six.
        /// </summary>
        List<WaveBank> _wave_banks = new List<WaveBank>(MAX_WAVE_BANKS);
        /// <summary>
        /// A single emitter is shared by every 3D cue; its position at the moment a 3D cue starts
        /// is what gets applied.
        /// </summary>
        AudioEmitter _audio_emitter;
        AudioListener _audio_listener;

        /// <summary>
        /// FIELDS FOR GLOBAL SOUND EFFECTS
        /// </summary>
        string _current_variable;
        /// <summary>
        /// Seconds left in the current ramp. Zero means no ramp is running, and Update then skips
        /// UpdateTimedGlobalEffect.
        /// </summary>
        float _effect_timer;
        /// <summary>
        /// Total ramp length, used as the divisor when interpolating. It starts at 1 so the divisor
        /// is non-zero before any ramp is set.
        /// </summary>
        float _effect_time;
        /// <summary>
        /// Value the ramp ends on; it is written exactly once the timer runs out.
        /// </summary>
        float _target_value;
        /// <summary>
        /// Value read from the engine when the ramp started, used as the start point of the
        /// interpolation.
        /// </summary>
        float _init_value;

        /// <summary>
        /// When true at construction, the engine is not created and most public methods return at
        /// once. FreezeSounds, UnfreezeSounds and LoadWaveBank do not check it.
        /// </summary>
        private bool _clr_profile;

        // Looping sound entry to allow pausing correctly
        private class LoopSound
        {
            public Cue Sound;
            /// <summary>
            /// Tells UnfreezeSounds whether to resume this cue. FreezeSounds rewrites it from the
            /// cue's paused state.
            /// </summary>
            public bool WasPlaying;
        }

        /// <summary>
        /// Represents a 3D position in a given world.
        /// By default, the AudioListener is at (0,0,0)
        /// </summary>
        public Vector3 EmitterPosition
        {
            get
            {
                return _audio_emitter.Position;
            }
            set
            {
                // Only affects 3D cues started after this. Apply3D is called once, when a cue
                // begins playing, so running cues keep their old position.
                _audio_emitter.Position = value;
            }
        }

        /// <summary>
        /// Represents the listener or position in 3D space.
        /// By modifying this, you can position the listener anywhere
        /// in the world. All 3D sounds to be played around this
        /// position.
        /// </summary>
        public Vector3 ListenerPosition
        {
            get
            {
                return _audio_listener.Position;
            }
            set
            {
                // Like the emitter, this only affects 3D cues started after the change.
                _audio_listener.Position = value;
            }
        }

        /// <summary>
        /// Represents the listener or position in 3D space.
        /// By default, the AudioListener is at (0,0,0).
        /// </summary>
        public AudioListener Listener
        {
            get { return _audio_listener; }
        }

        public AudioEmitter Emitter
        {
            get
            {
                return _audio_emitter;
            }
        }

        public AudioManager(Game game) : base(game)
        {
            // The engine is built first, since each SoundBank and WaveBank is opened against it.
            if (!_clr_profile)
            {
                _audio_engine = new AudioEngine("Content/Audio/Sounds.xgs");
            }
            _audio_emitter = new AudioEmitter();
            _audio_listener = new AudioListener();

            // A zero timer means no global-variable ramp is active until ChangeSettings starts
            // one.
            _effect_timer = 0.0f;
            _target_value = 0.0f;
            _effect_time = 1.0f;

            _loop_sounds = new List<LoopSound>();
        }

        public void LoadAudioContent()
        {
            if (_clr_profile) return;

            // Applies the music option to the Music category before any music cue can start. With
            // a music option of 0, this also pauses the category.
            SetMusicVolume(1f);
            // Create our SoundBank, which loads sounds referenced in our XACT Project
            GameMode mode = GlobalDatas.GetCurrentGameMode();
            // Each mode picks one .xsb sound bank and loads the wave banks its cues draw from.
            // Many modes share the same Room.xsb or Maze.xsb set, and any mode not listed falls to
            // the MainMenu set in default.
            switch (mode)
            {
                case GameMode.Arcade:
                    {
                        _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                        LoadWaveBank("RoomMusics");
                        
                        LoadWaveBank("Global_GUI");
                        LoadWaveBank("Room_FX");
                        LoadWaveBank("Build_GUI");

                        // The theme follows the room about to be entered. A NextRoom value other
                        // than Stage1Room through Stage6Room loads no theme bank.
                        switch (GlobalDatas.Instance.NextRoom)
                        {
                            case "Stage1Room":
                                {
                                    LoadWaveBank("Stage1ScreenRoomTheme");
                                    break;
                                }
                            case "Stage2Room":
                                {
                                    LoadWaveBank("Stage2ScreenRoomTheme");
                                    break;
                                }
                            case "Stage3Room":
                                {
                                    LoadWaveBank("Stage3ScreenRoomTheme");
                                    break;
                                }
                            case "Stage4Room":
                                {
                                    LoadWaveBank("Stage4ScreenRoomTheme");
                                    break;
                                }
                            case "Stage5Room":
                                {
                                    LoadWaveBank("Stage5ScreenRoomTheme");
                                    break;
                                }
                            case "Stage6Room":
                                {
                                    LoadWaveBank("Stage6ScreenRoomTheme");
                                    break;
                                }
                        }
                    }
                    break;
                case GameMode.Maze:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Maze.xsb");
                    // Stage7Screen has its own maze music bank, which replaces MazeMusics rather
                    // than adding to it.
                    if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
                        LoadWaveBank("MazeMusics_Stage7");
                    else
                        LoadWaveBank("MazeMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Build_GUI");
                    LoadWaveBank("Maze_GUI");
                    break;
                case GameMode.Attack:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("Build_GUI");
                    // The theme bank name is built from the stage, so CurrentStage "Stage2Screen"
                    // loads Stage2ScreenRoomTheme.xwb. The stage name therefore has to match a
                    // wave bank file.
                    LoadWaveBank(GlobalDatas.Instance.CurrentStage + "RoomTheme");
                    break;
                case GameMode.Defense:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("Build_GUI");
                    LoadWaveBank(GlobalDatas.Instance.CurrentStage + "RoomTheme");
                    break;
                case GameMode.Survival:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("Build_GUI");
                    LoadWaveBank(GlobalDatas.Instance.CurrentStage + "RoomTheme");
                    break;
                case GameMode.NoobRoom:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("Build_GUI");
                    LoadWaveBank(GlobalDatas.Instance.CurrentStage + "RoomTheme");
                    break;
                case GameMode.BonusRoom:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("BonusRoomTheme");
                    LoadWaveBank("Build_GUI");
                    break;
                // Each boss mode loads the Stage1 theme plus its own BossN_FX bank, from Boss1 for
                // FPPBoss up to Boss6 for QuanticBoss.
                case GameMode.FPPBoss:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("Boss1_FX");
                    LoadWaveBank("Stage1ScreenRoomTheme");
                    LoadWaveBank("Build_GUI");
                    break;
                case GameMode.JungleBoss:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("Boss2_FX");
                    LoadWaveBank("Stage1ScreenRoomTheme");
                    LoadWaveBank("Build_GUI");
                    break;
                case GameMode.VolcanoBoss:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("Boss3_FX");
                    LoadWaveBank("Stage1ScreenRoomTheme");
                    LoadWaveBank("Build_GUI");
                    break;
                case GameMode.JunkBoss:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("Boss4_FX");
                    LoadWaveBank("Stage1ScreenRoomTheme");
                    LoadWaveBank("Build_GUI");
                    break;
                case GameMode.IceBoss:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("Boss5_FX");
                    LoadWaveBank("Stage1ScreenRoomTheme");
                    LoadWaveBank("Build_GUI");
                    break;
                case GameMode.QuanticBoss:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("Stage1ScreenRoomTheme");
                    LoadWaveBank("Build_GUI");
                    LoadWaveBank("Boss6_FX");
                    break;
                case GameMode.Build:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Maze.xsb");
                    LoadWaveBank("MazeMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Build_GUI");
                    LoadWaveBank("Maze_GUI");
                    break;
                case GameMode.Leaderboards:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/MainMenu.xsb");
                    LoadWaveBank("Build_GUI");
                    LoadWaveBank("Stage1ScreenRoomTheme");
                    break;
                case GameMode.BossRushScore:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Maze.xsb");
                    LoadWaveBank("MazeMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Build_GUI");
                    LoadWaveBank("Maze_GUI");
                    break;
                case GameMode.StoryScore:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Maze.xsb");
                    LoadWaveBank("MazeMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Build_GUI");
                    LoadWaveBank("Maze_GUI");
                    break;
                // Game over loads only its theme bank, with no GUI bank.
                case GameMode.GameOver:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/MainMenu.xsb");
                    LoadWaveBank("GameOverTheme");
                    break;
                case GameMode.Credits:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/Room.xsb");
                    LoadWaveBank("RoomMusics");
                    LoadWaveBank("Global_GUI");
                    LoadWaveBank("Room_FX");
                    LoadWaveBank("BonusRoomTheme");
                    break;
                default:
                    _sound_bank = new SoundBank(_audio_engine, "Content/Audio/MainMenu.xsb");
                    LoadWaveBank("Build_GUI");
                    LoadWaveBank("Stage1ScreenRoomTheme");
                    break;
            }
        }

        /// <summary>
        /// Load WaveBanks that are added to the currently selected SoundBank
        /// </summary>
        /// <param name="name">Name of the WaveBanks.xwb that might be contained in a given SoundBank's cues</param>
        public void LoadWaveBank(string name)
        {
            // The path is Content/Audio/ plus the name plus .xwb, so "Global_GUI" opens
            // Content/Audio/Global_GUI.xwb. Every bank added to the list here is disposed by
            // UnloadContent.
            WaveBank wavebank = new WaveBank(_audio_engine, "Content/Audio/" + name + ".xwb");
            if (!_wave_banks.Contains(wavebank))
                _wave_banks.Add(wavebank);
        }

        /// <summary>
        /// Get an existing sound of the current SoundBank
        /// </summary>
        /// <param name="name">Name of the cue contained in a WaveBanks</param>
        /// <returns>Return the current found sound</returns>
        public Cue GetSound(string name)
        {
            if (_clr_profile) return null;

            // Returns the cue without starting it, so the caller decides when to play it. The
            // result is null when no sound bank is loaded.
            Cue sound = null;
            if (_sound_bank != null)
                sound = _sound_bank.GetCue(name);

            return sound;
        }

        /// <summary>
        /// Plays requests sound (XACT Cue) via AudioEngine (e.g. "ShipExplosion").
        /// </summary>
        /// <param name="name"></param>
        public Cue PlaySound(string name)
        {
            if (_clr_profile) return null;

            Cue sound = null;
            if (_sound_bank != null)
                sound = _sound_bank.GetCue(name);

            if (sound != null)
            {
                // The cue is not added to the loop list, so FreezeSounds will not pause it. The
                // caller keeps the returned cue if it needs to stop it.
                sound.Play();
                return sound;
            }
            else
                return null;
        }

        /// <summary>
        /// Play a 3D sound on the current sound bank
        /// </summary>
        /// <param name="name">Name of the cue contained in a WaveBanks</param>
        /// <returns>Return the current played sound</returns>
        public Cue Play3DSound(string name)
        {
            if (_clr_profile) return null;

            Cue sound = _sound_bank.GetCue(name);
            // Positioning is applied before Play, using the shared listener and emitter as they
            // stand at this moment.
            sound.Apply3D(_audio_listener, _audio_emitter);
            sound.Play();
            return sound;
        }

        // List of looping sounds to allow pausing correctly
        private List<LoopSound> _loop_sounds;
        /// <summary>
        /// Play a 2D sound on the current sound bank, that will loop until it is stopped
        /// </summary>
        /// <param name="name">Name of the cue contained in a WaveBanks</param>
        /// <returns>Return the current played sound</returns>
        public Cue PlayLoopSound(string name)
        {
            if (_clr_profile) return null;

            Cue sound = null;
            if (_sound_bank != null)
                sound = _sound_bank.GetCue(name);

            if (sound != null)
            {
                // Registering the cue lets FreezeSounds pause it. Entries stay in the list until
                // UnloadContent clears it, even after their cue stops.
                LoopSound new_loop = new LoopSound();
                new_loop.Sound = sound;
                new_loop.WasPlaying = true;
                _loop_sounds.Add(new_loop);
                sound.Play();
                return sound;
            }
            else
                return null;
        }

        /// <summary>
        /// Play a 3D sound on the current sound bank, that will loop until it is stopped
        /// </summary>
        /// <param name="name">Name of the cue contained in a WaveBanks</param>
        /// <returns>Return the current played sound</returns>
        public Cue Play3DLoopSound(string name)
        {
            if (_clr_profile) return null;

            Cue sound = null;
            if (_sound_bank != null)
                sound = _sound_bank.GetCue(name);

            if (sound != null)
            {
                LoopSound new_loop = new LoopSound();
                new_loop.Sound = sound;
                new_loop.WasPlaying = true;
                _loop_sounds.Add(new_loop);
                // Same bookkeeping as PlayLoopSound, with 3D positioning applied before the cue
                // starts.
                sound.Apply3D(_audio_listener, _audio_emitter);
                sound.Play();
                return sound;
            }
            else
                return null;
        }

        /// <summary>
        /// Pause the looping sounds, remembering which ones were playing
        /// </summary>
        public void FreezeSounds()
        {
            // A cue that was already paused before freezing is marked not playing, so
            // UnfreezeSounds leaves it paused. Example: loop A is running and loop B was paused by
            // its owner; after a freeze and an unfreeze, A resumes and B stays paused.
            for (int i = 0; i < _loop_sounds.Count; i++)
            {
                if (_loop_sounds[i].Sound != null && !_loop_sounds[i].Sound.IsPaused)
                {
                    _loop_sounds[i].Sound.Pause();
                    _loop_sounds[i].WasPlaying = true;
                }
                else
                    _loop_sounds[i].WasPlaying = false;
            }
        }

        public void UnfreezeSounds()
        {
            for (int i = 0; i < _loop_sounds.Count; i++)
            {
                // Resumes only cues that are paused and flagged. Every new entry starts flagged
                // true, so without a FreezeSounds call first, a cue paused elsewhere would also be
                // resumed here.
                if (_loop_sounds[i].Sound != null && _loop_sounds[i].Sound.IsPaused && _loop_sounds[i].WasPlaying)
                {
                    _loop_sounds[i].Sound.Resume();
                    _loop_sounds[i].WasPlaying = true;
                }
            }
        }

        public void Update()
        {
            if (_clr_profile) return;

            // Update XACT engine -- this must be called so the sounds don't leak.
            // This will be called at least once, every frame.
            _audio_engine.Update();

            // Only a running ramp is advanced. Once it finishes, the timer sits at 0 and this call
            // stops.
            if (_effect_timer > 0.0f)
            {
                UpdateTimedGlobalEffect();
            }
        }

        public void UpdateTimedGlobalEffect()
        {

            // Counts the ramp down by the seconds elapsed since the last frame, so it runs in game
            // time rather than frame count.
            _effect_timer -= TimeManager.SecondDifference;

            // Overshooting the end clamps the timer and writes the exact target, so the variable
            // never ends short of it through rounding.
            if (_effect_timer < 0)
            {
                _effect_timer = 0;
                _audio_engine.SetGlobalVariable(_current_variable, _target_value);
                return;
            }

            // Linear interpolation by elapsed fraction. For example, init 0, target 1, time 2 and
            // 1.5 s left gives 0 + 1 × (2 − 1.5) / 2 = 0.25.
            float current_value = _init_value + (_target_value - _init_value) * (_effect_time - _effect_timer) / _effect_time;

            _audio_engine.SetGlobalVariable(_current_variable, current_value);
        }

        public void ChangeSettings(string variable, float value, float time)
        {
            if (_clr_profile) return;

            // A new call replaces any ramp in progress, since only one variable and timer are
            // kept. The start value is read back from the engine, so a replaced ramp continues
            // from wherever it had reached. A time of 0 leaves the timer at 0, so Update never
            // writes the new value.
            _effect_time = time;
            _effect_timer = time;
            _init_value = _audio_engine.GetGlobalVariable(variable);
            _target_value = value;
            _current_variable = variable;
        }

        /// <summary>
        /// Make sure to Dispose SoundBank and WaveBanks
        /// </summary>
        public void UnloadContent()
        {
            if (_clr_profile) return;

            // Garbage collection here
            _loop_sounds.Clear();
            // The bank is set to null after disposal, so GetSound and the play methods return null
            // instead of using it until LoadAudioContent runs again.
            if (_sound_bank != null)
            {
                _sound_bank.Dispose();
                _sound_bank = null;
            }
            // Walking backwards lets RemoveAt shrink the list without shifting the entries still
            // to be visited.
            for (int i = _wave_banks.Count - 1; i >= 0; i--)
            {
                _wave_banks[i].Dispose();
                _wave_banks[i] = null;
                _wave_banks.RemoveAt(i);
            }
        }

        /// <summary>
        /// Setting music audio volume
        /// </summary>
        /// <param name="volume">Range is 0f initial volume and 1f to max volume</param>
        public void SetMusicVolume(float volume)
        {
            if (_clr_profile) return;

            // The 0–1 argument is scaled by a tenth of the MusicVolume option. Volume 1 with
            // option 7 gives 0.7, and option 0 gives 0.
            volume *= 0.1f *GlobalDatas.Instance.OptionsDatas.MusicVolume;

            AudioCategory music = _audio_engine.GetCategory("Music");
            music.SetVolume(volume);
            // Reaching zero pauses the category, and a later non-zero volume does not unpause it;
            // only ResumeMusic does.
            if (volume == 0f)
                _audio_engine.GetCategory("Music").Pause();
        }
        public void PauseMusic()
        {
            if (_clr_profile) return;

            _audio_engine.GetCategory("Music").Pause();
        }
        public void ResumeMusic()
        {
            if (_clr_profile) return;

            _audio_engine.GetCategory("Music").Resume();
        }

        public void PauseSFX()
        {
            if (_clr_profile) return;

            // Pauses only the FX category. GUI sounds keep playing, even though SetSFXVolume
            // scales them too.
            _audio_engine.GetCategory("FX").Pause();
        }
        public void ResumeSFX()
        {
            if (_clr_profile) return;

            _audio_engine.GetCategory("FX").Resume();
        }
        public void SetSFXVolume(float volume)
        {
            if (_clr_profile) return;
            
            AudioCategory fx = _audio_engine.GetCategory("FX");
            // FX and GUI get the same scaled volume: volume 1 with an SFXVolume of 5 gives 0.5 on
            // both. Unlike music, a zero result does not pause either category.
            fx.SetVolume(volume * 0.1f * GlobalDatas.Instance.OptionsDatas.SFXVolume);
            AudioCategory gui = _audio_engine.GetCategory("GUI");
            gui.SetVolume(volume * 0.1f * GlobalDatas.Instance.OptionsDatas.SFXVolume);
        }
    }
}
