/*
 * Central renderer for the game, reached through one static instance. It owns the content
 * managers, the shared shaders and sampler states, pools of model and sprite drawable batches,
 * fixed particle handler slots, vegetation and lava batches, instanced models, and the bloom and
 * post-process chain. The expected order is: assign Content, StaticContent and ParticlesContent,
 * call Initialize once, call Load for each scene, call Update and Draw every frame, then call
 * UnLoad to hand batches back to their pools and release level content. Each Add method registers
 * its drawable batch with FlatRedBall's SpriteManager and keeps the local list and counter in
 * step, and each Remove method undoes both. Bloom transitions (flash, fade, fade to white, fade in
 * and fade out) share one timer and one saved copy of the settings, and they advance either inside
 * Update or through per-frame calls that return true when they finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
// MonoGame's DesktopGL build does not implement video: the stand-in in stubs/XnaVideo plays it.
using Video = XnaVideo.Video;
using VideoPlayer = XnaVideo.VideoPlayer;
using DraleTor;
using FlatRedBall;
using FlatRedBall.Graphics;
using NorroLor;
using FlatRedBall.Performance;
using FlatRedBall.Utilities;
using SharedData;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.GraphicEngine.DrawableBatches;

namespace IxnoVik.GraphicEngine
{
    /// <summary>
    /// Every piece of state lives in instance fields except the particle system counter, which is
    /// static. Instance returns the object built by the static field initializer.
    /// </summary>
    public class RenderManager
    {
        /// <summary>
        /// Chooses the material a model batch loads. In the Add model methods, None keeps a model
        /// out of _model_list and out of light renderer setup, though its batch is still drawn.
        /// </summary>
        public enum MaterialType
        {
            None,
            Default,
            Lambert,
            EnnemyLambert,
            JungleBossLambert,
            NormalMap,
            HeroNormalMap,
            EnnemyNormalMap,
            SkinnedModel
        };

        /// <summary>
        /// Key handed to the particle pool's GetNextAvailable by GetParticleInstance.
        /// </summary>
        public enum ParticleType
        {
            Explosion,
            SnowExplosion
        };

        public enum ModelAlphaSortValue
        {
            Default,
            Saw,
            Mine_Zone,
            Enemy_Turret_Zone,
            Slow_Zone,
            AutoTurret_Zone,
            AutoTurret,
            Hook_Zone,
            Shield_Dash,
            Shield_Triangle,
            Emp_Shield,
            Shield,
            Shield_Trail,
            Blades,
            EMP,
            Boss_Junk_Zone,
            Boss_Quantic,
            Cursor_Zone,
            Background_Grid
        }

        #region Constants
        /// <summary>
        /// Sort values for each kind of drawable batch. In ascending order they are alpha models 0,
        /// models 0.01, vegetation 0.02, particles 0.04, sprites 10 and FX 20.
        /// </summary>
        public const float BatchSortValue_ModelBatchAlpha = 0.0f;
        public const float BatchSortValue_VegetationBatch = 0.02f;
        public const float BatchSortValue_ModelBatch = 0.01f;
        public const float BatchSortValue_ParticleBatch = 0.04f;
        public const float BatchSortValue_SpriteBatch = 10.0f;
        public const float BatchSortValue_FxBatch = 20.0f;
        /// <summary>
        /// Number of particle handler slots the constructor creates. AddParticlesSystem throws once
        /// every one of them is in use.
        /// </summary>
        public const int MAX_PARTICLE_SYSTEM = 130;
        /// <summary>
        /// Only the starting capacity of the descriptor list. Initialize loads 65 descriptors, and
        /// the list grows past this value without error.
        /// </summary>
        const int MAX_PARTICLE_SYSTEM_TYPE = 60;
        /// <summary>
        /// Starting capacity of _model_list and _instanced_model_list. Neither list is capped at
        /// this size.
        /// </summary>
        public const int MAX_MODELS = 150;
        public const int MAX_INSTANCE = 50;
        const int MAX_MODEL_TYPE = 50;
        /// <summary>
        /// Number of model batches placed in the pool up front. It is also the starting capacity of
        /// _batch_list.
        /// </summary>
        const int MAX_DRAW_BATCH = 150;
        const int MAX_DISTORTION_BATCH = 50;
        const int MAX_VEGETATION_BATCH = 10;
        const int MAX_LAVA_BATCH = 5;
        /// <summary>
        /// Number of sprite batches placed in the sprite pool by the constructor.
        /// </summary>
        const int MAX_DRAWN_SPRITES = 200;
        const int RECT_WIDTH = 256;
        const int RECT_HEIGHT = 256;
        /// <summary>
        /// InitializeCamera applies the default clip planes and field of view. The shadow clip
        /// planes and the depth bias are public, and this class never reads them.
        /// </summary>
        public const float DEFAULT_NEAR_CLIP_PLANE = 0.1f;
        public const float DEFAULT_FAR_CLIP_PLANE = 1000f;
        public const float DEFAULT_SHADOW_NEAR_CLIP_PLANE = 0.1f;
        public const float DEFAULT_SHADOW_FAR_CLIP_PLANE = 100f;
        public const float DEFAULT_FIELD_OF_VIEW = 0.35f;
        public const float DEFAULT_DEPTH_BIAS = 0.006f;
        #endregion

        #region Fields
        /// <summary>
        /// The static initializer builds this object, so Instance is never null. The object holds
        /// no shaders or content until Initialize runs.
        /// </summary>
        static RenderManager m_Instance = new RenderManager();
        /// <summary>
        /// _content holds level assets and is unloaded in UnLoad. Initialize and AddStaticModel
        /// load through _static_content, which UnLoad leaves alone.
        /// </summary>
        ContentManager _content;
        ContentManager _static_content;
        /// <summary>
        /// Only LoadParticle reads from this manager. Initialize releases its pak file after the
        /// last descriptor has loaded.
        /// </summary>
        EasyPak.PakContentManager _particles_content;
        SpriteBatch _sprite_batch;

        /// <summary>
        /// Kept equal to _batch_list.Count. The Add model methods use it as the index of the batch
        /// they just appended and increment it afterwards.
        /// </summary>
        int _nb_model;
        List<SPG_CustomModel> _model_list;
        List<SPG_InstancedModels> _instanced_model_list;

        /// <summary>
        /// The constructor fills these pools. Batches are taken with GetNextAvailable and given
        /// back with MakeUnused or MakeAllUnused, so no batch object is created per model or
        /// sprite.
        /// </summary>
        PoolList<SPG_ModelDrawableBatch> _batch_pool_list;
        PoolList<SPG_SpriteDrawableBatch> _sprite_pool_list;

        SPG_RendererDrawableBatch _renderer_batch;
        SPG_FXDrawableBatch _fx_batch;
        SPG_InstancedModelsDrawableBatch _instanced_batch;

        List<SPG_SpriteDrawableBatch> _sprite_list;
        List<SPG_ModelDrawableBatch> _batch_list;

        SPG_ModelDrawableBatch _player_batch;

        /// <summary>
        /// Fixed slots, all created in the constructor. AddParticlesSystem treats a slot as free
        /// when its IsUsed is false.
        /// </summary>
        List<SPG_ParticleHandler> _particle_list;
        List<SPG_ParticleDescriptor> _particle_descriptor_list;
        SPG_ParticlePool _particle_pool;
        /// <summary>
        /// Static, so every RenderManager object shares it. AddParticlesSystem increments it,
        /// RemoveParticle decrements it, and Initialize and UnLoad reset it to zero.
        /// </summary>
        static int _nb_particle_system;

        /// <summary>
        /// While true, Update skips the particle handlers and the particle pool. Load and UnLoad
        /// both clear it.
        /// </summary>
        public bool FreezeParticle;
        
        /// <summary>
        /// _flash_screen and _fade_bloom never run together: Flash clears the fade flag and
        /// FadeBloom clears the flash flag, because both advance the same _bloom_timer.
        /// </summary>
        bool _enable_bloom;
        bool _flash_screen;
        bool _fade_bloom;
        float _flash_duration;
        float _fade_duration;
        /// <summary>
        /// Shared by the flash and the fade in Update, and by RestoreBloomByLerp, FadeToWhite,
        /// FadeIn and FadeOut. Each transition starts by resetting it, so starting one transition
        /// disturbs any other that is running.
        /// </summary>
        float _bloom_timer;
        bool _restore_after_flash;
        SPG_BloomComponent _bloom;
        /// <summary>
        /// _save_settings is the point transitions start from or return to. _custom_settings holds
        /// only the two target intensities used by Flash and FadeBloom.
        /// </summary>
        SPG_BloomSettings _save_settings;
        SPG_BloomSettings _custom_settings;

        SPG_RenderCapture _render_capture;
        SPG_PostProcessor _post_processor;

        Effect _hud_sprite_effect;

        /// <summary>
        /// Initialize looks up each parameter handle once, so the Set methods below avoid a name
        /// lookup on every draw. A handle is null when its effect has no parameter of that name,
        /// and the setters skip it in that case.
        /// </summary>
        Effect _normal_effect;
        EffectParameter _normal_effect_world_parameter;
        EffectParameter _normal_effect_viewproj_parameter;
        
        Effect _depth_effect;
        EffectParameter _depth_effect_world_parameter;
        EffectParameter _depth_effect_viewproj_parameter;

        Effect _shadow_depth_effect;
        EffectParameter _shadow_depth_effect_world_parameter;
        EffectParameter _shadow_depth_effect_viewproj_parameter;

        Effect _instanced_normal_effect;
        EffectParameter _instanced_normal_effect_world_parameter;
        EffectParameter _instanced_normal_effect_viewproj_parameter;

        Effect _instanced_depth_effect;
        EffectParameter _instanced_depth_effect_world_parameter;
        EffectParameter _instanced_depth_effect_viewproj_parameter;

        Effect _instanced_shadow_depth_effect;
        EffectParameter _instanced_shadow_depth_effect_world_parameter;
        EffectParameter _instanced_shadow_depth_effect_viewproj_parameter;

        List<SPG_VegetationDrawableBatch> _vegetation_batch_list;
        /// <summary>
        /// _nb_vegetation and _nb_lava mirror the counts of their lists. AddVegetation and AddLava
        /// use them as the index of the item they just appended.
        /// </summary>
        int _nb_vegetation;
        SPG_WindSettings _wind_settings;

        List<SPG_LavaDrawableBatch> _lava_batch_list;
        int _nb_lava;

        bool _can_move_camera;

        SPG_SkySphere _sky_sphere;
        SPG_HexaEffect _hexa_effect;
        /// <summary>
        /// DrawOnce holds back the hexa effect for one Draw after Load. While UpdateOnce is true,
        /// the body of Update does not run. EnableDraw controls whether Draw runs the bloom or
        /// post-process pass.
        /// </summary>
        public bool DrawOnce;
        public bool UpdateOnce;
        public bool EnableDraw;
        /// <summary>
        /// Load sets this to 1. This class never reads it.
        /// </summary>
        public float PostProcessAlpha;
        public bool UseHexaEffect;

        public Video CurrentVideo;
        public VideoPlayer VideoPlayer;
        public Texture2D VideoTexture;

        /// <summary>
        /// SetupSampler creates these during Initialize, so they are null until then.
        /// </summary>
        public SamplerState SamplerLinearWrap;
        public SamplerState SamplerLinearClampPoint;
        public SamplerState SamplerAnisotropicWrap;
        public SamplerState SamplerLinearClamp;
        public SamplerState SamplerPointWrap;

        /// <summary>
        /// Initialize loads EMPTexture from static content and builds BlackTexture as a single
        /// black pixel.
        /// </summary>
        public Texture2D EMPTexture;
        public Texture2D BlackTexture;

        public EffectParameter ViewprojectionParameter;
        #endregion

        #region Properties
        public static RenderManager Instance
        {
            get { return m_Instance; }
            private set { m_Instance = value; }
        }

        public ContentManager Content
        {
            get { return _content; }
            set { _content = value; }
        }

        public ContentManager StaticContent
        {
            get { return _static_content; }
            set { _static_content = value; }
        }

        public EasyPak.PakContentManager ParticlesContent
        {
            get { return _particles_content; }
            set { _particles_content = value; }
        }

        public SpriteBatch SpriteBatch
        {
            get { return _sprite_batch; }
            set { _sprite_batch = value; }
        }

        /// <summary>
        /// Returns the live list, not a copy. It holds only the models added with a material other
        /// than None.
        /// </summary>
        public List<SPG_CustomModel> ModelList
        {
            get
            {
                return _model_list;
            }
        }

        public List<SPG_InstancedModels> InstancedModelList
        {
            get
            {
                return _instanced_model_list;
            }
        }

        public SPG_RendererDrawableBatch RendererBatch
        {
            get { return _renderer_batch; }
            set { _renderer_batch = value; }
        }

        public SPG_FXDrawableBatch FXBatch
        {
            get { return _fx_batch; }
            set { _fx_batch = value; }
        }

        public SPG_InstancedModelsDrawableBatch InstancedBatch
        {
            get { return _instanced_batch; }
            set { _instanced_batch = value; }
        }

        public List<SPG_SpriteDrawableBatch> SpriteList
        {
            get { return _sprite_list; }
            set { _sprite_list = value; }
        }

        public SPG_ModelDrawableBatch PlayerBatch
        {
            get { return _player_batch; }
            set { _player_batch = value; }
        }

        public List<SPG_ParticleDescriptor> ParticleDescriptorList
        {
            get { return _particle_descriptor_list; }
        }

        /// <summary>
        /// Reads and writes the static counter, so the value is the same for every instance.
        /// </summary>
        public int NbParticleSystem
        {
            get { return _nb_particle_system; }
            set { _nb_particle_system = value; }
        }

        /// <summary>
        /// Draw uses this to choose between the bloom component and the plain post processor.
        /// </summary>
        public bool EnableBloom
        {
            get { return _enable_bloom; }
            set { _enable_bloom = value; }
        }

        public SPG_RenderCapture RenderCapture
        {
            get { return _render_capture; }
            set { _render_capture = value; }
        }

        public Effect HUDSpriteEffect
        {
            get { return _hud_sprite_effect; }
        }

        public Effect NormalEffect
        {
            get { return _normal_effect; }
        }
        
        public Effect DepthEffect
        {
            get { return _depth_effect; }
        }

        public Effect ShadowDepthEffect
        {
            get { return _shadow_depth_effect; }
        }

        public Effect InstancedNormalEffect
        {
            get { return _instanced_normal_effect; }
        }

        public Effect InstancedDepthEffect
        {
            get { return _instanced_depth_effect; }
        }

        public Effect InstancedShadowDepthEffect
        {
            get { return _instanced_shadow_depth_effect; }
        }

        public List<SPG_VegetationDrawableBatch> VegetationBatchList
        {
            get
            {
                return _vegetation_batch_list;
            }
        }

        public SPG_WindSettings WindSettings
        {
            get { return _wind_settings; }
            set { _wind_settings = value; }
        }

        public List<SPG_LavaDrawableBatch> LavaBatchList
        {
            get
            {
                return _lava_batch_list;
            }
        }

        public bool CanMoveCamera
        {
            get { return _can_move_camera; }
            set { _can_move_camera = value; }
        }

        public SPG_SkySphere SkySphere
        {
            get { return _sky_sphere; }
            set { _sky_sphere = value; }
        }
        #endregion

        #region Default Constructor
        /// <summary>
        /// The constructor only builds objects: 150 pooled model batches, 200 pooled sprite batches
        /// and 130 particle handlers, plus empty lists. Effects, textures and particle descriptors
        /// are loaded later in Initialize.
        /// </summary>
        public RenderManager()
        {
            _renderer_batch = new SPG_RendererDrawableBatch();
            _fx_batch = new SPG_FXDrawableBatch();
            _instanced_batch = new SPG_InstancedModelsDrawableBatch();

            _model_list = new List<SPG_CustomModel>(MAX_MODELS);
            _instanced_model_list = new List<SPG_InstancedModels>(MAX_INSTANCE);

            _batch_list = new List<SPG_ModelDrawableBatch>(MAX_DRAW_BATCH);
            _batch_pool_list = new PoolList<SPG_ModelDrawableBatch>();
            for (int i = 0; i < MAX_DRAW_BATCH; i++)
                _batch_pool_list.AddToPool(new SPG_ModelDrawableBatch());

            _sprite_list = new List<SPG_SpriteDrawableBatch>(MAX_DRAWN_SPRITES);
            _sprite_pool_list = new PoolList<SPG_SpriteDrawableBatch>();
            for (int i = 0; i < MAX_DRAWN_SPRITES; i++)
                _sprite_pool_list.AddToPool(new SPG_SpriteDrawableBatch());

            _vegetation_batch_list = new List<SPG_VegetationDrawableBatch>(MAX_VEGETATION_BATCH);
            _lava_batch_list = new List<SPG_LavaDrawableBatch>(MAX_LAVA_BATCH);
            _save_settings = new SPG_BloomSettings();
            _custom_settings = new SPG_BloomSettings();
            _flash_screen = false;
            _fade_bloom = false;
            _restore_after_flash = false;
            _can_move_camera = true;
            _wind_settings = new SPG_WindSettings();

            // The handlers are added, not just reserved, so _particle_list.Count equals
            // MAX_PARTICLE_SYSTEM from this point and its slots are reused, never removed.
            _particle_list = new List<SPG_ParticleHandler>(MAX_PARTICLE_SYSTEM);
            for (int i = 0; i < MAX_PARTICLE_SYSTEM; i++)
                _particle_list.Add(new SPG_ParticleHandler());

            _particle_descriptor_list = new List<SPG_ParticleDescriptor>(MAX_PARTICLE_SYSTEM_TYPE);
            _particle_pool = new SPG_ParticlePool();
            _hexa_effect = new SPG_HexaEffect();
            VideoPlayer = new VideoPlayer();
            VideoTexture = null;
            FreezeParticle = false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The rotations are zeroed before UpVector is read, so the up vector comes from the reset
        /// rotation matrix. The look-at rotation is then built from target and up. The aspect ratio
        /// follows the current viewport, so calling this again after a resolution change refits the
        /// projection.
        /// </summary>
        public void InitializeCamera(Vector3 position, Vector3 target, Vector3 up)
        {
            Renderer.Camera.RotationX = 0.0f;
            Renderer.Camera.RotationY = 0.0f;
            Renderer.Camera.RotationZ = 0.0f;
            Renderer.Camera.UpVector = Renderer.Camera.RotationMatrix.Up;
            Renderer.Camera.Position = position;
            Renderer.Camera.SetLookAtRotationMatrix(target, up);
            Renderer.Camera.NearClipPlane = DEFAULT_NEAR_CLIP_PLANE;
            Renderer.Camera.FarClipPlane = DEFAULT_FAR_CLIP_PLANE;
            Renderer.Camera.FieldOfView = DEFAULT_FIELD_OF_VIEW;
            Renderer.Camera.AspectRatio = FlatRedBallServices.GraphicsDevice.Viewport.AspectRatio;
        }

        /// <summary>
        /// Loads through _content, so UnLoad's _content.Unload releases the video along with the
        /// rest of the level content.
        /// </summary>
        public void LoadVideo(string file)
        {
            CurrentVideo = Content.Load<Video>(file);
        }

        public void SetVideo(Video cur_video)
        {
            CurrentVideo = cur_video;
        }

        /// <summary>
        /// Does nothing when no video has been loaded or set. The loop flag is applied just after
        /// playback starts.
        /// </summary>
        public void PlayVideo(bool is_loop)
        {
            if (CurrentVideo != null)
            {
                VideoPlayer.Play(CurrentVideo);
                VideoPlayer.IsLooped = is_loop;
            }
        }

        public void StopVideo()
        {
            VideoPlayer.Stop();
        }

        /// <summary>
        /// The asset path is "ParticleEffects/" followed by the name. The same name is stored on
        /// the descriptor so GetParticleSystemSettings can find it. Loading a name twice adds a
        /// second descriptor, and lookups keep returning the first one.
        /// </summary>
        public void LoadParticle(string name)
        {
            var descriptor = _particles_content.Load<SPG_ParticleDescriptor>("ParticleEffects/" + name);
            descriptor.Name = name;
            descriptor.Allocate(FlatRedBallServices.GraphicsDevice);
            _particle_descriptor_list.Add(descriptor);
        }

        /// <summary>
        /// Flips the device's fullscreen flag and copies the result into GraphicsOptions so the two
        /// agree, then recenters the custom mouse cursor.
        /// </summary>
        public void ChangeFullScreenMode()
        {
            FlatRedBallServices.GraphicsDevice.PresentationParameters.IsFullScreen = !FlatRedBallServices.GraphicsDevice.PresentationParameters.IsFullScreen;
            FlatRedBallServices.GraphicsOptions.IsFullScreen = FlatRedBallServices.GraphicsDevice.PresentationParameters.IsFullScreen;
            SP_Game.CustomInputManager.MouseCursor.CenterPosition();
        }

        /// <summary>
        /// Rebuilds the back buffer with the current anti-aliasing option. The existing capture is
        /// disabled first, and a new one is created only after the device reset has run.
        /// </summary>
        public void RestartRenderTarget()
        {
            _render_capture.Disable();

            // While resets are suspended, the sample count, resolution, fullscreen flag and
            // multisampling option can all change, and the single ResetDevice call below applies
            // them together.
            FlatRedBallServices.GraphicsOptions.SuspendDeviceReset();
            // With the anti-aliasing option on, the back buffer uses 2 samples; with it off, 0.
            FlatRedBallServices.GraphicsDevice.PresentationParameters.MultiSampleCount = GlobalDatas.Instance.OptionsDatas.AAQuality ? 2 : 0;
            // The resolution is set to the current back buffer size, so this restart changes only
            // the sampling settings.
            FlatRedBallServices.GraphicsOptions.SetResolution(FlatRedBallServices.GraphicsDevice.PresentationParameters.BackBufferWidth,
                                                              FlatRedBallServices.GraphicsDevice.PresentationParameters.BackBufferHeight);
            FlatRedBallServices.GraphicsOptions.IsFullScreen = FlatRedBallServices.GraphicsDevice.PresentationParameters.IsFullScreen;
            FlatRedBallServices.GraphicsOptions.UseMultiSampling = GlobalDatas.Instance.OptionsDatas.AAQuality;
            FlatRedBallServices.GraphicsOptions.ResumeDeviceReset();
            FlatRedBallServices.GraphicsOptions.ResetDevice();

            _render_capture = new SPG_RenderCapture();
        }

        /// <summary>
        /// Builds five reusable sampler states, which differ only in filter and in wrap or clamp
        /// addressing.
        /// </summary>
        private void SetupSampler()
        {
            SamplerLinearWrap = new SamplerState();
            SamplerLinearWrap.AddressU = TextureAddressMode.Wrap;
            SamplerLinearWrap.AddressV = TextureAddressMode.Wrap;
            SamplerLinearWrap.AddressW = TextureAddressMode.Wrap;
            SamplerLinearWrap.Filter = TextureFilter.Linear;

            SamplerAnisotropicWrap = new SamplerState();
            SamplerAnisotropicWrap.AddressU = TextureAddressMode.Wrap;
            SamplerAnisotropicWrap.AddressV = TextureAddressMode.Wrap;
            SamplerAnisotropicWrap.AddressW = TextureAddressMode.Wrap;
            SamplerAnisotropicWrap.Filter = TextureFilter.Anisotropic;

            // LinearMipPoint filters linearly within a mip level but picks the nearest mip level
            // rather than blending between two.
            SamplerLinearClampPoint = new SamplerState();
            SamplerLinearClampPoint.AddressU = TextureAddressMode.Clamp;
            SamplerLinearClampPoint.AddressV = TextureAddressMode.Clamp;
            SamplerLinearClampPoint.AddressW = TextureAddressMode.Clamp;
            SamplerLinearClampPoint.Filter = TextureFilter.LinearMipPoint;

            SamplerLinearClamp = new SamplerState();
            SamplerLinearClamp.AddressU = TextureAddressMode.Clamp;
            SamplerLinearClamp.AddressV = TextureAddressMode.Clamp;
            SamplerLinearClamp.AddressW = TextureAddressMode.Clamp;
            SamplerLinearClamp.Filter = TextureFilter.Linear;

            SamplerPointWrap = new SamplerState();
            SamplerPointWrap.AddressU = TextureAddressMode.Wrap;
            SamplerPointWrap.AddressV = TextureAddressMode.Wrap;
            SamplerPointWrap.AddressW = TextureAddressMode.Wrap;
            SamplerPointWrap.Filter = TextureFilter.Point;
        }

        /// <summary>
        /// Call this once, after StaticContent and ParticlesContent are assigned and before Load.
        /// It registers the renderer and instanced batches with SpriteManager, loads every shader,
        /// builds the capture, post processor and bloom, and loads all particle descriptors.
        /// </summary>
        public void Initialize()
        {
            // Default view: camera at (0, -50, 20), looking at the origin, with Vector3.Up as the
            // up direction.
            InitializeCamera(new Vector3(0f, -50.0f, 20.0f), Vector3.Zero, Vector3.Up);
            InitializeDefaultKeys();
            // Only these two batches are added here. Model, sprite, vegetation and lava batches
            // are registered one at a time by the Add methods.
            SpriteManager.AddDrawableBatch(_renderer_batch);
            SpriteManager.AddDrawableBatch(_instanced_batch);
            _sprite_batch = new SpriteBatch(FlatRedBallServices.GraphicsDevice);
            _nb_model = 0;
            _nb_vegetation = 0;
            _nb_lava = 0;
            _hud_sprite_effect = _static_content.Load<Effect>("Effects/HUDSprite");
            Effect post_process_effect = _static_content.Load<Effect>("Effects/PostProcess/Default");
            _render_capture = new SPG_RenderCapture();
            _post_processor = new SPG_PostProcessor(post_process_effect);
            _bloom = new SPG_BloomComponent();
            _normal_effect = _static_content.Load<Effect>("Effects/Normal");
            _normal_effect_world_parameter = _normal_effect.Parameters["World"];
            _normal_effect_viewproj_parameter = _normal_effect.Parameters["ViewProjection"];

            _depth_effect = _static_content.Load<Effect>("Effects/Depth");
            _depth_effect_world_parameter = _depth_effect.Parameters["World"];
            _depth_effect_viewproj_parameter = _depth_effect.Parameters["ViewProjection"];

            _shadow_depth_effect = _static_content.Load<Effect>("Effects/ShadowDepth");
            _shadow_depth_effect_world_parameter = _shadow_depth_effect.Parameters["World"];
            _shadow_depth_effect_viewproj_parameter = _shadow_depth_effect.Parameters["ViewProjection"];

            _instanced_normal_effect = _static_content.Load<Effect>("Effects/InstancedNormal");
            _instanced_normal_effect_world_parameter = _instanced_normal_effect.Parameters["World"];
            _instanced_normal_effect_viewproj_parameter = _instanced_normal_effect.Parameters["ViewProjection"];

            _instanced_depth_effect = _static_content.Load<Effect>("Effects/InstancedDepth");
            _instanced_depth_effect_world_parameter = _instanced_depth_effect.Parameters["World"];
            _instanced_depth_effect_viewproj_parameter = _instanced_depth_effect.Parameters["ViewProjection"];

            // The instanced shadow depth effect is a clone of the instanced depth effect, so it
            // has its own parameter set. Setting the light matrix for the shadow pass therefore
            // does not overwrite the camera view-projection held by the depth effect.
            _instanced_shadow_depth_effect = _instanced_depth_effect.Clone();
            _instanced_shadow_depth_effect_world_parameter = _instanced_shadow_depth_effect.Parameters["World"];
            _instanced_shadow_depth_effect_viewproj_parameter = _instanced_shadow_depth_effect.Parameters["ViewProjection"];

            _renderer_batch.Initialize();
            _instanced_batch.Initialize();
            _fx_batch.Initialize();
            _bloom.LoadContent();

            // Resets the shared counter before any particle system exists.
            _nb_particle_system = 0;
            LoadParticle("Spawning_effect");
            LoadParticle("Exit_Gate");
            LoadParticle("Blue_SmokeAndSparkles");
            LoadParticle("Fred_Sparkle");
            LoadParticle("Fred_Teleport");
            LoadParticle("Exit_Confirm");
            LoadParticle("Clouds");
            LoadParticle("Waterfall_Small");
            LoadParticle("Warm_Sparkles_Disk");
            LoadParticle("Lava_Spawn");
            LoadParticle("Flamethrower_Red");
            LoadParticle("Flamethrower");
            LoadParticle("Red_Smoke");
            LoadParticle("Volcano_Sparkles");
            LoadParticle("Snow_Fall");
            LoadParticle("Snow_Fall_Fast");
            LoadParticle("Clouds_Toxic");
            LoadParticle("Air_Throw");
            LoadParticle("Heal");
            LoadParticle("Flamethrower_Green");
            LoadParticle("Fred_Reactor");
            LoadParticle("Fire_Crawler");
            LoadParticle("Crawler_Trail");
            LoadParticle("Azot");
            LoadParticle("AzotGaz");
            LoadParticle("Trail_Evade");
            LoadParticle("Bomb");
            LoadParticle("Energyzer");
            LoadParticle("Aura_Time");
            LoadParticle("BG_Effect");
            LoadParticle("Build_Shine");
            LoadParticle("Missile_Engine");
            LoadParticle("EMP_Explosion");
            LoadParticle("Hexa_secret");
            LoadParticle("Explosion_and_trails");
            LoadParticle("Stalactite_Explosion");
            LoadParticle("Explosion_mine");
            LoadParticle("Hero_Engine");
            LoadParticle("Hero_Teleport");
            LoadParticle("Fred_Reactor_Small");
            LoadParticle("Slow_Zone");
            LoadParticle("HeroEngineMainMenu");
            LoadParticle("Main_Menu_Effect");
            LoadParticle("Fred_Building");
            LoadParticle("Trail_Weapon");
            LoadParticle("Napalm");
            LoadParticle("SlowGaz");
            LoadParticle("EMPZone");
            LoadParticle("Spawn");
            LoadParticle("IceBossTeleport");
            LoadParticle("IceBossPrepTeleport");
            LoadParticle("BigSpread");
            LoadParticle("MachineLanding");
            LoadParticle("Trail_Berserk");
            LoadParticle("Portal");
            LoadParticle("BossPakuTp");
            LoadParticle("Exit_Maze");
            LoadParticle("LavaBoss");
            LoadParticle("ElectricRail");
            LoadParticle("Matrix");
            LoadParticle("Fall");
            LoadParticle("BackWall");
            LoadParticle("IceAirThrower");
            LoadParticle("Explosion_Boss");
            LoadParticle("BarrelTP");
            // These pool entries use names loaded just above and reserve 25 and 10 handlers.
            _particle_pool.Add("Explosion_and_trails", 25);
            _particle_pool.Add("Stalactite_Explosion", 10);
            // Released only after every descriptor has been loaded and allocated.
            _particles_content.ReleasePakFile();

            SetupSampler();
            
            EMPTexture = _static_content.Load<Texture2D>("Textures/PostProcess/SketchTexture");
            BlackTexture = new Texture2D(FlatRedBallServices.GraphicsDevice,1,1);
            BlackTexture.SetData(new Color[] { Color.Black });
            // Collects the garbage left by loading here, rather than leaving it for a later
            // collection.
            GC.Collect();
        }

        /// <summary>
        /// Prepares a scene: it sets up the optional sky sphere, reloads the content of the
        /// renderer, instanced and FX batches, loads the particle pool, and resets the per-scene
        /// draw flags.
        /// </summary>
        public void Load(bool load_sky_sphere, bool hexa_effect)
        {
            // When no sky sphere is requested, a sphere kept from an earlier scene is unloaded.
            // The reference itself is kept.
            if (load_sky_sphere)
            {
                // The sphere sits at the origin, rotated by PI/2 around X, with a uniform scale of
                // 100.
                _sky_sphere = new SPG_SkySphere(new Vector3(0f, 0f, 0f), new Vector3((float)Math.PI / 2f, 0f, 0f), new Vector3(100f));
                _sky_sphere.Visible(load_sky_sphere);
            }
            else if (_sky_sphere != null)
            {
                _sky_sphere.UnLoad();
            }

            EffectGet = false;
            // These LoadContent calls pair with the Unload and Destroy calls in UnLoad, so every
            // scene reloads this content.
            _renderer_batch.LoadContent();
            _instanced_batch.LoadContent();
            _fx_batch.LoadContent();

            _particle_pool.Load();
            // Clears any Z order left by SetInstanceZOrder in the previous scene.
            _instanced_batch.CustomSortValue = new Vector3(0, 0, 0);
            PostProcessAlpha = 1.0f;
            // With DrawOnce false, the first Draw after Load skips the hexa effect. UpdateOnce
            // false lets Update run in full.
            DrawOnce = false;
            UpdateOnce = false;
            EnableDraw = true;
            UseHexaEffect = hexa_effect;
            if (UseHexaEffect)
            {
                _hexa_effect.Load();
            }
            FreezeParticle = false;
            // Hides the mouse cursor at the start of every scene.
            SP_Game.CustomInputManager.DrawMouseCursor(false);
        }

        /// <summary>
        /// Ends a scene. It releases level content, returns model and sprite batches to their
        /// pools, empties the particle slots, and destroys the instanced models and the vegetation
        /// and lava batches.
        /// </summary>
        public void UnLoad()
        {
            // Releases everything loaded through _content, including level models, sprites and any
            // video. Static content stays loaded.
            _content.Unload();

            // Model batches are not destroyed one by one here. They are taken off SpriteManager,
            // their slots are nulled, and all of them go back to the pool through MakeAllUnused
            // further down.
            for (int i = 0; i < _batch_list.Count; i++)
            {
                SpriteManager.RemovePositionedObject(_batch_list[i]);
                SpriteManager.RemoveDrawableBatch(_batch_list[i]);
                _batch_list[i] = null;
            }

            // Each sprite batch is handed back to its pool individually, and the list is cleared
            // afterwards.
            for (int i = 0; i < _sprite_list.Count; i++)
            {
                SpriteManager.RemovePositionedObject(_sprite_list[i]);
                SpriteManager.RemoveDrawableBatch(_sprite_list[i]);
                _sprite_pool_list.MakeUnused(_sprite_list[i]);
            }

            // Empties every handler but keeps all 130 slots in the list.
            for (int i = 0; i < _particle_list.Count; i++)
                _particle_list[i].RemoveAll();
            _nb_particle_system = 0;
            _particle_pool.Clear();

            _batch_list.Clear();
            _model_list.Clear();
            _batch_pool_list.MakeAllUnused();

            for (int i = 0; i < _instanced_model_list.Count; i++)
                _instanced_model_list[i].Destroy();
            _instanced_model_list.Clear();
            _sprite_list.Clear();

            // The renderer and FX batches are unloaded and destroyed here, and Load gives them
            // fresh content through LoadContent.
            _renderer_batch.Unload();
            _renderer_batch.Destroy();
            _fx_batch.Unload();
            _fx_batch.Destroy();

            // Vegetation and lava batches are not pooled. They are destroyed and unregistered, and
            // new ones are created by later Add calls.
            for (int i = 0; i < _vegetation_batch_list.Count; i++)
            {
                _vegetation_batch_list[i].Destroy();
                FlatRedBall.SpriteManager.RemovePositionedObject(_vegetation_batch_list[i]);
                FlatRedBall.SpriteManager.RemoveDrawableBatch(_vegetation_batch_list[i]);
            }
            _nb_vegetation = 0;
            _vegetation_batch_list.Clear();

            for (int i = 0; i < _lava_batch_list.Count; i++)
            {
                _lava_batch_list[i].Destroy();
                FlatRedBall.SpriteManager.RemovePositionedObject(_lava_batch_list[i]);
                FlatRedBall.SpriteManager.RemoveDrawableBatch(_lava_batch_list[i]);
            }
            _nb_lava = 0;
            _lava_batch_list.Clear();

            _nb_model = 0;
            if (_sky_sphere != null) _sky_sphere.UnLoad();
            _hexa_effect.Destroy();
            FreezeParticle = false;
            GC.Collect();
        }

        /// <summary>
        /// Applies the map's wind to every vegetation batch that exists now. Vegetation added later
        /// gets no wind parameters from AddVegetation; call UpdateWind again for that.
        /// </summary>
        public void UpdateWind(LE_Map map)
        {
            _wind_settings = map.WindSettings;
            for (int i = 0; i < _vegetation_batch_list.Count; i++)
            {
                _vegetation_batch_list[i].SetWindParams(_wind_settings);
            }
        }

        /// <summary>
        /// Copies the map's bloom flag and six bloom values into the live settings. _save_settings
        /// is not touched, so a later RestoreBloom returns to whatever was last saved, not to these
        /// values.
        /// </summary>
        public void UpdateBloom(LE_Map map)
        {
            _enable_bloom = map.IsBloomEnabled;
            _bloom.Settings.BloomThreshold = map.BloomSettings.BloomThreshold;
            _bloom.Settings.BlurAmount = map.BloomSettings.BlurAmount;
            _bloom.Settings.BloomIntensity = map.BloomSettings.BloomIntensity;
            _bloom.Settings.BaseIntensity = map.BloomSettings.BaseIntensity;
            _bloom.Settings.BloomSaturation = map.BloomSettings.BloomSaturation;
            _bloom.Settings.BaseSaturation = map.BloomSettings.BaseSaturation;
        }

        /// <summary>
        /// Starts a fade that Update advances. With save false, the fade starts from the
        /// intensities saved earlier, not the current ones. Example: saved BloomIntensity 1.25,
        /// target 0, duration 2 s; after 0.5 s of Update frames the intensity is 1.25 + (0 − 1.25)
        /// × 0.25 = 0.9375.
        /// </summary>
        public void FadeBloom(float bloom_intensity, float base_intensity, float duration, bool save)
        {
            _fade_bloom = true;
            _flash_screen = false;
            _fade_duration = duration;
            _bloom_timer = 0.0f;
            if (save)
            {
                _save_settings.BloomIntensity = _bloom.Settings.BloomIntensity;
                _save_settings.BaseIntensity = _bloom.Settings.BaseIntensity;
            }
            _custom_settings.BloomIntensity = bloom_intensity;
            _custom_settings.BaseIntensity = base_intensity;
        }

        /// <summary>
        /// Stops the fade without restoring anything. The intensities keep the value from the last
        /// faded frame.
        /// </summary>
        public void DesactiveFadeBloom()
        {
            _fade_bloom = false;
            _fade_duration = 0f;
        }

        /// <summary>
        /// Zeroes both intensities and the timer. This lets RestoreBloomByLerp ramp up from black.
        /// </summary>
        public void BlackScreen()
        {
            _bloom.Settings.BloomIntensity = 0f;
            _bloom.Settings.BaseIntensity = 0f;
            _bloom_timer = 0.0f;
        }

        /// <summary>
        /// To use with restore bloom - That makes a smooth restore
        /// </summary>
        /// <param name="duration"></param>
        /// <returns></returns>
        public bool RestoreBloomByLerp(float duration)
        {
            // Call once per frame; it returns true once elapsed time divided by duration reaches
            // 1. Threshold, blur and saturations jump to the saved values on the first call, and
            // only the two intensities ramp up from 0. Example: duration 1 s, 0.4 s elapsed, gives
            // BloomIntensity = 0.4 × saved. Once the ratio passes 1 nothing more is written, so
            // RestoreBloom sets the exact saved values.
            _bloom_timer += TimeManager.SecondDifference;

            if (_bloom_timer / duration <= 1.0f)
            {
                _bloom.Settings.BloomThreshold = _save_settings.BloomThreshold;
                _bloom.Settings.BlurAmount = _save_settings.BlurAmount;
                _bloom.Settings.BloomSaturation = _save_settings.BloomSaturation;
                _bloom.Settings.BaseSaturation = _save_settings.BaseSaturation;
                _bloom.Settings.BloomIntensity = MathHelper.Lerp(0f, _save_settings.BloomIntensity, _bloom_timer / duration);
                _bloom.Settings.BaseIntensity = MathHelper.Lerp(0f, _save_settings.BaseIntensity, _bloom_timer / duration);
            }

            return (_bloom_timer / duration >= 1.0) ? true : false;
        }

        /// <summary>
        /// From black to white
        /// </summary>
        public void PrepareFade()
        {
            // Only resets the shared timer. Call it before FadeToWhite so the ramp starts at zero.
            _bloom_timer = 0.0f;
        }

        /// <summary>
        /// Call once per frame. It moves all six settings from _save_settings toward fixed end
        /// values and returns true at the end. SaveBloom must have captured the starting look
        /// beforehand. Example: duration 2 s, 1 s elapsed; BloomIntensity is halfway between the
        /// saved value and 1.25.
        /// </summary>
        public bool FadeToWhite(float duration)
        {
            _bloom_timer += TimeManager.SecondDifference;

            if (_bloom_timer / duration <= 1.0f)
            {
                _bloom.Settings.BloomThreshold = MathHelper.Lerp(_save_settings.BloomThreshold, -1f, _bloom_timer / duration);
                _bloom.Settings.BlurAmount = MathHelper.Lerp(_save_settings.BlurAmount, 2f, _bloom_timer / duration);
                _bloom.Settings.BloomSaturation = MathHelper.Lerp(_save_settings.BloomSaturation, 1f, _bloom_timer / duration);
                _bloom.Settings.BaseSaturation = MathHelper.Lerp(_save_settings.BaseSaturation, 2f, _bloom_timer / duration);
                _bloom.Settings.BloomIntensity = MathHelper.Lerp(_save_settings.BloomIntensity, 1.25f, _bloom_timer / duration);
                _bloom.Settings.BaseIntensity = MathHelper.Lerp(_save_settings.BaseIntensity, 1f, _bloom_timer / duration);
            }

            return (_bloom_timer / duration >= 1.0) ? true : false;
        }

        /// <summary>
        /// Blacks out only the base image and resets the timer, ready for FadeIn.
        /// </summary>
        public void BlackSplashScreen()
        {
            _bloom_timer = 0.0f;
            _bloom.Settings.BaseIntensity = 0f;
        }

        /// <summary>
        /// Zeroes every setting except BaseSaturation, which is set to 1, so the screen starts
        /// fully dark before FadeIn.
        /// </summary>
        public void PrepareBloomSplashScreen()
        {
            _bloom_timer = 0f;
            _bloom.Settings.BloomThreshold = 0.0f;
            _bloom.Settings.BlurAmount = 0.0f;
            _bloom.Settings.BloomSaturation = 0f;
            _bloom.Settings.BaseSaturation = 1;
            _bloom.Settings.BloomIntensity = 0f;
            _bloom.Settings.BaseIntensity = 0f;
        }

        /// <summary>
        /// Ramps only BaseIntensity from 0 to 1. On completion it resets the timer itself, so a
        /// following FadeOut starts fresh without PrepareFade. Example: duration 2 s, 0.5 s
        /// elapsed, gives 0.25.
        /// </summary>
        public bool FadeIn(float duration)
        {
            _bloom_timer += TimeManager.SecondDifference;
            _bloom.Settings.BaseIntensity = MathHelper.Lerp(0f, 1f, _bloom_timer / duration);

            if (_bloom_timer / duration >= 1.0)
            {
                _bloom_timer = 0f;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirror of FadeIn: BaseIntensity goes from 1 to 0, and the timer resets on completion.
        /// </summary>
        public bool FadeOut(float duration)
        {
            _bloom_timer += TimeManager.SecondDifference;
            _bloom.Settings.BaseIntensity = MathHelper.Lerp(1f, 0f, _bloom_timer / duration);

            if (_bloom_timer / duration >= 1.0)
            {
                _bloom_timer = 0f;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves the current bloom before writing the flash targets, so Update can lerp the
        /// intensities from the flash values back to the saved ones over the duration. Example:
        /// saved 1.25, flash 3, duration 0.5 s; after 0.25 s Update sets 3 + (1.25 − 3) × 0.5 =
        /// 2.125.
        /// </summary>
        public void Flash(float bloom_intensity, float base_intensity, float duration)
        {
            _flash_screen = true;
            _fade_bloom = false;
            _flash_duration = duration;
            _bloom_timer = 0.0f;
            SaveBloom();
            _custom_settings.BloomIntensity = bloom_intensity;
            _custom_settings.BaseIntensity = base_intensity;
        }

        /// <summary>
        /// The flag is set after Flash because Flash never touches it. When the flash ends, Update
        /// calls RestoreBloom to write all six saved settings. A plain Flash started while this
        /// flag is still set also ends with a restore.
        /// </summary>
        public void FlashAndRestore(float bloom_intensity, float base_intensity, float duration)
        {
            Flash(bloom_intensity, base_intensity, duration);
            _restore_after_flash = true;
        }

        /// <summary>
        /// Writes all six saved values back into the live settings, with no interpolation.
        /// </summary>
        public void RestoreBloom()
        {
            _bloom.Settings.BloomThreshold = _save_settings.BloomThreshold;
            _bloom.Settings.BlurAmount = _save_settings.BlurAmount;
            _bloom.Settings.BloomIntensity = _save_settings.BloomIntensity;
            _bloom.Settings.BaseIntensity = _save_settings.BaseIntensity;
            _bloom.Settings.BloomSaturation = _save_settings.BloomSaturation;
            _bloom.Settings.BaseSaturation = _save_settings.BaseSaturation;
        }

        /// <summary>
        /// Replaces the saved settings without changing the live bloom. The next RestoreBloom, or
        /// any transition that reads _save_settings, uses these values.
        /// </summary>
        public void RestoreBloomSaveSettings(SPG_BloomSettings settings)
        {
            _save_settings.BloomThreshold = settings.BloomThreshold;
            _save_settings.BlurAmount = settings.BlurAmount;
            _save_settings.BloomIntensity = settings.BloomIntensity;
            _save_settings.BaseIntensity = settings.BaseIntensity;
            _save_settings.BloomSaturation = settings.BloomSaturation;
            _save_settings.BaseSaturation = settings.BaseSaturation;
        }

        /// <summary>
        /// Captures all six live values. Flash calls this, and FadeToWhite and RestoreBloomByLerp
        /// rely on it.
        /// </summary>
        public void SaveBloom()
        {
            _save_settings.BloomThreshold = _bloom.Settings.BloomThreshold;
            _save_settings.BlurAmount = _bloom.Settings.BlurAmount;
            _save_settings.BloomIntensity = _bloom.Settings.BloomIntensity;
            _save_settings.BaseIntensity = _bloom.Settings.BaseIntensity;
            _save_settings.BloomSaturation = _bloom.Settings.BloomSaturation;
            _save_settings.BaseSaturation = _bloom.Settings.BaseSaturation;
        }

        /// <summary>
        /// Sets the enable flag and writes fixed default values. The saved settings are left
        /// unchanged.
        /// </summary>
        public void ResetBloomSettings(bool enable)
        {
            _enable_bloom = enable;
            _bloom.Settings.BloomThreshold = 0.25f;
            _bloom.Settings.BlurAmount = 4f;
            _bloom.Settings.BloomIntensity = 1.25f;
            _bloom.Settings.BaseIntensity = 1f;
            _bloom.Settings.BloomSaturation = 1;
            _bloom.Settings.BaseSaturation = 1;
        }

        /// <summary>
        /// Sets all six settings to 1 but leaves _enable_bloom unchanged, so Draw still goes
        /// through the bloom component while bloom is enabled.
        /// </summary>
        public void DisableBloom()
        {
            _bloom.Settings.BloomThreshold = 1f;
            _bloom.Settings.BlurAmount = 1f;
            _bloom.Settings.BloomIntensity = 1f;
            _bloom.Settings.BaseIntensity = 1f;
            _bloom.Settings.BloomSaturation = 1;
            _bloom.Settings.BaseSaturation = 1;
        }

        /// <summary>
        /// Stretches the texture over a width × height rectangle from the origin with opaque
        /// blending, running the given effect as the sprite shader.
        /// </summary>
        private void DrawFullscreenQuad(Texture2D texture, int width, int height, Effect effect)
        {
            _sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, effect);
            _sprite_batch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
            _sprite_batch.End();
        }

        /// <summary>
        /// Draws the sky sphere when one is set.
        /// </summary>
        public void PreDraw()
        {
            if (_sky_sphere != null) _sky_sphere.DrawSphere();
        }

        /// <summary>
        /// Ends the render capture before clearing the back buffer to black. Then, if EnableDraw is
        /// true, either the bloom component or the post processor draws, depending on
        /// _enable_bloom.
        /// </summary>
        public void Draw()
        {
            if (_render_capture != null) _render_capture.End();
            FlatRedBallServices.GraphicsDevice.Clear(Color.Black);

            if (EnableDraw)
            {
                if (_enable_bloom)
                    _bloom.Draw();
                else
                    _post_processor.Draw();
            }
            // The hexa effect first draws on the second Draw after Load: Load sets DrawOnce to
            // false, and it is set to true only after this check.
            if (UseHexaEffect)
            {
                if (DrawOnce)
                    _hexa_effect.Draw();
                DrawOnce = true;
            }
        }

        /// <summary>
        /// VideoTexture is reset to null on every call, so no frame is drawn once the player stops.
        /// The frame is stretched over the viewport plus one extra row of pixels.
        /// </summary>
        public void DrawVideo()
        {
            VideoTexture = null;

            if (VideoPlayer.State != MediaState.Stopped)
                VideoTexture = VideoPlayer.GetTexture();

            if (VideoTexture != null)
            {
                SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
                SpriteBatch.Draw(VideoTexture, new Rectangle(0, 0, FlatRedBallServices.GraphicsDevice.Viewport.Width, FlatRedBallServices.GraphicsDevice.Viewport.Height + 1), Color.White);
                SpriteBatch.End();
            }
        }

        /// <summary>
        /// Draws the sprites in list order, which is sorted by Z when each sprite is added, and
        /// each sprite's string right after it. Dialog text comes next, and the loading sprite is
        /// drawn last.
        /// </summary>
        public void DrawHUD()
        {
            for (int i = 0; i < _sprite_list.Count; i++)
            {
                _sprite_list[i].DrawHUD();
                SP_Game.HUDManager.DrawString(_sprite_list[i]);
            }

            SP_Game.HUDManager.DrawDialogString();

            GlobalDatas.Instance.LoadingSprite.DrawHUD();
        }

        /// <summary>
        /// Uses its own Begin and End with default states, drawing red text in the 10-point HUD
        /// font at the given scale.
        /// </summary>
        public void DrawString(string fps_str, Vector2 pos, Vector2 scale)
        {
            _sprite_batch.Begin();
            _sprite_batch.DrawString(HUDManager.HUD_Font_10, fps_str, pos, Color.Red, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            _sprite_batch.End();
        }

        private void MoveCamera(Vector3 addedVector)
        {
        }


        //============POST PROCESS EFFECT
        public void HitPlayer(float duration)
        {
            // This wrapper and the ones below hand the duration or flag straight to the bloom
            // component, which runs the timed screen effect.
            _bloom.ApplyHit(duration);
        }

        public void SlowPlayer(float duration)
        {
            _bloom.ApplySlow(duration);
        }

        public void EMPPlayer(float duration)
        {
            _bloom.ApplyEMP(duration);
        }

        public void BerserkPlayer(float duration)
        {
            _bloom.ApplyBerserk(duration);
        }

        public void ForceVigneting(bool val)
        {
            _bloom.ForceHit(val);
        }

        /// <summary>
        /// The three settings are written even when val is false. _save_settings is not changed, so
        /// RestoreBloom undoes them.
        /// </summary>
        public void ActiveOnlyBloomEffect(bool val, float amount, float intensity, float saturation)
        {
            _bloom.Settings.BlurAmount = amount;
            _bloom.Settings.BloomIntensity = intensity;
            _bloom.Settings.BloomSaturation = saturation;
            _bloom.ActiveOnlyBloomEffect(val);
        }

        public void ActiveTimeParadox(float duration)
        {
            _bloom.ApplyTimeParadox(duration);
        }

        /// <summary>
        /// Moves the camera and aims it at the target, keeping the camera's current up vector.
        /// </summary>
        public void UpdateMatrix(Vector3 pos, Vector3 trg)
        {
            Renderer.Camera.Position = pos;
            Renderer.Camera.SetLookAtRotationMatrix(trg, Renderer.Camera.RotationMatrix.Up);
        }

        bool EffectGet;
        private void UpdateInput()
        {
        }

        #region OMG
        /// <summary>
        /// Advances one frame. While UpdateOnce is true, everything here stops except the hexa
        /// effect.
        /// </summary>
        public void Update()
        {
            if (UpdateOnce == false)
            {
                UpdateInput();
                _renderer_batch.Update();
                _instanced_batch.Update();
                _fx_batch.Update();

                for (int i = 0; i < _batch_list.Count; i++)
                    _batch_list[i].Update();

                for (int i = 0; i < _sprite_list.Count; i++)
                    _sprite_list[i].Update();

                // Freezing stops both the listed handlers and the pooled ones.
                if (!FreezeParticle)
                {
                    for (int i = 0; i < _particle_list.Count; i++)
                        _particle_list[i].Update();
                    _particle_pool.Update();
                }

                // The flash lerps from the flash values back to the saved intensities. It ends
                // once the ratio is strictly above 1, and then restores all settings if
                // FlashAndRestore asked for it.
                if (_flash_screen)
                {
                    _bloom_timer += TimeManager.SecondDifference;
                    _bloom.Settings.BloomIntensity = MathHelper.Lerp(_custom_settings.BloomIntensity, _save_settings.BloomIntensity, _bloom_timer / _flash_duration);
                    _bloom.Settings.BaseIntensity = MathHelper.Lerp(_custom_settings.BaseIntensity, _save_settings.BaseIntensity, _bloom_timer / _flash_duration);
                    if (_bloom_timer / _flash_duration > 1.0f)
                    {
                        _flash_screen = false;
                        if (_restore_after_flash)
                        {
                            RestoreBloom();
                            _restore_after_flash = false;
                        }
                    }
                }

                // The fade lerps from the saved intensities toward the targets set by FadeBloom,
                // and it stops when the ratio reaches 1.
                if (_fade_bloom)
                {
                    _bloom_timer += TimeManager.SecondDifference;
                    _bloom.Settings.BloomIntensity = MathHelper.Lerp(_save_settings.BloomIntensity, _custom_settings.BloomIntensity, _bloom_timer / _fade_duration);
                    _bloom.Settings.BaseIntensity = MathHelper.Lerp(_save_settings.BaseIntensity, _custom_settings.BaseIntensity, _bloom_timer / _fade_duration);
                    if (_bloom_timer / _fade_duration >= 1.0f)
                        _fade_bloom = false;
                }
            }
            // Runs every frame, even while UpdateOnce is true.
            _hexa_effect.Update();
        }

        
        #endregion

        #region Instanced Models
        /// <summary>
        /// The returned model's Id is its index in _instanced_model_list; pass it to AddAnInstance
        /// and RemoveAnInstance. Ids stay valid only until ClearInstance or UnLoad clears the list,
        /// after which numbering restarts at 0.
        /// </summary>
        public SPG_InstancedModels AddInstancedModel(string model_path, MaterialType mat_type, ref Vector3 position, ref Vector3 rotation, ref Vector3 scale, int nb_instance)
        {
            SPG_InstancedModels instanced_model = new SPG_InstancedModels(mat_type, ref position, ref rotation, ref scale, nb_instance);
            instanced_model.LoadModel(model_path);
            instanced_model.LoadContent();
            _instanced_model_list.Add(instanced_model);
            instanced_model.Id = _instanced_model_list.Count-1;

            return instanced_model;
        }

        /// <summary>
        /// Same as the overload above, but the model loads through the given content manager, so
        /// whoever owns that manager decides when the asset is unloaded.
        /// </summary>
        public SPG_InstancedModels AddInstancedModel(string model_path, MaterialType mat_type, ref Vector3 position, ref Vector3 rotation, ref Vector3 scale, int nb_instance, ContentManager content_manager)
        {
            SPG_InstancedModels instanced_model = new SPG_InstancedModels(mat_type, ref position, ref rotation, ref scale, nb_instance);
            instanced_model.LoadModel(model_path, content_manager);
            instanced_model.LoadContent();
            _instanced_model_list.Add(instanced_model);
            instanced_model.Id = _instanced_model_list.Count - 1;

            return instanced_model;
        }

        /// <summary>
        /// Adds an instance to the model with that Id and returns the instance just appended.
        /// </summary>
        public SPG_Instance AddAnInstance(int instance_id, ref Vector3 position, ref Vector3 rotation, ref Vector3 scale)
        {
            _instanced_model_list[instance_id].AddInstance(ref position, ref rotation, ref scale);
            return _instanced_model_list[instance_id].GetLastInstance();
        }

        /// <summary>
        /// Removes the instance by its own Index inside the instanced model.
        /// </summary>
        public void RemoveAnInstance(int instance_id, SPG_Instance instance)
        {
            _instanced_model_list[instance_id].RemoveInstance(instance.Index);
        }

        /// <summary>
        /// Destroys every instanced model and empties the list.
        /// </summary>
        public void ClearInstance()
        {
            for (int i = 0; i < _instanced_model_list.Count; i++)
                _instanced_model_list[i].Destroy();
            _instanced_model_list.Clear();
        }
        #endregion

        #region Models
        /// <summary>
        /// Registers the pooled batch with SpriteManager through the index _nb_model, which works
        /// because _nb_model equals the batch's position. Example: with 3 models, the new batch
        /// lands at index 3, that batch is returned, and _nb_model becomes 4. Static content
        /// survives UnLoad, but the batch is still handed back to the pool there.
        /// </summary>
        public SPG_ModelDrawableBatch AddStaticModel(string modelPath, MaterialType mat_type, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            //Adds a model with a static content manager
            SPG_ModelDrawableBatch draw_batch = _batch_pool_list.GetNextAvailable();
            draw_batch.Initialize(position, rotation, scale);
            draw_batch.LoadContent(modelPath, mat_type, _static_content);
            _batch_list.Add(draw_batch);
            FlatRedBall.SpriteManager.AddDrawableBatch(_batch_list[_nb_model]);
            FlatRedBall.SpriteManager.AddPositionedObject(_batch_list[_nb_model]);
            if(mat_type != MaterialType.None)
                _model_list.Add(_batch_list[_nb_model].CurrentSPGModel);
            if(_renderer_batch.LightRenderer != null && mat_type != MaterialType.None)
                _renderer_batch.LightRenderer.InitializeModelRendering(_batch_list[_nb_model].CurrentSPGModel);
            return _batch_list[_nb_model++];
        }

        /// <summary>
        /// Same steps as AddStaticModel, loading through _content, so the asset is released by
        /// UnLoad.
        /// </summary>
        public SPG_ModelDrawableBatch AddModel(string modelPath, MaterialType mat_type, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            SPG_ModelDrawableBatch draw_batch = _batch_pool_list.GetNextAvailable();
            draw_batch.Initialize(position, rotation, scale);
            draw_batch.LoadContent(modelPath, mat_type, _content);
            _batch_list.Add(draw_batch);
            FlatRedBall.SpriteManager.AddDrawableBatch(_batch_list[_nb_model]);
            FlatRedBall.SpriteManager.AddPositionedObject(_batch_list[_nb_model]);
            if (mat_type != MaterialType.None)
                _model_list.Add(_batch_list[_nb_model].CurrentSPGModel);
            if (_renderer_batch.LightRenderer != null && mat_type != MaterialType.None)
                _renderer_batch.LightRenderer.InitializeModelRendering(_batch_list[_nb_model].CurrentSPGModel);
            return _batch_list[_nb_model++];
        }

        /// <summary>
        /// Registers the batch for drawing only. It is neither added to _model_list nor set up with
        /// the light renderer, and nothing is returned.
        /// </summary>
        public void AddModelTest(string modelPath, MaterialType mat_type, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            SPG_ModelDrawableBatch draw_batch = _batch_pool_list.GetNextAvailable();
            draw_batch.Initialize(position, rotation, scale);
            draw_batch.LoadContent(modelPath, mat_type, _content);
            _batch_list.Add(draw_batch);
            FlatRedBall.SpriteManager.AddDrawableBatch(_batch_list[_nb_model]);
            FlatRedBall.SpriteManager.AddPositionedObject(_batch_list[_nb_model]);
            _nb_model++;
        }

        /// <summary>
        /// Same as AddModel, but loads through the caller's content manager.
        /// </summary>
        public SPG_ModelDrawableBatch AddModel(string modelPath, MaterialType mat_type, Vector3 position, Vector3 rotation, Vector3 scale, ContentManager content_manager)
        {
            SPG_ModelDrawableBatch draw_batch = _batch_pool_list.GetNextAvailable();
            draw_batch.Initialize(position, rotation, scale);
            draw_batch.LoadContent(modelPath, mat_type, content_manager);
            _batch_list.Add(draw_batch);
            FlatRedBall.SpriteManager.AddDrawableBatch(_batch_list[_nb_model]);
            FlatRedBall.SpriteManager.AddPositionedObject(_batch_list[_nb_model]);
            if (mat_type != MaterialType.None)
                _model_list.Add(_batch_list[_nb_model].CurrentSPGModel);
            if (_renderer_batch.LightRenderer != null && mat_type != MaterialType.None)
                _renderer_batch.LightRenderer.InitializeModelRendering(_batch_list[_nb_model].CurrentSPGModel);
            return _batch_list[_nb_model++];
        }

        /// <summary>
        /// Destroys the batch, unregisters it, resets it and hands it back to the pool. _nb_model
        /// is decremented only if the batch was actually in _batch_list, which keeps the counter
        /// equal to the list count.
        /// </summary>
        public void RemoveModel(SPG_ModelDrawableBatch batch)
        {
            //Disconnect model from lighting
            _model_list.Remove(batch.CurrentSPGModel);

            batch.Destroy();
            FlatRedBall.SpriteManager.RemovePositionedObject(batch);
            FlatRedBall.SpriteManager.RemoveDrawableBatch(batch);
            bool res = _batch_list.Remove(batch);
            batch.Reset();
            _batch_pool_list.MakeUnused(batch);
            if (res)
                _nb_model--;
            batch = null;
        }

        #endregion

        #region Vegetation
        /// <summary>
        /// Reapplies the stored wind settings to every current vegetation batch.
        /// </summary>
        public void UpdateWind()
        {
            for (int i = 0; i < _vegetation_batch_list.Count; i++)
            {
                _vegetation_batch_list[i].SetWindParams(_wind_settings);
            }
        }

        /// <summary>
        /// Creates a new batch on every call. The light renderer is told to refresh its vegetation
        /// after the batch is registered, and the return value uses _nb_vegetation as the new index
        /// before incrementing it.
        /// </summary>
        public SPG_VegetationDrawableBatch AddVegetation(string asset_name, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            SPG_VegetationDrawableBatch draw_batch = new SPG_VegetationDrawableBatch();
            draw_batch.LoadContent(asset_name, position, rotation, scale);
            _vegetation_batch_list.Add(draw_batch);
            FlatRedBall.SpriteManager.AddDrawableBatch(_vegetation_batch_list[_nb_vegetation]);
            FlatRedBall.SpriteManager.AddPositionedObject(_vegetation_batch_list[_nb_vegetation]);

            _renderer_batch.LightRenderer.UpdateVegetation();
            return _vegetation_batch_list[_nb_vegetation++];
        }

        /// <summary>
        /// Destroys the batch before taking it off SpriteManager and out of the list.
        /// </summary>
        public void RemoveVegetation(SPG_VegetationDrawableBatch veget_batch)
        {
            veget_batch.Destroy();
            FlatRedBall.SpriteManager.RemovePositionedObject(veget_batch);
            FlatRedBall.SpriteManager.RemoveDrawableBatch(veget_batch);
            _vegetation_batch_list.Remove(veget_batch);
            _nb_vegetation--;
        }
        #endregion

        #region Lava
        /// <summary>
        /// Creates a new batch per call, with no pool. The return value uses _nb_lava as the index
        /// of the batch just appended.
        /// </summary>
        public SPG_LavaDrawableBatch AddLava(string asset_name, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            SPG_LavaDrawableBatch draw_batch = new SPG_LavaDrawableBatch();
            draw_batch.LoadContent(asset_name, position, rotation, scale);
            _lava_batch_list.Add(draw_batch);
            FlatRedBall.SpriteManager.AddDrawableBatch(_lava_batch_list[_nb_lava]);
            FlatRedBall.SpriteManager.AddPositionedObject(_lava_batch_list[_nb_lava]);

            return _lava_batch_list[_nb_lava++];
        }

        /// <summary>
        /// Destroys the batch, then unregisters it and removes it from the list.
        /// </summary>
        public void RemoveLava(SPG_LavaDrawableBatch lava_batch)
        {
            lava_batch.Destroy();
            FlatRedBall.SpriteManager.RemovePositionedObject(lava_batch);
            FlatRedBall.SpriteManager.RemoveDrawableBatch(lava_batch);
            _lava_batch_list.Remove(lava_batch);
            _nb_lava--;
        }
        #endregion Lava

        #region Sprites
        /// <summary>
        /// The pooled batch is reset before the new values are applied, so nothing carries over
        /// from its last use. The content loads through _content, and the whole list is re-sorted
        /// by Z on every add.
        /// </summary>
        public SPG_SpriteDrawableBatch AddSprite(string spritePath, float scale, bool visible, float alphaRate, string spriteEffect, bool is_hud)
        {
            SPG_SpriteDrawableBatch draw_batch = _sprite_pool_list.GetNextAvailable();
            draw_batch.Reset();
            draw_batch.Scale = new Vector2(scale);
            draw_batch.Visible = visible;
            draw_batch.AlphaRate = alphaRate;
            draw_batch.IsHUD = is_hud;
            draw_batch.LoadContent(_content, spritePath, spriteEffect);
            FlatRedBall.SpriteManager.AddDrawableBatch(draw_batch);
            FlatRedBall.SpriteManager.AddPositionedObject(draw_batch);
            _sprite_list.Add(draw_batch);
            ReOrderSpriteListByZ();
            return draw_batch;
        }

        /// <summary>
        /// Returns null, without registering anything, when the pool hands back null.
        /// </summary>
        public SPG_SpriteDrawableBatch AddSprite(Texture2D texture, float scale, bool visible, float alphaRate, Effect effect, bool is_hud)
        {
            SPG_SpriteDrawableBatch draw_batch = _sprite_pool_list.GetNextAvailable();
            if (draw_batch != null)
            {
                draw_batch.Reset();
                draw_batch.Scale = new Vector2(scale);
                draw_batch.Visible = visible;
                draw_batch.AlphaRate = alphaRate;
                draw_batch.IsHUD = is_hud;
                draw_batch.LoadContent(_content, texture, effect);
                FlatRedBall.SpriteManager.AddDrawableBatch(draw_batch);
                FlatRedBall.SpriteManager.AddPositionedObject(draw_batch);
                _sprite_list.Add(draw_batch);
                ReOrderSpriteListByZ();
            }
            return draw_batch;
        }

        /// <summary>
        /// The animation fields are set after AddSprite has already registered and sorted the
        /// sprite.
        /// </summary>
        public SPG_SpriteDrawableBatch AddAnimatedSprite(string spritePath, float scale, bool visible, float alphaRate, string spriteEffect, int nb_frames, bool loop, float duration, bool is_hud)
        {
            SPG_SpriteDrawableBatch draw_batch = AddSprite(spritePath, scale, visible, alphaRate, spriteEffect, is_hud);
            draw_batch.NbFrames = nb_frames;
            draw_batch.Loop = loop;
            draw_batch.AnimationDuration = duration;
            return draw_batch;
        }

        public SPG_SpriteDrawableBatch AddAnimatedSprite(Texture2D texture, float scale, bool visible, float alphaRate, Effect effect, int nb_frames, bool loop, float duration, bool is_hud)
        {
            SPG_SpriteDrawableBatch draw_batch = AddSprite(texture, scale, visible, alphaRate, effect, is_hud);
            draw_batch.NbFrames = nb_frames;
            draw_batch.Loop = loop;
            draw_batch.AnimationDuration = duration;
            return draw_batch;
        }

        /// <summary>
        /// Call this again after changing a sprite's Z, because sorting happens only here and in
        /// the Add methods.
        /// </summary>
        public void ReOrderSpriteListByZ()
        {
            _sprite_list.Sort(SPG_SpriteDrawableBatch.CompareByZ);
        }

        /// <summary>
        /// A null argument is ignored. The sprite is reset before it returns to the pool.
        /// </summary>
        public void RemoveSprite(SPG_SpriteDrawableBatch sprite)
        {
            if (sprite == null) return;
            _sprite_list.Remove(sprite);
            sprite.Reset();
            FlatRedBall.SpriteManager.RemoveDrawableBatch(sprite);
            FlatRedBall.SpriteManager.RemovePositionedObject(sprite);
            _sprite_pool_list.MakeUnused(sprite);
        }
        #endregion

        #region Lights
        /// <summary>
        /// The light renderer creates and stores the light; this method only passes the call on.
        /// </summary>
        public SPG_PointLight AddLight(Vector3 position, Color color, float attenuation)
        {
            SPG_PointLight l = RendererBatch.LightRenderer.AddLight(position, color, attenuation);
            return l;
        }

        public void RemoveLight(SPG_PointLight light)
        {
            RendererBatch.LightRenderer.RemoveLight(light);
        }
        #endregion

        #region Particle Systems
        /// <summary>
        /// Linear search that returns the first descriptor whose Name matches, or null if none
        /// does. A null name throws a NullReferenceException from name.Equals.
        /// </summary>
        public List<SPG_ParticleSettings> GetParticleSystemSettings(string name)
        {
            for (int i = 0; i < _particle_descriptor_list.Count; i++)
            {
                if (name.Equals(_particle_descriptor_list[i].Name))
                    return _particle_descriptor_list[i].SettingsList;
            }
            return null;
        }

        public SPG_ParticleHandler GetParticleInstance(ParticleType type)
        {
            return _particle_pool.GetNextAvailable(type);
        }

        /// <summary>
        /// Return a free system and add it to the list
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public SPG_ParticleHandler AddParticlesSystem(string name, Vector3 pos)
        {
            // Scans from slot 0 and takes the first slot not in use. The handler is disposed and
            // cleared before it reads the named settings, and when the name is unknown, the null
            // from GetParticleSystemSettings is what gets passed in. With all 130 slots in use, an
            // exception is thrown.
            for (int i = 0; i < MAX_PARTICLE_SYSTEM; i++)
            {
                if (!_particle_list[i].IsUsed)
                {
                    _particle_list[i].Dispose();
                    _particle_list[i].IsUsed = true;
                    _particle_list[i].Clear();
                    _particle_list[i].ReadAllSettings(GetParticleSystemSettings(name));
                    _particle_list[i].SetPosition(pos);
                    _nb_particle_system++;
                    return _particle_list[i]; 
                }
            }
            throw new Exception("Too many particle system");
        }

        /// <summary>
        /// Finds the slot by comparing hash codes and empties that handler. When no slot matches,
        /// nothing happens and the counter is unchanged.
        /// </summary>
        public void RemoveParticle(SPG_ParticleHandler particle)
        {
            for (int i = 0; i < MAX_PARTICLE_SYSTEM; i++)
            {
                if (_particle_list[i].GetHashCode() == particle.GetHashCode())
                {
                    _particle_list[i].RemoveAll();
                    _nb_particle_system--;
                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets only the Z of the instanced batch's sort value. Load resets it to zero.
        /// </summary>
        public void SetInstanceZOrder(float z_value)
        {
            _instanced_batch.CustomSortValue.Z = z_value;
        }

        #region ShaderParameters
        /// <summary>
        /// Each world setter writes to a single effect, and does nothing when the parameter was not
        /// found.
        /// </summary>
        public void SetNormalParameters(Matrix world)
        {
            if (_normal_effect_world_parameter != null)
                _normal_effect_world_parameter.SetValue(world);
        }

        public void SetDepthWorldParameter(Matrix world)
        {
            if (_depth_effect_world_parameter != null)
                _depth_effect_world_parameter.SetValue(world);
        }

        public void SetShadowDepthWorldParameter(Matrix world)
        {
            if (_shadow_depth_effect_world_parameter != null)
                _shadow_depth_effect_world_parameter.SetValue(world);
        }

        public void SetInstancedNormalWorldParameters(Matrix world)
        {
            if (_instanced_normal_effect_world_parameter != null)
                _instanced_normal_effect_world_parameter.SetValue(world);
        }

        public void SetInstancedDepthWorldParameter(Matrix world)
        {
            if (_instanced_depth_effect_world_parameter != null)
                _instanced_depth_effect_world_parameter.SetValue(world);
        }

        public void SetInstancedShadowDepthWorldParameter(Matrix world)
        {
            if (_instanced_shadow_depth_effect_world_parameter != null)
                _instanced_shadow_depth_effect_world_parameter.SetValue(world);
        }

        /// <summary>
        /// One call sets the view-projection on both the normal effect and the instanced normal
        /// effect.
        /// </summary>
        public void SetNormalViewProjParameters(Matrix view_proj)
        {
            if (_normal_effect_viewproj_parameter != null)
                _normal_effect_viewproj_parameter.SetValue(view_proj);
            if (_instanced_normal_effect_viewproj_parameter != null)
                _instanced_normal_effect_viewproj_parameter.SetValue(view_proj);
        }


        /// <summary>
        /// Feeds the camera view-projection to both depth effects.
        /// </summary>
        public void SetDepthViewProjParameter(Matrix view_proj)
        {
            if (_depth_effect_viewproj_parameter != null)
                _depth_effect_viewproj_parameter.SetValue(view_proj);
            if (_instanced_depth_effect_viewproj_parameter != null)
                _instanced_depth_effect_viewproj_parameter.SetValue(view_proj);
        }

        /// <summary>
        /// Feeds the light's matrix to both shadow depth effects. The instanced shadow effect is a
        /// clone, so this leaves the depth effects untouched.
        /// </summary>
        public void SetShadowDepthViewProjParameter(Matrix light_view)
        {
            if (_shadow_depth_effect_viewproj_parameter != null)
                _shadow_depth_effect_viewproj_parameter.SetValue(light_view);
            if (_instanced_shadow_depth_effect_viewproj_parameter != null)
                _instanced_shadow_depth_effect_viewproj_parameter.SetValue(light_view);
        }
        #endregion

        #region Keys
        /// <summary>
        /// InitializeDefaultKeys fills these public bindings during Initialize. Other code can
        /// reassign them afterwards.
        /// </summary>
        public Keys KeyUp;
        public Keys KeyDown;
        public Keys KeyLeft;
        public Keys KeyRight;

        public Keys KeyCamRotateRight;
        public Keys KeyCamRotateLeft;

        public Keys KeyValid;
        public Keys KeyBack;
        public Keys KeyRepairKit;

        public Keys KeyRank;
        public Keys KeyOverRoom;
        public Keys KeyPause;

        /// <summary>
        /// Sets the default bindings. Initialize calls it, and calling it again overwrites any
        /// rebinding.
        /// </summary>
        public void InitializeDefaultKeys()
        {
            KeyUp = Keys.Z;
            KeyDown = Keys.S;
            KeyLeft = Keys.Q;
            KeyRight = Keys.D;

            KeyCamRotateRight = Keys.A;
            KeyCamRotateLeft = Keys.E;

            KeyValid = Keys.Enter;
            KeyBack = Keys.Back;
            KeyRepairKit = Keys.R;

            KeyRank = Keys.LeftControl;
            KeyOverRoom = Keys.Space;
            KeyPause = Keys.P;
        }
        #endregion

        #endregion
    }
}
