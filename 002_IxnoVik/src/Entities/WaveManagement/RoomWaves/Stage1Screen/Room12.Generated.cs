/*
 * Defines Room12, a room with five score tiers and one Generator pointer in its destroy list.
 * InitializeEntity creates the tiers and the Generator and fills the room's lists.
 * AddToManagersBottomUp registers each of these with the engine and attaches it to the room.
 * PostInitialize then sets the camera bounds, exit timer, countdown, unlocked item and tier
 * values. Activity and Destroy walk the tier, destroy and defend lists every frame and at
 * teardown. Content load state is static and shared by every Room12.
 */
#region Usings

using System;
using System.Linq;
using FlatRedBall;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen;
using IxnoVik.Entities;
using IxnoVik.Entities.WaveManagement;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Utilities;

#endregion

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen
{
	public partial class Room12 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Forwards to BaseRoomWaves' static property, so a name assigned here becomes the base
            // class's name as well.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }
        ScoreLevel Level1;
        ScoreLevel Level2;
        ScoreLevel Level3;
        ScoreLevel Level4;
        ScoreLevel Level5;
        /// <summary>
        /// Generator is the only entry in ObjectToDestroyList. It is built with addToManagers false
        /// and attached in AddToManagersBottomUp.
        /// </summary>
        DestructibleObjectPointer Generator;

        #region Content Fields and Properties
        /// <summary>
        /// These statics are per class, so every Room12 shares one load state and one unload
        /// registration.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        #endregion

		/// <summary>
		/// Chains with addToManagers set to true, so the room registers with the managers as soon
		/// as it is built.
		/// </summary>
		public Room12(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public Room12(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
            ContentManagerName = contentManagerName;
		}
		/// <summary>
		/// All tiers and the Generator exist and sit in their lists before base.InitializeEntity is
		/// called. None of them is registered with the managers until AddToManagersBottomUp.
		/// </summary>
		protected override void InitializeEntity(bool addToManagers)
		{

            LoadStaticContent(ContentManagerName);

            mWaves = new PositionedObjectList<Wave>();
            mScoreLevels = new PositionedObjectList<ScoreLevel>();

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
            Generator = new DestructibleObjectPointer(ContentManagerName, false);
            Generator.Name = "Generator";
            // The defend list stays empty here, so loops over it do nothing while Count is 0.
            mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            ObjectToDestroyList.Add(Generator);

			base.InitializeEntity(addToManagers);
            
		}
		
		/// <summary>
		/// The container's layer is recorded before base registration. CustomInitialize comes last,
		/// after the children have been added.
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
            // Iterating in reverse and rechecking i < Count tolerates an Activity call that
            // removes entries. If the Generator removes itself from ObjectToDestroyList, Count
            // drops from 1 to 0 and that loop simply ends.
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
            // The base teardown comes first, the children follow in reverse order, and
            // CustomDestroy closes.
            base.Destroy();

            for (int i = Waves.Count - 1; i > -1; i--)
            {
                // When Waves are destroyed they remove themselves from this list, but we could have a zombie
                // Wave that destroyed itself this frame so we need to
                //  call destroy on it before we try to call Destroy
                // on the next object in the list.
                Waves[i].Destroy();
            }
            // Reverse order keeps entries that have not been visited yet in place when a child
            // removes itself during Destroy.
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
            RoomName = "Room12";
            BackgroundName = "Room2";
            // The camera range is x from -8 to 8 (16 wide) and y from -30 to -19 (11 tall), the
            // same box as NoobRoom. Only the timers and item set here differ.
            CameraMinimumX = -8F;
            CameraMinimumY = -30F;
            CameraMaximumX = 8F;
            CameraMaximumY = -19F;
            TimeBeforeExitAvailable = 120F;
            CountDown = 130F;
            UnlockedItem = "Supply_Repair_Kit";
            HasLight = false;
            // Thresholds climb 0, 1500, 3000, 4000, 6000 while MoneyReward drops 50, 20, 15, 10,
            // 5. The same values are written again in AddToManagersBottomUp, so any change must be
            // made in both.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 1500;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 3000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 4000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 6000;
        }

        public override void AddToManagersBottomUp (Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // With the room's position and rotation zeroed, AttachTo(this, true) records each
            // child's current placement as an offset from the room. Restoring the saved values
            // afterwards carries the children with the room.
            float oldX = base.RotationX;
			float oldY = base.RotationY;
			float oldZ = base.RotationZ;
            float oldXOfParent = base.X;
			float oldYOfParent = base.Y;
			float oldZOfParent = base.Z;
			base.X = 0f;
			base.Y = 0f;
			base.Z = 0f;
			base.RotationX = 0f;
			base.RotationY = 0f;
			base.RotationZ = 0f;
			Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
			Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 1500;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
			Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 3000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
			Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 4000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
			Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 6000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
			// Only the Generator's registration and parent are handled here. It gets no score or
			// money values.
			Generator.AddToManagers(layerToAddTo);
            if (Generator.Parent == null)
            {
                Generator.AttachTo(this, true);
            }
			X = oldXOfParent;
			Y = oldYOfParent;
			Z = oldZOfParent;
			RotationX = oldX;
			RotationY = oldY;
			RotationZ = oldZ;
        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Brings the attachment tree up to date before the engine stops updating it, so each
            // child keeps its latest position.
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
            // The name is overwritten on every call. Loading, the unload callback registration and
            // CustomLoadStaticContent happen only when the flag is clear, and registration is
            // skipped for the global content manager.
            ContentManagerName = contentManagerName;
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Room12StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
		/// <summary>
		/// Called by the content manager when it unloads; resetting both flags makes the next load
		/// run fully and register again.
		/// </summary>
		public static void UnloadStaticContent ()
		{
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		}
		object GetMember (string memberName)
		{
			return null;
		}
		/// <summary>
		/// Partial hooks for hand-written code; any without an implementation compile to nothing.
		/// </summary>
		partial void CustomInitialize();
		partial void CustomActivity();
		partial void CustomDestroy();
        static partial void CustomLoadStaticContent(string contentManagerName);
	}
}
