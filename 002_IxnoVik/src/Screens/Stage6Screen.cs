/*
 * Defines stage 6 of the maze game as a MazeScreen subclass. It creates five ScoreLevel entities,
 * keeps them in the inherited ScoreLevels list and forwards activity, destruction and
 * manual-update conversion to each of them. It also sets their money rewards and score values, the
 * camera placement and field of view, a fixed shadow-camera view matrix, a two-line intro dialog
 * and "Stage7Screen" as the next maze. Initialize builds the entities, AddToManagersBottomUp puts
 * them on the screen's layer, and PostInitialize applies the stage settings.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Linq;
using Microsoft.Xna.Framework.Media;

namespace IxnoVik.Screens
{
	/// <summary>
	/// The Custom* hooks are empty, so all stage behaviour comes from the overrides and the base
	/// screen.
	/// </summary>
	public class Stage6Screen : IxnoVik.Screens.MazeScreen
	{
		
        #region Methods
		
		#region Entity Methods
        /// <summary>
        /// Five score thresholds. ScoreValue rises from 90000 to 460000 while MoneyReward falls
        /// from 100 to 10.
        /// </summary>
        private IxnoVik.Entities.WaveManagement.ScoreLevel Level1;
        private IxnoVik.Entities.WaveManagement.ScoreLevel Level2;
        private IxnoVik.Entities.WaveManagement.ScoreLevel Level3;
        private IxnoVik.Entities.WaveManagement.ScoreLevel Level4;
        private IxnoVik.Entities.WaveManagement.ScoreLevel Level5;
		#endregion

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

        /// <summary>
        /// The upper 3x3 block is close to a rotation about the X axis (0.82 and 0.57 used as
        /// cosine and sine), and row four holds the translation.
        /// </summary>
        protected sealed override void TuneShadowCam()
        {
            // Create View Matrix to make shadows happen correctly.
            Matrix view = Matrix.Identity;
            view.M11 = 1.0f;
            view.M12 = 0.0f;
            view.M13 = 0.0f;
            view.M14 = 0.0f;
            view.M21 = 0.0f;
            view.M22 = 0.82f;
            view.M23 = -0.57f;
            view.M24 = 0.0f;
            view.M31 = 0.0f;
            view.M32 = 0.57f;
            view.M33 = 0.82f;
            view.M34 = 0.0f;
            view.M41 = -30.7f;
            view.M42 = -58.25f;
            view.M43 = -84.22f;
            view.M44 = 1.0f;



            // The view is assigned before UpdateShadowMapping is called, so the update runs with
            // this matrix.
            GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.ShadowCameraView = view;
            GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateShadowMapping();
        }

        protected sealed override void LaunchIntroDialog()
        {
            // Clears earlier dialogs so only the two stage-6 lines are shown before the box opens.
            SP_Game.HUDManager.DialogBox.ResetDialogs();
            SP_Game.HUDManager.DialogBox.AddDialog("Intro_6_1", .0001f, "Fred");
            SP_Game.HUDManager.DialogBox.AddDialog("Intro_6_2", .0001f, "Hal");
            SP_Game.HUDManager.DialogBox.Open();


            // The flag is cleared in both the current and the checkpoint data, so a checkpoint
            // reload does not bring it back.
            GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.NewItemsInShop = false;
            GlobalDataClasses.GlobalDatas.Instance.CheckpointDatas.NewItemsInShop = false;

        }

		public Stage6Screen()
		{
            
		}

        public override void Initialize(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			// The levels are created and added to ScoreLevels before base.Initialize runs.
			ScoreLevels = new FlatRedBall.Math.PositionedObjectList<IxnoVik.Entities.WaveManagement.ScoreLevel>();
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
            // Score levels are only advanced while the screen is not paused; base.Activity still
            // runs every call.
            if (!IsPaused)
            {
                // Iterates backwards so an entity that removes itself does not shift the ones
                // still to be visited.
                for (int i = ScoreLevels.Count - 1; i > -1; i--)
                {
                    if (i < ScoreLevels.Count)
                    {
                        // Activity calls may destroy the item, so the index is checked again
                        ScoreLevels[i].Activity();
                    }
                }
            }
			
			base.Activity(firstTimeCalled);
			// CustomActivity is skipped once the base screen marks its activity finished.
			if (!IsActivityFinished)
			{
				CustomActivity(firstTimeCalled);
			}
		}
		
		public override void Destroy()
		{
			
            // Destroys the levels before base.Destroy, in reverse order.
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
            // Camera placement and a narrow field of view for this stage.
            CameraPositionX = 0.0f;
            CameraPositionY = -35;
            CameraPositionZ = 50;
            FieldOfView = 0.35f;
            // These values are also assigned in AddToManagersBottomUp, so keep both places in step
            // when changing them.
            this.Level1.MoneyReward = 100;
            this.Level1.ScoreValue = 90000;
            this.Level2.MoneyReward = 40;
            this.Level2.ScoreValue = 160000;
            this.Level3.MoneyReward = 30;
            this.Level3.ScoreValue = 290000;
            this.Level4.MoneyReward = 20;
            this.Level4.ScoreValue = 380000;
            this.Level5.MoneyReward = 10; 
            this.Level5.ScoreValue = 460000;
            // Name of the screen that follows this maze.
            NextMaze = "Stage7Screen";
		}
		
		public override void AddToManagersBottomUp()
		{
			base.AddToManagersBottomUp();
            // Each level joins the screen's own layer, mLayer.
            Level1.AddToManagers(mLayer);
            Level1.MoneyReward = 100;
            Level1.ScoreValue = 90000;
            Level2.AddToManagers(mLayer);
            Level2.MoneyReward = 40;
            Level2.ScoreValue = 160000;
            Level3.AddToManagers(mLayer);
            Level3.MoneyReward = 30;
            Level3.ScoreValue = 290000;
            Level4.AddToManagers(mLayer);
            Level4.MoneyReward = 20;
            Level4.ScoreValue = 380000;
            Level5.AddToManagers(mLayer);
            Level5.MoneyReward = 10;
            Level5.ScoreValue = 460000;
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Forwards the conversion to every score level.
			for (int i = 0; i < ScoreLevels.Count; i++)
				ScoreLevels[i].ConvertToManuallyUpdated();
		}
        public static void LoadStaticContent(string contentManagerName)
        {
            // Static content loading only goes through CustomLoadStaticContent, which is empty.
            CustomLoadStaticContent(contentManagerName);
        }
        private object GetMember(string memberName)
        {
            // Returns null for any member name.
            return null;
        }

        #endregion

	}
}
