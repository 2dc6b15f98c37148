/*
 * Boss rush results screen. It shows each boss split, a lives penalty and the total, revealing one
 * row every half second over a scrolling 3D grid background. Initialize runs content loading,
 * PostInitialize and the base setup, then AddToManagers builds the scene and HUD in
 * CustomInitialize. Each frame CustomActivity scrolls the background and either advances the
 * reveal state machine or, once it reaches BS_Done, reads the back and leaderboard buttons. Static
 * boss times and NEW_SCORE are filled in before the screen opens; CustomDestroy clears the times
 * and refills the lives.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using IxnoVik;
using IxnoVik.HUD;
using NorroLor;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using DraleTor;

namespace IxnoVik.Screens
{
	public class BossRushScoreScreen : Screen
	{
        /// <summary>
        /// Reveal order for the result rows; UpdateHUD moves through these values strictly in
        /// declaration order and stops at BS_Done.
        /// </summary>
        private enum BossRushScore_State
        {
            BS_Boss1,
            BS_Boss2,
            BS_Boss3,
            BS_Boss4,
            BS_Boss5,
            BS_Boss6,
            BS_LivesBonus,
            BS_Total,
            BS_Done
        }

        /// <summary>
        /// Seconds between two row reveals, and also the delay before the first one.
        /// </summary>
        private const float         ANIMATION_TIME = 0.5f;

        private float               _timer;
        private BossRushScore_State _state;

        /// <summary>
        /// Cumulative times at which each boss was beaten. LoadHUD shows each split as the
        /// difference from the previous one, and CustomDestroy resets all six to 0.
        /// </summary>
        public static float         Boss1Time;
        public static float         Boss2Time;
        public static float         Boss3Time;
        public static float         Boss4Time;
        public static float         Boss5Time;
        public static float         Boss6Time;

        private SPG_ModelDrawableBatch _background;
        private SPG_ModelDrawableBatch _background2;

        private Vector2 _background_movement;
        private Vector2 _background2_movement;

        /// <summary>
        /// Read once by LoadHUD to show or hide the total row and cleared straight after, so it
        /// must be set before each opening of the screen.
        /// </summary>
        public static bool NEW_SCORE = false;

        public BossRushScoreScreen()
        : base("BossRushScoreScreen")
        {
        }

		///<summary>
		/// Initialization method which calls overridable methods
        /// in the proper order.
		///</summary>
		///<param name="addToManagers">Whether or not to add the Screen and its 
		/// objects to the Engine and SpriteManager.</param>
		public override void Initialize(bool addToManagers)
		{
			// Static content loads first so PostInitialize and later setup can use it.
			LoadStaticContent(ContentManagerName);
            // Call after LoadStaticContent so that Screens can use static variables
            // loaded here.
			this.PostInitialize();
			base.Initialize(addToManagers);
			

			if (addToManagers)
			{
				// With addToManagers false, the background and HUD are not created.
				this.AddToManagers();
			}
		}
		

		public override void AddToManagers()
		{
			this.AddToManagersBottomUp();
			this.CustomInitialize();
		}

		public override void Activity(bool firstTimeCalled)
		{
			base.Activity(firstTimeCalled);
			// Screen-specific logic is skipped once the screen has finished its activity.
			if (!this.IsActivityFinished)
			{
				this.CustomActivity(firstTimeCalled);
			}

		}

		public override void Destroy()
		{
			base.Destroy();
			// Runs after the base teardown; it removes the models and windows and resets the
			// shared boss rush data.
			this.CustomDestroy();
		}

        public virtual void PostInitialize()
        {
            // This is called after all objects inside this Screen are created but before they are activated.
            // This is useful for setting up Screens based on changes made
            // in a previous Screen.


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

        /// <summary>
        /// Always returns null, whatever name is given.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;
        }

		private void CustomInitialize()
		{
            // The render manager is loaded before any model is added to it in LoadBackground.
            RenderManager.Instance.Load(false, false);
            LoadBackground();
            LoadHUD();
            SP_Game.AudioManager.LoadAudioContent();
            SP_Game.AudioManager.PlaySound("Theme");
            // Runs each time the screen is built, so reaching the screen is what grants the
            // achievement.
            SP_Game.UnlockAchievement("ACH_BOSS_SLAYER");
       }

        private void LoadBackground()
        {
            _background_movement = Vector2.Zero;
            _background2_movement = Vector2.Zero;

            _background = RenderManager.Instance.AddModel("Models/Menu/grid",
                                                          RenderManager.MaterialType.Default,
                                                          new Vector3(0.5f, -40.0f, 16.0f),
                                                          new Vector3(-0.25f, (float)(Math.PI / 2.0f), 0.0f),
                                                          Vector3.One);
            _background.Visible = true;

            // The second grid sits 2 units further along Y and is drawn additively at 25% alpha
            // over the first.
            _background2 = RenderManager.Instance.AddModel("Models/Menu/grid2",
                                                           RenderManager.MaterialType.Default,
                                                           new Vector3(0.5f, -42.0f, 16.0f),
                                                           new Vector3(-0.25f, (float)(Math.PI / 2.0f), 0.0f),
                                                           Vector3.One);
            _background2.SetAlpha(0.25f, BlendState.Additive, RenderManager.ModelAlphaSortValue.Background_Grid);
            _background2.Visible = true;

            // The forced vignette and bloom settings stay active until UnloadBackground turns them
            // back off.
            RenderManager.Instance.ForceVigneting(true);
            RenderManager.Instance.ActiveOnlyBloomEffect(true, 6.0f, 0.75f, 0.75f);

            Vector4 ambient = new Vector4(0.2f, 0.2f, 0.2f, 1.0f);
            Vector4 diffuse = new Vector4(0.4f, 0.5f, 0.6f, 1.0f);
            Vector4 specular = new Vector4(0.2f, 0.6f, 0.6f, 1.0f);

            Vector3 light_dir = new Vector3(-0.2f, 0.7f, -0.3f);

            // Setup Lights
            LE_Map map = new LE_Map();
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationX = light_dir.X;
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationY = light_dir.Y;
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationZ = light_dir.Z;
            // The light must be updated after its rotation is set, before the renderer reads the
            // map's lighting values.
            RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.Update();
            map.LightDirection = light_dir;
            map.Ambient = ambient;
            map.Diffuse = diffuse;
            map.Specular = specular;
            map.IsBloomEnabled = true;
            RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(map);

            RenderManager.Instance.InitializeCamera(new Vector3(0.0f, -50.0f, 20.0f), Vector3.Zero, Vector3.Up);

            // The first row appears after one full ANIMATION_TIME rather than on the first frame.
            _timer = ANIMATION_TIME;
            _state = BossRushScore_State.BS_Boss1;
        }

        private void LoadHUD()
        {
            SP_Game.HUDManager.LoadTexture("Buttons/Buttons_Sheet");
            SP_Game.HUDManager.LoadTexture("Shop/Shop_Sheet");

            HUD_Sprite spr = null;
            
            // The title is the only window created with true as its fourth argument; every other
            // row is passed false and shown later through Open in UpdateHUD.
            spr = SP_Game.HUDManager.AddWindow("Title", "", new Vector2(0.5f, 0.1f), true, false);
            spr.TextCentered = true;
            spr.TextFontSize = 16;
            spr.SetText(Locales.Strings.BossRushMode);
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss1TimeTxt", "", new Vector2(0.25f, 0.25f), false, false);
            spr.TextFontSize = 14;
            spr.SetText(Locales.Strings.BR_BossTxt + " 1 : ");
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss1Time", "", new Vector2(0.6f, 0.25f), false, false);
            spr.TextFontSize = 14;
            // Times are truncated to whole seconds before display.
            spr.TimePrettyPrint((int)Boss1Time, true);
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss2TimeTxt", "", new Vector2(0.25f, 0.3f), false, false);
            spr.TextFontSize = 14;
            spr.SetText(Locales.Strings.BR_BossTxt + " 2 : ");
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss2Time", "", new Vector2(0.6f, 0.3f), false, false);
            spr.TextFontSize = 14;
            // The split is the difference of truncated cumulative times. With Boss1Time 65.7 and
            // Boss2Time 140.2, it shows 140 - 65 = 75 seconds.
            spr.TimePrettyPrint((int)Boss2Time - (int)Boss1Time, true);
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss3TimeTxt", "", new Vector2(0.25f, 0.35f), false, false);
            spr.TextFontSize = 14;
            spr.SetText(Locales.Strings.BR_BossTxt + " 3 : ");
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss3Time", "", new Vector2(0.6f, 0.35f), false, false);
            spr.TextFontSize = 14;
            spr.TimePrettyPrint((int)Boss3Time - (int)Boss2Time, true);
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss4TimeTxt", "", new Vector2(0.25f, 0.4f), false, false);
            spr.TextFontSize = 14;
            spr.SetText(Locales.Strings.BR_BossTxt + " 4 : ");
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss4Time", "", new Vector2(0.6f, 0.4f), false, false);
            spr.TextFontSize = 14;
            spr.TimePrettyPrint((int)Boss4Time - (int)Boss3Time, true);
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss5TimeTxt", "", new Vector2(0.25f, 0.45f), false, false);
            spr.TextFontSize = 14;
            spr.SetText(Locales.Strings.BR_BossTxt + " 5 : ");
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss5Time", "", new Vector2(0.6f, 0.45f), false, false);
            spr.TextFontSize = 14;
            spr.TimePrettyPrint((int)Boss5Time - (int)Boss4Time, true);
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss6TimeTxt", "", new Vector2(0.25f, 0.5f), false, false);
            spr.TextFontSize = 14;
            spr.SetText(Locales.Strings.BR_BossTxt + " 6 : ");
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("Boss6Time", "", new Vector2(0.6f, 0.5f), false, false);
            spr.TextFontSize = 14;
            spr.TimePrettyPrint((int)Boss6Time - (int)Boss5Time, true);
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("LivesBonusTxt", "", new Vector2(0.25f, 0.6f), false, false);
            spr.TextFontSize = 14;
            // The label shows how many lives were lost. With BR_MaxLives 5 and BR_NbLives 3, it
            // reads (2 x 10") and the bonus row shows 20 seconds.
            spr.SetText(Locales.Strings.BR_LivesBonus + " (" + (GlobalDatas.Instance.CurrentDatas.BR_MaxLives - GlobalDatas.Instance.CurrentDatas.BR_NbLives) + " x 10\") :");
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("LivesBonus", "", new Vector2(0.6f, 0.6f), false, false);
            spr.TextFontSize = 14;
            spr.TimePrettyPrint((GlobalDatas.Instance.CurrentDatas.BR_MaxLives - GlobalDatas.Instance.CurrentDatas.BR_NbLives) * 10, true);
            spr.SetTextColor(255, 255, 255);

            spr = SP_Game.HUDManager.AddWindow("TotalTxt", "", new Vector2(0.25f, 0.7f), false, false);
            spr.TextFontSize = 14;
            spr.SetText(Locales.Strings.BR_Total + " : ");
            spr.SetTextColor(255, 255, 255);

            // The total is drawn on a sheet region, with its text moved left by TextPosition to
            // sit beside the frame.
            spr = SP_Game.HUDManager.AddWindow("Total", "Shop/Shop_Sheet", new Rectangle(822, 278, 53, 15), new Vector2(0.68f, 0.7075f), false, false);
            spr.TextFontSize = 14;
            spr.TextPosition = new Vector2(-1.45f, -0.1f);
            // The total is the whole-second boss rush timer plus 10 seconds per lost life, using
            // the same lost-life count as the bonus row.
            spr.TimePrettyPrint((int)GlobalDatas.Instance.BossRushTimer + (GlobalDatas.Instance.CurrentDatas.BR_MaxLives - GlobalDatas.Instance.CurrentDatas.BR_NbLives) * 10, true);
            spr.SetTextColor(255, 255, 255);
            // A zero scale hides the total graphic unless a new score was flagged.
            spr.Scale = (NEW_SCORE ? new Vector2(1.0f) : new Vector2(0.0f));
            NEW_SCORE = false;

            // Controller players get button icons from the sheet; mouse and keyboard players get
            // the key name written into the text.
            if (!SP_Game.CustomInputManager.IsMouseKeyboardControl())
            { 
                // Both branches reuse the window names B and Y, so UpdateHUD and UnloadHUD find
                // them whichever input mode built them.
                spr = SP_Game.HUDManager.AddWindow("B", "Buttons/Buttons_Sheet", new Rectangle(42, 5, 32, 32), new Vector2(0.8f, 0.9f), false, false);
                spr.SetTextColor(255, 255, 255);
                spr.TextPosition = new Vector2(1.2f, 0.0f);
                spr.SetText(Locales.Strings.ToolTip_BackToMap);
                spr.Scale = new Vector2(0.9f);
                spr.TextFontSize = 12;

                spr = SP_Game.HUDManager.AddWindow("Y", "Buttons/Buttons_Sheet", new Rectangle(116, 5, 32, 32), new Vector2(0.5f, 0.9f), false, false);
                spr.SetTextColor(255, 255, 255);
                spr.TextPosition = new Vector2(1.2f, 0.0f);
                spr.SetText(Locales.Strings.Leaderboards);
                spr.Scale = new Vector2(0.9f);
                spr.TextFontSize = 12;
            }
            else
            {
                spr = SP_Game.HUDManager.AddWindow("B", "", new Vector2(0.8f, 0.9f), false, false);
                spr.SetTextColor(255, 255, 255);
                spr.TextPosition = new Vector2(1.2f, 0.0f);
                spr.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Back) + " " + Locales.Strings.ToolTip_BackToMap);
                spr.Scale = new Vector2(0.9f);
                spr.TextFontSize = 12;

                spr = SP_Game.HUDManager.AddWindow("Y", "", new Vector2(0.5f, 0.9f), false, false);
                spr.SetTextColor(255, 255, 255);
                spr.TextPosition = new Vector2(1.2f, 0.0f);
                spr.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.ClearSlot) + " " + Locales.Strings.Leaderboards);
                spr.Scale = new Vector2(0.9f);
                spr.TextFontSize = 12;
            }
        }

        private void CustomActivity(bool firstTimeCalled)
        {
            // The background scrolls every frame, even during the reveal.
            UpdateBackground();

            if (_state == BossRushScore_State.BS_Done)
                UpdateControls();
            else
                UpdateHUD(TimeManager.SecondDifference);
        }

        /// <summary>
        /// While the timer is above zero it only counts down. Once it reaches zero, the current row
        /// opens, the state advances and the timer restarts. Eight reveals at 0.5 seconds each
        /// bring the screen to BS_Done after about 4 seconds; time left over past zero is not
        /// carried to the next step.
        /// </summary>
        public void UpdateHUD(float delta_time)
        {
            if (_timer > 0.0f)
                _timer -= delta_time;
            else
            {
                HUD_Sprite spr = null;

                switch (_state)
                { 
                    case BossRushScore_State.BS_Boss1:
                        SP_Game.AudioManager.PlaySound("ExploitUnlock");
                        // GetWindow writes the found window into spr through ref, so spr is
                        // refilled before each Open.
                        SP_Game.HUDManager.GetWindow("Boss1TimeTxt", ref spr);
                        spr.Open();
                        SP_Game.HUDManager.GetWindow("Boss1Time", ref spr);
                        spr.Open();
                        _state = BossRushScore_State.BS_Boss2;
                        break;
                    case BossRushScore_State.BS_Boss2:
                        SP_Game.AudioManager.PlaySound("ExploitUnlock");
                        SP_Game.HUDManager.GetWindow("Boss2TimeTxt", ref spr);
                        spr.Open();
                        SP_Game.HUDManager.GetWindow("Boss2Time", ref spr);
                        spr.Open();
                        _state = BossRushScore_State.BS_Boss3;
                        break;
                    case BossRushScore_State.BS_Boss3:
                        SP_Game.AudioManager.PlaySound("ExploitUnlock");
                        SP_Game.HUDManager.GetWindow("Boss3TimeTxt", ref spr);
                        spr.Open();
                        SP_Game.HUDManager.GetWindow("Boss3Time", ref spr);
                        spr.Open();
                        _state = BossRushScore_State.BS_Boss4;
                        break;
                    case BossRushScore_State.BS_Boss4:
                        SP_Game.AudioManager.PlaySound("ExploitUnlock");
                        SP_Game.HUDManager.GetWindow("Boss4TimeTxt", ref spr);
                        spr.Open();
                        SP_Game.HUDManager.GetWindow("Boss4Time", ref spr);
                        spr.Open();
                        _state = BossRushScore_State.BS_Boss5;
                        break;
                    case BossRushScore_State.BS_Boss5:
                        SP_Game.AudioManager.PlaySound("ExploitUnlock");
                        SP_Game.HUDManager.GetWindow("Boss5TimeTxt", ref spr);
                        spr.Open();
                        SP_Game.HUDManager.GetWindow("Boss5Time", ref spr);
                        spr.Open();
                        _state = BossRushScore_State.BS_Boss6;
                        break;
                    case BossRushScore_State.BS_Boss6:
                        SP_Game.AudioManager.PlaySound("ExploitUnlock");
                        SP_Game.HUDManager.GetWindow("Boss6TimeTxt", ref spr);
                        spr.Open();
                        SP_Game.HUDManager.GetWindow("Boss6Time", ref spr);
                        spr.Open();
                        _state = BossRushScore_State.BS_LivesBonus;
                        break;
                    case BossRushScore_State.BS_LivesBonus:
                        SP_Game.AudioManager.PlaySound("ExploitUnlock");
                        SP_Game.HUDManager.GetWindow("LivesBonusTxt", ref spr);
                        spr.Open();
                        SP_Game.HUDManager.GetWindow("LivesBonus", ref spr);
                        spr.Open();
                        _state = BossRushScore_State.BS_Total;
                        break;
                    case BossRushScore_State.BS_Total:
                        // The last step plays a different sound and shows the B and Y prompts. The
                        // prompts appear only when UpdateControls starts accepting input.
                        SP_Game.AudioManager.PlaySound("Rank");
                        SP_Game.HUDManager.GetWindow("TotalTxt", ref spr);
                        spr.Open();
                        SP_Game.HUDManager.GetWindow("Total", ref spr);
                        // The total uses Visible instead of Open; whether it can be seen still
                        // depends on the scale chosen from NEW_SCORE in LoadHUD.
                        spr.Visible = true;
                        SP_Game.HUDManager.GetWindow("B", ref spr);
                        spr.Open();
                        SP_Game.HUDManager.GetWindow("Y", ref spr);
                        spr.Open();
                        _state = BossRushScore_State.BS_Done;
                        break;
                }

                // Runs after every reveal, including the final one, but UpdateHUD is no longer
                // called after BS_Done.
                _timer = ANIMATION_TIME;
            }            
        }

        /// <summary>
        /// The two checks are independent. If both buttons are pushed in one frame, both blocks
        /// run, and the leaderboard screen is the ScreenToLoad left set.
        /// </summary>
        public void UpdateControls()
        {
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Back))
            {
                MoveToScreen(typeof(LoadingScreen).FullName);
                // The loading screen is given the splash screen as its target, and the splash menu
                // is set to open on mode choice.
                LoadingScreen.ScreenToLoad = SplashScreen.ScreenName;
                SplashScreen.MenuState = Splash_State.ModeChoice;
            }

            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.ClearSlot))
            {
                MoveToScreen(typeof(LoadingScreen).FullName);
                LoadingScreen.ScreenToLoad = LeaderboardsScreen.ScreenName;
                // Selects the boss rush board and asks the leaderboard screen to start its music.
                LeaderboardsScreen.CurrentMode = LeaderboardMode.LB_BossRush;
                LeaderboardsScreen.START_MUSIC = true;
            }
        }

        public void UpdateBackground()
        {
            // The offsets grow more negative each frame; the second grid scrolls 15 times faster
            // than the first, at 0.75 against 0.05 units per second.
            _background_movement.X -= 0.05f * TimeManager.SecondDifference;
            _background.CurrentSPGModel.TextureTranslate(_background_movement);

            _background2_movement.X -= 0.75f * TimeManager.SecondDifference;
            _background2.CurrentSPGModel.TextureTranslate(_background2_movement);
        }

		private void CustomDestroy()
		{
            UnloadBackground();
            UnloadHUD();

            // Zeroing the times keeps values from this run out of the next results screen.
            Boss1Time = 0;
            Boss2Time = 0;
            Boss3Time = 0;
            Boss4Time = 0;
            Boss5Time = 0;
            Boss6Time = 0;

            // Lives are refilled to the maximum so a new boss rush starts with a full count.
            GlobalDatas.Instance.CurrentDatas.BR_NbLives = GlobalDatas.Instance.CurrentDatas.BR_MaxLives;

            SP_Game.AudioManager.UnloadContent();
        }

        /// <summary>
        /// Removes each of the 19 windows created in LoadHUD, by the same names.
        /// </summary>
        private void UnloadHUD()
        {
            SP_Game.HUDManager.RemoveWindow("Title");
            SP_Game.HUDManager.RemoveWindow("Boss1TimeTxt");
            SP_Game.HUDManager.RemoveWindow("Boss1Time");
            SP_Game.HUDManager.RemoveWindow("Boss2TimeTxt");
            SP_Game.HUDManager.RemoveWindow("Boss2Time");
            SP_Game.HUDManager.RemoveWindow("Boss3TimeTxt");
            SP_Game.HUDManager.RemoveWindow("Boss3Time");
            SP_Game.HUDManager.RemoveWindow("Boss4TimeTxt");
            SP_Game.HUDManager.RemoveWindow("Boss4Time");
            SP_Game.HUDManager.RemoveWindow("Boss5TimeTxt");
            SP_Game.HUDManager.RemoveWindow("Boss5Time");
            SP_Game.HUDManager.RemoveWindow("Boss6TimeTxt");
            SP_Game.HUDManager.RemoveWindow("Boss6Time");
            SP_Game.HUDManager.RemoveWindow("LivesBonusTxt");
            SP_Game.HUDManager.RemoveWindow("LivesBonus");
            SP_Game.HUDManager.RemoveWindow("TotalTxt");
            SP_Game.HUDManager.RemoveWindow("Total");
            SP_Game.HUDManager.RemoveWindow("B");
            SP_Game.HUDManager.RemoveWindow("Y");
        }

        private void UnloadBackground()
        {
            RenderManager.Instance.ForceVigneting(false);
            // Turns off the forced bloom, passing the values 4.0, 1.0 and 1.0 in place of those
            // set in LoadBackground.
            RenderManager.Instance.ActiveOnlyBloomEffect(false, 4.0f, 1.0f, 1.0f);
            RenderManager.Instance.RemoveModel(_background);
            RenderManager.Instance.RemoveModel(_background2);
        }

        static void CustomLoadStaticContent(string contentManagerName)
		{

		}
	}
}
