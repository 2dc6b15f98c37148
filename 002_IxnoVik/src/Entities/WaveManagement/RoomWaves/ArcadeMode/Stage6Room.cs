/*
 * Sets up a wave room that owns five ScoreLevel children, gives it fixed camera bounds, an exit
 * timer and score values, and passes per-frame activity, destruction and manual-update conversion
 * down to those children. InitializeEntity builds the child lists and the five levels.
 * PostInitialize fills in the room settings. AddToManagersBottomUp registers each level and
 * attaches it to this room. Static-content loading is gated by static flags that are shared by
 * every instance and are reset by an unload callback registered on the content manager.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using System.Xml.Serialization;
using FlatRedBall.Content;
using FlatRedBall.Utilities;
using IxnoVik.Entities.WaveManagement.RoomWaves;


namespace IxnoVik.Entities.WaveManagement.RoomWaves.ArcadeMode
{
	public class Stage6Room : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Reads and writes the BaseRoomWaves static, so any assignment here, in the
            // constructor or in LoadStaticContent, changes the name every room type sees.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }
        /// <summary>
        /// Direct handles used to set values; the same objects are also placed in ScoreLevels,
        /// which is what drives the list loops in Activity, Destroy and ConvertToManuallyUpdated.
        /// </summary>
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;

        private static object mLockObject = new object();
        /// <summary>
        /// Keeps UnloadStaticContent from being registered again on repeated loads; it is cleared
        /// again by UnloadStaticContent itself.
        /// </summary>
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;


        public Stage6Room(string contentManagerName) :
            this(contentManagerName, true)
        {

        }

        public Stage6Room(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }


        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            // The lists must exist before the Add calls below and before any loop reads them;
            // nothing is added to Waves or ObjectToDestroyList in this class.
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Built with addToManagers false; registration and attachment to this room happen
            // later in AddToManagersBottomUp.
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






            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);


            // Runs only after every child exists and sits in its list.
            base.InitializeEntity(addToManagers);

        }

        public override void AddToManagers (Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            // Runs only after the base registration has returned.
            CustomInitialize();
        }


        public override void Activity()
        {
            base.Activity();
            // The reverse walk with a bounds check stays valid if a child's Activity removes
            // entries. For example, with 5 levels, if index 4 removes two entries then Count
            // becomes 3, index 3 fails the check and is skipped, and the loop goes on at index 2.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < this.ScoreLevels.Count)
                {
                    // Activity may destroy this Entity, so we have to make sure the Entity is still active before continuing.
                    this.ScoreLevels[i].Activity();
                }
            }

            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDestroyList.Count)
                {
                    // Activity may destroy this Entity, so we have to make sure the Entity is still active before continuing.
                    this.ObjectToDestroyList[i].Activity();
                }
            }

            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < this.ObjectToDefendList.Count)
                {
                    // Activity may destroy this Entity, so we have to make sure the Entity is still active before continuing.
                    this.ObjectToDefendList[i].Activity();
                }
            }



            CustomActivity();
        }
        
        public override void Destroy()
        {
            // The base goes first, then each list from its last element down, so a child dropping
            // out of its list while being destroyed does not shift entries not yet visited.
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


            // Runs after all children are destroyed.
            CustomDestroy();


        }

        public override void PostInitialize () 
        {
            base.PostInitialize();
            // These are set after base.PostInitialize, so they are the values in place when this
            // method returns. The camera range spans 36 units in X (-18 to 18) and 34 in Y (-42 to
            // -8).
            this.RoomName = "Stage6Room";
            this.BackgroundName = "Stage6Room";
            this.CameraMinimumX = -18f;
            this.CameraMinimumY = -42f;
            this.CameraMaximumX = 18f;
            this.CameraMaximumY = -8f;
            this.TimeBeforeExitAvailable = 300f;
            this.CountDown = 0f;
            this.UnlockedItem = "";
            this.HasLight = false;
            // Score values rise with the level. The same numbers are assigned again in
            // AddToManagersBottomUp, so any change must be made in both places.
            Level1.ScoreValue = 6000;
            Level2.ScoreValue = 16000;
            Level3.ScoreValue = 26000;
            Level4.ScoreValue = 34000;
            Level5.ScoreValue = 40000;
        }

        public override void AddToManagersBottomUp (Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // Saving and zeroing the transform means AttachTo(this, true) measures each level
            // against a parent at the origin with no rotation, so each relative offset equals the
            // level's own position; the saved values are restored at the end.
            float oldXRotation = this.RotationX;
            float oldYRotation = this.RotationY;
            float oldZRotation = this.RotationZ;
            float oldX = this.X;
            float oldY = this.Y;
            float oldZ = this.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;

            Level1.AddToManagers(layerToAddTo);
            Level1.ScoreValue = 6000;


            // A level that already has a parent keeps it.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }


            Level2.AddToManagers(layerToAddTo);
            Level2.ScoreValue = 16000;


            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }


            Level3.AddToManagers(layerToAddTo);
            Level3.ScoreValue = 26000;


            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }


            Level4.AddToManagers(layerToAddTo);
            Level4.ScoreValue = 34000;


            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }


            Level5.AddToManagers(layerToAddTo);
            Level5.ScoreValue = 40000;


            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }


            // Once the room's transform is restored, the attached levels follow the room from the
            // offsets fixed above.
            this.X = oldX;
            this.Y = oldY;
            this.Z = oldZ;
            this.RotationX = oldXRotation;
            this.RotationY = oldYRotation;
            this.RotationZ = oldZRotation;
        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Brings absolute positions up to date through all attachments before the engine stops
            // updating this entity; the children are then converted from first to last.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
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
            // After the first load, later calls only refresh the shared name. The callback is
            // registered on the named content manager unless it is the global one.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage6RoomStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
		public static void UnloadStaticContent ()
        {
            // Clearing both flags makes the next LoadStaticContent take the full path again,
            // including registering this callback.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember(string memberName)
        {
            // Returns null for every name.
            return null;
        }

        /// <summary>
        /// Empty hooks: each is called at the end of AddToManagers, Activity or Destroy, or on the
        /// first load after an unload.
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
    }
}
