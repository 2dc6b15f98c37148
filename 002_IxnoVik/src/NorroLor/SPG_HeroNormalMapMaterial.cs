/*
 * Sets the hero's shader State on each update from the Hit, Emp, Slow and Berserk flags, checked
 * in that order of priority, and sends -1 when none is set.
 */
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;

namespace NorroLor
{
    public class SPG_HeroNormalMapMaterial : SPG_LambertMaterial
    {
        protected const float HIT_DURATION = 0.25f;
        public bool Hit;
        public bool Emp;
        public bool Slow;
        public bool Berserk;
        public float HitTimer;

        public SPG_HeroNormalMapMaterial(Effect effect) : base(effect)
        {
            Hit = false;
            Emp = false;
            Slow = false;
            Berserk = false;
            HitTimer = HIT_DURATION;
        }

        public override void UpdateEffectParameters()
        {
            base.UpdateEffectParameters();

            if (Hit)
            {
                if (_state_parameter != null)
                {
                    // HIT is still sent on the update that clears the flag.
                    _state_parameter.SetValue(HIT);
                }
                // Uses a strict >, unlike the enemy material's >=. Starting from HitTimer 0.25,
                // Hit survives one update that adds SecondDifference, then clears on the next.
                if (HitTimer > HIT_DURATION)
                {
                    Hit = false;
                }
                else
                {
                    // Example: starting from 0 at 1/60 s per update, HitTimer passes 0.25 after
                    // about 16 updates, and the update after that clears Hit.
                    HitTimer += TimeManager.SecondDifference;
                }
            }
            else if (Emp)
            {
                if (_state_parameter != null)
                {
                    _state_parameter.SetValue(EMP);
                }
            }
            else if (Slow)
            {
                if (_state_parameter != null)
                {
                    _state_parameter.SetValue(SLOW);
                }
            }
            else if (Berserk)
            {
                if (_state_parameter != null)
                {
                    _state_parameter.SetValue(BERSERK);
                }
            }
            else
            {
                if (_state_parameter != null)
                {
                    _state_parameter.SetValue(-1);
                }
            }
        }
    }
}
