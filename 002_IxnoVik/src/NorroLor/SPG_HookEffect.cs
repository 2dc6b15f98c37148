/*
 * Draws a hook-shaped zone: a textured zone model plus four additive lightning bolts that fan out
 * from one point, all registered with the shared render manager on construction. Callers move it
 * each frame with Update, switch its strength with Active and Desactive, toggle everything with
 * Show and Hide, and release it with Remove. After Remove, Update and Desactive skip the released
 * parts. The active and inactive states differ in model alpha, bolt visibility and texture scroll
 * speed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;

namespace NorroLor
{
    class SPG_HookEffect
    {
        /// <summary>
        /// LENGTH is how far each bolt reaches in world units, and ANGLE is the spread in radians
        /// on each side of the facing. The speeds are texture scroll rates per second, and the
        /// alphas are model opacities for the two states.
        /// </summary>
        private const float LENGTH = 10.5f;
        private const float ANGLE = 0.38f;
        private const float ACTIVE_SPEED = 2.5f;
        private const float DESACTIVE_SPEED = 0.25f;
        private const float ACTIVE_ALPHA = 0.5f;
        private const float DESACTIVE_ALPHA = 0.2f;
        private const int MAX_BOLT = 4;

        private SPG_ModelDrawableBatch _effect_batch;
        private List<SPG_LightningBolt> _bolt_list;
        private Vector2 _texture_scale;
        private Vector2 _texture_translate;
        private float _current_speed;
        private bool _is_active;

        public bool IsActive { get { return _is_active; } }

        public SPG_HookEffect(Vector3 pos, Color color)
        {
            // All four bolts start and end at pos, so they have zero length until the first
            // Update, and they stay hidden until Active or Show.
            _bolt_list = new List<SPG_LightningBolt>(MAX_BOLT);
            _texture_scale = new Vector2(1f, 1f);

            Vector2 start, end;
            start = new Vector2(pos.X, pos.Y);
            end = new Vector2(pos.X, pos.Y);

            SPG_LightningBolt bolt;

            //Bolt 0
            bolt = new SPG_LightningBolt(start, end, Color.Blue, 10, 0.1f, 0.025f, pos.Z);
            bolt.Visible = false;
            bolt.BlendState = BlendState.Additive;
            _bolt_list.Add(bolt);
            IxnoVik.GraphicEngine.RenderManager.Instance.FXBatch.AddBolt(bolt);

            //Bolt 1
            bolt = new SPG_LightningBolt(start, end, Color.Blue, 10, 0.1f, 0.025f, pos.Z);
            bolt.Visible = false;
            bolt.BlendState = BlendState.Additive;
            _bolt_list.Add(bolt);
            IxnoVik.GraphicEngine.RenderManager.Instance.FXBatch.AddBolt(bolt);

            //Bolt 2
            bolt = new SPG_LightningBolt(start, end, Color.Cyan, 10, 0.1f, 0.025f, pos.Z + 0.01f);
            bolt.Visible = false;
            bolt.BlendState = BlendState.Additive;
            _bolt_list.Add(bolt);
            IxnoVik.GraphicEngine.RenderManager.Instance.FXBatch.AddBolt(bolt);

            //Bolt 3
            bolt = new SPG_LightningBolt(start, end, Color.Cyan, 10, 0.1f, 0.025f, pos.Z + 0.01f);
            bolt.Visible = false;
            bolt.BlendState = BlendState.Additive;
            _bolt_list.Add(bolt);
            IxnoVik.GraphicEngine.RenderManager.Instance.FXBatch.AddBolt(bolt);

            // The zone model is drawn at twice unit scale and starts at the inactive alpha with
            // additive blending.
            _effect_batch = IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Enemies/EffectZone",
                                                          IxnoVik.GraphicEngine.RenderManager.MaterialType.Default,
                                                          pos,
                                                          Vector3.Zero,
                                                          Vector3.One * 2f,
                                                          IxnoVik.Screens.GameplayScreen.EnemiesContent);
            _effect_batch.SetAlpha(DESACTIVE_ALPHA, BlendState.Additive, IxnoVik.GraphicEngine.RenderManager.ModelAlphaSortValue.Hook_Zone);

            _is_active = false;
            _texture_translate = Vector2.Zero;
            _current_speed = DESACTIVE_SPEED;
        }

        /// <summary>
        /// Unlike Desactive, Hide also hides the model, and it leaves the active flag and scroll
        /// speed unchanged.
        /// </summary>
        public void Hide()
        {
            _effect_batch.Visible = false;
            for (int i = 0; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].Visible = false;
            }
        }

        public void Show()
        {
            _effect_batch.Visible = true;
            for (int i = 0; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].Visible = true;
            }
        }

        /// <summary>
        /// rotationZ is in radians. The model is turned back a quarter turn, and the two arms point
        /// ANGLE to either side of rotationZ. For example, at pos (0,0) and rotationZ 0, bolt 0
        /// ends near (9.75, -3.89) and bolt 1 near (9.75, 3.89).
        /// </summary>
        public void Update(Vector3 pos, float rotationZ)
        {
            if (_effect_batch != null)
            {
                _effect_batch.Position = pos;
                _effect_batch.RotationZ = rotationZ - 1.5707964f;
            }
            
            if (_bolt_list[0] != null)
            {
                _bolt_list[0].StartX = pos.X;
                _bolt_list[0].StartY = pos.Y;
                _bolt_list[0].EndX = pos.X + (float)Math.Cos((rotationZ - ANGLE)) * LENGTH;
                _bolt_list[0].EndY = pos.Y + (float)Math.Sin((rotationZ - ANGLE)) * LENGTH;
            }
            if (_bolt_list[1] != null)
            {
                _bolt_list[1].StartX = pos.X;
                _bolt_list[1].StartY = pos.Y;
                _bolt_list[1].EndX = pos.X + (float)Math.Cos((rotationZ + ANGLE)) * LENGTH;
                _bolt_list[1].EndY = pos.Y + (float)Math.Sin((rotationZ + ANGLE)) * LENGTH;
            }
            if (_bolt_list[2] != null)
            {
                // Bolts 2 and 3 copy the endpoints of bolts 0 and 1, so those must be set first.
                _bolt_list[2].StartX = _bolt_list[0].StartX;
                _bolt_list[2].StartY = _bolt_list[0].StartY;
                _bolt_list[2].EndX = _bolt_list[0].EndX;
                _bolt_list[2].EndY = _bolt_list[0].EndY;
            }
            if (_bolt_list[3] != null)
            {
                _bolt_list[3].StartX = _bolt_list[1].StartX;
                _bolt_list[3].StartY = _bolt_list[1].StartY;
                _bolt_list[3].EndX = _bolt_list[1].EndX;
                _bolt_list[3].EndY = _bolt_list[1].EndY;
            }

            if (_effect_batch != null)
            {
                // The offset only moves further negative. Over one second it drops by 2.5 at
                // ACTIVE_SPEED and by 0.25 at DESACTIVE_SPEED.
                _texture_translate.Y -= _current_speed * TimeManager.SecondDifference;
                _effect_batch.CurrentSPGModel.TextureTranslate(_texture_translate);
            }
        }

        /// <summary>
        /// Active reads _effect_batch without a null check, so it expects Remove not to have run
        /// yet.
        /// </summary>
        public void Active()
        {
            _is_active = true;
            _effect_batch.CurrentSPGModel.SetAlpha(ACTIVE_ALPHA);
            _current_speed = ACTIVE_SPEED;

            for (int i = 0; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].Visible = true;
            }
        }

        /// <summary>
        /// Desactive hides only the bolts and leaves the zone model visible at low alpha.
        /// </summary>
        public void Desactive()
        {
            _is_active = false;
            _current_speed = DESACTIVE_SPEED;

            if (_effect_batch != null)
            {
                _effect_batch.CurrentSPGModel.SetAlpha(DESACTIVE_ALPHA);
            }

            for (int i = 0; i < _bolt_list.Count; i++)
            {
                if (_bolt_list[i] != null)
                    _bolt_list[i].Visible = false;
            }
        }

        /// <summary>
        /// Remove unregisters the model and bolts from the render manager and nulls each reference,
        /// so a second call does nothing.
        /// </summary>
        public void Remove()
        {
            if (_effect_batch != null)
            {
                IxnoVik.GraphicEngine.RenderManager.Instance.RemoveModel(_effect_batch);
                _effect_batch = null;
            }

            for (int i = 0; i < _bolt_list.Count; i++)
            {
                if (_bolt_list[i] != null)
                { 
                    IxnoVik.GraphicEngine.RenderManager.Instance.FXBatch.RemoveBolt(_bolt_list[i]);
                    _bolt_list[i] = null;
                }   
            }
        }
    }
}
