/*
 * Sets up another room's waves as a BaseRoomWaves entity. It creates five score levels and one
 * destructible-object pointer that must be defended, then runs them through the same lifecycle as
 * its sibling rooms. InitializeEntity builds the children and lists, and AddToManagersBottomUp
 * gives them a layer and a parent. Activity, ConvertToManuallyUpdated and Destroy loop over every
 * list. Room settings and level values are written in PostInitialize, and the level values are
 * written again when the children are added to managers.
 */
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage2Screen
{
    /// <summary>
    /// Here ObjectToDestroyList and Waves stay empty and the single pointer goes into
    /// ObjectToDefendList.
    /// </summary>
    public class Jungle_D_3 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        // This is made static so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Forwards to the static on BaseRoomWaves, so this room shares one content manager
            // name with every other room class that goes through it.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }
        /// <summary>
        /// Levels are created without managers and only get a layer in AddToManagersBottomUp.
        /// </summary>
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;
        /// <summary>
        /// The only entry in ObjectToDefendList; apart from its name, this class gives it only a
        /// layer and a parent.
        /// </summary>
        DestructibleObjectPointer Fred;

        /// <summary>
        /// Shortcut that always adds the entity to the managers.
        /// </summary>
        public Jungle_D_3(string contentManagerName) : 
            this(contentManagerName, true)
        {

        }

        /// <summary>
        /// Once the base constructor returns, the shared static name takes this argument.
        /// </summary>
        public Jungle_D_3(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
            
        }
        
        /// <summary>
        /// Every child and list is built before the base initializer runs last, so it finds the
        /// lists already filled.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            // Fresh empty lists on each call; nothing here adds to Waves.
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
            // Created and left empty in this room; the loops over it in Activity and Destroy do
            // nothing.
            mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            // Fred is created after both pointer lists exist, and is then added to the defend list
            // rather than the destroy list.
            Fred = new DestructibleObjectPointer(ContentManagerName, false);
            Fred.Name = "Fred";

            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level1);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level2);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level3);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level4);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level5);
            ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList).Add(Fred);
            
            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers (layerToAddTo);
            CustomInitialize();
        }
        public override void Activity ()
        {
            base.Activity();
            
            // Updates from the end, and the check below skips indices removed by an earlier call
            // in the same loop. For example, if Count is 5 and the item at index 4 removes two
            // items, index 3 is skipped and indices 2 down to 0 still run.
            for (int i = ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Count - 1; i > -1; i--)
            {
                if (i < ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Count)
                {
                    // When looping through backwards there's no
                    // problem with utilizing this entity because
                    // it's already been updated.  No entity called
                    // during this entity's update has been updated
                    // yet, so we're fine.
                    ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels)[i].Activity();
                }
            }
            // Finds nothing to update, because this room puts no pointers in ObjectToDestroyList.
            for (int i = ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList).Count - 1; i > -1; i--)
            {
                if (i < ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList).Count)
                {
                    // When looping through backwards there's no
                    // problem with utilizing this entity because
                    // it's already been updated.  No entity called
                    // during this entity's update has been updated
                    // yet, so we're fine.
                    ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList)[i].Activity();
                }
            }
            // Updates Fred, the only entry, with the same backward, bounds-checked walk.
            for (int i = ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList).Count - 1; i > -1; i--)
            {
                if (i < ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList).Count)
                {
                    // When looping through backwards there's no
                    // problem with utilizing this entity because
                    // it's already been updated.  No entity called
                    // during this entity's update has been updated
                    // yet, so we're fine.
                    ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList)[i].Activity();
                }
            }
            
            CustomActivity();
        }
    
        public override void Destroy ()
        {
            // The base goes first; each list is then destroyed from its end, so a child that
            // removes itself does not shift the entries still waiting.
            base.Destroy();
            for (int i = ((FlatRedBall.Math.AttachableList<Wave>)Waves).Count - 1; i > -1; i--)
            {
                ((FlatRedBall.Math.AttachableList<Wave>)Waves)[i].Destroy();
            }

            for (int i = ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Count - 1; i > -1; i--)
            {
                ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels)[i].Destroy();
            }
            for (int i = ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList).Count - 1; i > -1; i--)
            {
                ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList)[i].Destroy();
            }
            for (int i = ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList).Count - 1; i > -1; i--)
            {
                ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList)[i].Destroy();
            }
            
            CustomDestroy();
        }
        /// <summary>
        /// The level values set here are written again in AddToManagersBottomUp, so both places
        /// must change together.
        /// </summary>
        public override void PostInitialize ()
        {
            base.PostInitialize();
            RoomName = "Jungle_D_3";
            BackgroundName = "Jungle_Large2";
            // The camera bounds span 30 units in X (-15 to 15) and 20 units in Y (-30 to -10).
            CameraMinimumX = -15F;
            CameraMinimumY = -30F;
            CameraMaximumX = 15F;
            CameraMaximumY = -10F;
            TimeBeforeExitAvailable = 160F;
            CountDown = 0F;
            // Names the unlocked item as a plain string.
            UnlockedItem = "Supply_Repair_Kit";
            HasLight = false;
            // MoneyReward falls from 50 to 5 across the levels, while ScoreValue rises from 0 to
            // 8500.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 3000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 5000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 7000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 8500;
        }
        /// <summary>
        /// Puts the room at the origin with no rotation while it attaches the children. Because
        /// AttachTo with true keeps world positions, each child's offset from the room equals its
        /// coordinates at that moment. The room's own transform is put back afterwards.
        /// </summary>
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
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
            
            
            // Rewrites money and score right after the level joins the layer, so they match
            // PostInitialize again.
            Level1.AddToManagers(layerToAddTo);
            // refresh the variables that the designer may have overwritten
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // Only a child with no parent is attached to the room; one that already has a parent
            // stays with it.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            // refresh the variables that the designer may have overwritten
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 3000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            // refresh the variables that the designer may have overwritten
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 5000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            // refresh the variables that the designer may have overwritten
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 7000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            // refresh the variables that the designer may have overwritten
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 8500;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            // Fred gets the layer and the attachment but no value refresh.
            Fred.AddToManagers(layerToAddTo);
            if (Fred.Parent == null)
            {
                Fred.AttachTo(this, true);
            }
            
            // Restoring the saved transform carries the attached children along at their offsets.
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }
        /// <summary>
        /// Absolute positions are brought up to date before the SpriteManager stops updating this
        /// object, and then each child list is converted in forward order.
        /// </summary>
        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            
            for (int i = 0; i < ((FlatRedBall.Math.AttachableList<Wave>)Waves).Count; i++)
            {
                ((FlatRedBall.Math.AttachableList<Wave>)Waves)[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Count; i++)
            {
                ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels)[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList).Count; i++)
            {
                ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList)[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList).Count; i++)
            {
                ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList)[i].ConvertToManuallyUpdated();
            }
        }
        /// <summary>
        /// The shared name is updated on every call; registration and the custom load happen only
        /// while the loaded flag is clear.
        /// </summary>
        public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // This test and the assignment below happen outside the lock, which covers only the
            // registration.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no callback; any other manager gets one,
                    // which stays registered until UnloadStaticContent resets the flag.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        // This key is unique to this room class, so the callback does not clash
                        // with other rooms' registrations.
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Jungle_D_3StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent (contentManagerName);
            }
        }
        /// <summary>
        /// Resetting both flags makes the next LoadStaticContent register a callback again and
        /// rerun the custom load.
        /// </summary>
        public static void UnloadStaticContent ()
        {
            IsStaticContentLoaded = false;

            mHasRegisteredUnload = false;
        }
        /// <summary>
        /// With no cases, every name returns null.
        /// </summary>
        object GetMember (string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        /// <summary>
        /// Hook called at the end of AddToManagers, once the base call has returned.
        /// </summary>
        private void CustomInitialize()
        {
        }
        /// <summary>
        /// Hook called last in Activity, after all three child lists have been updated.
        /// </summary>
        private void CustomActivity()
        {
        }
        /// <summary>
        /// Hook called last in Destroy, after every child list has been destroyed.
        /// </summary>
        private void CustomDestroy()
        {
        }
        /// <summary>
        /// Runs only when LoadStaticContent finds the loaded flag clear.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        /// <summary>
        /// Guards only the unload registration in LoadStaticContent.
        /// </summary>
        static object mLockObject = new object();
        /// <summary>
        /// Set once a callback is registered with a content manager other than the global one.
        /// </summary>
        static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Shared by all instances; set on the first load and cleared only by UnloadStaticContent.
        /// </summary>
        static bool IsStaticContentLoaded = false;
    }
}
