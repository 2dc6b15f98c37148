/*
 * Sets up the third maze stage: five ScoreLevel entities with their money rewards and score
 * values, a fixed shadow camera view, the intro dialog and the camera, with Stage4Screen as the
 * next maze. The levels are created and listed in Initialize before the base screen initializes.
 * They are added to mLayer in AddToManagersBottomUp, updated each unpaused frame in Activity, and
 * destroyed in Destroy.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using IxnoVik.Entities;
using IxnoVik.Entities.WaveManagement;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Screens
{
	public class Stage3Screen : MazeScreen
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
            // The upper 3x3 block turns the view about the X axis by about 31 degrees (cos 0.85,
            // sin 0.51), and the fourth row holds the translation, since XNA matrices use row
            // vectors.
            Matrix m = Matrix.Identity;

            m.M11 = 1.0f;
            m.M12 = 0.0f;
            m.M13 = 0.0f;
            m.M14 = 0.0f;

            m.M21 = 0.0f;
            m.M22 = 0.85f;
            m.M23 = -0.51f;
            m.M24 = 0.0f;

            m.M31 = 0.0f;
            m.M32 = 0.51f;
            m.M33 = 0.85f;
            m.M34 = 0.0f;

            m.M41 = -27.0f;
            m.M42 = -31.6f;
            m.M43 = -67.14f;
            m.M44 = 1.0f;

            RenderManager.Instance.RendererBatch.LightRenderer.ShadowCameraView = m;
            // This runs after the view is assigned, so the update works from the new matrix.
            RenderManager.Instance.RendererBatch.LightRenderer.UpdateShadowMapping();
        }

        protected override sealed void LaunchIntroDialog()
        {
            SP_Game.HUDManager.DialogBox.ResetDialogs();
            // Two lines are queued in order, Fred then Hal. The shop flag is set in both the
            // current and the checkpoint data.
            SP_Game.HUDManager.DialogBox.AddDialog("Intro_3_1", 0.0001f, "Fred");
            SP_Game.HUDManager.DialogBox.AddDialog("Intro_3_2", 0.0001f, "Hal");
            SP_Game.HUDManager.DialogBox.Open();
            GlobalDatas.Instance.CurrentDatas.NewItemsInShop = true;
            GlobalDatas.Instance.CheckpointDatas.NewItemsInShop = true;
        }

        public Stage3Screen()
            : base()
		{
			
		}

        public override void Initialize(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

			// The list and its five levels are all built before base.Initialize runs at the end of
			// this method.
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
					// Walking from the end, with the bounds check, keeps the loop within range if
					// a level's Activity shrinks ScoreLevels.
					for (var i = ScoreLevels.Count - 1; i > -1; i--)
					{
						if (i < ScoreLevels.Count)
						{
							ScoreLevels[i].Activity();
						}
					}
				}
			}

			// The base screen updates even when paused, but CustomActivity only runs while the
			// activity isn't finished.
			base.Activity(firstTimeCalled);

			if (!IsActivityFinished)
			{
				CustomActivity(firstTimeCalled);
			}

		}

		public override void Destroy()
		{
			{
				// Levels are destroyed last to first, before the base screen.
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

            NextMaze = "Stage4Screen";



			// Score values rise from 80000 to 400000 while money rewards fall from 100 to 10.
			// AddToManagersBottomUp sets the same numbers, so both places have to be changed
			// together.
			Level1.MoneyReward = 100;
			Level1.ScoreValue = 80000;

			Level2.MoneyReward = 40;
			Level2.ScoreValue = 160000;

			Level3.MoneyReward = 30;
			Level3.ScoreValue = 280000;

			Level4.MoneyReward = 20;
			Level4.ScoreValue = 340000;

			Level5.MoneyReward = 10;
			Level5.ScoreValue = 400000;
		}

        public override void AddToManagersBottomUp()
		{
			base.AddToManagersBottomUp();

			Level1.AddToManagers(mLayer);
			Level1.MoneyReward = 100;
			Level1.ScoreValue = 80000;

			Level2.AddToManagers(mLayer);
			Level2.MoneyReward = 40;
			Level2.ScoreValue = 160000;

			Level3.AddToManagers(mLayer);
			Level3.MoneyReward = 30;
			Level3.ScoreValue = 280000;

			Level4.AddToManagers(mLayer);
			Level4.MoneyReward = 20;
			Level4.ScoreValue = 340000;

			Level5.AddToManagers(mLayer);
			Level5.MoneyReward = 10;
			Level5.ScoreValue = 400000;
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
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
		/// Returns null for any name.
		/// </summary>
		private object GetMember(string memberName)
		{
			return null;
		}
	}
}
