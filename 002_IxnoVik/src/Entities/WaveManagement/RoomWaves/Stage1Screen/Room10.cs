/*
 * Sets up a wave room with five ScoreLevel children that each pair a score value with a money
 * reward, plus one DestructibleObjectPointer, Fred, placed in the objects-to-defend list. The room
 * also sets its camera bounds, exit timer, background and unlocked item. InitializeEntity creates
 * the children and puts them into the base lists. PostInitialize and AddToManagersBottomUp both
 * assign the level values, and the second of these also registers and attaches each child.
 * Static-content loading runs once per load cycle, guarded by static flags that an unload callback
 * on the content manager resets.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using System.Xml.Serialization;
using FlatRedBall.Content;
using FlatRedBall.Utilities;
using IxnoVik.Entities.WaveManagement.RoomWaves;


namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen
{
	public class Room10 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Forwards to the BaseRoomWaves static, so setting it here changes the shared name for
            // all room types.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }
        /// <summary>
        /// Kept as fields so values can be set on each level directly; the list loops reach them
        /// only because they are also added to ScoreLevels.
        /// </summary>
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;
        /// <summary>
        /// The only child placed in ObjectToDefendList here, so the defend loops in Activity,
        /// Destroy and ConvertToManuallyUpdated reach it through that list.
        /// </summary>
        DestructibleObjectPointer Fred;

        /// <summary>
        /// Serializes the check-and-register step for the unload callback in LoadStaticContent.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;


        /// <summary>
        /// Passes true, so a room built from just a name is also added to the managers.
        /// </summary>
        public Room10(string contentManagerName) :
            this(contentManagerName, true)
        {

        }

        public Room10(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }


        protected override void InitializeEntity(bool addToManagers)
        {
            // Refreshes the shared name; on later instances it does nothing more until
            // UnloadStaticContent clears the loaded flag.
            LoadStaticContent(ContentManagerName);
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
            // Created without manager registration, like the levels; it is added and attached in
            // AddToManagersBottomUp.
            Fred = new DestructibleObjectPointer(ContentManagerName, false);
            Fred.Name = "Fred";






            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            // Membership in this list is what gets Fred's Activity, Destroy and conversion called
            // by this room.
            ObjectToDefendList.Add(Fred);


            // Base initialization waits until every child is built and listed.
            base.InitializeEntity(addToManagers);

        }

        public override void AddToManagers (Layer layerToAddTo)
        {
            // The layer is recorded before the base registration; the empty CustomInitialize hook
            // then runs after it.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }


        public override void Activity()
        {
            base.Activity();
            // The bounds check skips an index that has fallen past Count when an earlier child's
            // Activity shrank the list. For example, with 5 entries, if index 4 removes two, index
            // 3 is skipped and index 2 runs next.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < this.ScoreLevels.Count)
                {
                    // Activity may destroy this Entity, so we have to make sure the Entity is still active before continuing.
                    this.ScoreLevels[i].Activity();
                }
            }

            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    // Activity may destroy this Entity, so we have to make sure the Entity is still active before continuing.
                    this.ObjectToDestroyList[i].Activity();
                }
            }

            // With only Fred in this list, the loop runs once per frame unless entries are added
            // elsewhere.
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDefendList.Count)
                {
                    // Activity may destroy this Entity, so we have to make sure the Entity is still active before continuing.
                    this.ObjectToDefendList[i].Activity();
                }
            }



            CustomActivity();
        }
        
        public override void Destroy()
        {
            // The base is destroyed first. Each list is then walked from the end, so a destroyed
            // child leaving its list does not move entries not yet visited.
            base.Destroy();

            for (int i = this.Waves.Count - 1; i > -1; i--)
            {
                this.Waves[i].Destroy();
            }

            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                this.ScoreLevels[i].Destroy();
            }

            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                this.ObjectToDestroyList[i].Destroy();
            }

            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                this.ObjectToDefendList[i].Destroy();
            }


            // The hook runs after every child has been destroyed.
            CustomDestroy();


        }

        public override void PostInitialize () 
        {
            base.PostInitialize();
            // The room reuses the "Room3" background under its own name. The camera range spans 36
            // units in X (-15 to 21) but only 4.5 in Y (-26.5 to -22).
            this.RoomName = "Room10";
            this.BackgroundName = "Room3";
            this.CameraMinimumX = -15f;
            this.CameraMinimumY = -26.5f;
            this.CameraMaximumX = 21f;
            this.CameraMaximumY = -22f;
            this.TimeBeforeExitAvailable = 140f;
            this.CountDown = 0f;
            this.UnlockedItem = "Supply_Repair_Kit";
            this.HasLight = false;
            // Rewards fall as scores rise: 50 at 0, 20 at 4500, 15 at 6000, 10 at 8000 and 5 at
            // 9000. The same pairs are assigned again in AddToManagersBottomUp, so both places
            // must change together.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 4500;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 6000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 8000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 9000;
        }

        public override void AddToManagersBottomUp (Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The transform is saved and zeroed so AttachTo(this, true) takes each child's current
            // position as its relative offset from an unrotated parent at the origin; it is
            // restored at the end.
            float oldXRotation = this.RotationX;
            float oldYRotation = this.RotationY;
            float oldZRotation = this.RotationZ;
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
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;


            // Only children without a parent are attached to this room.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }


            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 4500;


            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }


            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 6000;


            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }


            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 8000;


            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }


            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 9000;


            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }


            // Fred is registered and attached like the levels but gets no score or reward values.
            Fred.AddToManagers(layerToAddTo);
            if (Fred.Parent == null)
            {
                Fred.AttachTo(this, true);
            }


            // The restored transform then carries every attached child along from its fixed
            // offset.
            this.X = oldX;
            this.Y = oldY;
            this.Z = oldZ;
            this.RotationX = oldXRotation;
            this.RotationY = oldYRotation;
            this.RotationZ = oldZRotation;
        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Absolute positions are refreshed through all attachments before the entity leaves
            // automatic updates; every child list is then converted in forward order.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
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
		public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Only the first call after an unload registers the callback, and it does so only for
            // a content manager other than the global one.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Room10StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
		public static void UnloadStaticContent ()
        {
            // Resetting both flags lets the next load register the callback again and rerun
            // CustomLoadStaticContent.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember(string memberName)
        {
            // Always returns null, whatever name is given.
            return null;
        }

        /// <summary>
        /// Empty hooks called at the end of AddToManagers, Activity and Destroy, and during the
        /// first static load after an unload.
        /// </summary>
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
