/*
 * Runs the screen shown after the game is finished. CustomInitialize loads the ending video for
 * the current difficulty, builds hidden scrolling background grids with lighting and camera, and
 * starts an EndStoryAgent. While _state is Credits_EndStory, each frame only updates that agent.
 * When the agent reaches its last phase it calls InitializeCredits, which creates four HUD text
 * windows and moves to Credits_Intro. From then on, every five seconds or on a Valid button press
 * the enum value is incremented and UpdateHUD lays out that page. Credits_BackToMain sends the
 * game through the loading screen to the splash menu. CustomDestroy removes the windows and models
 * and unloads audio and render content.
 */
using System;
using System.Xml.Serialization;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using FlatRedBall.Math.Splines;

using IxnoVik.Locales;
using IxnoVik.HUD;
using IxnoVik.GraphicEngine;
using IxnoVik.GlobalDataClasses;
using DraleTor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
// MonoGame's DesktopGL build does not implement video: the stand-in in stubs/XnaVideo plays it.
using Video = XnaVideo.Video;
using VideoPlayer = XnaVideo.VideoPlayer;

using NorroLor;

namespace IxnoVik.Screens
{
    public class CreditsScreen : Screen
    {
        #region Nested Types

        /// <summary>
        /// The declaration order is the display order, because the screen advances by incrementing
        /// this enum.
        /// </summary>
        private enum Credits_State
        {
            Credits_EndStory,
            Credits_Intro,
            Credits_BossRush,
            Credits_BSS,
            Credits_Sound,
            Credits_Thanks,
            Credits_Thanks2,
            Credits_Galtano,
            Credits_Namcoo,
            Credits_Galtano2,
            Credits_Galtano3,
            Credits_Galtano4,
            Credits_End,
            Credits_BackToMain
        }

        #endregion
        #region Fields

        /// <summary>
        /// Number of seconds each credits page stays on screen when the player does not press
        /// Valid.
        /// </summary>
        static float TIME_TO_SWITCH_STATE = 5f;

        /// <summary>
        /// Static flag set outside this class. When it is true, InitializeCredits reloads all audio
        /// content once and then clears it.
        /// </summary>
        public static bool LOAD_AUDIO = false;

        /// <summary>
        /// Stays at Credits_EndStory until the agent calls InitializeCredits; until then, timer and
        /// input handling are skipped.
        /// </summary>
        private Credits_State _state;

        EndStoryAgent _agent;

        private HUD_Sprite _title;

        private HUD_Sprite _text;

        private HUD_Sprite _title_2;

        private HUD_Sprite _text_2;

        /// <summary>
        /// Countdown to the next page. Each page change resets it to TIME_TO_SWITCH_STATE, except
        /// Credits_End, which sets it to 0.1.
        /// </summary>
        private float _timer;

        private SPG_ModelDrawableBatch _background;
        private SPG_ModelDrawableBatch _background2;
        /// <summary>
        /// Running texture offsets. They only ever decrease in X, which produces the scrolling
        /// effect.
        /// </summary>
        private Vector2 _background_movement;
        private Vector2 _background2_movement;

        private Video _ending_video;

        #endregion
        #region Methods

        public CreditsScreen() : base("CreditsScreen")
        {
        }

        /// <summary>
        /// Calls run in this order: static content, the PostInitialize hook, the base screen, then
        /// AddToManagers, which ends in CustomInitialize.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            PostInitialize();

            base.Initialize(addToManagers);

            if (addToManagers)
            {
                AddToManagers();
            }
        }

        public override void AddToManagers()
        {
            AddToManagersBottomUp();
            CustomInitialize();
        }

