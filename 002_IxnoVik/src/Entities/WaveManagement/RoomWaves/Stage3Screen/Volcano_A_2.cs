/*
 * Sets up a room's waves with five ScoreLevel children and two DestructibleObjectPointer children
 * in ObjectToDestroyList, run through BaseRoomWaves. InitializeEntity loads static content, builds
 * the children and fills the lists. PostInitialize sets room name, background, camera bounds,
 * timers and level rewards. AddToManagersBottomUp adds every child to the managers and attaches it
 * to this entity. Activity and Destroy walk the child lists from the end, and static flags with an
 * unload callback control whether static loading runs again.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

using FlatRedBall.Graphics;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
    public class Volcano_A_2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        #region Fields

        /// <summary>
        /// The levels are filled into ScoreLevels in order Level1 to Level5. Their values are set
        /// in PostInitialize and again in AddToManagersBottomUp.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

        /// <summary>
        /// Generator1 and Generator2 are the only entries InitializeEntity puts in
        /// ObjectToDestroyList. Unlike the levels, this class gives them no values of their own.
        /// </summary>
        private DestructibleObjectPointer Generator1;
        private DestructibleObjectPointer Generator2;
        #endregion

        #region Helper Methods

        void CustomInitialize()
        {       
            

        }

        /// <summary>
        /// Runs each frame after all three child lists have had their Activity calls.
        /// </summary>
        void CustomActivity()
        {


        }

	    void CustomDestroy()
        {


        }

        static void CustomLoadStaticContent(string contentManagerName)
        {


        }

        #endregion

        /// <summary>
        /// Forwards to BaseRoomWaves.ContentManagerName, one static slot shared with the base class
        /// and Jungle_S_1. A set here changes the value for them as well.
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

        public Volcano_A_2(string contentManagerName) : 
            this(contentManagerName, true)
        {

        }

        /// <summary>
        /// Calls the base constructor with both arguments, then writes the name into the shared
        /// static.
        /// </summary>
        public Volcano_A_2(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Loading comes first, and it only does work while the loaded flag is clear.
            LoadStaticContent(ContentManagerName);

            // Every list exists before the Add calls below use it.
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Children are built with addToManagers false. AddToManagersBottomUp adds them on the
            // given layer later.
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
            // Generators are created between the two object lists but are added only to
            // ObjectToDestroyList, at indexes 0 and 1.
            Generator1 = new DestructibleObjectPointer(ContentManagerName, false);
            Generator1.Name = "Generator1";
            Generator2 = new DestructibleObjectPointer(ContentManagerName, false);
            Generator2.Name = "Generator2";
            // InitializeEntity adds nothing to this list.
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();


            // Add order fixes indexes, so the backward loops reach Generator2 before Generator1,
            // and Level5 before Level1.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            ObjectToDestroyList.Add(Generator1);
            ObjectToDestroyList.Add(Generator2);

            // Called last so the base runs with every child and list already set.
            base.InitializeEntity(addToManagers);
            
        }
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // Keeps the layer before base.AddToManagers runs. CustomInitialize comes after the
            // base call.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
			CustomInitialize();

        }


        public override void Activity()
        {
            // This base statement MUST be called
            base.Activity();

            
            // Walks from the end, and the i < Count check skips any index that an earlier Activity
            // call left out of range by removing items.
            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < ScoreLevels.Count)
                {
                    ScoreLevels[i].Activity();
                }
            }


            // Each generator gets its Activity call here, Generator2 first.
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
            // Base first, then each list from its end, then CustomDestroy. Unlike Activity, these
            // loops do not recheck Count.
            base.Destroy();
            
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
            
            // Room settings. CountDown is 150 here. The level pairs below must match the ones in
            // AddToManagersBottomUp: ScoreValue goes 0, 2000, 3000, 4000, 6000 from Level1 to
            // Level5, and MoneyReward goes 50, 20, 15, 10, 5.
            RoomName = "Volcano_A_2";
            BackgroundName = "Volcano_Square_Rail";
            CameraMinimumX = -15f;
            CameraMinimumY = -45f;
            CameraMaximumX = 15f;
            CameraMaximumY = -5f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 150f;
            UnlockedItem = "";
            HasLight = false;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 2000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 3000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 4000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 6000;
        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Saves and zeroes position and rotation so AttachTo with true takes each child's
            // current values as its relative offset against an unrotated parent at the origin. The
            // originals are restored at the end.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            X = 0f;
            Y = 0f;
            Z = 0f;
            RotationX = 0f;
            RotationY = 0f;
            RotationZ = 0f;
            this.Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // Only a level with no parent is attached here.
            if (this.Level1.Parent == null)
            {
                this.Level1.AttachTo(this, true);
            }
            this.Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 2000;
            if (this.Level2.Parent == null)
            {
                this.Level2.AttachTo(this, true);
            }
            this.Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 3000;
            if (this.Level3.Parent == null)
            {
                this.Level3.AttachTo(this, true);
            }
            this.Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 4000;
            if (this.Level4.Parent == null)
            {
                this.Level4.AttachTo(this, true);
            }
            this.Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 6000;
            if (this.Level5.Parent == null)
            {
                this.Level5.AttachTo(this, true);
            }
            // Generators go through the same add-then-attach step, with no reward or score values
            // set.
            this.Generator1.AddToManagers(layerToAddTo);
            if (this.Generator1.Parent == null)
            {
                this.Generator1.AttachTo(this, true);
            }
            this.Generator2.AddToManagers(layerToAddTo);
            if (this.Generator2.Parent == null)
            {
                this.Generator2.AttachTo(this, true);
            }
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }


        /// <summary>
        /// Forces dependencies current before the SpriteManager stops updating this entity, then
        /// converts the children from the first index.
        /// </summary>
        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated ();
			this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            for (int i = 0; i < this.Waves.Count; i++)
            {
                Waves[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ScoreLevels.Count; i++)
            {
                ScoreLevels[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ObjectToDestroyList.Count; i++)
            {
                ObjectToDestroyList[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ObjectToDefendList.Count; i++)
            {
                ObjectToDefendList[i].ConvertToManuallyUpdated();
            }
        }
        /// <summary>
        /// The name is stored on every call, while the rest runs only when the loaded flag is
        /// clear. A first call under a non-global manager registers the unload callback once and
        /// runs CustomLoadStaticContent.
        /// </summary>
        public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no unload callback, so the flag stays set
                    // for it.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_A_2StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// The content manager calls this on unload. Clearing both flags lets the next load
        /// register its callback and rerun CustomLoadStaticContent.
        /// </summary>
        public static void UnloadStaticContent ()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        /// <summary>
        /// With no cases in the switch, any name yields null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;
    }
}
