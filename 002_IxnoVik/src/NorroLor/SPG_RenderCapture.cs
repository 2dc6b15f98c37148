/*
 * Wraps a render target with the back buffer's size and formats. Begin redirects drawing into it
 * and End returns drawing to the back buffer. GetTexture hands out the captured image, or the
 * render manager's black texture once Disable or Destroy has been called.
 */
namespace NorroLor
{
	using FlatRedBall.Graphics;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework;
	using FlatRedBall;
	using FlatRedBall.Math.Geometry;
	using FlatRedBall.Math;
	using FlatRedBall.Math.Splines;
	using FlatRedBall.Utilities;
	using IxnoVik.GraphicEngine;

	public class SPG_RenderCapture
	{
		private RenderTarget2D _render_target;
		private bool _disable;

		public SPG_RenderCapture()
		{
			_disable = false;

			var pp = FlatRedBallServices.GraphicsDevice.PresentationParameters;

			if (_render_target != null)
			{
				_render_target.Dispose();
			}

			_render_target = new RenderTarget2D(FlatRedBallServices.GraphicsDevice,
																pp.BackBufferWidth, pp.BackBufferHeight, false,
																pp.BackBufferFormat, pp.DepthStencilFormat,
																pp.MultiSampleCount, RenderTargetUsage.DiscardContents);
		}

		public void Begin()
		{
			FlatRedBallServices.GraphicsDevice.SetRenderTarget(_render_target);
		}

		public void End()
		{
			FlatRedBallServices.GraphicsDevice.SetRenderTarget(null);
		}

		public void Disable()
		{
			_disable = true;
		}

		public void Destroy()
		{
			_render_target.Dispose();
			_render_target = null;
		}

		public Texture2D GetTexture()
		{
			// A disabled or destroyed capture returns the black texture instead of null, so
			// callers always get something they can draw.
			if ((_render_target != null) && (_disable == false))
			{
				return _render_target;
			}
			return RenderManager.Instance.BlackTexture;
		}
	}
}
