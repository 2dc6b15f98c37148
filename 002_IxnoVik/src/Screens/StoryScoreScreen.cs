/*
 * Shows the end-of-story results: per-stage ranks, a combined total rank and a prompt to continue
 * to the credits. AddToManagers loads a scrolling grid background, lighting and every HUD window
 * up front, and computes the total rank. Activity then walks a state machine that opens one
 * stage's windows every half second and plays its rank sound, and finally reveals the total and
 * the continue prompt. Only after that does it read input, and Start moves to the loading screen
 * with the credits as its target. Destroy removes the windows and models.
 */
using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Math.Geometry;

using IxnoVik.GraphicEngine;
using IxnoVik.HUD;
using IxnoVik.GlobalDataClasses;
using NorroLor;

using SP_Game = IxnoVik.SP_Game;
using Strings = IxnoVik.Locales.Strings;

using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Color = Microsoft.Xna.Framework.Color;

namespace IxnoVik.Screens
{
	public class StoryScoreScreen : Screen
	{
		private const float ANIMATION_TIME = 0.5f;
		/// <summary>
		/// Set by the screen that leads here; CustomInitialize loads audio content once when it is
		/// true and clears it.
		/// </summary>
		public static bool LOAD_AUDIO;

		public int Rank_A = 1500000;
		public int Rank_B = 1250000;
		public int Rank_C = 1000000;
		public int Rank_D = 900000;
		public int Rank_E = 750000;

		/// <summary>
		/// Points per stage rank letter, summed in LoadHUD; any other letter, such as 'G', adds
		/// nothing.
		/// </summary>
		private const int S_RANK_VALUE = 6;
		private const int A_RANK_VALUE = 5;
		private const int B_RANK_VALUE = 4;
		private const int C_RANK_VALUE = 3;
		private const int D_RANK_VALUE = 2;
		private const int E_RANK_VALUE = 1;
		private const int F_RANK_VALUE = 0;

		private float _timer;
		private StoryScore_State _state;

		/// <summary>
		/// Reveal steps in display order; UpdateHUD advances one step each time the timer runs out,
		/// skipping Story_World_7 below Hard difficulty.
		/// </summary>
		private enum StoryScore_State
		{
			Story_World_1,
			Story_World_2,
			Story_World_3,
			Story_World_4,
			Story_World_5,
			Story_World_6,
			Story_World_7,
			Story_Total,
			Story_Done
		}

		private SPG_ModelDrawableBatch _background;
		private SPG_ModelDrawableBatch _background2;
		private Vector2 _background_movement;
		private Vector2 _background2_movement;

		/// <summary>
		/// Computed in LoadHUD and used again in the Story_Total step to choose the total rank
		/// sound.
		/// </summary>
		private char _final_rank;

		public StoryScoreScreen()
			: base("StoryScoreScreen")
		{
		}

		/// <summary>
		/// Static content and field defaults come first; the HUD and background are only built when
		/// addToManagers is true.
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
		/// Custom updates stop once the base screen reports its activity as finished.
		/// </summary>
		public override void Activity(bool firstTimeCalled)
		{
			base.Activity(firstTimeCalled);

			if (!IsActivityFinished)
			{
				CustomActivity(firstTimeCalled);

			}
		}

		public override void Destroy()
		{
			base.Destroy();

			//Child Destroy
			CustomDestroy();
		}

		/// <summary>
		/// Restores the rank thresholds to the same values as their field initializers.
		/// </summary>
		public virtual void PostInitialize()
		{
			Rank_A = 1500000;
			Rank_B = 1250000;
			Rank_C = 1000000;
			Rank_D = 900000;
			Rank_E = 750000;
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
			switch (memberName)
			{
			default:
				break;
			}
			return null;
		}
		
		#region Custom code

		/// <summary>
		/// RenderManager.Load runs before any model is added; CustomDestroy balances it with
		/// UnLoad.
		/// </summary>
		private void CustomInitialize()
		{
			RenderManager.Instance.Load(false, false);

			LoadBackground();
			LoadHUD();

			if (LOAD_AUDIO)
			{
				SP_Game.AudioManager.LoadAudioContent();
				LOAD_AUDIO = false;
			}

			// Update achievement
			SP_Game.UnlockAchievement("ACH_THANKS_FOR_PLAYING");
			if (GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Hardcore)
				SP_Game.UnlockAchievement("ACH_GG");
		}

