/*
 * Drives one EMP shockwave: the constructor builds a hidden additive wave model, a blue point
 * light and a particle system, then registers the object with the render manager's FX batch.
 * Activate places and shows the wave, attaches the light and plays the particles. Each Update
 * while launched grows the wave and ties the light to its size. Desactive hides the wave and
 * detaches the light so the object can be reused, and Remove drops the model for good.
 */
using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using NorroLor;

namespace NorroLor
{
    public class SPG_EMPBomb
    {
        #region Constants
        /// <summary>
        /// The light's attenuation is the wave's X scale times this value, so a scale of 20 gives
        /// 100.
        /// </summary>
        private const float BOMB_LIGHT_ATTENUATION_COEFF = 5.0f;
        private const float BOMB_LIGHT_OFFSET = 0.7f;
        private const float EFFECT_BATCH_OFFSET = 0.0f;

        /// <summary>
        /// Growth stops once Scale_X reaches this value, but the last frame can overshoot it by one
        /// step.
        /// </summary>
        private const float MAX_SCALE = 150.0f;
        #endregion

        #region Fields
        /// <summary>
        /// This is true between Activate and Desactive, and only then does Update grow the wave.
        /// </summary>
        private Boolean _launch;
        private SPG_ModelDrawableBatch _effect_batch;
        private SPG_PointLight _bomb_light;
        private IxnoVik.GraphicEngine.SPG_ParticleHandler _particle;
        private float _speed;
        #endregion

        #region Constructor
        public SPG_EMPBomb(float speed)
        {
            _launch = false;
            _speed = speed;

            // The model starts at zero scale and stays hidden until Activate shows it.
            _effect_batch = IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Models/Weapons/EMP_Wave", IxnoVik.GraphicEngine.RenderManager.MaterialType.Default, Vector3.Zero, Vector3.Zero, Vector3.Zero);
            _effect_batch.SetAlpha(0.75f, Microsoft.Xna.Framework.Graphics.BlendState.Additive, IxnoVik.GraphicEngine.RenderManager.ModelAlphaSortValue.EMP);
            _effect_batch.Visible = false;

            // The light starts with zero attenuation and is not in the light renderer until
            // Activate adds it.
            _bomb_light = new SPG_PointLight(Vector3.Zero, Color.CornflowerBlue, 0.0f);

            _particle = IxnoVik.GraphicEngine.RenderManager.Instance.AddParticlesSystem("EMP_Explosion", new Vector3(0.0f, 0.0f, 0.0f));

            AddToFXBatch();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Ajoute le systeme de bombe EMP au FX Batch pour le rendre lors du rendu FX
        /// </summary>
        public void AddToFXBatch()
        {
            IxnoVik.GraphicEngine.RenderManager.Instance.FXBatch.AddEMP(this);
        }
        /// <summary>
        /// Supprime la bombe EMP de la scene
        /// </summary>
        public void Remove()
        {
            IxnoVik.GraphicEngine.RenderManager.Instance.RemoveModel(_effect_batch);
            // Activate, Desactive and a launched Update all dereference _effect_batch, so none of
            // them may run after this call.
            _effect_batch = null;
        }

        /// <summary>
        /// Active et parametre la BombeEMP avec la position passee en parametre
        /// </summary>
        /// <param name="pos"></param>
        public void Activate(Vector3 pos)
        {
            _launch = true;

            // Resetting to zero scale makes every activation replay the full expansion from
            // nothing.
            _effect_batch.Scale_X = 0.0f;
            _effect_batch.Scale_Y = 0.0f;
            _effect_batch.Scale_Z = 0.0f;

            _effect_batch.X = pos.X;
            _effect_batch.Y = pos.Y;
            _effect_batch.Z = pos.Z + EFFECT_BATCH_OFFSET;
            _effect_batch.Visible = true;

            _bomb_light.X = pos.X;
            _bomb_light.Y = pos.Y;
            // The light sits slightly above the wave centre on Z.
            _bomb_light.Z = pos.Z + BOMB_LIGHT_OFFSET;
            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.AddLight(_bomb_light);

            // The particle field is checked for null, so activation still works when no particle
            // system was returned.
            if (_particle != null)
                _particle.Play(_effect_batch.Position);
        }

        /// <summary>
        /// Desactive la bombe EMP
        /// </summary>
        public void Desactive()
        {
            _launch = false;

            _effect_batch.Visible = false;

            _effect_batch.Scale_X = 0.0f;
            _effect_batch.Scale_Y = 0.0f;
            _effect_batch.Scale_Z = 0.0f;

            _bomb_light.Position = Vector3.Zero;
            _bomb_light.Attenuation = 0.0f;
            // Attenuation is zeroed as well as the light being removed, so a later Activate
            // restarts the light from nothing.
            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.RemoveLight(_bomb_light);
        }

        /// <summary>
        /// Met a jour la bombe EMP
        /// </summary>
        public void Update()
        {
            if (_launch)
            {
                // All three axes are gated on Scale_X, so they grow by the same amount and stay
                // equal; with speed 10 and a 0.5 s frame, each one grows by 10.
                if (_effect_batch.Scale_X < MAX_SCALE)
                    _effect_batch.Scale_X += _speed * 2.0f * FlatRedBall.TimeManager.SecondDifference;
                if (_effect_batch.Scale_X < MAX_SCALE)
                    _effect_batch.Scale_Y += _speed * 2.0f * FlatRedBall.TimeManager.SecondDifference;
                if (_effect_batch.Scale_X < MAX_SCALE)
                    _effect_batch.Scale_Z += _speed * 2.0f * FlatRedBall.TimeManager.SecondDifference;

                _bomb_light.Attenuation = _effect_batch.Scale_X * BOMB_LIGHT_ATTENUATION_COEFF;
            }
        }
        #endregion
    }
}
