/*
 * Fits a pre-light renderer into FlatRedBall's drawable-batch rendering. Each draw first runs the
 * light renderer, then clears the target and sets opaque, uncull, default-depth states before
 * handing control to RenderManager.PreDraw. Initialize must run before LoadContent, Draw, Update
 * or Unload, since each of these uses the light renderer it creates.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.GraphicEngine;

namespace NorroLor
{
    public class SPG_RendererDrawableBatch : PositionedObject, IDrawableBatch
    {
        const int RENDER_TARGET_SIZE = 512;

        private SPG_PreLightRenderer _light_renderer;
        public SPG_PreLightRenderer LightRenderer
        {
            get { return _light_renderer; }
        }
        Color ClearColor;
        Matrix _world;

        public bool UpdateEveryFrame
        {
            // Since this is false, the engine does not update the batch on its own; something else
            // has to call Update so that the light renderer gets advanced.
            get { return false; }
        }

        public SPG_RendererDrawableBatch()
        {
            ClearColor = Color.Black;
            // With XNA's row-vector order, this rotates -90° about X first and then moves 1 unit
            // along Z.
            _world = Matrix.CreateRotationX(-(float)Math.PI / 2f) * Matrix.CreateTranslation(Vector3.UnitZ * 1f);
        }

        public void Initialize()
        {
            _light_renderer = new SPG_PreLightRenderer();
        }

        public void LoadContent()
        {
            _light_renderer.LoadContent();
        }

        public void Draw(Camera camera)
        {
            // When DrawOnce is set, the whole pass is skipped, the light renderer included.
            if (RenderManager.Instance.DrawOnce)
            {
                return;
            }
            _light_renderer.Draw();

            if(RenderManager.Instance.RenderCapture != null) RenderManager.Instance.RenderCapture.Begin();
            // Clears colour to black, depth to 1 and stencil to 0 after the light pass, so nothing
            // from that pass remains in the bound target.
            FlatRedBallServices.GraphicsDevice.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1, 0);
            FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
            FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            RenderManager.Instance.PreDraw();
        }

        public void Update()
        {
            _light_renderer.Update();
        }

        public void Destroy()
        {

        }

        public void Unload()
        {
            _light_renderer.Unload();
        }
    }
}
