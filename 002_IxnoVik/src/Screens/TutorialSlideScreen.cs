/*
 * Shows a paged tutorial in which each slide combines HUD text windows, HUD image windows and a
 * few rotating 3D meshes over an animated background. The player turns pages or leaves to the
 * screen named in NEXT_GAME_MODE. AddToManagers runs CustomInitialize, which creates the meshes, a
 * title, the three navigation windows and fixed pools of 15 text windows and 31 image windows
 * once. After that, UpdatePage only restyles those same objects for CURRENT_TUTO_SLIDE. Each
 * frame, Activity advances the background, handles gamepad, keyboard and mouse input in
 * UpdateControls, and animates the current slide in RefreshSprites. The three public static fields
 * are read on entry and keep their values between visits, so a later visit opens on the last slide
 * shown unless a caller sets it again.
 */
namespace IxnoVik.Screens
{
	using System;
	using FlatRedBall;
	using FlatRedBall.Math.Geometry;
	using Microsoft.Xna.Framework.Graphics;
	using IxnoVik.Entities;
	using FlatRedBall.Math.Splines;
	using NorroLor;
	using IxnoVik.GraphicEngine;
	using Microsoft.Xna.Framework;
	using FlatRedBall.Graphics;
	using FlatRedBall.Graphics;
	using Vector3 = Microsoft.Xna.Framework.Vector3;
	using Color = Microsoft.Xna.Framework.Color;
	using IxnoVik.HUD;
	using IxnoVik.GlobalDataClasses;
	
	public partial class TutorialSlideScreen : Screen
	{
        /// <summary>
        /// Size of the text window pool. UpdateTexts uses indices up to 13. The Bonus Action slides
        /// also reuse this constant as the offset from a row's frame sprite to its companion icon
        /// sprite in _sprites.
        /// </summary>
        private const int NB_TEXT_SPRITES = 15;
        /// <summary>
        /// Size of the image window pool. On the Bonus Action slides, rows use slots 0 to 12 and
        /// their icons use 15 to 27 (row plus NB_TEXT_SPRITES). The last slot, 30, holds the icon
        /// placed after the description text, so 13 rows plus the offset must stay below 30.
        /// </summary>
        private const int NB_SPRITES = 31;

        /// <summary>
        /// Slide laid out on entry. It is static, so it survives leaving and re-entering the
        /// screen. UpdateControls changes it in place when the page turns.
        /// </summary>
        public static Tutorial_Slide CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Basics;
        /// <summary>
        /// Full type name handed to LoadingScreen when the player leaves. UpdateControls also
        /// compares it with SplashScreen, ItemChoiceScreen and ShopScreen to decide on music flags
        /// and audio unloading.
        /// </summary>
        public static string NEXT_GAME_MODE = "IxnoVik.Screens.MazeScreen";
        /// <summary>
        /// When false, page turning is skipped entirely and the B control moves to the right side.
        /// In gamepad mode B is also labelled for resuming. Leaving then unloads audio unless the
        /// next screen is ItemChoiceScreen or ShopScreen.
        /// </summary>
        public static bool Interactive = true;

        /// <summary>
        /// Created in CustomInitialize, advanced every frame in CustomActivity, and destroyed and
        /// cleared in CustomDestroy.
        /// </summary>
        private GraphicEngine.Background.SPG_Background _background = null;
        /// <summary>
        /// Shared by every slide: UpdateTexts hides all 15 windows and then shows only the ones the
        /// current slide needs.
        /// </summary>
        private HUD_Sprite[] _text_sprites;
        /// <summary>
        /// Shared by every slide: UpdateSprites resets all 31 windows and lays out the current
        /// slide, and RefreshSprites animates some of them per frame.
        /// </summary>
        private HUD_Sprite[] _sprites;
        /// <summary>
        /// Heading window whose text changes per slide. UpdateTexts sets it visible in every listed
        /// slide case and never hides it.
        /// </summary>
        private HUD_Sprite _title;

        /// <summary>
        /// Three spinning meshes, shown only on the Basics and Action slides, each at its own
        /// slide-specific position.
        /// </summary>
        private SPG_ModelDrawableBatch[] _energy_models;
        /// <summary>
        /// Mesh made visible only on the Basics slide.
        /// </summary>
        private SPG_ModelDrawableBatch _exit_model;

        /// <summary>
        /// Countdown in seconds that drives the Items slide animation. It is restarted at 4
        /// whenever the phase flips and set to 4 each time that slide is laid out.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Items animation phase: true while the heat sprite's vertical fill drains, false while
        /// the cooldown sprite's clock fill grows.
        /// </summary>
        private bool _items_in_use_phase;

		#region Methods

		/// <summary>
		/// Passes the screen's name to the Screen base constructor.
		/// </summary>
		public TutorialSlideScreen() : base("TutorialSlideScreen")
		{
		}

		public override void Initialize(bool addToManagers)
		{
			// Runs before anything else. The custom hook it calls is empty, so no content is
			// loaded at this step.
			LoadStaticContent(ContentManagerName);


			
			// Empty hook, run before base.Initialize.
			PostInitialize();
			base.Initialize(addToManagers);
			// The background, meshes and HUD windows are only created on this path, through
			// CustomInitialize. Activity, RefreshSprites and CustomDestroy use them without null
			// checks, so the screen relies on this path having run.
			if (addToManagers)
			{
				AddToManagers();
			}
			

			
            
			
		}
        
		public override void AddToManagers()
		{
			// The bottom-up hook is empty, so all real setup happens in CustomInitialize right
			// after it.
			AddToManagersBottomUp();
			CustomInitialize();
		}

		public override void Activity(bool firstTimeCalled)
		{
			base.Activity(firstTimeCalled);


			// Custom per-frame work runs only while the screen's activity is not marked finished.
			if (!IsActivityFinished)
			{
				CustomActivity(firstTimeCalled);
			}


		}

		public override void Destroy()
		{
			// Base teardown runs first. CustomDestroy then removes the background, meshes and HUD
			// windows this screen added.
			base.Destroy();

            CustomDestroy();


			

		}

		/// <summary>
		/// Empty virtual hook, called from Initialize before base.Initialize.
		/// </summary>
		public virtual void PostInitialize()
		{
		}

		/// <summary>
		/// Empty virtual hook, called from AddToManagers before CustomInitialize.
		/// </summary>
		public virtual void AddToManagersBottomUp()
		{

		}

		/// <summary>
		/// Empty virtual hook; nothing in this file calls it.
		/// </summary>
		public virtual void ConvertToManuallyUpdated()
		{

		}

		/// <summary>
		/// Static, so it can run before an instance exists. It only forwards to the empty
		/// CustomLoadStaticContent.
		/// </summary>
		public static void LoadStaticContent(string contentManagerName)
		{

			CustomLoadStaticContent(contentManagerName);
		}
		/// <summary>
		/// The switch has no cases, so every name, including null, falls through and the method
		/// returns null.
		/// </summary>
		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}
        
		#endregion


        #region CustomMethods

        // Custom TutorialSlideScreen Initialize
        private void CustomInitialize()
        {
            // Order matters here. The background, meshes, both window pools and the camera must
            // all exist before UpdatePage, because UpdatePage only restyles them for
            // CURRENT_TUTO_SLIDE and creates nothing.
            RenderManager.Instance.Load(false, false);
            _background = new IxnoVik.GraphicEngine.Background.SPG_Background();
            _background.Initialize(0);
            LoadModels();
            LoadTextSprites();
            LoadSprites();
            SetCameraSettings();
            // First layout of the current slide. Later page changes go through this same call from
            // UpdateControls.
            UpdatePage();
        }

        // Custom TutorialSlideScreen Activity
        private void CustomActivity(bool firstTimeCalled)
        {

            // Input is handled before RefreshSprites. A page change made this frame is therefore
            // animated in the same frame, using the new slide's layout.
            _background.Update(TimeManager.SecondDifference);

            UpdateControls();
            RefreshSprites();
        }

        // Custom TutorialSlideScreen Destroy
        private void CustomDestroy()
        {
            // Teardown mirrors CustomInitialize: background, the exit mesh and the three other
            // meshes, both window pools and the title. The three navigation windows come last and
            // are removed by the names they were created with in LoadSprites, since no field keeps
            // them.
            _background.Destroy();
            _background = null;
            // Remove the models
            RenderManager.Instance.RemoveModel(_exit_model);
            // The bound of 3 matches the size of _energy_models set in LoadModels.
            for (int i = 0; i < 3; ++i)
                RenderManager.Instance.RemoveModel(_energy_models[i]);
            // Remove the sprites
            for (int i = 0; i < NB_SPRITES; ++i)
                SP_Game.HUDManager.RemoveWindow(_sprites[i]);
            for (int i = 0; i < NB_TEXT_SPRITES; ++i)
                SP_Game.HUDManager.RemoveWindow(_text_sprites[i]);
            SP_Game.HUDManager.RemoveWindow(_title);
            SP_Game.HUDManager.RemoveWindow("LB");
            SP_Game.HUDManager.RemoveWindow("RB");
            SP_Game.HUDManager.RemoveWindow("B");

        }

