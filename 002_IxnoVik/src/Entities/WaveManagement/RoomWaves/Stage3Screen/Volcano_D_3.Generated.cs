#if ANDROID || IOS || DESKTOP_GL
#define REQUIRES_PRIMARY_THREAD_LOADING
#endif

using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Utilities;
using FlatRedBall.Math;
using IxnoVik.Entities;

#if XNA4 || WINDOWS_8
using Color = Microsoft.Xna.Framework.Color;
using Keys = Microsoft.Xna.Framework.Input.Keys;
#elif WINDOWS_PHONE
using Color = Microsoft.Xna.Framework.Color;
#endif

using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
	public class Volcano_D_3 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable{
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
		// Generated Fields
		#region Fields
		
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
		private DestructibleObjectPointer Fred;
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
		// Generated Fields
		#endregion
		
		public Volcano_D_3(string contentManagerName) : 
				this(contentManagerName, true)
		{
		}

		public Volcano_D_3(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
		
		protected override void InitializeEntity (bool addToManagers)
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
			mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();
			Fred = new DestructibleObjectPointer(ContentManagerName, false);
			Fred.Name = "Fred";
			
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			ObjectToDefendList.Add(Fred);
			
			
			
			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		
		
		public override void Activity ()
		{
			base.Activity();

			// Generated Activity
			#region Generated Activity
			
			// Generated ScoreLevels Activity (looping
			// backwards in case anything gets removed)
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				// We do the extra if-check because activity can destroy any number 
				// of entities inside this list.
				if (i < ScoreLevels.Count)
				{
					ScoreLevels[i].Activity();
				}
			}
			
			// Generated ObjectToDestroyList Activity (looping
			// backwards in case anything gets removed)
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				// We do the extra if-check because activity can destroy any number 
				// of entities inside this list.
				if (i < ObjectToDestroyList.Count)
				{
					ObjectToDestroyList[i].Activity();
				}
			}
			
			// Generated ObjectToDefendList Activity (looping
			// backwards in case anything gets removed)
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				// We do the extra if-check because activity can destroy any number 
				// of entities inside this list.
				if (i < ObjectToDefendList.Count)
				{
					ObjectToDefendList[i].Activity();
				}
			}
			
			#endregion

			
			CustomActivity();
		}
		
		public override void Destroy ()
		{
			base.Destroy();
			
			// Generated Destroy
			#region Generated Destroy
			
			// Generated Destroy PositionedObjectLists
			
			// Destroy Entities in Waves (looping
			// backwards in case any get removed)
			for (int i = Waves.Count - 1; i > -1; i--)
			{
				Waves[i].Destroy();
			}
			
			// Destroy Entities in ScoreLevels (looping
			// backwards in case any get removed)
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				ScoreLevels[i].Destroy();
			}
			
			// Destroy Entities in ObjectToDestroyList (looping
			// backwards in case any get removed)
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				ObjectToDestroyList[i].Destroy();
			}
			
			// Destroy Entities in ObjectToDefendList (looping
			// backwards in case any get removed)
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				ObjectToDefendList[i].Destroy();
			}
			
			#endregion

			
			CustomDestroy();
			
		}


        public override void PostInitialize ()
		{
            base.PostInitialize();
            RoomName = "Volcano_D_3";
            BackgroundName = "Volcano_River";
            CameraMinimumX = -22f;
            CameraMinimumY = -43f;
            CameraMaximumX = 22f;
            CameraMaximumY = -5f;
            TimeBeforeExitAvailable = 180f;
            CountDown = 00f;
            UnlockedItem = "Upgrade_Money";
            HasLight = false;

            Level1.MoneyReward = 50;
            Level1.ScoreValue = 00;

            Level2.MoneyReward = 20;
            Level2.ScoreValue = 11000;

            Level3.MoneyReward = 15;
            Level3.ScoreValue = 14000;

            Level4.MoneyReward = 10;
            Level4.ScoreValue = 17000;

            Level5.MoneyReward = 5;
            Level5.ScoreValue = 20000;
		}

        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp (layerToAddTo);
            float oldPositionX = Position.X; float oldPositionY = Position.Y; float oldPositionZ = Position.Z;
            float oldRotationX = RotationX; float oldRotationY = RotationY; float oldRotationZ = RotationZ;
            Position.X = 0; Position.Y = 0; Position.Z = 0;
            RotationX = 0; RotationY = 0; RotationZ = 0;
            
            Level1.AddToManagers(layerToAddTo);            
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 00;
            
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }

            Level2.AddToManagers(layerToAddTo);            
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 11000;
            
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }

            Level3.AddToManagers(layerToAddTo);            
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 14000;
            
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }

            Level4.AddToManagers(layerToAddTo);            
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 17000;
            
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
            
            Fred.AddToManagers(layerToAddTo);            
            if (Fred.Parent == null)
            {
                Fred.AttachTo(this, true);
            }

            Position.X = oldPositionX; Position.Y = oldPositionY; Position.Z = oldPositionZ;
            RotationX = oldRotationX; RotationY = oldRotationY; RotationZ = oldRotationZ;
        }

        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            foreach (var item in Waves)
            {
                item.ConvertToManuallyUpdated ();
            }
            foreach (var item in ScoreLevels)
            {
                item.ConvertToManuallyUpdated ();
            }
            foreach (var item in ObjectToDestroyList)
            {
                item.ConvertToManuallyUpdated ();
            }

            foreach (var item in ObjectToDefendList)
            {
                item.ConvertToManuallyUpdated ();
            }

        }
        public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
			    {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
				    {
					    FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_D_3StaticUnload", UnloadStaticContent);
					    mHasRegisteredUnload = true;
				    }
			    }
                CustomLoadStaticContent(contentManagerName);
            }
        }
        public static void UnloadStaticContent ()
        {
            if (IsStaticContentLoaded)
            {
                IsStaticContentLoaded = false;
            }
		    mHasRegisteredUnload = false;
        }
        private object GetMember (string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }

        private void CustomInitialize ()
        {
	        
	        
	        
        }

        private void CustomActivity ()
        {
	        
	        
	        
        }
	
        private void CustomDestroy ()
        {
	        
	        
        }

        static void CustomLoadStaticContent (string contentManagerName)
        {
	        
	        
        }
        
    }
}
