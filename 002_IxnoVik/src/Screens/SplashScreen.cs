/*
 * Runs the opening screen: a chain of logo splashes with fades, a press-start title whose logo
 * sprite is lit by a moving light, and the main menu scene of the ship over scrolling grids, with
 * in-menu key rebinding. Initialize loads static content, and AddToManagers then runs
 * CustomInitialize, which builds the models, sprites, lighting and camera and picks the starting
 * state. Each frame Activity calls CustomActivity, which drives a state machine kept in the static
 * _current_state. The splash path is taken only when SP_Game.GameLaunch is false; otherwise the
 * screen starts at MenuState. Menu input reaches the handler methods only once a save is loaded
 * and the state has reached ModeChoice, and the BobAgent's state can cut that input off.
 */
namespace IxnoVik.Screens
{
    using GlobalDataClasses;
    using GraphicEngine;
    using GraphicEngine.DrawableBatches;
    using Locales;
    using FlatRedBall;
    using FlatRedBall.Graphics;
    using FlatRedBall.Input;
    using FlatRedBall.Instructions;
    using FlatRedBall.Math;
    using FlatRedBall.Math.Splines;
    using FlatRedBall.Utilities;
    using Microsoft.Xna.Framework.Graphics;
    using NorroLor;
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using FlatRedBall.Math.Geometry;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Media;
    // MonoGame's DesktopGL build does not implement video: the stand-in in stubs/XnaVideo plays it.
    using Video = XnaVideo.Video;
    using VideoPlayer = XnaVideo.VideoPlayer;
    using Microsoft.Xna.Framework.Input;
    using IxnoVik.HUD;

    public partial class SplashScreen : Screen
	{
        public static readonly string ScreenName = typeof(SplashScreen).FullName;
        private const float SELECT_SIZE_X = 160f;
        private const float SELECT_SIZE_Y = 26f;
        private const float SELECT_ORIGINAL_SIZE = 10f;
        private const float BUTTON_VALIDATION_DURATION = 0.2f;
        private const float SPLASH_DURATION = 2f;
        private const float FADE_IN_DURATION = 1f;
        private const int SENSITIVITY_THRESHOLD = 10;
        private const int MAX_SENSITIVITY = 200;
        private const int MIN_SENSITIVITY = 10;
        private const float SELECT_THRESHOLD = 22f;
        private const float SELECT_CONTROLL_X_SMALL = 140f;
        private const float SELECT_CONTROLL_X_LARGE = 240f;
        private const float SELECT_CONTROLL_Y = 22f;

        /// <summary>
        /// Static, so these values are shared by every SplashScreen instance and outlive a single
        /// one; CustomInitialize reassigns _current_state in both of its branches, so a new screen
        /// never resumes an old state.
        /// </summary>
        private static Splash_State _current_state;
        private static Splash_State _last_state;
        private static bool _new_game;
        private static Difficulty _difficulty_mode;
        private static bool _set_music_volume;
        private static bool _set_language;

        public SPG_ModelDrawableBatch Bob;
        private SPG_ParticleHandler _reactor;
        private SPG_ModelDrawableBatch _background;
        private SPG_ModelDrawableBatch _background2;
        /// <summary>
        /// Accumulated texture offsets for the two grid models, advanced each frame by
        /// UpdateBackground rather than recomputed from time.
        /// </summary>
        private Vector2 _background_movement;
        private Vector2 _background2_movement;
        public Vector3 InitialPosition;
        private BobAgent _agent;
        private Video _intro_video;
        private SPG_SpriteDrawableBatch _sprite_logo;
        /// <summary>
        /// Shared by two states: it counts how long a logo has been held during the splash chain,
        /// and it drives the light animation in PressStart; both paths reset it to 0 before use.
        /// </summary>
        private float _timer;
        private static int _current_arcade_level;

        /// <summary>
        /// Rebinding state: _ask_change_key is true while the screen waits for a new key or mouse
        /// button. The two "changed" flags are set as opposites when a binding is picked, and both
        /// are cleared on Escape.
        /// </summary>
        private bool _ask_change_key;
        private bool _key_changed;
        private bool _key_changed_on_mouse;
        private Keys _new_selected_key;
        private SPG_MouseButtons _new_mouse_key;
        /// <summary>
        /// The binding being edited, stored by CheckControlSprite and passed to the
        /// already-assigned checks in CustomActivity.
        /// </summary>
        private SPG_MouseKeyboardInput _current_input;
        /// <summary>
        /// The "&lt;name&gt;Input" window that shows the pending key; CheckControlSprite fetches it
        /// and CustomActivity writes the chosen key's name into it.
        /// </summary>
        private HUD_Sprite _input_sprite;

