/*
 * Shows the game-over image fading in over three seconds, then a short menu whose options depend
 * on the mode and difficulty, and sends the player through the loading screen to the chosen
 * destination. Initialize loads content and, when the screen is added to the managers, runs
 * CustomInitialize, which builds the HUD windows and plays the game-over sound. Activity then
 * drives CustomActivity each frame until the screen finishes. The options are HUD windows named
 * Option0 onward that are looked up again by name, and _nb_options and _current_option tie
 * together the building, highlighting, mouse and confirm code. CustomDestroy removes those windows
 * and unloads the audio and HUD content.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.Locales;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace IxnoVik.Screens
{
	public class GameOverScreen : Screen
	{
        // Public Variables
        public static string PreviousGameMode = "";

        // Private Variables
        private const float GAME_OVER_TIMER = 3f;
        /// <summary>
        /// Counts down from GAME_OVER_TIMER; once it is zero, CustomActivity reads input instead of
        /// fading.
        /// </summary>
        private float _timer;
        private HUD_Sprite _sprite;
        /// <summary>
        /// Number of OptionN windows that LoadHUD created; every loop over the options, and the
        /// wrap-around in UpdateControls, depend on it.
        /// </summary>
        private int _nb_options;
        /// <summary>
        /// Index of the highlighted option, from 0 to _nb_options - 1.
        /// </summary>
        private int _current_option;
        /// <summary>
        /// Highlight box drawn behind the selected option's text; it stays hidden until an option
        /// is first highlighted.
        /// </summary>
        private HUD_Sprite _select_sprite;

        public GameOverScreen()
            : base("GameOverScreen")
		{}

        /// <summary>
        /// Static content loads first; AddToManagers, and with it CustomInitialize, runs only when
        /// addToManagers is true.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            this.PostInitialize();
            base.Initialize(addToManagers);
            if (addToManagers)
            {
                this.AddToManagers();
            }
        }

        public override void AddToManagers()
        {
            this.AddToManagersBottomUp();
            // CustomInitialize runs after the bottom-up adding, so the HUD is built each time the
            // screen is added to the managers.
            this.CustomInitialize();
        }

        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);
            // CustomActivity runs only while IsActivityFinished is false.
            if (!this.IsActivityFinished)
            {
                this.CustomActivity(firstTimeCalled);
            }
        }

        public override void Destroy()
        {
            // Base cleanup runs before the custom cleanup that removes the HUD windows.
            base.Destroy();
            this.CustomDestroy();
        }

        public virtual void PostInitialize()
        {

        }
        public virtual void AddToManagersBottomUp()
        {
        }

        public virtual void ConvertToManuallyUpdated()
        {
        }
        public static void LoadStaticContent(string contentManagerName)
        {
            CustomLoadStaticContent(contentManagerName);
        }

        private object GetMember(string memberName)
        {
            return null;
        }
        public void CustomInitialize()
        {
            // The timer restarts at three seconds and the highlight at the first option each time
            // the screen is set up.
            _timer = GAME_OVER_TIMER;
            _current_option = 0;
            this.LoadHUD();
            // Audio content is loaded before the sound plays; CustomDestroy unloads it again.
            SP_Game.AudioManager.LoadAudioContent();
            SP_Game.AudioManager.PlaySound("GameOver");
        }
        public void CustomActivity(bool firstTimeCalled)
        {
            if (_timer > 0)
            {
                _timer -= TimeManager.SecondDifference;
                // Alpha rises linearly with elapsed time; for example, with 1.5 s left it is
                // (int)(255 × 1.5 / 3) = 127.
                _sprite.Alpha = (int)(255f * (GAME_OVER_TIMER - _timer) / GAME_OVER_TIMER);
                // On the frame the timer first drops below zero, the options appear and the timer
                // is pinned at zero so later frames take the input path; the cursor is shown only
                // under mouse and keyboard control.
                if (_timer < 0f)
                {
                    this.DisplayHUD();
                    _timer = 0f;
                    if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                    {
                        SP_Game.CustomInputManager.DrawMouseCursor(true);
                    }
                }
                // No input is read during the fade, including the frame on which the menu appears.
                return;
            }
            this.UpdateControls();
        }
        public void CustomDestroy()
        {
            // Remove all HUD Sprites
            SP_Game.HUDManager.RemoveWindow(_select_sprite);
            SP_Game.HUDManager.RemoveWindow(_sprite);
            // The Hardcore description is removed by name even when this run never created it.
            SP_Game.HUDManager.RemoveWindow("HardcoreDesc");
            for (int i = 0; i < _nb_options; ++i)
                SP_Game.HUDManager.RemoveWindow("Option" + i);
            SP_Game.AudioManager.UnloadContent();
            SP_Game.HUDManager.Unload();
            System.GC.Collect();
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        public void LoadHUD()
        {
            // Load Select Sprite
            SP_Game.HUDManager.LoadTexture("Ranks/Ranks_Sheet");
            // The highlight uses a 10×10 area of the ranks sheet, which is why SetSelectSpritePos
            // divides the text size by 10 to get its scale.
            _select_sprite = SP_Game.HUDManager.AddWindow("Select", "Ranks/Ranks_Sheet", new Rectangle(580, 115, 10, 10), new Vector2(0.5f, 0.5f), true, false, null);
            _select_sprite.Depth += 10;
            _select_sprite.Visible = false;

            // Load GameOver Sprite
            SP_Game.HUDManager.LoadTexture("InGame/GameOver");
            _sprite = SP_Game.HUDManager.AddWindow("GameOver", "InGame/GameOver", new Vector2(0.5f, 0.4f), true, false, null);
            // Starts fully transparent; CustomActivity fades it in.
            _sprite.Alpha = 0;
            
            HUD_Sprite option = null;
            // Boss rush (arcade mode with a boss-rush level of zero or more) offers retry and main
            // menu. Otherwise the difficulty picks the set: Easy and Normal build the same three
            // options, Hard drops retry, and Hardcore shows a description plus one main-menu
            // option.
            if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0)
            {
                option = SP_Game.HUDManager.AddWindow("Option0", "", new Vector2(0.5f, 0.7f), false, false, null);
                option.SetText(Strings.Score_Retry);

                option = SP_Game.HUDManager.AddWindow("Option1", "", new Vector2(0.5f, 0.75f), false, false, null);
                option.SetText(Strings.Pause_MainMenu);
                _nb_options = 2;
            }
            else
            switch (GlobalDatas.Instance.CurrentDatas.Difficulty)
            {
                case (Difficulty.Easy):
                    option = SP_Game.HUDManager.AddWindow("Option0", "", new Vector2(0.5f, 0.715f), false, false, null);
                    option.SetText(Strings.Score_Retry);

                    option = SP_Game.HUDManager.AddWindow("Option1", "", new Vector2(0.5f, 0.75f), false, false, null);
                    option.SetText(Strings.Pause_BacktoCheckpoint);

                    option = SP_Game.HUDManager.AddWindow("Option2", "", new Vector2(0.5f, 0.785f), false, false, null);
                    option.SetText(Strings.Pause_MainMenu);
                    _nb_options = 3;
                    break;
                case (Difficulty.Normal):
                    option = SP_Game.HUDManager.AddWindow("Option0", "", new Vector2(0.5f, 0.715f), false, false, null);
                    option.SetText(Strings.Score_Retry);

                    option = SP_Game.HUDManager.AddWindow("Option1", "", new Vector2(0.5f, 0.75f), false, false, null);
                    option.SetText(Strings.Pause_BacktoCheckpoint);

                    option = SP_Game.HUDManager.AddWindow("Option2", "", new Vector2(0.5f, 0.785f), false, false, null);
                    option.SetText(Strings.Pause_MainMenu);
                    _nb_options = 3;
                    break;
                case (Difficulty.Hard):
                    option = SP_Game.HUDManager.AddWindow("Option0", "", new Vector2(0.5f, 0.715f), false, false, null);
                    option.SetText(Strings.Pause_BacktoCheckpoint);

                    option = SP_Game.HUDManager.AddWindow("Option1", "", new Vector2(0.5f, 0.75f), false, false, null);
                    option.SetText(Strings.Pause_MainMenu);
                    _nb_options = 2;
                    break;
                case (Difficulty.Hardcore):
                    // HardcoreDesc is styled here because the loop below styles only the OptionN
                    // windows.
                    option = SP_Game.HUDManager.AddWindow("HardcoreDesc", "", new Vector2(0.5f, 0.7f), false, false, null);
                    option.SetText(Strings.GameOver_Hardcore);
                    option.TextCentered = true;
                    option.SetTextColor(140, 255, 140);
                    option.TextFontSize = 14;

                    option = SP_Game.HUDManager.AddWindow("Option0", "", new Vector2(0.5f, 0.85f), false, false, null);
                    option.SetText(Strings.Pause_MainMenu);
                    _nb_options = 1;
                    break;
            }
            // Every option gets the same centered 14-point style; SetSelectSpritePos measures with
            // the 14-point font, so the two sizes must stay in step.
            for (int i = 0; i < _nb_options; ++i)
            {
                SP_Game.HUDManager.GetWindow("Option" + i, ref option);
                option.TextCentered = true;
                option.SetTextColor(140, 255, 140);
                option.TextFontSize = 14;
            }
        }
        private void DisplayHUD()
        {
            // Shows every option, and also the Hardcore description when there is exactly one
            // option, which only the Hardcore branch of LoadHUD produces; it then highlights the
            // current option.
            HUD_Sprite sprite = null;
            for (int i = 0; i < _nb_options; ++i)
            {
                SP_Game.HUDManager.GetWindow("Option" + i, ref sprite);
                sprite.Visible = true;
            }
            if (_nb_options == 1)
            {
                SP_Game.HUDManager.GetWindow("HardcoreDesc", ref sprite);
                sprite.Visible = true;
            }
            this.UpdateHUD();
        }
        private void UpdateControls()
        {
            // Mouse hover is checked first so that hovering can change the selection before the
            // buttons are read; a left click confirms only while the cursor is over an option.
            bool mouse_valid = false;
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                mouse_valid = this.RefreshMouseControl();

            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))
            {
                // Up wraps from the first option to the last; for example, 0 becomes 2 with three
                // options.
                _current_option--;
                if (_current_option < 0)
                    _current_option = _nb_options - 1;
                this.UpdateHUD();
            }
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
            {
                // Down wraps with modulo; for example, 2 becomes 3 % 3 = 0 with three options.
                _current_option++;
                _current_option %= _nb_options;
                this.UpdateHUD();
            }
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) || (mouse_valid && SP_Game.CustomInputManager.MouseButtonPushed(FlatRedBall.Input.Mouse.MouseButtons.LeftButton)))
            {
                // Confirming always moves to the loading screen; the branches below only choose
                // which screen it loads next and what state to reset first.
                this.MoveToScreen(typeof(LoadingScreen).FullName);
                // Coming from the NoobRoomScreen takes precedence over every option.
                if (PreviousGameMode == typeof(NoobRoomScreen).FullName)
                    LoadingScreen.ScreenToLoad = typeof(NoobRoomScreen).FullName;
                else
                    if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0)
                    {
                        // Retry
                        if(_current_option == 0)
                        {
                            // Retry restarts boss rush from its first level with full lives,
                            // aiming at the boss room of stage one through the item choice screen.
                            GlobalDatas.Instance.CurrentDatas.BR_NbLives = GlobalDatas.Instance.CurrentDatas.BR_MaxLives;
                            ItemChoiceScreen.BOSS_RUSH_LEVEL = 0;
                            ItemChoiceScreen.START_MUSIC = true;
                            GlobalDatas.Instance.CurrentStage = "Stage1Screen";
                            GlobalDatas.Instance.NextRoom = "Boss_Room";
                            GlobalDatas.Instance.NextGameMode = GameMode.FPPBoss;
                            LoadingScreen.ScreenToLoad = typeof(ItemChoiceScreen).FullName;
                        }
                        else
                        {
                            // Any other option restores the lives and returns to the splash
                            // screen's mode choice.
                            GlobalDatas.Instance.CurrentDatas.BR_NbLives = GlobalDatas.Instance.CurrentDatas.BR_MaxLives;
                            LoadingScreen.ScreenToLoad = typeof(SplashScreen).FullName;
                            SplashScreen.MenuState = Splash_State.ModeChoice;
                        }
                    }
                    else
                    switch (GlobalDatas.Instance.CurrentDatas.Difficulty)
                    {
                        case (Difficulty.Easy):
                            switch (_current_option)
                            {
                                case (0):
                                    // Retry reloads the current stage by name; option 1 first
                                    // restores the checkpoint save data. Both restart the maze
                                    // music and set UnlockCellX and UnlockCellY to -1.
                                    MazeScreen.START_MUSIC = true;
                                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                                    break;
                                case (1):
                                    GlobalDatas.Instance.LoadFromCheckpoint();
                                    MazeScreen.START_MUSIC = true;
                                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                                    break;
                                case (2):
                                    // The last option returns to the splash screen's mode choice.
                                    LoadingScreen.ScreenToLoad = typeof(SplashScreen).FullName;
                                    SplashScreen.MenuState = Splash_State.ModeChoice;
                                    break;
                            }
                            break;
                        case (Difficulty.Normal):
                            // Normal handles each option exactly as Easy does.
                            switch (_current_option)
                            {
                                case (0):
                                    MazeScreen.START_MUSIC = true;
                                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                                    break;
                                case (1):
                                    GlobalDatas.Instance.LoadFromCheckpoint();
                                    MazeScreen.START_MUSIC = true;
                                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                                    break;
                                case (2):
                                    LoadingScreen.ScreenToLoad = typeof(SplashScreen).FullName;
                                    SplashScreen.MenuState = Splash_State.ModeChoice;
                                    break;
                            }
                            break;
                        case (Difficulty.Hard):
                            // In Hard mode index 0 is the checkpoint option in the HUD. This branch
                            // reloads CurrentStage without LoadFromCheckpoint: GameplayScreen.GameOver
                            // already loaded and saved the checkpoint when the last life was lost.
                            switch (_current_option)
                            {
                                case (0):
                                    MazeScreen.START_MUSIC = true;
                                    LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellX = -1;
                                    GlobalDatas.Instance.CurrentDatas.UnlockCellY = -1;
                                    break;
                                case (1):
                                    LoadingScreen.ScreenToLoad = typeof(SplashScreen).FullName;
                                    SplashScreen.MenuState = Splash_State.ModeChoice;
                                    break;
                            }
                            break;
                        case (Difficulty.Hardcore):
                            // Hardcore has only the main-menu option, so the selection is not
                            // checked.
                            LoadingScreen.ScreenToLoad = typeof(SplashScreen).FullName;
                            SplashScreen.MenuState = Splash_State.ModeChoice;
                            break;
                    }
            }
        }

        private void UpdateHUD()
        {
            // The selected option is drawn in black with the highlight box behind it, and all the
            // others in white.
            HUD_Sprite sprite = null;
            for (int i = 0; i < _nb_options; ++i)
            {
                SP_Game.HUDManager.GetWindow("Option" + i, ref sprite);
                if (i == _current_option)
                {
                    sprite.SetTextColor(0, 0, 0);
                    this.SetSelectSpritePos(sprite);
                }
                else
                    sprite.SetTextColor(255, 255, 255);
            }
        }
        private void SetSelectSpritePos(HUD_Sprite sprite)
        {
            // The highlight matches the text plus 5 pixels of width; for example, text measuring
            // 80×20 gives 85×20 and a scale of 8.5×2, and with Russian text the height is 5 less.
            // Centered text keeps the option's X and moves the box by 0.32 of the height; other
            // text moves it by half the width and 0.82 of the height, at the camera's Z plus 10.
            Vector2 size = HUDManager.HUD_Font_14.MeasureString(sprite.Text);
            size.X += 5;
            if (HUDManager.RUSSIAN_ON)
                size.Y -= 5;
            _select_sprite.Visible = true;
            _select_sprite.Scale = size / 10f;
            if (sprite.TextCentered)
                _select_sprite.RealPosition = new Vector3(sprite.RealPosition.X, sprite.RealPosition.Y + size.Y * 0.32f, FlatRedBall.Graphics.Renderer.Camera.Z + 10);
            else
                _select_sprite.RealPosition = new Vector3(sprite.RealPosition.X + size.X * 0.50f, sprite.RealPosition.Y + size.Y * 0.82f, FlatRedBall.Graphics.Renderer.Camera.Z + 10);
        }
        private bool RefreshMouseControl()
        {
            // Returns true when the cursor is over a visible option, selecting that option first
            // if it differs; the first match wins, and false makes UpdateControls ignore a left
            // click.
            HUD_Sprite sprite = null;
            for (int i = 0; i < _nb_options; ++i)
            {
                SP_Game.HUDManager.GetWindow("Option" + i, ref sprite);
                if (sprite.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(sprite))
                {
                    if (_current_option != i)
                    {
                        _current_option = i;
                        this.UpdateHUD();
                    }
                    return true;
                }
            }
            return false;
        }
	}
}
