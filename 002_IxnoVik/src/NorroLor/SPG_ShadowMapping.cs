/*
 * Builds a directional-light shadow map in a 2048-square two-channel float render target. Update
 * fits an orthographic light camera around the current camera frustum and produces the light
 * view-projection matrix. Begin redirects drawing into the target, and End restores the back
 * buffer and publishes the target as ShadowMapTexture. A frame therefore runs Update, then Begin,
 * then the shadow-caster draws, then End; ShadowMapTexture stays null until End has run once.
 */
using System;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;

namespace NorroLor
{
    public class SPG_ShadowMapping
    {
        #region Constantes
        private const int DEFAULT_SHADOWMAP_SIZE = 2048;
        #endregion

        #region Fields
        private int           _size;

        private Matrix _light_view_matrix;
        private Matrix _light_projection_matrix;
        private Matrix _light_view_projection_matrix;
        private Matrix _texture_scale_bias_matrix;

        private RenderTarget2D _render_target;
        private Texture2D      _shadow_mapping_texture;

        private BoundingFrustum _camera_frustum;
        #endregion

        #region Properties

        public int Size
        {
            get { return _size; }
        }

        public Matrix LightViewProjectionMatrix
        {
            get { return _light_view_projection_matrix; }
        }

        public Matrix TextureScaleBiasMatrix
        {
            get { return _texture_scale_bias_matrix; }
        }

        public Texture2D ShadowMapTexture
        {
            get { return _shadow_mapping_texture; }
        }

        /// <summary>
        /// With the default size, this returns 1/2048, about 0.000488.
        /// </summary>
        public float TexelSize
        {
            get
            {
                return 1.0f / _size;
            }
        }
        #endregion

        #region Constructor
        public SPG_ShadowMapping()
        {
            _size = DEFAULT_SHADOWMAP_SIZE;

            _light_view_matrix          = Matrix.Identity;
            _light_projection_matrix    = Matrix.Identity;

            // With size 2048, this is 0.5 + 0.000244, which adds a half-texel offset to the
            // centring.
            float half_pixel = 0.5f + 0.5f / _size;
            // The matrix maps light clip-space x and y from [-1,1] to texture coordinates [0,1],
            // flipping y because texture rows run downward. It zeroes the z column, so only x and
            // y are remapped.
            _texture_scale_bias_matrix = new Matrix(
                0.5f, 0.0f, 0.0f, 0.0f,
                0.0f, -0.5f, 0.0f, 0.0f,
                0.0f, 0.0f, 0.0f, 0.0f,
                half_pixel, half_pixel, 0.0f, 1.0f
                );

            _render_target = new RenderTarget2D(FlatRedBallServices.GraphicsDevice, _size, _size, false, SurfaceFormat.Rg32, DepthFormat.Depth24);
            _camera_frustum = new BoundingFrustum(Matrix.Identity);
        }
	    #endregion

	    #region Methods     
        public void Begin()
        {
            if (FlatRedBallServices.GraphicsDevice != null)
            {
                FlatRedBallServices.GraphicsDevice.SetRenderTarget(_render_target);
                // The target is cleared to white, the maximum value, so texels where nothing is
                // drawn read as fully lit.
                FlatRedBallServices.GraphicsDevice.Clear(Color.White);
                // Culling is disabled, so both faces of each caster write into the map.
                FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
                FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
                FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            }
        }

        private Vector3[] _frustumCorners = new Vector3[8];
        private BoundingBox _box = new BoundingBox();
        private Vector3 _centroid;
        public void Update(Vector3 light_dir, Matrix view_projection)
        {
            _camera_frustum.Matrix = view_projection;
            _camera_frustum.GetCorners(_frustumCorners);

            _centroid           = Vector3.Zero;
            int num_corners     = _frustumCorners.Length;
            for (int i = 0; i < num_corners; i++)
            {
                _centroid += _frustumCorners[i];
            }
            // The centroid is the average of the eight frustum corners, and the light camera aims
            // at it.
            _centroid /= (float)num_corners;

            float height = 100;
            var light_dir_normalize = light_dir;
            light_dir_normalize.Normalize();

            // The eye is moved back along the un-normalized light_dir, so the distance is 100
            // times its length. The up vector is perpendicular to both the X axis and the light
            // direction.
            _light_view_matrix = Matrix.CreateLookAt(_centroid - light_dir * height, _centroid, Vector3.Cross(Vector3.UnitX, light_dir_normalize));

            // The corners are overwritten in place with their light-view-space positions; the
            // world-space values are not needed after the centroid.
            Vector3.Transform(_frustumCorners, ref _light_view_matrix, _frustumCorners);
            CreateBoundingBoxFromPoints_Optim(ref _box, _frustumCorners);

            // The view looks down negative Z, so negated box Z bounds give positive near and far
            // distances that enclose every corner.
            _light_projection_matrix = Matrix.CreateOrthographicOffCenter(_box.Min.X, _box.Max.X, _box.Min.Y, _box.Max.Y, -_box.Max.Z, -_box.Min.Z);

	        Matrix.Multiply(ref _light_view_matrix, ref _light_projection_matrix, out _light_view_projection_matrix);
	    }

        public void CreateBoundingBoxFromPoints_Optim(ref BoundingBox box, Vector3[] points)
        {
            // The box is seeded from the first point, so points must hold at least one element;
            // re-checking that point in the loop changes nothing.
            box.Min = points[0];
            box.Max = points[0];

            for (int i = 0; i < points.Length; ++i)
            {
                if (points[i].X > box.Max.X)
                    box.Max.X = points[i].X;
                if (points[i].Y > box.Max.Y)
                    box.Max.Y = points[i].Y;
                if (points[i].Z > box.Max.Z)
                    box.Max.Z = points[i].Z;

                if (points[i].X < box.Min.X)
                    box.Min.X = points[i].X;
                if (points[i].Y < box.Min.Y)
                    box.Min.Y = points[i].Y;
                if (points[i].Z < box.Min.Z)
                    box.Min.Z = points[i].Z;
            }
        }

        public void End()
        {
            if (FlatRedBallServices.GraphicsDevice != null)
            {
                FlatRedBallServices.GraphicsDevice.SetRenderTarget(null);
                // A RenderTarget2D is a Texture2D, so the finished target is exposed directly as
                // the shadow texture.
                _shadow_mapping_texture = _render_target;
            }
        }
	    #endregion
    }
}
