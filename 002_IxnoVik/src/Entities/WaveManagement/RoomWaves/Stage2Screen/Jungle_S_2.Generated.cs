using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Screens;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage2Screen
{
    public class Jungle_S_2 : IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

        #region Methods
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
        private void CustomInitialize()    // Generated Initialize
        {
        
        
        }	// Generated Initialize
        private void CustomActivity ()   // Generated Activity
        {
        
        }	// Generated Activity
        private void CustomDestroy()   // Generated Destroy
        {
        
        }	// Generated Destroy
        private static void CustomLoadStaticContent(string contentManagerName)   // Generated Load Static Content
        {
        
        }	// Generated LoadStaticContent
        private object GetMember (string memberName) 
        {
            // Nothing is looked up by name here; every name gives null.
            return null;
        }
        /// <summary>
        /// Forwards to the static property on BaseRoomWaves, so every room type reads and writes
        /// one shared value. Setting it here changes it for all rooms.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }
        public  Jungle_S_2 (string contentManagerName) : 
            this(contentManagerName, true)
        {

        }
        public Jungle_S_2 (string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity (bool addToManagers) // Generated Initialize
        {
            LoadStaticContent(ContentManagerName);
            #region Create/Assign Lists and Create Entities


            this.mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            this.mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            
            
            // Created with addToManagers false. AddToManagersBottomUp adds it to the managers
            // later.
            this.Level1 = new ScoreLevel(ContentManagerName, false);
            Level1.Name = "Level1";
            
            
            this.Level2 = new ScoreLevel(ContentManagerName, false);
            Level2.Name = "Level2";
            
            
            this.Level3 = new ScoreLevel(ContentManagerName, false);
            Level3.Name = "Level3";
            
            
            this.Level4 = new ScoreLevel(ContentManagerName, false);
            Level4.Name = "Level4";
            
            
            this.Level5 = new ScoreLevel(ContentManagerName, false);
            Level5.Name = "Level5";
            
            this.mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            
            
            this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            

            #endregion

            #region Add to managers

            // The order here sets the list order. Activity and Destroy walk it from Level5 back to
            // Level1.
            this.ScoreLevels.Add(this.Level1);
            this.ScoreLevels.Add(this.Level2);
            this.ScoreLevels.Add(this.Level3);
            this.ScoreLevels.Add(this.Level4);
            this.ScoreLevels.Add(this.Level5);

            #endregion

            
            
            
            // Runs last, so the lists and levels built above already exist when the base
            // initialization runs.
            base.InitializeEntity(addToManagers);

        } // Generated Initialize
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers (layerToAddTo);
            CustomInitialize();
        }
        public override void Activity()
        {
            base.Activity();


            // Walking backwards means an entity removed during its own Activity does not cause the
            // next one to be skipped.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < this.ScoreLevels.Count)
                {
                    // We do the extra if-check because activity could destroy any number of entities
                    this.ScoreLevels[i].Activity();
                }
            }
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    // We do the extra if-check because activity could destroy any number of entities
                    this.ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDefendList.Count)
                {
                    // We do the extra if-check because activity could destroy any number of entities
                    this.ObjectToDefendList[i].Activity();
                }
            }
            CustomActivity();
        }
        public override void Destroy()
        {
            // Base teardown runs before the child lists are destroyed.
            base.Destroy();

            // The reverse order keeps indices valid if Destroy removes the item from its list.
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

        public override void PostInitialize ()
        {
            base.PostInitialize();
            RoomName = "Jungle_S_2";
            BackgroundName = "Jungle_Large";
            // The camera spans 30 units in X (-15 to 15) and 20 units in Y (-30 to -10).
            CameraMinimumX = -15F;
            CameraMinimumY = -30F;
            CameraMaximumX = 15F;
            CameraMaximumY = -10F;
            TimeBeforeExitAvailable = 140F;
            CountDown = 0F;
            UnlockedItem = "Supply_Repair_Kit";
            HasLight = false;
            // Thresholds rise from 4500 to 10000 while rewards fall from 50 to 5, for 100 in
            // total.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 4500;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 6000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 7500;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 9000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 10000;
        }
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;

            // While children attach, the room sits at the origin with no rotation. AttachTo with
            // relative update then gives each child relative values equal to its absolute ones.
            // The saved transform is restored below.
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            Level1.AddToManagers(layerToAddTo);
            // These values repeat PostInitialize. Both places must be changed together, since
            // whichever runs later wins.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 4500;
            // A level that already has a parent is left attached to it.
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
            Level3.ScoreValue = 7500;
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
            Level5.ScoreValue = 10000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }

            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }

        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();

            // Dependencies are forced up to date first, so the positions frozen by manual updating
            // are current.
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
            // Only the first call for this class registers the unload hook and runs
            // CustomLoadStaticContent. Later calls just overwrite the shared ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock(mLockObject)
                {
                    // The global content manager gets no unload callback, so content loaded
                    // through it leaves the static flags set.
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        // The key carries the class name, so this room's callback is registered
                        // separately from other rooms'.
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Jungle_S_2StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent ()
        {
            // Clearing both flags lets the next LoadStaticContent register the unload callback
            // again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        #endregion
    }
}
