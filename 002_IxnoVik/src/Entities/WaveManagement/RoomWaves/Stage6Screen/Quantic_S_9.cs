namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
    using System;
    using Microsoft.Xna.Framework;
    using FlatRedBall;
    using FlatRedBall.Input;
    using FlatRedBall.Instructions;
    using Microsoft.Xna.Framework.Graphics;
    using Color = Microsoft.Xna.Framework.Color;
    using FlatRedBall.Graphics;
    using FlatRedBall.Math.Geometry;
    using FlatRedBall.Math.Splines;
    using FlatRedBall.Math;
    using IxnoVik.Entities;


    /// <summary>
    /// Defines the Quantic_S_9 room: its camera bounds, timing and five score tiers; it adds
    /// nothing to ObjectToDefendList.
    /// </summary>
    public class Quantic_S_9 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// Empty hook that AddToManagers calls after base.AddToManagers returns.
        /// </summary>
        private void CustomInitialize()
        {
        }
        /// <summary>
        /// Empty hook run at the end of Activity, after all three child lists are updated.
        /// </summary>
        private void CustomActivity()
        {
        }
        /// <summary>
        /// Empty hook run at the end of Destroy, after all four child lists are destroyed.
        /// </summary>
        private void CustomDestroy()
        {
        }
        /// <summary>
        /// Empty hook that LoadStaticContent runs only while IsStaticContentLoaded is false.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        /// <summary>
        /// Five score tiers created in InitializeEntity and added to ScoreLevels in order, Level1
        /// at index 0 through Level5 at index 4.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// Static state shared by all instances of this class: the lock guards the unload
        /// registration, and the flags keep the load work to once per content-manager lifetime.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        /// <summary>
        /// The name of the content manager to use.  This is the value given
        /// to ContentManagerName.  The variable name ContentManagerName is
        /// used by other generated code and inherited code, that's why we must
        /// reassign the value.
        /// </summary>
        public static new string ContentManagerName
        {
            // Forwards to the static on BaseRoomWaves, so this room and every other room type
            // share one value.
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
        public Quantic_S_9(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }
        public Quantic_S_9(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            // Runs after the base constructor and stores the name into the shared static again.
            ContentManagerName = contentManagerName;
        }
        /// <summary>
        /// Lists and tiers must exist before base.InitializeEntity runs. The tiers are built with
        /// addToManagers false and are only registered in AddToManagersBottomUp.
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
            // This list is created but nothing is added to it here, so the defend loops in
            // Activity, Destroy and ConvertToManuallyUpdated do no work unless other code adds
            // entries.
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // Stores the layer first, so it is already set during base.AddToManagers.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        public override void Activity()
        {
            base.Activity();
            // The reverse walk keeps unvisited items at their indices if an item removes itself
            // during its Activity.
            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < ScoreLevels.Count)
                {
                    // Activity calls may destroy the item, so
                    // make sure it exists before calling Activity
                    ScoreLevels[i].Activity();
                }
            }
            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    // Activity calls may destroy the item, so
                    // make sure it exists before calling Activity
                    ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    // Activity calls may destroy the item, so
                    // make sure it exists before calling Activity
                    ObjectToDefendList[i].Activity();
                }
            }
            CustomActivity();
        }
        public override void Destroy()
        {
            // The base class goes first. Each list is then destroyed from the end backward, so
            // removal by Destroy leaves lower indices unchanged.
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
            this.RoomName = "Quantic_S_9";
            this.BackgroundName = "Quantic_Cross";
            // The camera bounds span 24 units in X (-12 to 12) and 32 in Y (-40 to -8).
            this.CameraMinimumX = -12F;
            this.CameraMinimumY = -40F;
            this.CameraMaximumX = 12F;
            this.CameraMaximumY = -8F;
            this.TimeBeforeExitAvailable = 190F;
            this.CountDown = 0F;
            this.UnlockedItem = "";
            this.HasLight = false;
            // MoneyReward drops from 50 to 5 as ScoreValue climbs from 0 to 32000.
            // AddToManagersBottomUp repeats these pairs, so the two copies must be kept equal.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 15000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 22000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 28000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 32000;
        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The room's transform is saved and zeroed, so each tier attaches to a room at the
            // origin with no rotation. The saved values are restored at the end.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // A tier that already has a parent is left attached where it is.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 15000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 22000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 28000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 32000;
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
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are brought up to date before the sprite manager takes over manual
            // updating of this object.
            this.ForceUpdateDependenciesDeep();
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
        public static new void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Only the first call does the work; later calls just overwrite the shared content
            // manager name.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload callback is registered once, and never with the global content
                    // manager. Its key is unique to this class.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_S_9StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static new void UnloadStaticContent()
        {
            // Called when the content manager unloads. Resetting both flags makes the next
            // LoadStaticContent run its body and register again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
    }
}
