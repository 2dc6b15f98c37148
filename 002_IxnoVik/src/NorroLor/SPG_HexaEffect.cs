using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using IxnoVik.GraphicEngine;

namespace NorroLor
{
    /// <summary>
    /// Level opening where the scene appears hexagon by hexagon, from the centre of the screen
    /// outwards, on black. The RenderManager loads it when a level asks for it and then calls
    /// Update and Draw every frame.
    ///
    /// The scene is updated once, on the frame it is loaded, and then frozen through the
    /// RenderManager's UpdateOnce, while the regular scene output is switched off with
    /// EnableDraw. Each frame the models are drawn with their frozen transforms into the hexa
    /// buffer, which the hexagons show. When the last hexagon is full the RenderManager is given
    /// back its normal drawing and updating.
    /// </summary>
    public class SPG_HexaEffect
    {
        /// <summary>
        /// Hexagon radius, centre to corner, as a fraction of the screen height.
        /// </summary>
        private const float HEXA_RADIUS_RATIO = 1.0f / 12.0f;
        /// <summary>
        /// Seconds between the first hexagon (centre) and the last one (corners) starting to grow.
        /// </summary>
        private const float SPREAD_TIME = 1.2f;
        /// <summary>
        /// Seconds one hexagon takes to grow from nothing to full size.
        /// </summary>
        private const float GROW_TIME = 0.4f;
        /// <summary>
        /// Full size is slightly over one, so that neighbouring hexagons overlap and leave no
        /// seams.
        /// </summary>
        private const float FULL_SCALE = 1.02f;

        private RenderTarget2D _hexa_buffer;
        private BasicEffect _effect;

        private Vector2[] _centers;
        private float[] _delays;
        private VertexPositionTexture[] _vertices;
        private short[] _indices;

        private float _radius;
        private float _timer;
        private bool _running;

        public SPG_HexaEffect()
        {
            _running = false;
        }

        /// <summary>
        /// Builds the buffer and the hexagon grid for the current viewport and starts the effect.
        /// </summary>
        public void Load()
        {
            Destroy();

            GraphicsDevice device = FlatRedBallServices.GraphicsDevice;
            int width = device.Viewport.Width;
            int height = device.Viewport.Height;

            _hexa_buffer = new RenderTarget2D(device, width, height, false, SurfaceFormat.Color, DepthFormat.Depth24);

            _effect = new BasicEffect(device);
            _effect.TextureEnabled = true;
            _effect.VertexColorEnabled = false;
            _effect.LightingEnabled = false;
            _effect.World = Matrix.Identity;
            _effect.View = Matrix.Identity;
            _effect.Projection = Matrix.CreateOrthographicOffCenter(0, width, height, 0, 0, 1);

            BuildGrid(width, height);

            _timer = 0.0f;
            _running = true;
            RenderManager.Instance.EnableDraw = false;
        }

        /// <summary>
        /// Flat-topped hexagons in columns 1.5 radius apart; every other column is moved down by
        /// half a row. A hexagon starts growing after a delay in proportion to its distance from
        /// the screen centre.
        /// </summary>
        private void BuildGrid(int width, int height)
        {
            _radius = height * HEXA_RADIUS_RATIO;
            float column_step = 1.5f * _radius;
            float row_step = (float)Math.Sqrt(3.0) * _radius;

            int columns = (int)Math.Ceiling(width / column_step) + 2;
            int rows = (int)Math.Ceiling(height / row_step) + 2;
            int count = columns * rows;

            _centers = new Vector2[count];
            _delays = new float[count];
            _vertices = new VertexPositionTexture[count * 7];
            _indices = new short[count * 18];

            Vector2 screen_center = new Vector2(width * 0.5f, height * 0.5f);
            float max_distance = screen_center.Length() + _radius;

            int n = 0;
            for (int c = 0; c < columns; c++)
            {
                for (int r = 0; r < rows; r++)
                {
                    Vector2 center = new Vector2(c * column_step, r * row_step);
                    if (c % 2 == 1)
                        center.Y += row_step * 0.5f;

                    _centers[n] = center;
                    _delays[n] = SPREAD_TIME * Vector2.Distance(center, screen_center) / max_distance;

                    // Vertex 0 is the centre, 1 to 6 the corners; six triangles around the centre.
                    for (int k = 0; k < 6; k++)
                    {
                        _indices[n * 18 + k * 3 + 0] = (short)(n * 7);
                        _indices[n * 18 + k * 3 + 1] = (short)(n * 7 + 1 + k);
                        _indices[n * 18 + k * 3 + 2] = (short)(n * 7 + 1 + (k + 1) % 6);
                    }
                    n++;
                }
            }
        }

