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
using IxnoVik.Entities.Loots;
namespace IxnoVik.Entities.Enemies
{
	public partial class SawEnemy
	{
        #region Fields

        /// <summary>
        /// Progress of the current grow or shrink, from 0 to 1; one second of game time covers the
        /// whole range.
        /// </summary>
        float _scale_amount;
        Vector3 _scale_start;
        Vector3 _scale_end;
        /// <summary>
        /// True while a grow may still start or a shrink is under way; false once a grow has begun.
        /// </summary>
        bool _can_compute;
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
            _scale_amount = 0f;
            _scale_start = Vector3.Zero;
            _scale_end = new Vector3(0.5f);
            _can_compute = true;
		}
        #endregion

        /// <summary>
        /// Snaps the model to _scale_start, then starts a grow from there to 0.5 on each axis.
        /// </summary>
        public void InitializeScale()
        {
            if (Model != null)
            {
                Model.SetScale(_scale_start);
            }
            ComputeUpScale();
        }

        #region CustomActivity

        private void CustomActivity()
		{
            // Linear over one second: 0.5 s into a grow from zero, the scale is 0.25.
            if (_scale_amount < 1f)
            {
                _scale_amount += TimeManager.SecondDifference;
                Model.SetScale(NorroLor.SPG_MathUtils.Vec3Lerp(_scale_start, _scale_end, _scale_amount));
                Model.SetScale(NorroLor.SPG_MathUtils.Vec3Lerp(_scale_start, _scale_end, _scale_amount));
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

        /// <summary>
        /// Shrinks from the current scale to zero. Reopening _can_compute makes IsReady wait for
        /// the shrink and lets a later grow start. A saw the player shot down has given its model
        /// back; it shrinks from zero.
        /// </summary>
        public void ComputeInScale()
        {
            _can_compute = true;
            _scale_amount = 0f;
            _scale_start = Model != null ? Model.Scale : Vector3.Zero;
            _scale_end = Vector3.Zero;
        }

        /// <summary>
        /// During a grow this is true at once. After ComputeInScale it stays false until the shrink
        /// completes.
        /// </summary>
        public bool IsReady()
        {
            if (_can_compute == false)
            {
                return true;
            }
            return _scale_amount >= 1f;
        }

        public void ComputeUpScale()
        {
            // Ignored while a grow is already in progress, so repeated calls don't restart it.
            if (_can_compute == true)
            {
                _scale_amount = 0f;
                _scale_start = Model.Scale;
                _scale_end = new Vector3(0.5f);
                _can_compute = false;
            }
        }

        public sealed override void KilledByPlayer()
        {
            base.KilledByPlayer();
            if (_gm == null)
            {
                // No game manager means no score, but base.KilledByPlayer has already run.
                return;
            }

            if (_drawable_batch != null)
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            }
            else
            {
                _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
            }
        }
    }
}
