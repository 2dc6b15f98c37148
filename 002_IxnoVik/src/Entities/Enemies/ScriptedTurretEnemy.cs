/*
 * Gives the turret its firing behavior. Each frame CustomActivity keeps the drawable batch on the
 * entity's position and Z rotation, then runs one of three timer-driven patterns chosen by Type.
 * The patterns share _timer, _state and _utility_index, and they fire through Shoot or
 * TripleShoot, which spawn SingleEnemyBullet objects from their factory. KilledByPlayer reports
 * the kill to the score manager.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.Bullets;
using IxnoVik.Factories;
using System;
using IxnoVik.Entities.Loots;
namespace IxnoVik.Entities.Enemies
{
	public partial class ScriptedTurretEnemy
	{
        #region Fields

        /// <summary>
        /// Seconds left until the next shot; it is decremented every frame before the pattern
        /// checks its state.
        /// </summary>
        float _timer;
        /// <summary>
        /// 0 means a pattern is starting or restarting and sets the timer; 1 means it is waiting to
        /// fire.
        /// </summary>
        int _state;
        /// <summary>
        /// Counts the shots fired in the current burst of the triple patterns.
        /// </summary>
        int _utility_index;
        #endregion
		/// <summary>
		/// Initialization logic which is execute only one time for this Entity (unless the Entity is pooled).
		/// This method is called when the Entity is added to managers. Entities which are instantiated but not
		/// added to managers will not have this method called.
		/// </summary>
        /// 

        #region CustomInitialize

        private void CustomInitialize()
		{
            // Reset on each add to managers, so a reused turret starts the straight pattern from
            // its first state.
            Type = "0";
            _state = 0;
            _utility_index = 0;
		}
        #endregion
        #region CustomActivity

        private void CustomActivity()
		{
            if (_drawable_batch != null)
            {
                // The batch is moved before firing, so its drawing tracks the entity in the same
                // frame.
                _drawable_batch.Position = Position;
                _drawable_batch.Rotation_Z = RotationZ;
            }

            switch (Type)
            {
                case "0":
                    UpdateStraightShoot();
                    break;
                case "1":
                    UpdateTripleShoot();
                    break;
                case "2":
                    UpdateSpreadTripleShoot();
                    break;
                // Unknown Type values fall back to straight shooting.
                default:
                    UpdateStraightShoot();
                    break;
            }
		}
        #endregion
        #region CustomDestroy

        private void CustomDestroy()
		{

		}
        #endregion
        #region CustomLoadStaticContent

        // This is called when the game loads or reloads
        // content.
        static void CustomLoadStaticContent(string contentManagerName)
        {
		}
        #endregion

        void UpdateStraightShoot()
        {
            _timer -= TimeManager.SecondDifference;
            switch (_state)
            {
                case 0:
                    // Overwrites the decrement above, so the first shot comes 2 seconds after the
                    // pattern starts. The timer is then reset to 2 rather than increased, so time
                    // overshot in a frame is dropped.
                    _timer = 2;
                    _state = 1;
                    break;
                case 1:
                    if (_timer < 0)
                    {
                        Shoot();
                        _timer = 2;
                    }
                    break;
            }
        }

        void UpdateTripleShoot()
        {
            _timer -= TimeManager.SecondDifference;
            switch (_state)
            {
                case 0:
                    // Burst timing: a 1.5 second wait, then shots 0.2 seconds apart.
                    _timer = 1.5f;
                    _state = 1;
                    _utility_index = 0;
                    break;
                case 1:
                    if (_timer < 0)
                    {
                        Shoot();
                        _timer = 0.2f;
                        _utility_index += 1;

                        // The third shot raises _utility_index to 3, and state 0 then starts the
                        // 1.5 second wait again, so each burst is three shots.
                        if (_utility_index > 2)
                        {
                            _state = 0;
                        }
                    }
                    break;
            }
        }

        void UpdateSpreadTripleShoot()
        {
            _timer -= TimeManager.SecondDifference;
            switch (_state)
            {
                case 0:
                    _timer = 1.5f;
                    _state = 1;
                    _utility_index = 0;
                    break;
                case 1:
                    if (_timer < 0)
                    {
                        // Same timing as UpdateTripleShoot, but each step fires a three-bullet
                        // spread.
                        TripleShoot();
                        _timer = 0.2f;
                        _utility_index += 1;

                        if (_utility_index > 2)
                        {
                            _state = 0;
                        }
                    }
                    break;
            }
        }

		/// <summary>
		/// Instantiates an enemy bullet. This can be called externally by any object
		/// which can have an enemy shoot.
		/// </summary>
        public sealed override void Shoot()
        {
            // Adding 1.5707964, a quarter turn, makes rotation 0 fire along +Y: cos gives about 0
            // and sin gives 1.
            float vx = (float)Math.Cos(RotationZ + 1.5707964f);
            float vy = (float)Math.Sin(RotationZ + 1.5707964f);

            // Turrets with these names ignore RotationZ and fire along a fixed diagonal; for
            // example, "Turret45" uses (-0.7, 0.7), up and to the left.
            if (Name == "Turret45")
            {
                vx = -0.7f;
                vy = 0.7f;
            }
            else if (Name == "Turret135")
            {
                vx = -0.7f;
                vy = -0.7f;
            }
            else if (Name == "Turret45_2")
            {
                vx = 0.7f;
                vy = 0.7f;
            }
            else if (Name == "Turret135_2")
            {
                vx = 0.7f;
                vy = -0.7f;
            }

            SingleEnemyBullet potentialBullet = SingleEnemyBulletFactory.CreateNew();
            // The bullet starts one unit out along the direction and 0.5 higher in Z, with a
            // velocity of 13 times the direction.
            potentialBullet.Shoot(Position + new Vector3(vx, vy, 0.5f), new Vector3(vx * 13f, vy * 13f, 0));
        }

        public void TripleShoot()
        {
            float rot_z = RotationZ + 1.5707964f;
            float vx = (float)Math.Cos(rot_z);
            float vy = (float)Math.Sin((rot_z));

            SingleEnemyBullet potentialBullet = SingleEnemyBulletFactory.CreateNew();
            potentialBullet.Shoot(Position + new Vector3(vx, vy, 0.5f), new Vector3(vx * 13f, vy * 13f, 0));

            // The side bullets are turned 0.7853982, an eighth turn, either way from the center
            // one, making a 90-degree fan.
            vx = (float)Math.Cos(rot_z + 0.7853982f);
            vy = (float)Math.Sin(rot_z + 0.7853982f);

            potentialBullet = SingleEnemyBulletFactory.CreateNew();
            potentialBullet.Shoot(Position + new Vector3(vx, vy, 0.5f), new Vector3(vx * 13f, vy * 13f, 0));

            vx = (float)Math.Cos(rot_z - 0.7853982f);
            vy = (float)Math.Sin(rot_z - 0.7853982f);

            potentialBullet = SingleEnemyBulletFactory.CreateNew();
            potentialBullet.Shoot(Position + new Vector3(vx, vy, 0.5f), new Vector3(vx * 13f, vy * 13f, 0));
        }
        public sealed override void KilledByPlayer()
        {
            // Base handling runs first; without a game manager no score is reported.
            base.KilledByPlayer();
            if (_gm == null)
            {
                return;
            }

            if (_drawable_batch != null)
            {
                // The current model's IsEmp flag is passed with the kill; without a batch, false
                // is passed.
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            }
            else
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
            }
        }
    }
}
