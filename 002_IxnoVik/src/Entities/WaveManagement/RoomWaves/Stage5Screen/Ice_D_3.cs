/*
 * Describes an ice room: five score tiers, one object to defend called Fred, a camera rectangle,
 * an exit timer, an unlocked item name and the background name. InitializeEntity creates the tiers
 * and Fred without adding them to the managers and puts them into ScoreLevels and
 * ObjectToDefendList. PostInitialize sets the room and tier values, and AddToManagersBottomUp then
 * registers the tiers and Fred and attaches them at the room's origin. Activity, Destroy and
 * manual-update conversion walk all the lists, so Fred is reached through ObjectToDefendList.
 * Class-level flags control static loading, and the content manager name is a static shared with
 * BaseRoomWaves.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
// Generated Usings
using IxnoVik.Entities.WaveManagement;
// End Generated Usings
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
    public class Ice_D_3 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// Level1 to Level5 are held both here and in ScoreLevels, at indices 0 to 4.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// Fred is the only item added to ObjectToDefendList here, so it is index 0 there and goes
        /// through the defend-list loops in Activity, Destroy and ConvertToManuallyUpdated.
        /// </summary>
        private DestructibleObjectPointer Fred;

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

        /// <summary>
        /// Reading or writing this name goes through the static BaseRoomWaves.ContentManagerName,
        /// which is one value shared by every room class.
        /// </summary>
        public static new string ContentManagerName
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
        public Ice_D_3(string contentManagerName) : 
                this(contentManagerName, true)
        {
        
        }
        public Ice_D_3(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            // Overwrites the shared static name after the base constructor, so whichever room is
            // built last sets the value every room reads.
            ContentManagerName = contentManagerName;
        }
        
        protected override void InitializeEntity(bool addToManagers)
        {
            // Loading static content first stores the content manager name before the tiers and
            // Fred are built with it.
            LoadStaticContent(ContentManagerName);
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            this.Level1 = new ScoreLevel(ContentManagerName, false);
            this.Level1.Name = "Level1";
            this.Level2 = new ScoreLevel(ContentManagerName, false);
            this.Level2.Name = "Level2";
            this.Level3 = new ScoreLevel(ContentManagerName, false);
            this.Level3.Name = "Level3";
            this.Level4 = new ScoreLevel(ContentManagerName, false);
            this.Level4.Name = "Level4";
            this.Level5 = new ScoreLevel(ContentManagerName, false);
            this.Level5.Name = "Level5";
            mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            // Fred, like the tiers, is created with addToManagers false, so it only enters the
            // managers in AddToManagersBottomUp.
            this.Fred = new DestructibleObjectPointer(ContentManagerName, false);
            this.Fred.Name = "Fred";
            this.ScoreLevels.Add(Level1);
            this.ScoreLevels.Add(Level2);
            this.ScoreLevels.Add(Level3);
            this.ScoreLevels.Add(Level4);
            this.ScoreLevels.Add(Level5);
            // The lists must exist before these Add calls, which is why they are created above.
            // ObjectToDestroyList is left empty by this class.
            this.ObjectToDefendList.Add(Fred);
            
            
            // The base initialization runs only after every child object and list is in place.
            base.InitializeEntity(addToManagers);
        }
        
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // The container's layer is stored before the base call adds the room, so later lookups
            // find it.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        public override void Activity ()
        {
            base.Activity();
            
            // Iterating backwards with an index check copes with Activity calls that shrink a
            // list: an index that has gone past the new count is skipped instead of read.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < this.ScoreLevels.Count)
                {
                    ScoreLevels[i].Activity();
                }
            }
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDefendList.Count)
                {
                    ObjectToDefendList[i].Activity();
                }
            }
            
            
            CustomActivity();
        }
        
        public override void Destroy ()
        {
            base.Destroy();
            

            // Destroying from the last item down means any self-removal only shifts indices that
            // the loop has already passed.
            for (int i = this.Waves.Count - 1; i > -1; i--)
            {
                Waves[i].Destroy();
            }
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                ScoreLevels[i].Destroy();
            }
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                ObjectToDestroyList[i].Destroy();
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                ObjectToDefendList[i].Destroy();
            }
            CustomDestroy();
        }
        public override void PostInitialize ()
        {
            base.PostInitialize();
            this.RoomName = "Ice_D_3";
            this.BackgroundName = "Ice_Round_Rail";
            // The camera range is 16 units wide (X from -8 to 8) and 20 units tall (Y from -35 to
            // -15).
            this.CameraMinimumX = -8f;
            this.CameraMinimumY = -35f;
            this.CameraMaximumX = 8f;
            this.CameraMaximumY = -15f;
            this.TimeBeforeExitAvailable = 190f;
            this.CountDown = 0f;
            // Unlike some rooms, this one names an item in UnlockedItem.
            this.UnlockedItem = "Supply_Repair_Kit";
            this.HasLight = false;
            // ScoreValue goes 0, 25000, 32000, 40000, 45000 across Level1 to Level5, and
            // MoneyReward goes 50, 20, 15, 10, 5. AddToManagersBottomUp repeats these numbers, so
            // both places must change together.
            this.Level1.MoneyReward = 50;
            this.Level1.ScoreValue = 0;
            this.Level2.MoneyReward = 20;
            this.Level2.ScoreValue = 25000;
            this.Level3.MoneyReward = 15;
            this.Level3.ScoreValue = 32000;
            this.Level4.MoneyReward = 10;
            this.Level4.ScoreValue = 40000;
            this.Level5.MoneyReward = 5;
            this.Level5.ScoreValue = 45000;
        }
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The room's transform is saved and then zeroed, so that AttachTo with true makes each
            // child's world position its relative offset. Restoring the transform at the end then
            // carries the children along with the room.
            float oldRotationZ = this.RotationZ;
            float oldRotationY = this.RotationY;
            float oldRotationX = this.RotationX;
            float oldZ = this.Z;
            float oldY = this.Y;
            float oldX = this.X;
            this.X = 0f;
            this.Y = 0f;
            this.Z = 0f;
            this.RotationX = 0f;
            this.RotationY = 0f;
            this.RotationZ = 0f;
            {
                // The reward values are set again right after each tier joins the managers, with
                // the same numbers that PostInitialize uses.
                this.Level1.AddToManagers(layerToAddTo);
                this.Level1.MoneyReward = 50;
                this.Level1.ScoreValue = 0;
            }
            // Only a tier without a parent is attached, so calling this again does not take it
            // from another parent or attach it twice.
            if (this.Level1.Parent == null)
            {
                this.Level1.AttachTo(this, true);
            }
            {
                this.Level2.AddToManagers(layerToAddTo);
                this.Level2.MoneyReward = 20;
                this.Level2.ScoreValue = 25000;
            }
            if (this.Level2.Parent == null)
            {
                this.Level2.AttachTo(this, true);
            }
            {
                this.Level3.AddToManagers(layerToAddTo);
                this.Level3.MoneyReward = 15;
                this.Level3.ScoreValue = 32000;
            }
            if (this.Level3.Parent == null)
            {
                this.Level3.AttachTo(this, true);
            }
            {
                this.Level4.AddToManagers(layerToAddTo);
                this.Level4.MoneyReward = 10;
                this.Level4.ScoreValue = 40000;
            }
            if (this.Level4.Parent == null)
            {
                this.Level4.AttachTo(this, true);
            }
            {
                this.Level5.AddToManagers(layerToAddTo);
                this.Level5.MoneyReward = 5;
                this.Level5.ScoreValue = 45000;
            }
            if (this.Level5.Parent == null)
            {
                this.Level5.AttachTo(this, true);
            }
            {
                // Fred is added and attached the same way as the tiers but gets no reward values
                // here.
                this.Fred.AddToManagers(layerToAddTo);
            }
            if (this.Fred.Parent == null)
            {
                this.Fred.AttachTo(this, true);
            }
            // Putting the saved transform back moves the room and everything now attached to it
            // back to the original placement.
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
            // Dependencies are updated down the whole tree first, so that the positions kept once
            // automatic updating stops are current.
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
        public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The first call loads content and registers the unload hook; later calls only change
            // the shared name.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                // Set even if not checking the contentManagerName, since this stuff is being changed globally
                lock (mLockObject)
                {
                    // The lock covers the unload-registration flag. The global content manager is
                    // never given the hook.
                    if ((!mHasRegisteredUnload) && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_D_3StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                
                
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent () 
        { 
            // Resetting both flags means the next load starts over and registers the hook again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember (string memberName) 
        { 
            return null;
        }
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
    }
}
