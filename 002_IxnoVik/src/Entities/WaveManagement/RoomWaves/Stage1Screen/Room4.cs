using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using SpriteManager = FlatRedBall.SpriteManager;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Input;
using IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen;
using Entity = FlatRedBall.PositionedObject;
using FlatRedBall.Math;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage1Screen
{
	/// <summary>
	/// Room setup for Room4. It holds the camera bounds, background, exit timer and five score
	/// tiers, plus the child lists it updates, converts and destroys.
	/// </summary>
	public class Room4: BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        // This is made static so that static lazy-loaded content can access it.
        public new static string ContentManagerName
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

        public Room4(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }
        public Room4(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            // This writes the static name shared through BaseRoomWaves, so constructing any room
            // changes the name every room type reads.
            ContentManagerName = contentManagerName;
        }
        
        protected override void InitializeEntity (bool addToManagers)
        {
            // Static content is loaded first, so the unload hook is registered against this
            // content manager before any child is built.
            LoadStaticContent(ContentManagerName);

			mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
			mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			// The levels are built with addToManagers false. They join the managers in
			// AddToManagersBottomUp, while this room sits at the origin.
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
			
			this.mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			this.mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			
            // The order gives ScoreLevels[0] as Level1 through ScoreLevels[4] as Level5. The
            // fields and the list hold the same objects.
            ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
		
            // The base call comes last, after both lists and all five levels exist.
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers (layerToAddTo);
            CustomInitialize();
        }
        
        
        
        
        public override void Activity()
        {
            
            // We do the extra if-check because an Activity call could destroy the Entity,
            // and we don't want to call Activity on a destroyed Entity.  This isn't an
            // issue with Entities because they are all created at the beginning of the
            // frame, but a created Entity could be destroyed during the same frame it was
            // created.
            base.Activity();

            // The loop walks backwards so a child that removes itself during Activity does not
            // shift the ones still to visit. The index check skips slots past the end if the list
            // shrank by more than one.
            for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
            {
			    if (i < this.ScoreLevels.Count)
                {
				    // Activity calls could destroy the object, so we have to make sure
                    // that the object is still there before calling Activity
			        ScoreLevels[i].Activity();
                }
            }



            for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
            {
			    if (i < this.ObjectToDestroyList.Count)
                {
				    // Activity calls could destroy the object, so we have to make sure
                    // that the object is still there before calling Activity
			        ObjectToDestroyList[i].Activity();
                }
            }

            for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
            {
			    if (i < this.ObjectToDefendList.Count)
                {
				    // Activity calls could destroy the object, so we have to make sure
                    // that the object is still there before calling Activity
			        ObjectToDefendList[i].Activity();
                }
            }


            // Generated before custom activity to make sure custom activity occurs last
            // in case it depends on stuff done in this file.
            CustomActivity();
        }
        
        public override void Destroy()
        {
            base.Destroy();
            
                         
            // Reverse order lets each Destroy take its item out of the list without skipping the
            // next one.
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

            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            
			this.RoomName = "Room4";
			this.BackgroundName = "Room4";
			// The camera spans 29 units in X (-14 to 15) and 14 in Y (-32 to -18).
			this.CameraMinimumX = -14f;
			this.CameraMinimumY = -32f;
			this.CameraMaximumX = 15f;
			this.CameraMaximumY = -18f;
			this.TimeBeforeExitAvailable = 120f;
			this.CountDown = 0f;
			this.UnlockedItem = "";
			this.HasLight = false;
			// The tiers pair rising score thresholds (0, 2000, 3000, 3500, 4000) with falling
			// money (50, 20, 15, 10, 5). The same numbers are set again in AddToManagersBottomUp,
			// so a change must go in both places.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 2000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 3000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 3500;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 4000;
        }
		
		
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            // This method assumes that the Entity has just been created in the
            // previous frame.  Therefore various variables need to be set to their "reset"
            // values to be in line with how this Entity behaves when it is first created.  
            // This allows for proper recycling of the Entity when using things like the FlatRedBall 
            // Factories or various Repositories.

            // This method allows us to position our objects relative to the EntityInstance Entity.
            // We need this functionality because entity instances will be added to the
            // Scene relative to the owning entity.
		    base.AddToManagersBottomUp (layerToAddTo);
            // Store the original position so we can set it back
            // after this method is done.  This allows us to manipulate
            // the position of the object without changing the position
            // of the Factory.
            float oldRotationX= RotationX;
            float oldRotationY= RotationY;
            float oldRotationZ= RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            
            // With the room at the origin and unrotated, AttachTo(this, true) stores each level's
            // absolute position as its relative offset.
            X = 0;
            Y = 0;
            Z = 0;
            
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
            // After the object has been added to the SpriteManager, we
            // want to reset its original position.
            {

                // A level that already has a parent is left where it is attached.
                if (Level1.Parent == null)
                {
                    Level1.AttachTo(this, true);
                }
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
			Level2.ScoreValue = 2000;
            // After the object has been added to the SpriteManager, we
            // want to reset its original position.
            {

                if (Level2.Parent == null)
                {
                    Level2.AttachTo(this, true);
                }
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
			Level3.ScoreValue = 3000;
            // After the object has been added to the SpriteManager, we
            // want to reset its original position.
            {

                if (Level3.Parent == null)
                {
                    Level3.AttachTo(this, true);
                }
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
			Level4.ScoreValue = 3500;
            // After the object has been added to the SpriteManager, we
            // want to reset its original position.
            {

                if (Level4.Parent == null)
                {
                    Level4.AttachTo(this, true);
                }
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
			Level5.ScoreValue = 4000;
            // After the object has been added to the SpriteManager, we
            // want to reset its original position.
            {

                if (Level5.Parent == null)
                {
                    Level5.AttachTo(this, true);
                }
            }

            // The pose is restored only after all five levels are attached. Restoring it earlier
            // would fold the room's real pose into the later levels' offsets.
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
            // Absolute positions are brought up to date before the room stops being updated
            // automatically. The children are converted after their parent.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);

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



		private object GetMember(string memberName)
		{
			// No names are matched, so this returns null for every input.
			switch(memberName)
			{
			}
			return null;
		}
        
		
        public static void LoadStaticContent (string contentManagerName)
        {
            // The name is overwritten on every call, even when content is already loaded.
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // Only the first call since the last unload gets past this flag to register the
                // hook and run the custom load.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No hook is registered for the global content manager, so content loaded
                    // there stays flagged as loaded.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Room4StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        
        public static void UnloadStaticContent () 
        {
            // Clearing both flags lets the next LoadStaticContent register a fresh hook on
            // whichever content manager it is given.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
		}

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
