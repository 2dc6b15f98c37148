/*
 * Drives an energy enemy that zig-zags inside its wander zone and periodically tells its parent
 * EnergyEnemy to drop. After a countdown it spins in place, plays a teleport effect and destroys
 * the parent. CustomActivity runs each frame through Activity and has two phases keyed on
 * TimeBeforeTeleport: while that value is non-negative the entity moves and drops, and once it
 * goes negative the entity only spins down. The _timer field serves both phases, first as the drop
 * interval and then as the disappear countdown. CustomInitialize, called from AddToManagers,
 * creates the particle system and seeds the timers that Activity counts down.
 */
using System;
using FlatRedBall;
using FlatRedBall.Content;
using FlatRedBall.Graphics;
using FlatRedBall.Performance;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using IxnoVik.GraphicEngine;
using NorroLor;


namespace IxnoVik.Entities.AI
{
	/// <summary>
	/// Movement state such as _orientation, _current_state, _max_speed, _slow_power, _sight and
	/// WanderZone is inherited from BaseAI. This class writes the result into the Parent's velocity
	/// and rotation each frame.
	/// </summary>
	public class EnergyAI : BaseAI, FlatRedBall.Graphics.IDestroyable
	{
        #region Fields
        /// <summary>
        /// Seconds between Drop calls on the parent, and the value _timer is refilled to after each
        /// drop.
        /// </summary>
        public float TimeBetweenDrop = 0.75f;
        /// <summary>
        /// Minimum seconds between zig-zag turns. Together with ChangeDirectionHysteresis it also
        /// sets how far ahead UpdateMovement probes the wander zone.
        /// </summary>
        public float ChangeDirectionTime = 0.5f;
        /// <summary>
        /// Random extra time added to each turn delay, so with the defaults a turn comes every 0.5
        /// to 1.0 seconds.
        /// </summary>
        public float ChangeDirectionHysteresis = 0.5f;
        
        //Timer pour drop
        private float _timer;
        // Timer pour changement de direction
        private float _direction_timer;
        // Duree durant teleportation
        public float TimeBeforeTeleport = 10.0f;
        /// <summary>
        /// Length of the spin-out after the teleport sound. _timer is set to this value, and the
        /// parent is destroyed once _timer falls below zero.
        /// </summary>
        public float TimeBeforeDisappear = 3.0f;
        /// <summary>
        /// Created in CustomInitialize and removed in CustomDestroy; played once during the
        /// spin-out.
        /// </summary>
        private SPG_ParticleHandler _teleport_particles;
        /// <summary>
        /// Ensures the teleport effect plays on only one frame.
        /// </summary>
        bool _exiting;
        /// <summary>
        /// Which way the next turn leans. It is flipped after every turn, which produces the
        /// zig-zag.
        /// </summary>
        bool _direction_boolean;
        /// <summary>
        /// Cue of the teleport sound, kept so that KillSound can stop it.
        /// </summary>
        Cue _sound;
        private static object mLockObject = new object();
        /// <summary>
        /// Shared by all EnergyAI instances and cleared again by UnloadStaticContent.
        /// </summary>
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        #endregion
        
        #region Properties
        /// <summary>
        /// Hides the inherited name but reads and writes BaseAI's static value, so every AI type
        /// shares one content manager name.
        /// </summary>
        public static new string ContentManagerName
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
        

        
        #region Methods
        public EnergyAI (string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
        public EnergyAI (string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
            // Runs after the base has added the entity, and resets the AI state each time it is
            // called.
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
		/// <summary>
		/// Applies this enemy's tuning over the base values and restores the public timing fields
		/// to their defaults, so any values set on the instance earlier are overwritten.
		/// </summary>
		public override void PostInitialize()
		{
			base.PostInitialize();
            MaxSpeed = 5;
            MaxTurnSpeed = 0.5f;
            CircleDistance = 20;
            CircleRadius = 3;
            WanderTimeOut = 2;
            WanderingTurnSpeedCoeff = 0;
            WanderingTurnSpeedCoeffLim = 0;
            EMPDuration = 3;
            TimeBetweenDrop = 0.75f;
            ChangeDirectionTime = 0.5f;
            ChangeDirectionHysteresis = 0.5f;
            // A negative value left here would put the entity straight into the spin-out on its
            // first frame.
            TimeBeforeTeleport = 10.0f;
            TimeBeforeDisappear = 3.0f;
        }
        /// <summary>
        /// Saves position and rotation, zeroes them, then writes the saved values back, so the
        /// entity ends where it was after the base call.
        /// </summary>
        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float tempRotationX = RotationX;
            float tempRotationY = RotationY;
            float tempRotationZ = RotationZ;
            float tempX = this.X;
            float tempY = this.Y;
            float tempZ = this.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            this.X = tempX;
            this.Y = tempY;
            this.Z = tempZ;
            this.RotationX = tempRotationX;
            this.RotationY = tempRotationY;
            this.RotationZ = tempRotationZ;
        
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            // Dependencies are refreshed before the entity leaves automatic updating, so its last
            // computed position is current.
            ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// ContentManagerName is updated on every call, but the body runs only once until
        /// UnloadStaticContent clears the flag.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload callback is registered at most once, and never with the global
                    // content manager. Unloading the named manager therefore resets the flags, and
                    // the next load repeats this setup.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EnergyAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Set the content manager for Texture mapped Model Methods
                bool bTextureRegistrationPresent = false;
                if (bTextureRegistrationPresent == true && (ContentManagerName != FlatRedBallServices.GlobalContentManager))
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EnergyAIStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }


        /// <summary>
        /// Invoked through the unload method registered in LoadStaticContent.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

		
        /// <summary>
        /// The switch has no cases, so every name returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch (memberName)
            {
            }
            return null;
		}
        #endregion
        
