using System;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Graphics;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.Screens;
using IxnoVik.Entities;
using Point = FlatRedBall.Math.Geometry.Point;
using Line = FlatRedBall.Math.Geometry.Line;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using FlatRedBall.Input;
using FlatRedBall.Graphics.Particle;
using EasyPak;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
	/// <summary>
	/// One junkyard room with five score tiers and two generators to destroy. No objects to defend
	/// are added. Children are built in InitializeEntity and given their values in PostInitialize.
	/// </summary>
	public class Junk_A_1 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
		private DestructibleObjectPointer Generator1;
		private DestructibleObjectPointer Generator2;

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

        // This is made global so that static lazy-loaded content can access it.
        public static string ContentManagerName
        {
            // This reads and writes the static name kept on BaseRoomWaves, so setting it here
            // changes it for every room type.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }

        #region Methods

        /// <summary>
        /// This shorthand always adds the room to the managers.
        /// </summary>
        public Junk_A_1(string contentManagerName) : this(contentManagerName, true)
        {


        }
        public Junk_A_1(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity(bool addToManagers)
		{
			// Static content is loaded before any child is built with ContentManagerName.
			LoadStaticContent(ContentManagerName);


            // The lists are created and filled here, so they already hold every child when
            // base.InitializeEntity runs.
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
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
			Generator2 = new DestructibleObjectPointer(ContentManagerName, false);
            Generator2.Name = "Generator2";
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();

			// Insertion order sets list order. Level1 is index 0 and Level5 is index 4.
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			ObjectToDestroyList.Add(Generator1);
			ObjectToDestroyList.Add(Generator2);

			base.InitializeEntity(addToManagers);

		}

		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);

			CustomInitialize();
		}

		public override void Activity()
		{
            base.Activity();

			// Walking backwards and re-checking Count keeps the index valid if a child's Activity
			// removes entries from the list during the pass.
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
				{
					ScoreLevels[i].Activity();
				}
			}
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDestroyList.Count)
				{
					ObjectToDestroyList[i].Activity();
				}
			}
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDefendList.Count)
				{
					ObjectToDefendList[i].Activity();
				}
			}

			CustomActivity();

        }

		public override void Destroy()
		{
			// The base is torn down first. Then come waves, tiers, generators and defended
			// objects, each list from its last item.
			base.Destroy();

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

			CustomDestroy();
		}
        public override void PostInitialize()
        {
            base.PostInitialize();

            RoomName = "Junk_A_1";
            // Camera bounds run from -18 to 18 on X, which is 36 units wide, and from -60 to -13
            // on Y, which is 47 units tall.
            BackgroundName = "Junk_Angle"; CameraMinimumX = -18f;
            CameraMinimumY = -60f;
            CameraMaximumX = 18f;
            CameraMaximumY = -13f;
            // The exit delay of 190 is longer than the countdown of 150.
            TimeBeforeExitAvailable = 190f;
            CountDown = 150f; 
            UnlockedItem = "";
            // Money falls as ScoreValue rises: 0 pays 50, 4000 pays 20, 5000 pays 15, 6000 pays 10
            // and 8000 pays 5. AddToManagersBottomUp sets the same pairs again, so keep both in
            // step.
            HasLight = false; Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 4000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 5000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 6000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 8000;
        }

		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// The room sits at the origin with no rotation while children attach. AttachTo with
			// true then turns each child's current position into its offset from the room. The
			// saved transform is put back at the end.
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
			Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // A child is only attached if it has no parent, so an existing attachment is left in
            // place.
            if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 4000;
            if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}
			Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 5000;
            if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 6000;
            if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 8000;
            if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			Generator1.AddToManagers(layerToAddTo);
			if (Generator1.Parent == null)
			{
				Generator1.AttachTo(this, true);
			}
			Generator2.AddToManagers(layerToAddTo);
			if (Generator2.Parent == null)
			{
				Generator2.AttachTo(this, true);
			}
			X = oldX;
			Y = oldY;
			Z = oldZ;
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}

		public override void ConvertToManuallyUpdated()
		{
		    base.ConvertToManuallyUpdated();
            // Dependencies are brought up to date before the room leaves automatic updating, so
            // positions are current when it does.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
			for (int i = 0; i < Waves.Count; i++)
			{
				Waves[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < ScoreLevels.Count; i++)
			{
				ScoreLevels[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < ObjectToDestroyList.Count; i++)
			{
				ObjectToDestroyList[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < ObjectToDefendList.Count; i++)
			{
				ObjectToDefendList[i].ConvertToManuallyUpdated();
			}
		}
		public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
			{
				// The flag is set before the lock, so any later call skips loading until
				// UnloadStaticContent clears it.
				IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload hook is registered once, and never for the global content
                    // manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Junk_A_1StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                CustomLoadStaticContent(contentManagerName);

			}
		}
        
        public static void UnloadStaticContent ()
        {
            // Clearing both flags lets the next LoadStaticContent load again and register the
            // unload hook anew.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
			
        }

		private object GetMember(string memberName)
		{
			return null;
		}
		private void CustomInitialize()
		{


		}

		private void CustomActivity()
		{


		}

		private void CustomDestroy()
		{


		}

        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }
		#endregion


	}
}
