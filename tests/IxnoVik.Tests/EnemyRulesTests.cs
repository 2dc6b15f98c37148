/*
 * Drives one EnergyEnemy directly, outside any room, to pin down the kill rules: a player's
 * killing hit stops it, switches it to loot mode and counts it once, while a kill through Hit
 * explodes it without loot or count. The RunningGame comes from the shared "Game" collection,
 * whose tests xUnit runs one at a time.
 */
using FlatRedBall;
using IxnoVik.Entities.Enemies;
using IxnoVik.GlobalDataClasses;
using Microsoft.Xna.Framework;
using Xunit;

namespace IxnoVik.Tests
{
    /// <summary>Damage, death and loot, the rules every fight rests on, through an enemy of the game.</summary>
    [Collection("Game")]
    public class EnemyRulesTests
    {
        private readonly RunningGame _game;

        public EnemyRulesTests(RunningGame game)
        {
            _game = game;
        }

        [Fact]
        public void ThePlayersKillingHitCountsTheEnemyAndDropsItsLoot()
        {
            _game.BackToTitle();
            EnergyEnemy enemy = new EnergyEnemy(FlatRedBallServices.GlobalContentManager, true);
            int destroyed = GlobalDatas.Instance.NbEnemiesDestroyed;

            Assert.False(enemy.HitByPlayer(4));
            // It starts at 100 life: 4 damage leaves 96, and HitByPlayer returns false as long as
            // it lives.
            Assert.Equal(96f, enemy.FloatLife);
            Assert.True(enemy.IsActive);

            // Given speed first, so the zero velocity checked below shows that the kill stopped
            // it.
            enemy.XVelocity = 3;
            Assert.True(enemy.HitByPlayer(1000));
            Assert.False(enemy.IsActive);
            Assert.Equal(BaseEnemy.EnemyMode.Loot, enemy.CurrentMode);
            Assert.Equal(Vector3.Zero, enemy.Velocity);
            Assert.Equal(destroyed + 1, GlobalDatas.Instance.NbEnemiesDestroyed);

            // A dead enemy takes no more damage and is not killed twice.
            Assert.False(enemy.HitByPlayer(10));
            Assert.Equal(destroyed + 1, GlobalDatas.Instance.NbEnemiesDestroyed);
            enemy.Destroy();
        }

        [Fact]
        public void AKillByAnythingElseGivesNoLootAndNoCount()
        {
            _game.BackToTitle();
            EnergyEnemy enemy = new EnergyEnemy(FlatRedBallServices.GlobalContentManager, true);
            int destroyed = GlobalDatas.Instance.NbEnemiesDestroyed;

            Assert.True(enemy.Hit(1000));

            Assert.True(enemy.Exploded);
            // Still Walking, not Loot: only the player's kill turns the enemy into loot.
            Assert.Equal(BaseEnemy.EnemyMode.Walking, enemy.CurrentMode);
            Assert.Equal(destroyed, GlobalDatas.Instance.NbEnemiesDestroyed);
            enemy.Destroy();
        }
    }
}
