#define DEBUG
#region Using Statements

using System;// Generated
using System.Threading;// Generated
using System.Collections.Generic;// Generated
using System.Linq;// Generated
using System.Text;// Generated
using Microsoft.Xna.Framework;// Generated
using Microsoft.Xna.Framework.Audio;// Generated
using Microsoft.Xna.Framework.Graphics;// Generated
using Microsoft.Xna.Framework.Input;// Generated
using Microsoft.Xna.Framework.Media;// Generated
using FlatRedBall;// Generated
using FlatRedBall.Graphics;// Generated
using FlatRedBall.Math;// Generated
using FlatRedBall.Input;// Generated
using IxnoVik.Screens;// Generated
using IxnoVik.Entities;// Generated
using FlatRedBall.Math.Splines;
using NorroLor;
#if FRB_MDX
using Point = System.Drawing.Point;// Generated
using Rectangle = System.Drawing.Rectangle;// Generated
#endif
#endregion


namespace IxnoVik.Entities.AI
{
	#region Entity Class
	
	public class SplineAI : BaseAI, FlatRedBall.Graphics.IDestroyable
	{
		private static object mLockObject = new object();        private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
		#region Static properties
		
		public new static string ContentManagerName
		{
			get
			{
				return BaseAI.ContentManagerName;
			}
			set
			{
				BaseAI.ContentManagerName = value;
			}
		}
		#endregion
		#region Properties

		#endregion
		private Spline Spline;
		double startedTime;
		private static SplineList SplineFile;
		private bool inversedPath = false;

		public SplineAI(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public SplineAI(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			Spline = SplineFile.FindByName("Spline");
			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
            LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		
		public override void Activity()
		{
			base.Activity();
			
			CustomActivity();
		}
		
		public override void Destroy()
		{
			base.Destroy();
			CustomDestroy();

		}
		
		public override void PostInitialize()
		{
			base.PostInitialize();
            MaxSpeed = 10;
            MaxTurnSpeed = 0.5f;
            CircleDistance = 20f;
            CircleRadius = 3f;
            WanderTimeOut = 2f;
            WanderingTurnSpeedCoeff = 0f;
            WanderingTurnSpeedCoeffLim = 0f;
            EMPDuration = 3f;
            Spline.CalculateVelocities();
            Spline.CalculateAccelerations();
        }

		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// After manually positioning, the UpdateDependencies call will update the absolute
			// position so that the entity appears where it is expected.  Assigning RelativeTo
			// values does not automatically update these values.
			 float oldPositionX = X;
			 float oldPositionY = Y;
			 float oldPositionZ = Z;
			 float oldRotationX = RotationX;
			 float oldRotationY = RotationY;
			 float oldRotationZ = RotationZ;
				X = 0;
				Y = 0;
				Z = 0;
				RotationX = 0;
				RotationY = 0;
				RotationZ = 0;
				X = oldPositionX;
				Y = oldPositionY;
				Z = oldPositionZ;
				RotationX = oldRotationX;
				RotationY = oldRotationY;
				RotationZ = oldRotationZ;
			}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}

		public static void LoadStaticContent(string contentManagerName)
        {
			ContentManagerName = contentManagerName;

			// The story about why we load static content when the first instance is loaded
			// instead of loading it just once when the game starts goes a little something like this:
			// 1.  The Entity's assets may be needed for the ContentManager, but it may not be needed for the
			//     GlobalContentManager.
			// 2.  If ContentManager A is loaded, then B, we can't very well unload the global content (when A is destroyed)
			//     because B still needs it!
			// 3.  But if the static content is loaded for A, since it has never been loaded for the GlobalContentManager, it is
			//     loaded for A.  When B is loaded, the references are shared - no new loading is performed.
			// 4.  When A is unloaded, since the Global CM never used it, it gets unloaded.  When B is unloaded, it will
			//     have an empty list, so no unloading is performed, but that's okay because the unload should happen the
			//     first time (as in our current situation)
			if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SplineAIStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}

                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<SplineList>(@"content/entities/ai/splineai/splinefile.splx", ContentManagerName))
                {
                    registerUnload = true;
                }
                SplineFile = FlatRedBallServices.Load<SplineList>(@"content/entities/ai/splineai/splinefile.splx", ContentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SplineAIStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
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
			if (SplineFile != null)
			{
				SplineFile = null;
			}
        }
		
		public static object GetStaticMember(string memberName)
		{
			switch(memberName)
			{
				case "SplineFile":
					return SplineFile;
			}
			return null;
		}

		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}

        private void CustomInitialize()
        {
            startedTime = TimeManager.CurrentTime;
        }

        private void CustomActivity()
        {
            if (!Parent.IsActive)
                return;

            double time = TimeManager.SecondsSince(startedTime);


            if (time >= Spline.Duration)
            {
                inversedPath = !inversedPath;
                startedTime = TimeManager.CurrentTime;
                time = 0;
            }

            if (inversedPath)
            { 
                Parent.Position = Spline.GetPositionAtTime(Spline.Duration - time);

                SplinePoint point = Spline.GetSplinePointBefore(Spline.Duration - time);

                if (point != null)
                    Parent.RotationZ = SPG_MathUtils.TurnToFace(Parent.Position, point.Position, Parent.RotationZ, MaxTurnSpeed);
            }
            else
            {
                Parent.Position = Spline.GetPositionAtTime(time);

                SplinePoint point = Spline.GetSplinePointAfter(time);

                if (point != null)
                    Parent.RotationZ = SPG_MathUtils.TurnToFace(Parent.Position, point.Position, Parent.RotationZ, MaxTurnSpeed);
            }
        }

		private void CustomDestroy()
		{
		}

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
    }
	#endregion
}