        private SPG_ParticleHandler _background_effect;
        private SPG_SpriteDrawableBatch _lanlevia_logo;
        private SPG_SpriteDrawableBatch _galtano_logo;
        private SPG_SpriteDrawableBatch _flat_logo;
        private SPG_SpriteDrawableBatch _pad_logo;
        /// <summary>
        /// Grows by the frame time every frame in CustomActivity. It starts at
        /// BUTTON_VALIDATION_DURATION and is set to 0 when a rebind is cancelled with Escape.
        /// </summary>
        private float _button_validation_timer;
        /// <summary>
        /// Which logo the splash chain is on; SplashScreenIndex.None marks the end of the chain.
        /// </summary>
        private SplashScreenIndex _splash_screen_index;

        private static OptionSelection _option_selection;
        private static OptionGraphics _option_graphics;
        private static MouseSelection _current_mouse_selection;
        private static MouseSelection _last_mouse_selection;

        private int _last_arcade_level = -1;

        object GetMember(string memberName)
        {
            return null;
        }

        public SplashScreen()
            : base("SplashScreen")
        {
        }
		
		
		/// <summary>
		/// Order matters: static content is loaded before the base screen initializes, and
		/// CustomInitialize runs only through AddToManagers, so a screen made with addToManagers
		/// false gets no models, HUD or state set up.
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
			// The bottom-up hook runs before CustomInitialize, so anything it adds exists by the
			// time the custom setup runs.
			AddToManagersBottomUp();
			CustomInitialize();
		}


        public override void Activity(bool firstTimeCalled)
        {

            var wasPaused = IsPaused;

            // The base screen updates first; CustomActivity is skipped on a frame where that
            // update has finished the screen's activity.
            base.Activity(firstTimeCalled);

            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
        }