        // Custom TutorialSlideScreen Static Load
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        // Method called each frame to animate the sprites of the current slide
        private void RefreshSprites()
        {
            // Per-frame animation layered on the static layout from UpdateSprites. Slides with no
            // case here stay static.
            switch (CURRENT_TUTO_SLIDE)
            {
                case Tutorial_Slide.Slide_Basics:
                    #region Slide_Basics
                    // The score frame's text buffer is emptied and refilled every frame. The value
                    // steps by 50 every tenth of a second and wraps at 1000, so it cycles every 2
                    // seconds. At CurrentTime 3.27 s it is (32 * 50) % 1000 = 600, and "{0:000}"
                    // pads small values, so 50 shows as "050".
                    _sprites[0].Text.Length = 0;
                    _sprites[0].Text.ConcatFormat<int>("{0:000}", (int)(TimeManager.CurrentTime * 10.0) * 50 % 1000);
                    // Alternates the two bonus frames on a 2-second cycle. (int)(CurrentTime * 5)
                    // % 10 is below 5 during the first second: at 0.6 s it is 3 and sprite 2
                    // shows, at 1.4 s it is 7 and sprite 3 shows.
                    if ((int)(TimeManager.CurrentTime * 5.0) % 10 < 5)
                    {
                        // Open is called only when the sprite is not visible. The other frame is
                        // hidden by setting Visible directly, with no closing step.
                        if (!_sprites[2].Visible)
                            _sprites[2].Open();
                        if (_sprites[3].Visible)
                            _sprites[3].Visible = false;
                    }
                    else
                    {
                        if (!_sprites[3].Visible)
                            _sprites[3].Open();
                        if (_sprites[2].Visible)
                            _sprites[2].Visible = false;
                    }
                    break;
                #endregion
                case Tutorial_Slide.Slide_Items:
                    #region Slide_Items
                    // This decrement applies to both phases.
                    _timer -= TimeManager.SecondDifference;
                    // In-use phase: the cooldown clock is hidden and both alternate icons and both
                    // overlays are shown. Sprite 5's vertical fill works out to _timer / 4, so it
                    // drains from full to empty over the 4 seconds; at _timer 3 it is 0.75.
                    if (_items_in_use_phase)
                    {
                        _sprites[1].Visible = false;
                        _sprites[2].Visible = true;
                        _sprites[3].Visible = true;
                        _sprites[5].Visible = true;
                        _sprites[5].Pulsation = 0.0f;
                        _sprites[5].VerticalFill = 1.0f - (4.0f - _timer) / 4.0f;
                        _sprites[6].Visible = true;
                        _sprites[7].Visible = true;
                        // Once the countdown passes zero it restarts at 4 and switches to the
                        // recharge phase. The recharge branch below ends the same way, flipping
                        // back.
                        if (_timer < 0.0f)
                        {
                            _timer = 4.0f;
                            _items_in_use_phase = false;
                        }
                    }
                    else
                    {
                        // A second decrement in this branch means that during recharge _timer
                        // falls at twice the real rate. The recharge phase therefore lasts about 2
                        // seconds, against about 4 for the in-use phase.
                        _timer -= TimeManager.SecondDifference;
                        _sprites[1].Visible = true;
                        // ClockFill is 1 - _timer / 4. It is 0 just after the switch (_timer 4)
                        // and 0.5 at _timer 2. Meanwhile sprite 5 is held full and pulses at 10.
                        _sprites[1].ClockFill = 1.0f - _timer / 4.0f;
                        _sprites[2].Visible = false;
                        _sprites[3].Visible = false;
                        _sprites[6].Visible = false;
                        _sprites[7].Visible = false;
                        _sprites[5].VerticalFill = 1.0f;
                        _sprites[5].Visible = true;
                        _sprites[5].Pulsation = 10.0f;
                        if (_timer < 0.0f)
                        {
                            _timer = 4.0f;
                            _items_in_use_phase = true;
                        }
                    }
                    break;
                #endregion
                case Tutorial_Slide.Slide_Action:
                    #region Slide_Action
                    // The bar fills in steps of 0.01 every twentieth of a second and restarts
                    // every 5 seconds. At CurrentTime 2.6 s, (int)(52) % 100 / 100 gives 0.52.
                    _sprites[1].HorizontalFill = (int)(TimeManager.CurrentTime * 20.0) % 100 / 100.0f;
                    break;
                #endregion
                // Other slides have no per-frame animation.
                default:
                    #region Default
                    break;
                #endregion
            }
        }

        // Load Model
        private void LoadModels()
        {
            // Mesh positions match the Basics layout: X is 1.0, 1.1 and 1.2, and Z is -0.075,
            // 0.075, -0.075, because (i % 2) * 0.15 adds 0.15 only for i = 1. The second vector
            // gets Pi/2 + 0.1 + i in X, so each mesh starts at a different angle before spinning
            // at 0.4 on all three axes.
            _energy_models = new SPG_ModelDrawableBatch[3];
            for (int i = 0; i < 3; ++i)
            {
                _energy_models[i] = RenderManager.Instance.AddModel("Models/Meshes/Xp_item", RenderManager.MaterialType.Lambert, new Vector3(1.0f + ((i % 3) * 0.1f), 0.0f, -0.075f + (i % 2) * 0.15f), new Vector3(MathHelper.PiOver2 + 0.1f + (i), 0.0f, 0.0f), new Vector3(0.3f));
                _energy_models[i].RotationZVelocity = 0.4f;
                _energy_models[i].RotationYVelocity = 0.4f;
                _energy_models[i].RotationXVelocity = 0.4f;
                // Hidden until UpdateModels decides which slides show them.
                _energy_models[i].Visible = false;
            }
            // The exit mesh uses the normal-map material, and its self-illumination map is
            // switched on right after it is created.
            _exit_model = RenderManager.Instance.AddModel("Models/Decors/Teleport_Pod", RenderManager.MaterialType.NormalMap, new Vector3(-1.8f, 0.0f, -0.475f), new Vector3(0.80f, 0.0f, 0.0f), new Vector3(0.1f));
            _exit_model.CurrentSPGModel.EnableSelfIllumeMap(true);
        }

        // Load Texts
        private void LoadTextSprites()
        {
            // Title text is centered and uses size 18, larger than the size 14 given to the body
            // windows below.
            _title = SP_Game.HUDManager.AddWindow("TitleSprite", "", new Vector2(0.5f, 0.08f));
            _title.TextCentered = true;
            _title.TextColor = Color.White;
            _title.TextFontSize = 18;
            _text_sprites = new HUD_Sprite[NB_TEXT_SPRITES];
            // Windows are named "TextSprite0" to "TextSprite14" and start empty at the origin.
            // UpdateTexts gives each its text, position and, usually, its size per slide.
            for(int i = 0; i != NB_TEXT_SPRITES; ++i)
            {
                _text_sprites[i] = SP_Game.HUDManager.AddWindow("TextSprite" + i, "", Vector2.Zero);
                _text_sprites[i].TextColor = Color.White;
                _text_sprites[i].TextFontSize = 14;
            }

        }

