/*
 * Enemy material that also lets code set the shader's slow tint.
 */
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using Microsoft.Xna.Framework;

namespace NorroLor
{
	public class SPG_JungleBossLamberMapMaterial : SPG_EnnemyLambertMaterial
	{
		EffectParameter _slow_color_parameter;
		public SPG_JungleBossLamberMapMaterial(Effect effect)
            : base(effect)
		{
			 _slow_color_parameter = effect.Parameters["SlowColor"];
		}

       public override void UpdateEffectParameters()
        {
            base.UpdateEffectParameters();
        }

		/// <summary>
		/// Writes straight to the effect with no stored copy, so UpdateEffectParameters never
		/// resends it; it does nothing when the effect lacks SlowColor.
		/// </summary>
		public void ChangeSlowColor(Vector4 newcolor)
		{
			 if (_slow_color_parameter != null)
            {
                _slow_color_parameter.SetValue(newcolor);
            }
		}
	}
}
