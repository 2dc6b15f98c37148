/*
 * Applies a two-pass Gaussian blur as a post process. The constructor builds two 15-tap kernels,
 * one stepping one pixel across the viewport width and one stepping one pixel down its height.
 * Draw runs the horizontal pass into a private capture, then temporarily makes that capture the
 * render manager's source so the vertical pass reads the already blurred image. It writes into
 * ResultCapture when one is set and restores the previous source afterwards.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;

using IxnoVik.GraphicEngine;

namespace NorroLor
{
    class SPG_GaussianBlur : SPG_PostProcessor
    {
        /// <summary>
        /// One centre tap plus seven mirrored pairs, which is why the loop in CalcSettings runs
        /// WEIGHTS_NUM/2 times.
        /// </summary>
        private const int WEIGHTS_NUM = 15;

        private float _blur_amount;

        private float[]     _weights_H;
        private float[]     _weights_V;

        private Vector2[]   _offsets_H;
        private Vector2[]   _offsets_V;

        /// <summary>
        /// Holds the output of the horizontal pass and becomes the input of the vertical pass.
        /// </summary>
        private SPG_RenderCapture   _capture;
        private SPG_RenderCapture   _result_capture;

        public SPG_RenderCapture ResultCapture
        {
            get { return _result_capture; }
            set { _result_capture = value; }
        }

        public SPG_GaussianBlur(float BlurAmount)
            : base(RenderManager.Instance.Content.Load<Effect>("Effects/GaussianBlur"))
        {
            _blur_amount = BlurAmount;

            // One texel step on X for the horizontal kernel; the steps come from the viewport size
            // at construction time.
            CalcSettings(1.0f / FlatRedBallServices.GraphicsDevice.Viewport.Width, 0.0f, out _weights_H, out _offsets_H);
            CalcSettings(0.0f, 1.0f / FlatRedBallServices.GraphicsDevice.Viewport.Height, out _weights_V, out _offsets_V);

            _capture = new SPG_RenderCapture();
            _result_capture = null;
        }


        /// <summary>
        /// Index 0 is the centre tap. Indices 2i+1 and 2i+2 hold the same weight at +offset and
        /// -offset. For i = 0 the weight is GaussianFn(1) at 1.5 texels; for i = 6 it is
        /// GaussianFn(7) at 13.5 texels.
        /// </summary>
        private void CalcSettings(float w, float h, out float[] weights, out Vector2[] offsets)
        {
            weights = new float[WEIGHTS_NUM];
            offsets = new Vector2[WEIGHTS_NUM];

            weights[0] = GaussianFn(0);
            offsets[0] = new Vector2(0.0f, 0.0f);

            float total_weight = weights[0];
            for (int i = 0; i < WEIGHTS_NUM/2; ++i)
            {
                float weight = GaussianFn(i + 1);
                weights[i*2+1] = weight;
                weights[i*2 + 2] = weight;

                total_weight += 2.0f * weight;
                float sample_offset = i * 2.0f + 1.5f;

                Vector2 delta_offset = new Vector2(w, h) * sample_offset;
                offsets[i * 2 + 1] = delta_offset;
                offsets[i * 2 + 2] = -delta_offset;
            }
            // Dividing by the centre weight plus twice each pair weight makes the 15 weights sum
            // to 1, so the blur keeps overall brightness.
            for (int i = 0; i < weights.Length; ++i)
                weights[i] /= total_weight;
        }


        /// <summary>
        /// Normal density with standard deviation _blur_amount, so BlurAmount must be nonzero.
        /// </summary>
        private float GaussianFn(float x)
        {
            return (float)((1.0 / System.Math.Sqrt(2.0f * Math.PI * _blur_amount * _blur_amount))
                           * System.Math.Exp(-(x * x) / (2 * _blur_amount * _blur_amount)));
        }

        public void UpdateOffset(Effect base_effect)
        {
            base_effect.Parameters["Offsets"].SetValue(_offsets_H);
            base_effect.Parameters["Weights"].SetValue(_weights_H);

            base_effect.Parameters["Offsets"].SetValue(_offsets_V);
            base_effect.Parameters["Weights"].SetValue(_weights_V);
        }

        public override void Draw()
        {
            _effect.Parameters["Offsets"].SetValue(_offsets_H);
            _effect.Parameters["Weights"].SetValue(_weights_H);

            // First pass: horizontal blur of the current render capture, stored in _capture.
            _capture.Begin();
            base.Draw();
            _capture.End();

            if (_result_capture != null)
                _result_capture.Begin();

            SPG_RenderCapture source_capture = RenderManager.Instance.RenderCapture;
            // base.Draw samples RenderManager's RenderCapture, so swapping it in here feeds the
            // horizontal result to the vertical pass.
            RenderManager.Instance.RenderCapture = _capture;

            _effect.Parameters["Offsets"].SetValue(_offsets_V);
            _effect.Parameters["Weights"].SetValue(_weights_V);
            base.Draw();

            // Restores the original source so later post processors read the unblurred capture.
            RenderManager.Instance.RenderCapture = source_capture;

            if (_result_capture != null)
                _result_capture.End();
        }
    }
}