        /// <summary>
        /// Freezes the scene after its first update, then runs the opening until every hexagon is
        /// full and gives the RenderManager back its normal drawing and updating.
        /// </summary>
        public void Update()
        {
            if (!_running)
                return;

            // The RenderManager updated the scene once this frame before calling here; from now
            // on it stands still.
            RenderManager.Instance.UpdateOnce = true;

            _timer += TimeManager.SecondDifference;

            if (_timer >= SPREAD_TIME + GROW_TIME)
            {
                _running = false;
                RenderManager.Instance.UseHexaEffect = false;
                RenderManager.Instance.DrawOnce = false;
                RenderManager.Instance.UpdateOnce = false;
                RenderManager.Instance.EnableDraw = true;
            }
        }

        public void Draw()
        {
            if (!_running)
                return;

            GraphicsDevice device = FlatRedBallServices.GraphicsDevice;

            // Hexa buffer: the models as they were on the frozen frame.
            device.SetRenderTarget(_hexa_buffer);
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1, 0);
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullNone;
            for (int i = 0; i < RenderManager.Instance.ModelList.Count; i++)
            {
                RenderManager.Instance.ModelList[i].DrawHexa();
            }
            device.SetRenderTarget(null);

            // Each hexagon shows the part of the buffer it covers, scaled around its centre.
            for (int n = 0; n < _centers.Length; n++)
            {
                float scale = MathHelper.Clamp((_timer - _delays[n]) / GROW_TIME, 0.0f, 1.0f) * FULL_SCALE;
                Vector2 center = _centers[n];

                _vertices[n * 7].Position = new Vector3(center, 0.0f);
                _vertices[n * 7].TextureCoordinate = new Vector2(center.X / _hexa_buffer.Width, center.Y / _hexa_buffer.Height);
                for (int k = 0; k < 6; k++)
                {
                    float angle = k * MathHelper.Pi / 3.0f;
                    Vector2 corner = center + new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * (_radius * scale);
                    _vertices[n * 7 + 1 + k].Position = new Vector3(corner, 0.0f);
                    _vertices[n * 7 + 1 + k].TextureCoordinate = new Vector2(corner.X / _hexa_buffer.Width, corner.Y / _hexa_buffer.Height);
                }
            }

            device.Clear(Color.Black);
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullNone;
            device.SamplerStates[0] = SamplerState.LinearClamp;
            _effect.Texture = _hexa_buffer;
            for (int p = 0; p < _effect.CurrentTechnique.Passes.Count; p++)
            {
                _effect.CurrentTechnique.Passes[p].Apply();
                device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, _vertices, 0, _vertices.Length,
                                                 _indices, 0, _centers.Length * 6);
            }

            device.DepthStencilState = DepthStencilState.Default;
            device.BlendState = BlendState.Opaque;
        }

        /// <summary>
        /// Frees the buffer. An effect still running is cut short and the RenderManager gets its
        /// normal drawing and updating back.
        /// </summary>
        public void Destroy()
        {
            if (_running)
            {
                _running = false;
                RenderManager.Instance.UpdateOnce = false;
                RenderManager.Instance.EnableDraw = true;
            }
            if (_hexa_buffer != null)
            {
                _hexa_buffer.Dispose();
                _hexa_buffer = null;
            }
            if (_effect != null)
            {
                _effect.Dispose();
                _effect = null;
            }
        }
    }
}
