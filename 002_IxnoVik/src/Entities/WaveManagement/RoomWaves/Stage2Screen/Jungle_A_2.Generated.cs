/*
 * Sets up one room's waves as a BaseRoomWaves entity. It builds five score levels and three
 * destructible-object pointers, holds them in lists owned by the base class, and passes each
 * engine lifecycle call on to them. InitializeEntity creates the children and fills the lists.
 * AddToManagersBottomUp puts them on a layer and attaches them to the room, Activity updates them
 * every frame, and ConvertToManuallyUpdated and Destroy loop over every list. PostInitialize and
 * AddToManagersBottomUp write the same level rewards and thresholds, and the content manager name
 * and load flags are static.
 */
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage2Screen
{
    /// <summary>
    /// In this room the three generator pointers go into ObjectToDestroyList, while
    /// ObjectToDefendList and Waves are created and left empty.
    /// </summary>
    public class Jungle_A_2 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// Each score level is created with addToManagers false and only gets a layer in
        /// AddToManagersBottomUp.
        /// </summary>
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;
        /// <summary>
        /// Pointers added to ObjectToDestroyList in InitializeEntity; apart from a name, a layer
        /// and a parent, this class gives them no settings.
        /// </summary>
        DestructibleObjectPointer Generator_G;
        DestructibleObjectPointer Generator_D;
        DestructibleObjectPointer Generator_H;
        /// <summary>
        /// Hook called at the end of AddToManagers, after base.AddToManagers has returned.
        /// </summary>
        private void CustomInitialize()
        {
        }
        /// <summary>
        /// Hook called last in Activity, after every child list has been updated for this frame.
        /// </summary>
        private void CustomActivity()
        {
        }
        /// <summary>
        /// Hook called last in Destroy, after the base and all child lists have been destroyed.
        /// </summary>
        private void CustomDestroy()
        {
        }
        /// <summary>
        /// Called from LoadStaticContent only while the loaded flag is clear, so once per load and
        /// unload cycle.
        /// </summary>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        // This is made static so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Reads and writes the static on BaseRoomWaves, so every room class that goes through
            // it shares one value and the last one set wins.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }

        /// <summary>
        /// Shortcut that always asks for the entity to be added to the managers.
        /// </summary>
        public Jungle_A_2(string contentManagerName) : 
            this(contentManagerName, true)
        {

        }

        /// <summary>
        /// After the base constructor returns, the shared static name is set to this argument.
        /// </summary>
        public Jungle_A_2(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
            
        }
        
        /// <summary>
        /// Creates every child and list first and calls the base initializer last, so the lists are
        /// already filled when it runs.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            // Each call replaces both lists with new empty ones; nothing in this class adds to
            // Waves.
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();


            // Levels are added to ScoreLevels below in the order 1 to 5, so Level1 sits at index 0
            // and Level5 at index 4.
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
            // Generators are added in G, D, H order, which gives them indices 0, 1 and 2 in
            // ObjectToDestroyList.
            mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            Generator_G = new DestructibleObjectPointer(ContentManagerName, false);
            Generator_G.Name = "Generator_G";
            Generator_D = new DestructibleObjectPointer(ContentManagerName, false);
            Generator_D.Name = "Generator_D";
            Generator_H = new DestructibleObjectPointer(ContentManagerName, false);
            Generator_H.Name = "Generator_H";
            // Created but never filled in this room; Activity, Destroy and
            // ConvertToManuallyUpdated still loop over it and find nothing.
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();

            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level1);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level2);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level3);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level4);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level5);
            ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList).Add(Generator_G);
            ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList).Add(Generator_D);
            ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList).Add(Generator_H);
            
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
            
            // Walks from the last index down, and the check on the next line skips any index that
            // an earlier Activity call in this loop has removed. Example: with Count 5, if the
            // item at index 4 removes two items, Count drops to 3, index 3 is skipped, and 2, 1
            // and 0 are still updated.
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
            // The same backward, bounds-checked update, here for the three generator pointers.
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
            // Runs zero times in this room because ObjectToDefendList stays empty.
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
            // The base is destroyed first, then each list from its end, so if a child's Destroy
            // removes it from its list, the indices still to visit do not shift.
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
        /// Room-wide settings plus each level's money and score; AddToManagersBottomUp writes the
        /// same level values again, so a change must be made in both places.
        /// </summary>
        public override void PostInitialize ()
        {
            base.PostInitialize();
            RoomName = "Jungle_A_2";
            BackgroundName = "Jungle_Corners";
            // The camera bounds span 26 units in X (-13 to 13) and 20 units in Y (-32 to -12).
            CameraMinimumX = -13F;
            CameraMinimumY = -32F;
            CameraMaximumX = 13F;
            CameraMaximumY = -12F;
            // This exit time of 190 is 10 below the CountDown of 200.
            TimeBeforeExitAvailable = 190F;
            CountDown = 200F;
            UnlockedItem = "";
            HasLight = false;
            // ScoreValue rises from 0 at Level1 to 6500 at Level5, while MoneyReward falls from 50
            // to 5.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 3000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 4000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 5000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 6500;
        }
        /// <summary>
        /// Moves the room to the origin with no rotation while children are attached. AttachTo with
        /// true keeps each child's world position, so its offset from the room becomes its current
        /// coordinates unchanged. The saved transform is then restored.
        /// </summary>
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // All six values are saved before zeroing and put back after the last child is
            // attached.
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
            
            
            // Each level is added to the layer and then given the same money and score as in
            // PostInitialize, overwriting anything set on it in between.
            Level1.AddToManagers(layerToAddTo);
            // refresh the variables that the designer may have overwritten
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // A child that already has a parent is left attached where it is.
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
            Level3.ScoreValue = 4000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            // refresh the variables that the designer may have overwritten
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 5000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            // refresh the variables that the designer may have overwritten
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 6500;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            // Generators get no value refresh, only the layer and the attachment.
            Generator_G.AddToManagers(layerToAddTo);
            if (Generator_G.Parent == null)
            {
                Generator_G.AttachTo(this, true);
            }
            Generator_D.AddToManagers(layerToAddTo);
            if (Generator_D.Parent == null)
            {
                Generator_D.AttachTo(this, true);
            }
            Generator_H.AddToManagers(layerToAddTo);
            if (Generator_H.Parent == null)
            {
                Generator_H.AttachTo(this, true);
            }
            
            // The room returns to its saved place; children attached above keep their offsets and
            // follow it.
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }
        /// <summary>
        /// Forces dependencies up to date so absolute positions are current before the
        /// SpriteManager stops updating this object, then converts each child list in forward
        /// order.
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
        /// Sets the shared name on every call, but registers the unload callback and runs the
        /// custom load only while the loaded flag is clear.
        /// </summary>
        public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The flag is tested and set outside the lock; the lock only guards the registration
            // of the unload callback.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is registered with the global content manager; with any other
                    // manager it is registered once, until UnloadStaticContent clears the flag.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        // The key string is unique to this room class, so its callback is kept
                        // apart from other rooms' callbacks.
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Jungle_A_2StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent (contentManagerName);
            }
        }
        /// <summary>
        /// Runs when the content manager unloads; clearing both flags lets the next
        /// LoadStaticContent register again and rerun the custom load.
        /// </summary>
        public static void UnloadStaticContent ()
        {
            IsStaticContentLoaded = false;

            mHasRegisteredUnload = false;
        }
        /// <summary>
        /// No cases exist, so every name returns null.
        /// </summary>
        object GetMember (string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        /// <summary>
        /// Lock taken only around the unload registration in LoadStaticContent.
        /// </summary>
        static object mLockObject = new object();
        /// <summary>
        /// True once an unload callback is registered with a content manager other than the global
        /// one.
        /// </summary>
        static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Shared by all instances; set on the first load and cleared only by UnloadStaticContent.
        /// </summary>
        static bool IsStaticContentLoaded = false;
    }
}
