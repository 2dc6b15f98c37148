/*
 * Stage 2 of the maze game: it sets this stage's shadow camera, intro and boss-room dialogs,
 * camera placement and next screen, and owns five score levels. Initialize builds the levels and
 * registers them in the ScoreLevels list. AddToManagersBottomUp adds them to the screen layer, and
 * Activity, Destroy and ConvertToManuallyUpdated pass the same calls to each level. Each override
 * calls the base screen at a fixed point, so the base and the levels stay in step.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using IxnoVik.GlobalDataClasses;
using FlatRedBall.Math;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Screens;
using Color = Microsoft.Xna.Framework.Color;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using IxnoVik;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework;

namespace IxnoVik.Screens
{
	public class Stage2Screen : MazeScreen
	{
        protected sealed override void TuneShadowCam()
        {
            // Starting from Identity and then setting all sixteen entries gives a fixed view. In
            // XNA's row-vector layout, the second and third rows rotate about the X axis and the
            // fourth row holds the translation.
            Matrix camView = Matrix.Identity;
            camView.M11 = 1.000000f;
            camView.M12 = 0.000000f;
            camView.M13 = 0.000000f;
            camView.M14 = 0.000000f;
            camView.M21 = 0.000000f;
            camView.M22 = 0.857000f;
            camView.M23 = -0.514000f;
            camView.M24 = 0.000000f;
            camView.M31 = 0.000000f;
            camView.M32 = 0.514000f;
            camView.M33 = 0.857000f;
            camView.M34 = 0.000000f;
            camView.M41 = -27.350000f;
            camView.M42 = -18.400000f;
            camView.M43 = -66.000000f;
            camView.M44 = 1.000000f;
            RenderManager.Instance.RendererBatch.LightRenderer.ShadowCameraView = camView;
            // The shadow mapping is rebuilt right after the view is assigned, so shadows use the
            // new camera at once.
            RenderManager.Instance.RendererBatch.LightRenderer.UpdateShadowMapping();
        } // end of TuneShadowCam()
        protected sealed override void LaunchIntroDialog()
        {
            // The queue is cleared first, so the three lines added next are the only ones shown
            // when the box opens.
            SP_Game.HUDManager.DialogBox.ResetDialogs();
            SP_Game.HUDManager.DialogBox.AddDialog("Intro_2_1", 0.0001f, "Fred");
            SP_Game.HUDManager.DialogBox.AddDialog("Intro_2_2", 0.0001f, "Hal");
            SP_Game.HUDManager.DialogBox.AddDialog("Intro_2_3", 0.0001f, "Fred");
            SP_Game.HUDManager.DialogBox.Open();
            // The flag is set on both the current and the checkpoint data, so both copies agree.
            GlobalDatas.Instance.CurrentDatas.NewItemsInShop = true;
            GlobalDatas.Instance.CheckpointDatas.NewItemsInShop = true;
        } // end of LaunchIntroDialog()
        protected sealed override void CheckScriptedDialogs(string room)
        {
            // The match is exact and case-sensitive. Any other room opens no dialog.
            if (room == "Jungle_Boss")
            {
                SP_Game.HUDManager.DialogBox.ResetDialogs();
                SP_Game.HUDManager.DialogBox.AddDialog("Outro_2_1", 0.0001f, "Fred");
                SP_Game.HUDManager.DialogBox.Open();
            }
        } // end of CheckScriptedDialogs(string room)

		private IxnoVik.Entities.WaveManagement.ScoreLevel Level1;
		private IxnoVik.Entities.WaveManagement.ScoreLevel Level2;
		private IxnoVik.Entities.WaveManagement.ScoreLevel Level3;
		private IxnoVik.Entities.WaveManagement.ScoreLevel Level4;
		private IxnoVik.Entities.WaveManagement.ScoreLevel Level5;
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        private void CustomInitialize()
        {
        }
        private void CustomActivity(bool firstTimeCalled)
        {
        }
        private void CustomDestroy()
        {
        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public override void Initialize(bool addToManagers)
        {
            // Static content is loaded before any level entity is built.
            LoadStaticContent(ContentManagerName);
            this.ScoreLevels = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.WaveManagement.ScoreLevel>();
			Level1 = new IxnoVik.Entities.WaveManagement.ScoreLevel(ContentManagerName, false);
			Level1.Name = "Level1";
			Level2 = new IxnoVik.Entities.WaveManagement.ScoreLevel(ContentManagerName, false);
			Level2.Name = "Level2";
			Level3 = new IxnoVik.Entities.WaveManagement.ScoreLevel(ContentManagerName, false);
			Level3.Name = "Level3";
			Level4 = new IxnoVik.Entities.WaveManagement.ScoreLevel(ContentManagerName, false);
			Level4.Name = "Level4";
			Level5 = new IxnoVik.Entities.WaveManagement.ScoreLevel(ContentManagerName, false);
			Level5.Name = "Level5";
			// The levels are added in order, so index 0 is Level1 and index 4 is Level5.
			this.ScoreLevels.Add(Level1);
			this.ScoreLevels.Add(Level2);
			this.ScoreLevels.Add(Level3);
			this.ScoreLevels.Add(Level4);
			this.ScoreLevels.Add(Level5);
            // The base initialize runs only after ScoreLevels exists and is filled.
            base.Initialize(addToManagers);
		}

		public override void AddToManagers()
		{
            base.AddToManagers();
            // Custom setup runs after the base registration, so it sees objects that are already
            // in the managers.
            CustomInitialize();
		}
		public override void Activity(bool firstTimeCalled)
		{
			if (!this.IsPaused)
			{
                // The loop runs backward and checks the index again on each step. If a level's
                // Activity removes entries, the loop still never reads past the end of the list.
                for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
                {
                    if (i < this.ScoreLevels.Count)
                    {
                        this.ScoreLevels[i].Activity();
                    }
                }
			}
            base.Activity(firstTimeCalled);
            // If base.Activity has finished the screen, for example by moving on, custom activity
            // is skipped for that frame.
            if (!this.IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
		}
		public override void Destroy()
		{
            // The loop runs backward, so if a Destroy removes its level from the list, the indexes
            // not yet visited stay valid.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                this.ScoreLevels[i].Destroy();
            }
            base.Destroy();
			CustomDestroy();
		}
		public override void PostInitialize()
		{
            base.PostInitialize();
            this.CameraPositionX = 0f;
            this.CameraPositionY = -30f;
            this.CameraPositionZ = 50f;
            this.FieldOfView = 0.35f;
            // This names the screen that follows this maze.
            NextMaze = "Stage3Screen";
            // Score values rise from 35000 to 140000 while money rewards fall from 100 to 10. The
            // same pairs are set again in AddToManagersBottomUp, so any change must be made in
            // both places.
            Level1.MoneyReward = 100;
            Level1.ScoreValue = 35000;
            Level2.MoneyReward = 40;
            Level2.ScoreValue = 60000;
            Level3.MoneyReward = 30;
            Level3.ScoreValue = 80000;
            Level4.MoneyReward = 20;
            Level4.ScoreValue = 120000;
            Level5.MoneyReward = 10;
            Level5.ScoreValue = 140000;
		}
		public override void AddToManagersBottomUp()
		{
			base.AddToManagersBottomUp();
			// Each level is added to the screen's layer before its reward and score are set.
			Level1.AddToManagers(mLayer);
			Level1.MoneyReward = 100;
			Level1.ScoreValue = 35000;
			Level2.AddToManagers(mLayer);
			Level2.MoneyReward = 40;
			Level2.ScoreValue = 60000;
			Level3.AddToManagers(mLayer);
			Level3.MoneyReward = 30;
			Level3.ScoreValue = 80000;
			Level4.AddToManagers(mLayer);
			Level4.MoneyReward = 20;
			Level4.ScoreValue = 120000;
			Level5.AddToManagers(mLayer);
			Level5.MoneyReward = 10;
			Level5.ScoreValue = 140000;
		}
		public override void ConvertToManuallyUpdated()
		{
            base.ConvertToManuallyUpdated();
			// The base screen is converted first, then each level in list order.
			for (int i = 0; i < this.ScoreLevels.Count; i++)
			{
				this.ScoreLevels[i].ConvertToManuallyUpdated();
			}
		}
		public static void LoadStaticContent(string contentManagerName)
		{
            CustomLoadStaticContent(contentManagerName);
		}
	}
}
