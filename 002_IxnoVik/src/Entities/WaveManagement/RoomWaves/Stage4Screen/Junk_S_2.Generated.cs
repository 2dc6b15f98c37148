#region Using Statements

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using System.Linq;

using Microsoft.Xna.Framework;
#endregion
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
    /// <summary>
    /// Regular room: no countdown, plus five score tiers that are attached as children.
    /// </summary>
    public class Junk_S_2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made static so that static lazy-loaded content can access it.
        public new static string ContentManagerName
        {
            get
            {
                return BaseRoomWaves.ContentManagerName;
            }
            set
            {
                BaseRoomWaves.ContentManagerName = value;
            }
        }
		ScoreLevel Level1;
		ScoreLevel Level2;
		ScoreLevel Level3;
		ScoreLevel Level4;
		ScoreLevel Level5;
        #region Initialize

        public Junk_S_2(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public Junk_S_2(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
            ContentManagerName = contentManagerName;
		}

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);


            // These lists must exist before base.InitializeEntity, because later loops index them
            // without null checks.
            this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// The tiers are built with addToManagers false. They join the managers in
			// AddToManagersBottomUp, on the layer the container provides.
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
            this.mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();

			// They are added in ascending threshold order, so index 0 is Level1 (threshold 0) and
			// index 4 is Level5 (threshold 8000).
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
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
            

            // Not sure if scoreLevel is destroyed when it is removed
            // so I run in reverse to make sure nothing important is skipped if the
            // list is shortened.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                // A tier's Activity can shorten the list, so the index is checked again before
                // use.
                if (i < this.ScoreLevels.Count)
                {
                    // If an Entity was destroyed, this may have been shortened.
                    // Therefore, we only want to call Activity if the index is
                    // still with within bounds.
                    this.ScoreLevels[i].Activity();
                }
            }

            // Not sure if DestructibleObjectPointer is destroyed when it is removed
            // so I run in reverse to make sure nothing important is skipped if the
            // list is shortened.
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    // If an Entity was destroyed, this may have been shortened.
                    // Therefore, we only want to call Activity if the index is
                    // still with within bounds.
                    this.ObjectToDestroyList[i].Activity();
                }
            }

            // Not sure if DestructibleObjectPointer is destroyed when it is removed
            // so I run in reverse to make sure nothing important is skipped if the
            // list is shortened.
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDefendList.Count)
                {
                    // If an Entity was destroyed, this may have been shortened.
                    // Therefore, we only want to call Activity if the index is
                    // still with within bounds.
                    this.ObjectToDefendList[i].Activity();
                }
            }

			CustomActivity();
		}

		public override void Destroy()
		{
			base.Destroy();
			
            // Not sure if wave got cleaned up but since it's a PositionedObject,
            // it might need to be cleaned up.
            for (int i = this.Waves.Count - 1; i > -1; i--)
            {
                // Walking backwards keeps an item that removes itself from shifting the entries
                // not yet destroyed.
                this.Waves[i].Destroy();
            }

            // Not sure if scoreLevel got cleaned up but since it's a PositionedObject,
            // it might need to be cleaned up.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                this.ScoreLevels[i].Destroy();
            }

            // Not sure if DestructibleObjectPointer got cleaned up but since it's a PositionedObject,
            // it might need to be cleaned up.
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                this.ObjectToDestroyList[i].Destroy();
            }

            // Not sure if DestructibleObjectPointer got cleaned up but since it's a PositionedObject,
            // it might need to be cleaned up.
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                this.ObjectToDefendList[i].Destroy();
            }

			CustomDestroy();
		}

        public override void PostInitialize()
        {
            base.PostInitialize();
            RoomName = "Junk_S_2";
            BackgroundName = "Junk_Citern";
            CameraMinimumX = -12f;
            CameraMinimumY = -37f;
            CameraMaximumX = 12f;
            CameraMaximumY = -15f;
            TimeBeforeExitAvailable = 190f;
            // A countdown of 0 here, unlike the bonus room's 120. The camera spans X -12..12 and Y
            // -37..-15.
            CountDown = 0f;
            UnlockedItem = "";
            HasLight = false;
			// Thresholds rise (0, 4000, 5000, 6500, 8000) while rewards fall (50, 20, 15, 10, 5).
			// For example, a score of 5200 clears 0, 4000 and 5000 but not 6500. Level1's
			// threshold of 0 is met by any score.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 4000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 5000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 6500;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 8000;
        }
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			
			float oldRotationX = this.RotationX;
			float oldRotationY = this.RotationY;
			float oldRotationZ = this.RotationZ;
			float oldX = this.X;
			float oldY = this.Y;
			float oldZ = this.Z;
			
			// The parent is moved to the origin with zero rotation so that AttachTo(this, true)
			// records each tier's relative offset as equal to its own absolute position.
			this.X = 0;
			this.Y = 0;
			this.Z = 0;
			this.RotationX = 0;
			this.RotationY = 0;
			this.RotationZ = 0;

			Level1.AddToManagers(layerToAddTo);
			// The same values are set in PostInitialize. Keep both places in step, or whichever
			// runs later decides the tier.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// A tier that already has a parent keeps it; only unparented tiers are attached here.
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
			Level4.ScoreValue = 6500;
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

			// Restoring the parent's transform carries the attached tiers along with it, keeping
			// their offsets.
			this.X = oldX;
			this.Y = oldY;
			this.Z = oldZ;
			this.RotationX = oldRotationX;
			this.RotationY = oldRotationY;
			this.RotationZ = oldRotationZ;
			
		}
		public override void ConvertToManuallyUpdated ()
		{
			base.ConvertToManuallyUpdated();
			// Positions are brought up to date before the entity and its tiers become manually
			// updated.
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
			for (int i = 0; i < this.Waves.Count; i++)
			{
				this.Waves[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ScoreLevels.Count; i++)
			{
				this.ScoreLevels[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ObjectToDestroyList.Count; i++)
			{
				this.ObjectToDestroyList[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < this.ObjectToDefendList.Count; i++)
			{
				this.ObjectToDefendList[i].ConvertToManuallyUpdated();
			}
		}
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No unload callback is registered for the global content manager, so
                    // unloading it never resets the loaded flag.
                    if(!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        // The unload key is unique to this class.
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Junk_S_2StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Both flags are cleared so a later load registers the unload callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        
        private object GetMember(string memberName)
        {
            return null;
        }

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        #endregion
        #region Utilities

        private static bool IsStaticContentLoaded = false;

        #endregion
		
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
	}
}