        #region Custom code here
        private void CustomInitialize()
        {
            // Starts in Wander, which is the only state in which UpdateMovement runs.
            _current_state = EnnemyState.Wander;
            // Begins with a full drop interval, so with the defaults the first drop comes about
            // 0.75 s after spawn.
            _timer = TimeBetweenDrop;
            _direction_timer = ChangeDirectionTime;
            // Created at the origin; Play receives the real position when the spin-out reaches 1.5
            // s remaining.
            _teleport_particles = RenderManager.Instance.AddParticlesSystem("Hero_Teleport", Vector3.Zero);
            // Random starting lean, so the direction of the first turn varies between instances.
            _direction_boolean = FlatRedBallServices.Random.NextDouble() > 0.5;
        }    

        private void CustomActivity()
        {
            // A parent in Loot mode freezes the AI: no timer advances and the velocity is left as
            // it is. The cast requires the parent to be a BaseEnemy.
            if (((IxnoVik.Entities.Enemies.BaseEnemy)Parent).CurrentMode == IxnoVik.Entities.Enemies.BaseEnemy.EnemyMode.Loot)
            {
                return;
            }
            float time = FlatRedBall.TimeManager.SecondDifference;
            // Stays 0 during the spin-out, so the entity turns in place without moving.
            float currentSpeed = 0.0f;
            if (TimeBeforeTeleport < 0)
            {
                this._timer -= TimeManager.SecondDifference;
                // The spin rate grows linearly from 0 to 30 radians per second as _timer falls
                // from TimeBeforeDisappear to 0. With the default 3 s and _timer at 1.5, the rate
                // is (3 - 1.5) / 3 * 30 = 15.
                _orientation += (TimeBeforeDisappear - _timer) /
                    TimeBeforeDisappear * 30 * TimeManager.SecondDifference;
                // Fires once, when 1.5 s remain. The effect is placed 0.3 below the entity along
                // Z.
                if (!_exiting && _timer < 1.5f)
                {
                    if (_teleport_particles != null)
                    {
                        _teleport_particles.Play(Position - Vector3.UnitZ * 0.3f);
                    }
                    _exiting = true;
                }
                // The cast requires the parent to be an EnergyEnemy.
                if (_timer < 0)
                {
                    ((Enemies.EnergyEnemy)this.Parent).Destroy();
                }
            }
            else
            {
                currentSpeed = _max_speed;
                TimeBeforeTeleport -= time;
                // On the frame the countdown crosses zero, the spin-out begins: the sound starts
                // and _timer is refilled with the disappear time. The early return leaves last
                // frame's velocity in place.
                if (TimeBeforeTeleport < 0)
                {
                    // The emitter takes the entity's Y as its Z coordinate.
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                    _sound = SP_Game.AudioManager.Play3DSound("Ennemy_EnergyBox_Teleport_01");
                    _timer = TimeBeforeDisappear;
                    return;
                }

                if (this._current_state == EnnemyState.Wander)
                {
                    UpdateMovement(time);
                }
                // Counts down the drop interval; when it crosses below zero it is refilled and the
                // parent drops. At 0.75 s and 60 frames per second, that is about every 45 frames.
                if (this._timer > 0)
                {
                    this._timer -= time;
                    if (_timer < 0)
                    {
                        _timer = TimeBetweenDrop;
                        ((Enemies.EnergyEnemy)this.Parent).Drop();
                    }
                }
                // Hands the frame to EMPWonder and returns before the velocity update below.
                if (_current_state == EnnemyState.EMP)
                {
                    EMPWonder();
                    return;
                }
            }
            // The speed is scaled by the slow factor, and the velocity follows the current
            // orientation at that speed.
            currentSpeed *= _slow_power;
            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            this.Parent.XVelocity = _sight.X * currentSpeed;
            this.Parent.YVelocity = _sight.Y * currentSpeed;
            this.Parent.RotationZ = _orientation;
        }

