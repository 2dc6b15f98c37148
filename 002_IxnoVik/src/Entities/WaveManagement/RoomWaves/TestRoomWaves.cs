using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using IxnoVik.Entities.WaveManagement;
using IxnoVik.Screens;
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
#endif


namespace IxnoVik.Entities.WaveManagement.RoomWaves
{
	public class TestRoomWaves : BaseRoomWaves, IDestroyable
	{
        #region Event Methods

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

		#region Fields
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        #endregion

		#region Properties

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

        #endregion

        #region Constructors

		public TestRoomWaves(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

        public TestRoomWaves(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
		{
            ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity (bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

            mWaves = new PositionedObjectList<Wave>();
            mScoreLevels = new PositionedObjectList<ScoreLevel>();
            mObjectToDestroyList = new PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();
            base.InitializeEntity (addToManagers);
			
		}
			
		public override void AddToManagers (Layer layerToAddTo)
		{
            LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers (layerToAddTo);
            CustomInitialize();
		}
		
		
		public override void Activity ()
		{
            base.Activity();

            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < ScoreLevels.Count)
                {
                    // This ScoreLevel could get removed from the list as the game runs, and if the
                    // last element is removed while we're looping, then using the length won't work
                    ScoreLevels[i].Activity();
                }
            }
	
            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    // This DestructibleObjectPointer could get removed from the list as the game runs, and if the
                    // last element is removed while we're looping, then using the length won't work
                    ObjectToDestroyList[i].Activity();
                }
            }

            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    // This DestructibleObjectPointer could get removed from the list as the game runs, and if the
                    // last element is removed while we're looping, then using the length won't work
                    ObjectToDefendList[i].Activity();
                }
            }

            
            
            
            CustomActivity();
		}
		
		public override void Destroy ()
		{
			base.Destroy ();
			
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
            RoomName = "";
            BackgroundName = "";
            CameraMinimumX = -12f;
            CameraMinimumY = -40f;
            CameraMaximumX = 20f;
            CameraMaximumY = -12f;
            TimeBeforeExitAvailable = 200;
            CountDown = 0;
            UnlockedItem = "";
            HasLight = false;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float regularRotationX = RotationX;
            float regularRotationY = RotationY;
            float regularRotationZ = RotationZ;

            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;

            float regularX = X;
            float regularY = Y;
            float regularZ = Z;

            X = 0;
            Y = 0;
            Z = 0;
            X = regularX;
            Y = regularY;
            Z = regularZ;

            RotationX = regularRotationX;
            RotationY = regularRotationY;
            RotationZ = regularRotationZ;
        }


        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
#if !FRB_MDX
            SpriteManager.ConvertToManuallyUpdated(this);
#endif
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
        public static void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TestRoomWavesStaticUnload", UnloadStaticContent);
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
		
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
		#endregion
    }
}
