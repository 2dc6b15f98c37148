/*
 * Runs the timed lighting and combat events of the gameplay screen, plus the popups and menus
 * shown around them. The lighting blink sequences advance each frame through UpdateNightMode or
 * UpdateAlert. Both share _nb_alert_blinks and _alert_timer, and they split on the sign of
 * _event_timer, so at most one of them acts on a given frame. A fixed pool of ten airstrikes and a
 * generator shield countdown tick only while the game is not paused, no dialog is open and the
 * level-completed screen is not shown. ComputeUnlockedItem builds a "Category/Key" string;
 * DisplayUnlockedItem parses it to fill the item popup and freezes the screen until
 * CloseUnlockedItem undoes each freeze. The pause and scoring menus map the hovered text to a
 * selection and recolor entries around one highlight sprite placed by SetSelectSpritePos.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Math;
using IxnoVik.Entities;
using Microsoft.Xna.Framework;
using DraleTor;
using IxnoVik.Entities.ItemManagement;
using IxnoVik.Entities.ItemManagement.Supplies;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.ItemManagement.Items;
using System.Collections.Generic;
using IxnoVik.Entities.Decor;
using IxnoVik.GraphicEngine;
using IxnoVik.HUD;
using Microsoft.Xna.Framework.Input;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities.Events;

namespace IxnoVik.Screens
{
    public partial class GameplayScreen : Screen
    {
        public static bool GHOST_MODE = false;
        /// <summary>
        /// ComputeUnlockedItem checks this first. When it is set, the key supply is shown even if a
        /// life part or a room item was also unlocked.
        /// </summary>
        public static bool UnlockKey = false;
        /// <summary>
        /// ComputeUnlockedItem checks this second, after UnlockKey and before any room item.
        /// </summary>
        public static bool UnlockLifePart = false;
        protected enum ScoreState
        {
            None,
            General,
            Exploits,
            TotalScore,
            ScoreLevels,
            Rank,
            Done,
            Wait
        };

        /// <summary>
        /// Steps the night-mode blink sequence, only while _event_timer is positive and the screen
        /// is not paused. Each time _alert_timer drops below zero, the current _nb_alert_blinks
        /// count selects one step and is lowered by one. Counts 6, 4 and 2 restore the map's own
        /// ambient and diffuse; counts 5, 3 and 1 scale them by the night coefficients. Started at
        /// 6, the steps hold for 0.75, 0.25, 0.25, 0.12 and 0.12 seconds, and the last step leaves
        /// the scene dim.
        /// </summary>
        public void UpdateNightMode()
        {
            if (_event_timer <= 0 || IsPaused)
                return;


            if (_nb_alert_blinks > 0)
            {
                // Frame time is subtracted once per call. Time left over below zero is not carried
                // into the next step, because each case assigns a fresh hold value.
                _alert_timer -= TimeManager.SecondDifference;

                if (_alert_timer < 0)
                {
                    switch (_nb_alert_blinks)
                    {
                        case 1:
                            {
                                // Night lighting scales only the RGB channels and forces alpha to
                                // 1. Every lighting change in this file assigns Ambient and
                                // Diffuse first and then calls UpdateAmbientAndDiffuse.
                                IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Ambient = new Microsoft.Xna.Framework.Vector4(
                                    _map.Ambient.X * NIGHT_AMBIENT_COEFF,
                                    _map.Ambient.Y * NIGHT_AMBIENT_COEFF,
                                    _map.Ambient.Z * NIGHT_AMBIENT_COEFF, 1);

                                IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Diffuse = new Microsoft.Xna.Framework.Vector4(
                                    _map.Diffuse.X * NIGHT_DIFFUSE_COEFF,
                                    _map.Diffuse.Y * NIGHT_DIFFUSE_COEFF,
                                    _map.Diffuse.Z * NIGHT_DIFFUSE_COEFF, 1);

                                IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateAmbientAndDiffuse();

                                // This is the final step: the count reaches zero, the hold is
                                // cleared, the scene stays at night levels and the player's own
                                // light is switched on.
                                _nb_alert_blinks--;
                                _alert_timer = 0;
                                PlayerInstance.ActiveLight(true);
                            }
                            break;

                        case 2:
                            // Even counts put back the map's unscaled values, so the scene flashes
                            // between normal and night lighting.
                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Ambient = _map.Ambient;
                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Diffuse = _map.Diffuse;
                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateAmbientAndDiffuse();

                            _nb_alert_blinks--;
                            _alert_timer = 0.12f;
                            break;

                        case 3:
                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Ambient = new Microsoft.Xna.Framework.Vector4(
                                _map.Ambient.X * NIGHT_AMBIENT_COEFF,
                                _map.Ambient.Y * NIGHT_AMBIENT_COEFF,
                                _map.Ambient.Z * NIGHT_AMBIENT_COEFF, 1);

                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Diffuse = new Microsoft.Xna.Framework.Vector4(
                                _map.Diffuse.X * NIGHT_DIFFUSE_COEFF,
                                _map.Diffuse.Y * NIGHT_DIFFUSE_COEFF,
                                _map.Diffuse.Z * NIGHT_DIFFUSE_COEFF, 1);

                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateAmbientAndDiffuse();
                            _nb_alert_blinks--;
                            _alert_timer = 0.12f;
                            break;

                        case 4:
                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Ambient = _map.Ambient;
                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Diffuse = _map.Diffuse;
                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateAmbientAndDiffuse();
                            _nb_alert_blinks--;
                            _alert_timer = 0.25f;
                            break;

                        case 5:
                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Ambient = new Microsoft.Xna.Framework.Vector4(
                                _map.Ambient.X * NIGHT_AMBIENT_COEFF,
                                _map.Ambient.Y * NIGHT_AMBIENT_COEFF,
                                _map.Ambient.Z * NIGHT_AMBIENT_COEFF, 1);


                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Diffuse = new Microsoft.Xna.Framework.Vector4(
                                _map.Diffuse.X * NIGHT_DIFFUSE_COEFF,
                                _map.Diffuse.Y * NIGHT_DIFFUSE_COEFF,
                                _map.Diffuse.Z * NIGHT_DIFFUSE_COEFF, 1);


                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateAmbientAndDiffuse();
                            _nb_alert_blinks--;
                            _alert_timer = 0.25f;
                            break;

                        case 6:
                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Ambient = _map.Ambient;
                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Diffuse = _map.Diffuse;
                            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateAmbientAndDiffuse();
                            _nb_alert_blinks--;
                            _alert_timer = 0.75f;
                            break;

                        default:
                            break;
                    }
                }
            }
            else
            {
                if (_event_timer < 0)
                {
                    IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Ambient = _map.Ambient;
                    IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Diffuse = _map.Diffuse;
                    IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateAmbientAndDiffuse();
                    _event_timer = 0;
                }
            }
        }

        /// <summary>
        /// Starts a red alert. The scene switches at once to a fixed red ambient with the map
        /// diffuse halved, and the warning sound plays. It then queues three blinks with a 0.4 s
        /// first hold. UpdateAlert plays these blinks out while _event_timer is not positive; if
        /// _event_timer is positive, UpdateNightMode consumes the same count instead, using its
        /// count 3, 2 and 1 steps.
        /// </summary>
        public void LaunchAlert()
        {
            _nb_alert_blinks = 3;
            _alert_timer = 0.4f;

            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Ambient = new Microsoft.Xna.Framework.Vector4(0.7f, 0, 0, 1);

            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Diffuse = new Microsoft.Xna.Framework.Vector4(
                _map.Diffuse.X * 0.5f,
                _map.Diffuse.Y * 0.5f,
                _map.Diffuse.Z * 0.5f, 1);


            IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateAmbientAndDiffuse();
            SP_Game.AudioManager.PlaySound("Event_Warning_01");
        }

        /// <summary>
        /// Plays the alert blinks queued by LaunchAlert. It does nothing during a night event, when
        /// no blinks remain, or while paused.
        /// </summary>
        protected void UpdateAlert()
        {
            if (_event_timer > 0 || _nb_alert_blinks == 0 || IsPaused)
                return;

            _alert_timer -= TimeManager.SecondDifference;

            if (_alert_timer < 0)
            {
                // The count is lowered before the parity test. From LaunchAlert's 3 the steps are
                // 2 (map lighting for 0.2 s), 1 (red for 0.4 s) and 0 (map lighting), after which
                // the guard stops further work. Reaching zero, which is even, always restores the
                // map's normal lighting.
                _nb_alert_blinks--;
                if (_nb_alert_blinks % 2 == 0)
                {
                    IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Ambient = _map.Ambient;
                    IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Diffuse = _map.Diffuse;
                    IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateAmbientAndDiffuse();
                    _alert_timer = 0.2f;
                }
                else
                {
                    // Odd counts reapply the same red ambient and halved diffuse that LaunchAlert
                    // sets.
                    IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Ambient = new Microsoft.Xna.Framework.Vector4(0.7f, 0, 0, 1);
                    IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.Diffuse = new Microsoft.Xna.Framework.Vector4(
                        _map.Diffuse.X * 0.5f,
                        _map.Diffuse.Y * 0.5f,
                        _map.Diffuse.Z * 0.5f, 1);
                    IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateAmbientAndDiffuse();
                    _alert_timer = 0.4f;
                }
            }
        }

        /// <summary>
        /// Fills a pool of ten reusable AirStrike objects bound to this screen. LaunchAirstrike
        /// scans exactly ten slots, so this must run before any launch, and the pool must keep at
        /// least ten entries.
        /// </summary>
        protected virtual void InitAirstrikes()
        {
            _airstrikes = new List<AirStrike>(10);
            for (int i = 0; i < 10; i++)
            {
                _airstrikes.Add(new AirStrike(this));
            }
        }

        /// <summary>
        /// Advances every pooled airstrike by the frame time and counts down the shared
        /// AirStrike.AirStrikePositions timers. It skips all of this while paused, while a dialog
        /// box is open or on the level-completed screen, so strikes freeze together with the game.
        /// </summary>
        protected void UpdateAirstrikes()
        {
            if (IsPaused || SP_Game.HUDManager.DialogBox.IsOpen || _is_in_level_completed_screen)
                return;

            float ddt = TimeManager.SecondDifference;
            for (int i = 0; i < _airstrikes.Count; i++)
            {
                _airstrikes[i].Update(ddt);
            }

            for (int i = 0; i < AirStrike.AirStrikePositions.Count; i++)
            {
                // Only positive timers are lowered, so each one stops once it reaches zero or
                // below. It can end up to one frame's time below zero.
                if (AirStrike.AirStrikePositions[i].Timer > 0)
                    AirStrike.AirStrikePositions[i].Timer -= ddt;
            }
        }

        /// <summary>
        /// Empties the position list first; that list is static and not tied to this screen
        /// instance. It then destroys and removes every pooled strike. Afterwards LaunchAirstrike
        /// finds no slots until InitAirstrikes runs again.
        /// </summary>
        protected void DestroyAirstrikes()
        {
            AirStrike.AirStrikePositions.Clear();

            for (int i = 0; i < _airstrikes.Count; i++)
            {
                _airstrikes[i].Destroy();
            }
            _airstrikes.Clear();
        }

        /// <summary>
        /// Starts a strike of the given type in the first pool slot whose IsUsed is false. When all
        /// ten slots are busy the request is dropped without any error; for example, an eleventh
        /// launch while ten strikes are running does nothing.
        /// </summary>
        public void LaunchAirstrike(AirStrike.AS_Type type)
        {
            int i = 0;
            i = 0;

            for (; i < 10; i++)
            {
                if (_airstrikes[i].IsUsed == false)
                    break;
            }

            if (i >= 10)
                return;

            _airstrikes[i].Initialize(type);

        }

        /// <summary>
        /// Turns on the shield of every destructible object that has one and restarts the
        /// countdown. A second call overwrites the remaining time rather than adding to it: with 3
        /// s left, a call with 5 leaves 5 s.
        /// </summary>
        public void ActivateGeneratorShields(float time)
        {
            _shield_timer = time;
            for (int i = 0; i < DestructibleObjectInstances.Count; i++)
            {
                if (DestructibleObjectInstances[i].Shield != null)
                {
                    DestructibleObjectInstances[i].ActiveShield(true);
                }
            }
        }

        /// <summary>
        /// Counts the shield time down under the same pause rules as the airstrikes. Because the
        /// outer check requires a positive timer, the shutdown loop runs once per activation, when
        /// the time first crosses zero, and it turns every shield off.
        /// </summary>
        private void UpdateGeneratorShields()
        {
            if (IsPaused || SP_Game.HUDManager.DialogBox.IsOpen || _is_in_level_completed_screen)
                return;
            if (_shield_timer > 0)
            {
                _shield_timer -= TimeManager.SecondDifference;

                if (_shield_timer <= 0)
                {
                    _shield_timer = 0;
                    for (int i = 0; i < DestructibleObjectInstances.Count; i++)
                    {
                        if (DestructibleObjectInstances[i].Shield != null)
                        {
                            DestructibleObjectInstances[i].ActiveShield(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the unlocked-item popup described by UnlockedItemDisplay, a "Category/Key" string
        /// built by ComputeUnlockedItem; an empty string means there is nothing to show. Before
        /// filling the windows it freezes the game: the player's acceleration is zeroed, controls,
        /// the screen, particles and sound effects are paused, and _unlocked_popup is set.
        /// CloseUnlockedItem reverses each of these steps.
        /// </summary>
        public void DisplayUnlockedItem()
        {
            if (UnlockedItemDisplay == "")
                return;

            if (ExitGate != null)
                ExitGate.StopFallSound();

            PlayerInstance.Acceleration = new Microsoft.Xna.Framework.Vector3(0);
            FreezeControl = true;
            PauseThisScreen();
            IxnoVik.GraphicEngine.RenderManager.Instance.FreezeParticle = true;
            SP_Game.AudioManager.PauseSFX();
            _unlocked_popup = true;


            // Splitting "Upgrades/Upgrade_Mirror" gives tmp[1] = "Upgrade_Mirror". That key serves
            // as the localized resource name, as the base of the "_Desc" resource and as the item
            // lookup name.
            string[] tmp = UnlockedItemDisplay.Split('/');
            HUD_Sprite item_win = null;

            SP_Game.HUDManager.GetWindow("Description_Title", ref item_win);
            item_win.SetText(Locales.Strings.ResourceManager.GetString(tmp[1], Locales.Strings.Culture));

            SP_Game.HUDManager.GetWindow("Description_Text", ref item_win);
            // The description resource is a format string whose {0} receives
            // RepairKit.NbLivesRepaired. The equipment branch below may replace this text.
            item_win.SetText(String.Format(Locales.Strings.ResourceManager.GetString(tmp[1] + "_Desc", Locales.Strings.Culture), RepairKit.NbLivesRepaired));

            // The category is picked by substring tests on the whole string, in this order. A
            // string that matches none of the three keeps the texts set above and still opens the
            // popup windows.
            if (UnlockedItemDisplay.Contains("Equipements"))
            {
                SP_Game.HUDManager.LoadTexture("Equipements/Equipments_Sheet");
                SP_Game.HUDManager.SwitchTexture("Item_Icon", "Equipements/Equipments_Sheet");

                SP_Game.HUDManager.GetWindow("Item_Icon", ref item_win);
                // Equipment icons are looked up by tmp[1] because the "Equipements/" prefix is 12
                // characters long, unlike the 9-character prefixes that Substring(9) strips in the
                // other two branches.
                GenericItem.GetEquipmentUV(tmp[1], ref item_win.DrawableBatch.UV);
                item_win.AddScalePulsation(0.5f, 1.0f, 1.2f, false);


                SP_Game.HUDManager.GetWindow("Description_Text", ref item_win);
                GenericItem item = GlobalDatas.Instance.CurrentDatas.GetItemByName(tmp[1]);
                // Only items with a positive cooldown get this second formatting pass, with the
                // cooldown as {0} instead of the repair count.
                if (item.Cooldown > 0)
                {
                    item_win.SetText(String.Format(Locales.Strings.ResourceManager.GetString(tmp[1] + "_Desc", Locales.Strings.Culture), item.Cooldown));
                }
            }
            else if (UnlockedItemDisplay.Contains("Upgrades"))
            {
                SP_Game.HUDManager.LoadTexture("Upgrades/Upgrades_Sheet");
                SP_Game.HUDManager.SwitchTexture("Item_Icon", "Upgrades/Upgrades_Sheet");

                SP_Game.HUDManager.GetWindow("Item_Icon", ref item_win);
                // Substring(9) drops the 9-character "Upgrades/" prefix; for example,
                // "Upgrades/Upgrade_Turret" becomes "Upgrade_Turret".
                GenericUpgrade.GetUpgradeUV(UnlockedItemDisplay.Substring(9), ref item_win.DrawableBatch.UV);
                item_win.AddScalePulsation(0.5f, 1.0f, 1.2f, false);


                // The required-equipment title is shown up front. The default case hides it again
                // for upgrades with no matching equipment.
                SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref item_win);
                item_win.Visible = true;

                // Maps each upgrade key to the localized name of the equipment it needs, shown in
                // the Required_Equip window.
                switch (tmp[1])
                {
                    case "Upgrade_BarrelRoll":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref item_win);
                        item_win.SetText(Locales.Strings.Equipment_Barrel_Roll);
                        item_win.Visible = true;
                        break;

                    case "Upgrade_CircleAttack":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref item_win);
                        item_win.SetText(Locales.Strings.Equipment_CircleAttack);
                        item_win.Visible = true;
                        break;

                    case "Upgrade_Drones":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref item_win);
                        item_win.SetText(Locales.Strings.Equipment_Shooting_Drones);
                        item_win.Visible = true;
                        break;

                    case "Upgrade_FlameThrower":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref item_win);
                        item_win.SetText(Locales.Strings.Equipment_Flame_Thrower);
                        item_win.Visible = true;
                        break;

                    case "Upgrade_Mirror":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref item_win);
                        item_win.SetText(Locales.Strings.Equipment_Shield);
                        item_win.Visible = true;
                        break;

                    case "Upgrade_Multishot":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref item_win);
                        item_win.SetText(Locales.Strings.Equipment_Multi_Shoot);
                        item_win.Visible = true;
                        break;

                    case "Upgrade_Turret":
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref item_win);
                        item_win.SetText(Locales.Strings.Equipment_Turret);
                        item_win.Visible = true;
                        break;

                    default:
                        SP_Game.HUDManager.GetWindow("Required_Equip", ref item_win);
                        item_win.Visible = false;
                        SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref item_win);
                        item_win.Visible = false;
                        break;
                }

            }
            else if (UnlockedItemDisplay.Contains("Supplies"))
            {
                SP_Game.HUDManager.LoadTexture("Supplies/Supplies_Sheet");
                SP_Game.HUDManager.SwitchTexture("Item_Icon", "Supplies/Supplies_Sheet");

                SP_Game.HUDManager.GetWindow("Item_Icon", ref item_win);
                // "Supplies/" is also 9 characters, so Substring(9) yields, for instance,
                // "Supply_Key".
                GenericSupply.GetSupplyUV(UnlockedItemDisplay.Substring(9), ref item_win.DrawableBatch.UV);
                item_win.AddScalePulsation(0.5f, 1.0f, 1.2f, false);
            }

            SP_Game.HUDManager.GetWindow("A_Item", ref item_win);
            item_win.Visible = true;

            SP_Game.HUDManager.OpenWindow("Item_Description");
            SP_Game.HUDManager.OpenWindow("Item_Icon");
            SP_Game.HUDManager.OpenWindow("Description_Text");
            SP_Game.HUDManager.OpenWindow("Description_Title");
        }

        /// <summary>
        /// Reverses the freeze applied by DisplayUnlockedItem and closes its windows. The
        /// required-equipment entries are hidden explicitly because only the upgrade branch sets
        /// them visible and no other branch hides them. Without this, a later equipment or supply
        /// popup would still show them.
        /// </summary>
        protected void CloseUnlockedItem()
        {
            _unlocked_popup = false;
            FreezeControl = false;
            this.UnpauseThisScreen();
            IxnoVik.GraphicEngine.RenderManager.Instance.FreezeParticle = false;
            SP_Game.AudioManager.ResumeSFX();

            HUD_Sprite item_win = null;


            SP_Game.HUDManager.CloseWindow("A_Item");
            SP_Game.HUDManager.CloseWindow("Item_Description");
            SP_Game.HUDManager.CloseWindow("Item_Icon");
            SP_Game.HUDManager.CloseWindow("Description_Text");
            SP_Game.HUDManager.CloseWindow("Description_Title");
            SP_Game.HUDManager.GetWindow("Required_Equip", ref item_win);
            item_win.Visible = false;
            SP_Game.HUDManager.GetWindow("Required_Equip_Title", ref item_win);
            item_win.Visible = false;
        }

        /// <summary>
        /// Chooses what the unlocked-item popup will show. Stage7Screen yields the empty string,
        /// which makes DisplayUnlockedItem return at once. Otherwise the first match wins: key,
        /// then life part, then a room item whose name contains "Upgrade" or "Equipment", which
        /// gets the category prefix that DisplayUnlockedItem later splits on. If nothing matches,
        /// UnlockedItemDisplay keeps its previous value.
        /// </summary>
        private void ComputeUnlockedItem()
        {
            if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
            {
                UnlockedItemDisplay = "";
                return;
            }

            if (UnlockKey)
            {
                UnlockedItemDisplay = "Supplies/Supply_Key";
            }
            else if (UnlockLifePart)
            {
                UnlockedItemDisplay = "Supplies/Supply_LifePart";
            }
            else if (RoomWaves.UnlockedItem.Contains("Upgrade"))
            {
                UnlockedItemDisplay = "Upgrades/" + RoomWaves.UnlockedItem;
            }
            else if (RoomWaves.UnlockedItem.Contains("Equipment"))
            {
                UnlockedItemDisplay = "Equipements/" + RoomWaves.UnlockedItem;
            }
        }

        /// <summary>
        /// Sizes and places the highlight sprite behind a menu entry from the text's size measured
        /// in HUD_Font_14. The scale is that size divided by 10. For example, text measuring 95x20
        /// pads to 100x20 and gives a scale of (10, 2).
        /// </summary>
        protected void SetSelectSpritePos(HUD_Sprite sprite)
        {
            var sprite_size = HUDManager.HUD_Font_14.MeasureString(sprite.Text);
            sprite_size.X += 5;
            // With Russian text enabled, the highlight is 5 units shorter.
            if (HUDManager.RUSSIAN_ON)
            {
                sprite_size.Y -= 5;
            }
            _select_sprite.Visible = true;
            _select_sprite.Scale = sprite_size / 10;
            // Centered text keeps the sprite's X and lowers Y by 0.32 of the height. Left-aligned
            // text shifts X by half the padded width and Y by 0.82 of the height: a 100x20 entry
            // at (200, 50) puts the highlight at (250, 66.4). Both cases sit at camera Z plus 10.
            if (sprite.TextCentered)
            {
                _select_sprite.RealPosition = new Microsoft.Xna.Framework.Vector3(sprite.RealPosition.X, sprite.RealPosition.Y + sprite_size.Y * 0.32f, Renderer.Camera.Z + 10);
            }
            else
            {
                _select_sprite.RealPosition = new Microsoft.Xna.Framework.Vector3(sprite.RealPosition.X + sprite_size.X * 0.5f, sprite.RealPosition.Y + sprite_size.Y * 0.82f, Renderer.Camera.Z + 10);
            }
        }

        /// <summary>
        /// Tests the pause entries under the mouse in a fixed order and acts only on the first
        /// visible one that is hovered. It turns that entry black, moves the highlight to it, turns
        /// the other entries of its group white and records the choice, playing MenuMove only when
        /// the choice changes. It returns false when the cursor is over none of them, leaving
        /// colors and selection unchanged.
        /// </summary>
        private bool RefreshPauseMouseControl()
        {
            HUD_Sprite current = null;

            // Selection indexes: ResumeGame is 0, RestartRoom is 1, MainMenu is 2 or 3, and
            // ArcadeOption is 3.
            SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref current);
            if (current.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(current))
            {
                current.TextColor = Microsoft.Xna.Framework.Color.Black;
                SetSelectSpritePos(current);
                SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                if (_current_pause_option != 1)
                {
                    _current_pause_option = 1;
                    SP_Game.AudioManager.PlaySound("MenuMove");
                }
                return true;
            }

            SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref current);
            if (current.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(current))
            {
                current.TextColor = Microsoft.Xna.Framework.Color.Black;
                SetSelectSpritePos(current);
                SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                // MainMenu is index 2 in arcade mode. It is also 2 when difficulty is at most
                // Normal, the mode is neither BonusRoom nor NoobRoom, and _have_items is set.
                // Otherwise it takes 3, the index ArcadeOption also uses.
                if (ItemChoiceScreen.ARCADE_MODE || (GlobalDatas.Instance.CurrentDatas.Difficulty <= Difficulty.Normal && GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom && GlobalDatas.GetCurrentGameMode() != GameMode.NoobRoom && _have_items == true))
                {
                    if (_current_pause_option != 2)
                    {
                        _current_pause_option = 2;
                        SP_Game.AudioManager.PlaySound("MenuMove");
                    }
                }
                else
                {
                    if (_current_pause_option != 3)
                    {
                        _current_pause_option = 3;
                        SP_Game.AudioManager.PlaySound("MenuMove");
                    }
                }

                return true;
            }

            SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref current);
            if (current.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(current))
            {
                SetSelectSpritePos(current);
                current.TextColor = Microsoft.Xna.Framework.Color.Black;
                SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                if (_current_pause_option != 0)
                {
                    _current_pause_option = 0;
                    SP_Game.AudioManager.PlaySound("MenuMove");
                }
                return true;
            }

            SP_Game.HUDManager.GetWindow("Pause_ArcadeOption", ref current);
            if (current.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(current))
            {
                current.TextColor = Microsoft.Xna.Framework.Color.Black;
                SetSelectSpritePos(current);
                SP_Game.HUDManager.GetWindow("Pause_RestartRoom", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                SP_Game.HUDManager.GetWindow("Pause_MainMenu", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                SP_Game.HUDManager.GetWindow("Pause_ResumeGame", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;
                if (_current_pause_option != 3)
                {
                    _current_pause_option = 3;
                    SP_Game.AudioManager.PlaySound("MenuMove");
                }

                return true;
            }
            // The confirmation pair sets _back_to_main instead of the option index, and each
            // recolors only the other.
            SP_Game.HUDManager.GetWindow("Pause_Confirm_Yes", ref current);
            if (current.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(current))
            {
                if (_back_to_main != true)
                {
                    _back_to_main = true;
                    SP_Game.AudioManager.PlaySound("MenuMove");
                }
                current.TextColor = Microsoft.Xna.Framework.Color.Black;
                SetSelectSpritePos(current);
                SP_Game.HUDManager.GetWindow("Pause_Confirm_No", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;

                return true;
            }

            SP_Game.HUDManager.GetWindow("Pause_Confirm_No", ref current);
            if (current.Visible && SP_Game.CustomInputManager.IsMouseCursorOverText(current))
            {
                if (_back_to_main != false)
                {
                    _back_to_main = false;
                    SP_Game.AudioManager.PlaySound("MenuMove");
                }
                current.TextColor = Microsoft.Xna.Framework.Color.Black;
                SetSelectSpritePos(current);
                SP_Game.HUDManager.GetWindow("Pause_Confirm_Yes", ref current);
                current.TextColor = Microsoft.Xna.Framework.Color.White;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps the mouse to the score-screen choices and returns whether any of them is hovered.
        /// Unlike the pause menu, every entry is tested with no early return, so when hovered
        /// regions overlap the later test wins. Windows that GetWindow leaves null are skipped.
        /// </summary>
        protected bool RefreshScoringMouseControls()
        {
            bool found = false;
            // Arcade here means arcade mode outside boss rush, that is, with BOSS_RUSH_LEVEL
            // negative. It reverses what Continue and Retry mean for _retry.
            bool arcade = ItemChoiceScreen.ARCADE_MODE && ItemChoiceScreen.BOSS_RUSH_LEVEL < 0;
            HUD_Sprite current = null;

            SP_Game.HUDManager.GetWindow("Continue", ref current);
            if (current != null &&
                current.Visible &&
                SP_Game.CustomInputManager.IsMouseCursorOverText(current))
            {
                _current_pause_option = 0;
                // In arcade mode, hovering Continue sets _retry to true; in normal mode it sets it
                // to false, and Retry does the reverse.
                _retry = arcade;
                found = true;
            }
            SP_Game.HUDManager.GetWindow("Retry", ref current);
            if (current != null &&
                current.Visible &&
                SP_Game.CustomInputManager.IsMouseCursorOverText(current))
            {
                _current_pause_option = 1;
                _retry = !arcade;
                found = true;
            }
            if (arcade)
            {
                // LeaderboardsOption is considered only in arcade mode, and it always clears
                // _retry.
                SP_Game.HUDManager.GetWindow("LeaderboardsOption", ref current);
                if (current != null &&
                    current.Visible &&
                    SP_Game.CustomInputManager.IsMouseCursorOverText(current))
                {
                    _current_pause_option = 2;
                    _retry = false;
                    found = true;
                }
            }
            // Recoloring and the highlight move happen only outside arcade mode. The entry that
            // matches _retry turns black and gets the highlight, and the other turns white. For
            // example, hovering Retry sets _retry to true, so Retry turns black with the highlight
            // and Continue turns white.
            if (found && !arcade)
            {
                SP_Game.HUDManager.GetWindow("Continue", ref current);
                current.TextColor = _retry ? Microsoft.Xna.Framework.Color.White : Microsoft.Xna.Framework.Color.Black;
                if (!_retry)
                {
                    SetSelectSpritePos(current);
                }
                SP_Game.HUDManager.GetWindow("Retry", ref current);
                current.TextColor = !_retry ? Microsoft.Xna.Framework.Color.White : Microsoft.Xna.Framework.Color.Black;
                if (_retry)
                {
                    SetSelectSpritePos(current);
                }
            }

            return found;
        }
    }
}
