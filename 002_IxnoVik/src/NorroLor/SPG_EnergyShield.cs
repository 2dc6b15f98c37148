using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using IxnoVik.GraphicEngine;

namespace NorroLor
{
    /// <summary>
    /// Additive bubble model around its owner, with a scrolling texture. It is built hidden; the
    /// owner moves it with Update and shows it with SetVisible. Remove gives the model back to the
    /// RenderManager, after which the shield must not be used.
    /// </summary>
    public class SPG_EnergyShield
    {
        private const float SHIELD_ALPHA = 0.6f;
        /// <summary>
        /// Texture units per second the shield texture scrolls by.
        /// </summary>
        private const float TEXTURE_SPEED = 0.5f;

        private SPG_ModelDrawableBatch _shield_batch;
        private Vector2 _texture_translate;

        /// <summary>
        /// asset_name is relative to the Models folder of the level content, e.g. "Weapons/Shield".
        /// </summary>
        public SPG_EnergyShield(Vector3 position, float scale, string asset_name)
        {
            _shield_batch = RenderManager.Instance.AddModel("Models/" + asset_name,
                                                            RenderManager.MaterialType.Default,
                                                            position,
                                                            Vector3.Zero,
                                                            new Vector3(scale));
            _shield_batch.SetAlpha(SHIELD_ALPHA, BlendState.Additive, RenderManager.ModelAlphaSortValue.Shield);
            _shield_batch.Visible = false;
            _texture_translate = Vector2.Zero;
        }

        /// <summary>
        /// Centres the shield on position and scrolls its texture.
        /// </summary>
        public void Update(Vector3 position)
        {
            if (_shield_batch == null)
                return;

            _shield_batch.Position = position;

            // The offset wraps at 1, a whole texture, so it never grows large.
            _texture_translate.Y -= TEXTURE_SPEED * TimeManager.SecondDifference;
            if (_texture_translate.Y <= -1.0f)
                _texture_translate.Y += 1.0f;
            _shield_batch.CurrentSPGModel.TextureTranslate(_texture_translate);
        }

        public void SetVisible(bool visible)
        {
            if (_shield_batch != null)
                _shield_batch.Visible = visible;
        }

        public void Remove()
        {
            if (_shield_batch != null)
            {
                RenderManager.Instance.RemoveModel(_shield_batch);
                _shield_batch = null;
            }
        }
    }
}
