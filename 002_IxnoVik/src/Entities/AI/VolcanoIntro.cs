/*
 * Plays the volcano boss's opening sequence as a chain of sub-phases kept in _phase, which carries
 * over between entries because only the constructor resets it to -1. Each Update checks the finish
 * condition of its phase, advances _phase and force-sets this same state, so Enter runs the setup
 * for the next phase. The steps are: open the floor door while moving the boss and shaking the
 * camera, close it, shake again, show a dialog, light five flamethrowers in turn, and restore the
 * camera. The last phase either goes straight to flame-release preparation when dialogs are off,
 * or waits and moves to the end-of-intro state.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using IxnoVik.Entities;
using IxnoVik.Entities.AI;
using IxnoVik.GraphicEngine;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.AI
{
    class VolcanoIntro : State
    {
        private const float INTRO_DURATION_VALUE_DEFAULT = 5.0f;
        /// <summary>
        /// Delay between two flamethrower ignitions in phase 3.
        /// </summary>
        private const float MIN_VALUE_DEFAULT = 0.5f;

        private VolcanoBossAgent _current_agent;
        private int _phase;

        private int _flamethrower_index;

        private float _min_value;
        private float _threshold;

        private float _timer;

        private bool _sound_launched;
        private bool _launch_dialog;

        /// <summary>
        /// Camera position saved when a shaking phase is entered. The shake offsets are added to it
        /// and it is written back when the phase ends, so the jitter never accumulates.
        /// </summary>
        private Vector3 _camera_position;

        public override string GetName()
        {
            return "Intro";
        }
        public VolcanoIntro(FiniteStateMachine agent) : base(agent, (int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_INTRO)
        {
            _current_agent = State.Agent as VolcanoBossAgent;
            _phase = -1;
            _flamethrower_index = 0;
            _min_value = 0.0f;
            _threshold = 0.0f;
            _timer = 0.0f;
            _sound_launched = false;
            _launch_dialog = false;
            _camera_position = Vector3.Zero;
        }

        public override void Enter()
        {
            _current_agent.AI.CurrentVelocity = 0.0f;
            _current_agent.AI.RotationZVelocity = 0f;

            // Phase -1 starts the gamepad rumble that phase 1 stops, and saves the camera before
            // the shake begins.
            if (_phase == -1)
            {
                if (GlobalDatas.Instance.OptionsDatas.Vibration)
                    InputManager.Xbox360GamePads[0].SetVibration(0.3f, 0.3f);
                _camera_position = Renderer.Camera.Position;
                _current_agent.AI.PrepareLerp(Vector3.UnitZ);
                _current_agent.AI.BossGM.LaunchOpenDoor();
            }
            else if (_phase == 0)
            {
                _current_agent.AI.BossGM.LaunchCloseDoor();
            }
            else if (_phase == 1)
            {
                // Captured again so the second shake centres on wherever the camera is when this
                // phase starts.
                _camera_position = Renderer.Camera.Position;
            }
            else if (_phase == 3)
            {
                if(_current_agent.AI.Boss != null)
                    _current_agent.AI.Boss.FlameCollisionAngle = 0.0f;

                // Reset so the first ignition happens at elapsed time 0 and the start sound plays
                // once.
                _threshold = 0.0f;
                _flamethrower_index = 0;
                _min_value = MIN_VALUE_DEFAULT;
                _current_agent.AI.Boss.CanCheckFlameCollision = true;

                _sound_launched = false;
            }
            else if (_phase == 4)
            {
                _current_agent.AI.BossGM.PrepareCameraRestore();
            }
            else if (_phase == 5)
            {
                // With dialogs disabled, the door and pylon actions are done here at once, and
                // Update then skips the five-second wait.
                if (((IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).NoDialogMode)
                {
                    _current_agent.AI.BossGM.OpenDoor();
                    _current_agent.AI.BossGM.ActivatePylon();
                }

                _current_agent.AI.BossGM.UnFreezePlayer(false);
            }
        }
        public override void Update()
        {
            if (_phase == -1) 
            {
                // Both calls run on every frame before the test, so the door and the boss lerp
                // advance together and the phase ends only when both report done.
                bool IsDoorOpened = _current_agent.AI.BossGM.OpenFloorDoor();

                bool IsLerped = _current_agent.AI.LerpPosition(1.0f, false);

                if (IsDoorOpened && IsLerped)
                {
                    // Puts the camera back on the saved position to drop the last shake offset
                    // before moving on.
                    Renderer.Camera.Position = _camera_position;
                    _phase++;
                    _current_agent.ForceSetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_INTRO);
                    return;
                }

                // Random offsets in [-0.1, 0.1] on X and Y, drawn again every frame around the
                // saved position, produce the shake.
                float value_x = MathHelper.Lerp(-0.1f, 0.1f, (float)FlatRedBallServices.Random.NextDouble());
                float value_y = MathHelper.Lerp(-0.1f, 0.1f, (float)FlatRedBallServices.Random.NextDouble());

                Renderer.Camera.Position.X = _camera_position.X + value_x;
                Renderer.Camera.Position.Y = _camera_position.Y + value_y;

            }
            else if (_phase == 0)
            {
                if (_current_agent.AI.BossGM.CloseFloorDoor())
                {
                    _phase++;
                    _current_agent.ForceSetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_INTRO);
                }
            }
            else if (_phase == 1)
            {
                if (_current_agent.GetTimeElapsedInCurState() >= 0.75f)
                {
                    Renderer.Camera.Position = _camera_position;
                    _phase++;
                    if (GlobalDatas.Instance.OptionsDatas.Vibration)
                        InputManager.Xbox360GamePads[0].SetVibration(0, 0);
                    _current_agent.ForceSetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_INTRO);
                    return;
                }

                _timer += TimeManager.SecondDifference;

                float value_x = MathHelper.Lerp(-0.1f, 0.1f, (float)FlatRedBallServices.Random.NextDouble());
                float value_y = MathHelper.Lerp(-0.1f, 0.1f, (float)FlatRedBallServices.Random.NextDouble());

                Renderer.Camera.Position.X = _camera_position.X + value_x;
                Renderer.Camera.Position.Y = _camera_position.Y + value_y;
            }
            else if (_phase == 2)
            {
                if (!_launch_dialog)
                {
                    // When dialogs are disabled nothing is shown, but the flag is still set, so
                    // the closed-box check below lets the phase advance at once.
                    if (!((IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).NoDialogMode)
                        SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "BossVolcanoIntro2", 0.025f);
                    _launch_dialog = true;
                }

                if (_launch_dialog && !SP_Game.HUDManager.DialogBox.IsOpen)
                {
                    _phase++;
                    _current_agent.ForceSetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_INTRO);
                }
            }
            else if (_phase == 3)
            {
                // At most one flamethrower lights per frame. With a 0.5 step, indices 0 to 4 fire
                // once the elapsed time reaches 0, 0.5, 1.0, 1.5 and 2.0 seconds.
                if (_current_agent.GetTimeElapsedInCurState() >= _threshold && _flamethrower_index <= 4)
                {
                    if (!_sound_launched)
                    {
                        SP_Game.AudioManager.PlaySound("Boss_03_Fire_Start_01");
                        _sound_launched = true;
                    }
                    _current_agent.AI.Boss.ActiveFlameThrower(_flamethrower_index);
                    _current_agent.AI.Boss.ActiveFlameThrowerCollision(_flamethrower_index);
                    _flamethrower_index++;
                    _threshold += _min_value;
                }

                // The looping fire sound is created on the first run and resumed on later ones;
                // the chase state's Exit pauses it.
                if (_flamethrower_index == 5)
                {
                    if (_current_agent._flame_loop == null)
                        _current_agent._flame_loop = SP_Game.AudioManager.PlayLoopSound("Boss_03_Fire_Loop_01");
                    else if (_current_agent._flame_loop.IsPaused)
                        _current_agent._flame_loop.Resume();
                    _phase++;
                    _current_agent.ForceSetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_INTRO);
                }
            }
            else if (_phase == 4)
            {
                if (_current_agent.AI.BossGM.RestoreCamera())
                {
                    _phase++;
                    // Gives camera updates back, after the room intro switched them off for its
                    // camera lerp.
                    _current_agent.AI.BossGM.DontUpdateCamera = false;
                    _current_agent.ForceSetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_INTRO);
                }
            }
            else if (_phase == 5)
            {
                if(((IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).NoDialogMode)
                {
                    _current_agent.SetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_PREPARE_RELEASE_FLAME);
                    return;
                }

                // Once the elapsed time in this state reaches five seconds, the player is frozen
                // again and the end-of-intro state takes over.
                if (_current_agent.GetTimeElapsedInCurState() >= INTRO_DURATION_VALUE_DEFAULT)
                {
                    _current_agent.AI.BossGM.FreezePlayer();
                    _current_agent.SetState((int)VolcanoBossAgent.VolcanoBossEnum.VOLCANO_BOSS_AGENT_END_INTRO);
                }
            }
        }

        public override void Exit()
        {
        }
    }
}
