/*
 * Runs the game loop. The constructor sets up the graphics device, the content managers and the
 * audio, HUD and input managers, and publishes them through static members so screens can reach
 * them without a reference. Initialize brings up FlatRedBall, the renderer, save data and input,
 * then starts the splash screen; LoadContent builds the one-pixel texture that Draw needs. Each
 * Update either pauses audio and gameplay while the window is inactive, or steps the screens,
 * renderer, audio, save data and input in a fixed order. Draw renders the scene, video, HUD and
 * cursor, then tints the whole frame for brightness and contrast, and any exception in either loop
 * is logged and ends the game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using IxnoVik.Log;
using IxnoVik.HUD;
using IxnoVik.GraphicEngine;
using EasyPak;

namespace IxnoVik
{
    public class SP_Game : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Sample count used for multisampling, both when the device is first prepared and in
        /// Initialize when AAQuality is on.
        /// </summary>
        private const int AA_Value = 2;

        // Only one instance of SP_Game for game performance purpose; the constructor sets it
        private static SP_Game m_Instance;

        /// <summary>
        /// Read by Draw each frame; when true only the HUD pass is skipped, and the cursor and the
        /// brightness and contrast tint are still drawn.
        /// </summary>
        public static bool HideHUD = false;

        /// <summary>
        /// Set to true at the end of Initialize, once the splash screen has been started.
        /// </summary>
        public static bool GameLaunch = false;

        /// <summary>
        /// Range 0–255; Draw divides it by 255 to get the brightness tint multiplied into the
        /// frame.
        /// </summary>
        public static int Brightness = 255;
        /// <summary>
        /// Range 0–255; 128 leaves the frame about unchanged (see the contrast blend built in
        /// Initialize).
        /// </summary>
        public static int Contrast = 128;

        /// <summary>
        /// Decides whether the device multisamples; read when the device is created and again in
        /// Initialize.
        /// </summary>
        public static bool AAQuality = true;

        /// <summary>
        /// Raised elsewhere to ask for shutdown; UpdateInput checks it on the next active Update.
        /// </summary>
        public static bool IsExiting = false;

        public GraphicsDeviceManager _graphics_device_manager;
        private static AudioManager _audio_manager;
        private static HUDManager _hud_manager;
        private static SPG_InputManager _input_manager;

        public RasterizerState RasterMultiSample;

        /// <summary>
        /// Records that Update has already paused music and sound effects for an inactive window,
        /// so pausing and resuming each happen once per focus change rather than on every frame.
        /// </summary>
        private bool _sounds_paused;

        /// <summary>
        /// Created in the constructor, initialized in Initialize, polled every active Update and
        /// shut down in EndRun.
        /// </summary>
        public static SPG_SteamSupport SPG_Steam;

        /// <summary>
        /// One white pixel stretched over the viewport for the tint passes; it stays null until
        /// LoadContent, and Draw skips the tint while it is null.
        /// </summary>
        Texture2D _white_texture;
        /// <summary>
        /// Both blend states are built in Initialize, where the arithmetic each one performs is
        /// described.
        /// </summary>
        BlendState brightnessBlend;
        BlendState contrastBlend;

        /// <summary>
        /// Returns the most recently constructed SP_Game, and null before the constructor has run.
        /// </summary>
        public static SP_Game Instance
        {
            get
            {
                return m_Instance;
            }
            private set
            {
                m_Instance = value;
            }
        }

        public static AudioManager AudioManager 
        {
            get
            {
                return _audio_manager;
            }
        }

        public static HUDManager HUDManager
        {
            get
            {
                return _hud_manager;
            }
        }

        public static SPG_InputManager CustomInputManager 
        {
            get
            {
                return _input_manager;
            }
        }

        /// <summary>
        /// Makes the SP_Game object (Sets up graphics and so on. .)
        /// </summary>
        public SP_Game()
        {
            // Published first so that anything created later in this constructor can already reach
            // the game through Instance.
            m_Instance = this;
            this.TargetElapsedTime = TimeSpan.FromTicks(16667);
            // With fixed steps off, Update and Draw run once per frame, paced by the vertical sync
            // set below, and frame length is read from gameTime.
            this.IsFixedTimeStep = false;
            _sounds_paused = false;

            _graphics_device_manager = new GraphicsDeviceManager(this);
            _graphics_device_manager.PreferredBackBufferWidth = 1280;
            _graphics_device_manager.PreferredBackBufferHeight = 720;
            _graphics_device_manager.SynchronizeWithVerticalRetrace = true;
            _graphics_device_manager.PreferMultiSampling = AAQuality;
            // MonoGame asks the window for 32 samples before the device exists, which fails where fewer
            // are offered; XNA took what the adapter had. Ask for AA_Value, the count Initialize sets.
            _graphics_device_manager.PreparingDeviceSettings += (sender, e) =>
            {
                // Only a nonzero request is rewritten, so when multisampling is off the count
                // stays at zero.
                if (e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount > 0)
                    e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = AA_Value;
            };
            // Applying here creates the device before Initialize, which reads GraphicsDevice
            // directly.
            _graphics_device_manager.ApplyChanges();

            Content.RootDirectory = "Content";
            // The renderer shares the game's main content manager but gets its own manager for
            // static content; each pak manager reads one packed archive.
            RenderManager.Instance.Content = this.Content;
            RenderManager.Instance.StaticContent = new ContentManager(this.Services, "Content");
            RenderManager.Instance.ParticlesContent = new PakContentManager(this.Services, "Content/ParticleEffects.pak");
            GameplayScreen.MapsContent = new PakContentManager(this.Services, "Content/Maps.pak");
            GameplayScreen.EnemiesContent = new PakContentManager(this.Services, "Content/Models/Enemies.pak");
            MazeScreen.CellsContent = new PakContentManager(this.Services, "Content/Models/Cells.pak");
            
            _audio_manager = new AudioManager(this);
            _hud_manager = new HUDManager(this, @"Content/HUD");
            _input_manager = new SPG_InputManager();

            // Registering them as components lets base.Initialize and base.Update reach the audio
            // and HUD managers as well.
            Components.Add(_audio_manager);
            Components.Add(_hud_manager);

            // Logging starts here so that every INIT step in Initialize is recorded.
            Logger.Initialize();
            Logger.Active = true;

            SPG_Steam = new SPG_SteamSupport();
        }

        protected override void Initialize()
        {
            FlatRedBall.Graphics.Renderer.UseRenderTargets = false;
            // Force non-fullscreen
            _graphics_device_manager.IsFullScreen = false;
            // The window starts windowed, with the sample count chosen by AAQuality; fullscreen is
            // turned on only after FlatRedBall and the other systems are initialized.
            _graphics_device_manager.GraphicsDevice.PresentationParameters.IsFullScreen = false;
            _graphics_device_manager.GraphicsDevice.PresentationParameters.MultiSampleCount = (AAQuality)?AA_Value:0;
            _graphics_device_manager.ApplyChanges();

            GraphicsOptions options = new GraphicsOptions(this, _graphics_device_manager);
            // Resolution, fullscreen and multisampling are handed to FlatRedBall between these two
            // calls so they are applied together instead of one at a time.
            options.SuspendDeviceReset();
            options.UseMultiSampling = AAQuality;
            options.SetResolution(_graphics_device_manager.PreferredBackBufferWidth, _graphics_device_manager.PreferredBackBufferHeight);
            options.IsFullScreen = _graphics_device_manager.IsFullScreen;
            options.ResumeDeviceReset();
            
            Logger.Log(Log_Type.INFO, "INIT > Initializing FlatRedBall");
            // Order matters from here: GlobalContent and the renderer rely on FlatRedBall, and the
            // save data and input manager must exist before the splash screen starts below.
            FlatRedBallServices.InitializeFlatRedBall(this, _graphics_device_manager, options);
            Logger.Log(Log_Type.INFO, "INIT > Initializing GlobalContent");
            GlobalContent.Initialize();
            Logger.Log(Log_Type.INFO, "INIT > Initializing RenderManager");
            RenderManager.Instance.Initialize();

            Logger.Log(Log_Type.INFO, "INIT > Loading fonts");
            HUDManager.LoadFonts();
            
            Logger.Log(Log_Type.INFO, "INIT > Creating Save datas");
            GlobalDatas.Instance = new GlobalDatas();

            Logger.Log(Log_Type.INFO, "INIT > Initializing InputManager");
            _input_manager.Initialize();

            Logger.Log(Log_Type.INFO, "Setting Fullscreen");
            // Fullscreen is switched on through FlatRedBall's options, not through the device
            // manager used above.
            FlatRedBall.FlatRedBallServices.GraphicsOptions.IsFullScreen = true;

            CustomInputManager.MouseCursor.CenterPosition();

            // NOTE If placed into the constructor of SP_Game, it creates problems
            // Launching Splash Screen
            ScreenManager.Start(typeof(SplashScreen).FullName);
            GameLaunch = true;
            
            // Brightness pass: source factor Zero and destination factor SourceColor output
            // destination × tint, so the tint Brightness/255 scales every channel; for example, 64
            // gives 0.25, a quarter of the original.
            brightnessBlend = new BlendState();
            brightnessBlend.ColorSourceBlend = brightnessBlend.AlphaSourceBlend = Blend.Zero;
            brightnessBlend.ColorDestinationBlend = brightnessBlend.AlphaDestinationBlend = Blend.SourceColor;
            
            // Contrast pass: source DestinationColor plus destination SourceColor output 2 × tint
            // × destination, clamped at 1; for example, Contrast 128 turns a 0.4 channel into 2 ×
            // 0.502 × 0.4 ≈ 0.40, while 255 doubles it to 0.8.
            contrastBlend = new BlendState();
            contrastBlend.ColorSourceBlend = contrastBlend.AlphaSourceBlend = Blend.DestinationColor;
            contrastBlend.ColorDestinationBlend = contrastBlend.AlphaDestinationBlend = Blend.SourceColor;
            
            // Init Steam
            SPG_Steam.InitializeSteam();

            Logger.Log(Log_Type.INFO, "INIT > Initializing base Game class");
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            _input_manager.LoadContent();

            // A white texel times the SpriteBatch tint gives the tint itself, so one texture
            // serves both passes in Draw.
            _white_texture = new Texture2D(FlatRedBallServices.GraphicsDevice, 1, 1);
            _white_texture.SetData(new Color[] { Color.White });

            base.LoadContent();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            // StaticContent is always created in the constructor, so only the pak managers are
            // checked for null.
            RenderManager.Instance.StaticContent.Unload();
            if (RenderManager.Instance.ParticlesContent != null)
                RenderManager.Instance.ParticlesContent.Unload();
            if (GameplayScreen.MapsContent != null)
                GameplayScreen.MapsContent.Unload();
            if (GameplayScreen.EnemiesContent != null)
                GameplayScreen.EnemiesContent.Unload();
            
            AudioManager.UnloadContent();
            _input_manager.UnloadContent();

            base.UnloadContent();
        }

        /// <summary>
        /// Static shortcut that lets screens unlock a Steam achievement without holding the game;
        /// it relies on the SPG_Steam created in the constructor.
        /// </summary>
        public static void UnlockAchievement(string achievement_name)
        {
            SP_Game.SPG_Steam.UnlockAchievement(achievement_name);
        }

        /// <summary>
        /// Updates inputs
        /// </summary>
        public void UpdateInput()
        {
            // X Button
            if (IsExiting)
            {
                Exit();
                // Clearing the flag right after Exit makes the exit request happen once.
                IsExiting = false;
            }
            UpdateCheats();
        }

        protected override void Update(GameTime gameTime)
        {
            try
            {
                // If the window is not active
                if (!this.IsActive)
                {
                    // Audio is paused only on the first inactive frame; the flag stops the pause
                    // from repeating.
                    if (!_sounds_paused)
                    {
                        _sounds_paused = true;
                        AudioManager.PauseMusic();
                        AudioManager.PauseSFX();
                    }
                    // Gameplay and maze screens open their pause menu when focus is lost, unless
                    // they are already paused.
                    if (ScreenManager.CurrentScreen is GameplayScreen && !ScreenManager.CurrentScreen.IsPaused)
                        (ScreenManager.CurrentScreen as GameplayScreen).OpenPauseMenu();
                    if (ScreenManager.CurrentScreen is MazeScreen && !ScreenManager.CurrentScreen.IsPaused)
                        (ScreenManager.CurrentScreen as MazeScreen).OpenPauseMenu();
                    // Nothing else is updated while the window is inactive, so screens, input and
                    // Steam callbacks all wait until focus returns.
                    return;
                }

                if (_sounds_paused)
                {
                    // A paused gameplay screen keeps its sound effects paused; it resumes them
                    // when its pause ends.
                    AudioManager.ResumeMusic();
                    if (!(ScreenManager.CurrentScreen is GameplayScreen && ScreenManager.CurrentScreen.IsPaused))
                        AudioManager.ResumeSFX();
                    _sounds_paused = false;
                }

                // Steam callbacks are pumped once per active frame.
                SPG_SteamSupport.CheckCallbacks();

                // Call Activity for backgrounds that need to be updated
                if (!RenderManager.Instance.UpdateOnce)
                    ScreenManager.Activity();

                // FlatRedBall is stepped first, then the renderer, audio and save data; the exit
                // check and the custom input manager come after them, before the base components.
                FlatRedBallServices.Update(gameTime);
                RenderManager.Instance.Update();
                AudioManager.Update();

                GlobalDatas.Instance.Update();

                UpdateInput();
                _input_manager.Update();

                base.Update(gameTime);
            }
            catch (Exception exc)
            {
                // Any exception is logged with its message and stack trace, and the game then
                // exits.
                Log.Logger.Log(Log_Type.ERROR, exc.Message);
                Log.Logger.Log(Log_Type.ERROR, exc.StackTrace);
                Exit();
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            try
            {
                // If the window is not active
                if (!this.IsActive)
                {
                    // While the window is inactive, the frame is cleared to black and nothing else
                    // is drawn.
                    FlatRedBallServices.GraphicsDevice.Clear(Color.Black);
                    return;
                }

                // Draw order sets the layering: scene, then video, then HUD, then the cursor, with
                // the tint passes last so that they also affect the HUD and cursor.
                FlatRedBallServices.Draw();
                RenderManager.Instance.Draw();
                RenderManager.Instance.DrawVideo();
                
                if (!HideHUD)
                    RenderManager.Instance.DrawHUD();
                
                CustomInputManager.MouseCursor.Draw();

                if (_white_texture != null)
                {
                    RenderManager.Instance.SpriteBatch.Begin(SpriteSortMode.Immediate, brightnessBlend);
                    // The rectangle covers the full viewport, so every pixel is multiplied.
                    RenderManager.Instance.SpriteBatch.Draw(_white_texture, new Microsoft.Xna.Framework.Rectangle(0, 0,
                                                FlatRedBallServices.GraphicsDevice.Viewport.Width,
                                                FlatRedBallServices.GraphicsDevice.Viewport.Height),
                                                new Color(new Vector4((float)Brightness/255f, (float)Brightness/255f, (float)Brightness/255f, 1.0f)
                                                )
                                            );
                    RenderManager.Instance.SpriteBatch.End();

                    RenderManager.Instance.SpriteBatch.Begin(SpriteSortMode.Immediate, contrastBlend);
                    RenderManager.Instance.SpriteBatch.Draw(_white_texture, new Microsoft.Xna.Framework.Rectangle(0, 0,
                                                FlatRedBallServices.GraphicsDevice.Viewport.Width,
                                                FlatRedBallServices.GraphicsDevice.Viewport.Height),
                                                new Color(new Vector4((float)Contrast/255f, (float)Contrast/255f, (float)Contrast/255f, 1.0f)
                                                )
                                            );
                    RenderManager.Instance.SpriteBatch.End();

                    // Restores opaque blending so that later draws do not inherit the contrast
                    // blend.
                    FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
                }
                base.Draw(gameTime);
            }
            catch (Exception exc)
            {
                Log.Logger.Log(Log_Type.ERROR, exc.Message);
                Log.Logger.Log(Log_Type.ERROR, exc.StackTrace);
                Exit();
            }
        }

        /// <summary>
        /// Steam is shut down before the base EndRun.
        /// </summary>
        protected override void EndRun()
        {
            // Clear Steam
            SP_Game.SPG_Steam.ShutDown();
            base.EndRun();
        }

        public void UpdateCheats()
        {
        }
    }
}