        private void CustomDestroy()
        {
            //Supprimer les particules
            if (_teleport_particles != null)
            {
                GraphicEngine.RenderManager.Instance.RemoveParticle(this._teleport_particles);
                // Cleared so that a later call does not remove the particles again.
                _teleport_particles = null;
            }
        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {


        }
        /// <summary>
        /// Does nothing if the teleport sound was never started.
        /// </summary>
        public void KillSound()
        {
            if (_sound != null)
            {
                _sound.Stop(AudioStopOptions.AsAuthored);
            }
        }

        /// <summary>
        /// Picks a new heading at most once per _direction_timer period. Each new heading is a
        /// quarter turn from the current one, preferring directions that keep the entity inside
        /// WanderZone.
        /// </summary>
        public void UpdateMovement(float delta_time)
        {
            // The frame that brings the timer to zero or below still returns, so the turn happens
            // on the next call.
            if (_direction_timer > 0)
            {
                _direction_timer -= delta_time;
                return;
            }
            float temp_orientation = _orientation;
            double rand = FlatRedBallServices.Random.NextDouble();
            // When _direction_boolean is true, the turn is +90 degrees 75% of the time and -90
            // degrees otherwise; false reverses this. Flipping the flag after each turn makes
            // consecutive turns lean opposite ways.
            if (_direction_boolean)
            {
                if (rand > 0.75)
                {
                    temp_orientation -= (float)(Math.PI / 2.0f);
                }
                else
                {
                    temp_orientation += (float)(Math.PI / 2.0f);
                }
            }
            else
            {
                if (rand > 0.75)
                {
                    temp_orientation += (float)(Math.PI / 2.0f);
                }
                else
                {
                    temp_orientation -= (float)(Math.PI / 2.0f);
                }
            }
            _direction_boolean = !_direction_boolean;
            float angle_x = (float)Math.Cos(temp_orientation);
            float angle_y = (float)Math.Sin(temp_orientation);
            // Probes where the entity would be after the longest turn delay at full speed. With a
            // max speed of 5 and a delay of 0.5 + 0.5 s, the probe is 5 units ahead.
            Vector3 target_pos = Position + new Vector3(angle_x, angle_y, 0) * _max_speed * (ChangeDirectionTime + ChangeDirectionHysteresis);
            // If the probe leaves the zone, the other three quarter-turn headings are tried, and
            // the one whose probe has the smallest squared distance to the zone's Position wins.
            // The first choice stays if none of them is closer.
            if (!WanderZone.IsPointInside(ref target_pos))
            {
                float current_dist = Vector3.DistanceSquared(WanderZone.Position, target_pos);
                float alternative_orientation = temp_orientation;
                for (int i = 0; i < 3; ++i)
                {
                    alternative_orientation += (float)Math.PI / 2.0f;
                    angle_x = (float)Math.Cos(alternative_orientation);
                    angle_y = (float)Math.Sin(alternative_orientation);
                    target_pos = Position + (new Vector3(angle_x, angle_y, 0) * _max_speed) * (ChangeDirectionTime + ChangeDirectionHysteresis);
                    float alternative_dist = Vector3.DistanceSquared(WanderZone.Position, target_pos);
                    if (alternative_dist < current_dist)
                    {
                        temp_orientation = alternative_orientation;
                        current_dist = alternative_dist;
                    }
                }
            }
            _orientation = temp_orientation;
            // The next turn comes after ChangeDirectionTime plus up to ChangeDirectionHysteresis
            // seconds, which is 0.5 to 1.0 s with the defaults.
            _direction_timer = ChangeDirectionTime + (float)FlatRedBallServices.Random.NextDouble() * ChangeDirectionHysteresis;
        }
        #endregion
    }
}
