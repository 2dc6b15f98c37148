/*
 * Drives a crawler enemy's movement: after a short animation pause it wanders in right-angle turns
 * inside its wander zone, calls the parent's Drop on a timer, and drifts randomly while an EMP is
 * active. CustomInitialize seeds the timers, CustomActivity runs every frame, and UpdateMovement
 * and EMPWonder change _orientation, which CustomActivity or EMPWonder then turns into the
 * parent's velocity and rotation. Nothing runs while the parent enemy is in Loot mode.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace IxnoVik.Entities.AI
{
    public partial class CrawlerAI : BaseAI, FlatRedBall.Graphics.IDestroyable
    {
        #region Variables that designers will want to set

        /// <summary>
        /// Seconds between Drop calls once the crawler has left the Think state.
        /// </summary>
        public float TimeBetweenDrop = 0.2f;
        public float ChangeDirectionTime = 0.5f;
        /// <summary>
        /// Extra random time added to ChangeDirectionTime, so each leg lasts between
        /// ChangeDirectionTime and their sum.
        /// </summary>
        public float ChangeDirectionHysteresis = 0.5f;
        public float AnimationTime = 0.5f;

        #endregion

        #region Variables Usually inherited from Base or Used by Entity

        private float _timer;
        private float _direction_timer;
        private float _animation_timer;
        /// <summary>
        /// Picks which side UpdateMovement favours for its next turn; it flips after every turn, so
        /// turns tend to alternate and the path zigzags.
        /// </summary>
        private bool _direction_boolean;

        public float AnimationTimer
        {
            get { return _animation_timer; }
        }

        #endregion

        #region Initialize

        private void CustomInitialize()
        {
            // Starts paused in Think so the animation plays for AnimationTime before any movement.
            _current_state = EnnemyState.Think;
            _timer = TimeBetweenDrop;
            _direction_timer = ChangeDirectionTime;
            _animation_timer = AnimationTime;
            _direction_boolean = FlatRedBallServices.Random.NextDouble() > 0.5;
        }

        #endregion

        #region Activity

        private void CustomActivity()
        {
            // Checks if this entity is in Loot mode (thus has loot AI)
            if (((Enemies.BaseEnemy)Parent).CurrentMode == Enemies.BaseEnemy.EnemyMode.Loot)
                return;

            float delta_time = TimeManager.SecondDifference;

            // Think only counts the animation down, then switches to Wander; drops start only
            // after that.
            if (_current_state == EnnemyState.Think)
            {
                _animation_timer -= TimeManager.SecondDifference;
                if (_animation_timer < 0) 
                {
                    _animation_timer = 0;
                    _current_state = EnnemyState.Wander;
                }
            }
            else
            {
                if (_current_state == EnnemyState.Wander) 
                {
                    UpdateMovement(delta_time);
                }

                // Drops continue in every state other than Think, including EMP; the timer is
                // reset on the frame it goes negative, so at the default 0.2 it fires about five
                // times a second.
                if (_timer > 0)
                {
                    _timer -= delta_time;
                    if (_timer < 0)
                    {
                        _timer = TimeBetweenDrop;
                        ((Enemies.CrawlerEnemy)Parent).Drop();
                    }
                }
            }
            
           // EMPWonder sets velocity itself at half speed, so the slow factor below is skipped
           // during an EMP.
           if (_current_state == EnnemyState.EMP)
           {
               EMPWonder();
           }
           else
           {
               float speed = _max_speed;
               speed *= _slow_power;
               // In Think the crawler stays facing _orientation but does not move.
               if (_current_state == EnnemyState.Think)
                   speed = 0;

               _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
               Parent.XVelocity = _sight.X * speed;
               Parent.YVelocity = _sight.Y * speed;
               Parent.RotationZ = _orientation;
           }
        }

        #endregion

        #region Destroy

        private void CustomDestroy()
        {

        }


        #endregion

        #region Loading

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
	
        #endregion

        #region Own Methodes

        /// <summary>
        /// Counts the leg timer down and, once it is used up, picks a new heading a quarter turn
        /// from the current one and starts a new leg.
        /// </summary>
        public void UpdateMovement(float delta_time) 
        {
            if (_direction_timer > 0) 
            {
                _direction_timer -= delta_time;
                return;
            }

            float angle = _orientation;

            double p_energy = FlatRedBallServices.Random.NextDouble();
            // When true the turn is +90° with chance 0.75 and -90° with chance 0.25; when false
            // the odds are reversed.
            if(_direction_boolean)
            {
                if (p_energy > 0.75)
                    angle -= (float)Math.PI / 2;
                else
                    angle += (float)Math.PI / 2;
            }
            else
            {
                if (p_energy > 0.75)
                    angle += (float)Math.PI / 2;
                else
                    angle -= (float)Math.PI / 2;
            }
            _direction_boolean = !_direction_boolean;

            float x = (float)Math.Cos(angle);
            float y = (float)Math.Sin(angle);

            // Projects the longest possible leg at full speed; with the defaults that is 1.0 s of
            // travel along the new heading.
            Vector3 new_position = Position + new Vector3(x,y,0)*_max_speed*(ChangeDirectionTime+ChangeDirectionHysteresis);

            // If that point is outside the zone, the three other quarter turns are tried and the
            // one whose end point lies closest to the zone's centre is kept, so the crawler turns
            // back toward the zone.
            if(!WanderZone.IsPointInside(ref new_position))
            {
                float dist = Vector3.DistanceSquared(WanderZone.Position, new_position);
                float new_angle = angle;
                for(int i = 0 ; i < 3 ; i++)
                {
                    new_angle += (float)Math.PI / 2;
                    x = (float)Math.Cos(new_angle);
                    y = (float)Math.Sin(new_angle);
                    new_position = Position + new Vector3(x,y,0)*_max_speed*(ChangeDirectionTime+ChangeDirectionHysteresis);
                    float new_dist = Vector3.DistanceSquared(WanderZone.Position, new_position);
                    if (new_dist < dist) 
                    {
                        angle = new_angle;
                        dist = new_dist;
                    }
                }
            }

            _orientation = angle;
            // With the defaults the next leg lasts between 0.5 and 1.0 seconds.
            _direction_timer = ChangeDirectionTime + (float)FlatRedBallServices.Random.NextDouble() * ChangeDirectionHysteresis;
        }

       
        /// <summary>
        /// While the EMP timer lasts, the heading jitters by π/16 (11.25°) either way every frame;
        /// once it runs out the EMP is ended on the parent and wandering resumes with a reset
        /// heading.
        /// </summary>
        public override sealed void EMPWonder()
        {
            if (_emp_timer >= 0)
            {
                _emp_timer -= TimeManager.SecondDifference;
                if (FlatRedBallServices.Random.NextDouble() > 0.5)
                {
                    _orientation += (float)Math.PI / 16;
                }
                else
                {
                    _orientation -= (float)Math.PI / 16;
                }
            }
            else
            {
                ((IxnoVik.Entities.Enemies.BaseEnemy)Parent).DesactivateEMP();
                _current_state = EnnemyState.Wander;
                // Each branch draws a new random number, so the heading becomes 0 with chance
                // 0.75, π/2 with 0.125, π with 0.03125, and otherwise stays as it was.
                if (FlatRedBallServices.Random.NextDouble() > 0.25)
                {
                    _orientation = 0;
                }
                else if (FlatRedBallServices.Random.NextDouble() > 0.5)
                {
                    _orientation = (float)Math.PI / 2; // 90 degrees
                }
                else if (FlatRedBallServices.Random.NextDouble() > 0.75)
                {
                    _orientation = (float)Math.PI; // 180 degrees
                }
            }

            _sight = new Vector2((float)Math.Cos(_orientation), (float)Math.Sin(_orientation));
            // EMP drift uses half of _max_speed and ignores _slow_power.
            Parent.XVelocity = _sight.X * _max_speed/2;
            Parent.YVelocity = _sight.Y * _max_speed/2;
            Parent.RotationZ = _orientation;

        }

        #endregion
    }
}
