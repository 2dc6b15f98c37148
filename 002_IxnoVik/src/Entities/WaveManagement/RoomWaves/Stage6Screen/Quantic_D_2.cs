/*
 * Configures one room: five score tiers, one object to defend named Fred, and room values such as
 * the background, camera limits and exit timer, on top of the BaseRoomWaves lifecycle.
 * InitializeEntity builds the children unregistered and puts them in the shared lists.
 * PostInitialize sets the room values. AddToManagersBottomUp registers every child and attaches it
 * to the room. Activity, Destroy and ConvertToManuallyUpdated reach the children through those
 * lists. Static loading is tracked by class-wide flags that the content manager's unload callback
 * resets.
 */
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
    using FlatRedBall;
    using FlatRedBall.Graphics;
    using System;

    public class Quantic_D_2 : BaseRoomWaves, IDestroyable
    {
        /// <summary>
        /// Direct handles to the five tiers, used to set their values; the list loops reach the
        /// same objects through ScoreLevels.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        /// <summary>
        /// The only defended object; it is reached per frame, on destroy and on conversion through
        /// ObjectToDefendList rather than through this field.
        /// </summary>
        private DestructibleObjectPointer Fred;
        /// <summary>
        /// Static state shared by all instances of this room class.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Empty hooks run at the end of AddToManagers, Activity, Destroy and LoadStaticContent.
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
        /// Passes straight through to the static name on BaseRoomWaves, so writes here are visible
        /// through that base property too.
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

        public Quantic_D_2(string contentManagerName) : this(contentManagerName, true)
        {
        }
        
        public Quantic_D_2(string contentManagerName, bool addToManagers) : base(contentManagerName, addToManagers)
        {
            // Set after the base constructor returns, leaving the shared name equal to the
            // argument.
            ContentManagerName = contentManagerName;
        }
        
        protected override void InitializeEntity(bool addToManagers)
        {
            // Static loading comes first; while the loaded flag is set, later calls only update
            // the name.
            LoadStaticContent(ContentManagerName);
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Children are created with addToManagers false; they are registered on a layer only
            // in AddToManagersBottomUp.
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
            // The destroy list stays empty here; Fred is the only entry in the defend list.
            mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            // Fred is built unregistered like the tiers and is attached after them.
            this.Fred = new DestructibleObjectPointer(ContentManagerName, false);
            this.Fred.Name = "Fred";
            // List membership drives the loops below: tiers at indexes 0 to 4, Fred at index 0 of
            // the defend list.
            ScoreLevels.Add(this.Level1);
            ScoreLevels.Add(this.Level2);
            ScoreLevels.Add(this.Level3);
            ScoreLevels.Add(this.Level4);
            ScoreLevels.Add(this.Level5);
            ObjectToDefendList.Add(this.Fred);
            // Base initialization runs only after all children and lists exist.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // The layer is recorded, then the base registers, then CustomInitialize runs.
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            this.CustomInitialize();
        }
        
        public override void Activity()
        {
            base.Activity();
            // Each list is walked in reverse with a bounds check, so items removed during an
            // Activity call are skipped safely. Example: if the tier at index 4 removes itself and
            // one other, Count drops to 3, so i=3 is skipped and i=2 still runs. The defend loop
            // runs once, for Fred.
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
            // Base teardown first, then each list from the back, so self-removal does not shift
            // items not yet visited.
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
            // Room values are written after base post-initialization and replace whatever the base
            // assigned.
            base.PostInitialize();
            this.RoomName = "Quantic_D_2";
            this.BackgroundName = "Quantic_Hexa";
            // Camera limits: X from -18 to 18 (36 wide), Y from -42 to -8 (34 tall).
            this.CameraMinimumX = -18f;
            this.CameraMinimumY = -42f;
            this.CameraMaximumX = 18f;
            this.CameraMaximumY = -8f;
            this.TimeBeforeExitAvailable = 190f;
            this.CountDown = 0f;
            this.UnlockedItem = "";
            this.HasLight = false;
            // Thresholds rise as money falls: 0/50, 15000/20, 22000/15, 30000/10, 35000/5.
            // AddToManagersBottomUp repeats these pairs, so the two places must stay in step.
            this.Level1.MoneyReward = 50;
            this.Level1.ScoreValue = 0;
            this.Level2.MoneyReward = 20;
            this.Level2.ScoreValue = 15000;
            this.Level3.MoneyReward = 15;
            this.Level3.ScoreValue = 22000;
            this.Level4.MoneyReward = 10;
            this.Level4.ScoreValue = 30000;
            this.Level5.MoneyReward = 5;
            this.Level5.ScoreValue = 35000;
        }
        
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The parent transform is saved and zeroed so AttachTo with true measures each child's
            // offset from an unrotated parent at the origin. A child at Y -10 keeps relative Y -10
            // whatever the room's Y is. The transform is restored after all children are attached.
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
            // A child that already has a parent keeps it; only unparented children are attached to
            // this room.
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
            this.Level4.ScoreValue = 30000;
            if ((Level4.Parent == null))
            {
                this.Level4.AttachTo(this, true);
            }
            this.Level5.AddToManagers(layerToAddTo);
            this.Level5.MoneyReward = 5;
            this.Level5.ScoreValue = 35000;
            if ((Level5.Parent == null))
            {
                this.Level5.AttachTo(this, true);
            }
            // Fred is registered and attached last, after all five tiers.
            this.Fred.AddToManagers(layerToAddTo);
            if ((Fred.Parent == null))
            {
                this.Fred.AttachTo(this, true);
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
            // Absolute positions are forced current before the room leaves automatic updates, so
            // the frozen transforms are up to date.
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            // Every child list is converted in turn, so Fred and the tiers stop updating along
            // with the room.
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
            // Updated on every call, whether or not content is already loaded.
            ContentManagerName = contentManagerName;
            if ((IsStaticContentLoaded == false))
            {
                // Raising the flag first makes any later call skip this block until it is cleared.
                IsStaticContentLoaded = true;
                bool registerUnload = false;
                lock (mLockObject)
                {
                    // Under the lock, the unload callback is registered at most once per load
                    // cycle and skipped for the global content manager, whose content leaves the
                    // flags set.
                    if (((mHasRegisteredUnload == false) 
                                && (ContentManagerName != FlatRedBallServices.GlobalContentManager)))
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_D_2StaticUnload", UnloadStaticContent);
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
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_D_2StaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        
        /// <summary>
        /// The unload callback: resetting both flags lets the next load run again and register the
        /// callback again.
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
