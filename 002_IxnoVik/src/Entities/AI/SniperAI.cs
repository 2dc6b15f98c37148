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
using NorroLor;
using IxnoVik.Entities.Enemies;
#if FRB_MDX
using Point = System.Drawing.Point;// Generated
using Rectangle = System.Drawing.Rectangle;// Generated
#endif
#endregion


namespace IxnoVik.Entities.AI
{
	#region Entity Class
	
	public class SniperAI : BaseAI, FlatRedBall.Graphics.IDestroyable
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

        Vector3 _current_target_pos;

        public Vector3 TargetPos 
        {
            get {return _current_target_pos;}
        }
        #endregion

		public SniperAI(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

        public float ShootingRange = 25f;
        public float ShootLatency = 1.5f;
        private float _shoot_latency;

		public SniperAI(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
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
            MaxSpeed = 5f;
            MaxTurnSpeed = 0.05f;
            CircleDistance = 20f;
            CircleRadius = 3f;
            WanderTimeOut = 2f;
            WanderingTurnSpeedCoeff = 0f;
            WanderingTurnSpeedCoeffLim = 0f;
            EMPDuration = 3f;
            ShootingRange = 25f;
            ShootLatency = 1.5f;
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
						FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SniperAIStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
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
			switch(memberName)
			{
			}
			return null;
		}

        private void CustomInitialize()
        {
            _current_state = EnnemyState.Chasing;

            GameplayScreen screen = (GameplayScreen) ScreenManager.CurrentScreen;
            for (int i = 0; i < screen.DestructibleObjectInstances.Count; i++)
            {
                if (screen.DestructibleObjectInstances[i].ToBeDefended)
                {
                    _current_target_pos = screen.DestructibleObjectInstances[i].Position;
                    break;
                }
            }
            InitializeWander();
        }

        private void CustomActivity()
        {
            if (!Parent.IsActive)
                return;

            if (_current_state == EnnemyState.EMP)
                EMPWonder();
            else
            {
                float seconds_since_last_frame = TimeManager.SecondDifference;
                float _temp_speed = 0;
                switch (_current_state)
                {
                    case EnnemyState.Chasing:
                        if (Vector3.Distance(Position, _current_target_pos) <= ShootingRange)
                        {
                            _shoot_latency = ShootLatency / _slow_power;
                            this._current_state = EnnemyState.Shoot;
                            ((SniperEnemy)Parent).Bolt.Visible = true;
                        }
                        _orientation = SPG_MathUtils.TurnToFace(Position, _current_target_pos, _orientation, 5f);
                        _temp_speed = MaxSpeed;
                        break;
                    case EnnemyState.Shoot:
                        _temp_speed = 0;
                        _orientation = SPG_MathUtils.TurnToFace(Position, _current_target_pos, _orientation, 5f);
                        if (_shoot_latency > 0)
                            _shoot_latency -= seconds_since_last_frame;
                        else
                        {
                            Parent.Shoot();
                            _shoot_latency = ShootLatency / _slow_power;
                        }
                        if (Vector3.Distance(Position, _current_target_pos) > ShootingRange)
                        {
                            this._current_state = EnnemyState.Chasing;
                            ((SniperEnemy)Parent).Bolt.Visible = false;
                        }
                        break;
                }

                _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
                Parent.XVelocity = _sight.X * _temp_speed * _slow_power;
                Parent.YVelocity = _sight.Y * _temp_speed * _slow_power;
                Parent.RotationZ = _orientation;
            }
        }

		private void CustomDestroy()
		{
		}

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

		public sealed override void EMPWonder()
		{
			
			if (_emp_timer >=0)
			{
				_emp_timer -= FlatRedBall.TimeManager.SecondDifference;
			}
			else
			{
				Parent.DesactivateEMP();
				_current_state = EnnemyState.Chasing;
			}
			if (FlatRedBallServices.Random.NextDouble() > .5)
			{
				_orientation += .19634955f;
			}
			else
			{
				_orientation -= .19634955f;
			}

			_sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
			Parent.XVelocity = _sight.X * _max_speed / 2;
			Parent.YVelocity = _sight.Y * _max_speed / 2;
			Parent.RotationZ = _orientation;
		}
    }
	#endregion
}
