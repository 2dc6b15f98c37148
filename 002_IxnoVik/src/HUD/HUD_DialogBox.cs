/*
 * Runs a queue of localized dialog lines shown in a HUD frame with a speaking character portrait,
 * a prompt button and a voice cue. Callers fill the queue through LaunchDialog,
 * LaunchEndingDialog, AddDialog or AddDialList, and Open shows the entry at the current index and
 * pauses the current screen. Update must run each frame: while text is still being revealed the
 * confirm input skips to the full text, and once the reveal timer reaches zero it shows the
 * pulsing button and the same input calls GoToNextDialog. Advancing fires per-line events, swaps
 * portrait, text color and voice, and after the last line resets the box and unpauses the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Math;
using IxnoVik.Screens;
using IxnoVik.GlobalDataClasses;
using Mouse = FlatRedBall.Input.Mouse;


namespace IxnoVik.HUD
{
    public class HUD_DialogBox
    {
        /// <summary>
        /// Frame sprite that carries the text; it is the parent of the button and the portrait, and
        /// IsOpen and the lazy rebuild in ResetDialogs both key off it.
        /// </summary>
        private HUD_Sprite _dialog_sprite;
        /// <summary>
        /// Created by SetCharacter through the HUD manager, and removed and nulled by ResetDialogs,
        /// so each new dialog starts without a portrait.
        /// </summary>
        private HUD_Sprite _character_sprite;
        private HUD_Sprite _button_sprite;
        /// <summary>
        /// Index of the line now shown; GoToNextDialog treats reaching the list Count as the end of
        /// the dialog.
        /// </summary>
        private int _current_dialog_index;
        /// <summary>
        /// Name whose texture, text color and voice are loaded; null forces SetCharacter to reload
        /// all three.
        /// </summary>
        private string _current_character;
        /// <summary>
        /// Voice of the current speaker; it plays while text is revealed and is paused when the
        /// reveal ends.
        /// </summary>
        private Cue _voice_sound;

        /// <summary>
        /// One queued line: a localization resource key, a reveal speed copied to the frame's
        /// TextSpeed, and the character name that selects portrait and voice.
        /// </summary>
        private class DialogDesc
        {
            /// <summary>
            /// These defaults are always overwritten by the constructor, so a null character passed
            /// in stays null.
            /// </summary>
            public string _character = "Fred";
			public string _text_id = "";
            public float _text_speed = 0.1f;

            public DialogDesc(string id, float speed, string character)
            {
                _text_id = id;
                _text_speed = speed;
                _character = character;
            }
        }
        /// <summary>
        /// Queue of the running dialog, allocated by LoadDialogBox and null until then.
        /// </summary>
        private List<DialogDesc> _dialog_desc_list;

        #region Accessor
        /// <summary>
        /// False before LoadDialogBox has run and after Unload, when the frame sprite is null.
        /// </summary>
        public bool IsOpen
        {
            get { return (_dialog_sprite != null && _dialog_sprite.Visible); }
        }
        public string CurrentDialogId
        {
            // Returns an empty string once the index has run past the last entry, e.g. index 2 in
            // a two-line list.
            get { if (_current_dialog_index < _dialog_desc_list.Count) return _dialog_desc_list[_current_dialog_index]._text_id; return ""; }
        }
        #endregion

        /// <summary>
        /// Preloads each portrait texture named in SetCharacter's switch, so later AddWindow and
        /// SwitchTexture calls can find them.
        /// </summary>
        public void LoadCharacters()
        {
            SP_Game.HUDManager.LoadTexture("Characters/Fred");
            SP_Game.HUDManager.LoadTexture("Characters/FredEvil");
            SP_Game.HUDManager.LoadTexture("Characters/FredBroken");
            SP_Game.HUDManager.LoadTexture("Characters/Hal");
            SP_Game.HUDManager.LoadTexture("Characters/HalError");
        }

        /// <summary>
        /// Builds the frame and button hidden, empties the queue and preloads portraits;
        /// ResetDialogs calls it whenever the frame is missing or has lost its texture.
        /// </summary>
        public void LoadDialogBox()
        {
            _dialog_sprite = new HUD_Sprite("DialogBox", new Vector2(0.5f, 0.825f), RenderManager.Instance.Content.Load<Texture2D>("HUD/InGame/Frame_Dialog"), null);
            _dialog_sprite.TextColor = Color.Orange;
            _dialog_sprite.TextPosition = new Vector2(0.28f, 0.2f);
            _dialog_sprite.Visible = false;
            _dialog_sprite.Depth -= 49.0f;


            bool is_mouse_keyboard_control = SP_Game.CustomInputManager.IsMouseKeyboardControl();
            // The sheet region depends on the control scheme: a 44x64 mouse icon scaled to 0.5 for
            // mouse and keyboard, otherwise a 32x32 pad button; the frame is passed as parent.
            _button_sprite = new HUD_Sprite("ButtonA", new Vector2(0.92f, 0.78f), RenderManager.Instance.Content.Load<Texture2D>("HUD/Buttons/Buttons_Sheet"), (is_mouse_keyboard_control)? new Rectangle(190, 5, 44, 64) : new Rectangle(5, 5, 32, 32), _dialog_sprite);
            if (is_mouse_keyboard_control) _button_sprite.Scale = new Vector2(0.5f);
            _button_sprite.Visible = false;
            _button_sprite.Depth -= 50.0f;

            _current_dialog_index = 0;
            // Capacity 10 is only an initial size; the list grows as lines are added.
            _dialog_desc_list = new List<DialogDesc>(10);

            LoadCharacters();
        }

        public void Open()
        {
            // SetCharacter runs before SetText so the color and voice of this speaker are in place
            // when the text starts; the queue must hold an entry at the current index.
            SetCharacter(_dialog_desc_list[_current_dialog_index]._character);
            if (_dialog_sprite != null)
            {
                _dialog_sprite.SetText(Locales.Strings.ResourceManager.GetString(_dialog_desc_list[_current_dialog_index]._text_id, Locales.Strings.Culture));
                _dialog_sprite.TextSpeed = _dialog_desc_list[_current_dialog_index]._text_speed;
                _dialog_sprite.Open();
                _dialog_sprite.Alpha = 150; // Window opacity
            }
            if (_character_sprite != null)
            {
                _character_sprite.Open();
            }

            // Starts the voice only when it is not already playing, so reopening does not restart
            // it.
            if (_voice_sound != null && !_voice_sound.IsPlaying)
            {
                _voice_sound.Play();
            }

            // Pausing the current screen freezes play while the box is up; GoToNextDialog unpauses
            // after the last line.
            if (!ScreenManager.CurrentScreen.IsPaused)
            {
                ScreenManager.CurrentScreen.Pause(true);
            }
        }
        /// <summary>
        /// Appends without opening, so the line is only shown when the index reaches it.
        /// </summary>
        public void AddDialog(string id, float speed, string character)
        {
            _dialog_desc_list.Add(new DialogDesc(id, speed, character));
        }
        public void LaunchDialog(string character, string dial, float speed)
        {
            // Replaces any running dialog with a single line and shows it at once.
            ResetDialogs();
            AddDialog(dial, speed, character);
            Open();
        }
        public void LaunchEndingDialog(string dial, float speed)
        {
            ResetDialogs();
            // Moves the text origin from 0.28 to 0.08 of the frame; the shifted position stays on
            // the frame until LoadDialogBox builds a new one.
            _dialog_sprite.TextPosition = new Vector2(0.08f, 0.2f);
            AddDialog(dial, speed, null);
            Open();
        }
        public void AddDialList(string character, List<string> dial, float speed)
        {
            // Appends each key with the same speed and character, without resetting or opening.
            for (int i = 0; i < dial.Count; i++)
            {
                AddDialog(dial[i], speed, character);
            }
        }
        public void LaunchDialog(string character, List<string> dial, float speed)
        {
            // Same loop as AddDialList, but the queue is cleared first and the first line is
            // opened.
            ResetDialogs();
            for (int i = 0; i < dial.Count; i++)
            {
                AddDialog(dial[i], speed, character);
            }
            Open();
        }

        public void UnloadSounds()
        {
            // Stopping as authored and dropping the reference makes the next SetCharacter fetch a
            // new cue.
            if (_voice_sound != null)
            {
                _voice_sound.Stop(AudioStopOptions.AsAuthored);
                _voice_sound = null;
            }
        }

        public void ResetDialogs()
        {
            // Only paused here; because _current_character is cleared below, the next SetCharacter
            // stops and replaces this cue.
            if (_voice_sound != null && _voice_sound.IsPlaying)
            {
                _voice_sound.Pause();
            }

            // A missing frame or lost texture triggers a full rebuild, which also allocates a new
            // queue, so every Launch call can rely on the sprites existing.
            if (_dialog_sprite == null || _dialog_sprite.Texture == null)
            {
                LoadDialogBox();
            }

            // Removing the portrait window and clearing the name makes SetCharacter rebuild the
            // portrait for the next dialog.
            if (_character_sprite != null)
            {
                SP_Game.HUDManager.RemoveWindow(_character_sprite);
                _character_sprite = null;
                _current_character = null;
            }

            // The button is hidden with the frame so it does not stay on screen alone.
            if (_dialog_sprite.Visible)
            {
                _dialog_sprite.Close();
                _button_sprite.Visible = false;
            }

            _current_dialog_index = 0;
            _dialog_desc_list.Clear();
        }
        public void SetCharacter(string character)
        {
            // Reduces to: no speaker is loaded yet, or the argument names another one; the same
            // name again keeps sprite, color and voice.
            if (_current_character == null || (_current_character != null && !(_current_character.Equals(character))))
            {
                if (_character_sprite == null)
                {
                    _character_sprite = SP_Game.HUDManager.AddWindow("Character", "Characters/" + character, new Vector2(0.105f, 0.21f), false, false);
                    _character_sprite.ParentWindow = _dialog_sprite;
                }
                else
                {
                    SP_Game.HUDManager.SwitchTexture(_character_sprite, "Characters/" + character);
                }

                // Depth is set 5 below the frame and the render list is re-sorted so the order
                // holds after the portrait is created or retextured.
                _character_sprite.Depth = _dialog_sprite.Depth - 5.0f;
                RenderManager.Instance.ReOrderSpriteListByZ();
                // Kept hidden here; Open opens it for the first line and GoToNextDialog shows it
                // for later lines.
                _character_sprite.Visible = false;

                _current_character = character;

                if (_voice_sound != null)
                {
                    _voice_sound.Stop(AudioStopOptions.AsAuthored);
                    _voice_sound = null;
                }

                // Names outside these five keep the previous text color and get no voice, since
                // the cue was cleared above.
                switch (character)
                {
                    case "Fred":
                        _voice_sound = SP_Game.AudioManager.GetSound("FredTalk");
                        _dialog_sprite.TextColor = Color.Orange;
                        break;
                    case "FredEvil":
                        _voice_sound = SP_Game.AudioManager.GetSound("FredTalk");
                        _dialog_sprite.TextColor = Color.IndianRed;
                        break;
                    case "FredBroken":
                        _voice_sound = SP_Game.AudioManager.GetSound("FredTalk");
                        _dialog_sprite.TextColor = Color.Red;
                        break;
                    case "Hal":
                        _voice_sound = SP_Game.AudioManager.GetSound("AITalk");
                        _dialog_sprite.SetTextColor(80, 246, 80);
                        // Only this case moves the portrait, to y 0.15; other cases do not move it
                        // back, so the position stays when the same sprite later switches texture.
                        _character_sprite.Position = new Vector2(0.105f, 0.15f);
                        break;
                    case "HalError":
                        _voice_sound = SP_Game.AudioManager.GetSound("AITalk");
                        _dialog_sprite.SetTextColor(212, 208, 200);
                        break;
                    default:
                        break;
                }
            }
        }

        public void Destroy()
        {
            // Same as Unload.
            Unload();
        }

        public void Unload()
        {
            // Destroys all three sprites and empties the queue but keeps the list and the voice
            // cue, which UnloadSounds handles; ResetDialogs rebuilds the sprites on the next
            // launch.
            if (_dialog_sprite != null)
            {
                _dialog_sprite.Destroy();
                _dialog_sprite = null;
            }
            if (_character_sprite != null)
            {
                _character_sprite.Destroy();
                _character_sprite = null;
                _current_character = null;
            }
            if (_button_sprite != null)
            {
                _button_sprite.Destroy();
                _button_sprite = null;
            }

            _current_dialog_index = 0;
            if (_dialog_desc_list != null)
            {
                _dialog_desc_list.Clear();
            }
        }

        public void DrawString()
        {
            if (_dialog_sprite != null)
            {
                // Draws the text of the frame and the portrait only.
                _dialog_sprite.DrawString();
            }
            if (_character_sprite != null)
            {
                _character_sprite.DrawString();
            }
        }

        /// <summary>
        /// Animates each sprite that exists; input is read only while the portrait exists and the
        /// frame is visible.
        /// </summary>
        public void Update()
        {
            if (_dialog_sprite != null)
            {
                _dialog_sprite.Update();
            }
            if (_button_sprite != null)
            {
                _button_sprite.Update();
            }

            if (_character_sprite != null)
            {
                _character_sprite.Update();

                // A TextTimer of 0 is the state in which the button is shown and input advances;
                // any other value means the reveal is still running.
                if (_dialog_sprite.Visible)
                {
                    // Check inputs
                    if (_dialog_sprite.TextTimer == 0.0f)
                    {
                        // Open Button B
                        // add pulsation
                        if (!_button_sprite.Visible)
                        {
                            // The visibility check makes the pulsation be added once per line
                            // rather than every frame; its values differ by control scheme,
                            // matching the 0.5 scale of the mouse icon.
                            _button_sprite.Visible = true;
                            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                                _button_sprite.AddScalePulsation(0.5f, 0.4f, 0.5f, true);
                            else
                                _button_sprite.AddScalePulsation(0.5f, 0.8f, 1.0f, true);

                            // The voice plays only while text is being revealed.
                            if (_voice_sound != null && _voice_sound.IsPlaying) _voice_sound.Pause();
                        }

                        // Either the Valid button, or a left click under mouse and keyboard
                        // control, advances.
                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) || (SP_Game.CustomInputManager.IsMouseKeyboardControl() && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton)))
                        {
                            GoToNextDialog();
                        }
                    }
                    else
                    {
                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) || (SP_Game.CustomInputManager.IsMouseKeyboardControl() && SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton)))
                        {
                            // Zeroing the timer makes the next frame take the completed branch and
                            // show the button, so a second press is needed to advance.
                            _dialog_sprite.TextTimer = 0.0f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plays the confirm sound except in credits, runs the event of the line being left, then
        /// shows the next line or ends; with two lines, index 0 becomes 1 and shows the second, and
        /// the next press makes it 2, equal to Count, which ends the dialog.
        /// </summary>
        public void GoToNextDialog()
        {
            if (GlobalDatas.GetCurrentGameMode() != GameMode.Credits)
                SP_Game.AudioManager.PlaySound("MenuValid");

            // Runs while the index still points at the line just read, before the increment.
            CheckEndDialogEvent();
            _current_dialog_index++;
            if (_current_dialog_index == _dialog_desc_list.Count)
            {
                ResetDialogs();

                // ResetDialogs only pauses the voice, so it is stopped and dropped here to end
                // playback when the dialog closes.
                if (_voice_sound != null)
                {
                    _voice_sound.Stop(AudioStopOptions.AsAuthored);
                    _voice_sound = null;
                }

                if (ScreenManager.CurrentScreen.IsPaused)
                {
                    ScreenManager.CurrentScreen.Pause(false);
                }
            }
            else
            {
                SetCharacter(_dialog_desc_list[_current_dialog_index]._character);
                // SetCharacter hides the portrait, so it is shown again here.
                _character_sprite.Visible = true;

                if (_voice_sound != null)
                {
                    // Resumes a cue paused at the end of the previous reveal; a cue fetched for a
                    // new speaker starts from the beginning.
                    if (_voice_sound.IsPaused)
                    {
                        _voice_sound.Resume();
                    }
                    else
                        _voice_sound.Play();
                }

                // Hiding the button lets Update show it and add the pulsation again when this
                // line's reveal ends.
                _button_sprite.Visible = false;
                _dialog_sprite.SetText(Locales.Strings.ResourceManager.GetString(_dialog_desc_list[_current_dialog_index]._text_id, Locales.Strings.Culture));
                _dialog_sprite.TextSpeed = _dialog_desc_list[_current_dialog_index]._text_speed;
            }
        }

        /// <summary>
        /// Keyed on the text id of the line being left: four ids trigger tutorial or map effects,
        /// any other id does nothing.
        /// </summary>
        private void CheckEndDialogEvent()
        {
            if (_dialog_desc_list[_current_dialog_index]._text_id == "Tuto_ShopUnlocked")
            {
                // Grants 300 money, records the amount and a display timer on MazeScreen and
                // saves; the cast requires the current screen to be a MazeScreen.
                MazeScreen.MoneyGained = 300;
                GlobalDatas.Instance.CurrentDatas.Money += 300;
                ((MazeScreen)ScreenManager.CurrentScreen).MoneyTimer = 1.0f;
                GlobalDatas.Instance.InitiateSave();
            }
            else if (_dialog_desc_list[_current_dialog_index]._text_id == "Tuto_Enemy")
            {
                HUD_Sprite s = null;
                // Shows windows Life(NbLives-1) down to Life0; with 3 lives that is Life2, Life1,
                // Life0.
                for (int i = GlobalDatas.Instance.CurrentDatas.NbLives - 1; i >= 0; i--)
                {
                    SP_Game.HUDManager.GetWindow("Life" + i, ref s);
                    s.Visible = true;
                }
            }
            else if (_dialog_desc_list[_current_dialog_index]._text_id == "Tuto_Life")
            {
                HUD_Sprite s = null;
                // The same ref variable receives each looked-up window in turn, so each Open acts
                // on the window just found.
                SP_Game.HUDManager.GetWindow("ProgressBar", ref s);
                s.Open();
                SP_Game.HUDManager.GetWindow("ProgressBarFill", ref s);
                s.Open();
            }
            else if (_dialog_desc_list[_current_dialog_index]._text_id == "Maze_MapLaunched")
            {
                SP_Game.AudioManager.PlaySound("Map_StageMap_01");
            }
        }
    }
}