        // Load Sprites
        private void LoadSprites()
        {
            // Textures loading
            SP_Game.HUDManager.LoadTexture("Buttons/Buttons_Sheet");
            // Textures for the navigation controls are loaded before the windows that use them are
            // created.
            SP_Game.HUDManager.LoadTexture("Menus/Back_Arrow");
            SP_Game.HUDManager.LoadTexture("Shop/Arrow_Shop");
            // Navigation Buttons sprites
            HUD_Sprite temp = null;
            // Gamepad layout: LB and RB are 32x32 regions of the button sheet at the top corners
            // and receive Interactive as their last argument. B always receives true.
            if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                temp = SP_Game.HUDManager.AddWindow("LB", "Buttons/Buttons_Sheet", new Rectangle(79, 42, 32, 32), new Vector2(0.12f, 0.1f), Interactive);
                temp = SP_Game.HUDManager.AddWindow("RB", "Buttons/Buttons_Sheet", new Rectangle(153, 5, 32, 32), new Vector2(0.88f, 0.1f), Interactive);
                // B's sheet region, position and label depend on Interactive. When false, B sits
                // at the bottom right with the resume label; when true, at the bottom left with
                // the back-to-map label.
                if (!Interactive)
                {
                    temp = SP_Game.HUDManager.AddWindow("B", "Buttons/Buttons_Sheet", new Rectangle(5, 5, 32, 32), new Vector2(0.8f, 0.9f), true);
                    temp.SetText(Locales.Strings.Pause_ResumeGame);
                }
                else
                {
                    temp = SP_Game.HUDManager.AddWindow("B", "Buttons/Buttons_Sheet", new Rectangle(42, 5, 32, 32), new Vector2(0.08f, 0.9f), true);
                    temp.SetText(Locales.Strings.ToolTip_BackToMap);
                }

                // At this point temp is always the B window, so this text styling and scale apply
                // only to B, not to LB or RB.
                temp.SetTextColor(255, 255, 255);
                temp.TextPosition = new Vector2(1.2f, 0.0f);
                temp.Scale = new Vector2(0.9f);
                temp.TextFontSize = 12;
            }
            else
            {
                // Mouse layout: both page arrows reuse the shop arrow, turned a quarter turn in
                // opposite directions and stretched to (1.0, 1.5). UpdateControls restores that
                // exact scale when the cursor leaves an arrow, so the two values must stay the
                // same.
                temp = SP_Game.HUDManager.AddWindow("LB", "Shop/Arrow_Shop", new Vector2(0.12f, 0.1f), Interactive);
                temp.DrawableBatch.RotationZ = MathHelper.PiOver2;
                temp.Scale = new Vector2(1.0f, 1.5f);

                temp = SP_Game.HUDManager.AddWindow("RB", "Shop/Arrow_Shop", new Vector2(0.88f, 0.1f), Interactive);
                temp.DrawableBatch.RotationZ = -MathHelper.PiOver2;
                temp.Scale = new Vector2(1.0f, 1.5f);

                // B is the back arrow at the bottom left. When Interactive is false it is turned
                // half a turn and moved to the bottom right.
                temp = SP_Game.HUDManager.AddWindow("B", "Menus/Back_Arrow", new Vector2(0.075f, 0.89f), true);
                if (!Interactive)
                {
                    temp.DrawableBatch.RotationZ = MathHelper.Pi;
                    temp.Position = new Vector2(0.91f, 0.89f);
                }
                temp.SetTextColor(255, 255, 255);
                temp.TextPosition = new Vector2(1.2f, 0.0f);
                temp.Scale = new Vector2(0.9f);
                temp.TextFontSize = 12;
                // The mouse cursor is drawn only in this mouse and keyboard branch.
                SP_Game.CustomInputManager.DrawMouseCursor(true);
            }