        public override void Destroy()
        {

            // The base screen is torn down before CustomDestroy runs.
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



        private void CustomInitialize()
        {
            // Clears the item-choice screen's static mode flags so a return to this menu does not
            // carry a boss-rush level or arcade mode into the next game.
            ItemChoiceScreen.BOSS_RUSH_LEVEL = -1;
            ItemChoiceScreen.ARCADE_MODE = false;

            RenderManager.Instance.Load(false, false);

            SP_Game.CustomInputManager.DrawMouseCursor(true);
            _new_game = true;
            _difficulty_mode = Difficulty.Normal;
            GlobalDatas.Instance.OptionsDatas.Vibration = true;

            _set_music_volume = true;
            _set_language = false;
            _option_graphics = OptionGraphics.Brightness;
            _option_selection = OptionSelection.Sounds;

            _background_movement = Vector2.Zero;
            _background2_movement = Vector2.Zero;

            // The two grid models and the ship are created hidden. ActiveMainMenuScreen or the
            // ModeChoice state shows them later, so they stay hidden during the splash logos.
            _background = RenderManager.Instance.AddModel("Models/Menu/grid", RenderManager.MaterialType.Default, new Vector3(0.5f, -40, 16), new Vector3(-0.25f, 0.5f * (float)System.Math.PI, 0.0f), new Vector3(1));
            _background.Visible = false;

            _background2 = RenderManager.Instance.AddModel("Models/Menu/grid2", RenderManager.MaterialType.Default, new Vector3(0.5f, -42, 16), new Vector3(-0.25f, 0.5f * (float)System.Math.PI, 0.0f), new Vector3(1));
            // The second grid is drawn at 0.3 alpha with additive blending on top of the first
            // grid.
            _background2.SetAlpha(0.3f, BlendState.Additive, RenderManager.ModelAlphaSortValue.Background_Grid);
            _background2.Visible = false;

            InitialPosition = new Vector3(0.5f, -45, 18);

            // The ship is turned 0.75π radians (135 degrees) about Z both through the AddModel
            // rotation and through RotationZ.
            Bob = RenderManager.Instance.AddModel("Models/Hero/Hero_FPP", RenderManager.MaterialType.NormalMap, InitialPosition, new Vector3(0, 0, 0.75f * (float)System.Math.PI), new Vector3(1));
            Bob.Visible = false;
            Bob.RotationZ = 0.75f * (float)System.Math.PI;

            Bob.Position = InitialPosition;

            // The reactor particles start at the ship's position; CustomActivity moves them every
            // frame to stay under the ship.
            _reactor = RenderManager.Instance.AddParticlesSystem("HeroEngineMainMenu", Bob.Position);

            RenderManager.Instance.ForceVigneting(true);

            // The logo texture and its normal map are loaded here and bound to the sprite's
            // effect; in PressStart, CustomActivity animates that same effect's LightDirection
            // parameter.
            var sprite_texture = RenderManager.Instance.Content.Load<Texture2D>("HUD/Menus/Spash_Screen_Fpp");
            var normal_texture = RenderManager.Instance.Content.Load<Texture2D>("HUD/Menus/Spash_Screen_Fpp_normal");

            _sprite_logo = RenderManager.Instance.AddSprite("HUD/Menus/Spash_Screen_Fpp", 1.0f, true, 0.0f, "Effects/SpriteNormal", true);
            _sprite_logo.Position = new Vector3(640, 360, 0);
            _sprite_logo.SpriteEffect.Parameters["Texture"].SetValue(sprite_texture);
            _sprite_logo.SpriteEffect.Parameters["NormalMap"].SetValue(normal_texture);
            _sprite_logo.Visible = false;

            _agent = new BobAgent(this);
            _agent.Init();

            // Lighting for the menu scene: the direction is written onto the directional light's
            // rotation fields, which are applied with Update, and the colours go through an LE_Map
            // handed to UpdateRender.
            var ambient = new Vector4(0.20f, 0.20f, 0.20f, 1.0f);
            var diffuse = new Vector4(0.40f, 0.50f, 0.600f, 1.0f);
            var specular = new Vector4(0.20f, 0.60f, 0.60f, 1.0f);
            var light_direction = new Vector3(-0.2f, 0.7f, -0.3f);

            DraleTor.LE_Map splash_map = new DraleTor.LE_Map();

            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationX = light_direction.X;
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationY = light_direction.Y;
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationZ = light_direction.Z;

            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.Update();

            splash_map.LightDirection = light_direction;
            splash_map.Ambient = ambient;
            splash_map.Diffuse = diffuse;
            splash_map.Specular = specular;
            splash_map.IsBloomEnabled = true;

            RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(splash_map);

            // Camera at (0, -50, 20) looking at the origin with Z up, so the ship at (0.5, -45,
            // 18) sits just in front of it.
            RenderManager.Instance.InitializeCamera(new Vector3(0, -50, 20), Vector3.Zero, Vector3.Up);
            _background_effect = RenderManager.Instance.AddParticlesSystem("Main_Menu_Effect", new Vector3(-10, -50, 20));

            _timer = 0;
            _intro_video = RenderManager.Instance.Content.Load<Video>("HUD/Menus/Hexodius_Intro_L");

            // First launch: the splash chain runs. Bloom is saved here and restored by
            // RestoreBloomByLerp when the chain ends, and the screen starts black so the first
            // logo can fade in.
            if (!SP_Game.GameLaunch)
            {
                _current_state = Splash_State.InitiateLoad;

                RenderManager.Instance.SaveBloom();
                RenderManager.Instance.PrepareBloomSplashScreen();
                RenderManager.Instance.BlackSplashScreen();

                // All four logo sprites are made now but hidden; PrepareSplashScreen shows them
                // one at a time and ShowSplashScreen hides each one after its fade-out.
                _galtano_logo = RenderManager.Instance.AddSprite("HUD/Menus/Splash_Galtano", 1.0f, true, 0.0f, "Effects/HUDSprite", true);
                _galtano_logo.Visible = false;

                _lanlevia_logo = RenderManager.Instance.AddSprite("HUD/Menus/LanleViaSplash", 1.0f, true, 0.0f, "Effects/HUDSprite", true);
                _lanlevia_logo.Visible = false;

                _flat_logo = RenderManager.Instance.AddSprite("HUD/Menus/FlatSplash", 1.0f, true, 0.0f, "Effects/HUDSprite", true);
                _flat_logo.Visible = false;

                _pad_logo = RenderManager.Instance.AddSprite("HUD/Menus/Pad_Splash", 1.0f, true, 0.0f, "Effects/HUDSprite", true);
                _pad_logo.Visible = false;

                HUD_Sprite sp = null;

                // The pad hint window is built, filled with text and then closed straight away;
                // PrepareSplashScreen looks it up by the name "Splash_Pad" and reopens it for the
                // last logo.
                sp = SP_Game.HUDManager.AddWindow("Splash_Pad", "", new Vector2(0.5f, 0.7f), false, false);
                sp.TextColor = Microsoft.Xna.Framework.Color.White;
                sp.Stroke = true;
                sp.SetText(Locales.Strings.Splash_Pad);
                sp.TextFontSize = 18;
                sp.TextCentered = true;
                sp.ActiveTextPulsation = true;
                sp.Depth = sp.Depth - 10f;
                sp.Visible = false;
                sp.Close();

                // The chain starts at the first logo; the SplashScreenTransition state advances
                // the index.
                _splash_screen_index = SplashScreenIndex.Galtano;
            }
            else
            {
                // Not a first launch: the splashes are skipped and the screen jumps to MenuState.
                // The save counts as loaded, so the menu HUD is built at the end of this method.
                _current_state = MenuState;
                _is_save_loaded = true;
            }

            if (START_MUSIC)
                SP_Game.AudioManager.LoadAudioContent();

            // When the menu starts at PressStart, the current game data and checkpoint are reset.
            // In any other menu state the save is treated as loaded and the theme plays, but only
            // if START_MUSIC was already true on entry.
            if (MenuState == Splash_State.PressStart)
            {
                GlobalDatas.Instance.CurrentDatas.Reset();
                GlobalDatas.Instance.CheckpointValid = false;
            }
            else
            {
                _is_save_loaded = true;

                if (START_MUSIC)
                    SP_Game.AudioManager.PlaySound("Theme");
            }

            // Set after the checks above, so a screen that entered with START_MUSIC false gets no
            // audio load or theme this time, and later screens do.
            START_MUSIC = true;

            _current_arcade_level = 1;

            // Mouse selections are reset only under mouse and keyboard control; with a gamepad
            // they keep their previous static values.
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                _current_mouse_selection = MouseSelection.None;
                _last_mouse_selection = MouseSelection.None;
            }

            // Save already loaded: the HUD, ranks and save slots are built now and the ship scene
            // is shown. On a first launch this waits until the splash chain ends.
            if (_is_save_loaded)
            {
                LoadHUD();
                LoadRanks();
                UpdateSaveSlots();
                UpdateHUD();
                ActiveMainMenuScreen();
            }

            // Starts the validation timer at its full duration rather than at zero.
            _button_validation_timer = BUTTON_VALIDATION_DURATION;
        }

