/*
 * Defines one room's wave setup. It builds five score tiers and one destructible object, places
 * them in the base class's wave, score, destroy and defend lists, and sets the room's camera
 * bounds, timers and reward values. InitializeEntity creates the children and fills the lists,
 * AddToManagersBottomUp registers and attaches them, and Activity, Destroy and
 * ConvertToManuallyUpdated pass each call on to every list entry. Static load state is shared by
 * every instance: LoadStaticContent sets it, and the unload callback registered on the content
 * manager clears it.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
	public class Volcano_A_5 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		/// <summary>
		/// The five score tiers get their MoneyReward and ScoreValue both in PostInitialize and in
		/// AddToManagersBottomUp.
		/// </summary>
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
		/// <summary>
		/// The only entry placed in ObjectToDestroyList.
		/// </summary>
		private DestructibleObjectPointer Generator1;

		/// <summary>
		/// Shared by all instances. mLockObject guards registering the unload callback, and
		/// UnloadStaticContent resets both flags.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

		// This is made global so that static lazy-loaded content can access it.
		public static new string ContentManagerName
		{
			// Reads and writes the base class's static value, so setting it here also changes what
			// BaseRoomWaves sees.
			get { return BaseRoomWaves.ContentManagerName; }
			set { BaseRoomWaves.ContentManagerName = value; }
		}

		public Volcano_A_5(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public Volcano_A_5(string contentManagerName, bool addToManagers) : 
			base (contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			// This is here so that the class works well with the partial class designer
			LoadStaticContent(ContentManagerName);

			// The lists must exist before the Add calls below fill them. mObjectToDefendList is
			// left empty here, so its loops in Activity and Destroy do nothing.
			mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();

			mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// Children are created with addToManagers false and are only registered later in
			// AddToManagersBottomUp.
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

			mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			Generator1 = new DestructibleObjectPointer(ContentManagerName, false);
			Generator1.Name = "Generator1";

			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();




			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);

			ObjectToDestroyList.Add(Generator1);



			// Runs last, so the base sees lists that are already filled.
			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}

		public override void Activity()
		{	
			base.Activity();
			// The loop walks backwards and checks bounds, so a child whose Activity removes
			// entries cannot cause an out-of-range index. For example, with a count of 5, if item
			// 4 removes two entries the count becomes 3, so i=3 is skipped and i=2 still runs.
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
				{
					ScoreLevels[ i ].Activity();
				}
			}
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDestroyList.Count)
				{
					ObjectToDestroyList[ i ].Activity();
				}
			}
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDefendList.Count)
				{
					ObjectToDefendList[ i ].Activity();
				}
			}
			CustomActivity();

		}

		public override void Destroy()
		{
			// The base is destroyed first, then each list is emptied from the end, then the custom
			// hook runs.
			base.Destroy();
			// Generated Destroy
			for (int i = Waves.Count - 1; i > -1; i--)
			{
				Waves[i].Destroy();
			}
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				ScoreLevels[i].Destroy();
			}
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				ObjectToDestroyList[i].Destroy();
			}
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				ObjectToDefendList[i].Destroy();
			}
			// End Generated Destroy
			CustomDestroy();
		}

        public override void PostInitialize()
        {
            base.PostInitialize();
            // MoneyReward falls from 50 to 5 across Level1 to Level5 while ScoreValue rises from 0
            // to 20000.
            RoomName = @"Volcano_A_5";
            BackgroundName = @"Volcano_Round_Rail";
            CameraMinimumX = -15;
            CameraMinimumY = -46;
            CameraMaximumX = 15;
            CameraMaximumY = -7;
            TimeBeforeExitAvailable = 190;
            CountDown = 150;
            UnlockedItem = @"";
            HasLight = false;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 10000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 15000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 18000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 20000;
        }

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
            // The transform is saved and zeroed so that AttachTo with changeRelative true turns
            // each child's current absolute position into its relative offset. For example, a
            // child at X=3 gets a relative X of 3, and once this entity is restored to X=10 the
            // child sits at 13.
            float oldRotationX = this.RotationX;
            float oldRotationY = this.RotationY;
            float oldRotationZ = this.RotationZ;
            float oldX = this.X;
            float oldY = this.Y;
            float oldZ = this.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
			Level1.AddToManagers(layerToAddTo);
            // These repeat the values set in PostInitialize.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // A child that already has a parent is left attached where it is.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
			Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 10000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
			Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 15000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
			Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 18000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
			Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 20000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
			Generator1.AddToManagers(layerToAddTo);
            if (Generator1.Parent == null)
            {
                Generator1.AttachTo(this, true);
            }
            this.X = oldX;
            this.Y = oldY;
            this.Z = oldZ;
            this.RotationX = oldRotationX;
            this.RotationY = oldRotationY;
            this.RotationZ = oldRotationZ;
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Dependencies are refreshed first so positions are current when automatic updates
			// stop.
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
			for (int i = 0; i < this.Waves.Count; i++)
			{
				Waves[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ScoreLevels.Count; i++)
			{
				ScoreLevels[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ObjectToDestroyList.Count; i++)
			{
				ObjectToDestroyList[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ObjectToDefendList.Count; i++)
			{
				ObjectToDefendList[i].ConvertToManuallyUpdated();
			}
		}
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			// The flag is set before the lock is taken, so repeat calls return without doing any
			// work. The unload callback is registered only for a non-global content manager, and
			// only once per load cycle.
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        // When this content manager unloads, it calls UnloadStaticContent, which
                        // clears the flags so the next LoadStaticContent runs in full.
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_A_5StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static void UnloadStaticContent()
		{
			// Only resets the flags; no assets are released here.
			IsStaticContentLoaded = false;
			
			mHasRegisteredUnload = false;
		}
		
		private object GetMember(string memberName)
		{
			// No cases exist, so every name returns null.
			switch(memberName)
			{
			}
			return null;
		}

		/// <summary>
		/// Called from AddToManagers after the base registration. It is empty.
		/// </summary>
		private void CustomInitialize()
		{
		}

		/// <summary>
		/// Runs after every child list has been updated. It is empty.
		/// </summary>
		private void CustomActivity()
		{
		}

		/// <summary>
		/// Runs after all children are destroyed. It is empty.
		/// </summary>
		private void CustomDestroy()
		{
		}

		/// <summary>
		/// Runs only on a call that finds IsStaticContentLoaded false. It is empty.
		/// </summary>
		private static void CustomLoadStaticContent(string contentManagerName)
		{
		}

		#region Managers

		#endregion

		#region Destroy

		#endregion
		
		#region Pause
		#endregion

		#region Save/Load
        #endregion

        #region CustomMethods

        #endregion

        #region Input Reactions

        #endregion

        #region Collision Reactions

        #endregion
	}
}
