/*
 * Reuses the enemy material's hit, EMP and slow State handling unchanged; its constructor and
 * update override add nothing beyond calling the base.
 */
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework;

namespace NorroLor
{
    public class SPG_EnnemyNormalMapMaterial : SPG_EnnemyLambertMaterial
    {
        public SPG_EnnemyNormalMapMaterial(Effect effect) : base(effect)
        {

        }

        public override void UpdateEffectParameters()
        {
            base.UpdateEffectParameters();
        }
    }
}
