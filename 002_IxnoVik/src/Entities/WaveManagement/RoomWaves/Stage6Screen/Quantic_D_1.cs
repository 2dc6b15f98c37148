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


namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	public class Quantic_D_1 : BaseRoomWaves, IDestroyable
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
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        private DestructibleObjectPointer Fred;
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

		public Quantic_D_1(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

        public Quantic_D_1(string contentManagerName, bool addToManagers) : 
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
            RoomName = "Quantic_D_1";
            BackgroundName = "Quantic_Cross_Rail";
            CameraMinimumX = -12f;
            CameraMinimumY = -40f;
            CameraMaximumX = 12f;
            CameraMaximumY = -8f;
            TimeBeforeExitAvailable = 190;
            CountDown = 0;
            UnlockedItem = "";
            HasLight = false;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 12000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 17000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 20000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 24000;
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
            Level1.AddToManagers(layerToAddTo);
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 12000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 17000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 20000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 24000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            Fred.AddToManagers(layerToAddTo);
            if (Fred.Parent == null)
            {
                Fred.AttachTo(this, true);
            }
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_D_1StaticUnload", UnloadStaticContent);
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
