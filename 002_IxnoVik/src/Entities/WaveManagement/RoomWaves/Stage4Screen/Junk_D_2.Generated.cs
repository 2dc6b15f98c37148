using IxnoVik;
using IxnoVik.Entities;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
    /// <summary>
    /// Nothing is added to ObjectToDestroyList here. Fred is the only entry in ObjectToDefendList.
    /// </summary>
    public class Junk_D_2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        // This is made global so that static lazy-loaded content can access it.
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
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        private object GetMember(string memberName)
        {
            return null;
        }
        #region Fields
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        private DestructibleObjectPointer Fred;
        #endregion
        #region Initialize
        public Junk_D_2(string contentManagerName)
             : this(contentManagerName, true)
        {
        }
        public Junk_D_2(string contentManagerName, bool addToManagers)
             : base(contentManagerName, addToManagers)
        {
            // Overwrites the shared static name, so creating this room changes the content manager
            // name seen by every other room type, Junk_S_7 included.
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            // No wave is added in this room, so Waves stays empty. Activity does not walk it, but
            // Destroy and ConvertToManuallyUpdated do.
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
            
            // Fred is built with addToManagers false like the levels, and joins the managers in
            // AddToManagersBottomUp.
            Fred = new DestructibleObjectPointer(ContentManagerName, false);
            Fred.Name = "Fred";

            // Insertion order sets the index: Level1 is 0 and Level5 is 4, so the backward loops
            // reach Level5 first.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);

            // Membership in ObjectToDefendList is what gives Fred its per-frame Activity, Destroy
            // and ConvertToManuallyUpdated calls. Nothing else calls them for Fred.
            ObjectToDefendList.Add(Fred);

            // Everything above is created before the base call, so any override it reaches finds
            // the levels, Fred and the lists already in place.
            base.InitializeEntity(addToManagers);
        }
        #endregion

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
			// Runs after base.AddToManagers, so custom setup sees the children already in the
			// managers.
			CustomInitialize();
        }
        public override void Activity()
        {
            base.Activity();



            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                // The guard skips an index that no longer exists after an earlier Activity call
                // took more than one entry out of the list.
                if (i < ScoreLevels.Count)
                {
                    // When Entities activity, they may add themselves
                    // to the manager.  When V2 entities are deactivated
                    // or killed they flag themselves for removal but
                    // they don't remove themselves immediately.
                    // Ideally, I'd make these instantly remove themselves
                    // but this would be a pretty huge change to FRB and
                    // may require a the user to change code.  The result
                    // is that we must iterate through the list backwards
                    // so that we can remove objects that are flagged for
                    // removal.
                    // The one downside is that a new object that is created
                    // may not have its Activity called the first frame of
                    // its creation, even if its CreationTime dictates that
                    // it should.  If I make this go forward, then I can
                    // guarantee that newly-added objects have their activity
                    // called on the first frame; however, this would require
                    // a larger code change that is more likely to cause
                    // addition bugs.

                    ScoreLevels[i].Activity();

                }
            }
            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    // When Entities activity, they may add themselves
                    // to the manager.  When V2 entities are deactivated
                    // or killed they flag themselves for removal but
                    // they don't remove themselves immediately.
                    // Ideally, I'd make these instantly remove themselves
                    // but this would be a pretty huge change to FRB and
                    // may require a the user to change code.  The result
                    // is that we must iterate through the list backwards
                    // so that we can remove objects that are flagged for
                    // removal.
                    // The one downside is that a new object that is created
                    // may not have its Activity called the first frame of
                    // its creation, even if its CreationTime dictates that
                    // it should.  If I make this go forward, then I can
                    // guarantee that newly-added objects have their activity
                    // called on the first frame; however, this would require
                    // a larger code change that is more likely to cause
                    // addition bugs.

                    ObjectToDestroyList[i].Activity();

                }
            }

            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    // When Entities activity, they may add themselves
                    // to the manager.  When V2 entities are deactivated
                    // or killed they flag themselves for removal but
                    // they don't remove themselves immediately.
                    // Ideally, I'd make these instantly remove themselves
                    // but this would be a pretty huge change to FRB and
                    // may require a the user to change code.  The result
                    // is that we must iterate through the list backwards
                    // so that we can remove objects that are flagged for
                    // removal.
                    // The one downside is that a new object that is created
                    // may not have its Activity called the first frame of
                    // its creation, even if its CreationTime dictates that
                    // it should.  If I make this go forward, then I can
                    // guarantee that newly-added objects have their activity
                    // called on the first frame; however, this would require
                    // a larger code change that is more likely to cause
                    // addition bugs.

                    ObjectToDefendList[i].Activity();

                }
            }

            CustomActivity();
        }
        public override void Destroy()
        {
            base.Destroy();

            // Walking from the end keeps the remaining indices valid if a child's Destroy takes it
            // out of its list.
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
            RoomName = "Junk_D_2";
            BackgroundName = "Junk_Up_Rail";
            // Camera bounds span 20 units across (-10 to 10) and 26 units vertically (-38 to -12),
            // the same as Junk_S_7.
            CameraMinimumX = -10f;
            CameraMinimumY = -38f;
            CameraMaximumX = 10f;
            CameraMaximumY = -12f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 0f;
            UnlockedItem = "";
            HasLight = false;

            // ScoreValue rises 0, 8000, 11000, 14000, 16000, with gaps of 8000, 3000, 3000 and
            // 2000, while MoneyReward falls 50, 20, 15, 10, 5.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;

            Level2.MoneyReward = 20;
            Level2.ScoreValue = 8000;

            Level3.MoneyReward = 15;
            Level3.ScoreValue = 11000;

            Level4.MoneyReward = 10;
            Level4.ScoreValue = 14000;

            Level5.MoneyReward = 5;
            Level5.ScoreValue = 16000;
        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldX = RotationX;
            float oldY = RotationY;
            float oldZ = RotationZ;
            float oldXOffset = X;
            float oldYOffset = Y;
            float oldZOffset = Z;
            // The parent is put at the origin with no rotation so that AttachTo(this, true), which
            // keeps each child's absolute placement, stores relative values equal to the child's
            // own world values. The old pose is put back below.
            X = 0; Y = 0; Z = 0;
            RotationX = 0; RotationY = 0; RotationZ = 0;

            Level1.AddToManagers(layerToAddTo);
            // These values repeat the ones set in PostInitialize. A change to any tier must be
            // made in both places, or whichever method runs later wins.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // A level that already has a parent is left where it is rather than moved onto this
            // room.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 8000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 11000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 14000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 16000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }


            // Fred is attached the same way as the levels but gets no reward or score values. A
            // Fred that already has a parent stays on it.
            Fred.AddToManagers(layerToAddTo);
            if (Fred.Parent == null)
            {
                Fred.AttachTo(this, true);
            }
            


            X = oldXOffset;
            Y = oldYOffset;
            Z = oldZOffset;
            RotationX = oldX;
            RotationY = oldY;
            RotationZ = oldZ;

        }

		public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are brought up to date before the sprite manager stops updating this
            // object, so the position it keeps is current.
            ForceUpdateDependenciesDeep();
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
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The flag is raised before the lock, so later calls return at once. Inside the lock
            // the unload hook is registered at most once until UnloadStaticContent clears it.
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no unload hook, so static content loaded
                    // under it stays flagged as loaded.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Junk_D_2StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent call register the hook again,
            // possibly on a different content manager.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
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
    }
}
