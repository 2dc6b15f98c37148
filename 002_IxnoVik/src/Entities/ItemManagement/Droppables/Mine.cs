/*
 * Gives the mine its models, explosion and damage. CustomInitialize creates the mine model, a
 * larger additive zone model and an explosion particle system, and clears three state flags. Once
 * Activate is called, the next CustomActivity starts the explosion with particles and a positioned
 * sound and sets the exploding flag. That flag is what lets ApplyZoneEffect hurt enemies and
 * destructible objects. When another caller sets Exploded, the following CustomActivity destroys
 * the mine.
 */
using System;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using SharedData;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Screens;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Entities.Decor;

namespace IxnoVik.Entities.ItemManagement.Droppables
{
    #region Enums

    #endregion

    public partial class Mine
    {
        /// <summary>
        /// Flags
        /// </summary>
        bool _activated;
        /// <summary>
        /// Set when the explosion starts; ApplyZoneEffect does damage only while it is true.
        /// </summary>
        bool _explosing;
        /// <summary>
        /// Written from outside through Exploded; when it is true, CustomActivity destroys the
        /// mine.
        /// </summary>
        bool _exploded;

#region Properties

        protected SPG_ParticleHandler _particle;

        protected NorroLor.SPG_ModelDrawableBatch _zone;

        /// <summary>
        /// Activation de la mine (et de sa détonation)
        /// </summary>
        public void Activate()
        {
            _activated = true;
        }

        /// <summary>
        /// Set flag exploded
        /// </summary>
        public bool Exploded
        {
            set { _exploded = value; }
        }

        /// <summary>
        /// Retrieves explosing state
        /// </summary>
        public bool Explosing
        {
            get { return _explosing; }
            set { _explosing = value; }
        }
#endregion

        #region Initialize

        
        private void CustomInitialize()
        {
            _drawable_batch = RenderManager.Instance.AddModel("Models/Weapons/Object_Mine", RenderManager.MaterialType.Default,
                                                              new Vector3(0f, 0f, 0f),
                                                              new Vector3(0f, 0f, 0f),
                                                              new Vector3(1f, 1f, 1f));

            // Drawn at 1.5 times the mine model's scale with additive blending and its own alpha
            // sort value.
            _zone = RenderManager.Instance.AddModel("Models/Weapons/Mine_Zone", RenderManager.MaterialType.Default,
                                                              new Vector3(0f, 0f, 0f),
                                                              new Vector3(0f, 0f, 0f),
                                                              new Vector3(1.5f, 1.5f, 1.5f));

            _zone.SetAlpha(1f, BlendState.Additive, RenderManager.ModelAlphaSortValue.Mine_Zone);

            _particle = RenderManager.Instance.AddParticlesSystem("Explosion_mine",
                                                              new Vector3(0f, 0f, 2f));

            // Reset here so a mine reused from the pool starts unarmed.
            _activated = false;
            _explosing = false;
            _exploded = false;
            
            Collision.Visible = false;
            EffectArea.Visible = false;

            // The shared counter that ApplyZoneEffect adds rewards to is zeroed each time a mine
            // is set up.
            BA_Patient.NbEnergiesEnemies = 0;
        }

        #endregion

        #region Activity

        private void CustomActivity()
        {
            // Sync field effect
            if (_drawable_batch != null)
            {
                // Moves both models onto the mine each time CustomActivity runs.
                _drawable_batch.Position = Position;
            }

            if (_zone != null)
            {
                _zone.Position = Position;
            }

            // Runs once per arming. _explosing stays true afterwards, so the particles and sound
            // do not restart.
            if (_activated && !_explosing)
            {
                _explosing = true;

                _particle.Play(Position);

                // Cleared as the explosion starts, so only an Exploded value set after this point
                // destroys the mine.
                _exploded = false;

                // The audio emitter takes the mine's X and Y as its 3D X and Z, with a height of
                // 0.
                SP_Game.AudioManager.EmitterPosition = new Vector3(X,0,Y);

                SP_Game.AudioManager.Play3DSound("Weapon_Mine_Explode_01");
            }

            if (_exploded)
            {
                // Destroy runs from inside Activity and also hands a pooled mine back to
                // MineFactory.
                Destroy();
            }
        }

        #endregion

        #region Destroy

        private void CustomDestroy()
        {
            if (_zone != null)
            {
                // Kill new model
                RenderManager.Instance.RemoveModel(_zone);
                // Nulled so a later CustomActivity or a second Destroy skips the removed model.
                _zone = null;
            }
        }

        #endregion

        #region Pool

        #endregion

        #region Load Static Content

        private static void CustomLoadStaticContent(string contentManagerName)
        {
            

        }


        #endregion

        #region User Methods
        public override void ApplyZoneEffect(IxnoVik.Entities.Enemies.BaseEnemy enemyReference, Player playerReference, DestructibleObject destr_object)
        {
            // Skips null, inactive or ghost enemies, and does nothing until the explosion has
            // started.
            if (enemyReference != null && enemyReference.IsActive && !enemyReference.IsGhost && _explosing)
            {
                // When Hit returns true, the kill is scored and the enemy's XP reward is added to
                // BA_Patient's counter.
                if (enemyReference.Hit(FirePower))
                {

                    ((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.KillEnemy(enemyReference.ScorePoints, enemyReference.IsEmp, enemyReference.Position);

                    
                    BA_Patient.NbEnergiesEnemies += enemyReference.Loot.XPReward;

                }
            }

            // A destructible object named "Fred" is never hit by the mine.
            if (destr_object != null && destr_object.Name != "Fred" && _explosing)
            {
                // Applies the full FirePower on each call, not scaled by frame time.
                destr_object.Hit(FirePower);
            }
        }

        #endregion
    }
}