		private void LoadBackground()
		{
			_background_movement = Vector2.Zero;
			_background2_movement = Vector2.Zero;
			// Two grid models, the second 2 units lower and drawn at 0.25 alpha with additive
			// blending; UpdateBackground scrolls both textures.
			_background = RenderManager.Instance.AddModel("Models/Menu/grid", RenderManager.MaterialType.Default,
								new Vector3(0.5f, -40f, 16f), new Vector3(-0.25f, (float)Math.PI / 2f, 0f), Vector3.One);
			_background.Visible = true;

			_background2 = RenderManager.Instance.AddModel("Models/Menu/grid2", RenderManager.MaterialType.Default,
								new Vector3(0.5f, -42f, 16f), new Vector3(-0.25f, (float)Math.PI / 2f, 0f), Vector3.One);
			_background2.SetAlpha(0.25f, BlendState.Additive, RenderManager.ModelAlphaSortValue.Background_Grid);
			_background2.Visible = true;
			RenderManager.Instance.ForceVigneting(true);

			RenderManager.Instance.ActiveOnlyBloomEffect(true, 6, 0.75f, 0.75f);
			Vector4 ambient = new Vector4(0.2f, 0.2f, 0.2f, 1.0f);
			Vector4 diffuse = new Vector4(0.4f, 0.5f, 0.6f, 1.0f);
			Vector4 specular = new Vector4(0.2f, 0.6f, 0.6f, 1.0f);
			Vector3 directionalLight = new Vector3(-0.2f, 0.7f, -0.3f);
			// A fresh map object used only to carry the lighting values into UpdateRender.
			DraleTor.LE_Map le_map = new DraleTor.LE_Map();
			RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationX = directionalLight.X;
			RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationY = directionalLight.Y;
			RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.RotationZ = directionalLight.Z;
			RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.Update();
			// The same vector is used both for the light's rotation components and as the map's
			// light direction.
			le_map.LightDirection = directionalLight;
			le_map.Ambient = ambient;
			le_map.Diffuse = diffuse;
			le_map.Specular = specular;
			le_map.IsBloomEnabled = true;
			RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(le_map);
			RenderManager.Instance.InitializeCamera(new Vector3(0f, -50f, 20f), Vector3.Zero, Vector3.Up);
		}

