/*
 * Draws a water surface. LoadContent loads a grid model, two wave textures named in Options and an
 * effect, and assigns that effect to every mesh part, so Options must be set before it runs.
 * Update scrolls the two wave offsets by their velocities and wraps each component back to zero at
 * plus or minus 1. Draw sends the offsets, a running timer, the distortion scale and the world,
 * view and projection matrices to each part's effect, then draws. UpdateEffectParams sets the
 * refraction map and the same values on the shared effect.
 */
using System;
using IxnoVik.GraphicEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;

namespace NorroLor {
    public class SPG_Water {
        private VertexBuffer _vertex_buffer;
        private IndexBuffer _index_buffer;
        private VertexDeclaration _vertex_declaration;
        private Effect _effect;
        private Matrix _world;
        
        private Texture _wave_map0;
        private Texture _wave_map1;
        
        private WaterOptions _options;
        private bool _grab_refraction_from_FB;

        private int _num_vertices;
        private int _num_tris;

        private Model _current_model;
        /// <summary>
        /// Absolute bone transforms indexed by bone index, filled in LoadContent and used by Draw
        /// to place each mesh.
        /// </summary>
        protected Matrix[] _model_transforms;
        /// <summary>
        /// Running seconds sent to the shader as Timer. Both Draw and UpdateEffectParams advance
        /// it.
        /// </summary>
        private float _timer;

        public Matrix World {
            get {
                return _world;
            }
            set {
                _world = value;
            }
        }
        public WaterOptions Options {
            get {
                return _options;
            }
            set {
                _options = value;
            }
        }

        public Matrix[] ModelTransforms {
            get {
                return _model_transforms;
            }
            set {
                _model_transforms = value;
            }
        }

        public SPG_Water() {
        }

        //Calling this function after the Graphics Device has been set allows
        //the water system to create all necessary graphical content
        public void LoadContent() {
            
            _current_model = RenderManager.Instance.Content.Load<Model>("Models/Tests/grid");

            // Sized to the bone count because CopyAbsoluteBoneTransformsTo writes one matrix per
            // bone.
            _model_transforms = new Matrix[_current_model.Bones.Count];
            _model_transforms.Initialize();
            //Copy the bone data
            _current_model.CopyAbsoluteBoneTransformsTo(_model_transforms);

            _wave_map0 = RenderManager.Instance.Content.Load<Texture2D>(_options.WaveMapAsset0);
            _wave_map1 = RenderManager.Instance.Content.Load<Texture2D>(_options.WaveMapAsset1);

            _effect = RenderManager.Instance.Content.Load<Effect>("Effects/Diffract");

            // WaveMap0 and TexScale are set once here. Draw and UpdateEffectParams do not set them
            // again.
            if (_effect != null) {
                _effect.Parameters["WaveMap0"].SetValue(_wave_map0);
                _effect.Parameters["TexScale"].SetValue(_options.WaveMapScale);
            }
            // Every part shares this one effect instance, so a value set on one part's effect
            // applies to all of them.
            for (int i = 0; i < _current_model.Meshes.Count; i++) {
                for (int j = 0; j < _current_model.Meshes[i].MeshParts.Count; j++) {
                    _current_model.Meshes[i].MeshParts[j].Effect = _effect;
                }
            }

        }

        //Update the wave texture offset for simulating moving water
        public void Update() {
            // Example: an X offset of 0.98 with velocity 0.05 over a 0.5 s frame becomes 1.005,
            // reaches 1, and resets to 0 rather than to 0.005.
            _options.WaveMapOffset0 += _options.WaveMapVelocity0 * FlatRedBall.TimeManager.SecondDifference;
            _options.WaveMapOffset1 += _options.WaveMapVelocity1 * FlatRedBall.TimeManager.SecondDifference;
            if (_options.WaveMapOffset0X >= 1 || _options.WaveMapOffset0X <= -1)
                _options.WaveMapOffset0X = 0.0f;
            if (_options.WaveMapOffset1X >= 1 || _options.WaveMapOffset1X <= -1)
                _options.WaveMapOffset1X = 0.0f;
            if (_options.WaveMapOffset0Y >= 1 || _options.WaveMapOffset0Y <= -1)
                _options.WaveMapOffset0Y = 0.0f;
            if (_options.WaveMapOffset1Y >= 1 || _options.WaveMapOffset1Y <= -1)
                _options.WaveMapOffset1Y = 0.0f;
        }

        public void Draw() {
            for (int i = 0; i < _current_model.Meshes.Count; i++) {
                // Applies the mesh's bone transform first, then the water's own World placement.
                Matrix world_transform = _model_transforms[_current_model.Meshes[i].ParentBone.Index] * _world;
                for (int j = 0; j < _current_model.Meshes[i].MeshParts.Count; j++) {
                    Effect current_effect = _current_model.Meshes[i].MeshParts[j].Effect;
                    current_effect.Parameters["WaveMapOffset0"].SetValue(_options.WaveMapOffset0);
                    current_effect.Parameters["WaveMapOffset1"].SetValue(_options.WaveMapOffset1);

                    // The timer grows by the frame time for every part drawn, on top of any growth
                    // from UpdateEffectParams.
                    _timer += FlatRedBall.TimeManager.SecondDifference;
                    current_effect.Parameters["Timer"].SetValue(_timer);
                    current_effect.Parameters["DistortionScale"].SetValue(1.025f);

                    current_effect.Parameters["World"].SetValue(world_transform);
                    current_effect.Parameters["View"].SetValue(Renderer.Camera.View);
                    current_effect.Parameters["Projection"].SetValue(Renderer.Camera.Projection);
                    _current_model.Meshes[i].Draw();
                }
            }
        }

        /// <summary>
        /// Uses _effect, so it needs LoadContent first. World is set without the bone transform
        /// that Draw applies.
        /// </summary>
        public void UpdateEffectParams(Texture2D reflect, Texture2D refract) {
            _effect.Parameters["RefractMap"].SetValue(refract);

            _effect.Parameters["WaveMapOffset0"].SetValue(_options.WaveMapOffset0);
            _effect.Parameters["WaveMapOffset1"].SetValue(_options.WaveMapOffset1);

            _timer += FlatRedBall.TimeManager.SecondDifference;
            _effect.Parameters["Timer"].SetValue(_timer);
            _effect.Parameters["DistortionScale"].SetValue(1.025f);

            _effect.Parameters["World"].SetValue(_world);
            _effect.Parameters["View"].SetValue(Renderer.Camera.View);
            _effect.Parameters["Projection"].SetValue(Renderer.Camera.Projection);
        }
    }
}
