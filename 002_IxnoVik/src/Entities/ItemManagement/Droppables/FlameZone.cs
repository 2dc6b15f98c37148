/*
 * Gives the flame zone its gameplay behaviour. Each zone is a growing invisible circle paired with
 * a particle effect. On creation the circle starts small and expands, and a particle system is
 * started at the zone's position. Every frame the zone destroys itself when the circle touches
 * level collision or either half of any ProgressiveDoor, and otherwise moves the particles to its
 * position. ApplyZoneEffect deals damage per frame to an enemy or a destructible object, scaled by
 * frame time. CustomDestroy stops and releases the particle system.
 */
using FlatRedBall;
using FlatRedBall.Instructions;


using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math;


using IxnoVik.Screens;

using FlatRedBall.Math.Geometry;

using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.ItemManagement;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Performance;

// Generated Import
using IxnoVik.Entities;
using Microsoft.Xna.Framework;
using IxnoVik.GraphicEngine;
using NorroLor;
using IxnoVik.Factories;
// End Generated Import



namespace IxnoVik.Entities.ItemManagement.Droppables
{
	public partial class FlameZone : GenericZone, IPoolable
	{
        public static bool USED = false;

        private double _init_time;

        private SPG_ParticleHandler _particle_effect;

        private Vector3 _particle_position;

        private void CustomInitialize()
        {
            EffectArea.Visible = false;
            // The radius starts at 0.2 and grows 2.5 units per second. After 0.5 seconds, the
            // LifeTime set in PostInitialize, it reaches 0.2 + 2.5 × 0.5 = 1.45.
            EffectArea.Radius = 0.2f;
            EffectArea.RadiusVelocity = 2.5f;
            _init_time = TimeManager.CurrentTime;
            
            

            // The upgrade flag is static and read only here, so changing it affects zones created
            // afterwards, not those already burning.
            if (FlameThrowerItem.UPGRADE_ON)
            {
                _particle_effect = RenderManager.Instance.AddParticlesSystem("Flamethrower_Green", Position);
            }
            else
            {
                _particle_effect = RenderManager.Instance.AddParticlesSystem("Flamethrower", Position);
            }
            _particle_effect.Play();
        }
        private void CustomActivity()
        {
            // The cast throws if the current screen is not a GameplayScreen, so this runs only
            // during gameplay.
            GameplayScreen current_screen = (GameplayScreen)ScreenManager.CurrentScreen;
            if (EffectArea.CollideAgainst(current_screen.LevelCollision))
            {
                // Returns right after Destroy so nothing below touches a zone that has already
                // been torn down.
                Destroy();
                return;
            }

            ProgressiveDoor tmp_door = null;
            for (int i = 0; i < current_screen.DecorInstances.Count; i++)
            {
                tmp_door = current_screen.DecorInstances[i] as ProgressiveDoor;
                if (tmp_door != null)
                {
                    // Only decor that is a ProgressiveDoor is tested, against both its left and
                    // its right collision.
                    if (EffectArea.CollideAgainst(tmp_door.RightDoorCol) || EffectArea.CollideAgainst(tmp_door.LeftDoorCol))
                    {
                        Destroy();
                        return;
                    }
                }
            }


            _timer += TimeManager.SecondDifference;
            
            _timer = 0;
            _particle_position = new Vector3(X, Y, Z);
            if (_particle_effect != null)
            {
                // The position is rebuilt from the entity each frame, so the particles follow the
                // zone as it moves.
                _particle_effect.SetPosition(_particle_position);
                _particle_effect.AddGlobalPosition(_particle_position);
            }
        }
        private void CustomDestroy()
        {
            Detach();

            
            // Setting the reference to null makes a second destroy skip the stop and removal.
            if (_particle_effect != null)
            {
                _particle_effect.Stop();
                RenderManager.Instance.RemoveParticle(_particle_effect);
                _particle_effect = null;
            }
        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
        public override void ApplyZoneEffect(BaseEnemy enemyReference, Player playerReference, DestructibleObject destr_object)
        {
            if (enemyReference != null && enemyReference.IsActive && !enemyReference.IsGhost)
            {
                bool has_died = false;

                if (FlameThrowerItem.UPGRADE_ON)
                {
                    enemyReference.ActivateSlow();
                    enemyReference.FT_Slowed = true;
                }

                // Damage equals DamageBySecond times the frame time, so an enemy that stays in the
                // zone for one second takes about 25.
                has_died = enemyReference.HitByPlayer(DamageBySecond * TimeManager.SecondDifference);

                if (has_died)
                {
                    // With the weighting system on, a kill adds the enemy's XP reward to the kill
                    // counter; otherwise it adds 1.
                    if (GenericBonusAction.PONDERATION_SYSTEM)
                        BA_BBQ.NbFlameKills += enemyReference.Loot.XPReward;
                    else
                        BA_BBQ.NbFlameKills++;

                }
            }
            // A destructible object named "Fred" takes no flame damage.
            if (destr_object != null && destr_object.Name != "Fred")
            {
                destr_object.Hit(DamageBySecond * TimeManager.SecondDifference);
            }
        }
    }
}
