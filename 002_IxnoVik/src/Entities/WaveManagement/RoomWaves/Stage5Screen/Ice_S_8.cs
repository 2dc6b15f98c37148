/*
 * Sets up one room's waves: five score tiers plus room settings such as the background, camera
 * limits and exit timer, built on the BaseRoomWaves lifecycle. InitializeEntity creates the tiers
 * and empty object lists. PostInitialize writes the room values. AddToManagersBottomUp registers
 * the tiers and parents them to the room. Activity, Destroy and ConvertToManuallyUpdated then pass
 * each call on to the child lists. Class-level flags make static loading run once, until the
 * content manager's unload callback clears them.
 */
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
    using FlatRedBall;
    using FlatRedBall.Graphics;
    using System;

    public class Ice_S_8 : BaseRoomWaves, IDestroyable
    {
        /// <summary>
        /// The five tiers are built in InitializeEntity and also held in ScoreLevels, which is how
        /// the list loops reach them; these fields let PostInitialize and AddToManagersBottomUp set
        /// each tier directly.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// Static, so this lock and both flags are shared by every instance of this room class, not
        /// kept per object.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Empty hooks; each runs last in AddToManagers, Activity, Destroy and LoadStaticContent
        /// respectively.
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

        /// <summary>
        /// Reads and writes the static name held on BaseRoomWaves, so a set here changes the value
        /// seen through that base property by every class that reads it.
        /// </summary>
        public static string ContentManagerName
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

        public Ice_S_8(string contentManagerName) : this(contentManagerName, true)
        {
        }
        
        public Ice_S_8(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers)
        {
            // Runs after the base constructor, so the shared name ends up as the one passed to
            // this room.
            ContentManagerName = contentManagerName;
        }
        
        protected override void InitializeEntity(bool addToManagers)
        {
            // Called before any child exists; after the first load this only updates the name
            // until UnloadStaticContent clears the loaded flag.
            LoadStaticContent(ContentManagerName);
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Tiers are built with addToManagers false, so nothing is put on a layer yet;
            // AddToManagersBottomUp registers them later.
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
            // Both object lists start empty in this room, so their loops in Activity, Destroy and
            // ConvertToManuallyUpdated run zero times unless items are added elsewhere.
            mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            // Adding the tiers to ScoreLevels is what lets the per-frame, destroy and conversion
            // loops reach them; Level1 lands at index 0.
            ScoreLevels.Add(this.Level1);
            ScoreLevels.Add(this.Level2);
            ScoreLevels.Add(this.Level3);
            ScoreLevels.Add(this.Level4);
            ScoreLevels.Add(this.Level5);
            // Base initialization is called last, once every child and list is in place.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // The layer is stored before base registration, and CustomInitialize runs only after
            // both steps.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            this.CustomInitialize();
        }
        
        public override void Activity()
        {
            base.Activity();
            // Each list is walked from the end, and the index is checked again before each call,
            // so if an Activity call removes items the loop skips the slots that are gone instead
            // of reading past the end. Example: with 5 tiers, if index 4 removes two, Count
            // becomes 3, i=3 fails the check and i=2 runs.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < this.ScoreLevels.Count)
                {
                    this.ScoreLevels[i].Activity();
                }
            }
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    this.ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDefendList.Count)
                {
                    this.ObjectToDefendList[i].Activity();
                }
            }
            this.CustomActivity();
        }
        
        public override void Destroy()
        {
            // Base teardown comes first, then each child list from the back, so an item that
            // removes itself does not shift the entries still to be visited.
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
            this.CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            // Assigned after base post-initialization, so these values replace any the base set.
            this.RoomName = "Ice_S_8";
            this.BackgroundName = "Ice_Cross";
            // Camera limits: X from -13 to 13 (26 wide), Y from -36 to -14 (22 tall).
            this.CameraMinimumX = -13f;
            this.CameraMinimumY = -36f;
            this.CameraMaximumX = 13f;
            this.CameraMaximumY = -14f;
            this.TimeBeforeExitAvailable = 190f;
            this.CountDown = 0f;
            this.UnlockedItem = "";
            this.HasLight = false;
            // Score thresholds rise while money falls: 0/50, 15000/20, 22000/15, 25000/10,
            // 28000/5. AddToManagersBottomUp writes the same pairs again, so a change must be made
            // in both places.
            this.Level1.MoneyReward = 50;
            this.Level1.ScoreValue = 0;
            this.Level2.MoneyReward = 20;
            this.Level2.ScoreValue = 15000;
            this.Level3.MoneyReward = 15;
            this.Level3.ScoreValue = 22000;
            this.Level4.MoneyReward = 10;
            this.Level4.ScoreValue = 25000;
            this.Level5.MoneyReward = 5;
            this.Level5.ScoreValue = 28000;
        }
        
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The room's position and rotation are saved and zeroed so that AttachTo with true
            // measures each child's relative offset against a parent at the origin with no
            // rotation. A child at X 3 keeps relative X 3 whatever the room's own X is. The
            // originals are restored at the end.
            float originalRotationX = RotationX;
            float originalRotationY = RotationY;
            float originalRotationZ = RotationZ;
            float originalX = X;
            float originalY = Y;
            float originalZ = Z;
            this.X = 0f;
            this.Y = 0f;
            this.Z = 0f;
            this.RotationX = 0f;
            this.RotationY = 0f;
            this.RotationZ = 0f;
            this.Level1.AddToManagers(layerToAddTo);
            this.Level1.MoneyReward = 50;
            this.Level1.ScoreValue = 0;
            // Only tiers without a parent are attached, so a tier already attached elsewhere keeps
            // its parent.
            if ((Level1.Parent == null))
            {
                this.Level1.AttachTo(this, true);
            }
            this.Level2.AddToManagers(layerToAddTo);
            this.Level2.MoneyReward = 20;
            this.Level2.ScoreValue = 15000;
            if ((Level2.Parent == null))
            {
                this.Level2.AttachTo(this, true);
            }
            this.Level3.AddToManagers(layerToAddTo);
            this.Level3.MoneyReward = 15;
            this.Level3.ScoreValue = 22000;
            if ((Level3.Parent == null))
            {
                this.Level3.AttachTo(this, true);
            }
            this.Level4.AddToManagers(layerToAddTo);
            this.Level4.MoneyReward = 10;
            this.Level4.ScoreValue = 25000;
            if ((Level4.Parent == null))
            {
                this.Level4.AttachTo(this, true);
            }
            this.Level5.AddToManagers(layerToAddTo);
            this.Level5.MoneyReward = 5;
            this.Level5.ScoreValue = 28000;
            if ((Level5.Parent == null))
            {
                this.Level5.AttachTo(this, true);
            }
            this.X = originalX;
            this.Y = originalY;
            this.Z = originalZ;
            this.RotationX = originalRotationX;
            this.RotationY = originalRotationY;
            this.RotationZ = originalRotationZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Absolute positions are brought up to date before the room and its children leave
            // automatic updates, so they keep current coordinates.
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
            // The name is set on every call, even when content is already loaded.
            ContentManagerName = contentManagerName;
            if ((IsStaticContentLoaded == false))
            {
                // The flag is raised at once, so later calls skip this whole block.
                IsStaticContentLoaded = true;
                bool registerUnload = false;
                lock (mLockObject)
                {
                    // The unload callback is registered under a fixed key at most once per load
                    // cycle, and never for the global manager, so with global content the flags
                    // stay set.
                    if (((mHasRegisteredUnload == false) 
                                && (ContentManagerName != FlatRedBallServices.GlobalContentManager)))
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_S_8StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                if ((registerUnload 
                            && (ContentManagerName != FlatRedBallServices.GlobalContentManager)))
                {
                    lock (mLockObject)
                    {
                        if (((mHasRegisteredUnload == false) 
                                    && (ContentManagerName != FlatRedBallServices.GlobalContentManager)))
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_S_8StaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        
        /// <summary>
        /// Called by the content manager on unload. Clearing both flags makes the next
        /// LoadStaticContent run its block again and register the callback again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            return null;
        }
    }
}
