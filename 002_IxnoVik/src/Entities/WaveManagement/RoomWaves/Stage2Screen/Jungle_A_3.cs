/*
 * Sets up the wave entity for one jungle room: five ScoreLevel children that pair a score
 * threshold with a money reward, and two DestructibleObjectPointer children placed on the destroy
 * list, with nothing added to the defend list here. InitializeEntity builds the lists and
 * children, PostInitialize writes the room, camera, timer and reward values, and
 * AddToManagersBottomUp registers each child and attaches it to the room at its current offset.
 * Activity, Destroy and ConvertToManuallyUpdated then fan out over the Waves, ScoreLevels,
 * ObjectToDestroyList and ObjectToDefendList collections. The content manager name is stored on
 * BaseRoomWaves, so it is shared with Jungle_D_2, which writes the same property.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Entities;
using IxnoVik.Entities.WaveManagement;
using FlatRedBall.Graphics;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage2Screen
{
    public class Jungle_A_3 : BaseRoomWaves, IDestroyable
    {
        // This is made static so that static lazy-loaded content can access it.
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

        // Static fields are static so that static lazy loaded content can access them.
        private static object mLockObject = new object();

        /// <summary>
        /// Set once UnloadStaticContent has been registered with a content manager, so later loads
        /// do not add the same unload callback again; UnloadStaticContent clears it.
        /// </summary>
        private static bool mHasRegisteredUnload = false;

        /// <summary>
        /// Dictates whether the static content has been loaded for this type.
        /// </summary>
        private static bool IsStaticContentLoaded = false;
        /// <summary>
        /// Reward tiers added to ScoreLevels in order Level1 to Level5; their ScoreValue and
        /// MoneyReward are written in PostInitialize and again in AddToManagersBottomUp.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// The two pointers this room adds to ObjectToDestroyList.
        /// </summary>
        private DestructibleObjectPointer Generator1;
        private DestructibleObjectPointer Generator2;

        #region Initialize

        /// <summary>
        /// Same as the two-argument constructor with addToManagers set to true.
        /// </summary>
        public Jungle_A_3(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        
        public Jungle_A_3(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        
        /// <summary>
        /// Every child is created with addToManagers false, so none registers itself; they reach
        /// the managers only through AddToManagersBottomUp. The lists and children must exist
        /// before base.InitializeEntity runs, because the overrides in this class dereference
        /// Level1 to Level5 and both generators.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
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
            Generator1 = new DestructibleObjectPointer(ContentManagerName, false);
            Generator1.Name = "Generator1";
            Generator2 = new DestructibleObjectPointer(ContentManagerName, false);
            Generator2.Name = "Generator2";
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            
            // Activity, Destroy and ConvertToManuallyUpdated walk these lists rather than the
            // fields, so a child left out of a list gets none of those calls.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            ObjectToDestroyList.Add(Generator1);
            ObjectToDestroyList.Add(Generator2);
            
            base.InitializeEntity(addToManagers);
        }

        #endregion

        /// <summary>
        /// The layer is stored before base.AddToManagers runs, and CustomInitialize is called only
        /// after the base has finished.
        /// </summary>
        public override void AddToManagers (Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();
            
            // Walks backwards so that a child removing itself from ScoreLevels during Activity
            // does not shift items not yet visited. The i < Count check covers the removal of more
            // than one item: with five levels, if index 4 removes two, Count drops to 3 and index
            // 3 is skipped instead of throwing.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < ScoreLevels.Count)
                {
                    // Activity may destroy the instance, so this has to be done before that
                    ScoreLevels[i].Activity();
                }
            }
            // Same reverse walk over the destroy targets; Generator2, at index 1, is visited
            // before Generator1.
            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    // Activity may destroy the instance, so this has to be done before that
                    ObjectToDestroyList[i].Activity();
                }
            }
            // Nothing in this class adds to ObjectToDefendList, so this loop runs only for items
            // placed there elsewhere.
            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    // Activity may destroy the instance, so this has to be done before that
                    ObjectToDefendList[i].Activity();
                }
            }

            // Runs after every child in the three lists has had its Activity call for this frame.
            CustomActivity();
            
        }
        
        /// <summary>
        /// base.Destroy runs before any child is torn down. Each list is then walked from the end,
        /// so a child whose Destroy takes it out of the list leaves the lower indices still valid.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            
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
            
            // Runs last, after every child list has been destroyed.
            CustomDestroy();
        }

        /// <summary>
        /// Values are written after base.PostInitialize, so they replace anything it set. Score
        /// thresholds rise from Level1 to Level5 (0, 5500, 7000, 8500, 10000) while money rewards
        /// fall (50, 20, 15, 10, 5).
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();

            RoomName = "Jungle_A_3";
            BackgroundName = "Jungle_Large";
            CameraMinimumX = -15f;
            CameraMinimumY = -30f;
            CameraMaximumX = 15f;
            CameraMaximumY = -15f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 145f;
            UnlockedItem = "";
            HasLight = false;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 5500;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 7000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 8500;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 10000;
        }

        /// <summary>
        /// Each child is attached with changeRelative true, which keeps its absolute position by
        /// deriving the relative offset from the parent. The parent's position and rotation are
        /// zeroed first, so that offset equals the child's own coordinates. They are then restored
        /// so the children move with the parent. Example: a child at X 3, with the parent really at
        /// X 10, gets relative X 3 and ends up at world X 13.
        /// </summary>
        public override void AddToManagersBottomUp (Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            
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
            
            // Reward and score values are set again right after registration and repeat
            // PostInitialize's numbers, so a change in one place has to be made in the other as
            // well.
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;

                // Only an unattached child is attached, so a child already parented elsewhere
                // keeps that parent.
                if (Level1.Parent == null)
                {
                    Level1.AttachTo(this, true);
                }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 5500;

                if (Level2.Parent == null)
                {
                    Level2.AttachTo(this, true);
                }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 7000;

                if (Level3.Parent == null)
                {
                    Level3.AttachTo(this, true);
                }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 8500;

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

            // Restoring the parent's transform after all attachments places the children at their
            // offsets from the room's real position and rotation.
            X = oldX;
            Y = oldY;
            Z = oldZ;
            
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }
        
        
        /// <summary>
        /// ForceUpdateDependenciesDeep brings this entity and its attached children to their
        /// current positions before SpriteManager stops updating them automatically, so they stay
        /// where they now appear. Each child list is then converted in turn.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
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
        /// Stores the name on every call, but does the rest only on the first call after startup or
        /// after an unload. The unload hook is registered at most once, and never on the global
        /// content manager. When the named manager unloads, UnloadStaticContent clears both flags
        /// so the next call runs in full again.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                	if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                	{
                		// The key string names this type's unload callback within that content
                		// manager.
                		FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Jungle_A_3StaticUnload", UnloadStaticContent);
                		mHasRegisteredUnload = true;
                	}
                }
                CustomLoadStaticContent(contentManagerName);

            }
        }
        
        /// <summary>
        /// Called by the content manager when it unloads; resetting both flags lets the next
        /// LoadStaticContent register and load again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        /// <summary>
        /// The switch has no cases, so every name returns null.
        /// </summary>
        private object GetMember (string memberName)
        {
            
            switch(memberName)
            {
            }
            return null;
        }
        
        /// <summary>
        /// Called once, at the end of AddToManagers.
        /// </summary>
        private void CustomInitialize ()
        {
        }

        private void CustomActivity ()
        {

        }

        private void CustomDestroy ()
        {

        }

        /// <summary>
        /// Called only from the first-load branch of LoadStaticContent.
        /// </summary>
        private static void CustomLoadStaticContent (string contentManagerName)
        {
        }
    }
}