		private void LoadHUD()
		{
			SP_Game.HUDManager.LoadTexture("Buttons/Buttons_Sheet");
			SP_Game.HUDManager.LoadTexture("Ranks/Ranks_Sheet");

			HUD_Sprite hud_window = null;
			// Every window is created here; UpdateHUD opens them one group at a time, so none show
			// until the reveal reaches them.
			hud_window = SP_Game.HUDManager.AddWindow("Title", "", new Vector2(0.5f, 0.1f), true, false);
			hud_window.TextCentered = true;
			hud_window.TextFontSize = 16;
			hud_window.SetText(Strings.Score_Title);
			hud_window.SetTextColor(255, 255, 255);

			hud_window = SP_Game.HUDManager.AddWindow("Diff", "", new Vector2(0.5f, 0.135f), true, false);
			hud_window.TextCentered = true;
			hud_window.TextFontSize = 14;
			switch (GlobalDatas.Instance.CurrentDatas.Difficulty)
			{
				case Difficulty.Easy:
					hud_window.SetText(Strings.EasyMode);
					break;
				case Difficulty.Normal:
					hud_window.SetText(Strings.NormalMode);
					break;
				case Difficulty.Hard:
					hud_window.SetText(Strings.HardMode);
					break;
				case Difficulty.Hardcore:
					hud_window.SetText(Strings.HardcoreMode);
					break;
			}
			hud_window.SetTextColor(210, 210, 210);

			float base_pos_y = 0.2f;
			float base_increment_y = 0.07f;
			float base_increment_rank_y = 0.025f;
			// Stays true only if every played stage is ranked S; it upgrades a total A
			// to S.
			bool all_s = true;
			int total_point = 0;
			// Rows step down from y 0.2 by 0.07, so stage 7 sits at 0.62; each rank icon sits
			// 0.025 below its label.
			for (int i = 0; i < 7; i++, base_pos_y += base_increment_y)
			{
				hud_window = SP_Game.HUDManager.AddWindow("Boss" + (i + 1) + "TimeTxt", "", new Vector2(0.3f, base_pos_y), false, false);
				hud_window.TextFontSize = 14;
				hud_window.SetText(Strings.Save_Stage + " " + (i + 1) + " : ");
				hud_window.SetTextColor(255, 255, 255);

				char rank = GlobalDatas.Instance.CurrentDatas.StageRanks[i];
				// Stage 7 only blocks the S upgrade in Hard or Hardcore, where it counts as a
				// played stage.
				if (rank != 'S' && (i < 6 || GlobalDatas.Instance.CurrentDatas.Difficulty >= Difficulty.Hard)) all_s = false;
				// A 'G' stage gets its label but no rank icon, and UpdateHUD plays no sound for
				// it.
				if (rank != 'G')
				{
					hud_window = SP_Game.HUDManager.AddWindow("Boss" + (i + 1) + "Rank", "Ranks/Ranks_Sheet", new Vector2(0.7f, base_pos_y + base_increment_rank_y), false, false);
					GlobalDatas.GetSmallRankUV(rank, ref hud_window.DrawableBatch.UV);
				}

				switch (rank)
				{
					case 'S':
						total_point += S_RANK_VALUE;
						break;
					case 'A':
						total_point += A_RANK_VALUE;
						break;
					case 'B':
						total_point += B_RANK_VALUE;
						break;
					case 'C':
						total_point += C_RANK_VALUE;
						break;
					case 'D':
						total_point += D_RANK_VALUE;
						break;
					case 'E':
						total_point += E_RANK_VALUE;
						break;
					case 'F':
						total_point += F_RANK_VALUE;
						break;
				}
			}

			hud_window = SP_Game.HUDManager.AddWindow("TotalTxt", "", new Vector2(0.3f, 0.75f), false, false);
			hud_window.TextFontSize = 14;
			hud_window.SetText(Strings.Score_Total + " : ");
			hud_window.SetTextColor(255, 255, 255);

			// Calculate best rank
			int nb_boss = (GlobalDatas.Instance.CurrentDatas.Difficulty >= Difficulty.Hard) ? 7 : 6;
			char best_rank = 'F';

			// Thresholds are strict: in Normal, six A ranks give 30, which is not above 6 × 5 = 30
			// but is above 24, so the total is B; six S ranks give 36, which becomes S because
			// all_s held. A total of 6 or less stays F.
			if (total_point > nb_boss * A_RANK_VALUE)
				best_rank = all_s ? 'S' : 'A';
			else if (total_point > nb_boss * B_RANK_VALUE)
				best_rank = 'B';
			else if (total_point > nb_boss * C_RANK_VALUE)
				best_rank = 'C';
			else if (total_point > nb_boss * D_RANK_VALUE)
				best_rank = 'D';
			else if (total_point > nb_boss * E_RANK_VALUE)
				best_rank = 'E';

			hud_window = SP_Game.HUDManager.AddWindow("TotalRank", "Ranks/Ranks_Sheet", new Vector2(0.7f, 0.76f), false, false);
			GlobalDatas.GetRankUV(best_rank, ref hud_window.DrawableBatch.UV);
			_final_rank = best_rank;

			// Gamepad players see the Start button icon from the sheet; keyboard and mouse players
			// see the bound key's name in the text instead.
			if (SP_Game.CustomInputManager.IsMouseKeyboardControl() == false)
			{
				hud_window = SP_Game.HUDManager.AddWindow("Start", "Buttons/Buttons_Sheet", new Rectangle(42, 42, 32, 32), new Vector2(0.8f, 0.9f), false, false);
				hud_window.SetTextColor(255, 255, 255);
				hud_window.TextPosition = new Vector2(1.2f, 0f);
				hud_window.SetText(Strings.ContinueGame);
				hud_window.Scale = new Vector2(0.9f);
				hud_window.TextFontSize = 12;
			}
			else
			{
				hud_window = SP_Game.HUDManager.AddWindow("Start", "", new Vector2(0.8f, 0.9f), false, false);
				hud_window.SetTextColor(255, 255, 255);
				hud_window.TextPosition = new Vector2(1.2f, 0f);
				hud_window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Start) + " " + Strings.ContinueGame);
				hud_window.Scale = new Vector2(0.9f);
				hud_window.TextFontSize = 12;
			}

