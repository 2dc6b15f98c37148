/*
 * Sets up Stage1Screen's five ScoreLevel entities and ties them to the screen's lifecycle.
 * Initialize builds the levels without registering them. AddToManagersBottomUp registers them on
 * mLayer, and PostInitialize sets the camera, the next maze and each level's money and score
 * values. Each frame, Activity updates the levels unless the screen is paused, then runs the base
 * and custom activity. Destroy and ConvertToManuallyUpdated forward to every level in ScoreLevels,
 * with the custom hooks running after the base calls.
 */
#region Using Statements

using Vector3 = Microsoft.Xna.Framework.Vector3;
using Point3 = Microsoft.Xna.Framework.Point;
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using System.Linq;
using System;
using IxnoVik.Entities.WaveManagement;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;
using IxnoVik.Entities;
using IxnoVik;
using IxnoVik.Screens;
using IxnoVik.GraphicEngine;
using IxnoVik.GlobalDataClasses;

#endregion

namespace IxnoVik.Screens
{
	public partial class Stage1Screen : MazeScreen
	{
        /// <summary>
        /// Each level is kept in its own field and also in ScoreLevels: the fields are used to set
        /// per-level values, and the list is used for bulk updates and teardown.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

		/// <summary>
		/// Initialization method. This method is used to load all entities for the
		/// Screen without adding the entities to any Engine managers.
		/// </summary>
        public override void Initialize(bool addToManagers)
        {
            // Static content is loaded before any entity is constructed.
            LoadStaticContent(ContentManagerName);
            ScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // The false argument creates the level without adding it to managers; that happens
            // later in AddToManagersBottomUp with the screen's layer.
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

            // Add objects to owner object lists:
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);

            // The list and all five levels exist before base.Initialize runs.
            base.Initialize(addToManagers);

        }

        public override void AddToManagers()
        {
            base.AddToManagers();
            // CustomInitialize runs only here, so the asteroid object exists only once
            // AddToManagers has been called, and CustomActivity and CustomDestroy depend on it.
            CustomInitialize();
        }


		
		
		/// <summary>
		/// Allows the Screen to execute activity after entities are updated. Use this 
		/// method to perform actions which should occur after entities are updated.
		/// </summary>
		/// <param name="firstTimeCalled">Whether this is the first time this screen is being
		/// called.</param>
        public override void Activity(bool firstTimeCalled)
        {
            if (!IsPaused)
            {

                // The loop runs backwards and rechecks the count, so an index is skipped safely if
                // a level's Activity shrinks the list.
                for (int i = ScoreLevels.Count - 1; i > -1; i--)
                {
                    if (i < ScoreLevels.Count)
                    {
                        ScoreLevels[i].Activity();
                    }
                }



            }

            base.Activity(firstTimeCalled);

            // Custom activity, including the asteroid update, stops once the screen reports its
            // activity finished.
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }

            
        }

        public override void Destroy()
        {

            // Levels are torn down before the base screen, and the asteroid object after it.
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
            // The screen named Stage2Screen is stored as the next maze.
            NextMaze = "Stage2Screen";
            // ScoreValue rises from 0 to 125000 across the five levels while MoneyReward falls
            // from 100 to 10. The same pairs are also assigned in AddToManagersBottomUp, so a
            // change must be made in both places to keep them in step.
            Level1.MoneyReward = 100;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 40;
            Level2.ScoreValue = 45000;
            Level3.MoneyReward = 30;
            Level3.ScoreValue = 70000;
            Level4.MoneyReward = 20;
            Level4.ScoreValue = 100000;
            Level5.MoneyReward = 10;
            Level5.ScoreValue = 125000;
        }

        public override void AddToManagersBottomUp()
        {
            base.AddToManagersBottomUp();
            // Each level is added to mLayer, and its reward and score are then set to the same
            // values PostInitialize uses.
            Level1.AddToManagers(mLayer);
            Level1.MoneyReward = 100;
            Level1.ScoreValue = 0;
            Level2.AddToManagers(mLayer);
            Level2.MoneyReward = 40;
            Level2.ScoreValue = 45000;
            Level3.AddToManagers(mLayer);
            Level3.MoneyReward = 30;
            Level3.ScoreValue = 70000;
            Level4.AddToManagers(mLayer);
            Level4.MoneyReward = 20;
            Level4.ScoreValue = 100000;
            Level5.AddToManagers(mLayer);
            Level5.MoneyReward = 10;
            Level5.ScoreValue = 125000;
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
		/// Always returns null, whatever member name is passed.
		/// </summary>
		private object GetMember(string memberName)
		{
			return null;
		}
	}
}
