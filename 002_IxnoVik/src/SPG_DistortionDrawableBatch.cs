/*
 * Draws a loaded model through its own effect's heat-haze technique, using a time value that keeps
 * advancing. LoadContent must run before Draw, because it loads the model and builds the
 * projection. Update adds frame time to the timer that Draw passes to the shader. Index and Used
 * come from IPoolable, so instances can be held in a pool.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Performance;

namespace IxnoVik
{
    class SPG_DistortionDrawableBatch : IPoolable
    {
        float _timer;
        Model _current_model;
        EffectTechnique distortTechnique;
        Matrix _transform;
        Matrix Projection;

        public int Index { get; set; }

        public bool Used { get; set; }

        public float _distortion_scale = 0.025f;

        public enum DistortionTechnique { DisplacementMapped, HeatHaze, PullIn, ZeroDisplacement }

        public SPG_DistortionDrawableBatch()
        {
            _timer = 0;
        }

        public void LoadContent(string file_path)
        {
            _current_model = IxnoVik.GraphicEngine.RenderManager.Instance.Content.Load<Model>(file_path);

            // The field of view is 1 radian, with a near plane of 1 and a far plane of 10000. The
            // aspect ratio is read once, at load time.
            Projection = Matrix.CreatePerspectiveFieldOfView(
                1f,
                FlatRedBall.FlatRedBallServices.GraphicsDevice.Viewport.AspectRatio,
                1f,
                10000f);

            _transform = Matrix.Identity;
        }

        public void UnloadContent()
        {
            distortTechnique = null;
        }

        public void Draw()
        {

            // The camera's view matrix is used here, but projection comes from this class's own
            // matrix rather than the camera's.
            Matrix world = _transform * FlatRedBall.Graphics.Renderer.Camera.View;

            Matrix[] modelTransforms = new Matrix[_current_model.Bones.Count];
            _current_model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            foreach (ModelMesh mesh in _current_model.Meshes)
            {
                Matrix localWorld;

                    // Each mesh is placed by its parent bone's absolute transform before the
                    // shared world-view matrix is applied.
                    localWorld = modelTransforms[mesh.ParentBone.Index] * world;

                foreach (Effect effect in mesh.Effects)
                {
                    // Every effect is switched to the technique named HeatHaze2 and given
                    // world-view, world-view-projection, distortion scale and time on each draw.
                    effect.CurrentTechnique = effect.Techniques["HeatHaze2"];
                    effect.Parameters["WorldView"].SetValue(localWorld);
                    effect.Parameters["WorldViewProjection"].SetValue(localWorld * Projection);
                    effect.Parameters["DistortionScale"].SetValue(_distortion_scale);
                    effect.Parameters["Time"].SetValue(_timer);

                }
                mesh.Draw();
            }
        }

        public void Update()
        {
            _timer += TimeManager.SecondDifference;
        }

        public void Destroy() { }
    }
}