        public void ForceState(Bob_State state)
        {
            // The agent keeps states as ints, so the Bob_State value is cast; CustomActivity
            // compares CurrentState against (int)Bob_State.Fly.
            _agent.SetState((int)state);
        }

        public void ShakeBob(Vector3 current_position)
        {
            // Each axis gets a random offset in [-0.005, 0.005]; for example NextDouble 0.75 gives
            // -0.005 + 0.75 × 0.01 = 0.0025. The offset is added to current_position, not to the
            // ship's last shaken position, so the jitter does not drift.
            float random_x = MathHelper.Lerp(-0.005f, (+0.005f), (float)FlatRedBallServices.Random.NextDouble());
            float random_y = MathHelper.Lerp(-0.005f, (+0.005f), (float)FlatRedBallServices.Random.NextDouble());

            if (Bob != null)
            {
                Bob.Position = current_position + new Vector3(random_x, random_y, 0);
            }
        }

        public void MoveBob(Vector3 current_position, Vector3 destination, float speed)
        {
            if (Bob != null)
            {
                // The new position is whatever Vec3Lerp returns for the two points and the speed
                // argument; nothing changes when the ship model is missing.
                Bob.Position = SPG_MathUtils.Vec3Lerp(current_position, destination, speed);
            }
        }

        public void UpdateBackground()
        {
            // The offsets only grow more negative. At 60 frames per second the first grid moves
            // 0.05/60 ≈ 0.00083 and the second 0.75/60 = 0.0125 per frame, so after 10 seconds
            // they stand at -0.5 and -7.5, and the two layers scroll at different speeds.
            _background_movement.X -= (0.05f * TimeManager.SecondDifference);

            if (_background != null)
                _background.CurrentSPGModel.TextureTranslate(_background_movement);

            _background2_movement.X -= (0.75f * TimeManager.SecondDifference);

            if (_background2 != null)
                _background2.CurrentSPGModel.TextureTranslate(_background2_movement);
        }

        private Vector2 CenterOnScreen(Texture2D texture)
        {
            Viewport vp = FlatRedBallServices.GraphicsDevice.Viewport;
            // Integer division: a 1280×720 viewport and a 200×101 texture give (540, 309). A
            // texture bigger than the viewport gives negative coordinates.
            int x = (vp.Width - texture.Width) / 2;
            int y = (vp.Height - texture.Height) / 2;
            return new Vector2(x, y);
        }

        // Private functions

