/*
 * Sets up one room's wave data: five score tiers with money rewards and score values, a camera
 * rectangle, an exit timer and the room and background names, and places those tiers as children
 * of the room. InitializeEntity builds the lists and tier objects without adding them to the
 * engine's managers. PostInitialize fills in the values, and AddToManagersBottomUp registers each
 * tier and attaches it at the room's origin. Activity, Destroy and ConvertToManuallyUpdated pass
 * through to every object in the score-level, destroy and defend lists. Static content loading is
 * guarded by class-wide flags, and the content manager name is shared with BaseRoomWaves.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
// Generated Usings
using IxnoVik.Entities.WaveManagement;
// End Generated Usings
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
    public class Junk_S_3 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// The five tiers are kept both in these fields and in ScoreLevels, in order Level1 to
        /// Level5 at indices 0 to 4, so the list loops and the per-tier setup reach the same
        /// objects.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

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
        /// This property writes straight through to the static BaseRoomWaves.ContentManagerName, so
        /// setting it from any room changes the name every room reads.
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
        public Junk_S_3(string contentManagerName) : 
                this(contentManagerName, true)
        {
        
        }
        public Junk_S_3(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            // Reassigns the shared static name after the base constructor has run, so the last
            // room built decides the class-wide value.
            ContentManagerName = contentManagerName;
        }
        
        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content is loaded before any child object is created, so the children are
            // built with the content manager name that was just stored.
            LoadStaticContent(ContentManagerName);
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Each tier is created with addToManagers false; it is added to the managers only
            // later, in AddToManagersBottomUp, once the room's transform has been reset.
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
            // The order of these Add calls fixes each tier's index in ScoreLevels. This class puts
            // nothing into ObjectToDestroyList or ObjectToDefendList.
            this.ScoreLevels.Add(Level1);
            this.ScoreLevels.Add(Level2);
            this.ScoreLevels.Add(Level3);
            this.ScoreLevels.Add(Level4);
            this.ScoreLevels.Add(Level5);
            
            
            // The base call comes last because the lists and tiers must already exist when it
            // runs.
            base.InitializeEntity(addToManagers);
        }
        
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // The layer is recorded before the base call so that anything that reads
            // LayerProvidedByContainer while the room is being added sees it.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        public override void Activity ()
        {
            base.Activity();
            
            // The loop runs from the end, and the index check skips any slot that no longer exists
            // because an Activity call made the list shorter. For example, with 5 tiers, if index
            // 4 removes two items, the loop goes on at index 3, fails the check and skips it, then
            // continues from index 2.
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
            

            // Going backwards keeps the lower indices valid even if a Destroy call removes its own
            // item from the list.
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
            this.RoomName = "Junk_S_3";
            this.BackgroundName = "Junk_Big_Saw";
            // The camera is held to a 40-unit-wide rectangle (X from -22 to 18) and a 17-unit-tall
            // one (Y from -33 to -16).
            this.CameraMinimumX = -22f;
            this.CameraMinimumY = -33f;
            this.CameraMaximumX = 18f;
            this.CameraMaximumY = -16f;
            this.TimeBeforeExitAvailable = 190f;
            this.CountDown = 0f;
            this.UnlockedItem = "";
            this.HasLight = false;
            // Level1 through Level5 rise in ScoreValue (0, 10000, 15000, 18000, 20000) while
            // MoneyReward falls (50, 20, 15, 10, 5). AddToManagersBottomUp sets the same numbers
            // again, so a change here must also be made there.
            this.Level1.MoneyReward = 50;
            this.Level1.ScoreValue = 0;
            this.Level2.MoneyReward = 20;
            this.Level2.ScoreValue = 10000;
            this.Level3.MoneyReward = 15;
            this.Level3.ScoreValue = 15000;
            this.Level4.MoneyReward = 10;
            this.Level4.ScoreValue = 18000;
            this.Level5.MoneyReward = 5;
            this.Level5.ScoreValue = 20000;
        }
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The room's position and rotation are saved and then set to zero, so that AttachTo
            // with true turns each child's current world position directly into its offset from
            // the room.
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
                // Each tier is first added to the managers and then given its reward values again,
                // with the same numbers as PostInitialize.
                this.Level1.AddToManagers(layerToAddTo);
                this.Level1.MoneyReward = 50;
                this.Level1.ScoreValue = 0;
            }
            // A tier that already has a parent is left where it is, so it is never attached to
            // this room a second time.
            if (this.Level1.Parent == null)
            {
                this.Level1.AttachTo(this, true);
            }
            {
                this.Level2.AddToManagers(layerToAddTo);
                this.Level2.MoneyReward = 20;
                this.Level2.ScoreValue = 10000;
            }
            if (this.Level2.Parent == null)
            {
                this.Level2.AttachTo(this, true);
            }
            {
                this.Level3.AddToManagers(layerToAddTo);
                this.Level3.MoneyReward = 15;
                this.Level3.ScoreValue = 15000;
            }
            if (this.Level3.Parent == null)
            {
                this.Level3.AttachTo(this, true);
            }
            {
                this.Level4.AddToManagers(layerToAddTo);
                this.Level4.MoneyReward = 10;
                this.Level4.ScoreValue = 18000;
            }
            if (this.Level4.Parent == null)
            {
                this.Level4.AttachTo(this, true);
            }
            {
                this.Level5.AddToManagers(layerToAddTo);
                this.Level5.MoneyReward = 5;
                this.Level5.ScoreValue = 20000;
            }
            if (this.Level5.Parent == null)
            {
                this.Level5.AttachTo(this, true);
            }
            // Restoring the saved transform moves the attached children together with the room
            // back to where it was.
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
            // Every attached position is brought up to date before the object is handed to manual
            // updating, which would otherwise leave the children stuck at stale positions.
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
            // Only the first call loads content and registers the unload hook; later calls just
            // update the shared name.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                // Set even if not checking the contentManagerName, since this stuff is being changed globally
                lock (mLockObject)
                {
                    // The lock keeps two threads from both registering the unload hook. The global
                    // content manager is skipped and never gets the hook.
                    if ((!mHasRegisteredUnload) && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Junk_S_3StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                
                
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent () 
        { 
            // Clearing both flags lets the next LoadStaticContent call load again and register a
            // new hook.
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
