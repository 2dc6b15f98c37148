/*
 * Sets up one room's wave content: five score levels and one destructible pointer named Fred,
 * created detached in InitializeEntity and later added to the managers and attached to the room in
 * AddToManagersBottomUp. PostInitialize fills in the room's name, background, camera bounds,
 * timers and score values. Activity updates the base and then each score level and pointer every
 * frame; Destroy and ConvertToManuallyUpdated cover the same lists plus Waves. Load flags are
 * statics of this class, while the content manager name is stored on BaseRoomWaves and shared.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
	public class Volcano_D_2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public new static string ContentManagerName
        {
            // Both accessors forward to BaseRoomWaves.ContentManagerName, so setting it from here
            // is seen by every class that reads that static.
            get
            {
                return BaseRoomWaves.ContentManagerName;
            }
            set
            {
                BaseRoomWaves.ContentManagerName = value;
            }
        }


        /// <summary>
        /// Kept both as fields and inside ScoreLevels; their rewards and score values are written
        /// in PostInitialize and again in AddToManagersBottomUp.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// Fred is the only pointer and goes into ObjectToDefendList, leaving ObjectToDestroyList
        /// empty for this room.
        /// </summary>
        private DestructibleObjectPointer Fred;

        public Volcano_D_2(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        public Volcano_D_2(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            // The static name is set after the base constructor has returned.
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity(bool addToManagers)
        {
            // Once the static flag is set, later instances only update the content manager name
            // through this call.
            LoadStaticContent(ContentManagerName);
            // Every list exists and is filled before base.InitializeEntity runs; the children are
            // created with addToManagers false, and Waves stays empty here.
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
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            Fred = new DestructibleObjectPointer(ContentManagerName, false);
            Fred.Name = "Fred";
            
            
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            ObjectToDefendList.Add(Fred);
            
            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // The layer is stored before the base call, and the custom hook waits until the base
            // has finished.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
		}
		public override void Activity ()
		{
			base.Activity();
			// The backward walk with a fresh Count check lets an item remove entries during its
			// own Activity: with five levels, if index 4 removes itself and one more, Count
			// becomes 3, index 3 is skipped and index 2 still runs.
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
			    if (i < ScoreLevels.Count)
			    {
			        // If they're within the bounds of the list, it means they weren't
			        // removed during the Activity call.
			        ScoreLevels[i].Activity();
			    }
			}
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
			    if (i < ObjectToDestroyList.Count)
			    {
			        // If they're within the bounds of the list, it means they weren't
			        // removed during the Activity call.
			        ObjectToDestroyList[i].Activity();
			    }
			}
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
			    if (i < ObjectToDefendList.Count)
			    {
			        // If they're within the bounds of the list, it means they weren't
			        // removed during the Activity call.
			        ObjectToDefendList[i].Activity();
			    }
			}

			CustomActivity();
		}
        public override void Destroy()
        {
            // After the base, each list is destroyed from the end, so an item that drops itself
            // from its list leaves the remaining indices unchanged.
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
		public override void PostInitialize ()
		{
			base.PostInitialize();
            // The camera box is 20 - (-20) = 40 units wide and -16 - (-35) = 19 units high.
            // ScoreValue climbs from 0 to 13000 across Level1 to Level5 as MoneyReward drops from
            // 50 to 5.
            RoomName = "Volcano_D_2";
            BackgroundName = "Volcano_H";
            CameraMinimumX = -20f;
            CameraMinimumY = -35f;
            CameraMaximumX = 20f;
            CameraMaximumY = -16f;
            TimeBeforeExitAvailable = 135f;
            CountDown = 0f;
            UnlockedItem = "";
            HasLight = false;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 7500;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 9000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 11500;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 13000;
		}

        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // The room is moved to the origin with zero rotation while its children are attached,
            // then given back its saved position and rotation; the old…Velocity locals store
            // rotation values.
            base.AddToManagersBottomUp(layerToAddTo);
            float oldXVelocity = RotationX;
            float oldYVelocity = RotationY;
            RotationY = 0;
            float oldZVelocity = RotationZ;
            RotationZ = 0;
            float oldX = X;
            X = 0;
            float oldY = Y;
            Y = 0;
            float oldZ = Z;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            Level1.AddToManagers(layerToAddTo);
            // These values repeat the ones set in PostInitialize.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
			// Only a child without a parent is attached to the room.
			if(Level1.Parent == null)
			{
    			Level1.AttachTo(this, true);
			}
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 7500;
			if(Level2.Parent == null)
			{
    			Level2.AttachTo(this, true);
			}
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 9000;
			if(Level3.Parent == null)
			{
    			Level3.AttachTo(this, true);
			}
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 11500;
			if(Level4.Parent == null)
			{
    			Level4.AttachTo(this, true);
			}
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 13000;
			if(Level5.Parent == null)
			{
    			Level5.AttachTo(this, true);
			}
            Fred.AddToManagers(layerToAddTo);
			if(Fred.Parent == null)
			{
    			Fred.AttachTo(this, true);
			}
			X = oldX;
			Y = oldY;
			Z = oldZ;
			RotationX = oldXVelocity;
			RotationY = oldYVelocity;
			RotationZ = oldZVelocity;
		}
        
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // A deep dependency update comes first, so positions are current when SpriteManager
            // takes the room as manually updated; children in all four lists follow in order.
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
        public static new void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The flag is set before the lock, so the unload hook and CustomLoadStaticContent run
            // once until UnloadStaticContent clears it; nothing is registered for the global
            // content manager.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_D_2StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(ContentManagerName);
            }
        }
        public static void UnloadStaticContent () 
        { 
            // Resetting both flags lets the next load register the hook and run the custom load
            // again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        
        private object GetMember(string memberName)
        {
            // With no cases in the switch, any name returns null.
            switch(memberName)
            {
            }
            return null;
        }
        private void CustomInitialize()
        {
        }
		private void CustomActivity ()
		{
		}
        private void CustomDestroy()
        {
        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        /// <summary>
        /// Declared in this class, so load and hook state is separate for each room class while the
        /// content manager name is shared.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
	}
}