        private void ActiveMainMenuScreen()
        {
            if (_background != null)
                _background.Visible = true;

            if (_background2 != null)
                _background2.Visible = true;

            if (Bob != null)
                Bob.Visible = true;

            if (_reactor != null)
                _reactor.Play();

            if (_background_effect != null)
                _background_effect.Play();

            _sprite_logo.Visible = false;
        }
        private void CustomActivity(bool firstTimeCalled)
        {
            // Grows every frame, whatever the state.
            _button_validation_timer += TimeManager.SecondDifference;

            if (_current_state == Splash_State.InitiateLoad)
            {
                // On the first call nothing happens, so the load starts one frame after the screen
                // begins. From then on, loading is started, the first logo is shown and the chain
                // moves to PrepareSplashScreen.
                if (!firstTimeCalled)
                {
                    GlobalDatas.Instance.InitiateLoad();

                    _current_state = Splash_State.SplashScreen;

                    _current_state = Splash_State.PrepareSplashScreen;

                    if (_galtano_logo != null)
                        _galtano_logo.Visible = true;
                }

                // Each splash state returns here, so no ship, background or menu update runs
                // during the logos.
                return;
            }

            // Shows the logo for the current index (the first logo was already shown on entering
            // this state) and fades in. The state advances only on a frame when FadeIn(1.0f)
            // returns true, so the fade call repeats every frame until then; with index None
            // nothing is shown but the fade still runs.
            if (_current_state == Splash_State.PrepareSplashScreen)
            {
                if (_splash_screen_index == SplashScreenIndex.LanleVia)
                {
                    if (_lanlevia_logo != null)
                        _lanlevia_logo.Visible = true;
                }
                else if (_splash_screen_index == SplashScreenIndex.FlatRedBall)
                {
                    if (_flat_logo != null)
                        _flat_logo.Visible = true;
                }
                else if (_splash_screen_index == SplashScreenIndex.Pad)
                {
                    if (_pad_logo != null)
                        _pad_logo.Visible = true;

                    HUD_Sprite sp = null;
                    SP_Game.HUDManager.GetWindow("Splash_Pad", ref sp);
                    if (sp != null)
                    {
                        sp.Open();
                        sp.ActiveTextPulsation = true;
                    }
                }

                // _timer is cleared here so the hold time in ShowSplashScreen counts from the end
                // of the fade-in.
                if (RenderManager.Instance.FadeIn(1.0f))
                {
                    _timer = 0;
                    _current_state = Splash_State.ShowSplashScreen;
                }

                return;
            }

            if (_current_state == Splash_State.ShowSplashScreen)
            {
                // The None index has no logo to hold, so it goes straight on to the final
                // transition.
                if (_splash_screen_index == SplashScreenIndex.None)
                {
                    _current_state = Splash_State.SplashScreenTransition;
                    return;
                }

                _timer += TimeManager.SecondDifference;

                // The && short-circuits, so FadeOut is not called until the logo has been held for
                // 2 seconds; after that it is called each frame until it returns true, and only
                // then is the logo hidden.
                if (_timer >= 2.0f && RenderManager.Instance.FadeOut(1.0f))
                {
                    if (_splash_screen_index == SplashScreenIndex.Galtano)
                    {
                        if (_galtano_logo != null)
                            _galtano_logo.Visible = false;
                    }
                    else if (_splash_screen_index == SplashScreenIndex.LanleVia)
                    {
                        if (_lanlevia_logo != null)
                            _lanlevia_logo.Visible = false;
                    }
                    else if (_splash_screen_index == SplashScreenIndex.FlatRedBall)
                    {
                        if (_flat_logo != null)
                            _flat_logo.Visible = false;
                    }
                    else if (_splash_screen_index == SplashScreenIndex.Pad)
                    {
                        if (_pad_logo != null)
                            _pad_logo.Visible = false;

                        HUD_Sprite sp = null;
                        SP_Game.HUDManager.GetWindow("Splash_Pad", ref sp);
                        sp.Close();
                    }

                    _current_state = Splash_State.SplashScreenTransition;
                }

                return;
            }

            // The logos always run in this order: Galtano, LanleVia, FlatRedBall, Pad, then None.
            // Each step re-enters PrepareSplashScreen to fade the next logo in.
            if (_current_state == Splash_State.SplashScreenTransition)
            {
                if (_splash_screen_index == SplashScreenIndex.Galtano)
                {
                    _splash_screen_index = SplashScreenIndex.LanleVia;
                    _current_state = Splash_State.PrepareSplashScreen;
                    return;
                }
                
                if (_splash_screen_index == SplashScreenIndex.LanleVia)
                {
                    _splash_screen_index = SplashScreenIndex.FlatRedBall;
                    _current_state = Splash_State.PrepareSplashScreen;
                    return;
                }

                if (_splash_screen_index == SplashScreenIndex.FlatRedBall)
                {
                    _splash_screen_index = SplashScreenIndex.Pad;
                    _current_state = Splash_State.PrepareSplashScreen;
                    return;
                }

                if (_splash_screen_index == SplashScreenIndex.Pad)
                {
                    _splash_screen_index = SplashScreenIndex.None;
                    _current_state = Splash_State.PrepareSplashScreen;
                    return;
                }

                // With the index at None, RestoreBloomByLerp runs every frame until it returns
                // true. Even then the title appears only once _is_save_loaded is true; until then
                // the state stays here and the check repeats each frame.
                if (_splash_screen_index == SplashScreenIndex.None && RenderManager.Instance.RestoreBloomByLerp(0.25f))
                {
                    if (_is_save_loaded)
                    {
                        _timer = 0.0f;
                        // Shows the lit title logo, builds the menu HUD, opens the pulsing
                        // "PressStart" window and shows the mouse cursor before moving to
                        // PressStart.
                        _sprite_logo.Visible = true;

                        LoadHUD();
                        LoadRanks();
                        UpdateSaveSlots();
                        UpdateHUD();

                        HUD_Sprite ps = null;
                        SP_Game.HUDManager.GetWindow("PressStart", ref ps);
                        if (ps != null)
                        {
                            ps.Open();
                            ps.ActiveTextPulsation = true;
                        }

                        SP_Game.CustomInputManager.DrawMouseCursor(true);

                        _current_state = Splash_State.PressStart;
                    }
                }
                return;
            }

            // Does the same title setup as the end of the splash chain, but without the bloom
            // restore.
            if (_current_state == Splash_State.SplashScreen)
            {
                if (_is_save_loaded)
                {
                    _timer = 0.0f;
                    _sprite_logo.Visible = true;

                    LoadHUD();
                    LoadRanks();
                    UpdateSaveSlots();
                    UpdateHUD();

                    HUD_Sprite ps = null;
                    SP_Game.HUDManager.GetWindow("PressStart", ref ps);
                    if (ps != null)
                    {
                        ps.Open();
                        ps.ActiveTextPulsation = true;
                    }

                    SP_Game.CustomInputManager.DrawMouseCursor(true);

                    _current_state = Splash_State.PressStart;
                }
                return;
            }

                if (_current_state == Splash_State.PressStart)
            {
                // The light swings sideways: x = 4·sin(3t) repeats every 2π/3 ≈ 2.09 seconds. At t
                // = π/6, x = 4, and (4, 10, 4) has length √132 ≈ 11.49, so the normalized
                // direction is about (0.35, 0.87, 0.35).
                _timer += TimeManager.SecondDifference;
                float x = 4.0f * (float)System.Math.Sin(3.0f * _timer);
                
                var light_direction = new Vector3(x, 10.0f, 4.0f);
                light_direction.Normalize();
                _sprite_logo.SpriteEffect.Parameters["LightDirection"].SetValue(light_direction);

                // Start, a left click or a right click leaves the title for the mode choice in
                // story mode; the menu scene is shown and the cursor is centred.
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Start) || SP_Game.CustomInputManager.MouseButtonPushed(FlatRedBall.Input.Mouse.MouseButtons.LeftButton) || SP_Game.CustomInputManager.MouseButtonPushed(FlatRedBall.Input.Mouse.MouseButtons.RightButton))
                {
                    SP_Game.AudioManager.PlaySound("MenuValid");
                    _current_state = Splash_State.ModeChoice;
                    _mode = Mode.Story;

                    UpdateHUD();
                    ActiveMainMenuScreen();
                    SP_Game.CustomInputManager.MouseCursor.CenterPosition();
                }

