/*
 * Decides how a level ends and resolves every per-frame collision on the gameplay screen. GameOver
 * takes one of two paths based on the player's remaining lives. With lives left, it shows a score
 * screen that builds a row for each score level, turns the number of thresholds reached into a
 * letter rank, and in arcade mode records and saves the result. With no lives, a first call opens
 * a lose dialog, and a later call that finds the dialog open waits for a confirm press before
 * loading the game-over screen. UpdateCollisions runs the shield, player, bullet, enemy, zone and
 * decor passes in that order, and a hit that GotHit or a bullet reports as fatal calls GameOver
 * straight from inside those passes.
 */
using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;
using IxnoVik.Entities;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Enemies;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Locales;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.Decor;
using IxnoVik.HUD;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using IxnoVik.Entities.ItemManagement;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Factories;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.BonusActions;

using FlatRedBall.Instructions;

namespace IxnoVik.Screens
{
	public partial class GameplayScreen : Screen
    {

        /// <summary>
        /// The branch depends only on NbLifes: a positive count means the player finished the level
        /// alive and gets the score screen, and zero or less means the run was lost.
        /// </summary>
        public virtual void GameOver() {
            if (PlayerInstance.NbLifes > 0)
            {
                // Pausing is skipped when the screen is already paused, so a second call does not
                // pause it twice.
                if (!IsPaused) PauseThisScreen();
                SP_Game.AudioManager.PauseSFX();

                if (!ItemChoiceScreen.ARCADE_MODE)
                {
                    // Items and upgrades are counted together, so 4 items plus 3 upgrades reaches
                    // the threshold of 7. Arcade runs never earn this achievement.
                    if (PlayerInstance.Inventory.ItemList.Count + PlayerInstance.Inventory.UpgradeList.Count >= 7)
                    {
                        SP_Game.UnlockAchievement("ACH_PIMP_MY_BOB");
                    }
                }
                // This check runs in every mode and is based on saved run data, not the current
                // level.
                if (GlobalDatas.Instance.CurrentDatas.EncounteredEnemies.Count >= 24)
                {
                    SP_Game.UnlockAchievement("ACH_KNOW_MY_ENEMY");
                }

                BA_ChainKills.StopChain();

                //Stop the score;
                ScoreManager.HideDisplay();

                // Resets the time scale to 1 so the score screen, or the next boss, runs at normal
                // speed whatever scale was in effect.
                TimeManager.TimeFactor = 1;

                ExitGate.Desactivate();

                //Clear attach
                PlayerInstance.Inventory.OnPlayerTP();
                SP_Game.AudioManager.PauseSFX();

                // In an arcade boss rush with a non-negative level, the score screen is skipped
                // entirely and the next boss is started. The early return leaves the screen
                // paused.
                if (ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0)
                {
                    GoToNextBoss();
                    return;
                }
                else
                {
                    SP_Game.AudioManager.PlaySound("WinFanfare");
                    SP_Game.AudioManager.SetMusicVolume(1);
                    _is_in_level_completed_screen = true;
                    FreezeControl = false;
                    //Display the game over screen
                    var score_frame = SP_Game.HUDManager.AddWindow("GameOver", "Menus/Frame_Room_Score",
                                                                    new Vector2(0.5f,0.5f), true, false);
                    //Display the game over screen and the score backing element
                    score_frame.Depth += 20;
                    // The score log is shown only after the frame exists and its depth has been
                    // raised by 20.
                    ScoreManager.DisplayScoreLog();

                    // The last argument names the "GameOver" frame created above, so this window
                    // and the rows below are tied to it and must be added after it.
                    var levels = SP_Game.HUDManager.AddWindow("ScoreLevels", "", new Vector2(0.18f, 0.652f),
                                                              true, false, "GameOver");

                    levels.TextColor = new Color(255, 255, 255);
                    levels.SetText(Strings.MazeScore_ScoreLevels);

                    // nb_reached counts the thresholds the score met and later picks the rank. sum
                    // is a running money total that grows across the rows.
                    int nb_reached = 0;
                    int sum = 0;

                    // Row i is placed at a vertical offset of 0.715 + 0.041 * i, so row 0 sits at
                    // 0.715 and row 2 at 0.797.
                    for (int i = 0; i < RoomWaves.ScoreLevels.Count; i++) {
                        ScoreLevel lvl = RoomWaves.ScoreLevels[i];
                        // The comparison is >=, so a score exactly equal to a threshold counts as
                        // reached.
                        if (ScoreManager.CurrentScore >= RoomWaves.ScoreLevels[i].ScoreValue)
                        {
                            nb_reached++;
                        }

                        var level = SP_Game.HUDManager.AddWindow("Level" + i, "Menus/Line_Score_Room", new Vector2(0.36f, 0.715f + 0.041f * i), true, false, "GameOver");
                        level.TextColor = new Color(150, 150, 150);
                        level.Saturation = 0.5f;
                        level.TextPosition = new Vector2(0.02f, -0.2f);

                        // A threshold of 0 or less shows the cleared text instead of a number.
                        if (lvl.ScoreValue > 0)
                        {
                            level.ScorePrettyPrint(lvl.ScoreValue);
                        }
                        else
                        {
                            level.SetText(Strings.Score_Cleared);
                        }

                        //Setup the proper info text
                        var reward = SP_Game.HUDManager.AddWindow("Reward" + i, "",
                                                                  new Vector2(0.45f, 0.5f), true, false, "Level" + i);
                        reward.TextColor = new Color(150, 150, 150);
                        // The life, potion and money blocks each switch the same window's texture
                        // and UV. If several rewards are positive, the last matching block decides
                        // the icon, while their texts are appended one after another.
                        if (lvl.LifeReward > 0) {
                            SP_Game.HUDManager.SwitchTexture(reward, "Icons/Icons_Sheet");
                            reward.DrawableBatch.UV = new Rectangle(35, 0, 35, 35);
                            reward.TextPosition = new Vector2(-0.2f, 0.05f);
                            reward.Text.Append("          x ");
                            reward.Text.Concat(lvl.LifeReward);
                        }
                        if (lvl.PotionReward > 0) {
                            SP_Game.HUDManager.SwitchTexture(reward, "Icons/Icons_Sheet");
                            reward.DrawableBatch.UV = new Rectangle(0, 70, 29, 32);
                            reward.TextPosition = new Vector2(-0.2f, 0.05f);
                            reward.Text.Append("         x " + lvl.PotionReward);
                        }
                        if (lvl.MoneyReward > 0) {
                            // sum is not reset per row, so each row shows the total of all money
                            // rewards up to and including that row. With rewards of 100 and 50 and
                            // a multiplier of 1.5, the rows show 150 and then 225. The cast
                            // truncates each row's product before it is added.
                            sum += (int)(lvl.MoneyReward * (MoneyUpgrade.MONEY_UPGRADE_ON ? MoneyUpgrade.MoneyMultiplicator : 1));
                            SP_Game.HUDManager.SwitchTexture(reward, "Icons/Icons_Sheet");
                            reward.DrawableBatch.UV = new Rectangle(29, 70, 30, 30);
                            reward.TextPosition = new Vector2(-0.2f, 0.05f);
                            reward.Text.Append("         x ");
                            reward.Text.Concat(sum);
                        }
                        // An empty UnlockedItem means nothing is unlocked. Otherwise the window is
                        // moved and the item name is appended.
                        if (lvl.UnlockedItem != "")
                        {
                            reward.Position = new Vector2(0.415f, -0.15f);
                            //Setup the description
                            reward.Text.Append(lvl.UnlockedItem);
                        }
                        // For an unlocked upgrade only the unknown-upgrade text is shown, never
                        // the upgrade's own name.
                        if (lvl.UnlockedUpgrade != "")
                        {
                            reward.Position = new Vector2(0.415f, -0.15f);
                            //Setup the description
                            reward.Text.Append(Strings.Upgrade_Unknown);
                        }
                        // The reward window is drawn 10 depth units lower and at half scale,
                        // relative to what AddWindow gave it.
                        reward.Depth -= 10;
                        reward.Scale = new Vector2(0.5f);

                        //Display the Tick
                        var tick = SP_Game.HUDManager.AddWindow("Tick" + i, "Ranks/Ranks_Sheet", new Vector2(0.927f, 0.475f), true, false, "Level" + i);
                        // The tick letter depends only on the row index and not on whether the row
                        // was reached: row 1 is D, 2 is C, 3 is B, 4 is A, and row 0 and any row
                        // above 4 are E.
                        switch (i)
                        {
                            case 1:
                                GlobalDatas.GetTinyRankUV('D', ref tick.DrawableBatch.UV);
                                break;
                            case 2:
                                GlobalDatas.GetTinyRankUV('C', ref tick.DrawableBatch.UV);
                                break;
                            case 3:
                                GlobalDatas.GetTinyRankUV('B', ref tick.DrawableBatch.UV);
                                break;
                            case 4:
                                GlobalDatas.GetTinyRankUV('A', ref tick.DrawableBatch.UV);
                                break;
                            default:
                                GlobalDatas.GetTinyRankUV('E', ref tick.DrawableBatch.UV);
                                break;
                        }
                        tick.Saturation = INTRO_ZOOM;
                        tick.Depth -= 10;
                    }

                    //Show the final Rank
                    var win = SP_Game.HUDManager.AddWindow("Rank", "Ranks/Ranks_Sheet", new Vector2(0.714f, 0.8025f), false, false, "GameOver");
                    win.TextColor = Color.White;

                    // Reaching 0 to 4 thresholds gives F, E, D, C or B. Reaching 5 gives S if no
                    // life was lost and A otherwise. Any count above 5 matches no case and keeps
                    // the initial F.
                    char score = 'F';
                    switch (nb_reached)
                    {
                        case 0:
                            score = 'F';
                            break;
                        case 1:
                            score = 'E';
                            break;
                        case 2:
                            score = 'D';
                            break;
                        case 3:
                            score = 'C';
                            break;
                        case 4:
                            score = 'B';
                            break;
                        case 5:
                            if (!ScoreManager.LifeLost)
                            {
                                score = 'S';
                            }
                            else
                            {
                                score = 'A';
                            }
                            break;
                    }

                    // The rank is stored in _rank before the arcade block, so it is set in both
                    // modes.
                    _rank = score;
                    GlobalDatas.GetRankUV(score, ref win.DrawableBatch.UV);

                    if (score == 'S')
                    {
                        SP_Game.UnlockAchievement("ACH_RANKED");
                    }
                    
                    ScoreManager.CheckPositiveScore();

                    #region Arcade Mode
                    if (ItemChoiceScreen.ARCADE_MODE)
                    {
                        bool isNewHigh = false;

                        // Each stage room name maps to an arcade slot from 0 to 5. Any other room
                        // name records nothing and leaves isNewHigh false.
                        switch (RoomWaves.RoomName)
                        {
                            case "Stage1Room":
                                isNewHigh = GlobalDatas.Instance.FinishArcade(0, score, ScoreManager.CurrentScore,
                                    PlayerInstance.Inventory);
                                break;
                            case "Stage2Room":
                                isNewHigh = GlobalDatas.Instance.FinishArcade(1, score, ScoreManager.CurrentScore,
                                    PlayerInstance.Inventory);
                                break;
                            case "Stage3Room":
                                isNewHigh = GlobalDatas.Instance.FinishArcade(2, score, ScoreManager.CurrentScore,
                                    PlayerInstance.Inventory);
                                break;
                            case "Stage4Room":
                                isNewHigh = GlobalDatas.Instance.FinishArcade(3, score, ScoreManager.CurrentScore,
                                    PlayerInstance.Inventory);
                                break;
                            case "Stage5Room":
                                isNewHigh = GlobalDatas.Instance.FinishArcade(4, score, ScoreManager.CurrentScore,
                                    PlayerInstance.Inventory);
                                break;
                            case "Stage6Room":
                                isNewHigh = GlobalDatas.Instance.FinishArcade(5, score, ScoreManager.CurrentScore,
                                    PlayerInstance.Inventory);
                                break;
                        }
							
						// The arcade master achievement needs the first character of the rank in
						// all six arcade slots to be A or S. This is checked after FinishArcade
						// has been called for the current stage.
						bool all_a = true;
						for (int i = 0; i < 6; i++) {
							if(GlobalDatas.Instance.ArcadeDatas.ArcadeScores[i].Rank[0] != 'A' && GlobalDatas.Instance.ArcadeDatas.ArcadeScores[i].Rank[0] != 'S') {
								all_a = false;
								break;
							}
						}
							
						if (all_a)
						{
							SP_Game.UnlockAchievement("ACH_ARCADE_MASTER");
						}

                        // GetWindow loads the "TotalScore" window into win, so from here on win no
                        // longer refers to the rank window. That window is retextured as a new
                        // highscore, moved, and given a scale of zero.
                        if (isNewHigh)
                        {
                            SP_Game.HUDManager.SwitchTexture("TotalScore", "Menus/New_Highscore");
                            SP_Game.HUDManager.GetWindow("TotalScore", ref win);
                            win.Position = new Vector2(0.5f, 0.572f);
                            win.TextPosition = new Vector2(0.5f, 0.4f);
                            win.Scale = new Vector2(0, 0);
                        }

                        // A save is started only in arcade mode on this path.
                        GlobalDatas.Instance.InitiateSave();
                    }
                    #endregion

                    _score_timer = 0.2f;
                    _score_state = ScoreState.General;
                }
            }
            else
            {
                // The first call, made while no dialog is open, launches the lose dialog. Later
                // calls reach the else branch and wait for input there.
                if (!SP_Game.HUDManager.DialogBox.IsOpen)
                {
                    TimeManager.TimeFactor = 1;
                    
                    LaunchLoseDialog();
                    if (!ItemChoiceScreen.ARCADE_MODE)
                    {
                        // Hardcore sends the save back to Stage1Screen and resets the checkpoint
                        // and the player data. Difficulty is written back after the reset so the
                        // saved data still holds Hardcore, and only then is the save started.
                        if (GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Hardcore)
                        {
                            GlobalDatas.Instance.CurrentStage = typeof(Stage1Screen).Name;
                            GlobalDatas.Instance.ResetCheckpointSave();
                            GlobalDatas.Instance.ResetCurrentPlayerDatas();
                            GlobalDatas.Instance.CurrentDatas.Difficulty = Difficulty.Hardcore;

                            GlobalDatas.Instance.InitiateSave();

                            return;
                        }
                        else if (GlobalDatas.Instance.CurrentDatas.Difficulty == Difficulty.Hard)
                        {
                            // Hard reloads the last checkpoint and saves it. Other difficulties,
                            // and arcade mode, change no saved data here.
                            GlobalDatas.Instance.LoadFromCheckpoint();
                            GlobalDatas.Instance.InitiateSave();
                            return;
                        }
                    }
                }
                else
                {
                    // A Valid button press or a left mouse click closes the dialog, unpauses the
                    // current screen, and sends the loading screen to the game-over screen.
                    if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) ||
                        SP_Game.CustomInputManager.MouseButtonPushed(Mouse.MouseButtons.LeftButton))
                    {
                        SP_Game.HUDManager.DialogBox.ResetDialogs();
                        SP_Game.HUDManager.DialogBox.UnloadSounds();
                        if (ScreenManager.CurrentScreen.IsPaused)
                            ScreenManager.CurrentScreen.Pause(false);
                        if (ItemChoiceScreen.ARCADE_MODE)
                        {
                            // A boss rush level of 1 or more is reset to 0 before leaving. Levels
                            // of 0 or below are left unchanged.
                            if (ItemChoiceScreen.BOSS_RUSH_LEVEL >= 1) ItemChoiceScreen.BOSS_RUSH_LEVEL = 0;
                            MoveToScreen(typeof(LoadingScreen).FullName);
                            LoadingScreen.ScreenToLoad = typeof(GameOverScreen).FullName;
                        }
                        else
                        {
                            // Outside arcade mode, the current screen's ToString value is recorded
                            // in PreviousGameMode before the screen change.
                            GameOverScreen.PreviousGameMode = ScreenManager.CurrentScreen.ToString();
                            MoveToScreen(typeof(LoadingScreen).FullName);
                            LoadingScreen.ScreenToLoad = typeof(GameOverScreen).FullName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Boss mode uses the "Hal" speaker with the "GameOver_NoFred" key. Every other mode uses
        /// "Fred" with "GameOverDialog".
        /// </summary>
        protected virtual void LaunchLoseDialog() {
            if (IsBossMode)
                SP_Game.HUDManager.DialogBox.LaunchDialog("Hal", "GameOver_NoFred", 0.05f);
            else
                SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "GameOverDialog", 0.05f);
        }
        #region Collisions
        /// <summary>
        /// The order matters. Shields push enemies first, so the enemy-versus-player test in
        /// UpdateEnemiesCollisions sees positions that have already been corrected. Decor runs
        /// last, after enemies and bullets have moved.
        /// </summary>
        protected virtual void UpdateCollisions() {
            //Don't to anything if it's still paused. This is used when a screen might want to pause some cuntions
            //but not everyone, if you don't want to use this pause screen can simply do
            //return;
            if (IsPaused) return;
            UpdateShieldCollisions();
			
			UpdatePlayerCollisions();
            UpdateBulletCollisions();
            UpdateEnemiesCollisions();
            UpdateZonesEffects();
			UpdateDecorsCollisions();
        }

		/// <summary>
		/// Every decor is tested against the player, every bullet and every entry of Enemies. Its
		/// cost therefore grows with decor count times the number of bullets plus enemies.
		/// </summary>
		private void UpdateDecorsCollisions() {
			for (int i = 0; i < DecorInstances.Count; i++)
			{
				var decor = DecorInstances[i];
				decor.CollideAgainstPlayer(PlayerInstance);
				for (int y = 0; y < BulletInstances.Count; y++)
				{
					decor.CollideAgainstBullet(BulletInstances[y]);
				}
			    for (int j = 0; j < Enemies.Count; j++)
			    {
			        decor.CollideAgainstEnemy(Enemies[j]);
			    }
			}
		}

		public void UpdatePlayerCollisions()
        {
            // Weights of 0 and 1 move only the player back out of the level geometry, which itself
            // stays put. LowLevelCollision is optional and is skipped when null.
            PlayerInstance.PlayerCollision.CollideAgainstMove(LevelCollision, 0, 1);
            if (LowLevelCollision != null) PlayerInstance.PlayerCollision.CollideAgainstMove(LowLevelCollision, 0, 1);

            // GotHit runs only while the active player overlaps DangerCollision, and GameOver
            // follows only when GotHit returns true.
            if (PlayerInstance.IsActive &&
                PlayerInstance.HitCollision.CollideAgainst(DangerCollision)) if (PlayerInstance.GotHit()) GameOver();

            for (int i = 0; i < DestructibleObjectInstances.Count; i++)
            {
				// Only destructibles with Z at or below 1 block the player. When a destructible's
				// shield is active, the player is pushed by the shield shape instead of the body.
				if(DestructibleObjectInstances[i].Z <= 1f) {
	                if(DestructibleObjectInstances[i].ShieldActive) {
	                    PlayerInstance.PlayerCollision.CollideAgainstMove(DestructibleObjectInstances[i].Shield, 0, 1);
	                }else {
	                    PlayerInstance.PlayerCollision.CollideAgainstMove(DestructibleObjectInstances[i].Collision, 0, 1);
	                }
            	}
			}
        }

        /// <summary>
        /// Each bullet first resolves against the level. Enemy bullets hit the player unless
        /// GHOST_MODE is set, and they damage only destructibles that are to be defended and have Z
        /// at or below 1. Player bullets test every destructible regardless of Z and damage only
        /// those that are not to be defended, scaled by Player.DamageMultiplier. In both cases
        /// ManageCollision is still called on destructibles that take no damage.
        /// </summary>
        public virtual void UpdateBulletCollisions()
        {
            for (int i = 0; i < BulletInstances.Count; i++ )
            {
                GenericBullet bullet = BulletInstances[i];
                bullet.ManageCollision(LevelCollision);

                EnemyBullet enemyBullet = bullet as EnemyBullet;
                if (enemyBullet != null)
                {
                    if (!GHOST_MODE && bullet.ManageCollision(PlayerInstance))
                        GameOver();
                    for (int j = 0; j < DestructibleObjectInstances.Count; j++)
                    {
                        DestructibleObject destructible = DestructibleObjectInstances[j];
                        if (destructible.Z <= 1f)
                        {
                            if (enemyBullet.ManageCollision(destructible))
                            {
                                if (destructible.ToBeDefended)
                                {
                                    destructible.Hit(bullet.FirePower);
                                }
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < DestructibleObjectInstances.Count; j++)
                    {
                        DestructibleObject destructible = DestructibleObjectInstances[j];
                        if (bullet.ManageCollision(destructible))
                        {
                            if (!destructible.ToBeDefended)
                                destructible.Hit(bullet.FirePower * Player.DamageMultiplier);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Active enemies go through the level, bullet, danger-zone, enemy-pair, destructible and
        /// player checks. Inactive enemies in Loot mode act as pickups that can be drawn toward the
        /// player.
        /// </summary>
        protected virtual void UpdateEnemiesCollisions()
        {
            for (int i = 0; i < EnemyInstances.Count; i++)
            {
                BaseEnemy enemy = EnemyInstances[i];
                if (enemy.IsActive)
                {
                    // A kamikaze enemy that touches level geometry explodes, and its explode call
                    // receives true.
                    if (enemy.Collision.CollideAgainstMove(LevelCollision, 0, 1))
                    {
                        if (enemy.IsKamikaze)
                            enemy.Explode(true);
                    }
                    // Turret and hiding-turret enemies are kept out of the low-level collision.
                    // Every other enemy is pushed out of it when that collision exists.
                    if (LowLevelCollision != null && !(enemy is TurretEnemy) && !(enemy is HidingTurretEnemy))
                        enemy.Collision.CollideAgainstMove(LowLevelCollision, 0, 1);
                    for (int j = 0; j < BulletInstances.Count; j++)
                    {
                        GenericBullet bullet = BulletInstances[j];
                        //Bullet against enemy handled in the method ManageCollscion
                        bullet.ManageCollision(enemy, PlayerInstance);
                    }

                    // DangerCollision hurts enemies too, dealing DangerZoneDamage on each frame of
                    // overlap.
                    if (DangerCollision.CollideAgainst(enemy.Collision))
                        enemy.HitByPlayer(DangerZoneDamage);

                    // Starting at i + 1 tests each unordered pair once. With 3 enemies the pairs
                    // are (0,1), (0,2) and (1,2). A pair is skipped if either enemy is a ghost.
                    for (int j = i + 1; j < EnemyInstances.Count; j++)
                    {
                        BaseEnemy enemy2 = EnemyInstances[j];
                        if (enemy2.IsActive)
                        {
                            if (!enemy2.IsGhost && !enemy.IsGhost)
                            {
                                // When enemy2 is a kamikaze it is checked first, so if both are
                                // kamikazes, enemy takes enemy2's FirePower and only enemy2
                                // explodes.
                                if (enemy2.IsKamikaze)
                                {
                                    if (enemy.Collision.CollideAgainst(enemy2.Collision))
                                    {
                                        enemy.Hit(enemy2.FirePower);
                                        enemy2.Explode(true);
                                    }
                                }
                                else if (enemy.IsKamikaze)
                                {
                                    if (enemy2.Collision.CollideAgainst(enemy.Collision))
                                    {
                                        enemy2.Hit(enemy.FirePower);
                                        enemy.Explode(true);
                                    }
                                }
                                else if (enemy is TurretEnemy)
                                {
                                    // Two overlapping turrets are not pushed apart. The one with
                                    // the smaller SplineTime is flagged Colliding: with 0.3
                                    // against 0.5, the 0.3 one is flagged, and equal values flag
                                    // enemy2. A turret with a non-turret enemy2 does nothing here.
                                    // When the non-turret comes first, the pair is pushed apart
                                    // using each enemy's Weight.
                                    if (enemy.Collision.CollideAgainst(enemy2.Collision) &&
                                        enemy2 is TurretEnemy)
                                    {
                                            if (((TurretEnemy) enemy2).AI.SplineTime >
                                                ((TurretEnemy) enemy).AI.SplineTime)
                                                ((TurretEnemy) enemy).AI.Colliding = true;
                                            else
                                                ((TurretEnemy) enemy2).AI.Colliding = true;
                                    }
                                }
                                else
                                    enemy.Collision.CollideAgainstMove(enemy2.Collision, enemy.Weight, enemy2.Weight);
                            }
	                        }
                    }

                    for (int j = 0; j < DestructibleObjectInstances.Count; j++)
                    {
                        DestructibleObject destructible = DestructibleObjectInstances[j];
                        if (!enemy.IsGhost)
                        {
                            // Destructibles that are to be defended, and kamikaze enemies, always
                            // go through the enemy's own ManageCollision, whatever their Z. Other
                            // destructibles only block the enemy when their Z is at or below 1,
                            // using the shield shape while it is active.
                            if (destructible.ToBeDefended || enemy.IsKamikaze) {//Those always fight enemies
                                enemy.ManageCollision(destructible);
                            } else {
								if(destructible.Z <= 1f) {
		                            if (destructible.ShieldActive)
		                            {
		                                enemy.Collision.CollideAgainstMove(destructible.Shield, 0, 1);
		                            }
                                    else
                                    {
                                        enemy.Collision.CollideAgainstMove(destructible.Collision, 0, 1);
                                    }
								}
                            }
                        }
                    }

                    // Contact with the player is ignored in GHOST_MODE, while the player is
                    // inactive, and during a barrel roll.
                    if (!GHOST_MODE && PlayerInstance.IsActive && !PlayerInstance.BarrelRolling &&
                        PlayerInstance.HitCollision.CollideAgainst(enemy.Collision))
                    {
                        // Berserk damage is scaled by frame time: at 60 frames per second each
                        // frame deals about one sixtieth of DamagePerSecond. A movable enemy is
                        // pushed with a player weight of 50 against the enemy's Weight. An
                        // immovable one moves only the player.
                        if (PlayerInstance.Berserk)
                        {
                            if (!enemy.IsGhost)
                            {
                                enemy.HitByPlayerCollision(TimeManager.SecondDifference*BerserkItem.DamagePerSecond);
                                if(enemy.IsMovable)
                                    PlayerInstance.HitCollision.CollideAgainstMove(
                                        enemy.Collision, 50, enemy.Weight);
                                else
                                    PlayerInstance.HitCollision.CollideAgainstMove(
                                        enemy.Collision, 0, 1);
                            }
                        }
                        else if (PlayerInstance.Invincible)
                        {
                            // While invincible, contact damage is also scaled by frame time, but
                            // the player pushes movable enemies with a weight of only 1.
                            enemy.HitByPlayerCollision(PlayerInstance.CollisionFirePower*TimeManager.SecondDifference);
                            if(enemy.IsMovable)
                                PlayerInstance.HitCollision.CollideAgainstMove(
                                    enemy.Collision, 1, enemy.Weight);
                            else
                                PlayerInstance.HitCollision.CollideAgainstMove(
                                    enemy.Collision, 0, 1);
                        }
                        else if (!enemy.IsGhost)
                        {
                            // In the normal case, full CollisionFirePower is dealt on every frame
                            // of overlap, without scaling by frame time.
                            enemy.HitByPlayerCollision(PlayerInstance.CollisionFirePower);
                        }
                        //We can collide with ghost
                        if (!enemy.IsGhost || !ImmuneUpgrade.UPGRADE_ON) {
                        	if (PlayerInstance.GotHit()) GameOver();
                        }
                    }
                }
                else
                {
                    if (enemy.CurrentMode == BaseEnemy.EnemyMode.Loot)
                    {
                        if (PlayerInstance.PlayerCollision.CollideAgainst(enemy.Loot.Collision))
                        {
                            enemy.Loot.PickedUp(PlayerInstance);
                        }

                        // Loot is drawn in only when the enemy's Z is below 2 and its XPReward is
                        // positive, and the player's attract circle touches it or an energizer is
                        // active.
                        if ((PlayerInstance.PlayerAttractCircle.CollideAgainst(enemy.Loot.Collision) ||
                            _energizer_active) && enemy.Z < 2 && enemy.Loot.XPReward > 0)
                        {
                            // The vector points from the player to the loot, so its negation pulls
                            // the loot toward the player.
                            var speed = enemy.Position - PlayerInstance.PlayerCollision.Circles[0].Position;
                            var distance = speed.Length();
                            speed.Normalize();
                            
                            // A zero distance skips setting the velocity, because the division by
                            // distance below would divide by zero.
                            if (distance == 0) continue;

                            if (_energizer_active)
                            {
                                enemy.Velocity = -speed * EnergizerItem.WeightAttractPower;
                            }
                            else
                            {
                                // Speed here is inversely proportional to distance. With an
                                // AttractXpPower of 100, loot 50 units away moves at 2 and loot 10
                                // units away at 10. The energizer path instead uses a constant
                                // speed.
                                enemy.Velocity = -speed * PlayerInstance.AttractXpPower / distance;
                            }
                        }

                        else if (enemy.Z <= 0.7f)
                        {
                            // Loot that is not being attracted and has Z at or below 0.7 has its
                            // velocity and acceleration cleared, so it comes to rest.
                            enemy.Velocity = Vector3.Zero;
                            enemy.Acceleration = Vector3.Zero;
                        }
                    }
                }
            }
        }

        protected virtual void UpdateZonesEffects() {
			// CanShoot is reset to true before any zone effect runs, so it stays true unless an
			// effect applied during this pass changes it.
			PlayerInstance.CanShoot = true;
            for (int i = 0; i < ZoneInstances.Count; i++)
            {
                GenericZone zone = ZoneInstances[i];
                if (PlayerInstance.HitCollision.CollideAgainst(zone.EffectArea))
                    zone.ApplyZoneEffect(null, PlayerInstance, null);

                for (int j = EnemyInstances.Count - 1; j >= 0; j--)
                {
                    BaseEnemy enemy = EnemyInstances[j];
                    if (enemy.Collision.CollideAgainst(zone.EffectArea))
                        zone.ApplyZoneEffect(enemy, null, null);
                }

                for (int j = 0; j < DestructibleObjectInstances.Count; j++)
                {
                    DestructibleObject destructible = DestructibleObjectInstances[j];
                    if (destructible.Collision.CollideAgainst(zone.EffectArea))
                        zone.ApplyZoneEffect(null, null, destructible);
                }

                // Explosing is copied into Exploded only after the player, the enemies and the
                // destructibles have all received this zone's effect.
                if (zone is Mine)
                {
                    ((Mine) zone).Exploded = ((Mine) zone).Explosing;
                }
            }
        }

        //Shield collision
        protected virtual void UpdateShieldCollisions() {
            
            // Each Shield item in the inventory is processed. A movable enemy is pushed using its
            // Weight against the player's Weight. Against an immovable enemy, the shield moves and
            // the enemy stays put. An EMP bullet sets the shield's heat to MAX_HEAT. Any other
            // enemy bullet that hits plays the impact sound and decrements
            // BA_ShieldBlock.NbBulletsNeededToBlock.
            if (PlayerInstance.ShieldActive)
            {
	            for (int i = 0; i < PlayerInstance.Inventory.ItemList.Count; i++)
	            {
	                if (PlayerInstance.Inventory.ItemList[i] is Shield)
	                {
	                    var shield = (Shield) PlayerInstance.Inventory.ItemList[i];
	                    for (int j = 0; j < EnemyInstances.Count; j++)
	                    {
	                        if (EnemyInstances[j].IsActive && !EnemyInstances[j].IsGhost)
	                        {
	                            if (EnemyInstances[j].IsMovable)
	                            {
	                                EnemyInstances[j].Collision.CollideAgainstMove(shield.ShieldCollision,
	                                                                               EnemyInstances[j].Weight,
	                                                                               PlayerInstance.Weight);
	                            }
	                            else
	                            {
	                                shield.ShieldCollision.CollideAgainstMove(EnemyInstances[j].Collision, 0, 1);
	                            }
	                        }
	                    }
	                    for (int j = 0; j < BulletInstances.Count; j++)
	                    {
	                        GenericBullet bullet = BulletInstances[j];
	                        var enemyBullet = bullet as EnemyBullet;
	                        if (enemyBullet != null)
	                        {
	                            if (enemyBullet.ManageCollision(shield))
	                            {
	                                if(bullet is EMPEnemyBullet) {
	                                    shield.CurrentHeat = GenericItem.MAX_HEAT;
	                                }else {
	                                    SP_Game.AudioManager.PlaySound("ShieldImpact");
	                                    BA_ShieldBlock.NbBulletsNeededToBlock--;
	                                }
	                            }
	                        }
	                    }
	                    
	                }
	            }
            }
        }

        protected virtual void UpdateVictoryConditions() {
            //Does nothing, is implemented in the sub classes
        }

        #endregion
    }
}
