/*
 * Maze screen for stage 7, which owns five score levels and sets the stage's camera, shadow camera
 * and intro dialog. Initialize loads static content and builds the score-level list before the
 * base initialization runs. Activity runs every level while the screen is not paused, then runs
 * the base activity. Destroy tears down the levels before the base screen. PostInitialize and
 * AddToManagersBottomUp both assign each level's money reward and score value, and
 * AddToManagersBottomUp also places the levels on the screen's layer.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Instructions;
using IxnoVik.Entities;
using IxnoVik.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.Enemies;

namespace IxnoVik.Screens
{
	public class Stage7Screen : MazeScreen
	{

        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;

        public Stage7Screen()
		{

		}
		public override void Initialize (bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			

            #region ScoreLevels

            // The list and all five levels exist before base.Initialize runs. The fields keep
            // direct references so rewards can be set by name later.
            ScoreLevels = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.WaveManagement.ScoreLevel>();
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

            #endregion

			base.Initialize(addToManagers);
		}
		public override void AddToManagers ()
		{
			base.AddToManagers();
			CustomInitialize();
		}
		public override void Activity (bool firstTimeCalled)
		{
			if (!IsPaused)
			{
                // Walks backwards and rechecks the count, so a level that leaves the list during
                // its own Activity does not cause an out-of-range index.
                for (int i = ScoreLevels.Count - 1; i > -1; i--)
                {
                    if (i < ScoreLevels.Count)
                    {
                        // Activity the entity:
                        ScoreLevels[i].Activity();
                    }
                }
			}
			base.Activity(firstTimeCalled);
            // CustomActivity runs only while the base has not marked the screen's activity
            // finished.
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
		}
		public override void Destroy ()
		{
            // Every level is destroyed before the base screen, and CustomDestroy runs last.
            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                ScoreLevels[i].Destroy();
            }
			base.Destroy();
			CustomDestroy();
		}
        public override void PostInitialize()
        {
            base.PostInitialize();
            // Fixed camera at 35 units down Y and 50 units up Z, with FieldOfView 0.35.
            CameraPositionX = 0f;

            CameraPositionY = -35f;

            CameraPositionZ = 50f;

            FieldOfView = 0.35f;

            // NextMaze names this same screen.
            NextMaze = "Stage7Screen";

            // Initialize Score Levels
            Level1.MoneyReward = 100;
            // The reward falls as the score value rises, from 100 money at 50000 down to 10 at
            // 200000. AddToManagersBottomUp sets the same pairs, so both places must change
            // together.
            Level1.ScoreValue = 50000;

            Level2.MoneyReward = 40;
            Level2.ScoreValue = 80000;

            Level3.MoneyReward = 30;
            Level3.ScoreValue = 110000;

            Level4.MoneyReward = 20;
            Level4.ScoreValue = 150000;

            Level5.MoneyReward = 10;
            Level5.ScoreValue = 200000;
        }
		public override void AddToManagersBottomUp ()
		{
			base.AddToManagersBottomUp();

            #region ScoreLevels

            // Each level joins the screen's mLayer before its reward and score value are set.
            Level1.AddToManagers(mLayer);
            Level1.MoneyReward = 100;
            Level1.ScoreValue = 50000;

            Level2.AddToManagers(mLayer);
            Level2.MoneyReward = 40;
            Level2.ScoreValue = 80000;

            Level3.AddToManagers(mLayer);
            Level3.MoneyReward = 30;
            Level3.ScoreValue = 110000;

            Level4.AddToManagers(mLayer);
            Level4.MoneyReward = 20;
            Level4.ScoreValue = 150000;

            Level5.AddToManagers(mLayer);
            Level5.MoneyReward = 10;
            Level5.ScoreValue = 200000;


            #endregion

		}
		public override void ConvertToManuallyUpdated ()
		{
			base.ConvertToManuallyUpdated();
            // Every score level is converted too, after the base screen.
            for (int i = 0; i < ScoreLevels.Count; i++)
            {
                ScoreLevels[i].ConvertToManuallyUpdated();
            }
		}
		
		public static void LoadStaticContent (string contentManagerName)
		{
			CustomLoadStaticContent(contentManagerName);
		}
		object GetMember (string memberName)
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

        protected sealed override void TuneShadowCam()
        {
            // Hand-set view matrix for the shadow camera in XNA's row layout. The upper 3x3 mixes
            // only Y and Z, which tilts the view about the X axis, and the fourth row holds the
            // translation. It is assigned to the light renderer before shadow mapping is updated.
            Matrix shadow_cam_view = Matrix.Identity;
            shadow_cam_view.M11 = 1.0f;
            shadow_cam_view.M12 = 0.0f;
            shadow_cam_view.M13 = 0.0f;
            shadow_cam_view.M14 = 0.0f;
            shadow_cam_view.M21 = 0f;
            shadow_cam_view.M22 = 0.857f;
            shadow_cam_view.M23 = -0.514f;
            shadow_cam_view.M24 = 0.0f;
            shadow_cam_view.M31 = 0f;
            shadow_cam_view.M32 = 0.514f;
            shadow_cam_view.M33 = 0.857f;
            shadow_cam_view.M34 = 0.0f;
            shadow_cam_view.M41 = -3.65f;
            shadow_cam_view.M42 = -7.0f;
            shadow_cam_view.M43 = -59.1f;
            shadow_cam_view.M44 = 1.0f;
            RenderManager.Instance.RendererBatch.LightRenderer.ShadowCameraView = shadow_cam_view;
            RenderManager.Instance.RendererBatch.LightRenderer.UpdateShadowMapping();
        }

        protected sealed override void LaunchIntroDialog()
        {
            // Clears queued dialogs before adding the two intro lines, so earlier entries are not
            // shown with them. The shop's new-items flag is then cleared in both the current and
            // the checkpoint data.
            SP_Game.HUDManager.DialogBox.ResetDialogs();
            SP_Game.HUDManager.DialogBox.AddDialog("Intro_7_1", 0.0001f, "Hal");
            SP_Game.HUDManager.DialogBox.AddDialog("Intro_7_2", 0.0001f, "Hal");
            SP_Game.HUDManager.DialogBox.Open();
            GlobalDatas.Instance.CurrentDatas.NewItemsInShop = false;
            GlobalDatas.Instance.CheckpointDatas.NewItemsInShop = false;
        }
	}
}
