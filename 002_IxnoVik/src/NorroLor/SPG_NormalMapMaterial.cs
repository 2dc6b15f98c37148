/*
 * Lit material that keeps the Lambert camera and lighting behavior unchanged; its constructor and
 * update override only defer to the base class.
 */
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using IxnoVik.GraphicEngine;

namespace NorroLor
{
    public class SPG_NormalMapMaterial : SPG_LambertMaterial
    {
        public SPG_NormalMapMaterial(Effect effect) : base(effect)
        {

        }

        public override void UpdateEffectParameters()
        {
            base.UpdateEffectParameters();
        }
    }
}
