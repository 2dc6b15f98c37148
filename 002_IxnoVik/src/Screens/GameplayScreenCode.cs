/*
 * Runs part of a gameplay screen. It preloads the models a level will need and drives the
 * per-frame update. The preload methods each read a source list: the enemy types in
 * RoomWaves.Waves, or the icons of the player's inventory items. For each one they add models to
 * _preload_models, all placed at (100,0,0). CustomActivity runs each frame in a fixed order:
 * boss-rush timing, camera, then the ship's arrival sequence from UpdateIncoming. While the
 * arrival runs, the rest of the frame is skipped. After it ends, the frame runs alert, night mode,
 * intro and music, then a game-over check, then gameplay updates.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall.Graphics;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Math;
using IxnoVik;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities;
using IxnoVik.Entities.Enemies;
using NorroLor;
using System.Linq;
using IxnoVik.GraphicEngine;
using EasyPak;

namespace IxnoVik.Screens
{
	public partial class GameplayScreen
	{
		/// <summary>
		/// Load models of the enemies that will be used for preload in the level
		/// </summary>
		public void PreloadEnemies()
		{
			//Preload enemies
			IxnoVik.Entities.Bullets.EnemyBullet.Preload();
			// The item and invincibility bonus models are added before any wave is read, so they
			// are preloaded whatever enemies the level has. Unlike the enemy models, they are
			// rotated by PiOver2 about X and use the overload without _enemies_content.
			_preload_models.Add(RenderManager.Instance.AddModel("Models/Meshes/Xp_item", RenderManager.MaterialType.Default,
				new Vector3(100, 0, 0), new Vector3(MathHelper.PiOver2, 0, 0), new Vector3(1)));
			_preload_models.Add(RenderManager.Instance.AddModel("Models/Meshes/Bonus_Invincible", RenderManager.MaterialType.Default,
				new Vector3(100, 0, 0), new Vector3(MathHelper.PiOver2, 0, 0), new Vector3(1)));
			// Records each enemy type already handled, so the models for a type are added only
			// once. For waves Chase, Chase, Quadra, the Chase models are added once and the Quadra
			// model once.
			List<string> Enemies = new List<string>();
			for (int i = 0; i < RoomWaves.Waves.Count; i++) {
				bool alreadyExists = false;
				for (int j = 0; j < Enemies.Count; j++) {
					// String == is ordinal and case-sensitive, so "chase" and "Chase" count as
					// different types. A type that matches no case below is still recorded but
					// adds no model.
					if (RoomWaves.Waves[i].EnemyType == Enemies[j])
					{
						alreadyExists = true;
						break;
					}
				}

				if (!alreadyExists) {
					Enemies.Add(RoomWaves.Waves[i].EnemyType);
					// Deduplication is by type name, not by model path. Two types that share a
					// model, such as Kamikaze and Twin, or Pounder and Event_AirStrike with Trap,
					// each add their own copy.
					switch (RoomWaves.Waves[i].EnemyType) {
						//Enemies
						case "Chase":
							// Enemy models pass _enemies_content as the content source. The item
							// models above and the rocks under Event_AirStrike use the overload
							// without it.
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_sep", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));

							break;
						case "EliteChase":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Elite_Chase", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Quadra":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Quadra", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Crawler":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Crawler", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Dodge":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_dodge", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Shoot":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_shooter", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "MissileLauncher":
							// MissileLauncher needs two models, the missile and the launcher, so
							// both are added under the one type.
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Missile", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Missile_Launcher", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Grapin":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Grapin", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/EffectZone", RenderManager.MaterialType.Default,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Turret":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Turret", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Turret_Ray", RenderManager.MaterialType.Default,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Shield":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Shield_Dash", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Shield_Enemy", RenderManager.MaterialType.Default,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Butterfly":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Butterfly", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							// Butterfly also preloads QuadrupleEnemyBullet, just as Tanker_Shoot
							// and EMP_Shield below preload their own bullet types. EnemyBullet
							// itself is preloaded at the top for every level.
							IxnoVik.Entities.Bullets.QuadrupleEnemyBullet.Preload();
							break;
						case "Snake":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Snake_Head", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Snake_Tail", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Snake_Segment", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "SI_Bomb":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Invader_Bomb", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "SI_Freeze":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Invader_EMP", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Disloker":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Disloker", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "EMP_Disloker":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Disloker_EMP", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Pounder":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Ponder", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Trap", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Tanker":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Healer_Saw", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Tanker_Shoot":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Healer_Shoot", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							IxnoVik.Entities.Bullets.TankerEnemyBullet.Preload();
							break;
						case "Kamikaze":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Kamikaze", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "ShootTriple":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Shooter_Triple", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "ArmoredChase":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_armored", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Twin":
							// Twin also adds the Kamikaze model. If the waves also hold
							// "Kamikaze", that model is added a second time.
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Kamikaze", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Twin", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "EMP_Shield":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/EMP_Shield", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Sphere_EMPShield", RenderManager.MaterialType.Default,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							IxnoVik.Entities.Bullets.EMPEnemyBullet.Preload();
							break;
						case "Triangle":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Triangle_Shield", RenderManager.MaterialType.Default,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Triangle", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Energy":
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Energy_Enemy", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
						case "Event_AirStrike":
							// Event_AirStrike adds three destructible-object models with the
							// default content source. It also adds a trap and three barrels from
							// _enemies_content.
							_preload_models.Add(RenderManager.Instance.AddModel("Models/DestructibleObjects/Rock1", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1)));
							_preload_models.Add(RenderManager.Instance.AddModel("Models/DestructibleObjects/Rock2", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1)));
							_preload_models.Add(RenderManager.Instance.AddModel("Models/DestructibleObjects/Stalactite", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1)));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Trap", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Explosive_Barrel", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/Slow_Barrel", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							_preload_models.Add(RenderManager.Instance.AddModel("Enemies/EMP_Barrel", RenderManager.MaterialType.EnnemyLambert,
								new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1), _enemies_content));
							break;
					}
				}
			}
		}

		/// <summary>
		/// Adds models for each inventory item by matching its Icon string. Items with no matching
		/// case add nothing. Unlike PreloadEnemies there is no check for duplicates, so two items
		/// with the same icon add the models twice.
		/// </summary>
		public void PreloadWeapons()
		{
			for (int i = 0; i < PlayerInstance.Inventory.ItemList.Count; i++) {
				switch (PlayerInstance.Inventory.ItemList[i].Icon) {
					//Items
					case "Equipment_Mine":
						_preload_models.Add(RenderManager.Instance.AddModel("Models/Weapons/Object_Mine", RenderManager.MaterialType.Default,
							new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1)));
						_preload_models.Add(RenderManager.Instance.AddModel("Models/Weapons/Mine_Zone", RenderManager.MaterialType.Default,
							new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1)));
						break;
					case "Equipment_Turret":
						_preload_models.Add(RenderManager.Instance.AddModel("Models/Weapons/Object_Turret", RenderManager.MaterialType.Default,
							new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1)));
						_preload_models.Add(RenderManager.Instance.AddModel("Models/Weapons/Turret_Hero_Zone", RenderManager.MaterialType.Default,
							new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1)));
						break;
					case "Equipment_EMP_Bomb":
						// The EMP wave is added with zero rotation and zero scale, unlike the
						// other weapon models, which use scale 1.
						_preload_models.Add(RenderManager.Instance.AddModel("Models/Weapons/EMP_Wave", RenderManager.MaterialType.Default,
							new Vector3(100, 0, 0), Vector3.Zero, Vector3.Zero));
						break;
				}
			}
		}

		/// <summary>
		/// Per-frame update. The order matters: the arrival sequence and the game-over check each
		/// return early, so everything after them waits until they pass.
		/// </summary>
		public void CustomActivity(bool firstTimeCalled)
		{
			// The boss-rush timer only runs when BOSS_RUSH_LEVEL is 0 or more and the game is
			// neither paused nor frozen. SecondDifference is divided by TimeFactor, so the timer
			// counts unscaled time: with TimeFactor 0.5, a step of 0.008 adds 0.016.
			if (ItemChoiceScreen.BOSS_RUSH_LEVEL >= 0 && !IsPaused && !FreezeControl) {
				GlobalDatas.Instance.BossRushTimer += TimeManager.SecondDifference / (float)TimeManager.TimeFactor;
				ScoreManager.UpdateScore();
			}
			// The camera updates before the arrival check, so it keeps moving while the ship is
			// teleporting in.
			UpdateCameraPosition();

			// While UpdateIncoming returns true, alerts, music, the game-over check, collisions
			// and all other gameplay updates are skipped for the frame.
			if (UpdateIncoming(firstTimeCalled))
				return;

			UpdateAlert();
			UpdateNightMode();
			UpdateIntro();
			UpdateMusic();

            // Game over fires only when lives are 0 or fewer and the level-completed screen is not
            // showing. Returning stops the remaining updates for that frame.
            if (PlayerInstance.NbLifes <= 0 && !_is_in_level_completed_screen) 
            {
                GameOver();
                return;
            }

            // The count of active grapin enemies is set to zero every frame, before the update
            // calls below run.
            GrapinEnemy.NbActiveGrapinEnemies = 0;

            UpdatePlayerControl();
            UpdateAirstrikes();
            UpdateCollisions();
            UpdateGeneratorShields();
            UpdateSpawnerMode();
            UpdateVictoryConditions();
            UpdateEnvironementMovements(TimeManager.SecondDifference);

            if (_is_in_level_completed_screen)
                UpdateScoreDisplay();

            // The time before exit only grows while the wave manager is paused and the intro timer
            // has run out.
            if (WaveManager.Pause && _intro_timer <= 0f)
                RoomWaves.TimeBeforeExitAvailable += TimeManager.SecondDifference;

			// The audio listener follows the player, placed 5 units above on Y.
			SP_Game.AudioManager.ListenerPosition = PlayerInstance.Position + new Vector3(0, 5, 0);
		}

		/// <summary>
		/// Fades the music out as _fade_music_timer counts down, with volume = timer / 3. A
		/// 3-second timer fades from 1 to 0; at 1.5 seconds left the volume is 0.5. When the timer
		/// goes below zero it is clamped to 0 and the volume is set to 0.
		/// </summary>
		private void UpdateMusic()
		{
			if (_fade_music_timer > 0) {
				_fade_music_timer -= TimeManager.SecondDifference;
				if (_fade_music_timer < 0) {
					_fade_music_timer = 0f;
					SP_Game.AudioManager.SetMusicVolume(0);
				}
				else {
					SP_Game.AudioManager.SetMusicVolume(_fade_music_timer / 3);
				}
			}
		}

		/// <summary>
		/// Returns true while the ship's arrival is in progress, which tells CustomActivity to skip
		/// the rest of the frame. On the first call the ship is hidden and shrunk to 0.1, and
		/// _incoming_tp is set. The sequence then has up to three phases: count down
		/// _incoming_timer, grow the ship until one second after beginTime, and finally set the
		/// full scale and clear the flag.
		/// </summary>
		private bool UpdateIncoming(bool first_time)
		{
			if (first_time) {
				PlayerInstance.ShipModel.Visible = false;
				PlayerInstance.ShipModel.Scale_X = 0.1f;
				PlayerInstance.ShipModel.Scale_Y = 0.1f;
				PlayerInstance.ShipModel.Scale_Z = 0.1f;
				_incoming_tp = true;
			}

			if (_incoming_tp) {
				// Countdown phase. On the frame the timer drops below zero, the ship is shown and
				// the teleport particles play 0.5 below the ship on Z. That frame still returns
				// true. Visible is only set back to true inside this branch.
				if (_incoming_timer > 0) {
					_incoming_timer -= TimeManager.SecondDifference;
					if (_incoming_timer < 0) {
						PlayerInstance.ShipModel.Visible = true;
						if (_teleport_particles != null)
							_teleport_particles.Play(PlayerInstance.Position - Vector3.UnitZ * 0.5f);
						_incoming_timer = 0;
					}
					return true;
				}
				// Grow phase, using time since beginTime. For example, 0.4 seconds elapsed gives
				// scale 0.4, or 0.8 in FredMode. Elapsed time also counts the countdown, so if the
				// countdown lasts past one second after beginTime, this phase is skipped.
				if ((float)TimeManager.CurrentTime - beginTime < 1.0f) {//Wait 1 second before pop
					float zoom = Math.Min(1f, (float)TimeManager.CurrentTime - beginTime);
					if (PlayerInstance.FredMode) {
						zoom *= 2;
					}
					PlayerInstance.ShipModel.Scale_X = zoom;
					PlayerInstance.ShipModel.Scale_Y = zoom;
					PlayerInstance.ShipModel.Scale_Z = zoom;
					return true;
				}
				// Final phase: the full scale is 2 in FredMode and 1 otherwise. The player's
				// particle effect plays and the flag clears. This frame returns false, so the
				// normal update continues in the same frame.
				float zoom2 = PlayerInstance.FredMode ? 2 : 1;
				PlayerInstance.ShipModel.Scale_X = zoom2;
				PlayerInstance.ShipModel.Scale_Y = zoom2;
				PlayerInstance.ShipModel.Scale_Z = zoom2;
				PlayerInstance.PlayParticle();
				_incoming_tp = false;
			}

			return false;
		}
	}
}