			// The first stage is revealed only after one full ANIMATION_TIME has passed.
			_timer = ANIMATION_TIME;
			_state = StoryScore_State.Story_World_1;
		}

		private void CustomActivity(bool firstTimeCalled)
		{
			UpdateBackground();

			
			// Input is ignored until the reveal finishes, so Start cannot skip the animation.
			if (_state == StoryScore_State.Story_Done)
			{
				UpdateControls();
			}
			else
			{
				UpdateHUD(TimeManager.SecondDifference);

			}
		}

		public void UpdateHUD(float delta_time)
		{
			// When the timer reaches zero, exactly one step runs and the timer is reset; otherwise
			// it counts down by the frame time, so steps are about half a second apart.
			if (_timer <= 0)
			{
				HUD_Sprite hud_window = null;
				switch (_state)
				{
					case StoryScore_State.Story_World_1:
						{
							if (GlobalDatas.Instance.CurrentDatas.StageRanks[0] != 'G')
								SP_Game.AudioManager.PlaySound("Rank_" + GlobalDatas.Instance.CurrentDatas.StageRanks[0]);

							SP_Game.HUDManager.GetWindow("Boss1TimeTxt", ref hud_window);
							hud_window.Open();
							SP_Game.HUDManager.GetWindow("Boss1Rank", ref hud_window);
							hud_window.Open();
							_state = StoryScore_State.Story_World_2;
							break;
						}
					case StoryScore_State.Story_World_2:
						{
							if (GlobalDatas.Instance.CurrentDatas.StageRanks[1] != 'G')
								SP_Game.AudioManager.PlaySound("Rank_" + GlobalDatas.Instance.CurrentDatas.StageRanks[1]);

							SP_Game.HUDManager.GetWindow("Boss2TimeTxt", ref hud_window);
							hud_window.Open();
							SP_Game.HUDManager.GetWindow("Boss2Rank", ref hud_window);
							hud_window.Open();
							_state = StoryScore_State.Story_World_3;
							break;
						}
					case StoryScore_State.Story_World_3:
						{
							if (GlobalDatas.Instance.CurrentDatas.StageRanks[2] != 'G')
								SP_Game.AudioManager.PlaySound("Rank_" + GlobalDatas.Instance.CurrentDatas.StageRanks[2]);

							SP_Game.HUDManager.GetWindow("Boss3TimeTxt", ref hud_window);
							hud_window.Open();
							SP_Game.HUDManager.GetWindow("Boss3Rank", ref hud_window);
							hud_window.Open();
							_state = StoryScore_State.Story_World_4;
							break;
						}
					case StoryScore_State.Story_World_4:
						{
							if (GlobalDatas.Instance.CurrentDatas.StageRanks[3] != 'G')
								SP_Game.AudioManager.PlaySound("Rank_" + GlobalDatas.Instance.CurrentDatas.StageRanks[3]);

							SP_Game.HUDManager.GetWindow("Boss4TimeTxt", ref hud_window);
							hud_window.Open();
							SP_Game.HUDManager.GetWindow("Boss4Rank", ref hud_window);
							hud_window.Open();
							_state = StoryScore_State.Story_World_5;
							break;
						}
					case StoryScore_State.Story_World_5:
						{
							if (GlobalDatas.Instance.CurrentDatas.StageRanks[4] != 'G')
								SP_Game.AudioManager.PlaySound("Rank_" + GlobalDatas.Instance.CurrentDatas.StageRanks[4]);

							SP_Game.HUDManager.GetWindow("Boss5TimeTxt", ref hud_window);
							hud_window.Open();
							SP_Game.HUDManager.GetWindow("Boss5Rank", ref hud_window);
							hud_window.Open();
							_state = StoryScore_State.Story_World_6;
							break;
						}
					case StoryScore_State.Story_World_6:
						{
							if (GlobalDatas.Instance.CurrentDatas.StageRanks[5] != 'G')
								SP_Game.AudioManager.PlaySound("Rank_" + GlobalDatas.Instance.CurrentDatas.StageRanks[5]);

							SP_Game.HUDManager.GetWindow("Boss6TimeTxt", ref hud_window);
							hud_window.Open();
							SP_Game.HUDManager.GetWindow("Boss6Rank", ref hud_window);
							hud_window.Open();

							// Below Hard, only six stages are shown, so the seventh step is
							// skipped.
							_state = GlobalDatas.Instance.CurrentDatas.Difficulty >= Difficulty.Hard ? StoryScore_State.Story_World_7 : StoryScore_State.Story_Total;
							break;
						}
					case StoryScore_State.Story_World_7:
						{
							if (GlobalDatas.Instance.CurrentDatas.StageRanks[6] != 'G')
								SP_Game.AudioManager.PlaySound("Rank_" + GlobalDatas.Instance.CurrentDatas.StageRanks[6]);

							SP_Game.HUDManager.GetWindow("Boss7TimeTxt", ref hud_window);
							hud_window.Open();
							SP_Game.HUDManager.GetWindow("Boss7Rank", ref hud_window);
							hud_window.Open();
							_state = StoryScore_State.Story_Total;
							break;
						}
					case StoryScore_State.Story_Total:
						{
							if (_final_rank != 'G')
								SP_Game.AudioManager.PlaySound("Rank_" + _final_rank);

							
							SP_Game.HUDManager.GetWindow("TotalTxt", ref hud_window);
							hud_window.Open();
							SP_Game.HUDManager.GetWindow("TotalRank", ref hud_window);
							hud_window.Open();
							// The continue prompt opens together with the total, the last step
							// before Story_Done enables UpdateControls.
							SP_Game.HUDManager.GetWindow("Start", ref hud_window);
							hud_window.Open();
							_state = StoryScore_State.Story_Done;
							break;
						}
				}


				_timer = ANIMATION_TIME;
			}
			else
			{
				_timer -= delta_time;
			}
		}

		public void UpdateControls()
		{
			if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Start))
			{
				// The credits target and its audio flag are both set during this same frame's
				// Start press.
				MoveToScreen(typeof(LoadingScreen).FullName);
				LoadingScreen.ScreenToLoad = typeof(CreditsScreen).FullName;
				CreditsScreen.LOAD_AUDIO = true;
			}
		}

		public void UpdateBackground()
		{
			// Offsets accumulate in texture units per second: after 2 seconds they are -0.1 and
			// -1.5, so the second grid scrolls fifteen times faster.
			_background_movement.X -= 0.05f * TimeManager.SecondDifference;
			_background.CurrentSPGModel.TextureTranslate(_background_movement);

			_background2_movement.X -= 0.75f * TimeManager.SecondDifference;
			_background2.CurrentSPGModel.TextureTranslate(_background2_movement);
		}

		private void CustomDestroy()
		{
			// Models and windows are removed before RenderManager.UnLoad, which balances the Load
			// in CustomInitialize.
			UnloadBackground();
			UnloadHUD();

			RenderManager.Instance.UnLoad();
		}

		private void UnloadHUD()
		{
			SP_Game.HUDManager.RemoveWindow("Title");
			SP_Game.HUDManager.RemoveWindow("Diff");

			// Covers stages 1 to 7 regardless of difficulty or 'G' ranks, so every name LoadHUD
			// may have used is removed.
			for (int i = 1; i < 8; i++)
			{
				SP_Game.HUDManager.RemoveWindow("Boss" + i + "TimeTxt");
				SP_Game.HUDManager.RemoveWindow("Boss" + i + "Rank");
			}

			SP_Game.HUDManager.RemoveWindow("TotalTxt");
			SP_Game.HUDManager.RemoveWindow("TotalRank");
			SP_Game.HUDManager.RemoveWindow("Start");
		}

		private void UnloadBackground()
		{
			// Turns off the vignetting forced on in LoadBackground and switches bloom off before
			// the grid models are removed.
			RenderManager.Instance.ForceVigneting(false);
			RenderManager.Instance.ActiveOnlyBloomEffect(false, 4, 1f, 1f);
			RenderManager.Instance.RemoveModel(_background);
			RenderManager.Instance.RemoveModel(_background2);
		}

		#endregion

		#region Extra methods

		private static void CustomLoadStaticContent(string contentManagerName)
		{

		}

		#endregion
	}
}
