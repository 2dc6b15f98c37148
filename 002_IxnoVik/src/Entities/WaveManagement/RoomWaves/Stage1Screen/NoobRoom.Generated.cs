/*
 * Defines one room, NoobRoom, with five score tiers whose score thresholds and money rewards are
 * fixed numbers. InitializeEntity builds the tiers and the room's object lists.
 * AddToManagersBottomUp registers each tier with the engine and attaches it to the room.
 * PostInitialize then sets the room's camera bounds, exit timer and tier values. Each frame,
 * Activity runs the tiers and both object lists, and Destroy tears them all down. Static content
 * state and the content manager name are shared by every NoobRoom through static members.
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
	public partial class NoobRoom : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
		/// <summary>
		/// The five tiers are also held in the ScoreLevels list, which is the one Activity, Destroy
		/// and ConvertToManuallyUpdated walk. These fields exist so that setup code can reach each
		/// tier by name.
		/// </summary>
		ScoreLevel Level1;
		ScoreLevel Level2;
		ScoreLevel Level3;
		ScoreLevel Level4;
		ScoreLevel Level5;

        #region Content Fields and Properties
        /// <summary>
        /// These three statics are shared by all NoobRoom instances, so static content is loaded
        /// once per class and not once per room. The lock only guards registration of the unload
        /// callback.
        /// </summary>
        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;
        static bool IsStaticContentLoaded = false;

        #endregion

        //We'll make this global as a static variable so our custom code can use it elsewhere.
        public static new string ContentManagerName
        {
            // Both accessors forward to BaseRoomWaves' static property, so assigning a name here
            // also changes it for the base class and for any other room that forwards the same
            // way.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }

        /// <summary>
        /// Chains with addToManagers set to true, so a room built this way registers with the
        /// engine managers right away.
        /// </summary>
        public NoobRoom(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public NoobRoom(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
            ContentManagerName = contentManagerName;
		}
        
		/// <summary>
		/// The lists and tiers are filled before base.InitializeEntity runs, so the base step
		/// already sees them populated. Tiers are built with addToManagers false and are only
		/// registered later, in AddToManagersBottomUp.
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
            // No entries are added to the destroy or defend lists in this room. The loops over
            // them in Activity, Destroy and ConvertToManuallyUpdated therefore do nothing while
            // Count is 0.
            mObjectToDestroyList = new PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);

			base.InitializeEntity(addToManagers);
            
		}
		
		/// <summary>
		/// The layer is stored before base.AddToManagers so it is already known during
		/// registration. CustomInitialize runs last, once the room and its children are in the
		/// managers.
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
            // Walks backward and rechecks i < Count because an Activity call may remove entries.
            // For example, with 5 tiers, if the call at index 4 removes two of them, i drops to 3
            // while Count is 3, so index 3 is skipped and the walk resumes at 2.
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
            // The room's own teardown runs before its children are destroyed, and CustomDestroy
            // runs after all of them.
            base.Destroy();

            for (int i = Waves.Count - 1; i > -1; i--)
            {
                // When Waves are destroyed they remove themselves from this list, but we could have a zombie
                // Wave that destroyed itself this frame so we need to
                //  call destroy on it before we try to call Destroy
                // on the next object in the list.
                Waves[i].Destroy();
            }
            // Going from the end backward means a child that removes itself while being destroyed
            // does not shift entries that have not been visited yet.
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
            RoomName = "NoobRoom";
            BackgroundName = "Room5";
            // The camera is confined to x from -8 to 8 (16 units wide) and y from -30 to -19 (11
            // units tall).
            CameraMinimumX = -8F;
            CameraMinimumY = -30F;
            CameraMaximumX = 8F;
            CameraMaximumY = -19F;
            TimeBeforeExitAvailable = 190F;
            CountDown = 0F;
            UnlockedItem = "";
            HasLight = false;
            // ScoreValue rises through 0, 500, 700, 850 and 1100 while MoneyReward falls from 50
            // to 5. AddToManagersBottomUp writes the same numbers, so both places must change
            // together.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 500;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 700;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 850;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 1100;
        }

        public override void AddToManagersBottomUp (Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The room's transform is saved and then zeroed so that AttachTo(this, true) turns
            // each tier's current position into an offset from an unmoved, unrotated room.
            // Restoring the transform afterwards moves the attached tiers along with it.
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
            // A tier is attached only if it has no parent yet, so one that already has a parent
            // keeps it.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
			Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 500;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
			Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 700;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
			Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 850;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
			Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 1100;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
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
            // Forces the whole attachment tree up to date before the engine stops updating it, so
            // the frozen positions are current.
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

            // The name is stored on every call, but loading happens only once per load cycle. The
            // flag is set before the lock, and the unload callback is registered only once and not
            // at all for the global content manager.
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("NoobRoomStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
		/// <summary>
		/// Registered as the content manager's unload callback. Clearing both flags lets the next
		/// LoadStaticContent load again and re-register.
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
		/// These are partial hooks for hand-written code; if a hook has no implementation, the
		/// calls to it compile away.
		/// </summary>
		partial void CustomInitialize();
		partial void CustomActivity();
		partial void CustomDestroy();
        static partial void CustomLoadStaticContent(string contentManagerName);
	}
}
