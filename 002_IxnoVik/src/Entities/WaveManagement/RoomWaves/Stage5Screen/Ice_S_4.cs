/*
 * Sets up a lit crossing room in the wave game. It unlocks a supply item and has five score levels
 * with lower thresholds than neighbouring rooms. InitializeEntity creates the levels and lists.
 * AddToManagersBottomUp places the levels in a layer and attaches them to the room. Activity,
 * Destroy and ConvertToManuallyUpdated then forward to every child list. Static flags record
 * whether content has been loaded and whether the unload callback sits on the named content
 * manager, and the unload callback resets both.
 */
#region Using Statements

using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;


#endregion

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
    public class Ice_S_4 : BaseRoomWaves, IDestroyable
    {
        /// <summary>
        /// Guards registration of the unload callback so that parallel loads cannot add it twice.
        /// </summary>
        private static object mLockObject = new object();
        
        /// <summary>
        /// Set after UnloadStaticContent is attached to a non-global content manager, and cleared
        /// when that callback runs.
        /// </summary>
        private static bool mHasRegisteredUnload = false;

        /// <summary>
        /// Dictates whether the static content has been loaded or not.  The static content
        /// should only be loaded once.
        /// </summary>
        private static bool IsStaticContentLoaded = false;

        // Generated Fields
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;


        /// <summary>
        /// Forwards to the BaseRoomWaves static, so this property and the base share one content
        /// manager name across all rooms.
        /// </summary>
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




        /// <summary>
        /// Delegates to the two-argument constructor with addToManagers set to true.
        /// </summary>
        public Ice_S_4(string contentManagerName) 
            : this(contentManagerName, true)
        {
        }

        public Ice_S_4(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            // Assigned after base construction finishes, overwriting the shared static with this
            // instance's name.
            ContentManagerName = contentManagerName;
        }


        /// <summary>
        /// Every list and level is created before base.InitializeEntity runs, so they are present
        /// for the rest of the base setup.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            // Does nothing beyond setting the name once content is already marked loaded.
            LoadStaticContent(ContentManagerName);
            mWaves = new PositionedObjectList<Wave>();
            mScoreLevels = new PositionedObjectList<ScoreLevel>();

            // Created with addToManagers false. They enter the managers only through
            // AddToManagersBottomUp.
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
            
            mObjectToDestroyList = new PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();

            // The order of the Add calls fixes indices 0 to 4, which the backward loops visit as 4
            // down to 0.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);

            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// Stores the container's layer before the base call, and calls CustomInitialize last.
        /// </summary>
        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);

			
			
            CustomInitialize();
        }


        public override void Activity()
        {
            base.Activity();
            // Iterates backwards with a bounds check. Removals made during one Activity call then
            // cannot push the index past the list's end.
            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < ScoreLevels.Count)
                {
                    ScoreLevels[i].Activity();
                }
            }

            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    ObjectToDestroyList[i].Activity();
                }
            }

            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    ObjectToDefendList[i].Activity();
                }
            }

            
			
			CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();
            // Reverse iteration keeps the indices still to be visited valid if Destroy takes an
            // entry out of its list.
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
            // The camera may range over X from -13 to 13 (26 units) and over Y from -36 to -14 (22
            // units). The exit opens after 190. Clearing the room unlocks "Supply_Repair_Kit", and
            // HasLight is true.
            RoomName = "Ice_S_4";
            BackgroundName = "Ice_Cross";
            CameraMinimumX = -13f;
            CameraMinimumY = -36f;
            CameraMaximumX = 13f;
            CameraMaximumY = -14f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 0f;
            UnlockedItem = "Supply_Repair_Kit";
            HasLight = true;
            // Thresholds here are 0, 18000, 25000, 30000 and 35000, against rewards of 50, 20, 15,
            // 10 and 5. The same figures are set again in AddToManagersBottomUp and must be kept
            // in step.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 18000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 25000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 30000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 35000;

        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Saves position and rotation before they are zeroed for attachment.
            float oldXRot = RotationX;
            float oldYRot = RotationY;
            float oldZRot = RotationZ;
            float oldXPosition = this.X;
            float oldYPosition = this.Y;
            float oldZPosition = this.Z;
            // Zeroing the parent means AttachTo(this, true) gives each level a relative offset
            // identical to its absolute position at that moment.
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            // Adds each level to the layer and repeats its reward and threshold. A level that
            // already has a parent is left attached where it is.
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 18000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 25000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 30000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 35000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            // Puts the room back where it was. The newly attached levels move with it.
            X = oldXPosition;
            Y = oldYPosition;
            Z = oldZPosition;
            RotationX = oldXRot;
            RotationY = oldYRot;
            RotationZ = oldZRot;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Updates the whole attachment tree so positions are current before automatic updates
            // stop.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
            // Every wave, score level and destructible pointer is converted as well, so the whole
            // hierarchy stops automatic updates together.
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
        /// <summary>
        /// On the first call of a load cycle this sets the loaded flag. It also hooks
        /// UnloadStaticContent under the key "Ice_S_4StaticUnload" unless the manager is the global
        /// one.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            // Updated on every call, including calls that find content already loaded.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                bool registerUnload= false;
                lock (mLockObject)
                {
                    // Registration happens under the lock and only while no callback is recorded,
                    // and never for the global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_S_4StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;				            
                    }
                }
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Ice_S_4StaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                // Called once per load cycle, after the loaded flag has been set.
                CustomLoadStaticContent(contentManagerName);
            }
		}
		
		
		/// <summary>
		/// Run by the content manager when it unloads. Clearing both flags lets the next
		/// LoadStaticContent load and register again.
		/// </summary>
		public static void UnloadStaticContent () 
		{
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            
		}
        /// <summary>
        /// The switch has no cases, so null is returned for any name.
        /// </summary>
        object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }

        /// <summary>
        /// Empty hook that AddToManagers runs after the base has added the room.
        /// </summary>
        private void CustomInitialize()
        {
        }

        /// <summary>
        /// Empty hook that Activity runs after the child lists have been processed.
        /// </summary>
        private void CustomActivity()
        {
        }

        /// <summary>
        /// Empty hook that Destroy runs once every child list has been destroyed.
        /// </summary>
        private void CustomDestroy()
        {
        }

        /// <summary>
        /// Empty hook that LoadStaticContent runs once per load cycle.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

    }
}