                // The return runs on every PressStart frame, so the press that leaves the title is
                // not also handled by the menu input further down.
                return;
            }

            // Makes the grids and ship visible again if something hid them; unlike the states
            // above, this one does not return, so the ship and menu updates below still run.
            if (_current_state == Splash_State.ModeChoice)
            {
                if (_background != null && _background.Visible == false)
                    _background.Visible = true;

                if (_background2 != null && _background2.Visible == false)
                    _background2.Visible = true;

                if (Bob != null && Bob.Visible == false)
                    Bob.Visible = true;
            }

            if (_current_state == Splash_State.Intro)
            {
                // In the intro, both Valid and Back go through the same validation handler.
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) || SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Back))
                {
                    OnValidButtonPressed();
                }
            }

            if (_reactor != null)
            {
                // The reactor sits half a unit along the ship's Down vector and emits in that
                // direction, so it follows the ship's rotation as well as its position.
                _reactor.SetPosition(Bob.Position + (0.5f * Bob.CurrentSPGModel.Transform.Down));
                _reactor.ForceDirection(Bob.CurrentSPGModel.Transform.Down);
            }

            _agent.Update();
            UpdateBackground();

            // Once the agent reaches Fly or any later state, key remapping and all menu
            // input are skipped. The ship, reactor and background above still update.
            if (_agent.CurrentState >= (int)Bob_State.Fly) // no menu
                return;

            #region check you can change keys
            
            // Runs only in OptionControl after CheckControlSprite has armed a rebind. A mouse
            // press is checked first, then Escape, then any keyboard key, so Escape cancels
            // instead of being bound and a mouse button wins over a key pushed on the same frame.
            if (_current_state == Splash_State.OptionControl)
            {
                if (_ask_change_key)
                {
                    HUD_Sprite sp = null;

                    if (SP_Game.CustomInputManager.MouseAnyButtonPushed())
                    {
                        var button = SP_Game.CustomInputManager.CurrentMouseButton;

                        // A button already bound to another input shows the "ControllAlready"
                        // warning and hides the prompt, leaving the rebind armed so the player can
                        // try again.
                        if (SP_Game.CustomInputManager.IsMouseButtonKeyAlreadyAssign(button, _current_input))
                        {
                            SP_Game.HUDManager.GetWindow("ControllAlready", ref sp);
                            if (!sp.Visible)
                                sp.Open();
                            SP_Game.HUDManager.GetWindow("ControllPopup", ref sp);
                            if (sp.Visible)
                                sp.Close();
                        }
                        else
                        {
                            SP_Game.HUDManager.GetWindow("ControllAlready", ref sp);
                            if (sp.Visible)
                                sp.Close();
                            // Accepts the mouse button: the rebind is disarmed, the choice is
                            // marked as a mouse binding and stored, the cursor is unfrozen and the
                            // button's name is shown in the input window.
                            _ask_change_key = false;
                            _key_changed = false;
                            _key_changed_on_mouse = true;
                            _new_mouse_key = button;
                            SP_Game.CustomInputManager.FreezeCursor(false);
                            _input_sprite.SetText(SP_Game.CustomInputManager.GetMouseButtonName());
                            SP_Game.AudioManager.PlaySound("MenuValid");
                        }
                    }
                    else if (InputManager.Keyboard.KeyPushed(Keys.Escape))
                    {
                        // Cancel: every rebind popup is closed, both changed flags are cleared and
                        // RefreshBindings redraws the current keys, so nothing pending is kept.
                        SP_Game.HUDManager.GetWindow("Popup", ref sp);
                        if (sp.Visible)
                            sp.Close();
                        SP_Game.HUDManager.GetWindow("ControllAlready", ref sp);
                        if (sp.Visible)
                            sp.Close();
                        SP_Game.HUDManager.GetWindow("ControllPopup", ref sp);
                        if (sp.Visible)
                            sp.Close();
                        _ask_change_key = false;
                        _key_changed = false;
                        _key_changed_on_mouse = false;
                        SP_Game.CustomInputManager.FreezeCursor(false);

                        SP_Game.AudioManager.PlaySound("MenuBack");

                        RefreshBindings();

                        _button_validation_timer = 0;
                    }
                    else
                    {
                        Keys keypushed = SP_Game.CustomInputManager.GetKeyboardKeyPushed();

                        // GetKeyboardKeyPushed returns the KeyNone key when nothing was pressed,
                        // so the rebind stays armed on such frames.
                        if (keypushed != SP_Game.CustomInputManager.KeyNone.KeyButton)
                        {
                            // Same rule as for mouse buttons: a key already bound to another input
                            // gives a warning and keeps waiting.
                            if (SP_Game.CustomInputManager.IsKeyAlreadyAssign(keypushed, _current_input))
                            {
                                SP_Game.HUDManager.GetWindow("ControllAlready", ref sp);
                                if (!sp.Visible)
                                    sp.Open();
                                SP_Game.HUDManager.GetWindow("ControllPopup", ref sp);
                                if (sp.Visible)
                                    sp.Close();

                            }
                            else
                            {
                                SP_Game.HUDManager.GetWindow("ControllAlready", ref sp);
                                if (sp.Visible)
                                    sp.Close();
                                // Accepts the key: the choice is marked as a keyboard binding (the
                                // mouse flag is cleared), the key is stored in _new_selected_key
                                // and its name is shown.
                                _ask_change_key = false;
                                _key_changed_on_mouse = false;
                                _key_changed = true;
                                _new_selected_key = keypushed;
                                SP_Game.CustomInputManager.FreezeCursor(false);
                                _input_sprite.SetText(SP_Game.CustomInputManager.GetKeyBoardKeyName(_new_selected_key));
                                SP_Game.AudioManager.PlaySound("MenuValid");
                            }
                        }
                    }
                }

            }

            #endregion

            if (_is_save_loaded)
            {

                #region Mouse and keyboard behaviour
                // Menu input is only handled from ModeChoice on in the Splash_State order, so
                // the order of that enum matters here.
                if (_current_state >= Splash_State.ModeChoice)
                {
                    // Mouse and keyboard mode: hover and scroll are handled first, then the button
                    // presses. Up and Down are ignored while a rebind is armed, so menu navigation
                    // does not move during a key capture.
                    if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                    {
                        CheckMouseBehavior();

                        MouseScrollWheel();

                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid))
                        {
                            OnValidButtonPressed();
                        }

                        // A right click opens the leaderboard, the same handler the gamepad
                        // reaches through ClearSlot.
                        if (SP_Game.CustomInputManager.MouseButtonPushed(FlatRedBall.Input.Mouse.MouseButtons.RightButton))
                        {
                            OnLeaderboardButtonPressed();
                        }

                        if (!_ask_change_key && SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))
                        {
                            OnUpPressed();
                        }

                        if (!_ask_change_key && SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
                        {
                            OnDownPressed();
                        }

                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Back))
                        {
                            OnBackButtonPressed();
                        }

                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Left))
                        {
                            OnLeftPressed();
                        }

                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Right))
                        {
                            OnRightPressed();
                        }

                        // Left and Right call both handlers: the Pushed handler fires on the frame
                        // of the press and the Down handler on every frame the button is held, so
                        // on the first frame both run.
                        if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Left))
                        {
                            OnLeftDown();
                        }

                        if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Right))
                        {
                            OnRightDown();
                        }
                    }
                    else   // Gamepad button behaviour
                    {
                        // In the arcade choice, pushing the left stick past half its range passes
                        // the stick angle of gamepad 0 to OnLeftStickPush.
                        if (_current_state == Splash_State.ArcadeChoice)
                        {
                            if (SP_Game.CustomInputManager.LeftStickMagnitude() > 0.5f)
                            {
                                OnLeftStickPush((float)InputManager.Xbox360GamePads[0].LeftStick.Angle);
                            }
                        }

                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid))
                        {
                            OnValidButtonPressed();
                        }

                        // On a gamepad the ClearSlot button takes the place of the right click for
                        // the leaderboard.
                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.ClearSlot))
                        {
                            OnLeaderboardButtonPressed();
                        }

                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up))
                        {
                            OnUpPressed();
                        }

                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
                        {
                            OnDownPressed();
                        }

                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Back))
                        {
                            OnBackButtonPressed();
                        }

                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Left))
                        {
                            OnLeftPressed();
                        }

                        if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Right))
                        {
                            OnRightPressed();
                        }

                        if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Left))
                        {
                            OnLeftDown();
                        }

                        if (SP_Game.CustomInputManager.ButtonDown(SPG_Buttons.Right))
                        {
                            OnRightDown();
                        }
                    }
                }
                #endregion
            }
        }

        public void CheckControlSprite(SPG_MouseKeyboardInput current_key, HUD_Sprite sprite, HUD_Sprite sprite_select, string sprite_name, float sizeX)
        {
            // Arms a rebind when the control row is left-clicked and no rebind is already armed;
            // CustomActivity then waits for the new key or button.
            if (SP_Game.CustomInputManager.MouseButtonPushed(FlatRedBall.Input.Mouse.MouseButtons.LeftButton) && !_ask_change_key)
            {
                // The "<name>Input" window is looked up by name and blanked, ready for the new
                // key's name.
                SP_Game.HUDManager.GetWindow(sprite_name + "Input", ref _input_sprite);
                _input_sprite.SetText(" ");

                _ask_change_key = true;
                // The cursor is frozen while waiting; each branch that accepts a binding or
                // cancels unfreezes it.
                SP_Game.CustomInputManager.FreezeCursor(true);
                SP_Game.HUDManager.GetWindow("Popup", ref sprite);
                sprite.Open();
                // The sprite parameter is reused as a holder for window lookups. The current key
                // name is read from the window named sprite_name before that holder is pointed at
                // "ControllPopup".
                SP_Game.HUDManager.GetWindow(sprite_name, ref sprite);
                string keyname = sprite.Text.ToString();

                SP_Game.HUDManager.GetWindow("ControllPopup", ref sprite);
                // The prompt shows the current key in brackets, then a blank line, then the
                // localized instruction.
                sprite.SetText("[" + keyname + "]\n\n" + Strings.ControllPopup);
                sprite.Open();
                // Remembers which binding is being edited for the already-assigned checks.
                _current_input = current_key;

                SP_Game.AudioManager.PlaySound("MenuValid");

            }
        }

        public void ResetAllControl()
        {
            // Order matters: the bindings are reset to their defaults first, the key table is
            // rebuilt from them, and only then does RefreshBindings redraw the control rows.
            SP_Game.CustomInputManager.InitBindings(ref SP_Game.CustomInputManager._input_bindings);
            SP_Game.CustomInputManager.RefreshKeysFromBindings();
            RefreshBindings();
            SP_Game.AudioManager.PlaySound("MenuValid");
        }
    } 
}
