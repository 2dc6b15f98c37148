/*
 * Counts a mine down from LifeTime and explodes it when time runs out, hurting the player only if
 * they are active and inside EffectZone. It stops moving once Z reaches 0.5, refuses every hit,
 * and reports score when killed by the player.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Utilities;
using FlatRedBall.Instructions;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.Input;
using IxnoVik.Entities.Loots;
using IxnoVik.Performance;

namespace IxnoVik.Entities.Enemies
{
	public partial class MineEnemy
	{
		private float _timer;
	    public float LifeTime = 3;

	    public Player PlayerRef;

        void CustomInitialize()
		{
		    // The countdown starts from LifeTime at initialization, so changing LifeTime later
		    // does not restart it.
		    _timer = LifeTime;
		    _drawable_batch.Scale_X = 0.5f;
            _drawable_batch.Scale_Y = 0.5f;
            _drawable_batch.Scale_Z = 0.5f;
		}

		void CustomActivity()
		{
		    _timer -= TimeManager.SecondDifference;
		    // With LifeTime 3, the timer goes negative on the first frame after about three
		    // seconds.
		    if (_timer < 0) Explode(true);
		    if (Z <= 0.5f)
		    {
                // Clearing acceleration too keeps it from picking up speed again.
                Velocity = Vector3.Zero;
                Acceleration = Vector3.Zero;
            }
		    
		}

		void CustomDestroy()
		{
		}

        static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public override void Explode(bool play_sound)
        {
            if (PlayerRef.IsActive && EffectZone.CollideAgainst(PlayerRef.HitCollision))
            {
                PlayerRef.GotHit();
            }
            base.Explode(play_sound);
        }

        public override bool Hit(float life_lost)
        {
            // Always false, so damage never takes the mine down.
            return false;
        }
        public override bool HitByPlayer(float life_lost)
        {
            return false;
        }

        public sealed override void KilledByPlayer()
        {
            base.KilledByPlayer();
            // The base kill logic runs first, but no score is recorded without _gm.
            if (_gm == null) return;
            // The EMP flag comes from the current model when a batch exists, and is false
            // otherwise.
            if (_drawable_batch != null)
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            else
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
        }
	}
}
