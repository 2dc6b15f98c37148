#if ANDROID || IOS || DESKTOP_GL || STANDARD
#define REQUIRES_PRIMARY_THREAD_LOADING
#endif
using Color = Microsoft.Xna.Framework.Color;
using Microsoft.Xna.Framework.Graphics;


using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Utilities;
using FlatRedBall.Input;

using System;
using System.Linq;
using System.Xml.Serialization;
using FlatRedBall.Math.Splines;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage5Screen
{
    public class Ice_S_1 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
    {

        #region Fields

        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        #endregion
        #region Properties

        /// <summary>
        /// This is a duplicate of the property found in BaseRoomWaves.
        /// It is overridden here because Glue does not otherwise
        /// support polymorphic content/types. This static property
        /// will hide the BaseRoomWaves instance.
        /// </summary>
        public static new string ContentManagerName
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

        #region Methods

        public Ice_S_1(string contentManagerName) : 
                this(contentManagerName, true)
        {
        }

        public Ice_S_1(string contentManagerName, bool addToManagers) : 
                base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            this.Level1 = new ScoreLevel(ContentManagerName, false);
            Level1.Name = "Level1";
            this.Level2 = new ScoreLevel(ContentManagerName, false);
            Level2.Name = "Level2";
            this.Level3 = new ScoreLevel(ContentManagerName, false);
            Level3.Name = "Level3";
            this.Level4 = new ScoreLevel(ContentManagerName, false);
            Level4.Name = "Level4";
            this.Level5 = new ScoreLevel(ContentManagerName, false);
            Level5.Name = "Level5";
            mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            ScoreLevels.Add(this.Level1);
            ScoreLevels.Add(this.Level2);
            ScoreLevels.Add(this.Level3);
            ScoreLevels.Add(this.Level4);
            ScoreLevels.Add(this.Level5);
            base.InitializeEntity(addToManagers);
        }
        public override void AddToManagers (Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        public override void Activity()
        {
            base.Activity();
            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < ScoreLevels.Count)
                {
                    // When Activity is performed, it's possible that the user will actually
                    // cause this Entity to be destroyed.  This could also cause other
                    // Entities to be destroyed.  Therefore, we have to check to make sure
                    // that the index still points to a valid instance.
                    ScoreLevels[i].Activity();
                }
            }
            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    // When Activity is performed, it's possible that the user will actually
                    // cause this Entity to be destroyed.  This could also cause other
                    // Entities to be destroyed.  Therefore, we have to check to make sure
                    // that the index still points to a valid instance.
                    ObjectToDestroyList[i].Activity();
                }
            }
            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    // When Activity is performed, it's possible that the user will actually
                    // cause this Entity to be destroyed.  This could also cause other
                    // Entities to be destroyed.  Therefore, we have to check to make sure
                    // that the index still points to a valid instance.
                    ObjectToDefendList[i].Activity();
                }
            }
            CustomActivity();
        }

        public override void Destroy()
        {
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

        public override void PostInitialize ()
        {
            base.PostInitialize();
            RoomName = "Ice_S_1";
            BackgroundName = "Ice_Dual";
            CameraMinimumX = -14F;
            CameraMinimumY = -50F;
            CameraMaximumX = 14F;
            CameraMaximumY = -20F;
            TimeBeforeExitAvailable = 190;
            CountDown = 0F;
            UnlockedItem = "";
            HasLight = false;
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 6000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 10000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 13000;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 15500;
        }
        public override void AddToManagersBottomUp (Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldXRotation = RotationX;
            float oldYRotation = RotationY;
            float oldZRotation = RotationZ;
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
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 6000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 10000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 13000;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 15500;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldXRotation;
            RotationY = oldYRotation;
            RotationZ = oldZRotation;
        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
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
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod(
                            "Ice_S_1StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                const bool isDebugBuild =
#if DEBUG
true;
#else
false;
#endif
                if (isDebugBuild&& ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    if(!mHasRegisteredUnload)
                    {
                        lock(mLockObject)
                        {
                            if(!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                            {
                                FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod(
                                    "Ice_S_1StaticUnload", UnloadStaticContent);
                                mHasRegisteredUnload = true;
                            }
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            return null;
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

        #endregion

    }
}
