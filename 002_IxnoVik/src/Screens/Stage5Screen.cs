/*
 * Runs the fifth maze stage on top of MazeScreen and adds five ScoreLevel entities, each with its
 * own money reward and score value. Initialize creates the five levels and adds them to the
 * ScoreLevels list. PostInitialize and AddToManagersBottomUp then set their values. Every unpaused
 * Activity call updates the levels, and Destroy tears them down. Overrides of the base hooks set a
 * fixed shadow-camera view, open the intro dialog and flag new shop items, and open an outro
 * dialog when the room "Ice_Boss" is reached. Level1 to Level5 are dereferenced without null
 * checks, so Initialize must run before the other lifecycle methods.
 */
using System;
using FlatRedBall;
using IxnoVik.Entities;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Input;
using IxnoVik.Entities.WaveManagement;
namespace IxnoVik.Screens
{
	public class Stage5Screen : MazeScreen
	{
        /// <summary>
        /// Five score levels, created in Initialize and also held in ScoreLevels so that the loops
        /// in Activity, Destroy and ConvertToManuallyUpdated reach them.
        /// </summary>
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;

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

        /// <summary>
        /// Sealed, so subclasses keep this stage's shadow view. The hand-set view matrix is
        /// assigned first, then UpdateShadowMapping is called so the light renderer rebuilds its
        /// shadow setup from it.
        /// </summary>
        protected sealed override void TuneShadowCam()
        {
            // Ice level
            Matrix shadowCamView5 = Matrix.Identity;
            shadowCamView5.M11 = 0.98f;
            shadowCamView5.M12 = -0.14f;
            shadowCamView5.M13 = 0.08f;
            shadowCamView5.M14 = 0.0f;
            shadowCamView5.M21 = 0.162f;
            shadowCamView5.M22 = 0.846f;
            shadowCamView5.M23 = -0.507f;
            shadowCamView5.M24 = 0.0f;
            shadowCamView5.M31 = 0.0f;
            shadowCamView5.M32 = 0.51f;
            shadowCamView5.M33 = 0.857f;
            shadowCamView5.M34 = 0.0f;
            shadowCamView5.M41 = -45;
            shadowCamView5.M42 = 14;
            shadowCamView5.M43 = -82.2f;
            shadowCamView5.M44 = 1;

            RenderManager.Instance.RendererBatch.LightRenderer.ShadowCameraView = shadowCamView5;
            RenderManager.Instance.RendererBatch.LightRenderer.UpdateShadowMapping();
        }

        /// <summary>
        /// Replaces any queued dialogs with a single intro entry before opening the box. The
        /// new-item flag is written to both the current data and the checkpoint data, so it still
        /// holds after a reload from the checkpoint.
        /// </summary>
        protected sealed override void LaunchIntroDialog()
        {
            SP_Game.HUDManager.DialogBox.ResetDialogs();
            SP_Game.HUDManager.DialogBox.AddDialog("Intro_5_1", 0.0001f, "Fred");
            SP_Game.HUDManager.DialogBox.Open();

            // New Items in the Shop
            GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.NewItemsInShop = true;
            GlobalDataClasses.GlobalDatas.Instance.CheckpointDatas.NewItemsInShop = true;
        }

        /// <summary>
        /// Only the room name "Ice_Boss" triggers a dialog; every other room leaves the dialog box
        /// untouched.
        /// </summary>
        protected sealed override void CheckScriptedDialogs(string room)
        {
            if (room == "Ice_Boss")
            {
                SP_Game.HUDManager.DialogBox.ResetDialogs();
                SP_Game.HUDManager.DialogBox.AddDialog("Outro_5_1", 0.0001f, "Hal");
                SP_Game.HUDManager.DialogBox.Open();
            }
        }

        public Stage5Screen()
        {
        }

        /// <summary>
        /// The list and all five levels are built before base.Initialize. PostInitialize and
        /// AddToManagersBottomUp dereference Level1 to Level5 directly and would throw on a null
        /// field.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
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

        /// <summary>
        /// Score levels are skipped while paused, but base.Activity still runs. CustomActivity runs
        /// only if the base has not finished the screen during this call.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            if (!IsPaused)
            {
                // Walking backwards and rechecking the count lets a level's Activity remove
                // entries from ScoreLevels without skipping an element or indexing past the end.
                for (int i = ScoreLevels.Count - 1; i > -1; i--)
                {
                    if (i < ScoreLevels.Count)
                    {
                        ScoreLevels[i].Activity();
                    }
                }
            }

            base.Activity(firstTimeCalled);
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
        }

        public override void Destroy()
        {
            // Levels are destroyed before base.Destroy and in reverse order. This loop has no
            // bounds recheck, so each Destroy call must leave the list's count alone.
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
            CameraPositionX = 0f;
            CameraPositionY = -30f;
            CameraPositionZ = 50f;
            FieldOfView = 0.35f;
            NextMaze = "Stage6Screen";
            // Rewards fall (100, 40, 30, 20, 10) while score values rise (100000 up to 600000), so
            // each higher level pays less money.
            Level1.MoneyReward = 100;
            Level1.ScoreValue = 100000;
            Level2.MoneyReward = 40;
            Level2.ScoreValue = 180000;
            Level3.MoneyReward = 30;
            Level3.ScoreValue = 360000;
            Level4.MoneyReward = 20;
            Level4.ScoreValue = 520000;
            Level5.MoneyReward = 10;
            Level5.ScoreValue = 600000;
        }

        public override void AddToManagersBottomUp()
        {
            base.AddToManagersBottomUp();
            // Each level is added to the screen's layer mLayer. Its reward and score are then
            // assigned the same values as in PostInitialize.
            Level1.AddToManagers(mLayer);
            Level1.MoneyReward = 100;
            Level1.ScoreValue = 100000;
            Level2.AddToManagers(mLayer);
            Level2.MoneyReward = 40;
            Level2.ScoreValue = 180000;
            Level3.AddToManagers(mLayer);
            Level3.MoneyReward = 30;
            Level3.ScoreValue = 360000;
            Level4.AddToManagers(mLayer);
            Level4.MoneyReward = 20;
            Level4.ScoreValue = 520000;
            Level5.AddToManagers(mLayer);
            Level5.MoneyReward = 10;
            Level5.ScoreValue = 600000;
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
        /// Returns null for every member name.
        /// </summary>
        object GetMember(string memberName)
        {
            return null;
        }
	}
}
