using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using Point = FlatRedBall.Math.Geometry.Point;
using Polygon = FlatRedBall.Math.Geometry.Polygon;
using ShapeManager = FlatRedBall.Math.Geometry.ShapeManager;
using NorroLor;

namespace IxnoVik.Entities.AI
{
	public class EvadeAI : BaseAI
#if FRB_MDX
		, System.IDisposable
#else
		,FlatRedBall.Graphics.IDestroyable
#endif
	{
		#region Enums

		#endregion

		#region Variables
	
		public float EvadeDistance = 10;
	
		public float EvadeHysteresis = 3;
	
		private FlatRedBall.Math.Geometry.Circle _seek_position = new FlatRedBall.Math.Geometry.Circle();
		
		float _evade_distance;

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
		#endregion

		#region Properties

		public static string ContentManagerName
		{
			get{return BaseAI.ContentManagerName;}
			set{BaseAI.ContentManagerName = value;}
		}
	
		#endregion
		private void CustomInitialize()
		{
			_seek_position.Visible = true;
			_seek_position.Radius = 0.1f;
			_current_state = EnnemyState.Wander;
			_hysteresis = EvadeHysteresis;
			_evade_distance = EvadeDistance;
			
			InitializeWander();
		}
	
		private void CustomActivity()
		{
			if (!((Enemies.BaseEnemy) Parent).IsActive)
			{
				return;
			}
			float distance = Vector3.Distance(Position, TargetPosition);
			if (distance < _evade_distance - _hysteresis)
			{
				_current_state = EnnemyState.Evading;
			}
			else if (distance > _evade_distance + _hysteresis)
			{
				_current_state = EnnemyState.Wander;
			}


			float speed = 0;
			if (_current_state == EnnemyState.Evading)
			{
				
                Vector3 simulated_position = Position + ((Enemies.BaseEnemy)this.Parent).Velocity;
				// If simulated position is farther than current position => just bail
				if ((Vector3.Distance(simulated_position, TargetPosition) < distance)|| (! WanderZone.IsPointInside(ref simulated_position)))
				{
					Vector3 seek_vector = Position - TargetPosition;
					seek_vector.Normalize();
					simulated_position = Position + seek_vector * 3;
					_seek_position.Color = Color.Blue;
					// Hit wall => simulate a collision, first vertical then horizontal
					if (!WanderZone.IsPointInside(ref simulated_position))
					{
						Vector3 wall_vector = new Vector3(0,0,1);
						wall_vector.Normalize();
						Vector3 perpendicular_vector = Vector3.Cross(seek_vector, wall_vector);
						simulated_position = Position + perpendicular_vector;
						_seek_position.Color = Color.Red;
						if (!WanderZone.IsPointInside(ref simulated_position))
						{
							simulated_position = Position - perpendicular_vector;
							_seek_position.Color = Color.Green;
						}
					}
					_seek_position.Position = simulated_position;
					//	adjust target in the wanted direction
					_orientation = SPG_MathUtils.TurnToFace(this.Position, simulated_position, _orientation, _max_turn_speed);
				}
				// calc speed
				speed = _max_speed;
			}
			else
			{
				Wander();
				speed = 0.5f * _max_speed;
			}
			// Calc Sight
			_sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));

			// Update sight and velocity
			Parent.XVelocity = _sight.X * speed;
			Parent.YVelocity = _sight.Y * speed;

			// set parent orientation
			Parent.RotationZ = _orientation;
		}
	
		private void CustomDestroy()
		{
			FlatRedBall.Math.Geometry.ShapeManager.Remove(_seek_position);
		}
		private static void CustomLoadStaticContent(string contentManagerName)
		{
			
		}

		public EvadeAI(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public EvadeAI(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{	
			ContentManagerName = contentManagerName;	
		}
		
		protected override void InitializeEntity(bool addToManagers)
		{
			// First load the file:
			LoadStaticContent(ContentManagerName);
			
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
			// We do this first because if the Entity was destroyed, 
			// then we don't want to go any further - we don't want to 
			// perform the base Entity activity because the Entity has
			// already been destroyed and doing so might lead to exceptions.
			base.Activity();
			CustomActivity();
		}

		public override void Destroy()
		{
			base.Destroy();
			
			// Custom Destroy
			CustomDestroy();
		}
	
		public override void PostInitialize()
		{
			base.PostInitialize();
			MaxSpeed = 8;
			MaxTurnSpeed = 0.5f;
			CircleDistance = 20;
			CircleRadius = 3;
			WanderTimeOut = 1;
			
			WanderingTurnSpeedCoeff = 0.15f;
			WanderingTurnSpeedCoeffLim = 0.3f;
			EvadeDistance = 10;
			EvadeHysteresis = 3;
			EMPDuration = 3;
		}
    
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;
			
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
			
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
			ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						var contentManager = FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName);
						contentManager.AddUnloadMethod("EvadeAIStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				bool registerUnload = false;
				if (registerUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
					{
						if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
						{
							var contentManager = FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName);
							contentManager.AddUnloadMethod("EvadeAIStaticUnload", UnloadStaticContent);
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
		}
		private object GetMember(string memberName)
		{
			switch(memberName)
			{
			}
			return null;
		}
	}
}
