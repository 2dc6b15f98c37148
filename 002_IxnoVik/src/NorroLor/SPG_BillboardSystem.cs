using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;

namespace NorroLor
{
    /// <summary>
    /// Draws one textured quad of the same size at each of a fixed set of positions, turned
    /// towards the camera. The quads are rebuilt on every Draw from the camera's up and right
    /// vectors.
    /// </summary>
    public class SPG_BillboardSystem
    {
        /// <summary>
        /// Spherical quads face the camera fully; cylindrical quads stay upright (world Z) and only
        /// turn around that axis.
        /// </summary>
        public enum BillboardMode
        {
            Spherical,
            Cylindrical
        }

        /// <summary>
        /// Alpha above which a texel counts as solid in the occlusion pass.
        /// </summary>
        private const int OCCLUSION_REFERENCE_ALPHA = 128;

        private Texture2D _texture;
        private Vector2 _size;
        private Vector3[] _positions;
        private bool _ensure_occlusion;

        private VertexPositionColorTexture[] _vertices;
        private short[] _indices;

        private BasicEffect _effect;
        private AlphaTestEffect _occlusion_effect;

        private BillboardMode _mode;
        private BlendState _blend_state;
        private Color _color;

        public BillboardMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public BlendState BlendState
        {
            get { return _blend_state; }
            set { _blend_state = value; }
        }

        /// <summary>
        /// Tint multiplied with the texture.
        /// </summary>
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// size is the width and height of every quad in world units. With ensure_occlusion the
        /// solid parts of the quads are drawn first with depth writes, so billboards hide each
        /// other and what lies behind them correctly; the soft edges are then blended on top.
        /// </summary>
        public SPG_BillboardSystem(Texture2D texture, Vector2 size, Vector3[] positions, bool ensure_occlusion)
        {
            _texture = texture;
            _size = size;
            _positions = positions;
            _ensure_occlusion = ensure_occlusion;

            _mode = BillboardMode.Spherical;
            _blend_state = BlendState.NonPremultiplied;
            _color = Color.White;

            _vertices = new VertexPositionColorTexture[_positions.Length * 4];
            _indices = new short[_positions.Length * 6];
            for (int i = 0; i < _positions.Length; i++)
            {
                // Two triangles per quad: corners 0-1-2 and 0-2-3.
                _indices[i * 6 + 0] = (short)(i * 4 + 0);
                _indices[i * 6 + 1] = (short)(i * 4 + 1);
                _indices[i * 6 + 2] = (short)(i * 4 + 2);
                _indices[i * 6 + 3] = (short)(i * 4 + 0);
                _indices[i * 6 + 4] = (short)(i * 4 + 2);
                _indices[i * 6 + 5] = (short)(i * 4 + 3);

                _vertices[i * 4 + 0].TextureCoordinate = new Vector2(0.0f, 1.0f);
                _vertices[i * 4 + 1].TextureCoordinate = new Vector2(0.0f, 0.0f);
                _vertices[i * 4 + 2].TextureCoordinate = new Vector2(1.0f, 0.0f);
                _vertices[i * 4 + 3].TextureCoordinate = new Vector2(1.0f, 1.0f);
            }

            _effect = new BasicEffect(FlatRedBallServices.GraphicsDevice);
            _effect.TextureEnabled = true;
            _effect.VertexColorEnabled = true;
            _effect.LightingEnabled = false;
            _effect.Texture = _texture;

            _occlusion_effect = new AlphaTestEffect(FlatRedBallServices.GraphicsDevice);
            _occlusion_effect.VertexColorEnabled = true;
            _occlusion_effect.Texture = _texture;
            _occlusion_effect.AlphaFunction = CompareFunction.Greater;
            _occlusion_effect.ReferenceAlpha = OCCLUSION_REFERENCE_ALPHA;
        }

        /// <summary>
        /// up and right are the camera's axes. Leaves the device with opaque blending, default
        /// depth and no culling.
        /// </summary>
        public void Draw(Vector3 up, Vector3 right)
        {
            if (_positions.Length == 0)
                return;

            if (_mode == BillboardMode.Cylindrical)
            {
                // The quad keeps world Z as its up axis; its right axis is the camera's right
                // flattened onto the ground plane.
                up = Vector3.UnitZ;
                right.Z = 0.0f;
                if (right.LengthSquared() > 0.0f)
                    right.Normalize();
                else
                    right = Vector3.UnitX;
            }

            Vector3 half_right = right * (_size.X * 0.5f);
            Vector3 half_up = up * (_size.Y * 0.5f);

            for (int i = 0; i < _positions.Length; i++)
            {
                _vertices[i * 4 + 0].Position = _positions[i] - half_right - half_up;
                _vertices[i * 4 + 1].Position = _positions[i] - half_right + half_up;
                _vertices[i * 4 + 2].Position = _positions[i] + half_right + half_up;
                _vertices[i * 4 + 3].Position = _positions[i] + half_right - half_up;

                _vertices[i * 4 + 0].Color = _color;
                _vertices[i * 4 + 1].Color = _color;
                _vertices[i * 4 + 2].Color = _color;
                _vertices[i * 4 + 3].Color = _color;
            }

            GraphicsDevice device = FlatRedBallServices.GraphicsDevice;
            device.RasterizerState = RasterizerState.CullNone;
            device.SamplerStates[0] = SamplerState.LinearClamp;

            if (_ensure_occlusion)
            {
                // Solid texels first, written to the depth buffer.
                _occlusion_effect.World = Matrix.Identity;
                _occlusion_effect.View = Renderer.Camera.View;
                _occlusion_effect.Projection = Renderer.Camera.Projection;
                device.BlendState = BlendState.Opaque;
                device.DepthStencilState = DepthStencilState.Default;
                DrawQuads(_occlusion_effect);
            }

            // Everything blended, tested against depth but not written, so the blended edges
            // never hide what is drawn later.
            _effect.World = Matrix.Identity;
            _effect.View = Renderer.Camera.View;
            _effect.Projection = Renderer.Camera.Projection;
            device.BlendState = _blend_state;
            device.DepthStencilState = DepthStencilState.DepthRead;
            DrawQuads(_effect);

            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullNone;
        }

        private void DrawQuads(Effect effect)
        {
            for (int p = 0; p < effect.CurrentTechnique.Passes.Count; p++)
            {
                effect.CurrentTechnique.Passes[p].Apply();
                FlatRedBallServices.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList,
                    _vertices, 0, _vertices.Length, _indices, 0, _positions.Length * 2);
            }
        }
    }
}
