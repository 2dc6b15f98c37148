/*
 * Sets up one room's wave content: five score tiers pairing a score threshold with a money reward,
 * one destructible object placed in the defend list, and camera bounds, exit timer, unlock item
 * and lighting set in PostInitialize. InitializeEntity creates children without registering them,
 * and AddToManagersBottomUp later registers and attaches them under a zeroed transform. Per-frame
 * activity, destruction and manual-update conversion are forwarded to the children in the Waves,
 * ScoreLevels, ObjectToDestroyList and ObjectToDefendList lists. Static loading is guarded by
 * class-level flags that the registered unload callback resets.
 */
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
    public class Junk_D_3 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// Five score tiers held in ScoreLevels in the order Level1 to Level5, with values written
        /// both in PostInitialize and in AddToManagersBottomUp.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// The only entry in ObjectToDefendList; ObjectToDestroyList stays empty in this room.
        /// </summary>
        private DestructibleObjectPointer Fred;
        /// <summary>
        /// Empty hooks called at the end of AddToManagers, Activity and Destroy respectively.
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
        /// Proxies the static ContentManagerName on BaseRoomWaves, so every class forwarding the
        /// same way reads and writes one value.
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
        /// <summary>
        /// Defaults addToManagers to true.
        /// </summary>
        public Junk_D_3(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        /// <summary>
        /// The base constructor has already run when this assignment happens, so it saw the shared
        /// name from before this call.
        /// </summary>
        public Junk_D_3(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;

        }
        /// <summary>
        /// Builds every list and child first, with addToManagers false, and calls
        /// base.InitializeEntity last so it works on filled lists; registration with managers
        /// happens later in AddToManagersBottomUp.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
			// Runs on every initialization, but the flag inside makes only the first call of a
			// load cycle do the real work.
			LoadStaticContent(ContentManagerName);

            // Waves starts empty; this class adds no waves to it.
            mWaves = new global::FlatRedBall.Math.PositionedObjectList<Wave>();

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
            // Left empty in this room, so the destroy-list loops do nothing here.
            mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            Fred = new DestructibleObjectPointer(ContentManagerName, false);
            Fred.Name = "Fred";


            // Activity and Destroy iterate from the end, so the tiers are visited Level5 first.
            this.ScoreLevels.Add(Level1);
            this.ScoreLevels.Add(Level2);
            this.ScoreLevels.Add(Level3);
            this.ScoreLevels.Add(Level4);
            this.ScoreLevels.Add(Level5);
            this.ObjectToDefendList.Add(Fred);

            base.InitializeEntity(addToManagers);
            
            
        }
        /// <summary>
        /// LayerProvidedByContainer is set before the base call so the base registration can read
        /// it; the custom hook follows once registration is done.
        /// </summary>
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
        }
        /// <summary>
        /// Reverse loops with the i &lt; Count guard survive children removing entries mid-pass: a
        /// list of 3 whose item 2 removes items 2 and 1 leaves Count 1, so index 1 is skipped and
        /// index 0 still runs.
        /// </summary>
        public override void Activity()
        {
            base.Activity();
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < this.ScoreLevels.Count)
                {
                    // Due to how events work, it's possible that entities
                    // are destroyed while we're doing this loop, which can
                    // manipulate the ScoreLevels list.          
                    this.ScoreLevels[i].Activity();
                }
            }
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    // Due to how events work, it's possible that entities
                    // are destroyed while we're doing this loop, which can
                    // manipulate the ObjectToDestroyList list.          
                    this.ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDefendList.Count)
                {
                    // Due to how events work, it's possible that entities
                    // are destroyed while we're doing this loop, which can
                    // manipulate the ObjectToDefendList list.          
                    this.ObjectToDefendList[i].Activity();
                }
            }


            CustomActivity();
        }
        /// <summary>
        /// Base first, then each list emptied from the end so a child leaving its list during
        /// Destroy does not shift indices still to come, then the custom hook.
        /// </summary>
        public override void Destroy()
        {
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


            CustomDestroy();
        }
        /// <summary>
        /// Overrides base defaults after base.PostInitialize: camera X spans -18 to 18 and Y -55 to
        /// -13, the exit opens after 190, CountDown is 0, no item is unlocked and lighting is on.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            this.RoomName = "Junk_D_3";
            this.BackgroundName = "Junk_Angle_Rail";
            this.CameraMinimumX = -18f;
            this.CameraMinimumY = -55f;
            this.CameraMaximumX = 18f;
            this.CameraMaximumY = -13f;
            this.TimeBeforeExitAvailable = 190f;
            this.CountDown = 0f;
            this.UnlockedItem = "";
            this.HasLight = true;
            // ScoreValue rises 0, 6000, 8000, 9000, 11500 while MoneyReward falls 50, 20, 15, 10,
            // 5; AddToManagersBottomUp repeats these numbers, so both copies must stay equal.
            this.Level1.MoneyReward = 50;
            this.Level1.ScoreValue = 0;
            this.Level2.MoneyReward = 20;
            this.Level2.ScoreValue = 6000;
            this.Level3.MoneyReward = 15;
            this.Level3.ScoreValue = 8000;
            this.Level4.MoneyReward = 10;
            this.Level4.ScoreValue = 9000;
            this.Level5.MoneyReward = 5;
            this.Level5.ScoreValue = 11500;
        }
        /// <summary>
        /// The saved transform is zeroed while children attach with AttachTo(this, true), so their
        /// relative offsets are measured from an origin-placed, unrotated parent; restoring it
        /// afterwards moves the attached children with the parent.
        /// </summary>
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // We do the following in case this entity was created after long 
            // after Glue created the level.  An example of when this would 
            // happen is if it is created at runtime.  This will set common
            // variables back to what Glue thinks that they should be:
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
            // Children that already have a parent are left attached where they are.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 6000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 8000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 9000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 11500;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            // The defended object is registered and attached like the tiers but gets no reward
            // values here.
            Fred.AddToManagers(layerToAddTo);
            if (Fred.Parent == null)
            {
                Fred.AttachTo(this, true);
            }
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }
        /// <summary>
        /// Forces dependencies up to date so positions are current before automatic updates stop,
        /// then converts this entity and each child of every list in forward order.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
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
        /// <summary>
        /// The shared name is overwritten on every call, even when already loaded; the flag is set
        /// before registering, and the callback is skipped for the global content manager, so loads
        /// there stay flagged until UnloadStaticContent is called directly.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                object lockObject = mLockObject;
                lock (lockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != global::FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        // Registers this class's reset under its own key so unloading the named
                        // content manager calls UnloadStaticContent.
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Junk_D_3StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }



                CustomLoadStaticContent(contentManagerName);
            }

        }

        /// <summary>
        /// Resets both flags so the next LoadStaticContent re-registers the callback and reruns the
        /// custom load.
        /// </summary>
        public static void UnloadStaticContent()
        {

            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;

        }

        /// <summary>
        /// Always returns null, whatever name is passed.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;
        }

        /// <summary>
        /// Per-class statics: all Junk_D_3 instances share this lock and these two flags, separate
        /// from other room classes.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

    }
}
