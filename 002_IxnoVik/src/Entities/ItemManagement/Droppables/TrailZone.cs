/*
 * Hides the trail zone's circles on setup. Each time ApplyZoneEffect is called with a live,
 * non-ghost enemy, it damages that enemy by DamagePerSecond times the frame's elapsed seconds and
 * credits BA_Trail.TrailKills when HitByPlayer returns true.
 */
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using SharedData;
using IxnoVik.Factories;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Entities.Decor;

namespace IxnoVik.Entities.ItemManagement.Droppables
{
    #region Enums

    #endregion

    public partial class TrailZone
    {
        #region Initialize

        private void CustomInitialize()
        {
            Collision.Visible = false;
            EffectArea.Visible = false;
        }

        #endregion

        #region Activity

        private void CustomActivity()
        {
            
        }

        #endregion

        #region Destroy

        private void CustomDestroy()
        {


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


        #endregion


        public override void ApplyZoneEffect(IxnoVik.Entities.Enemies.BaseEnemy enemyReference, Player playerReference, DestructibleObject destr_object)
        {
            if (enemyReference != null && enemyReference.IsActive && !enemyReference.IsGhost)
            {
                // Example: at 50 per second and a 0.02-second frame, the enemy takes 1 point of
                // damage.
                if (enemyReference.HitByPlayer(DamagePerSecond * FlatRedBall.TimeManager.SecondDifference)) 
                {
                    // With the ponderation system on, each credited hit adds the enemy's XP
                    // reward; otherwise it adds 1.
                    if (GenericBonusAction.PONDERATION_SYSTEM)
                    {
                        BA_Trail.TrailKills += enemyReference.Loot.XPReward;
                    }
                    else
                    {
                        BA_Trail.TrailKills += 1;
                    }
                }
            }
        } 
    }
}
