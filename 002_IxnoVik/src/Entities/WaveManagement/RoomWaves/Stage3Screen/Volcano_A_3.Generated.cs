using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Screens;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
    public class Volcano_A_3 : IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        private DestructibleObjectPointer Generator1;
        private DestructibleObjectPointer Generator2;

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
            // Member lookup by name is not supported; every name gives null.
            return null;
        }
        /// <summary>
        /// Forwards to the static property on BaseRoomWaves. All room types share this one value,
        /// so assigning it from any room changes it everywhere.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }
        public  Volcano_A_3 (string contentManagerName) : 
            this(contentManagerName, true)
        {

        }
        public Volcano_A_3 (string contentManagerName, bool addToManagers) : 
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
            
            
            // Generator1 and Generator2 are created with addToManagers false and go into
            // ObjectToDestroyList below. AddToManagersBottomUp adds them to the managers.
            this.Generator1 = new DestructibleObjectPointer(ContentManagerName, false);
            Generator1.Name = "Generator1";
            
            
            this.Generator2 = new DestructibleObjectPointer(ContentManagerName, false);
            Generator2.Name = "Generator2";
            
            
            this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            

            #endregion

            #region Add to managers

            // This order sets list order. Activity and Destroy visit Level5 first and Level1 last.
            this.ScoreLevels.Add(this.Level1);
            this.ScoreLevels.Add(this.Level2);
            this.ScoreLevels.Add(this.Level3);
            this.ScoreLevels.Add(this.Level4);
            this.ScoreLevels.Add(this.Level5);

            // ObjectToDefendList gets no entries here, so its loops run zero times.
            this.ObjectToDestroyList.Add(this.Generator1);
            this.ObjectToDestroyList.Add(this.Generator2);

            #endregion

            
            
            
            // Called last so the lists, levels and generators already exist when the base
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


            // Iterating backwards avoids skipping an entity when the one after it removes itself
            // during Activity.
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

            // Reverse order keeps indices valid if Destroy removes the item from its list.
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
            RoomName = "Volcano_A_3";
            BackgroundName = "Volcano_Round_Big";
            // The camera spans 30 units in X (-15 to 15) and 33 units in Y (-40 to -7).
            CameraMinimumX = -15F;
            CameraMinimumY = -40F;
            CameraMaximumX = 15F;
            CameraMaximumY = -7F;
            TimeBeforeExitAvailable = 190F;
            CountDown = 160F;
            UnlockedItem = "";
            HasLight = false;
            // Level1's threshold is 0, while the others rise through 8000, 13000, 16000 and 18000.
            // Rewards fall from 50 to 5, for 100 in total.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 8000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 13000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 16000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 18000;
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

            // The room is placed at the origin, unrotated, while the levels and generators attach.
            // AttachTo with relative update then stores relative values equal to their absolute
            // ones. The saved transform is put back afterwards.
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            Level1.AddToManagers(layerToAddTo);
            // These repeat the values in PostInitialize. Change both together, since whichever
            // runs later wins.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // A child that already has a parent keeps it instead of being reattached.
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
            Level3.ScoreValue = 13000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 16000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 18000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            // Generators get no reward or score values; they are only added and attached.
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

        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();

            // Dependencies are brought up to date first, so manual updating freezes current
            // positions.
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
            // Registration and CustomLoadStaticContent run once per class until
            // UnloadStaticContent resets the flag. Repeat calls only overwrite ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock(mLockObject)
                {
                    // No unload callback is registered for the global content manager, so loading
                    // through it leaves the flags set for the rest of the run.
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        // The key includes the class name, keeping this callback distinct from
                        // other rooms' on the same content manager.
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_A_3StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent ()
        {
            // Resetting both flags means the next load registers the callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        #endregion
    }
}