        /// <summary>
        /// Custom per-frame logic runs only while the base screen reports its activity as not
        /// finished.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);

            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
        }

        /// <summary>
        /// The base screen is destroyed first, and this screen's own resources are released
        /// afterwards.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            CustomDestroy();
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

        private void CustomInitialize()
        {
            RenderManager.Instance.Load(false, false);

            switch (GlobalDatas.Instance.CurrentDatas.Difficulty)
            {
                case Difficulty.Easy:
                    {
                        _ending_video = RenderManager.Instance.Content.Load<Video>("HUD/Menus/End_Easy");
                    }
                    break;
                case Difficulty.Normal:
                    {
                        _ending_video = RenderManager.Instance.Content.Load<Video>("HUD/Menus/End_Normal");
                    }
                    break;
                // Hard, and any difficulty other than Easy or Normal, gets the End_Hard video.
                default:
                    {
                        _ending_video = RenderManager.Instance.Content.Load<Video>("HUD/Menus/End_Hard");
                    } break;
            }

            // Registers the video with the render manager; phase 3 of the ending story plays it
            // with PlayVideo.
            RenderManager.Instance.SetVideo(_ending_video);

            // The agent is created after the video is set, because its phases later play that
            // video.
            _agent = new EndStoryAgent(this);
            _agent.Init();

            _state = Credits_State.Credits_EndStory;

            // The grids are built now but kept hidden until InitializeCredits, so the ending story
            // plays over a black screen.
            LoadBackground();
        }

        private void LoadBackground()
        {
            // Default position / rotation / scale
            _background_movement = Vector2.Zero;
            _background2_movement = Vector2.Zero;

            // Both grids use the same rotation. The second one sits two units lower in Y, is drawn
            // at 0.25 alpha with additive blending and scrolls faster, which gives a layered look.
            _background = RenderManager.Instance.AddModel("Models/Menu/grid", RenderManager.MaterialType.Default, new Vector3(0.5f, -40, 16), new Vector3(-0.25f, (float)Math.PI / 2, 0), new Vector3(1));
            _background.Visible = false;

            _background2 = RenderManager.Instance.AddModel("Models/Menu/grid2", RenderManager.MaterialType.Default, new Vector3(0.5f, -42, 16), new Vector3(-0.25f, (float)Math.PI / 2, 0), new Vector3(1));
            _background2.SetAlpha(0.25f, Microsoft.Xna.Framework.Graphics.BlendState.Additive, RenderManager.ModelAlphaSortValue.Background_Grid);
            _background2.Visible = false;

            Vector4 ambient = new Vector4(0.2f, 0.2f, 0.2f, 1.0f);
            Vector4 diffuse = new Vector4(0.4f, 0.5f, 0.6f, 1.0f);
            Vector4 specular = new Vector4(0.2f, 0.6f, 0.6f, 1.0f);
            Vector3 lightDirection = new Vector3(-0.2f, 0.7f, -0.3f);

            // A temporary map used only to pass the ambient, diffuse, specular, light direction
            // and bloom values to UpdateRender; it is not kept.
            LE_Map _map = new LE_Map();

            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationX = lightDirection.X;
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationY = lightDirection.Y;
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationZ = lightDirection.Z;
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.Update();
            _map.LightDirection = lightDirection;

            _map.Ambient = ambient;
            _map.Diffuse = diffuse;
            _map.Specular = specular;

            _map.IsBloomEnabled = true;

            // Bloom is disabled and that state is saved before the ending story. Phase 2 of the
            // agent then brings bloom back with RestoreBloomByLerp.
            RenderManager.Instance.DisableBloom();
            RenderManager.Instance.SaveBloom();
            RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(_map);

            // Camera settings
            RenderManager.Instance.InitializeCamera(new Vector3(0, -50, 20), Vector3.Zero, Vector3.Up);
        }

        /// <summary>
        /// Called by the agent when the ending story finishes. The four windows it creates are what
        /// UpdateHUD and CustomDestroy use.
        /// </summary>
        public void InitializeCredits()
        {
            // Background
            _background.Visible = true;
            _background2.Visible = true;

            // Bloom is reset and saved again, so the credits start from default settings rather
            // than from the lerped ending state.
            RenderManager.Instance.ResetBloomSettings(true);
            RenderManager.Instance.SaveBloom();

            _title = SP_Game.HUDManager.AddWindow("Title", "", new Vector2(0.5f, 0.5f));
            _title.TextCentered = true;
            _title.TextFontSize = 16;
            _title.SetTextColor(255, 255, 255);

            _text = SP_Game.HUDManager.AddWindow("Text", "", new Vector2(0.5f, 0.3f));
            _text.TextCentered = true;
            _text.TextFontSize = 14;
            _text.SetTextColor(155, 155, 155);

            _title_2 = SP_Game.HUDManager.AddWindow("Title2", "", new Vector2(0.5f, 0.5f));
            _title_2.TextCentered = true;
            _title_2.TextFontSize = 16;
            _title_2.SetTextColor(255, 255, 255);
            // This text is set when the window is created but never opened here; the Credits_Sound
            // page overwrites it before the window is first shown.
            _title_2.SetText(Strings.Credits_HardcoreFinish);

            _text_2 = SP_Game.HUDManager.AddWindow("Text2", "", new Vector2(0.5f, 0.3f));
            _text_2.TextCentered = true;
            _text_2.TextFontSize = 14;
            _text_2.SetTextColor(155, 155, 155);

            // Switching away from Credits_EndStory here is what turns on the timer and input
            // handling in CustomActivity.
            _state = Credits_State.Credits_Intro;
            UpdateHUD();

            _timer = TIME_TO_SWITCH_STATE;

            RenderManager.Instance.ForceVigneting(true);
            RenderManager.Instance.ActiveOnlyBloomEffect(true, 6f, 0.75f, 0.75f);

            if (LOAD_AUDIO == true)
            {
                SP_Game.AudioManager.UnloadContent();
                SP_Game.AudioManager.LoadAudioContent();
                LOAD_AUDIO = false;
            }

            SP_Game.AudioManager.PlaySound("BonusRoomTheme");
        }

        /// <summary>
        /// The agent is updated every frame, even after the credits start; after phase 4 its Update
        /// does nothing.
        /// </summary>
        private void CustomActivity(bool firstTimeCalled)
        {
            if(_agent != null)
            {
                _agent.Update();
            }

            // Neither the timer nor the Valid button can change pages while the ending story is
            // still running.
            if (_state == Credits_State.Credits_EndStory)
            {
                return;
            }

            if (_timer > 0)
            {
                _timer -= TimeManager.SecondDifference;

                // The leftover overshoot is discarded. For example, with 0.01 s left and a 0.016 s
                // frame, the timer drops to -0.006, the page advances and the timer restarts at
                // exactly 5.
                if (_timer < 0)
                {
                    _state++;
                    _timer = TIME_TO_SWITCH_STATE;

                    UpdateHUD();
                }
            }

            // Valid skips to the next page straight away, but not on Credits_End, so that step can
            // only end through its own 0.1 s timer.
            if (_state != Credits_State.Credits_End && SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid))
            {
                _state++;
                _timer = TIME_TO_SWITCH_STATE;

                UpdateHUD();
            }

            // The backgrounds scroll only after the credits start, because the Credits_EndStory
            // case returns before this call.
            UpdateBackground();
        }

        public void UpdateBackground()
        {
            // Offsets build up over time. After two seconds the first grid is at -0.1 in X and the
            // second at -1.5, fifteen times faster.
            _background_movement.X -= 0.05f * TimeManager.SecondDifference;
            _background.CurrentSPGModel.TextureTranslate(_background_movement);

            _background2_movement.X -= 0.75f * TimeManager.SecondDifference;
            _background2.CurrentSPGModel.TextureTranslate(_background2_movement);
        }

        /// <summary>
        /// Removes every window created by InitializeCredits, then unloads the HUD, audio and
        /// render content.
        /// </summary>
        private void CustomDestroy()
        {
            UnloadBackground();

            SP_Game.HUDManager.RemoveWindow(_title);
            SP_Game.HUDManager.RemoveWindow(_text);
            SP_Game.HUDManager.RemoveWindow(_title_2);
            SP_Game.HUDManager.RemoveWindow(_text_2);
            SP_Game.HUDManager.Unload();

            // Only drops the reference; the video object is not disposed here.
            if (_ending_video != null)
            {
                _ending_video = null;
            }

            SP_Game.AudioManager.UnloadContent();

            RenderManager.Instance.UnLoad();
        }

        /// <summary>
        /// Turns off the forced vignette and the bloom-only effect that InitializeCredits turned
        /// on, then removes whichever grid models exist.
        /// </summary>
        private void UnloadBackground()
        {
            RenderManager.Instance.ForceVigneting(false);
            RenderManager.Instance.ActiveOnlyBloomEffect(false, 4f, 1f, 1f);

            if (_background != null)
            {
                RenderManager.Instance.RemoveModel(_background);
            }

            if (_background2 != null)
            {
                RenderManager.Instance.RemoveModel(_background2);
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        /// <summary>
        /// Lays out the page for the current _state. Windows that a page does not mention keep
        /// their earlier position, text, size and open state; for example, _title_2 stays open from
        /// Credits_Sound until Credits_Thanks closes it.
        /// </summary>
        private void UpdateHUD()
        {
            switch (_state)
            {
                case Credits_State.Credits_Intro:
                    {
                        _title.Position = new Vector2(0.5f);

                        // Relies on the order of the Difficulty values: anything below Hard gets
                        // the Easy/Normal message.
                        if (GlobalDatas.Instance.CurrentDatas.Difficulty < Difficulty.Hard)
                        {
                            _title.SetText(Strings.Credits_EasyNormalFinish);
                        }
                        else
                        {
                            _title.SetText(Strings.Credits_HardcoreFinish);
                        }

                        _title.Open();
                    }
                    break;
                // The unlock message is shown only the first time, and the unlock is saved at that
                // moment. If Boss Rush is already unlocked, the page is skipped by switching to
                // Credits_BSS and laying that page out at once, without waiting for the timer.
                case Credits_State.Credits_BossRush:
                    {
                        if (GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked == false)
                        {
                            _title.SetText(Strings.Credits_BossRushUnlocked);
                            _title.Open();

                            GlobalDatas.Instance.ArcadeDatas.BossRushUnlocked = true;
                            GlobalDatas.Instance.InitiateSave();
                        }
                        else
                        {
                            _state = Credits_State.Credits_BSS;
                            UpdateHUD();
                        }
                    }
                    break;
                case Credits_State.Credits_BSS:
                    {
                        _title.Position = new Vector2(0.5f, 0.45f);
                        _title.SetText(Strings.Credits_TitleBSS);
                        _title.Open();

                        _text.Position = new Vector2(0.5f, 0.55f);
                        _text.SetText(Strings.Credits_TextBSS);
                        _text.Open();
                    }
                    break;
                case Credits_State.Credits_Sound:
                    {
                        _title.Position = new Vector2(0.5f, 0.35f);
                        _title.SetText(Strings.Credits_TitleMusic);
                        _title.Open();

                        _text.Position = new Vector2(0.5f, 0.4f);
                        _text.SetText(Strings.Credits_TextMusic);
                        _text.Open();

                        _title_2.Position = new Vector2(0.5f, 0.6f);
                        _title_2.SetText(Strings.Credits_TitleSoundDesign);
                        _title_2.Open();

                        _text_2.Position = new Vector2(0.5f, 0.65f);
                        _text_2.SetText(Strings.Credits_TextSoundDesign);
                        _text_2.Open();
                    }
                    break;
                case Credits_State.Credits_Thanks:
                    {
                        _title.Position = new Vector2(0.5f, 0.25f);
                        _title.SetText(Strings.Credits_ThanksTitle);
                        _title.Open();

                        _text.Position = new Vector2(0.5f, 0.35f);
                        _text.SetText(Strings.Credits_ThanksText1);
                        _text.Open();

                        // These two windows were opened by Credits_Sound. Credits_Thanks2 does not
                        // touch them, so they stay closed there too.
                        _title_2.Close();
                        _text_2.Close();
                        
                    }
                    break;
                case Credits_State.Credits_Thanks2:
                    {
                        _title.Position = new Vector2(0.5f, 0.25f);
                        _title.SetText(Strings.Credits_Title2);
                        _title.Open();

                        _text.Position = new Vector2(0.5f, 0.35f);
                        _text.SetText(Strings.Credits_ThanksText2);
                        _text.Open();
                    }
                    break;
                case Credits_State.Credits_Galtano:
                    {
                        _title.Position = new Vector2(0.5f, 0.08f);
                        _title.SetText(Strings.Credits_Galtano_Title1);
                        _title.Open();

                        _text.Position = new Vector2(0.2f, 0.2f);
                        _text.SetText(Strings.Credits_Galtano_SmallTitles1);

                        // When RUSSIAN_ON is set, the text shrinks to size 10 to fit. Once set,
                        // this size stays in place until Galtano2 sets size 12.
                        if (HUDManager.RUSSIAN_ON == true)
                        {
                            _text.TextFontSize = 10;
                        }

                        // From here on, _text is white and left-aligned instead of the grey,
                        // centred style set in InitializeCredits; later pages do not change these
                        // back.
                        _text.TextColor = Microsoft.Xna.Framework.Color.White;
                        _text.TextCentered = false;
                        _text.Open();

                        _text_2.Position = new Vector2(0.7f, 0.2f);
                        _text_2.SetText(Strings.Credits_Galtano_Names1);

                        if (HUDManager.RUSSIAN_ON == true)
                        {
                            _text_2.TextFontSize = 10;
                        }

                        _text_2.TextCentered = false;
                        _text_2.Open();
                    }
                    break;
                case Credits_State.Credits_Namcoo:
                    {
                        _title.Position = new Vector2(0.5f, 0.08f);
                        _title.SetText(Strings.Credits_Galtano_Title1);
                        _title.Open();

                        _text.Position = new Vector2(0.2f, 0.2f);
                        _text.SetText(Strings.Credits_Galtano_SmallTitles1_2);

                        if(HUDManager.RUSSIAN_ON == true)
                        {
                            _text.TextFontSize = 10;
                        }

                        _text.TextColor = Microsoft.Xna.Framework.Color.White;
                        _text.TextCentered = false;
                        _text.Open();

                        _text_2.Position = new Vector2(0.7f, 0.2f);
                        _text_2.SetText(Strings.Credits_Galtano_Names1_2);

                        if (HUDManager.RUSSIAN_ON == true)
                        {
                            _text_2.TextFontSize = 10;
                        }

                        _text_2.TextCentered = false;
                        _text_2.Open();
                    }
                    break;

                case Credits_State.Credits_Galtano2:
                    {
                        _title.Position = new Vector2(0.5f, 0.08f);
                        _title.SetText(Strings.Credits_Galtano_Title2);
                        _title.Open();

                        _text.Position = new Vector2(0.2f, 0.3f);
                        _text.SetText(Strings.Credits_Galtano_SmallTitles2);
                        // The font size is set back to 12 here, which undoes the size 10 that the
                        // two earlier pages may have set.
                        _text.TextFontSize = 12;
                        _text.Open();

                        _text_2.Position = new Vector2(0.7f, 0.3f);
                        _text_2.SetText(Strings.Credits_Galtano_Names2);
                        _text_2.TextFontSize = 12;
                        _text_2.Open();
                    }
                    break;
                case Credits_State.Credits_Galtano3:
                    {
                        _title.Position = new Vector2(0.5f, 0.08f);
                        _title.SetText(Strings.Credits_Namcco_Title3);
                        _title.Open();

                        _text.Position = new Vector2(0.4f, 0.3f);
                        _text.SetText(Strings.Credits_Galtano_SmallTitles3);
                        _text.TextFontSize = 12;
                        _text.Open();

                        // This page has only one text column, so the right-hand window is hidden;
                        // Credits_Galtano4 opens it again.
                        _text_2.Close();
                    }
                    break;
                case Credits_State.Credits_Galtano4:
                    {
                        _title.Position = new Vector2(0.5f, 0.08f);
                        _title.SetText(Strings.Credits_Galtano_Title4);
                        _title.Open();

                        _text.Position = new Vector2(0.2f, 0.3f);
                        _text.SetText(Strings.Credits_Galtano_SmallTitles4);
                        _text.TextFontSize = 12;
                        _text.Open();

                        _text_2.Position = new Vector2(0.7f, 0.3f);
                        _text_2.SetText(Strings.Credits_Galtano_Names4);
                        _text_2.TextFontSize = 12;
                        _text_2.Open();
                    }
                    break;
                // No text change is made here; audio is unloaded and a 0.1 s timer is set. The
                // Valid button is ignored on this value, so the move to Credits_BackToMain comes
                // from that timer.
                case Credits_State.Credits_End:
                    {
                        SP_Game.AudioManager.UnloadContent();
                        _timer = 0.1f;
                    }
                    break;
                case Credits_State.Credits_BackToMain:
                    {
                        // The static settings below are assigned straight after MoveToScreen in
                        // the same call; the loading screen then goes to the splash screen, which
                        // opens on the mode choice menu and starts its music.
                        this.MoveToScreen(typeof(LoadingScreen).FullName);
                        LoadingScreen.ScreenToLoad = typeof(SplashScreen).FullName;
                        SplashScreen.MenuState = Splash_State.ModeChoice;
                        SplashScreen.START_MUSIC = true;
                    }
                    break;
            }
        }

        #endregion
    }
}