            // Every named texture that UpdateSprites later switches to is loaded here once, before
            // the image pool is created.
            SP_Game.HUDManager.LoadTexture("InGame/Score_Frame");
            SP_Game.HUDManager.LoadTexture("InGame/Bonus_Frame");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Empty");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Heat");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Circle");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Octo");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Cooldown");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Mine");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Shield");
            SP_Game.HUDManager.LoadTexture("Upgrades/Upgrades_Sheet");
            SP_Game.HUDManager.LoadTexture("Supplies/Supplies_Sheet");
            SP_Game.HUDManager.LoadTexture("Tutorial/Tuto_Sheet");
            // Sprites loading
            _sprites = new HUD_Sprite[NB_SPRITES];
            // Windows are named "Sprite0" to "Sprite30" and start empty at the origin.
            // UpdateSprites sets their texture, region and place per slide.
            for (int i = 0; i != NB_SPRITES; ++i)
            {
                _sprites[i] = SP_Game.HUDManager.AddWindow("Sprite" + i, "", Vector2.Zero);
            }

        }

        // Method used for the tutorial page page
        private void SetCameraSettings()
        {
            // Puts the camera 8 units along Y and builds its rotation with
            // SetLookAtRotationMatrix. UpdateVector is then copied from the resulting rotation
            // matrix so the two agree.
            Renderer.Camera.Position = new Vector3(0.0f, 8.0f, 0.0f);
            Renderer.Camera.SetLookAtRotationMatrix(new Vector3(0.0f, 0.0f, 0.01f));
            Renderer.Camera.UpVector = Renderer.Camera.RotationMatrix.Up;
        }


        private void UpdatePage()
        {
            // Rebuilds the whole slide from the shared objects. UpdateTexts must run before
            // UpdateSprites, because the Bonus Action slides place their last icon from the
            // RealPosition of _text_sprites[13], which UpdateTexts positions first.
            UpdateModels();
            UpdateTexts();
            UpdateSprites();
        }

        // Method called to update models
        private void UpdateModels()
        {
            // Basics returns the three meshes to their load positions and shows the exit mesh.
            // Action moves them to X 1.2, 1.3 and 1.4 with Z -0.45, -0.30, -0.45. Every other
            // listed slide hides all four meshes. A slide value without a case leaves them as the
            // previous slide set them.
            switch (CURRENT_TUTO_SLIDE)
            {
                #region Slide_Basics
                case Tutorial_Slide.Slide_Basics:
                    for (int i = 0; i < 3; ++i)
                    {
                        _energy_models[i].Position = new Vector3(1.0f + ((i % 3) * 0.1f), 0.0f, -0.075f + (i % 2) * 0.15f);
                        _energy_models[i].Visible = true;
                    }
                    _exit_model.Visible = true;
                    break;
                #endregion
                #region Slide_Items
                case Tutorial_Slide.Slide_Items:
                    for (int i = 0; i < 3; ++i)
                    {
                        _energy_models[i].Visible = false;
                    }
                    _exit_model.Visible = false;
                    break;
                #endregion
                #region Slide_Build
                case Tutorial_Slide.Slide_Build:
                    for (int i = 0; i < 3; ++i)
                    {
                        _energy_models[i].Visible = false;
                    }
                    _exit_model.Visible = false;
                    break;
                #endregion
                #region Slide_Action
                case Tutorial_Slide.Slide_Action:
                    for (int i = 0; i < 3; ++i)
                    {
                        _energy_models[i].Visible = true;
                        _energy_models[i].Position = new Vector3(1.2f + ((i % 3) * 0.1f), 0.0f, -0.45f + (i % 2) * 0.15f);
                    }
                    _exit_model.Visible = false;
                    break;
                #endregion
                #region Slide_Maze
                case Tutorial_Slide.Slide_Maze:
                    for (int i = 0; i < 3; ++i)
                    {
                        _energy_models[i].Visible = false;
                    }
                    _exit_model.Visible = false;
                    break;
                #endregion
                #region Slide_Tips
                case Tutorial_Slide.Slide_Tips:
                    for (int i = 0; i < 3; ++i)
                    {
                        _energy_models[i].Visible = false;
                    }
                    _exit_model.Visible = false;
                    break;
                #endregion
                #region Slide_BA_1
                case Tutorial_Slide.Slide_BA_1:
                    for (int i = 0; i < 3; ++i)
                    {
                        _energy_models[i].Visible = false;
                    }
                    _exit_model.Visible = false;
                    break;
                #endregion
                #region Slide_BA_2
                case Tutorial_Slide.Slide_BA_2:
                    for (int i = 0; i < 3; ++i)
                    {
                        _energy_models[i].Visible = false;
                    }
                    _exit_model.Visible = false;
                    break;
                #endregion

                default:
                    #region Default
                    break;
                #endregion
            }
        }


        // Method called to update texts
        private void UpdateTexts()
        {
            // Every text window is first hidden, made white and unstroked. Font size and position
            // are not reset here, so a window keeps the size last given to it unless the slide
            // sets one. On the Items and Build slides, window 0 keeps the size from the slide
            // shown before.
            for (int i = 0; i < NB_TEXT_SPRITES; ++i)
            {
                _text_sprites[i].Visible = false;
                _text_sprites[i].SetTextColor(0xFF, 0xFF, 0xFF);
                _text_sprites[i].Stroke = false;
            }

            switch (CURRENT_TUTO_SLIDE)
            {
                #region Slide_Basics
                case Tutorial_Slide.Slide_Basics:
                    _title.SetText(Locales.Strings.TutoSlide_Basics_Title);
                    _title.Visible = true;
                    // Get the good text for this controller control device
                    if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        _text_sprites[0].SetText(Locales.Strings.TutoSlide_Basics_1_Bis);
                    else
                        _text_sprites[0].SetText(Locales.Strings.TutoSlide_Basics_1);
                    _text_sprites[0].Position = new Vector2(0.1f, 0.2f);
                    _text_sprites[0].Visible = true;

                    _text_sprites[1].TextFontSize = 14;
                    // From top to bottom the Basics windows run 0, 4, 1, 2, 3 (Y 0.2, 0.3, 0.4,
                    // 0.625, 0.75), so window 4 sits between the first and second lines.
                    _text_sprites[4].SetText(Locales.Strings.TutoSlide_Basics_5);
                    _text_sprites[4].Position = new Vector2(0.1f, 0.3f);
                    _text_sprites[4].Visible = true;
                    _text_sprites[4].TextFontSize = 14;

                    _text_sprites[1].SetText(Locales.Strings.TutoSlide_Basics_2);
                    _text_sprites[1].Position = new Vector2(0.1f, 0.4f);
                    _text_sprites[1].Visible = true;
                    _text_sprites[1].TextFontSize = 14;

                    _text_sprites[2].SetText(Locales.Strings.TutoSlide_Basics_3);
                    _text_sprites[2].Position = new Vector2(0.1f, 0.625f);
                    _text_sprites[2].Visible = true;
                    _text_sprites[2].TextFontSize = 14;

                    _text_sprites[3].SetText(Locales.Strings.TutoSlide_Basics_4);
                    _text_sprites[3].Position = new Vector2(0.1f, 0.75f);
                    _text_sprites[3].Visible = true;
                    _text_sprites[3].TextFontSize = 14;

                    break;
                #endregion
                #region Slide_Items
                case Tutorial_Slide.Slide_Items:
                    _title.SetText(Locales.Strings.TutoSlide_Items_Title);
                    _title.Visible = true;

                    _text_sprites[0].SetText(Locales.Strings.TutoSlide_Items_1);
                    _text_sprites[0].Position = new Vector2(0.1f, 0.2f);
                    _text_sprites[0].Visible = true;
                    _text_sprites[1].TextFontSize = 14;

                    _text_sprites[1].SetText(Locales.Strings.TutoSlide_Items_2);
                    // The two size-10 captions sit at X 0.4 (Y 0.285 and 0.42), beside the two
                    // equipment stacks that UpdateSprites draws at X 0.35, Y 0.33 and 0.47.
                    _text_sprites[1].Position = new Vector2(0.4f, 0.285f);
                    _text_sprites[1].Visible = true;
                    _text_sprites[1].TextFontSize = 10;

                    _text_sprites[2].SetText(Locales.Strings.TutoSlide_Items_3);
                    _text_sprites[2].Position = new Vector2(0.4f, 0.42f);
                    _text_sprites[2].Visible = true;
                    _text_sprites[2].TextFontSize = 10;

                    _text_sprites[3].SetText(Locales.Strings.TutoSlide_Items_4);
                    _text_sprites[3].Position = new Vector2(0.1f, 0.66f);
                    _text_sprites[3].Visible = true;
                    _text_sprites[3].TextFontSize = 14;

                    break;
                #endregion
                #region Slide_Build
                case Tutorial_Slide.Slide_Build:
                    _title.SetText(Locales.Strings.TutoSlide_Build_Title);
                    _title.Visible = true;

                    _text_sprites[0].SetText(Locales.Strings.TutoSlide_Build_1);
                    _text_sprites[0].Position = new Vector2(0.1f, 0.18f);
                    _text_sprites[0].Visible = true;
                    _text_sprites[1].TextFontSize = 14;

                    _text_sprites[1].SetText(Locales.Strings.TutoSlide_Build_2);
                    // The three size-12 captions at X 0.45 follow the three sheet images that
                    // UpdateSprites places at X 0.3 and Y 0.32, 0.55 and 0.8.
                    _text_sprites[1].Position = new Vector2(0.45f, 0.32f);
                    _text_sprites[1].Visible = true;
                    _text_sprites[1].TextFontSize = 12;

                    _text_sprites[2].SetText(Locales.Strings.TutoSlide_Build_3);
                    _text_sprites[2].Position = new Vector2(0.45f, 0.55f);
                    _text_sprites[2].Visible = true;
                    _text_sprites[2].TextFontSize = 12;

                    _text_sprites[3].SetText(Locales.Strings.TutoSlide_Build_4);
                    _text_sprites[3].Position = new Vector2(0.45f, 0.77f);
                    _text_sprites[3].Visible = true;
                    _text_sprites[3].TextFontSize = 12;

                    break;
                #endregion
                #region Slide_Action
                case Tutorial_Slide.Slide_Action:
                    _title.SetText(Locales.Strings.TutoSlide_Action_Title);
                    _title.Visible = true;

                    // The three body lines at Y 0.2, 0.5 and 0.8 leave room for the two sheet
                    // images UpdateSprites places between them, at Y 0.35 and 0.65.
                    _text_sprites[0].SetText(Locales.Strings.TutoSlide_Action_1);
                    _text_sprites[0].Position = new Vector2(0.1f, 0.2f);
                    _text_sprites[0].Visible = true;
                    _text_sprites[0].TextFontSize = 14;

                    _text_sprites[1].SetText(Locales.Strings.TutoSlide_Action_2);
                    _text_sprites[1].Position = new Vector2(0.1f, 0.5f);
                    _text_sprites[1].Visible = true;
                    _text_sprites[1].TextFontSize = 14;

                    _text_sprites[2].SetText(Locales.Strings.TutoSlide_Action_3);
                    _text_sprites[2].Position = new Vector2(0.1f, 0.8f);
                    _text_sprites[2].Visible = true;
                    _text_sprites[2].TextFontSize = 14;

                    break;
                #endregion
                #region Slide_Maze
                case Tutorial_Slide.Slide_Maze:
                    _title.SetText(Locales.Strings.TutoSlide_Maze_Title);
                    _title.Visible = true;
                    // The Maze windows form pairs: a size-12 heading with a size-10 description
                    // 0.03 lower. The pairs are 1 with 10, 2 with 6, 3 with 7, 4 with 8 and 5 with
                    // 9, all at X 0.28, right of the icon column UpdateSprites draws near X 0.2.
                    _text_sprites[0].SetText(Locales.Strings.TutoSlide_Maze_1);
                    _text_sprites[0].Position = new Vector2(0.1f, 0.17f);
                    _text_sprites[0].Visible = true;
                    _text_sprites[0].TextFontSize = 14;

                    _text_sprites[1].SetText(Locales.Strings.TutoSlide_Maze_Action);
                    _text_sprites[1].Position = new Vector2(0.28f, 0.265f);
                    _text_sprites[1].Visible = true;
                    _text_sprites[1].TextFontSize = 12;

                    _text_sprites[10].SetText(Locales.Strings.TutoSlide_Maze_Action_Desc);
                    _text_sprites[10].Position = new Vector2(0.28f, 0.295f);
                    _text_sprites[10].Visible = true;
                    _text_sprites[10].TextFontSize = 10;

                    _text_sprites[2].SetText(Locales.Strings.TutoSlide_Maze_Shop);
                    _text_sprites[2].Position = new Vector2(0.28f, 0.39f);
                    _text_sprites[2].Visible = true;
                    _text_sprites[2].TextFontSize = 12;

                    _text_sprites[6].SetText(Locales.Strings.TutoSlide_Maze_Shop_Desc);
                    _text_sprites[6].Position = new Vector2(0.28f, 0.42f);
                    _text_sprites[6].Visible = true;
                    _text_sprites[6].TextFontSize = 10;

                    _text_sprites[3].SetText(Locales.Strings.TutoSlide_Maze_Checkpoint);
                    _text_sprites[3].Position = new Vector2(0.28f, 0.52f);
                    _text_sprites[3].Visible = true;
                    _text_sprites[3].TextFontSize = 12;

                    _text_sprites[7].SetText(Locales.Strings.TutoSlide_Maze_Checkpoint_Desc);
                    _text_sprites[7].Position = new Vector2(0.28f, 0.55f);
                    _text_sprites[7].Visible = true;
                    _text_sprites[7].TextFontSize = 10;

                    _text_sprites[4].SetText(Locales.Strings.TutoSlide_Maze_Bonus);
                    _text_sprites[4].Position = new Vector2(0.28f, 0.64f);
                    _text_sprites[4].Visible = true;
                    _text_sprites[4].TextFontSize = 12;

                    _text_sprites[8].SetText(Locales.Strings.TutoSlide_Maze_Bonus_Desc);
                    _text_sprites[8].Position = new Vector2(0.28f, 0.67f);
                    _text_sprites[8].Visible = true;
                    _text_sprites[8].TextFontSize = 10;

                    _text_sprites[5].SetText(Locales.Strings.TutoSlide_Maze_Exit);
                    _text_sprites[5].Position = new Vector2(0.28f, 0.75f);
                    _text_sprites[5].Visible = true;
                    _text_sprites[5].TextFontSize = 12;

                    _text_sprites[9].SetText(Locales.Strings.TutoSlide_Maze_Exit_Desc);
                    _text_sprites[9].Position = new Vector2(0.28f, 0.78f);
                    _text_sprites[9].Visible = true;
                    _text_sprites[9].TextFontSize = 10;
                    break;
                #endregion
                #region Slide_Tips
                case Tutorial_Slide.Slide_Tips:
                    _title.SetText(Locales.Strings.TutoSlide_Tips_Title);
                    _title.Visible = true;
                    
                    // Six size-14 lines at X 0.1, running from Y 0.2 down to 0.7.
                    _text_sprites[0].SetText(Locales.Strings.TutoSlide_Tips_1);
                    _text_sprites[0].Position = new Vector2(0.1f,0.2f);
                    _text_sprites[0].Visible = true;
                    _text_sprites[0].TextFontSize = 14;

                    _text_sprites[1].SetText(Locales.Strings.TutoSlide_Tips_2);
                    _text_sprites[1].Position = new Vector2(0.1f, 0.27f);
                    _text_sprites[1].Visible = true;
                    _text_sprites[1].TextFontSize = 14;

                    _text_sprites[2].SetText(Locales.Strings.TutoSlide_Tips_3);
                    _text_sprites[2].Position = new Vector2(0.1f, 0.37f);
                    _text_sprites[2].Visible = true;
                    _text_sprites[2].TextFontSize = 14;

                    _text_sprites[3].SetText(Locales.Strings.TutoSlide_Tips_4);
                    _text_sprites[3].Position = new Vector2(0.1f, 0.47f);
                    _text_sprites[3].Visible = true;
                    _text_sprites[3].TextFontSize = 14;

                    _text_sprites[4].SetText(Locales.Strings.TutoSlide_Tips_5);
                    _text_sprites[4].Position = new Vector2(0.1f,0.57f);
                    _text_sprites[4].Visible = true;
                    _text_sprites[4].TextFontSize = 14;

                    _text_sprites[5].SetText(Locales.Strings.TutoSlide_Tips_6);
                    _text_sprites[5].Position = new Vector2(0.1f,0.7f);
                    _text_sprites[5].Visible = true;
                    _text_sprites[5].TextFontSize = 14;
                    break;
                #endregion
                #region Slide_BA_1
                case Tutorial_Slide.Slide_BA_1:
                    _title.SetText(Locales.Strings.TutoSlide_BA_Title1);
                    _title.Visible = true;

                    // Page 1 lists entries 0 to 12, one row every 0.05 from Y 0.226, so row 4 sits
                    // at 0.426. Locked entries show "???" at size 14. Unlocked ones show their
                    // description at size 12, nudged 0.006 lower. Every row is gray (180) and
                    // stroked.
                    for (int i = 0; i < 13; ++i)
                    {
                        _text_sprites[i].Position = new Vector2(0.25f, 0.226f + 0.05f * i);
                        _text_sprites[i].SetText("???");
                        _text_sprites[i].TextFontSize = 14;
                        // BonusActions is read at indices 0 to 12 here and 13 to 25 on page 2, so
                        // it must hold at least 26 entries.
                        if (GlobalDatas.Instance.ArcadeDatas.BonusActions[i])
                        {
                            _text_sprites[i].TextFontSize = 12;
                            _text_sprites[i].SetText(GlobalDatas.GetBADesc(i));
                            _text_sprites[i].Position += new Vector2(0.0f, 0.006f);
                        }
                        _text_sprites[i].Visible = true;
                        _text_sprites[i].SetTextColor(180, 180, 180);
                        _text_sprites[i].Stroke = true;
                    }
                    // Window 13 carries the page description above the rows. UpdateSprites places
                    // an icon after its last line, so it has to be positioned here first.
                    _text_sprites[13].Position = new Vector2(0.1f, 0.135f);
                    _text_sprites[13].SetText(Locales.Strings.TutoSlide_BA_Desc);
                    _text_sprites[13].TextFontSize = 14;
                    _text_sprites[13].Visible = true;
                    break;
                #endregion
                #region Slide_BA_2
                case Tutorial_Slide.Slide_BA_2:
                    _title.SetText(Locales.Strings.TutoSlide_BA_Title2);
                    _title.Visible = true;

                    // Same layout as page 1, but row i shows entry i + 13, so window 0 shows entry
                    // 13 and window 12 shows entry 25.
                    for (int i = 0; i < 13; ++i)
                    {
                        _text_sprites[i].Position = new Vector2(0.25f, 0.226f + 0.05f * i);
                        _text_sprites[i].SetText("???");
                        _text_sprites[i].TextFontSize = 14;
                        if (GlobalDatas.Instance.ArcadeDatas.BonusActions[i + 13])
                        {
                            _text_sprites[i].TextFontSize = 12;
                            _text_sprites[i].SetText(GlobalDatas.GetBADesc(i + 13));
                            _text_sprites[i].Position += new Vector2(0.0f, 0.006f);
                        }
                        _text_sprites[i].Visible = true;
                        _text_sprites[i].SetTextColor(180, 180, 180);
                        _text_sprites[i].Stroke = true;
                    }
                    _text_sprites[13].Position = new Vector2(0.1f,0.135f);
                    _text_sprites[13].SetText(Locales.Strings.TutoSlide_BA_Desc);
                    _text_sprites[13].TextFontSize = 14;
                    _text_sprites[13].Visible = true;
                    break;
                #endregion
                // With no matching case, all text windows stay hidden and the title keeps its
                // previous text.
                default:
                    #region Default
                    break;
                #endregion
            }
        }

        // Method called to update sprites
        private void UpdateSprites()
        {
            // Each of the 31 sprites is returned to a neutral state so a slide only sets what it
            // uses. The reset covers text, visibility, scale, pulsation, the three fills, the
            // opening state, stroke, centering and Z rotation. Texture, UV region, depth and alpha
            // mode are not touched by this loop.
            for (int i = 0; i < NB_SPRITES; ++i)
            {
                _sprites[i].SetText("");
                _sprites[i].Visible = false;
                _sprites[i].Scale = new Vector2(1.0f);
                _sprites[i].Pulsation = 0.0f;
                _sprites[i].ClockFill = 1.0f;
                _sprites[i].HorizontalFill = 1.0f;
                _sprites[i].VerticalFill = 1.0f;
                _sprites[i].ResetOpening();
                _sprites[i].Stroke = false;
                _sprites[i].TextCentered = false;
                // The null check skips windows that have no DrawableBatch.
                if (_sprites[i].DrawableBatch != null)
                    _sprites[i].DrawableBatch.RotationZ = 0.0f;
            }

            switch (CURRENT_TUTO_SLIDE)
            {
                case Tutorial_Slide.Slide_Basics:
                    #region Slide_Basics
                    // Sprite 0 is the score frame. The reset emptied its text, so ConcatFormat
                    // writes "050", which stays until RefreshSprites rewrites the counter on the
                    // next frame.
                    SP_Game.HUDManager.SwitchTexture(_sprites[0], "InGame/Score_Frame");
                    _sprites[0].Visible = true;
                    _sprites[0].Position = new Vector2(0.54f, 0.53f);
                    _sprites[0].TextColor = new Color(0xFF, 0xFF, 0xFF);
                    _sprites[0].TextPosition = new Vector2(0.1f, 0.08f);
                    _sprites[0].TextFontSize = 14;
                    _sprites[0].Text.ConcatFormat<int>("{0:000}", 50);

                    SP_Game.HUDManager.SwitchTexture(_sprites[1], "Shop/Arrow_Shop");
                    _sprites[1].DrawableBatch.RotationZ = -MathHelper.PiOver2;
                    _sprites[1].Visible = true;
                    _sprites[1].Position = new Vector2(0.4f, 0.5f);

                    // Sprites 2 and 3 are styled but left hidden. RefreshSprites shows one and
                    // hides the other in turn.
                    SP_Game.HUDManager.SwitchTexture(_sprites[2], "InGame/Bonus_Frame");
                    _sprites[2].SetTextColor(0xFF, 0xFF, 0xFF);
                    _sprites[2].TextFontSize = 16;
                    _sprites[2].TextCentered = true;
                    _sprites[2].TextPosition = new Vector2(0.6f, 0.4f);
                    _sprites[2].SetText(Locales.Strings.BA_MultiKill);
                    _sprites[2].Position = new Vector2(0.5f, 0.83f);

                    SP_Game.HUDManager.SwitchTexture(_sprites[3], "InGame/Bonus_Frame");
                    _sprites[3].SetTextColor(0xFF, 0xFF, 0xFF);
                    _sprites[3].TextFontSize = 16;
                    _sprites[3].TextCentered = true;
                    _sprites[3].TextPosition = new Vector2(0.6f, 0.4f);
                    _sprites[3].SetText(Locales.Strings.BA_Dodge);
                    _sprites[3].Position = new Vector2(0.7f, 0.83f);

                    // Region (380, 345, 144, 32) of the tutorial sheet, shown at the right at
                    // (0.9, 0.33).
                    SP_Game.HUDManager.SwitchTexture(_sprites[6], "Tutorial/Tuto_Sheet");
                    _sprites[6].DrawableBatch.UV = new Rectangle(380, 345, 144, 32);
                    _sprites[6].Position = new Vector2(0.9f, 0.33f);
                    _sprites[6].Visible = true;
                    break;
                #endregion
                case Tutorial_Slide.Slide_Items:
                    #region Slide_Items
                    // The mine texture is used twice as 80x80 cells, with UV X 0 for sprite 0 and
                    // 80 for sprite 3. Sprites 0 to 3 all stack at (0.35, 0.33), and their depth
                    // is lowered by 0, 3, 4 and 10 to fix the stacking order. The shield repeats
                    // this arrangement at Y 0.47 with sprites 4 to 7.
                    SP_Game.HUDManager.SwitchTexture(_sprites[0], "Equipements/Equipment_Mine");
                    _sprites[0].DrawableBatch.UV.Width = 80;
                    _sprites[0].DrawableBatch.UV.Height = 80;
                    _sprites[0].DrawableBatch.UV.X = 0;
                    _sprites[0].Position = new Vector2(0.35f, 0.33f);
                    _sprites[0].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[1], "Equipements/Equipment_Cooldown");
                    _sprites[1].AlphaMode = true;
                    _sprites[1].DrawableBatch.RotationZ = 0.0f;
                    _sprites[1].Depth -= 3.0f;
                    _sprites[1].Position = new Vector2(0.35f, 0.33f);
                    // Sprites 1 and 5 start hidden here. From the first frame on, RefreshSprites
                    // sets their visibility according to the phase.
                    _sprites[1].Visible = false;

                    SP_Game.HUDManager.SwitchTexture(_sprites[2], "Equipements/Equipment_Octo");
                    _sprites[2].AlphaMode = true;
                    _sprites[2].Depth -= 4.0f;
                    _sprites[2].Position = new Vector2(0.35f, 0.33f);
                    _sprites[2].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[3], "Equipements/Equipment_Mine");
                    _sprites[3].DrawableBatch.UV.X = 80;
                    _sprites[3].DrawableBatch.UV.Width = 80;
                    _sprites[3].DrawableBatch.UV.Height = 80;
                    _sprites[3].Depth -= 10.0f;
                    _sprites[3].Position = new Vector2(0.35f, 0.33f);
                    _sprites[3].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[4], "Equipements/Equipment_Shield");
                    _sprites[4].DrawableBatch.UV.X = 0;
                    _sprites[4].DrawableBatch.UV.Width = 80;
                    _sprites[4].DrawableBatch.UV.Height = 80;
                    _sprites[4].Position = new Vector2(0.35f, 0.47f);
                    _sprites[4].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[5], "Equipements/Equipment_Heat");
                    _sprites[5].AlphaMode = true;
                    _sprites[5].Depth -= 3.0f;
                    _sprites[5].Position = new Vector2(0.35f, 0.47f);
                    _sprites[5].Visible = false;

                    SP_Game.HUDManager.SwitchTexture(_sprites[6], "Equipements/Equipment_Circle");
                    _sprites[6].AlphaMode = true;
                    _sprites[6].Depth -= 4.0f;
                    _sprites[6].Position = new Vector2(0.35f, 0.47f);
                    _sprites[6].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[7], "Equipements/Equipment_Shield");
                    _sprites[7].DrawableBatch.UV.X = 80;
                    _sprites[7].DrawableBatch.UV.Width = 80;
                    _sprites[7].DrawableBatch.UV.Height = 80;
                    _sprites[7].Depth -= 10.0f;
                    _sprites[7].Position = new Vector2(0.35f, 0.47f);
                    _sprites[7].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[8], "Upgrades/Upgrades_Sheet");
                    // GetUpgradeUV writes the region for the named upgrade straight into the
                    // sprite's UV through ref.
                    Entities.ItemManagement.Upgrades.GenericUpgrade.GetUpgradeUV("Upgrade_Speed", ref _sprites[8].DrawableBatch.UV);
                    _sprites[8].Position = new Vector2(0.63f, 0.75f);
                    _sprites[8].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[9], "Upgrades/Upgrades_Sheet");
                    Entities.ItemManagement.Upgrades.GenericUpgrade.GetUpgradeUV("Upgrade_Turret", ref _sprites[9].DrawableBatch.UV);
                    _sprites[9].Position = new Vector2(0.68f, 0.75f);
                    _sprites[9].Visible = true;

                    // Every time this slide is laid out, the animation starts in the in-use phase
                    // with a full 4-second countdown.
                    _items_in_use_phase = true;
                    _timer = 4.0f;

                    break;
                #endregion
                case Tutorial_Slide.Slide_Build:
                    #region Slide_Build
                    // Three tutorial sheet regions are stacked at X 0.3. Each rectangle starts
                    // where the previous one ends in Y (0, then 88, then 288).
                    SP_Game.HUDManager.SwitchTexture(_sprites[0], "Tutorial/Tuto_Sheet");
                    _sprites[0].DrawableBatch.UV = new Rectangle(0, 0, 239, 88);
                    _sprites[0].Position = new Vector2(0.3f, 0.32f);
                    _sprites[0].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[1], "Tutorial/Tuto_Sheet");
                    _sprites[1].DrawableBatch.UV = new Rectangle(0, 88, 221, 200);
                    _sprites[1].Position = new Vector2(0.3f, 0.55f);
                    _sprites[1].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[2], "Tutorial/Tuto_Sheet");
                    _sprites[2].DrawableBatch.UV = new Rectangle(0, 288, 307, 101);
                    _sprites[2].Position = new Vector2(0.3f, 0.8f);
                    _sprites[2].Visible = true;
                    break;
                #endregion
                case Tutorial_Slide.Slide_Action:
                    #region Slide_Action
                    // Sprite 1, a 73x16 strip placed inside sprite 0's area, is the bar whose
                    // HorizontalFill RefreshSprites animates. Sprite 2 is the shop arrow turned a
                    // quarter turn, placed left of sprite 0.
                    SP_Game.HUDManager.SwitchTexture(_sprites[3], "Tutorial/Tuto_Sheet");
                    _sprites[3].DrawableBatch.UV = new Rectangle(221, 138, 635, 140);
                    _sprites[3].Position = new Vector2(0.425f, 0.35f);
                    _sprites[3].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[0], "Tutorial/Tuto_Sheet");
                    _sprites[0].DrawableBatch.UV = new Rectangle(239, 0, 371, 138);
                    _sprites[0].Position = new Vector2(0.5f, 0.65f);
                    _sprites[0].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[1], "Tutorial/Tuto_Sheet");
                    _sprites[1].DrawableBatch.UV = new Rectangle(307, 345, 73, 16);
                    _sprites[1].Position = new Vector2(0.476f, 0.707f);
                    _sprites[1].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[2], "Shop/Arrow_Shop");
                    _sprites[2].DrawableBatch.RotationZ = -MathHelper.PiOver2;
                    _sprites[2].Visible = true;
                    _sprites[2].Position = new Vector2(0.325f, 0.65f);
                    break;
                #endregion
                case Tutorial_Slide.Slide_Maze:
                    #region Slide_Maze
                    // Each icon is a 78x67 region taken from the sheet row at Y 278. The icons go
                    // down a column near X 0.2. Sprites 1, 2 and 3 share the top row at X 0.17,
                    // 0.2 and 0.23, with depth lowered by 0, 1 and 2 so they overlap in that
                    // order.
                    SP_Game.HUDManager.SwitchTexture(_sprites[0], "Tutorial/Tuto_Sheet");
                    _sprites[0].DrawableBatch.UV = new Rectangle(697, 278, 78, 67);
                    _sprites[0].Position = new Vector2(0.2f, 0.45f);
                    _sprites[0].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[1], "Tutorial/Tuto_Sheet");
                    _sprites[1].DrawableBatch.UV = new Rectangle(538 + 3, 278, 78, 67);
                    _sprites[1].Position = new Vector2(0.17f, 0.33f);
                    _sprites[1].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[2], "Tutorial/Tuto_Sheet");
                    _sprites[2].DrawableBatch.UV = new Rectangle(307, 278, 78, 67);
                    _sprites[2].Position = new Vector2(0.2f, 0.33f);
                    _sprites[2].Depth -= 1.0f;
                    _sprites[2].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[3], "Tutorial/Tuto_Sheet");
                    _sprites[3].DrawableBatch.UV = new Rectangle(775, 278, 78, 67);
                    _sprites[3].Position = new Vector2(0.23f, 0.33f);
                    _sprites[3].Visible = true;
                    _sprites[3].Depth -= 2.0f;

                    SP_Game.HUDManager.SwitchTexture(_sprites[4], "Tutorial/Tuto_Sheet");
                    _sprites[4].DrawableBatch.UV = new Rectangle(460 + 3, 278, 78, 67);
                    _sprites[4].Position = new Vector2(0.2f, 0.57f);
                    _sprites[4].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[5], "Tutorial/Tuto_Sheet");
                    _sprites[5].DrawableBatch.UV = new Rectangle(382 + 3, 278, 78, 67);
                    _sprites[5].Position = new Vector2(0.2f, 0.69f);
                    _sprites[5].Visible = true;

                    SP_Game.HUDManager.SwitchTexture(_sprites[6], "Tutorial/Tuto_Sheet");
                    _sprites[6].DrawableBatch.UV = new Rectangle(619, 278, 78, 67);
                    _sprites[6].Position = new Vector2(0.2f, 0.81f);
                    _sprites[6].Visible = true;
                    break;
                #endregion
                case Tutorial_Slide.Slide_BA_1:
                    #region Slide_BA_1
                    // Row i gets a bonus frame at (0.14, 0.25 + 0.05 i), titled with entry i. That
                    // is 0.024 below the matching text row that UpdateTexts places at 0.226 + 0.05
                    // i.
                    for (int i = 0; i < 13; ++i)
                    {
                        _sprites[i].Position = new Vector2(0.14f, 0.25f + 0.05f * i);
                        SP_Game.HUDManager.SwitchTexture(_sprites[i], "InGame/Bonus_Frame");
                        _sprites[i].SetTextColor(0xFF, 0xFF, 0xFF);
                        _sprites[i].TextFontSize = 14;
                        _sprites[i].TextCentered = true;
                        _sprites[i].TextPosition = new Vector2(0.7f, 0.4f);
                        _sprites[i].SetText(GlobalDatas.GetBATitle(i));
                        _sprites[i].Visible = true;
                        _sprites[i].Stroke = true;
                        // Locked entries switch to the empty texture name and shift by (0.03,
                        // -0.003). They keep their title text.
                        if (!GlobalDatas.Instance.ArcadeDatas.BonusActions[i])
                        {
                            SP_Game.HUDManager.SwitchTexture(_sprites[i], "");
                            _sprites[i].Position += new Vector2(0.03f, -0.003f);
                        }
                        else
                        {
                            // Unlocked entries with a value above 0 get a half-size icon in slot i
                            // + 15. The icon starts at X 0.29 on the text row. RealPosition then
                            // moves it right by the width of the entry's description measured with
                            // HUD_Font_12, the size UpdateTexts uses for unlocked rows, and adds
                            // 20 to its Y. A value of 0 or less shows no icon.
                            int value_temp = GlobalDatas.GetBAValue(i);
                            if (value_temp > 0)
                            {
                                SP_Game.HUDManager.SwitchTexture(_sprites[i + NB_TEXT_SPRITES], "Tutorial/Tuto_Sheet");
                                _sprites[i + NB_TEXT_SPRITES].DrawableBatch.UV = new Rectangle(700, 0, 64, 64);
                                _sprites[i + NB_TEXT_SPRITES].Position = new Vector2(0.29f, 0.226f + 0.05f * i);
                                _sprites[i + NB_TEXT_SPRITES].RealPosition = new Vector3(_sprites[i + NB_TEXT_SPRITES].RealPosition.X + HUDManager.HUD_Font_12.MeasureString(GlobalDatas.GetBADesc(i)).X, 20 + _sprites[i + NB_TEXT_SPRITES].RealPosition.Y, _sprites[i + NB_TEXT_SPRITES].RealPosition.Z);
                                _sprites[i + NB_TEXT_SPRITES].Visible = true;
                                _sprites[i + NB_TEXT_SPRITES].Scale = new Vector2(0.5f);

                                // Values below 10 get two leading spaces, so 7 becomes "  7" while
                                // 12 stays "12".
                                _sprites[i + NB_TEXT_SPRITES].SetText(value_temp >= 10 ? value_temp.ToString() : "  " + value_temp.ToString());
                                _sprites[i + NB_TEXT_SPRITES].TextPosition = new Vector2(-0.15f, 0.26f);
                                _sprites[i + NB_TEXT_SPRITES].SetTextColor(0xFF, 0xFF, 0xFF);
                                _sprites[i + NB_TEXT_SPRITES].Stroke = true;
                                _sprites[i + NB_TEXT_SPRITES].TextFontSize = 12;
                            }
                        }
                    }
                    // Slot 30 holds the icon that follows window 13's description. Regex.Split
                    // always returns at least one element, so the last line exists even when the
                    // text has no newline. The icon sits 16 to the right of that line's
                    // HUD_Font_14 width and 18 plus that line's height below window 13's
                    // RealPosition, measured in the same space.
                    SP_Game.HUDManager.SwitchTexture(_sprites[NB_SPRITES - 1], "Tutorial/Tuto_Sheet");
                    _sprites[NB_SPRITES - 1].DrawableBatch.UV = new Rectangle(700, 0, 64, 64);
                    string[] lines_temp = System.Text.RegularExpressions.Regex.Split(Locales.Strings.TutoSlide_BA_Desc, "\n");
                    _sprites[NB_SPRITES - 1].Scale = new Vector2(0.5f);
                    _sprites[NB_SPRITES - 1].Visible = true;
                    _sprites[NB_SPRITES - 1].RealPosition = new Vector3(16 + _text_sprites[13].RealPosition.X + HUDManager.HUD_Font_14.MeasureString(lines_temp[lines_temp.Length - 1]).X,
                                                                        18 + _text_sprites[13].RealPosition.Y + HUDManager.HUD_Font_14.MeasureString(lines_temp[lines_temp.Length - 1]).Y,
                                                                        _text_sprites[13].RealPosition.Z);
                    break;
                #endregion
                case Tutorial_Slide.Slide_BA_2:
                    #region Slide_BA_2
                    // Same as page 1, but row i uses entry i + 13 for its title, unlock flag,
                    // value and description. The icon slots stay i + 15, so both pages use slots
                    // 15 to 27.
                    for (int i = 0; i < 13; ++i)
                    {
                        _sprites[i].Position = new Vector2(0.14f, 0.25f + 0.05f * i);
                        SP_Game.HUDManager.SwitchTexture(_sprites[i], "InGame/Bonus_Frame");
                        _sprites[i].SetTextColor(0xFF, 0xFF, 0xFF);
                        _sprites[i].TextFontSize = 14;
                        _sprites[i].TextCentered = true;
                        _sprites[i].TextPosition = new Vector2(0.7f, 0.4f);
                        _sprites[i].SetText(GlobalDatas.GetBATitle(i + 13));
                        _sprites[i].Visible = true;
                        _sprites[i].Stroke = true;
                        if (!GlobalDatas.Instance.ArcadeDatas.BonusActions[i + 13])
                        {
                            SP_Game.HUDManager.SwitchTexture(_sprites[i], "");
                            _sprites[i].Position += new Vector2(0.03f, -0.003f);
                        }
                        else
                        {
                            int value_temp = GlobalDatas.GetBAValue(i + 13);
                            if (value_temp > 0)
                            {
                                SP_Game.HUDManager.SwitchTexture(_sprites[i + NB_TEXT_SPRITES], "Tutorial/Tuto_Sheet");
                                _sprites[i + NB_TEXT_SPRITES].DrawableBatch.UV = new Rectangle(700, 0, 64, 64);
                                _sprites[i + NB_TEXT_SPRITES].Position = new Vector2(0.29f, 0.226f + 0.05f * i);
                                _sprites[i + NB_TEXT_SPRITES].RealPosition = new Vector3(_sprites[i + NB_TEXT_SPRITES].RealPosition.X + HUDManager.HUD_Font_12.MeasureString(GlobalDatas.GetBADesc(i + 13)).X, 20 + _sprites[i + NB_TEXT_SPRITES].RealPosition.Y, _sprites[i + NB_TEXT_SPRITES].RealPosition.Z);
                                _sprites[i + NB_TEXT_SPRITES].Visible = true;
                                _sprites[i + NB_TEXT_SPRITES].Scale = new Vector2(0.5f);

                                _sprites[i + NB_TEXT_SPRITES].SetText(value_temp >= 10 ? value_temp.ToString() : "  " + value_temp.ToString());
                                _sprites[i + NB_TEXT_SPRITES].TextPosition = new Vector2(-0.15f, 0.26f);
                                _sprites[i + NB_TEXT_SPRITES].SetTextColor(0xFF, 0xFF, 0xFF);
                                _sprites[i + NB_TEXT_SPRITES].Stroke = true;
                                _sprites[i + NB_TEXT_SPRITES].TextFontSize = 12;
                            }
                        }
                    }
                    SP_Game.HUDManager.SwitchTexture(_sprites[NB_SPRITES - 1], "Tutorial/Tuto_Sheet");
                    _sprites[NB_SPRITES - 1].DrawableBatch.UV = new Rectangle(700, 0, 64, 64);
                    string[] lines_temp2 = System.Text.RegularExpressions.Regex.Split(Locales.Strings.TutoSlide_BA_Desc, "\n");
                    _sprites[NB_SPRITES - 1].Scale = new Vector2(0.5f);
                    _sprites[NB_SPRITES - 1].Visible = true;
                    _sprites[NB_SPRITES - 1].RealPosition = new Vector3(16 + _text_sprites[13].RealPosition.X + HUDManager.HUD_Font_14.MeasureString(lines_temp2[lines_temp2.Length - 1]).X,
                                                                        18 + _text_sprites[13].RealPosition.Y + HUDManager.HUD_Font_14.MeasureString(lines_temp2[lines_temp2.Length - 1]).Y,
                                                                        _text_sprites[13].RealPosition.Z);
                    break;
                #endregion
            }

            // Depths changed above, so the render list is re-sorted by Z once, after the whole
            // layout.
            RenderManager.Instance.ReOrderSpriteListByZ();
        }

        // Method used to deal with player inputs
        private void UpdateControls()
        {
            // Back, Valid or Start leaves through LoadingScreen, which is told to load
            // NEXT_GAME_MODE. Going to SplashScreen sets its START_MUSIC to false and its mode to
            // Help. In non-interactive use, audio is unloaded unless the next screen is
            // ItemChoiceScreen or ShopScreen.
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Back) || SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) || SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Start))
            {
                // Load the Map
                LoadingScreen.ScreenToLoad = NEXT_GAME_MODE;
                MoveToScreen(typeof(LoadingScreen).FullName);
                if (NEXT_GAME_MODE == typeof(SplashScreen).FullName)
                {
                    SplashScreen.START_MUSIC = false;
                    SplashScreen._mode = SplashScreen.Mode.Help;
                }
                if (!Interactive && !(NEXT_GAME_MODE == typeof(ItemChoiceScreen).FullName || NEXT_GAME_MODE == typeof(ShopScreen).FullName))
                    SP_Game.AudioManager.UnloadContent();
            }

            // Page turning by gamepad or keys happens only when Interactive is true.
            if (Interactive)
            {
                // Manage the page switch, keybaord/controller control style
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Weapon3) ||SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Right))
                {
                    // Stepping forward onto Slide_Nb wraps to Slide_Basics, so Slide_Nb itself is
                    // never reached by turning pages.
                    CURRENT_TUTO_SLIDE = (Tutorial_Slide)((int)CURRENT_TUTO_SLIDE + 1);
                    if (CURRENT_TUTO_SLIDE == Tutorial_Slide.Slide_Nb)
                        CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Basics;
                    SP_Game.AudioManager.PlaySound("MenuMove");
                    UpdatePage();
                }

                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Weapon1) || SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Left))
                {
                    // Stepping below 0 wraps to Slide_BA_2, so both wrap targets depend on the
                    // enum's numeric order. Every page change plays the move sound and rebuilds
                    // the page through UpdatePage.
                    CURRENT_TUTO_SLIDE = (Tutorial_Slide)((int)CURRENT_TUTO_SLIDE - 1);
                    if ((int)CURRENT_TUTO_SLIDE < 0)
                        CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_BA_2;
                    SP_Game.AudioManager.PlaySound("MenuMove");
                    UpdatePage();
                }
            }

            // New control action for the mouse
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                // In mouse mode, hovering enlarges a control and a left click on it acts. Each
                // window is fetched by the name LoadSprites gave it.
                HUD_Sprite temp = null;
                // Back to the map
                SP_Game.HUDManager.GetWindow("B", ref temp);
                if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(temp))
                {
                    // Hover scale is 1.2 and the normal scale is 1.0. B therefore changes from its
                    // initial 0.9 to 1.0 on the first frame the cursor is not over it.
                    temp.Scale = new Vector2(1.2f);
                    // A click on B leaves the same way as the buttons above. In addition, it sets
                    // ItemChoiceScreen.START_MUSIC when the next screen is ItemChoiceScreen and
                    // that screen's ARCADE_MODE is set.
                    if (SP_Game.CustomInputManager.MouseButtonPushed(FlatRedBall.Input.Mouse.MouseButtons.LeftButton))
                    {
                        // Load the Map
                        LoadingScreen.ScreenToLoad = NEXT_GAME_MODE;
                        MoveToScreen(typeof(LoadingScreen).FullName);
                        if (NEXT_GAME_MODE == typeof(ItemChoiceScreen).FullName && ItemChoiceScreen.ARCADE_MODE)
                        {
                            ItemChoiceScreen.START_MUSIC = true;
                        }
                        if (NEXT_GAME_MODE == typeof(SplashScreen).FullName)
                        {
                            SplashScreen.START_MUSIC = false;
                            SplashScreen._mode = SplashScreen.Mode.Help;
                        }
                        if (!Interactive && !(NEXT_GAME_MODE == typeof(ItemChoiceScreen).FullName || NEXT_GAME_MODE == typeof(ShopScreen).FullName))
                            SP_Game.AudioManager.UnloadContent();
                    }
                }
                else
                    temp.Scale = new Vector2(1.0f);

                // The mouse arrows also work only when Interactive is true. Hovering scales them
                // to (1.3, 1.9), and leaving restores the (1.0, 1.5) set in LoadSprites. Clicks
                // wrap exactly like the button navigation above.
                if (Interactive)
                {
                    // Go to the next slide
                    SP_Game.HUDManager.GetWindow("RB", ref temp);
                    if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(temp))
                    {
                            temp.Scale = new Vector2(1.3f, 1.9f);
                        if (SP_Game.CustomInputManager.MouseButtonPushed(FlatRedBall.Input.Mouse.MouseButtons.LeftButton))
                        {
                            CURRENT_TUTO_SLIDE = (Tutorial_Slide)((int)CURRENT_TUTO_SLIDE + 1);
                            if (CURRENT_TUTO_SLIDE == Tutorial_Slide.Slide_Nb)
                                CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_Basics;
                            SP_Game.AudioManager.PlaySound("MenuMove");
                            UpdatePage();
                        }
                    }
                    else
                        temp.Scale = new Vector2(1.0f, 1.5f);

                    //Go to the previous slide
                    SP_Game.HUDManager.GetWindow("LB", ref temp);
                    if (SP_Game.CustomInputManager.IsMouseCursorOverSprite(temp))
                    {
                            temp.Scale = new Vector2(1.3f, 1.9f);
                        if (SP_Game.CustomInputManager.MouseButtonPushed(FlatRedBall.Input.Mouse.MouseButtons.LeftButton))
                        {
                            CURRENT_TUTO_SLIDE = (Tutorial_Slide)((int)CURRENT_TUTO_SLIDE - 1);
                            if ((int)CURRENT_TUTO_SLIDE < 0)
                                CURRENT_TUTO_SLIDE = Tutorial_Slide.Slide_BA_2;
                            SP_Game.AudioManager.PlaySound("MenuMove");
                            UpdatePage();
                        }
                    }
                    else
                        temp.Scale = new Vector2(1.0f, 1.5f);
                }
            }

        }


		#endregion


	}
}
