/*
 * Sets up the fourth maze stage, with Stage5Screen as the next maze. It holds five ScoreLevel
 * entities with rewards and score values, a fixed shadow camera view and the camera settings. It
 * also has an intro dialog and a scripted outro for the Junk_Boss room. Initialize builds and
 * lists the levels before the base screen initializes. AddToManagersBottomUp puts them on mLayer,
 * Activity updates them while unpaused, and Destroy tears them down in reverse order.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using IxnoVik.Entities;
using IxnoVik.Entities.WaveManagement;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Enemies;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using FlatRedBall.Utilities;

namespace IxnoVik.Screens
{
	public class Stage4Screen : MazeScreen
	{
		#region Entities

		ScoreLevel Level1;
		ScoreLevel Level2;
		ScoreLevel Level3;
		ScoreLevel Level4;
		ScoreLevel Level5;

		#endregion

		void CustomInitialize()
		{
			
		}

		void CustomActivity(bool firstTimeCalled)
		{
			
		}

		void CustomDestroy()
		{
			
		}

		static void CustomLoadStaticContent(string contentManagerName)
		{
			
		}

        protected override sealed void TuneShadowCam()
        {
            // The upper 3x3 block tilts the view about the X axis by about 31 degrees (cos 0.86,
            // sin 0.51), and the fourth row holds the translation, as in XNA's row-vector
            // matrices.
            Matrix m = Matrix.Identity;

            m.M11 = 1.0f;
            m.M12 = 0.0f;
            m.M13 = 0.0f;
            m.M14 = 0.0f;

            m.M21 = 0.0f;
            m.M22 = 0.86f;
            m.M23 = -0.51f;
            m.M24 = 0.0f;

            m.M31 = 0.0f;
            m.M32 = 0.51f;
            m.M33 = 0.86f;
            m.M34 = 0.0f;

            m.M41 = -31.4f;
            m.M42 = -20.86f;
            m.M43 = -62.71f;
            m.M44 = 1.0f;
                

            RenderManager.Instance.RendererBatch.LightRenderer.ShadowCameraView = m;
            // Called after the assignment so that it works from the new view.
            RenderManager.Instance.RendererBatch.LightRenderer.UpdateShadowMapping();
        }

        protected override sealed void LaunchIntroDialog()
        {
            SP_Game.HUDManager.DialogBox.ResetDialogs();
            // A single intro line from Hal; the shop flag is set in both the current and the
            // checkpoint data.
            SP_Game.HUDManager.DialogBox.AddDialog("Intro_4_1", 0.0001f, "Hal");
            SP_Game.HUDManager.DialogBox.Open();
            GlobalDatas.Instance.CurrentDatas.NewItemsInShop = true;
            GlobalDatas.Instance.CheckpointDatas.NewItemsInShop = true;
        }

        protected override sealed void CheckScriptedDialogs(string room)
        {
            // Only a room named Junk_Boss clears the queue and opens Fred's Outro_4_1; any other
            // room name does nothing.
            if (room == "Junk_Boss")
            {
                SP_Game.HUDManager.DialogBox.ResetDialogs();
                SP_Game.HUDManager.DialogBox.AddDialog("Outro_4_1", 0.0001f, "Fred");
                SP_Game.HUDManager.DialogBox.Open();
            }
        }

        public Stage4Screen()
            : base()
		{
			
		}

        public override void Initialize(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

			// The list and all five levels exist before base.Initialize, which is called last.
			ScoreLevels = new PositionedObjectList<ScoreLevel>();
			
			
			Level1 = new ScoreLevel(ContentManagerName, false);
			Level1.Name = "Level1";
			Level2 = new ScoreLevel(ContentManagerName, false);
			Level2.Name = "Level2";
			Level3 = new ScoreLevel(ContentManagerName, false);
			Level3.Name = "Level3";
			Level4 = new ScoreLevel(ContentManagerName, false);
			Level4.Name = "Level4";
			Level5 = new ScoreLevel(ContentManagerName, false);
			Level5.Name = "Level5";
			
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);

			base.Initialize(addToManagers);
		}

        public override void AddToManagers()
		{
			base.AddToManagers();
			CustomInitialize();
		}

		public override void Activity(bool firstTimeCalled)
		{
			if (!IsPaused)
			{
				
				{
					// The reverse walk plus the bounds check keeps indexing valid if a level's
					// Activity removes entries from ScoreLevels.
					for (var i = ScoreLevels.Count - 1; i > -1; i--)
					{
						if (i < ScoreLevels.Count)
						{
							ScoreLevels[i].Activity();
						}
					}
				}
			}

			// The base screen runs even while paused; CustomActivity is skipped once the activity
			// has finished.
			base.Activity(firstTimeCalled);

			if (!IsActivityFinished)
			{
				CustomActivity(firstTimeCalled);
			}

		}

		public override void Destroy()
		{
			{
				// Levels are destroyed last to first, and the base screen goes after them.
				for (var i = ScoreLevels.Count - 1; i > -1; i--)
				{
					ScoreLevels[i].Destroy();
				}
			}

			base.Destroy();
			
			
			CustomDestroy();
		}

        public override void PostInitialize()
		{
			base.PostInitialize();
            CameraPositionX = 0;
            CameraPositionY = -30;
            CameraPositionZ = 50;
            FieldOfView = 0.35f;

            NextMaze = "Stage5Screen";



            // Score values climb from 80000 to 250000 while money rewards drop from 100 to 10.
            // These numbers are repeated in AddToManagersBottomUp, and the two copies must stay
            // equal.
            Level1.MoneyReward = 100;
            Level1.ScoreValue = 80000;

            Level2.MoneyReward = 40;
            Level2.ScoreValue = 125000;

            Level3.MoneyReward = 30;
            Level3.ScoreValue = 150000;

            Level4.MoneyReward = 20;
            Level4.ScoreValue = 200000;

            Level5.MoneyReward = 10;
            Level5.ScoreValue = 250000;
		}

        public override void AddToManagersBottomUp()
		{
			base.AddToManagersBottomUp();

			Level1.AddToManagers(mLayer);
            // Each level is added to mLayer before its reward and score value are set;
            // PostInitialize sets the same values again.
            Level1.MoneyReward = 100;
            Level1.ScoreValue = 80000;

            Level2.AddToManagers(mLayer);
            Level2.MoneyReward = 40;
            Level2.ScoreValue = 125000;

            Level3.AddToManagers(mLayer);
            Level3.MoneyReward = 30;
            Level3.ScoreValue = 150000;

            Level4.AddToManagers(mLayer);
            Level4.MoneyReward = 20;
            Level4.ScoreValue = 200000;

            Level5.AddToManagers(mLayer);
            Level5.MoneyReward = 10;
            Level5.ScoreValue = 250000;
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Each level is switched after the base screen, in list order.
			for (int i = 0; i < ScoreLevels.Count; i++)
			{
				ScoreLevels[i].ConvertToManuallyUpdated();
			}
		}

		public static void LoadStaticContent(string contentManagerName)
		{
			CustomLoadStaticContent(contentManagerName);
		}

		/// <summary>
		/// Always returns null, whatever name is passed.
		/// </summary>
		private object GetMember(string memberName)
		{
			return null;
		}

	}
}
