using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;

namespace NorroLor
{
    /// <summary>
    /// Classe représentant les données GPU d'un matériau
    /// </summary>
    public class SPG_BaseMaterial
    {
        /// <summary>
        /// Valeur de l'opacité
        /// </summary>
        float _alpha;
        /// <summary>
        /// Si le rendu doit se faire par transparence
        /// </summary>
        bool _is_alpha;
        /// <summary>
        /// Si le matériel peut être statiquement rendu ou non
        /// </summary>
        public bool IsStatic;
        // Getters and Setters
        public float Alpha      { get { return _alpha; }        set { _alpha = value; } }
        public bool  IsAlpha    { get { return _is_alpha; }     set { _is_alpha = value; } }
        /// <summary>
        /// Paramètre Effect pour le monde
        /// </summary>
        protected EffectParameter _world_parameter;
        /// <summary>
        /// Paramètre Effect pour la vue-projection
        /// </summary>
        protected EffectParameter _viewprojection_parameter;
        /// <summary>
        /// Paramètre Effect pour l'alpha
        /// </summary>
        protected EffectParameter _alpha_parameter;

        /// <summary>
        /// Any of the three parameters may be missing from the effect; each is then null and the
        /// matching update is skipped.
        /// </summary>
        public SPG_BaseMaterial(Effect effect)
        {
            _is_alpha = false;
            IsStatic = false;
            // Fully opaque by default; this value reaches the shader only through
            // UpdateEffectParameters().
            _alpha = 1.0f;
            _world_parameter = effect.Parameters["World"];
            _viewprojection_parameter = effect.Parameters["ViewProjection"];
            _alpha_parameter = effect.Parameters["Alpha"];
        }
        /// <summary>
        /// Met à jour les paramètres par défaut de l'Effect
        /// </summary>
        public void UpdateViewProjEffectParameters()
        {
            // Reads the view-projection from the renderer's current camera, so it must be called
            // after that camera has been updated for the frame.
            if (_viewprojection_parameter != null)
                _viewprojection_parameter.SetValue(Renderer.Camera.ViewProjection);
        }

        public void UpdateWorldEffectParameters(Matrix World)
        {
            if (_world_parameter != null)
                _world_parameter.SetValue(World);
        }

        public virtual void UpdateEffectParameters()
        {
            if (_alpha_parameter != null)
                _alpha_parameter.SetValue(_alpha);
        }

        /// <summary>
        /// Takes both matrices from the caller instead of the renderer camera, and does not send
        /// the alpha value.
        /// </summary>
        public void UpdateEffectParameters(Matrix World, Matrix ViewProj)
        {
            if (_world_parameter != null)
                _world_parameter.SetValue(World);
            if (_viewprojection_parameter != null)
                _viewprojection_parameter.SetValue(ViewProj);
        }
    }
}
