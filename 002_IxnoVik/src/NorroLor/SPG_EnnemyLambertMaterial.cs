/*
 * Sets an enemy's shader State on each update from its Hit, Emp and Slow flags. Hit takes priority
 * over Emp, then Slow, and -1 is sent when none is set.
 */
using Microsoft.Xna.Framework.Graphics;

using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;

using Microsoft.Xna.Framework;

namespace NorroLor
{
	public class SPG_EnnemyLambertMaterial : SPG_LambertMaterial
	{
 
		protected const float HIT_DURATION = 0.25f;
		public bool Hit;
        public bool Emp;
        public bool Slow;
		/// <summary>
		/// Starts at HIT_DURATION, so setting Hit without lowering HitTimer clears it on the next
		/// update.
		/// </summary>
		public float HitTimer;
		
		public SPG_EnnemyLambertMaterial(Effect effect)
            : base(effect)
        {
			Hit = false;
			Emp = false;
			Slow = false;
			HitTimer = HIT_DURATION;
        }

       public override void UpdateEffectParameters()
        {
            base.UpdateEffectParameters();

			if(Hit)
			{
				if(_state_parameter != null)
				{
					_state_parameter.SetValue(HIT);
				}
				if(HitTimer >= HIT_DURATION)
				{
					Hit = false;
				}
				else
				{
					// Example: starting from HitTimer 0 at 1/60 s per update, about 15 updates
					// pass before it reaches 0.25.
					HitTimer += TimeManager.SecondDifference;				
				}
			}
			else if(Emp)
			{	
				if(_state_parameter != null)
				{
					_state_parameter.SetValue(EMP);
				}
			}
			else if(Slow)
			{
				if(_state_parameter != null)
				{
					_state_parameter.SetValue(SLOW);
				}
			}
			else
			{
				if(_state_parameter != null)
				{
					_state_parameter.SetValue(-1);
				}
			}
        }
	}
}
