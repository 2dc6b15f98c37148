/*
 * Runs a light pre-pass for the models registered with RenderManager. Each frame it renders
 * normals and depth into offscreen targets, adds up point lights into a light target by drawing a
 * scaled light mesh per light, and renders a shadow map from the directional light. It then binds
 * the light target and shadow map for the main pass. The constructor loads the lighting effect,
 * light mesh and targets; LoadContent must follow before lights are added or Draw runs, because it
 * creates the light list, the shadow mapping and the directional light. Ambient, diffuse, specular
 * and the light direction live here and are copied into model, instanced model and vegetation
 * effects by the Initialize and Update methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FlatRedBall.Graphics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using IxnoVik.GraphicEngine;

namespace NorroLor
{
    /*
     * Controls all technique for deferred rendering
     */
    public class SPG_PreLightRenderer
    {
        /// <summary>
        /// Used as the list's starting capacity. AddLight accepts a light only while the count is
        /// below MAX_LIGHT - 1, so those methods let the list hold at most 7 lights; assigning
        /// LightList bypasses the limit.
        /// </summary>
        private const int MAX_LIGHT = 8;
        /// <summary>
        /// Depth, normal and light targets are sized once in the constructor. DrawLightMap reads
        /// the first two, and the main pass gets the third through texture slot 3.
        /// </summary>
        private RenderTarget2D _depth_trg;
        private RenderTarget2D _normal_trg;
        private RenderTarget2D _light_trg;

        /// <summary>
        /// Shared by every part of the light mesh; InitializeLightMapPass caches its parameter
        /// handles in the fields below.
        /// </summary>
        private Effect _lighting_effect;
        /// <summary>
        /// Drawn once per point light as that light's volume, with a per-light transform set in
        /// DrawLightMap.
        /// </summary>
        private Model _light_mesh;

        private List<SPG_PointLight> _light_list;
        //hard coded ambient, diffuse, and specular values
        private Vector4 _ambient;
        private Vector4 _diffuse;
        private Vector4 _specular;
        
        //shadow parameters
        private SPG_ShadowMapping _shadow_mapping;
        /// <summary>
        /// Every effect receives the negated Direction as LightDirection, so the default (0.1, 0.1,
        /// -1) is sent as (-0.1, -0.1, 1).
        /// </summary>
        private SPG_DirectionalLight _directional_light;
        /// <summary>
        /// UpdateShadowMapping multiplies view by this projection to form the camera matrix given
        /// to the shadow mapping.
        /// </summary>
        private Matrix _shadow_camera_projection;
        private Matrix _shadow_camera_view;
        /// <summary>
        /// When true, DrawShadowMap keeps the current shadow camera view instead of copying the
        /// scene camera each frame, so a view set through ShadowCameraView stays in effect.
        /// </summary>
        private bool _lock_shadow_cam;

        // main pass lighting parameters
        private EffectParameter _light_in_view_proj;
        /// <summary>
        /// Handles are cached from the lighting effect so the per-light loop in DrawLightMap sets
        /// values without looking parameters up by name each frame.
        /// </summary>
        private EffectParameter _light_world_view_proj;
        private EffectParameter _light_position;
        private EffectParameter _light_color;
        private EffectParameter _light_attenuation;

        /// <summary>
        /// Replacing the list skips the AddLight limit; DrawLightMap and Unload iterate whatever
        /// list is set here.
        /// </summary>
        public List<SPG_PointLight> LightList
        {
            get { return _light_list; }
            set { _light_list = value; }
        }

        public Vector4 Ambient
        {
            get { return _ambient; }
            set { _ambient = value; }
        }

        public Vector4 Diffuse
        {
            get { return _diffuse; }
            set { _diffuse = value; }
        }

        public Vector4 Specular
        {
            get { return _specular; }
            set { _specular = value; }
        }

        public SPG_ShadowMapping ShadowMapping
        {
            get { return _shadow_mapping; }
        }

        /// <summary>
        /// Reads through the shadow mapping created in LoadContent, so calling it earlier throws a
        /// NullReferenceException.
        /// </summary>
        public Texture2D GetShadowMap()
        {
            return _shadow_mapping.ShadowMapTexture;
        }

        public SPG_DirectionalLight DirectionalLight
        {
            get { return _directional_light; }
            set { _directional_light = value; }
        }

        public Matrix ShadowCameraView
        {
            get { return _shadow_camera_view; }
            set { _shadow_camera_view = value; }
        }

        /// <summary>
        /// Returns the shadow mapping's combined light view-projection, the same matrix
        /// DrawShadowMap passes to the shadow caster draws, not a view matrix alone.
        /// </summary>
        public Matrix LightView
        {
            get { return _shadow_mapping.LightViewProjectionMatrix; }
        }

        public bool LockShadowCam
        {
            get { return _lock_shadow_cam; }
            set { _lock_shadow_cam = value; }
        }

        /// <summary>
        /// Needs the static content manager and graphics device ready. It only loads assets and
        /// creates targets, leaving lists, shadow state and lighting values to LoadContent.
        /// </summary>
        public SPG_PreLightRenderer()
        {
            // Effect loaded to the static content
            _lighting_effect = RenderManager.Instance.StaticContent.Load<Effect>("Effects/LightMap");
            _light_mesh = RenderManager.Instance.StaticContent.Load<Model>("Models/Meshes/PPLightMesh");

            // initialize render target
            // Depth is kept as a single half-float channel, while normals and light use colour
            // format. All three targets match the viewport size at the time of construction.
            _depth_trg = new RenderTarget2D(FlatRedBallServices.GraphicsDevice, FlatRedBallServices.GraphicsDevice.Viewport.Width, FlatRedBallServices.GraphicsDevice.Viewport.Height, false, SurfaceFormat.HalfSingle, DepthFormat.Depth24);
            _normal_trg = new RenderTarget2D(FlatRedBallServices.GraphicsDevice, FlatRedBallServices.GraphicsDevice.Viewport.Width, FlatRedBallServices.GraphicsDevice.Viewport.Height, false, SurfaceFormat.Color, DepthFormat.Depth24);

            _light_trg = new RenderTarget2D(FlatRedBallServices.GraphicsDevice, FlatRedBallServices.GraphicsDevice.Viewport.Width, FlatRedBallServices.GraphicsDevice.Viewport.Height, false, SurfaceFormat.Color, DepthFormat.Depth24);
        }

        public void LoadContent()
        {
            // Everything that uses the list, the shadow mapping or the directional light depends
            // on this call having run.
            _light_list = new List<SPG_PointLight>(MAX_LIGHT);
            _shadow_mapping = new SPG_ShadowMapping();

            // Provisional shadow projection from the scene camera's field of view and aspect, with
            // near 0.1 and far 200; UpdateRender and ChangeShadowParameter replace it.
            _shadow_camera_projection = Matrix.CreatePerspectiveFieldOfView(
                Renderer.Camera.FieldOfView,
                Renderer.Camera.AspectRatio,
                0.1f,
                200);
            // Identity view until DrawShadowMap copies the camera view or a caller sets
            // ShadowCameraView.
            _shadow_camera_view = Matrix.Identity;

            // Light map setup uses the effect loaded by the constructor; main pass setup creates
            // the directional light that later shadow updates read.
            InitializeLightMapPass();
            InitializeMainPass();
        }

        /// <summary>
        /// Returns the new light, or null without creating one when the list already holds 7. For
        /// example, an eighth call after seven successful ones returns null.
        /// </summary>
        public SPG_PointLight AddLight(Vector3 position, Color color, float attenuation)
        {
            if(_light_list.Count < MAX_LIGHT - 1) {
                SPG_PointLight p = new SPG_PointLight(position, color, attenuation);
                _light_list.Add(p);

                return p;
            }

            return null;
        }

        /// <summary>
        /// Same limit as the other overload, but a light refused because the list is full is
        /// dropped with no signal to the caller.
        /// </summary>
        public void AddLight(SPG_PointLight light)
        {
            if (_light_list.Count < MAX_LIGHT - 1)
            {
                _light_list.Add(light);
            }
        }

        /// <summary>
        /// Removes by reference, and List.Remove ignores a light that is not in the list. The light
        /// is not unloaded here.
        /// </summary>
        public void RemoveLight(SPG_PointLight light)
        {
            _light_list.Remove(light);
        }

        private void InitializeLightMapPass()
        {
            // Viewport size is written to this effect once; later viewport changes are not sent to
            // it.
            _lighting_effect.Parameters["ViewportWidth"].SetValue(FlatRedBallServices.GraphicsDevice.Viewport.Width);
            _lighting_effect.Parameters["ViewportHeight"].SetValue(FlatRedBallServices.GraphicsDevice.Viewport.Height);
            _light_in_view_proj = _lighting_effect.Parameters["InvViewProjection"];
            _light_world_view_proj = _lighting_effect.Parameters["WorldViewProjection"];
            _light_position = _lighting_effect.Parameters["LightPosition"];
            _light_color = _lighting_effect.Parameters["LightColor"];
            _light_attenuation = _lighting_effect.Parameters["LightAttenuation"];

            // Binding the lighting effect to every mesh part makes ModelMesh.Draw in DrawLightMap
            // render the light volume with it and the cached parameters.
            for (int i = 0; i < _light_mesh.Meshes.Count; i++)
            {
                ModelMesh m = _light_mesh.Meshes[i];
                for (int j = 0; j < m.MeshParts.Count; j++)
                {
                    m.MeshParts[j].Effect = _lighting_effect;
                }
            }
        }

        /// <summary>
        /// Public, so calling it again replaces the directional light with a new white one and
        /// resets ambient 0.2, diffuse 0.8 and specular 1, discarding values set by UpdateRender.
        /// </summary>
        public void InitializeMainPass()
        {
            _directional_light = new SPG_DirectionalLight(Color.White);
            _directional_light.Direction = new Vector3(0.1f, 0.1f, -1.0f);
            _directional_light.Update();

            _ambient = new Vector4(0.2f, 0.2f, 0.2f, 1);
            _diffuse = new Vector4(0.8f, 0.8f, 0.8f, 1);
            _specular = new Vector4(1, 1, 1, 1);
        }
        //this function can be used to initialize new instanced model render
        public void InitializeInstancedModelRendering(Effect effect)
        {
            //lighting
            if (effect.Parameters["ViewportWidth"] != null)
                effect.Parameters["ViewportWidth"].SetValue(FlatRedBallServices.GraphicsDevice.Viewport.Width);
            if (effect.Parameters["ViewportHeight"] != null)
                effect.Parameters["ViewportHeight"].SetValue(FlatRedBallServices.GraphicsDevice.Viewport.Height);

            // Each parameter is set only when the effect declares it, since the XNA parameter
            // collection returns null for an unknown name; an effect may declare any subset.
            if (effect.Parameters["AmbientColor"] != null)
            {
                effect.Parameters["AmbientColor"].SetValue(_ambient);
            }
            if (effect.Parameters["DiffuseColor"] != null)
            {
                effect.Parameters["DiffuseColor"].SetValue(_diffuse);
            }
            if (effect.Parameters["SpecularColor"] != null)
            {
                effect.Parameters["SpecularColor"].SetValue(_specular);
            }
            if (effect.Parameters["LightDirection"] != null)
            {
                // Negated like every other LightDirection, e.g. direction (0.1, 0.1, -1) is sent
                // as (-0.1, -0.1, 1).
                effect.Parameters["LightDirection"].SetValue(-_directional_light.Direction);
            }
            //shadow
            if (effect.Parameters["TexelSize"] != null)
                effect.Parameters["TexelSize"].SetValue(_shadow_mapping.TexelSize);
            if (effect.Parameters["TextureScaleBias"] != null)
                effect.Parameters["TextureScaleBias"].SetValue(_shadow_mapping.TextureScaleBiasMatrix);
        }

        //this function can be used to initialize new model to the rendering pipeline
        public void InitializeModelRendering(SPG_CustomModel mdl)
        {
            int idx = 0;
            for (int i = 0; i < mdl.CurrentModel.Meshes.Count; i++)
            {
                for (int j = 0; j < mdl.CurrentModel.Meshes[i].MeshParts.Count; j++, idx++)
                {
                    // The material index counts parts across all meshes in order. For mesh 1
                    // after a mesh with 3 parts, part 0 gives index 3.
                    // Parts with no material entry, or a null one, are skipped. Only Lambert
                    // materials get the lighting values.
                    if (idx < mdl.CustomMaterial.Count && mdl.CustomMaterial[idx] != null)
                    {
                        SPG_LambertMaterial lambert = mdl.CustomMaterial[idx] as SPG_LambertMaterial;

                        if (lambert != null)
                        {
                            lambert.ViewportWidth.SetValue(FlatRedBallServices.GraphicsDevice.Viewport.Width);
                            lambert.ViewportHeight.SetValue(FlatRedBallServices.GraphicsDevice.Viewport.Height);
                            lambert.AmbientParameter.SetValue(_ambient);
                            lambert.DiffuseParameter.SetValue(_diffuse);
                            lambert.SpecularParameter.SetValue(_specular);
                            // These null checks let the method run before LoadContent; in that
                            // case light direction and shadow parameters stay unset while the
                            // colours are still copied.
                            if (_directional_light != null)
                            {
                                lambert.LightDirectionParameter.SetValue(-_directional_light.Direction);
                            }
                            if (_shadow_mapping != null)
                            {
                                lambert.TexelSizeParameter.SetValue(_shadow_mapping.TexelSize);
                                lambert.TextureScaleBiasParameter.SetValue(_shadow_mapping.TextureScaleBiasMatrix);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the map's shadow projection, colours and light direction, then pushes them into
        /// lit model effects, instanced model effects and vegetation batches. The new projection is
        /// combined with the view only at the next UpdateShadowMapping. DrawShadowMap runs that
        /// each frame unless the shadow camera is locked.
        /// </summary>
        public void UpdateRender(DraleTor.LE_Map map)
        {
            _shadow_camera_projection = Matrix.CreatePerspectiveFieldOfView(
                map.ShadowFieldOfView,
                map.ShadowAspectRatio,
                map.ShadowNearPlane,
                map.ShadowFarPlane);

            _ambient = map.Ambient;
            _diffuse = map.Diffuse;
            _specular = map.Specular;
            _directional_light.Direction = map.LightDirection;

            RenderManager.Instance.UpdateBloom(map);

            /* set wind for vegetation render manager*/
            RenderManager.Instance.UpdateWind(map);

            // Negated once and reused for every effect below.
            Vector3 light_dir = -_directional_light.Direction;

            for (int i = 0; i < RenderManager.Instance.ModelList.Count; i++)
            {
                // Default and skinned materials are skipped. Effects of the remaining models are
                // indexed without null checks, so each mesh part effect must declare all four
                // parameters.
                if (RenderManager.Instance.ModelList[i].MaterialType == RenderManager.MaterialType.Default
                    || RenderManager.Instance.ModelList[i].MaterialType == RenderManager.MaterialType.SkinnedModel)
                    continue;

                for (int j = 0; j < RenderManager.Instance.ModelList[i].CurrentModel.Meshes.Count; j++)
                {
                    for (int k = 0; k < RenderManager.Instance.ModelList[i].CurrentModel.Meshes[j].MeshParts.Count; k++)
                    {
                        ModelMeshPart m = RenderManager.Instance.ModelList[i].CurrentModel.Meshes[j].MeshParts[k];

                        m.Effect.Parameters["AmbientColor"].SetValue(_ambient);
                        m.Effect.Parameters["DiffuseColor"].SetValue(_diffuse);
                        m.Effect.Parameters["SpecularColor"].SetValue(_specular);
                        m.Effect.Parameters["LightDirection"].SetValue(light_dir);
                    }
                }
            }

            // Instanced models are not filtered by material type here; every one gets the values.
            for (int i = 0; i < RenderManager.Instance.InstancedModelList.Count; i++)
            {
                for (int j = 0; j < RenderManager.Instance.InstancedModelList[i].InstancedModel.Meshes.Count; j++)
                {
                    for (int k = 0; k < RenderManager.Instance.InstancedModelList[i].InstancedModel.Meshes[j].MeshParts.Count; k++)
                    {
                        ModelMeshPart m = RenderManager.Instance.InstancedModelList[i].InstancedModel.Meshes[j].MeshParts[k];
                        m.Effect.Parameters["AmbientColor"].SetValue(_ambient);
                        m.Effect.Parameters["DiffuseColor"].SetValue(_diffuse);
                        m.Effect.Parameters["SpecularColor"].SetValue(_specular);
                        m.Effect.Parameters["LightDirection"].SetValue(light_dir);
                    }
                }
            }

            // Copied to a local because SetLighting takes it by ref and the value comes from a
            // property.
            Matrix texture_scale_bias_matrix = _shadow_mapping.TextureScaleBiasMatrix;
            for (int i = 0; i < RenderManager.Instance.VegetationBatchList.Count; i++)
            {
                RenderManager.Instance.VegetationBatchList[i].SetLighting(ref _ambient
                    , ref _diffuse
                    , ref light_dir
                    , ref texture_scale_bias_matrix);
            }
        }

        /// <summary>
        /// Repeats only the vegetation step of UpdateRender, refreshing vegetation lighting from
        /// the current fields without touching models.
        /// </summary>
        public void UpdateVegetation()
        {
            Vector3 light_dir = -_directional_light.Direction;
            Matrix texture_scale_bias_matrix = _shadow_mapping.TextureScaleBiasMatrix;

            for (int i = 0; i < RenderManager.Instance.VegetationBatchList.Count; i++)
            {
                RenderManager.Instance.VegetationBatchList[i].SetLighting(ref _ambient
                    , ref _diffuse
                    , ref light_dir
                    , ref texture_scale_bias_matrix);
            }
        }

        /// <summary>
        /// Empty; the per-frame rendering work is all in Draw.
        /// </summary>
        public void Update()
        {

        }

        /// <summary>
        /// The order matters. Effects are saved before any pass, the light pass reads the depth and
        /// normal targets drawn first, and PrepareMainPass restores the saved effects and rebinds
        /// slots 3 and 4 last.
        /// </summary>
        public void Draw()
        {
            //save current effect, for some reasons might need to reset effect during framestep
            SaveEffect();

            //depth normal map pass
            DrawDepthNormalMap();

            //light map pass
            DrawLightMap();

            //shadow map pass
            DrawShadowMap();

            //main pass
            PrepareMainPass();
        }

        /// <summary>
        /// Each model keeps its own saved effect; PrepareMainPass calls RestoreEffect on the same
        /// two lists at the end of Draw.
        /// </summary>
        private void SaveEffect()
        {
            for (int i = 0; i < RenderManager.Instance.ModelList.Count; i++)
            {
                RenderManager.Instance.ModelList[i].SaveEffect();
            }

            for (int i = 0; i < RenderManager.Instance.InstancedModelList.Count; i++)
            {
                RenderManager.Instance.InstancedModelList[i].SaveEffect();
            }
        }
 
        /// <summary>
        /// Draws every model twice, first into the normal target and then into the depth target.
        /// Each target is cleared to white and drawn with opaque blending and default depth
        /// testing. Both passes take the scene camera's view-projection, set through RenderManager
        /// before the draws, and pixels no model covers keep the white clear value.
        /// </summary>
        private void DrawDepthNormalMap()
        {
            //draw normal map
            FlatRedBallServices.GraphicsDevice.SetRenderTarget(_normal_trg);
            FlatRedBallServices.GraphicsDevice.Clear(Color.White);
            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
            FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            RenderManager.Instance.SetNormalViewProjParameters(Renderer.Camera.ViewProjection);

            for (int i = 0; i < RenderManager.Instance.ModelList.Count; i++)
            {
                RenderManager.Instance.ModelList[i].DrawNormal();
            }

            for (int i = 0; i < RenderManager.Instance.InstancedModelList.Count; i++)
            {
                RenderManager.Instance.InstancedModelList[i].DrawNormal();
            }

            // Unbinding returns drawing to the back buffer, which lets the target be bound as a
            // texture later.
            FlatRedBallServices.GraphicsDevice.SetRenderTargets(null);

            //draw depth map
            FlatRedBallServices.GraphicsDevice.SetRenderTarget(_depth_trg);
            FlatRedBallServices.GraphicsDevice.Clear(Color.White);
            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
            FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            RenderManager.Instance.SetDepthViewProjParameter(Renderer.Camera.ViewProjection);

            for (int i = 0; i < RenderManager.Instance.ModelList.Count; i++)
            {
                RenderManager.Instance.ModelList[i].DrawDepth();
            }

            for (int i = 0; i < RenderManager.Instance.InstancedModelList.Count; i++)
            {
                RenderManager.Instance.InstancedModelList[i].DrawDepth();
            }

            FlatRedBallServices.GraphicsDevice.SetRenderTargets(null);

            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
        }

        /// <summary>
        /// Rebuilds the shadow projection and updates the shadow mapping at once, so the change
        /// applies even while the shadow camera is locked.
        /// </summary>
        public void ChangeShadowParameter(
            float fov, float aspect_ratio, float near, float far)
        {
            _shadow_camera_projection = Matrix.CreatePerspectiveFieldOfView(
                fov, aspect_ratio, near, far);
            UpdateShadowMapping();
        }

        /// <summary>
        /// Multiplies view by projection in that order, XNA's row-vector convention applying the
        /// view first, and passes the result with the light direction to the shadow mapping.
        /// </summary>
        public void UpdateShadowMapping()
        {
            Matrix camera = Matrix.Identity;
            Matrix.Multiply(ref _shadow_camera_view, ref _shadow_camera_projection, out camera);
            _shadow_mapping.Update(_directional_light.Direction, camera);
        }

        /// <summary>
        /// Public, but Draw calls it after the light map pass. It draws every shadow caster between
        /// Begin and End, using the shadow mapping's light view-projection.
        /// </summary>
        public void DrawShadowMap()
        {
            //update shadow camera view
            if (!_lock_shadow_cam)
            {
                // While unlocked, the shadow camera copies the scene camera view every frame
                // before the shadow mapping is updated.
                _shadow_camera_view = Renderer.Camera.View;

                //update shadow map texture
                UpdateShadowMapping();
            }
            
            _shadow_mapping.Begin();

            RenderManager.Instance.SetShadowDepthViewProjParameter(_shadow_mapping.LightViewProjectionMatrix);

            for (int i = 0; i < RenderManager.Instance.ModelList.Count; i++)
            {
                RenderManager.Instance.ModelList[i].DrawShadowCaster();
            }

            for (int i = 0; i < RenderManager.Instance.InstancedModelList.Count; i++)
            {
                RenderManager.Instance.InstancedModelList[i].DrawShadowCaster();
            }

            _shadow_mapping.End();
        }

        private void DrawLightMap()
        {
            // Slots 3 and 4 carry depth and normal for the lighting effect; PrepareMainPass later
            // puts the light target and shadow map in the same slots.
            if (_depth_trg != null)
                FlatRedBallServices.GraphicsDevice.Textures[3] = _depth_trg;
            if (_normal_trg != null)
                FlatRedBallServices.GraphicsDevice.Textures[4] = _normal_trg;

            //get view matrix
            Matrix invvp = Matrix.Invert(Renderer.Camera.ViewProjection);
            // Computed once per frame outside the light loop, since it is the same for every
            // light.
            _light_in_view_proj.SetValue(invvp);

            //light map pass
            FlatRedBallServices.GraphicsDevice.SetRenderTarget(_light_trg);
            // A black clear plus additive blending makes each pixel the sum of every light volume
            // covering it, and zero where none does. Depth testing is off so scene depth does not
            // hide the volumes.
            FlatRedBallServices.GraphicsDevice.Clear(Color.Black);
            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Additive;
            FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.None;
            // Depth and normal are read with point sampling.
            FlatRedBallServices.GraphicsDevice.SamplerStates[3] = RenderManager.Instance.SamplerPointWrap;
            FlatRedBallServices.GraphicsDevice.SamplerStates[4] = RenderManager.Instance.SamplerPointWrap;

            //get the rasterizer ref before we draw the light meshes
            RasterizerState rs = FlatRedBallServices.GraphicsDevice.RasterizerState;

            for (int idx = 0; idx < _light_list.Count; idx++)
            {
                //update light
                _light_list[idx].Update();
                // Position, colour as RGB (ToVector3 drops alpha) and attenuation are set before
                // each light's draw.
                _light_position.SetValue(_light_list[idx].Position);
                _light_color.SetValue(_light_list[idx].Color.ToVector3());
                _light_attenuation.SetValue(_light_list[idx].Attenuation);

                //update mesh
                Matrix mtx = Matrix.Identity;
                // Rotates 90 degrees about X, scales by attenuation, moves to the light, then
                // projects with the camera. With attenuation 5 at (2, 0, 0), the mesh is scaled
                // five times and its origin lands at (2, 0, 0).
                mtx = Matrix.CreateRotationX(MathHelper.PiOver2)
                    * Matrix.CreateScale(_light_list[idx].Attenuation)
                    * Matrix.CreateTranslation(_light_list[idx].Position)
                    * Renderer.Camera.ViewProjection;
                _light_world_view_proj.SetValue(mtx);

                // determine if we are inside or outside the light
                float sdist = Vector3.DistanceSquared(Renderer.Camera.Position, _light_list[idx].Position);
                // Counterclockwise culling is the default. When the squared camera distance is
                // within the squared attenuation, culling flips to clockwise; e.g. a camera 3
                // units from a light with attenuation 5 gives 9 <= 25.
                FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
                if (sdist <= _light_list[idx].Attenuation * _light_list[idx].Attenuation)
                    FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullClockwise;

                // draw the mesh.
                for (int i = 0; i < _light_mesh.Meshes.Count; i++)
                    _light_mesh.Meshes[i].Draw();
            }

            // restore render states
            FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
            FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            FlatRedBallServices.GraphicsDevice.RasterizerState = rs;

            // Back to the back buffer so the light target can be bound as a texture in
            // PrepareMainPass.
            FlatRedBallServices.GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// Restores each model's saved effect and reapplies lighting only for materials other than
        /// Default and SkinnedModel. It then binds the light target to slot 3 and the shadow map to
        /// slot 4, replacing the depth and normal bindings from DrawLightMap.
        /// </summary>
        private void PrepareMainPass()
        {
            for (int i = 0; i < RenderManager.Instance.ModelList.Count; i++)
            {
                RenderManager.Instance.ModelList[i].RestoreEffect();

                if(RenderManager.Instance.ModelList[i].MaterialType != RenderManager.MaterialType.Default
                    && RenderManager.Instance.ModelList[i].MaterialType != RenderManager.MaterialType.SkinnedModel)
                    RenderManager.Instance.ModelList[i].UpdateLighting();
            }

            for (int i = 0; i < RenderManager.Instance.InstancedModelList.Count; i++)
            {
                RenderManager.Instance.InstancedModelList[i].RestoreEffect();

                if (RenderManager.Instance.InstancedModelList[i].MaterialType != RenderManager.MaterialType.Default
                    && RenderManager.Instance.InstancedModelList[i].MaterialType != RenderManager.MaterialType.SkinnedModel)
                    RenderManager.Instance.InstancedModelList[i].UpdateLighting();
            }

            if (_light_trg != null)
                FlatRedBallServices.GraphicsDevice.Textures[3] = _light_trg;
            if (_shadow_mapping.ShadowMapTexture != null)
                FlatRedBallServices.GraphicsDevice.Textures[4] = _shadow_mapping.ShadowMapTexture;
        }

        /// <summary>
        /// Unloads and clears the point lights, unloads the directional light and unlocks the
        /// shadow camera. Render targets, the lighting effect and the shadow mapping are kept, and
        /// only InitializeMainPass creates a new directional light.
        /// </summary>
        public void Unload()
        {
            for(int i = 0; i < _light_list.Count; i++)
            {
                _light_list[i].Unload();
            }

            _light_list.Clear();
            _directional_light.Unload();

            _lock_shadow_cam = false;
        }

        /// <summary>
        /// Pushes only the ambient colour, to the same filtered model set as UpdateRender and to
        /// every instanced model, leaving the other parameters as they were.
        /// </summary>
        public void UpdateAmbient()
        {
            Vector3 light_dir = -_directional_light.Direction;

            for (int i = 0; i < RenderManager.Instance.ModelList.Count; i++)
            {
                if (RenderManager.Instance.ModelList[i].MaterialType == RenderManager.MaterialType.Default
                    || RenderManager.Instance.ModelList[i].MaterialType == RenderManager.MaterialType.SkinnedModel)
                    continue;

                for (int j = 0; j < RenderManager.Instance.ModelList[i].CurrentModel.Meshes.Count; j++)
                {
                    for (int k = 0; k < RenderManager.Instance.ModelList[i].CurrentModel.Meshes[j].MeshParts.Count; k++)
                    {
                        ModelMeshPart m = RenderManager.Instance.ModelList[i].CurrentModel.Meshes[j].MeshParts[k];

                        m.Effect.Parameters["AmbientColor"].SetValue(_ambient);     
                    }
                }
            }

            for (int i = 0; i < RenderManager.Instance.InstancedModelList.Count; i++)
            {
                for (int j = 0; j < RenderManager.Instance.InstancedModelList[i].InstancedModel.Meshes.Count; j++)
                {
                    for (int k = 0; k < RenderManager.Instance.InstancedModelList[i].InstancedModel.Meshes[j].MeshParts.Count; k++)
                    {
                        ModelMeshPart m = RenderManager.Instance.InstancedModelList[i].InstancedModel.Meshes[j].MeshParts[k];
                        m.Effect.Parameters["AmbientColor"].SetValue(_ambient);
                    }
                }
            }
        }

        /// <summary>
        /// Like UpdateAmbient but also pushes diffuse; specular and light direction stay as they
        /// were, and vegetation batches are not updated.
        /// </summary>
        public void UpdateAmbientAndDiffuse()
        {
            Vector3 light_dir = -_directional_light.Direction;

            for (int i = 0; i < RenderManager.Instance.ModelList.Count; i++)
            {
                if (RenderManager.Instance.ModelList[i].MaterialType == RenderManager.MaterialType.Default
                    || RenderManager.Instance.ModelList[i].MaterialType == RenderManager.MaterialType.SkinnedModel)
                    continue;

                for (int j = 0; j < RenderManager.Instance.ModelList[i].CurrentModel.Meshes.Count; j++)
                {
                    for (int k = 0; k < RenderManager.Instance.ModelList[i].CurrentModel.Meshes[j].MeshParts.Count; k++)
                    {
                        ModelMeshPart m = RenderManager.Instance.ModelList[i].CurrentModel.Meshes[j].MeshParts[k];

                        m.Effect.Parameters["AmbientColor"].SetValue(_ambient);
                        m.Effect.Parameters["DiffuseColor"].SetValue(_diffuse);
                    }
                }
            }

            for (int i = 0; i < RenderManager.Instance.InstancedModelList.Count; i++)
            {
                for (int j = 0; j < RenderManager.Instance.InstancedModelList[i].InstancedModel.Meshes.Count; j++)
                {
                    for (int k = 0; k < RenderManager.Instance.InstancedModelList[i].InstancedModel.Meshes[j].MeshParts.Count; k++)
                    {
                        ModelMeshPart m = RenderManager.Instance.InstancedModelList[i].InstancedModel.Meshes[j].MeshParts[k];
                        m.Effect.Parameters["AmbientColor"].SetValue(_ambient);
                        m.Effect.Parameters["DiffuseColor"].SetValue(_diffuse);
                    }
                }
            }
        }
    }
}
