/*
 * Configures the stage-one boss room: its name, background, camera limits, exit delay, unlocked
 * item and five score tiers, each pairing a ScoreValue with a MoneyReward. InitializeEntity builds
 * the child lists and the five ScoreLevel objects without adding them to managers.
 * AddToManagersBottomUp later adds each level to the layer and attaches it to the room. Activity,
 * Destroy and ConvertToManuallyUpdated then forward to the children held in the lists. Static
 * content is loaded once per registration, and an unload callback on the content manager resets
 * the flags.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen
{
	public class Boss_Room : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        /// <summary>
        /// The five score tiers, created in InitializeEntity, given values in PostInitialize and
        /// AddToManagersBottomUp, and also held in ScoreLevels in order Level1 to Level5.
        /// </summary>
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        // This is made global so that static lazy-loaded content can access it.
        public static new string ContentManagerName
        {
            // Forwards to the BaseRoomWaves static, so the name is shared with every room type and
            // rewritten by each constructor call.
            get { return BaseRoomWaves.ContentManagerName; }
            set { BaseRoomWaves.ContentManagerName = value; }
        }

        public Boss_Room(string contentManagerName)
            : this(contentManagerName, true)
        {
        }
        
        public Boss_Room(string contentManagerName, bool addToManagers) 
			: base (contentManagerName, addToManagers)
        {
            // Don't delete this:
            ContentManagerName = contentManagerName;
		}	
		
		protected override void InitializeEntity(bool addToManagers)
		{
            // Static content is loaded before any child is created.
            LoadStaticContent(ContentManagerName);
            // Initialize the instance fields first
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
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();


            // Order matters: Activity and Destroy walk ScoreLevels from last to first, so Level5
            // is processed first.
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);


            base.InitializeEntity(addToManagers);

		}
		
		public override void AddToManagers (Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		
		
		public override void Activity ()
		{
			base.Activity();
            // Children are updated from last to first: score levels, then destroy targets, then
            // defend targets, and after them the room's own CustomActivity.
            for (int i = (ScoreLevels.Count - 1); i > -1; i--)
            {
                if (i < ScoreLevels.Count)
                {
                    // We do the extra if-check because activity could destroy any number of entities
                    ScoreLevels[i].Activity();
                }
            }

            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    // We do the extra if-check because activity could destroy any number of entities
                    ObjectToDestroyList[i].Activity();
                }
            }

            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    // We do the extra if-check because activity could destroy any number of entities
                    ObjectToDefendList[i].Activity();
                }
            }

			CustomActivity();
		}
		
		public override void Destroy()
		{
            // The base is destroyed first, then each child list from last to first, so entries
            // removed during a Destroy cannot cause a remaining one to be skipped.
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
            RoomName = "Boss_Room";
            BackgroundName = "Boss_Room";
            // Camera limits span X from -2.7 to 2.7 and Y from -40 to -23.5.
            CameraMinimumX = -2.7f;
            CameraMinimumY = -40f;
            CameraMaximumX = 2.7f;
            CameraMaximumY = -23.5f;
            TimeBeforeExitAvailable = 10f;
            CountDown = 0f;
            UnlockedItem = "Equipment_EMP_Bomb";
            HasLight = false;
            // MoneyReward falls from 50 to 5 as ScoreValue rises from 0 to 20000;
            // AddToManagersBottomUp assigns the same numbers again, so a change must be made in
            // both places.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 10000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 13000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 16000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 20000;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The room's transform is saved and zeroed so each level is attached while the room
            // sits unrotated at the origin; AttachTo with true then stores the level's own
            // coordinates as its relative offset, so a level at X 3 keeps relative X 3 and follows
            // the room once the transform is restored.
            float oldRotX = RotationX;
            float oldRotY = RotationY;
            float oldRotZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;

            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // A level that already has a parent stays attached to that parent.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 10000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 13000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 16000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 20000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }

            // Restoring the room's transform moves the attached levels along with it.
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotX;
            RotationY = oldRotY;
            RotationZ = oldRotZ;
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
            // Every child list is converted after the room itself, in forward order.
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
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;

            // Only the first call after startup or an unload registers the callback and runs
            // CustomLoadStaticContent; later calls only update the shared name.
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is registered for the global content manager, so with that
                    // manager nothing in this class clears these flags.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Boss_RoomStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent call load and register again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        private object GetMember(string memberName)
        {
            return null;
        }

        #region Methods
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

        #endregion
	}
}
