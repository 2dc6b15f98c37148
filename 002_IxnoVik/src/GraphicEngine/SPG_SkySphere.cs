/*
 * Draws a textured sky sphere using a fixed perspective projection of its own, combined with the
 * current camera's view matrix. The constructor loads the model through RenderManager and, only if
 * that succeeds, builds the projection and applies a stage-specific texture to every mesh part.
 * DrawSphere renders the sphere and Visible shows or hides it. UnLoad removes the model, after
 * which those two calls do nothing.
 */
using NorroLor;
using Microsoft.Xna.Framework;
using FlatRedBall.Graphics;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.GraphicEngine
{
    public class SPG_SkySphere
    {        
        /// <summary>
        /// Field of view in degrees; 70 becomes about 1.2217 radians when the projection is built.
        /// </summary>
        private const float DEFAULT_FOCALE = 70;
        private const float DEFAULT_ASPECT_RATIO = 1.77f;
        private const float DEFAULT_ALPHA_SORT = 0;

        private SPG_ModelDrawableBatch _sphere_batch;

        private float _focale;
        private float _aspect_ratio;
        private Matrix _projection;

        public SPG_SkySphere(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            _sphere_batch = RenderManager.Instance.AddModel("Models/SkySphere/Sky_Sphere", RenderManager.MaterialType.Default, position, rotation, scale);
                       
            // If the model failed to load, _projection stays an all-zero matrix and no texture is
            // loaded.
            if(_sphere_batch != null)
            {
                _sphere_batch.SortValue = DEFAULT_ALPHA_SORT;
                _focale = DEFAULT_FOCALE;
                _aspect_ratio = DEFAULT_ASPECT_RATIO;
                _sphere_batch.BasicDraw = false;
                // Near plane 0.1 and far plane 10000, with the 70-degree view and a 1.77
                // width-to-height ratio. The matrix is built once here and is not taken from the
                // game camera's projection.
                _projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(_focale), _aspect_ratio, 0.100000000000000000000000000000f, 10000.0f);
                LoadTexture();
            }
        }

        public void LoadTexture()
        {
            // The asset name ends with the current stage from GlobalDatas, so calling this again
            // after the stage changes swaps the sky texture on every mesh part.
            Microsoft.Xna.Framework.Graphics.Texture2D tex = RenderManager.Instance.StaticContent.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Textures/SkySphere/Sky_Sphere_" + GlobalDatas.Instance.CurrentStage);

            for (int i = 0; i < _sphere_batch.CurrentSPGModel.CurrentModel.Meshes.Count; ++i)
            {
                for (int j = 0; j < _sphere_batch.CurrentSPGModel.CurrentModel.Meshes[i].MeshParts.Count; ++j)
                {
                    Microsoft.Xna.Framework.Graphics.ModelMeshPart mmp = _sphere_batch.CurrentSPGModel.CurrentModel.Meshes[i].MeshParts[j];
                    mmp.Effect.Parameters["Texture"].SetValue(tex);
                }
            }
        }

        public void Visible(bool val)
        {
            if (_sphere_batch != null)
            {
                _sphere_batch.Visible = val;
            }
        }
        
        public void UnLoad()
        {
            if (_sphere_batch != null)
            {
                RenderManager.Instance.RemoveModel(_sphere_batch);
                _sphere_batch = null;
            }
        }

        public void DrawSphere()
        {
            if (_sphere_batch != null)
            {
                Matrix view_projection_mat = Matrix.Identity;
                Matrix cam_view = FlatRedBall.Graphics.Renderer.Camera.View;
                // Multiplied in XNA's row-vector order, view then projection, so only the view
                // comes from the game camera and the projection is this class's own.
                Matrix.Multiply(ref cam_view, ref _projection, out view_projection_mat);
                _sphere_batch.CurrentSPGModel.DrawSkySphere(view_projection_mat);
            }
        }
    }
}
