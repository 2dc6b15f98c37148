using System;
#if FRB_MDX

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
#else

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endif
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;

using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math;

namespace IxnoVik.Entities.AI;

public class DislokAI : BaseAI, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
{
	public float DetectionRange = 10f;

	private void CustomInitialize()
	{
		_current_state = EnnemyState.Wander;
		InitializeWander();
	}

	private void CustomActivity()
	{
		if (!((IxnoVik.Entities.Enemies.BaseEnemy)Parent).IsActive)
		{
			return;
		}
		if (_current_state == EnnemyState.EMP)
		{
			EMPWonder();
			return;
		}
		float secondDifference = TimeManager.SecondDifference;
		float speed = 0f;
		switch (_current_state)
		{
			case EnnemyState.Wander:
				Wander();
				speed = MaxSpeed;
				if (Vector3.Distance(TargetPosition, base.Position) < DetectionRange)
				{
					_current_state = EnnemyState.Chasing;
				}
				break;
			case EnnemyState.Chasing:
				_orientation = NorroLor.SPG_MathUtils.TurnToFace(base.Position, TargetPosition, _orientation, _max_turn_speed);
				speed = MaxSpeed;
				break;
		}
		_sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
		Parent.XVelocity = _sight.X * speed * _slow_power;
		Parent.YVelocity = _sight.Y * speed * _slow_power;
		Parent.RotationZ = _orientation;
	}

	private void CustomDestroy()
	{
	}

	private static void CustomLoadStaticContent(string contentManagerName)
	{
	}

	public static string ContentManagerName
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

	public int Index
    {
        get;
        set;
    }

	public bool Used
    {
        get;
        set;
    }

	public DislokAI(string contentManagerName)
		: this(contentManagerName, true)
	{
	}

	public DislokAI(string contentManagerName, bool addToManagers)
		: base(contentManagerName, addToManagers)
	{
		ContentManagerName = contentManagerName;
	}

	protected override void InitializeEntity(bool addToManagers)
	{
		LoadStaticContent(ContentManagerName);
		base.InitializeEntity(addToManagers);
	}

	public override void AddToManagers(Layer layerToAddTo)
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
		if (Used)
		{
			IxnoVik.Factories.DislokAIFactory.MakeUnused(this, false);
		}
		CustomDestroy();
	}

	public override void PostInitialize()
	{
		base.PostInitialize();
		MaxSpeed = 5f;
		MaxTurnSpeed = 0.5f;
		CircleDistance = 20f;
		CircleRadius = 3f;
		WanderTimeOut = 2f;
		WanderingTurnSpeedCoeff = 0f;
		WanderingTurnSpeedCoeffLim = 0f;
		EMPDuration = 3f;
		DetectionRange = 10f;
	}

	public override void AddToManagersBottomUp(Layer layerToAddTo)
	{
		base.AddToManagersBottomUp(layerToAddTo);
		float rotationX = base.RotationX;
		float rotationY = base.RotationY;
		float rotationZ = base.RotationZ;
		float x = base.X;
		float y = base.Y;
		float z = base.Z;
		base.X = 0f;
		base.Y = 0f;
		base.Z = 0f;
		base.RotationX = 0f;
		base.RotationY = 0f;
		base.RotationZ = 0f;
		base.X = x;
		base.Y = y;
		base.Z = z;
		base.RotationX = rotationX;
		base.RotationY = rotationY;
		base.RotationZ = rotationZ;
	}

	public override void ConvertToManuallyUpdated()
	{
		base.ConvertToManuallyUpdated();
		ForceUpdateDependenciesDeep();
				SpriteManager.ConvertToManuallyUpdated(this);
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
					FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("DislokAIStaticUnload", UnloadStaticContent);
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

	private static object mLockObject = new object();

	private static bool mHasRegisteredUnload = false;

	private static bool IsStaticContentLoaded = false;
}
