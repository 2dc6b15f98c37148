/*
 * Base for full-screen effects: Draw clears to black, sets the effect's Alpha from the render
 * manager, and draws the render manager's current capture texture through the effect with a
 * SpriteBatch before resetting device states.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;

using IxnoVik.GraphicEngine;

namespace NorroLor
{
    public class SPG_PostProcessor
    {
        protected Effect _effect;

        public SPG_PostProcessor(Effect Effect)
        {
            _effect = Effect;
        }

        public virtual void Draw()
        {
            FlatRedBallServices.GraphicsDevice.Clear(Color.Black);
            _effect.Parameters["Alpha"].SetValue(RenderManager.Instance.PostProcessAlpha);


            // Immediate mode applies the effect to this single draw at once, and Opaque blending
            // keeps the cleared background from mixing in.
            RenderManager.Instance.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, null, null, null, _effect);
            RenderManager.Instance.SpriteBatch.Draw(RenderManager.Instance.RenderCapture.GetTexture(), Vector2.Zero, Color.White);
            RenderManager.Instance.SpriteBatch.End();

            // Resets depth and blend states after the sprite pass so later 3D drawing starts from
            // the defaults.
            FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
        }
    }
}
