/*
 * Lit material base for shaded objects. It looks up the camera, light, viewport, color and State
 * handles from the effect by name. On each update it sends the camera position after the base
 * material's parameters. The light view projection is sent only when UpdateLighting is called.
 * Subclasses write the HIT to INVINCIBLE codes to the State handle. The shadow flags are kept here
 * for other code to read.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using IxnoVik.GraphicEngine;

namespace NorroLor
{
    public class SPG_LambertMaterial : SPG_DefaultMaterial
    {
        /// <summary>
        /// Codes sent through _state_parameter by the hit-state subclasses; those subclasses send
        /// -1 there for no state.
        /// </summary>
        public const int HIT = 1;
        public const int EMP = 2;
        public const int SLOW = 3;
        public const int BERSERK = 4;
        public const int INVINCIBLE = 5;

        /// <summary>
        /// Both shadow flags default to true and are only stored; nothing in this class sends them
        /// to the effect.
        /// </summary>
        protected bool _catch_shadow;

        protected bool _cast_shadow;

        protected EffectParameter _campos_parameter;

        protected EffectParameter _light_view_proj_parameter;

        /// <summary>
        /// From here to the texture scale bias handle, this class looks each handle up but never
        /// sets a value. The properties below expose them, and their setters replace the handle
        /// itself, not the shader value.
        /// </summary>
        protected EffectParameter _viewport_width_parameter;

        protected EffectParameter _viewport_height_parameter;

        protected EffectParameter _ambient_parameter;

        protected EffectParameter _diffuse_parameter;

        protected EffectParameter _specular_parameter;

        protected EffectParameter _light_direction_parameter;

        protected EffectParameter _texel_size_parameter;

        protected EffectParameter _texture_scale_bias_parameter;

        /// <summary>
        /// Null when the effect has no State parameter; the subclasses' state updates then send
        /// nothing.
        /// </summary>
        protected EffectParameter _state_parameter;

        /// <summary>
        /// if false, the material will not catch any shadow, even if there are some
        /// </summary>
        public bool CatchShadow
        {
            get { return _catch_shadow; }
            set { _catch_shadow = value; }
        }
        
        /// <summary>
        /// if false, the object this material is assigned to will not cast shadow on other objects
        /// </summary>
        public bool CastShadow
        {
            get { return _cast_shadow; }
            set { _cast_shadow = value; }
        }

        public EffectParameter ViewportWidth
        {
            get { return _viewport_width_parameter; }
            set { _viewport_width_parameter = value; }
        }

        public EffectParameter ViewportHeight
        {
            get { return _viewport_height_parameter; }
            set { _viewport_height_parameter = value; }
        }

        public EffectParameter AmbientParameter
        {
            get { return _ambient_parameter; }
            set { _ambient_parameter = value; }
        }

        public EffectParameter DiffuseParameter
        {
            get { return _diffuse_parameter; }
            set { _diffuse_parameter = value; }
        }

        public EffectParameter SpecularParameter
        {
            get { return _specular_parameter; }
            set { _specular_parameter = value; }
        }

        public EffectParameter LightDirectionParameter
        {
            get { return _light_direction_parameter; }
            set { _light_direction_parameter = value; }
        }

        public EffectParameter TexelSizeParameter
        {
            get { return _texel_size_parameter; }
            set { _texel_size_parameter = value; }
        }

        public EffectParameter TextureScaleBiasParameter
        {
            get { return _texture_scale_bias_parameter; }
            set { _texture_scale_bias_parameter = value; }
        }


        /// <param name="effect">Effect of the material</param>
        public SPG_LambertMaterial(Effect effect)
            : base(effect)
        {
            _catch_shadow = true;
            _cast_shadow = true;

            // Effect.Parameters yields null for a missing name; the update methods test for that
            // and skip the parameter.
            _campos_parameter = effect.Parameters["CameraPosition"];
            _light_view_proj_parameter = effect.Parameters["LightViewProjection"];
            _viewport_width_parameter = effect.Parameters["ViewportWidth"];
            _viewport_height_parameter = effect.Parameters["ViewportHeight"];
            _ambient_parameter = effect.Parameters["AmbientColor"];
            _diffuse_parameter = effect.Parameters["DiffuseColor"];
            _specular_parameter = effect.Parameters["SpecularColor"];
            _light_direction_parameter = effect.Parameters["LightDirection"];
            _texel_size_parameter = effect.Parameters["TexelSize"];
            _texture_scale_bias_parameter = effect.Parameters["TextureScaleBias"];

            _state_parameter = effect.Parameters["State"];
        }

        /// <summary>
        /// Works on the effect passed in, which need not be this material's, and looks CatchShadow
        /// up by name on each call. It does nothing when the effect is null or lacks that
        /// parameter.
        /// </summary>
        public void UpdateCatchShadowParameter(Effect effect, bool enable)
        {
            if(effect != null
                && effect.Parameters["CatchShadow"] != null)
                effect.Parameters["CatchShadow"].SetValue(enable);
        }

        /// <summary>
        /// Updates the usual materials parameters, then the illumination parameters
        /// with the default scene stuff that should be common between all objects
        /// (camera position and so on)
        /// </summary>
        public override void UpdateEffectParameters()
        {
            // The base runs first, so the timer, texture, self-illume, blink and alpha-test values
            // go out before the camera position.
            base.UpdateEffectParameters();
            
            if (_campos_parameter != null)
            {
                // Read from the renderer's camera on every update, so the shader follows camera
                // movement without any extra step by the caller.
                _campos_parameter.SetValue(Renderer.Camera.Position);
            }
        }

        /// <summary>
        /// sets the light view projection parameter of the effect
        /// </summary>
        public void UpdateLighting()
        {
            // This is not part of UpdateEffectParameters, so the light view projection keeps its
            // last value until this method is called again.
            if (_light_view_proj_parameter != null)
            {
                _light_view_proj_parameter.SetValue(RenderManager.Instance.RendererBatch.LightRenderer.LightView);
            }
        }
    }
}
