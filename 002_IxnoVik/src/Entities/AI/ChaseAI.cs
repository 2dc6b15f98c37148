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
using IxnoVik.Screens;
using IxnoVik.Entities.Decor;

namespace IxnoVik.Entities.AI;

public class ChaseAI : BaseAI, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
{
	private float mCaughtDistance;
	private float mChaseDistance;
	private float mMaxChaseSpeed;
	private float mAnimationTimer;
	private float mMinTimeBeforeChase;
	public float AnimationTimer
    {
        get { return mAnimationTimer; }
    }

	public float ChaseDistance = 10f;

	public float ChaseHysteresis = 2f;

	public float CaughtDistance;

	public float MaxChaseSpeed = 8f;

	public float AnimationTime = 0.25f;

	private void CustomInitialize()
	{
		_current_state = EnnemyState.Wander;
		_hysteresis = ChaseHysteresis;
		mCaughtDistance = CaughtDistance;
		mChaseDistance = ChaseDistance;
		mMaxChaseSpeed = MaxChaseSpeed;
		mMinTimeBeforeChase = 0.5f;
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
		if (mMinTimeBeforeChase >= 0.0)
		{
			mMinTimeBeforeChase -= secondDifference;
		}
		float chaseDistance = mChaseDistance;
		float caughtDistance = mCaughtDistance;
		switch (_current_state)
		{
			case EnnemyState.Wander:
				chaseDistance -= _hysteresis / 2f;
				break;
			case EnnemyState.Chasing:
				chaseDistance += _hysteresis / 2f;
				caughtDistance -= _hysteresis / 2f;
				break;
			case EnnemyState.Caught:
				caughtDistance += _hysteresis / 2f;
				break;
		}
		Vector3 position = Vector3.Zero;
		if (!(Vector3.Distance(base.Position, TargetPosition) < chaseDistance))
		{
			GameplayScreen gameplayScreen = (GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;
			for (int i = 0; i < gameplayScreen.DestructibleObjectInstances.Count; i++)
			{
				if (gameplayScreen.DestructibleObjectInstances[i].ToBeDefended && Vector3.Distance(base.Position, gameplayScreen.DestructibleObjectInstances[i].Position) < chaseDistance)
				{
					position = gameplayScreen.DestructibleObjectInstances[i].Position;
					break;
				}
			}
		}
		else
		{
			position = TargetPosition;
		}
		if (_current_state == EnnemyState.Think)
		{
			mAnimationTimer -= TimeManager.SecondDifference;
			if (mAnimationTimer < 0f)
			{
                mAnimationTimer = 0f;
				_current_state = EnnemyState.Chasing;
			}
		}
		else if (position != Vector3.Zero)
		{
			if (_current_state == EnnemyState.Wander && mMinTimeBeforeChase < 0f)
			{
				_current_state = EnnemyState.Think;
				mAnimationTimer = AnimationTime;
				SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
				if (Parent is IxnoVik.Entities.Enemies.EliteChaseEnemy)
				{
					SP_Game.AudioManager.Play3DSound("Ennemy_RoundShuttle_Little_Aggro_01");
				}
				else
				{
					SP_Game.AudioManager.Play3DSound("Ennemy_RoundShuttle_Big_Aggro_01");
				}
			}
		}
		else
		{
			_current_state = EnnemyState.Wander;
		}
		float speed = 0f;
		if (_current_state == EnnemyState.Chasing)
		{
			_orientation = NorroLor.SPG_MathUtils.TurnToFace(base.Position, position, _orientation, _max_turn_speed);
			speed = mMaxChaseSpeed;
		}
		else if (_current_state == EnnemyState.Wander)
		{
			Wander();
			speed = _max_speed;
		}
		else
		{
			speed = 0f;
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

	public void SetNewValue(float caught_dist, float chase_dist, float max_speed) 
	{ 
		mCaughtDistance = caught_dist; 
		mChaseDistance = chase_dist; 
		mMaxChaseSpeed = max_speed;  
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

	public ChaseAI(string contentManagerName)
		: this(contentManagerName, true)
	{
	}

	public ChaseAI(string contentManagerName, bool addToManagers)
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
			IxnoVik.Factories.ChaseAIFactory.MakeUnused(this, false);
		}
		CustomDestroy();
	}

	public override void PostInitialize()
	{
		base.PostInitialize();
		MaxSpeed = 3f;
		MaxTurnSpeed = 0.2f;
		CircleDistance = 5f;
		CircleRadius = 3f;
		WanderTimeOut = 1f;
		ChaseDistance = 10f;
		CaughtDistance = 0f;
		ChaseHysteresis = 2f;
		WanderingTurnSpeedCoeff = 0.15f;
		WanderingTurnSpeedCoeffLim = 0.3f;
		MaxChaseSpeed = 8f;
		EMPDuration = 3f;
		AnimationTime = 0.25f;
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
					FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ChaseAIStaticUnload", UnloadStaticContent);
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
