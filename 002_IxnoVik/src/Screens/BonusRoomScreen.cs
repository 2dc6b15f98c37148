/*
 * Runs a timed bonus room in which the player, switched to Fred mode, picks up barrels, carries
 * them, and scores each one that touches the exit gate, counted by size. Initialize builds the
 * wave objects, and AddToManagers then calls CustomInitialize, which reshapes the HUD and, in the
 * room whose background is "Bonus_Room_4", binds three switches that spawn new barrels. The
 * UpdateIntro override plays the intro dialog, gathers the room's barrels into _barrels and pans
 * the camera. After that, each Activity call runs CustomActivity's per-frame updates until the
 * countdown ends the room. GameOver then builds a score window that UpdateScoreDisplay reveals
 * step by step, and UpdateControls credits money or restarts when the player confirms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using System.Xml.Serialization;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using System.Diagnostics;
using IxnoVik.Locales;
using IxnoVik.Entities;
using IxnoVik.Factories;
using IxnoVik.GlobalDataClasses;
using IxnoVik.HUD;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.BonusActions;
using IxnoVik.GraphicEngine;





namespace IxnoVik.Screens
{
	/// <summary>
	/// Bonus-room gameplay screen; it reuses the pause, score-state and intro fields that it reads
	/// but does not declare here.
	/// </summary>
	public class BonusRoomScreen : GameplayScreen
	{




        /// <summary>
        /// Money paid per large barrel delivered; the payout is the sum of delivered counts times
        /// these three values.
        /// </summary>
        private const int LARGE_BONUS = 200;
        /// <summary>
        /// Money paid per medium barrel delivered.
        /// </summary>
        private const int MEDIUM_BONUS = 100;
        /// <summary>
        /// Money paid per small barrel delivered. It is also used as the width and height of the
        /// small-barrel icon's texture rectangle, so changing the payout also resizes that icon.
        /// </summary>
        private const int SMALL_BONUS = 50;
        /// <summary>
        /// Seconds each intro camera pan takes; it is also the denominator of the pan's
        /// interpolation fraction.
        /// </summary>
        private const float CAMERA_CHANGE_TIME = 0.5f;
        /// <summary>
        /// Seconds the intro camera holds on the first barrel before panning back to the player.
        /// </summary>
        private const float CAMERA_PAUSE_TIME = 1.0f;
        /// <summary>
        /// The alarm sounds when a new second is shown inside the last minute and that second is
        /// below this value, so it plays on each second from 10 down to 0.
        /// </summary>
        private const int TIME_COUNTDOWN_ALARM = 11;
        /// <summary>
        /// Cap on small barrels the level-4 switch can spawn; once reached, switch 0 is switched
        /// off and dimmed.
        /// </summary>
        private const int MAX_SMALL_BARREL_LEVEL_4 = 10;
        /// <summary>
        /// Cap on medium barrels spawned by switch 1 in level 4.
        /// </summary>
        private const int MAX_MEDIUM_BARREL_LEVEL_4 = 6;
        /// <summary>
        /// Cap on large barrels spawned by switch 2 in level 4.
        /// </summary>
        private const int MAX_LARGE_BARREL_LEVEL_4 = 3;



		/// <summary>
		/// Seconds a boost lasts. PostInitialize sets all three boost values again, so changing
		/// these initializers alone has no effect.
		/// </summary>
		public float SpeedBoostDuration = 1.0f;
		/// <summary>
		/// Seconds before another boost can start; it counts from the moment the boost begins, not
		/// from when it ends.
		/// </summary>
		public float SpeedBoostReloadTime = 5.0f;
		/// <summary>
		/// Factor applied to movement speed by UpdateFredSpeed while boosting, on top of any barrel
		/// slowdown.
		/// </summary>
		public float SpeedBoost = 2.0f;






        /// <summary>
        /// Set on the first UpdateIntro pass. It keeps the intro dialog from being queued twice and
        /// lets CustomActivity start the music once the dialog box closes.
        /// </summary>
        private bool _dialog_intro;
        private bool _music_launched;
        /// <summary>
        /// Intro camera step: 0 while panning to the first barrel, 1 after the hold, when the pan
        /// heads back to the player.
        /// </summary>
        private int _cam_index;
        /// <summary>
        /// True while the intro camera is holding still between the two pans.
        /// </summary>
        private bool _intro_pause;
        /// <summary>
        /// Start point of the current intro pan; it is reset to the camera's actual position before
        /// the second pan.
        /// </summary>
        private Vector3 _init_cam_pos;
        private HUD_Sprite _countdown;
        private HUD_Sprite _a_button;
        /// <summary>
        /// Last second value written to the countdown text; together with _current_min it decides
        /// when the text is rebuilt.
        /// </summary>
        private int _current_sec;
        private int _current_min;
        /// <summary>
        /// Barrels still in play. AddBarrels fills it on the intro's first pass, level-4 switches
        /// append to it, and delivered barrels are removed from it.
        /// </summary>
        private List<BonusBarrel> _barrels;
        /// <summary>
        /// Barrel attached to the player, or null. While it is set, no barrel is checked for
        /// delivery.
        /// </summary>
        private BonusBarrel _carrying_barrel;
        /// <summary>
        /// Remaining seconds of the active boost.
        /// </summary>
        private float _boost_timer;
        /// <summary>
        /// Remaining seconds before the boost can be used again; it drives the HUD cooldown gauge,
        /// and a new boost needs it to be exactly 0.
        /// </summary>
        private float _reload_timer;
        private bool _boosting;
        /// <summary>
        /// Pause state from the end of the previous UpdateControls call, so the grab press that
        /// closes a pause menu does not also grab or drop.
        /// </summary>
        private bool _was_paused;
        /// <summary>
        /// Small barrels delivered to the gate; this feeds the HUD counter, the score window and
        /// the money payout.
        /// </summary>
        private int _nb_small_barrels_back;
        private int _nb_medium_barrels_back;
        private int _nb_large_barrels_back;
        private HUD_Sprite _small_barrel_counter;
        private HUD_Sprite _medium_barrel_counter;
        private HUD_Sprite _large_barrel_counter;
        private List<ProgressiveDoorSwitch> _switch_list;
        /// <summary>
        /// True only in the room whose background name is "Bonus_Room_4", which enables the
        /// barrel-spawning switches and a time-only end condition.
        /// </summary>
        private bool _is_level_4;
        /// <summary>
        /// Barrels spawned by switch 0 so far, compared against MAX_SMALL_BARREL_LEVEL_4.
        /// </summary>
        private int _nb_small_barrels_spawned;
        private int _nb_medium_barrels_spawned;
        private int _nb_large_barrels_spawned;
        /// <summary>
        /// Particle effect replayed at each delivered barrel's position.
        /// </summary>
        private SPG_ParticleHandler _barrel_tp;





        /// <summary>
        /// Cue returned when the boost starts, kept so UpdateSpeedBoost can stop it when the boost
        /// ends.
        /// </summary>
        private Cue _boost_sound;


        /// <summary>
        /// Read-only access to the carried barrel, null when the player carries nothing.
        /// </summary>
        public BonusBarrel CarryingBarrel
        {
            get
            {
                return _carrying_barrel;
            }
        }

        /// <summary>
        /// Sets up room state after base.AddToManagers. It resets counters and timers, binds the
        /// level-4 switches and prepares the teleport effect; the barrel list itself is built later
        /// by the intro.
        /// </summary>
        public void CustomInitialize()
        {
            // Fred
            this.PlayerInstance.SwitchToFredMode();

            // Objective : Barrels
            ScoreManager.BonusActions.Clear();

            // Modify our HUD for our specific need
            ModifyHUD();

            // Init variables
            _carrying_barrel = null;
            // The intro and music flags start false so the first UpdateIntro pass opens the dialog
            // and the music waits for it to close.
            _dialog_intro = false;
            _was_paused = false;
            _music_launched = false;
            _boosting = false;
            _boost_timer = 0f;
            _cam_index = 0;
            _nb_small_barrels_back = 0;
            _nb_medium_barrels_back = 0;
            // Delivered counts start at zero, matching the "x 0" text ModifyHUD gives the
            // counters.
            _nb_large_barrels_back = 0;

            // Level 4 specials
            _nb_small_barrels_spawned = 0;
            _nb_medium_barrels_spawned = 0;
            _nb_large_barrels_spawned = 0;

            // Level 4 is recognised only by the exact background name; any other room uses the
            // default rules.
            _is_level_4 = (RoomWaves.BackgroundName == "Bonus_Room_4");
            if (_is_level_4)
            {
                // The list is pre-filled with three fresh switches so that indexes 0 to 2 exist
                // even when a named decor switch is missing from the room.
                _switch_list = new List<ProgressiveDoorSwitch>(3);
                for (int i = 0; i < 3; ++i)
                {
                    _switch_list.Add(new ProgressiveDoorSwitch(ContentManagerName));
                }
                // Binds decor switches by name: "SwitchBarrel0", "1" and "2" go to slots 0, 1 and
                // 2, which later spawn small, medium and large barrels.
                for (int i = 0; i < this.DecorInstances.Count; ++i)
                {
                    if (this.DecorInstances[i] is ProgressiveDoorSwitch)
                    {
                        if (this.DecorInstances[i].Name == "SwitchBarrel0")
                        {
                            _switch_list[0] = (ProgressiveDoorSwitch)this.DecorInstances[i] ;
                        }
                        if (this.DecorInstances[i].Name == "SwitchBarrel1")
                        {
                            _switch_list[1] = (ProgressiveDoorSwitch)this.DecorInstances[i] ;
                        }
                        if (this.DecorInstances[i].Name == "SwitchBarrel2")
                        {
                            _switch_list[2] = (ProgressiveDoorSwitch)this.DecorInstances[i] ;
                        }
                    }
                }
                // Modif visual
                RenderManager.Instance.RemoveModel(_switch_list[0].Model);
                // Each switch's model is swapped for the barrel-type model of its slot, with its
                // self-illumination map on; the switch logic later turns that map off to show a
                // disabled switch.
                _switch_list[0].Model = RenderManager.Instance.AddModel("Models/Decors/SwitchBarrel", RenderManager.MaterialType.EnnemyLambert, _switch_list[0].Position, new Vector3(0, 0, _switch_list[0].RotationZ), new Vector3(.5f));
                _switch_list[0].Model.CurrentSPGModel.EnableSelfIllumeMap(true);
                RenderManager.Instance.RemoveModel(_switch_list[1].Model);
                _switch_list[1].Model = RenderManager.Instance.AddModel("Models/Decors/SwitchBarrelMedium", RenderManager.MaterialType.EnnemyLambert, _switch_list[1].Position, new Vector3(0, 0, _switch_list[1].RotationZ), new Vector3(.5f));
                _switch_list[1].Model.CurrentSPGModel.EnableSelfIllumeMap(true);
                RenderManager.Instance.RemoveModel(_switch_list[2].Model);
                _switch_list[2].Model = RenderManager.Instance.AddModel("Models/Decors/SwitchBarrelLarge", RenderManager.MaterialType.EnnemyLambert, _switch_list[2].Position, new Vector3(0, 0, _switch_list[2].RotationZ), new Vector3(.5f));
                _switch_list[2].Model.CurrentSPGModel.EnableSelfIllumeMap(true);
            }
            // Every AirThrower in the room gets a TimeStopped value of 8 seconds.
            for (int i = 0; i < this.DecorInstances.Count; ++i)
            {
                if (this.DecorInstances[i] is AirThrower)
                {
                    ((AirThrower)this.DecorInstances[i]).TimeStopped = 8.0f;
                }
            }

            // TP Effects
            _barrel_tp = RenderManager.Instance.AddParticlesSystem("BarrelTP", Vector3.Zero);
            _barrel_tp.KeepAlive = true;
        }
        /// <summary>
        /// Per-frame room logic, called from Activity after the base update and only while activity
        /// is not finished.
        /// </summary>
        public void CustomActivity(bool firstTimeCalled)
        {
            // We launch music when we can start
            if (!_music_launched && _dialog_intro && !SP_Game.HUDManager.DialogBox.IsOpen)
            {
                // The theme and the start sound play once, on the first frame after the intro
                // dialog has been queued and then closed.
                SP_Game.AudioManager.PlaySound("BonusRoomTheme");
                SP_Game.AudioManager.PlaySound("RoomStart");
                _music_launched = true;
            }

            // Frame time in seconds, handed to the updates that run timers.
            float DT = TimeManager.SecondDifference;

            // Deliveries are checked before input, so a barrel dropped on the gate this frame is
            // scored on the next frame.
            UpdateBarrels();
            UpdateControls(DT);
            UpdateSpeedBoost(DT);
            UpdateBarrelCounters();
            UpdateCountdown();
            if (_is_level_4)
            {
                UpdateLevel4BarrelSwitch();
            }
        }
        /// <summary>
        /// Level-4 switch logic. The switches are lit and usable only while no barrel is in play
        /// and their own spawn cap is not reached; any barrel in play turns all three off.
        /// </summary>
        public void UpdateLevel4BarrelSwitch()
        {
            if (_barrels != null)
            {
                if (_barrels.Count == 0)
                {
                    // Example: after ten small barrels have been spawned, switch 0 stays off and
                    // dark for the rest of the room even when the room is empty.
                    if (_nb_small_barrels_spawned >= MAX_SMALL_BARREL_LEVEL_4)
                    {
                        _switch_list[0].Activ = false;
                        _switch_list[0].Model.CurrentSPGModel.EnableSelfIllumeMap(false);
                    }
                    else
                    {
                        _switch_list[0].Activ = true;
                        _switch_list[0].Model.CurrentSPGModel.EnableSelfIllumeMap(true);
                    }
                    if (_nb_medium_barrels_spawned >= MAX_MEDIUM_BARREL_LEVEL_4)
                    {
                        _switch_list[1].Activ = false;
                        _switch_list[1].Model.CurrentSPGModel.EnableSelfIllumeMap(false);
                    }
                    else
                    {
                        _switch_list[1].Activ = true;
                        _switch_list[1].Model.CurrentSPGModel.EnableSelfIllumeMap(true);
                    }
                    if (_nb_large_barrels_spawned >= MAX_LARGE_BARREL_LEVEL_4)
                    {
                        _switch_list[2].Activ = false;
                        _switch_list[2].Model.CurrentSPGModel.EnableSelfIllumeMap(false);
                    }
                    else
                    {
                        _switch_list[2].Activ = true;
                        _switch_list[2].Model.CurrentSPGModel.EnableSelfIllumeMap(true);
                    }

                    // At most one spawn per frame, checked in the order small, medium, large; a
                    // hit on a later switch stays set until the earlier ones are no longer hit.
                    if (_switch_list[0].IsHit)
                    {
                        SwitchAddBarrel(0);
                    }
                    else if (_switch_list[1].IsHit)
                    {
                        SwitchAddBarrel(1);
                    }
                    else if (_switch_list[2].IsHit)
                    {
                        SwitchAddBarrel(2);
                    }
                }
                else
                {
                    // While any barrel is in play, no switch can be used, so a new barrel can be
                    // spawned only after the previous ones have been delivered.
                    _switch_list[0].Activ = false;
                    _switch_list[1].Activ = false;
                    _switch_list[2].Activ = false;
                    _switch_list[0].Model.CurrentSPGModel.EnableSelfIllumeMap(false);
                    _switch_list[1].Model.CurrentSPGModel.EnableSelfIllumeMap(false);
                    _switch_list[2].Model.CurrentSPGModel.EnableSelfIllumeMap(false);
                }
            }
        }
        /// <summary>
        /// Spawns one barrel of the size matching the switch index (0 small, 1 medium, 2 large) at
        /// world point (0, -6, 0.1). It clears the switch's hit flag even when nothing is spawned.
        /// </summary>
        public void SwitchAddBarrel(int index)
        {
            if (_switch_list[index] != null)
            {
                _switch_list[index].IsHit = false;
                // A switch that is inactive only has its hit consumed, so the hit does not fire
                // once the switch is enabled again.
                if (_switch_list[index].Activ)
                {
                    BonusBarrel new_barrel = null;
                    if (index == 0 && _nb_small_barrels_spawned < MAX_SMALL_BARREL_LEVEL_4)
                    {
                        _nb_small_barrels_spawned++;
                        new_barrel = new BonusBarrel(ContentManagerName);
                        // The spawn counter is raised before the barrel is built, so the cap check
                        // on later calls counts this barrel.
                        new_barrel.Model = RenderManager.Instance.AddModel("Models/Decors/Barrel_Small", RenderManager.MaterialType.EnnemyLambert, new Vector3(0, -6, 0.1f), Vector3.Zero, new Vector3(1));
                        new_barrel.Type = BonusBarrel.BarrelType.Small;
                    }
                    else if (index == 1 && _nb_medium_barrels_spawned < MAX_MEDIUM_BARREL_LEVEL_4)
                    {
                        _nb_medium_barrels_spawned++;
                        new_barrel = new BonusBarrel(ContentManagerName);
                        new_barrel.Model = RenderManager.Instance.AddModel("Models/Decors/Barrel_Medium", RenderManager.MaterialType.EnnemyLambert, new Vector3(0, -6, 0.1f), Vector3.Zero, new Vector3(1));
                        new_barrel.Type = BonusBarrel.BarrelType.Medium;
                    }
                    else if (index == 2 && _nb_large_barrels_spawned < MAX_LARGE_BARREL_LEVEL_4)
                    {
                        _nb_large_barrels_spawned++;
                        new_barrel = new BonusBarrel(ContentManagerName);
                        new_barrel.Model = RenderManager.Instance.AddModel("Models/Decors/Barrel_Large", RenderManager.MaterialType.EnnemyLambert, new Vector3(0, -6, 0.1f), Vector3.Zero, new Vector3(1));
                        new_barrel.Type = BonusBarrel.BarrelType.Large;
                    }

                    if (new_barrel != null)
                    {
                        // The position is set after the model is created at the same point;
                        // calling Activity once places the barrel before its first frame.
                        new_barrel.Position = new Vector3(0, -6, 0.1f);
                        new_barrel.Activity();
                        // The barrel joins both DecorInstances, for decor handling, and _barrels,
                        // for pickup and delivery; the non-empty _barrels then switches all three
                        // switches off.
                        DecorInstances.Add((GenericDecor)new_barrel);
                        _barrels.Add(new_barrel);
                    }
                }
            }
        }
        /// <summary>
        /// Screen-specific cleanup, run by Destroy after base.Destroy; it drops HUD references and
        /// removes the teleport particle system.
        /// </summary>
        public void CustomDestroy()
        {
            _countdown = null;
            _medium_barrel_counter = null;
            _small_barrel_counter = null;
            _large_barrel_counter = null;
            _barrels.Clear();
            if (_barrel_tp != null)
            {
                RenderManager.Instance.RemoveParticle(_barrel_tp);
            }
        }

        /// <summary>
        /// Removes every HUD window the base screen and this room may have created, by name, so the
        /// next screen starts from an empty HUD.
        /// </summary>
        protected override void UnloadHUD()
        {
            SP_Game.HUDManager.RemoveWindow("CurrentRank");
            SP_Game.HUDManager.RemoveWindow("GameOver");
            SP_Game.HUDManager.RemoveWindow("Score");
            SP_Game.HUDManager.RemoveWindow("Multiplier");
            SP_Game.HUDManager.RemoveWindow("ScoreLevels");
            SP_Game.HUDManager.RemoveWindow("ScoreMultiplier");
            SP_Game.HUDManager.RemoveWindow("Pause");
            SP_Game.HUDManager.RemoveWindow("Pause_ResumeGame");
            SP_Game.HUDManager.RemoveWindow("Pause_MainMenu");
            SP_Game.HUDManager.RemoveWindow("Pause_BackCheckpoint");
            SP_Game.HUDManager.RemoveWindow("Pause_ArcadeOption");
            SP_Game.HUDManager.RemoveWindow("Pause_RestartRoom");
            SP_Game.HUDManager.RemoveWindow("Item_Icon");
            SP_Game.HUDManager.RemoveWindow("Item_Description");
            SP_Game.HUDManager.RemoveWindow("Description_Title");
            SP_Game.HUDManager.RemoveWindow("Description_Text");
            SP_Game.HUDManager.RemoveWindow("Required_Equip_Title");
            SP_Game.HUDManager.RemoveWindow("Required_Equip");
            SP_Game.HUDManager.RemoveWindow("A_Item");
            // Level, reward and tick windows are named with suffixes 0 to 4 and are removed in one
            // loop.
            for (int i = 0; i < 5; ++i)
            {
                SP_Game.HUDManager.RemoveWindow("Level" + i);
                SP_Game.HUDManager.RemoveWindow("Reward" + i);
                SP_Game.HUDManager.RemoveWindow("Tick" + i);
            }
            SP_Game.HUDManager.RemoveWindow("Rank");
            SP_Game.HUDManager.RemoveWindow("Start");
            SP_Game.HUDManager.RemoveWindow("StartBox");

            // The countdown and the three barrel counters are removed by reference, since they
            // were kept as fields when created.
            SP_Game.HUDManager.RemoveWindow(_countdown);
            SP_Game.HUDManager.RemoveWindow(_small_barrel_counter);
            SP_Game.HUDManager.RemoveWindow(_medium_barrel_counter);
            SP_Game.HUDManager.RemoveWindow(_large_barrel_counter);
            SP_Game.HUDManager.RemoveWindow("BonusContinue");
            SP_Game.HUDManager.RemoveWindow("Continue");
            SP_Game.HUDManager.RemoveWindow("Retry");
            SP_Game.HUDManager.RemoveWindow("SmallScoreLine");
            SP_Game.HUDManager.RemoveWindow("SmallScoreIcon");
            SP_Game.HUDManager.RemoveWindow("MediumScoreLine");
            SP_Game.HUDManager.RemoveWindow("MediumScoreIcon");
            SP_Game.HUDManager.RemoveWindow("LargeScoreLine");
            SP_Game.HUDManager.RemoveWindow("LargeScoreIcon");
            SP_Game.HUDManager.RemoveWindow("Border");
            SP_Game.HUDManager.RemoveWindow("Icon");
            SP_Game.HUDManager.RemoveWindow("Gauge");
            SP_Game.HUDManager.RemoveWindow("Item");
            SP_Game.HUDManager.RemoveWindow("XButton");
            SP_Game.HUDManager.RemoveWindow("AButton");
            SP_Game.HUDManager.RemoveWindow("Pause_Confirm");
            SP_Game.HUDManager.RemoveWindow("Pause_Confirm_Yes");
            SP_Game.HUDManager.RemoveWindow("Pause_Confirm_No");
            SP_Game.HUDManager.RemoveWindow("Pause_Buttons");
            SP_Game.HUDManager.RemoveWindow("Weapon1");
            SP_Game.HUDManager.RemoveWindow("Weapon2");
            SP_Game.HUDManager.RemoveWindow("Weapon3");
            SP_Game.HUDManager.RemoveWindow("Weapon4");
            SP_Game.HUDManager.RemoveWindow("Select");
            _a_button = null;
        }
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }





        /// <summary>
        /// Adapts the shared gameplay HUD for this room. It hides the ship, score and multiplier
        /// windows, adds the countdown and the three barrel counters, and builds the boost item
        /// cluster and the floating grab prompt.
        /// </summary>
        private void ModifyHUD()
        {
            HUD_Sprite sprite = null;

            // Remove useless stuffs
            SP_Game.HUDManager.GetWindow("Ship", ref sprite);
            sprite.Visible = false;
            SP_Game.HUDManager.GetWindow("Score", ref sprite);
            sprite.Visible = false;
            SP_Game.HUDManager.GetWindow("Multiplier", ref sprite);
            sprite.Visible = false;
            
            // Countdown
            SP_Game.HUDManager.LoadTexture("InGame/Unlocked_Frame");
            // Countdown frame at the top centre; UpdateCountdown rewrites its text in place.
            _countdown = SP_Game.HUDManager.AddWindow("Countdown", "InGame/Unlocked_Frame", new Vector2(.5f, .07f), true);
            _countdown.TextColor = Color.Tomato;
            _countdown.TextPosition = new Vector2(0.5f, 0.375f);
            _countdown.TextCentered = true;
            _countdown.TextFontSize = 14;

            // Barrel Counters
            SP_Game.HUDManager.LoadTexture("Bonus_Screen/Bonus_Sheet");
            // Small-barrel counter at the right. Each counter shows an icon cut from the bonus
            // sheet and an "x N" text placed to the icon's right.
            _small_barrel_counter = SP_Game.HUDManager.AddWindow("SmallCounter", "Bonus_Screen/Bonus_Sheet", new Rectangle(125, 0, SMALL_BONUS, SMALL_BONUS), new Vector2(.88f, .25f), true);
            _small_barrel_counter.TextPosition = new Vector2(1.45f, .5f);
            _small_barrel_counter.TextFontSize = 14;
            _small_barrel_counter.TextCentered = true;
            _small_barrel_counter.TextColor = Color.White;
            _small_barrel_counter.SetText("x 0");
            _medium_barrel_counter = SP_Game.HUDManager.AddWindow("MediumCounter", "Bonus_Screen/Bonus_Sheet", new Rectangle(70, 0, 55, 55), new Vector2(.875f, .17f), true);
            _medium_barrel_counter.TextPosition = new Vector2(1.4f, .5f);
            _medium_barrel_counter.TextFontSize = 14;
            _medium_barrel_counter.TextCentered = true;
            _medium_barrel_counter.TextColor = Color.White;
            _medium_barrel_counter.SetText("x 0");
            _large_barrel_counter = SP_Game.HUDManager.AddWindow("LargeCounter", "Bonus_Screen/Bonus_Sheet", new Rectangle(0, 0, 70, 70), new Vector2(.87f, .09f), true);
            _large_barrel_counter.TextPosition = new Vector2(1.3f, .5f);
            _large_barrel_counter.TextFontSize = 14;
            _large_barrel_counter.TextCentered = true;
            _large_barrel_counter.TextColor = Color.White;
            _large_barrel_counter.SetText("x 0");
            
            // Equipment
            bool is_mouse_keyboard = SP_Game.CustomInputManager.IsMouseKeyboardControl();
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Octo");
            SP_Game.HUDManager.LoadTexture("Equipements/Equipment_Cooldown");
            // The button sheet is needed only for gamepad prompts; with mouse and keyboard the
            // prompts show key names as text.
            if (!is_mouse_keyboard)
            {
                SP_Game.HUDManager.LoadTexture("Buttons/Buttons_Sheet");
            }
            // Boost item cluster: the gauge, border, icon and X prompt are children of "Item", and
            // their depth offsets set their draw order. UpdateSpeedBoost switches between the
            // gauge and the border with icon.
            sprite = SP_Game.HUDManager.AddWindow("Item", "Bonus_Screen/Bonus_Sheet", new Rectangle(175, 0, 80, 80), new Vector2(.075f, .875f), true);
            sprite = SP_Game.HUDManager.AddWindow("Gauge", "Equipements/Equipment_Cooldown", new Vector2(.5f, .5f), false, false, "Item");
            sprite.AlphaMode = true;
            sprite.Depth -= 3;
            sprite = SP_Game.HUDManager.AddWindow("Border", "Equipements/Equipment_Octo", new Vector2(.5f, .5f), true, false, "Item");
            sprite.Depth -= 4;
            sprite = SP_Game.HUDManager.AddWindow("Icon", "Bonus_Screen/Bonus_Sheet", new Rectangle(255, 0, 80, 80), new Vector2(.5f, .5f), true, false, "Item");
            sprite.Depth -= 10;
            // The boost prompt shows the button sprite on a gamepad, or the bound key name for
            // FredBoost with mouse and keyboard.
            sprite = SP_Game.HUDManager.AddWindow("XButton", is_mouse_keyboard ? " " : "Buttons/Buttons_Sheet", new Rectangle(79, 5, 32, 32), new Vector2(.85f, .95f), true, false, "Item");
            sprite.SetTextColor(255, 255, 255);
            sprite.SetText(is_mouse_keyboard ? SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.FredBoost) : " ");
            sprite.TextCentered = true;
            sprite.Scale = new Vector2(.7f);
            sprite.Depth -= 15;
            // Grab prompt with no parent; UpdateAButton moves it each frame over whatever can be
            // grabbed or activated, or hides it.
            _a_button = SP_Game.HUDManager.AddWindow("AButton", is_mouse_keyboard ? "" : "Buttons/Buttons_Sheet", new Rectangle(5, 5, 32, 32), new Vector2(.5f, .5f), false, false, null);
            _a_button.SetTextColor(255, 255, 255);
            _a_button.SetText(is_mouse_keyboard ? SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.FredGrab) : " ");
            _a_button.TextCentered = true;
            _a_button.Scale = new Vector2(.7f);
            _a_button.Depth -= 15;

            // Values above any real countdown reading, so the first UpdateCountdown call sees a
            // smaller second and writes the text.
            _current_sec = 70;
            _current_min = 99;
        }
        /// <summary>
        /// Builds _barrels from every BonusBarrel already in DecorInstances, replacing any previous
        /// list.
        /// </summary>
        private void AddBarrels()
        {
            _barrels = new List<BonusBarrel>();
            for (int i = 0; i < DecorInstances.Count; ++i)
            {
                BonusBarrel potential_barrel = this.DecorInstances[i] as BonusBarrel;
                if (potential_barrel != null)
                {
                    _barrels.Add(potential_barrel);
                }
            }
        }
        /// <summary>
        /// Handles input: the score-screen choice, Continue/Retry toggling, boost start, and barrel
        /// grab or drop, in that order, with early exits during the intro and while the player is
        /// inactive.
        /// </summary>
        private void UpdateControls(float delta_time)
        {
            // The grab prompt is refreshed before the intro check so that it stays hidden
            // throughout the intro.
            UpdateAButton();

            // D'hont accept controls during intro :)
            if (_intro_timer > 0)
            {
                return;
            }
            // On the results screen, confirming works through the Valid button, or through a left
            // click when RefreshScoringMouseControls reports the cursor as usable.
            if (_is_in_level_completed_screen)
            {
                bool mouse_control = false;
                if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                {
                    mouse_control = RefreshScoringMouseControls();
                }
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Valid) || (mouse_control && SP_Game.CustomInputManager.MouseButtonPushed(FlatRedBall.Input.Mouse.MouseButtons.LeftButton)))
                {
                    // Confirmation counts only after the score animation has reached Done.
                    if (_score_state == ScoreState.Done && _is_in_level_completed_screen)
                    {
                        if (_retry)
                        {
                            // Retry reloads the current game mode through the loading screen, so
                            // the bonus room starts again from scratch without paying out.
                            MoveToScreen(typeof(LoadingScreen).FullName);
                            LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.GetGameModeName(GlobalDatas.GetCurrentGameMode());
                        }
                        else
                        {
                            // Payout example: 2 large, 1 medium and 3 small barrels give 2×200 +
                            // 1×100 + 3×50 = 650, which is added to the saved money and is above
                            // the 500 needed for the barrel achievement.
                            MazeScreen.MoneyGained = _nb_large_barrels_back * LARGE_BONUS + _nb_medium_barrels_back * MEDIUM_BONUS + _nb_small_barrels_back * SMALL_BONUS;
                            GlobalDatas.Instance.CurrentDatas.Money += MazeScreen.MoneyGained;

                            if (MazeScreen.MoneyGained >= 500)
                            {
                                SP_Game.UnlockAchievement("ACH_BARREL_BRINGER");
                            }
                            // The money threshold is checked on the total saved money after this
                            // payout, not on this room's gain.
                            if (GlobalDatas.Instance.CurrentDatas.Money >= 2000)
                            {
                                SP_Game.UnlockAchievement("ACH_GOLD_FEVER");
                            }
                            MoveToScreen(typeof(LoadingScreen).FullName);
                            // With no current stage set, the flow goes to the item choice screen
                            // in non-arcade mode; otherwise it returns to the named stage screen
                            // and requests its music to start.
                            if (GlobalDatas.Instance.CurrentStage == null)
                            {
                                LoadingScreen.ScreenToLoad = "IxnoVik.Screens.ItemChoiceScreen";
                                ItemChoiceScreen.ARCADE_MODE = false;
                            }
                            else
                            {
                                LoadingScreen.ScreenToLoad = "IxnoVik.Screens." + GlobalDatas.Instance.CurrentStage;
                                MazeScreen.START_MUSIC = true;
                            }
                        }
                    }
                }
            }

            // Up and Down are useable even after the "win" screen
            if (_score_state == ScoreState.Done)
            {
                if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Up) || SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.Down))
                {
                    _retry = !_retry;
                    HUD_Sprite contine_button = null;
                    HUD_Sprite retry_button = null;
                    SP_Game.HUDManager.GetWindow("Continue", ref contine_button);
                    SP_Game.HUDManager.GetWindow("Retry", ref retry_button);
                    contine_button.TextColor = _retry ? Color.White : Color.Black;
                    if (!_retry)
                    {
                        SetSelectSpritePos(contine_button);
                    }
                    retry_button.TextColor = _retry ? Color.Black : Color.White;
                    if (_retry)
                    {
                        SetSelectSpritePos(retry_button);
                    }
                }
            }

            // Boost and grab input are ignored while the player is inactive.
            if (!PlayerInstance.IsActive)
            {
                return;
            }

            // Boost
            if (_score_state == ScoreState.Wait && SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.FredBoost) && !_boosting && _reload_timer == 0f && PlayerInstance.IsActive)
            {
                _boosting = true;
                _boost_timer = SpeedBoostDuration;
                _reload_timer = SpeedBoostReloadTime;

                _boost_sound = SP_Game.AudioManager.PlaySound("Nitro");
            }

            // Grab/drop
            if (SP_Game.CustomInputManager.ButtonPushed(SPG_Buttons.FredGrab) && !_was_paused)
            {
                if (_carrying_barrel == null)
                {
                    // Grabs the first barrel in list order whose CanBeTaken accepts the player.
                    for (int i = 0; i < _barrels.Count; ++i)
                    {
                        if (_barrels[i].CanBeTaken(this.PlayerInstance))
                        {
                            _carrying_barrel = _barrels[i];
                            // The barrel's collision circle joins the player's collision, so it
                            // collides as part of the player while carried; it is taken out again
                            // on every drop.
                            PlayerInstance.PlayerCollision.Circles.Add(_carrying_barrel.Collision);
                            _carrying_barrel.AttachTo(PlayerInstance, false);

                            // The carry height grows with size: 1.0 for small, 1.2 for medium and
                            // 1.4 for large, set as the barrel's Y offset from the player.
                            float barrel_height = 1.0f;
                            switch (_carrying_barrel.Type)
                            {
                                case BonusBarrel.BarrelType.Small:
                                    barrel_height = 1.0f;
                                    break;
                                case BonusBarrel.BarrelType.Medium:
                                    barrel_height = 1.2f;
                                    break;
                                case BonusBarrel.BarrelType.Large:
                                    barrel_height = 1.4f;
                                    break;
                            }
                            _carrying_barrel.RelativePosition.Y = barrel_height;
                            SP_Game.AudioManager.PlaySound("Fred_Box_PickUp_01");
                            break;
                        }
                    }

                    // This loop runs even after a barrel was grabbed, so one press can grab a
                    // barrel and also activate the first usable switch.
                    for (int i = 0; i < this.DecorInstances.Count; ++i)
                    {
                        ProgressiveDoorSwitch switch_he_said = this.DecorInstances[i] as ProgressiveDoorSwitch;
                        if (switch_he_said != null && switch_he_said.CanBeActivated(PlayerInstance))
                        {
                            switch_he_said.ActiveSwitch();
                            break;
                        }
                    }
                }
                else
                {
                    // Dropping detaches the barrel, resets its Z to the floor and clears the
                    // carried reference. The next UpdateBarrels then checks it against the gate.
                    PlayerInstance.PlayerCollision.Circles.Remove(_carrying_barrel.Collision);
                    _carrying_barrel.Detach();
                    _carrying_barrel.Z = 0;
                    _carrying_barrel = null;
                }
            }

            // Pause Management
            _was_paused = this.IsPaused;
        }
        /// <summary>
        /// Places the grab prompt over the first grabbable barrel, otherwise over the first usable
        /// decor switch, otherwise over the first usable level-4 switch. It is hidden while
        /// something is carried, during the intro, while the player is inactive and on the results
        /// screen.
        /// </summary>
        private void UpdateAButton()
        {
            _a_button.Visible = false;
            if (_carrying_barrel != null || _intro_timer > 0 || !PlayerInstance.IsActive || _is_in_level_completed_screen)
            {
                return;
            }
            for (int i = 0; i < _barrels.Count; ++i)
            {
                if (_barrels[i].CanBeTaken(this.PlayerInstance))
                {
                    int sprite_x = 0, sprite_y = 0;
                    Vector3 barrel_pos = _barrels[i].Position;
                    // The prompt is raised 2 units above the barrel so it does not cover it.
                    barrel_pos.Z += 2;
                    // The camera follow point is the player position plus the camera offset,
                    // before the room's bounds are applied.
                    Vector3 cam_pos = this.PlayerInstance.Position + new Vector3(CameraPositionX, CameraPositionY, CameraPositionZ);
                    // When that follow point is past a bound, the target point is shifted by the
                    // overshoot. Example: a follow X of -3 with a minimum of 0 moves the target 3
                    // units toward negative X before projection.
                    if (cam_pos.X < RoomWaves.CameraMinimumX)
                    {
                        barrel_pos.X += cam_pos.X - RoomWaves.CameraMinimumX;
                    }
                    else if (cam_pos.X > RoomWaves.CameraMaximumX)
                    {
                        barrel_pos.X += cam_pos.X - RoomWaves.CameraMaximumX;
                    }
                    if (cam_pos.Y < RoomWaves.CameraMinimumY)
                    {
                        barrel_pos.Y += cam_pos.Y - RoomWaves.CameraMinimumY;
                    }
                    else if (cam_pos.Y > RoomWaves.CameraMaximumY)
                    {
                        barrel_pos.Y += cam_pos.Y - RoomWaves.CameraMaximumY;
                    }
                    // Projects the adjusted world point to window pixel coordinates through the
                    // renderer camera; the prompt is then placed at those pixels.
                    MathFunctions.AbsoluteToWindow(barrel_pos.X, barrel_pos.Y, barrel_pos.Z, ref sprite_x, ref sprite_y, FlatRedBall.Graphics.Renderer.Camera);

                    _a_button.RealPosition = new Vector3(sprite_x, sprite_y, FlatRedBall.Graphics.Renderer.Camera.Z);
                    _a_button.Visible = true;
                    return;
                }
            }
            // Decor switches get the same projection with a smaller 0.5 lift above the switch.
            for (int i = 0; i < this.DecorInstances.Count; ++i)
            {
                ProgressiveDoorSwitch switch_he_said = this.DecorInstances[i] as ProgressiveDoorSwitch;
                if (switch_he_said != null && switch_he_said.CanBeActivated(PlayerInstance))
                {
                    int sprite_x = 0, sprite_y = 0;
                    Vector3 barrel_pos = switch_he_said.Position;
                    barrel_pos.Z += 0.5f;
                    Vector3 cam_pos = this.PlayerInstance.Position + new Vector3(CameraPositionX, CameraPositionY, CameraPositionZ);
                    if (cam_pos.X < RoomWaves.CameraMinimumX)
                    {
                        barrel_pos.X += cam_pos.X - RoomWaves.CameraMinimumX;
                    }
                    else if (cam_pos.X > RoomWaves.CameraMaximumX)
                    {
                        barrel_pos.X += cam_pos.X - RoomWaves.CameraMaximumX;
                    }
                    if (cam_pos.Y < RoomWaves.CameraMinimumY)
                    {
                        barrel_pos.Y += cam_pos.Y - RoomWaves.CameraMinimumY;
                    }
                    else if (cam_pos.Y > RoomWaves.CameraMaximumY)
                    {
                        barrel_pos.Y += cam_pos.Y - RoomWaves.CameraMaximumY;
                    }
                    MathFunctions.AbsoluteToWindow(barrel_pos.X, barrel_pos.Y, barrel_pos.Z, ref sprite_x, ref sprite_y, FlatRedBall.Graphics.Renderer.Camera);

                    _a_button.RealPosition = new Vector3(sprite_x, sprite_y, FlatRedBall.Graphics.Renderer.Camera.Z);
                    _a_button.Visible = true;
                    return;
                }
            }



            // In level 4 the bound switch list is also searched, including placeholder slots that
            // were never replaced.
            if (_is_level_4)
            {
                for (int i = 0; i < _switch_list.Count; ++i)
                {
                    ProgressiveDoorSwitch switch_he_said = _switch_list[i];
                    if (switch_he_said != null && switch_he_said.CanBeActivated(PlayerInstance))
                    {
                        int sprite_x = 0, sprite_y = 0;
                        Vector3 barrel_pos = switch_he_said.Position;
                        barrel_pos.Z += 0.5f;
                        Vector3 cam_pos = this.PlayerInstance.Position + new Vector3(CameraPositionX, CameraPositionY, CameraPositionZ);
                        if (cam_pos.X < RoomWaves.CameraMinimumX)
                        {
                            barrel_pos.X += cam_pos.X - RoomWaves.CameraMinimumX;
                        }
                        else if (cam_pos.X > RoomWaves.CameraMaximumX)
                        {
                            barrel_pos.X += cam_pos.X - RoomWaves.CameraMaximumX;
                        }
                        if (cam_pos.Y < RoomWaves.CameraMinimumY)
                        {
                            barrel_pos.Y += cam_pos.Y - RoomWaves.CameraMinimumY;
                        }
                        else if (cam_pos.Y > RoomWaves.CameraMaximumY)
                        {
                            barrel_pos.Y += cam_pos.Y - RoomWaves.CameraMaximumY;
                        }
                        MathFunctions.AbsoluteToWindow(barrel_pos.X, barrel_pos.Y, barrel_pos.Z, ref sprite_x, ref sprite_y, FlatRedBall.Graphics.Renderer.Camera);

                        _a_button.RealPosition = new Vector3(sprite_x, sprite_y, FlatRedBall.Graphics.Renderer.Camera.Z);
                        _a_button.Visible = true;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Runs the boost duration, stops the boost sound when the boost ends, and draws the
        /// cooldown as a clock-fill gauge in place of the item border and icon.
        /// </summary>
        private void UpdateSpeedBoost(float delta_time)
        {
            HUD_Sprite sprite = null;
            if (_boosting)
            {
                _boost_timer -= delta_time;
                // The boost ends on the first frame its timer goes below zero, and the timer is
                // snapped back to 0.
                if (_boost_timer < 0)
                {
                    _boosting = false;
                    _boost_timer = 0f;

                    if (_boost_sound != null)
                    {
                        if (_boost_sound.IsPlaying)
                        {
                            _boost_sound.Stop(AudioStopOptions.AsAuthored);
                        }
                        _boost_sound = null;
                    }
                }
            }
            if (_reload_timer > 0)
            {
                _reload_timer -= delta_time;
                SP_Game.HUDManager.GetWindow("Gauge", ref sprite);
                sprite.Visible = true;
                // Fill example: with a 5-second reload and 3.75 seconds left, the gauge shows 1 -
                // 3.75/5 = 0.25.
                sprite.ClockFill = 1 - (_reload_timer / SpeedBoostReloadTime);
                SP_Game.HUDManager.GetWindow("Border", ref sprite);
                sprite.Visible = false;
                SP_Game.HUDManager.GetWindow("Icon", ref sprite);
                sprite.Visible = false;
            }
            else
            {
                // Snapping to exactly 0 matters because a new boost is allowed only when the
                // reload timer equals 0.
                _reload_timer = 0;
                SP_Game.HUDManager.GetWindow("Gauge", ref sprite);
                sprite.Visible = false;
                SP_Game.HUDManager.GetWindow("Border", ref sprite);
                sprite.Visible = true;
                SP_Game.HUDManager.GetWindow("Icon", ref sprite);
                sprite.Visible = true;
            }
        }
        /// <summary>
        /// Rewrites each counter every frame by clearing its text buffer and formatting the
        /// delivered count into it, so no new string is built for each frame.
        /// </summary>
        private void UpdateBarrelCounters()
        {
            _small_barrel_counter.Text.Length = 0;
            _small_barrel_counter.Text.ConcatFormat("x {0:0}", _nb_small_barrels_back);
            _medium_barrel_counter.Text.Length = 0;
            _medium_barrel_counter.Text.ConcatFormat("x {0:0}", _nb_medium_barrels_back);
            _large_barrel_counter.Text.Length = 0;
            _large_barrel_counter.Text.ConcatFormat("x {0:0}", _nb_large_barrels_back);
        }
        /// <summary>
        /// Keeps a carried barrel in place and drops it when the player goes inactive. With nothing
        /// carried, it delivers every barrel that touches the exit gate.
        /// </summary>
        private void UpdateBarrels()
        {
            // We only do the pickup if barrel exist and intro not running
            if (_intro_timer > 0)
            {
                return;
            }

            // Carrying a barrel 
            if (_carrying_barrel != null)
            {
                // The carried barrel's model is drawn 0.3 below the ship model's Z.
                _carrying_barrel.Model.Z = this.PlayerInstance.ShipModel.Z - 0.3f;
                // If the player goes inactive while carrying, the barrel is put down where it is
                // and its collision circle is taken off the player.
                if (!this.PlayerInstance.IsActive)
                {
                    _carrying_barrel.Z = 0;
                    this.PlayerInstance.PlayerCollision.Circles.Remove(_carrying_barrel.Collision);
                    _carrying_barrel.Detach();
                    _carrying_barrel = null;
                }
            }
            // Barrels sitting on the ground
            else
            {
                for (int i = 0; i < _barrels.Count; ++i)
                {
                    // A barrel counts as delivered as soon as its collision overlaps the exit
                    // gate's collision, whoever pushed it there.
                    if (_barrels[i].Collision.CollideAgainst(ExitGate.GateCollision))
                    {
                        switch (_barrels[i].Type)
                        {
                            case BonusBarrel.BarrelType.Small:
                                _nb_small_barrels_back++;
                                break;
                            case BonusBarrel.BarrelType.Medium:
                                _nb_medium_barrels_back++;
                                break;
                            case BonusBarrel.BarrelType.Large:
                                _nb_large_barrels_back++;
                                break;
                        }
                        // The teleport effect plays one unit above the barrel before the barrel is
                        // destroyed.
                        _barrel_tp.Play(_barrels[i].Position + Vector3.UnitZ);
                        SP_Game.AudioManager.PlaySound("Fred_Box_Drop_01");
                        _barrels[i].Destroy();
                        _barrels.Remove(_barrels[i]);
                        // Each delivery also adds one unit of Energies score to the ScoreManager.
                        ScoreManager.AddScore(1, ScoreManager.ScoreType.Energies);
                    }
                }
            }
        }
        /// <summary>
        /// Counts the room's time down only outside the intro, the results screen and pause, and
        /// redraws the text when the displayed minute or second drops.
        /// </summary>
        private void UpdateCountdown()
        {
            // Timer
            if (_intro_timer <= 0 && !_is_in_level_completed_screen && !IsPaused)
            {
                RoomWaves.CountDown -= TimeManager.SecondDifference;
            }
            // Example: a CountDown of 75.4 gives sec = 15 and min = 1, shown as "01'15".
            int sec = (int)(RoomWaves.CountDown % 60);
            int min = (int)(RoomWaves.CountDown / 60);
            // Redrawing only on a decrease means the text changes, and the alarm can sound, at
            // most once per displayed second.
            if (sec < _current_sec || min < _current_min)
            {
                _current_sec = sec;
                _current_min = min;
                _countdown.Text.Length = 0;
                _countdown.Text.ConcatFormat("{0:00}'{1:00}", _current_min, _current_sec);
                // In the last minute, each new second below 11 plays the alarm once.
                if (((int)(RoomWaves.CountDown / 60)) == 0 && _current_sec < TIME_COUNTDOWN_ALARM)
                {
                    SP_Game.AudioManager.PlaySound("Alarm");
                }
            }
        }





        /// <summary>
        /// Intro sequence: the first pass queues the dialog, gathers the barrels and sets camera
        /// bounds. Timed steps then pan to the first barrel for 0.5 s, hold for 1.0 s and pan back
        /// to the player for 0.5 s, then unpause the waves.
        /// </summary>
        protected override void UpdateIntro()
        {
            // Once the timer has ended below zero after the last step, the intro no longer runs.
            if (_intro_timer < 0)
            {
                return;
            }

            // Dialog Intro
            if (!_dialog_intro)
            {
                SP_Game.HUDManager.DialogBox.ResetDialogs();
                SP_Game.HUDManager.DialogBox.AddDialog("BonusIntro", 0.0001f, "Fred");
                SP_Game.HUDManager.DialogBox.AddDialog("BonusIntro_2", 0.0001f, "Fred");
                SP_Game.HUDManager.DialogBox.Open();

                _dialog_intro = true;
                _intro_timer = CAMERA_CHANGE_TIME;

                _init_cam_pos = new Vector3(PlayerInstance.X + CameraPositionX, PlayerInstance.Y + CameraPositionY, CameraPositionZ);
                _intro_pause = false;
                ExitGate.Activate();
                AddBarrels();

                // Camera Offset
                FlatRedBall.Graphics.Renderer.Camera.MinimumX = RoomWaves.CameraMinimumX;
                FlatRedBall.Graphics.Renderer.Camera.MaximumX = RoomWaves.CameraMaximumX;
                FlatRedBall.Graphics.Renderer.Camera.MinimumY = RoomWaves.CameraMinimumY;
                FlatRedBall.Graphics.Renderer.Camera.MaximumY = RoomWaves.CameraMaximumY;
            }
            // The intro timer stops while paused, so the camera sequence waits for the pause to
            // end.
            if (!IsPaused)
            {
                _intro_timer -= TimeManager.SecondDifference;
            }

            // Intro camera animation
            if (_intro_timer < 0)
            {
                if (_intro_pause)
                {
                    _intro_pause = false;
                    _intro_timer = CAMERA_CHANGE_TIME;
                }
                else if (_cam_index < 1)
                {
                    _intro_pause = true;
                    _intro_timer = CAMERA_PAUSE_TIME;
                    _init_cam_pos = FlatRedBall.Graphics.Renderer.Camera.Position;
                    ++_cam_index;
                }
                else
                {
                    // We end up the pause
                    WaveManager.Pause = false;
                }
            }
            else if (!_intro_pause)
            {
                Vector3 end_pos;
                if (_cam_index < 1)
                {
                    // With no barrels, the first pan goes to a fixed point seven units down from
                    // the origin's follow position, clamped to the room bounds.
                    if (_barrels.Count != 0)
                    {
                        end_pos = new Vector3(
                            Math.Min(Math.Max(RoomWaves.CameraMinimumX, _barrels[_cam_index].X + CameraPositionX), RoomWaves.CameraMaximumX),
                            Math.Min(Math.Max(RoomWaves.CameraMinimumY, _barrels[_cam_index].Y + CameraPositionY), RoomWaves.CameraMaximumY),
                            CameraPositionZ);
                    }
                    else
                    {
                        end_pos = new Vector3(
                            Math.Min(Math.Max(RoomWaves.CameraMinimumX, CameraPositionX), RoomWaves.CameraMaximumX),
                            Math.Min(Math.Max(RoomWaves.CameraMinimumY, -7f + CameraPositionY), RoomWaves.CameraMaximumY),
                            CameraPositionZ);
                    }
                }
                else
                {
                    end_pos = new Vector3(
                        Math.Min(Math.Max(RoomWaves.CameraMinimumX, PlayerInstance.X + CameraPositionX), RoomWaves.CameraMaximumX),
                        Math.Min(Math.Max(RoomWaves.CameraMinimumY, PlayerInstance.Y + CameraPositionY), RoomWaves.CameraMaximumY),
                        CameraPositionZ);
                }
                // Linear pan: with 0.25 s left of 0.5, the fraction is (0.5 - 0.25)/0.5 = 0.5, so
                // the camera is halfway from the start point to the target.
                FlatRedBall.Graphics.Renderer.Camera.Position = _init_cam_pos + ((CAMERA_CHANGE_TIME - _intro_timer) / CAMERA_CHANGE_TIME) * (end_pos - _init_cam_pos);
            }
        }
        /// <summary>
        /// Ends the room through GameOver once. Level 4 ends only when time runs out; other rooms
        /// also end as soon as no barrel is left in play.
        /// </summary>
        protected override void UpdateVictoryConditions()
        {
            if (!_is_in_level_completed_screen)
            {
                if (_is_level_4)
                {
                    if (RoomWaves.CountDown <= 0)
                    {
                        GameOver();
                    }
                }
                else
                {
                    if (RoomWaves.CountDown <= 0 || _barrels.Count == 0)
                    {
                        GameOver();
                    }
                }
            }
        }
        /// <summary>
        /// Scales the player's current movement speed by barrel size and by the boost. Example:
        /// carrying a large barrel while boosting gives 0.33 × 2 = 0.66 of the speed.
        /// </summary>
        public void UpdateFredSpeed()
        {
            if (_carrying_barrel != null)
            {
                switch (_carrying_barrel.Type)
                {
                    case BonusBarrel.BarrelType.Small:
                        PlayerInstance.CurrentMovementSpeed *= .66f;
                        break;
                    case BonusBarrel.BarrelType.Medium:
                        PlayerInstance.CurrentMovementSpeed *= .5f;
                        break;
                    case BonusBarrel.BarrelType.Large:
                        PlayerInstance.CurrentMovementSpeed *= 0.33f;
                        break;
                }
            }
            if (_boosting)
            {
                PlayerInstance.CurrentMovementSpeed *= SpeedBoost;
            }
        }
        /// <summary>
        /// Removes a barrel from play and destroys it; a null argument is ignored.
        /// </summary>
        public void DestroyBarrel(BonusBarrel barrel)
        {
            if (barrel != null)
            {
                _barrels.Remove(barrel);
                barrel.Destroy();
            }
        }
        /// <summary>
        /// Ends the room. It pauses the screen, deactivates the gate, resets the time factor and
        /// builds the hidden score window, then starts the Exploits step of the score animation.
        /// </summary>
        public override void GameOver()
        {
            if (!IsPaused)
            {
                PauseThisScreen();
            }
            ExitGate.Desactivate();

            // Slow Motion OFF
            TimeManager.TimeFactor = 1d;

            // Sound
            SP_Game.AudioManager.PlaySound("WinFanfare");

            // Our State
            _is_in_level_completed_screen = true;
            // _is_in_level_completed_screen stops the countdown and turns on results-screen input
            // in UpdateControls.
            FreezeControl = false;

            HUD_Sprite sprite;

            // Main
            sprite = SP_Game.HUDManager.AddWindow("GameOver", "Bonus_Screen/Bonus_Sheet", new Rectangle(0, 80, 528, 482), new Vector2(.5f, .5f), true, false, null);
            sprite.TextColor = new Color(255, 255, 255);
            sprite.SetText(Strings.BonusScore);
            sprite.TextFontSize = 14;
            sprite.TextPosition = new Vector2(.5f, .05f);
            sprite.TextCentered = true;
            sprite.Depth += 25;
            
            sprite = SP_Game.HUDManager.AddWindow("SmallScoreLine", "Bonus_Screen/Bonus_Sheet", new Rectangle(0, 562, 267, 43), new Vector2(.5f, .5f), false, false, "GameOver");
            sprite.TextColor = Color.White;
            sprite.TextFontSize = 16;
            sprite.TextPosition = new Vector2(0.6f, .35f);
            sprite.TextCentered = true;
            sprite.Depth += 5;
            // Each row shows the money for that size, delivered count times bonus, with its icon
            // child showing "x count".
            sprite.SetText((_nb_small_barrels_back * SMALL_BONUS).ToString());
            sprite = SP_Game.HUDManager.AddWindow("SmallScoreIcon", "Bonus_Screen/Bonus_Sheet", new Rectangle(125, 0, SMALL_BONUS, SMALL_BONUS), new Vector2(0, .5f), false, false, "SmallScoreLine");
            sprite.TextColor = Color.White;
            sprite.TextFontSize = 12;
            sprite.TextPosition = new Vector2(1.45f, .45f);
            sprite.TextCentered = true;
            sprite.SetText("x " + _nb_small_barrels_back);

            sprite = SP_Game.HUDManager.AddWindow("MediumScoreLine", "Bonus_Screen/Bonus_Sheet", new Rectangle(0, 562, 267, 43), new Vector2(.5f, .38f), false, false, "GameOver");
            sprite.TextColor = Color.White;
            sprite.TextFontSize = 16;
            sprite.TextPosition = new Vector2(0.6f, .35f);
            sprite.TextCentered = true;
            sprite.Depth += 5;
            sprite.SetText((_nb_medium_barrels_back * MEDIUM_BONUS).ToString());
            sprite = SP_Game.HUDManager.AddWindow("MediumScoreIcon", "Bonus_Screen/Bonus_Sheet", new Rectangle(70, 0, 55, 55), new Vector2(0, .5f), false, false, "MediumScoreLine");
            sprite.TextColor = Color.White;
            sprite.TextFontSize = 12;
            sprite.TextPosition = new Vector2(1.4f, .45f);
            sprite.TextCentered = true;
            sprite.SetText("x " + _nb_medium_barrels_back);

            sprite = SP_Game.HUDManager.AddWindow("LargeScoreLine", "Bonus_Screen/Bonus_Sheet", new Rectangle(0, 562, 267, 43), new Vector2(.5f, .26f), false, false, "GameOver");
            sprite.TextColor = Color.White;
            sprite.TextFontSize = 16;
            sprite.TextPosition = new Vector2(0.6f, .35f);
            sprite.TextCentered = true;
            sprite.Depth += 5;
            sprite.SetText((_nb_large_barrels_back * LARGE_BONUS).ToString());
            sprite = SP_Game.HUDManager.AddWindow("LargeScoreIcon", "Bonus_Screen/Bonus_Sheet", new Rectangle(0, 0, 70, 70), new Vector2(0, .5f), false, false, "LargeScoreLine");
            sprite.TextColor = Color.White;
            sprite.TextFontSize = 12;
            sprite.TextPosition = new Vector2(1.25f, .45f);
            sprite.TextCentered = true;
            sprite.SetText("x " + _nb_large_barrels_back);

            // Global Counter
            sprite = SP_Game.HUDManager.AddWindow("TotalScore", null, new Vector2(.5f, .725f), false, false, "GameOver");
            sprite.TextColor = Color.White;
            sprite.TextFontSize = 16;
            sprite.TextPosition = new Vector2(0.5f, .5f);
            sprite.TextCentered = true;
            sprite.TextScale = 2f;
            // The total uses the same formula as the payout in UpdateControls, so the shown number
            // matches the money credited.
            sprite.SetText((_nb_large_barrels_back * LARGE_BONUS + _nb_medium_barrels_back * MEDIUM_BONUS + _nb_small_barrels_back * SMALL_BONUS).ToString());

            // End Window
            sprite = SP_Game.HUDManager.AddWindow("BonusContinue", "Bonus_Screen/Bonus_Sheet", new Rectangle(335, 0, 237, 72), new Vector2(.5f, .98f), false, false, "GameOver");
            sprite.Depth += 15;
            sprite = SP_Game.HUDManager.AddWindow("Continue", null, new Vector2(.5f, .25f), false, false, "BonusContinue");
            sprite.TextColor = Color.Black;
            sprite.TextFontSize = 14;
            sprite.TextPosition = new Vector2(0.5f, 0.5f);
            sprite.TextCentered = true;
            sprite.SetText(Strings.Score_Continue);
            // Continue starts selected, matching _retry being false.
            SetSelectSpritePos(sprite);
            sprite = SP_Game.HUDManager.AddWindow("Retry", null, new Vector2(.5f, .55f), false, false, "BonusContinue");
            sprite.TextColor = Color.White;
            sprite.TextFontSize = 14;
            sprite.TextPosition = new Vector2(0.5f, 0.5f);
            sprite.TextCentered = true;
            sprite.SetText(Strings.Score_Retry);
            _retry = false;

            _countdown.Visible = false;

            // Scoring stuff
            _score_timer = .5f;
            _score_state = ScoreState.Exploits;
            RenderManager.Instance.ReOrderSpriteListByZ();

            _select_sprite.Visible = false;
        }
        /// <summary>
        /// Score reveal state machine driven by _score_timer: Exploits opens the large, medium and
        /// small rows 0.5 s apart, TotalScore shows the sum, ScoreLevels opens Continue and Retry,
        /// and Done enables their selection.
        /// </summary>
        protected override void UpdateScoreDisplay()
        {
            float DT = TimeManager.SecondDifference;

            switch (_score_state)
            {
                case ScoreState.Exploits:
                    _score_timer -= DT;
                    if (_score_timer < 0)
                    {
                        // After three reveals (indexes 0, 1 and 2), the index is reset for later
                        // use and the total step follows at once.
                        if (_current_score_anim_index >= 3)
                        {
                            _score_state = ScoreState.TotalScore;
                            _score_timer = .0f;
                            _current_score_anim_index = 0;
                        }
                        else
                        {
                            HUD_Sprite sprite = null;
                            switch (_current_score_anim_index)
                            {
                                case 0:
                                    SP_Game.HUDManager.GetWindow("LargeScoreLine", ref sprite);
                                    sprite.Open();
                                    SP_Game.HUDManager.GetWindow("LargeScoreIcon", ref sprite);
                                    sprite.Open();
                                    break;
                                case 1:
                                    SP_Game.HUDManager.GetWindow("MediumScoreLine", ref sprite);
                                    sprite.Open();
                                    SP_Game.HUDManager.GetWindow("MediumScoreIcon", ref sprite);
                                    sprite.Open();
                                    break;
                                case 2:
                                    SP_Game.HUDManager.GetWindow("SmallScoreLine", ref sprite);
                                    sprite.Open();
                                    SP_Game.HUDManager.GetWindow("SmallScoreIcon", ref sprite);
                                    sprite.Open();
                                    break;
                            }

                            // Sound
                            SP_Game.AudioManager.PlaySound("ExploitUnlock");

                            // Next
                            _score_timer = 0.5f;
                            ++_current_score_anim_index;
                        }
                    }
                    break;
                case ScoreState.TotalScore:
                    _score_timer -= DT;
                    if (_score_timer < 0)
                    {
                        // Show total score
                        HUD_Sprite sprite = null;
                        SP_Game.HUDManager.GetWindow("TotalScore", ref sprite);
                        sprite.Open();

                        // Next
                        _score_timer = 0.5f;
                        _score_state = ScoreState.ScoreLevels;

                        // Sound
                        SP_Game.AudioManager.PlaySound("Rank");
                    }
                    break;
                case ScoreState.ScoreLevels:
                    _score_timer -= DT;
                    if (_score_timer < 0)
                    {
                        HUD_Sprite continue_bg = null;
                        SP_Game.HUDManager.GetWindow("BonusContinue", ref continue_bg);
                        continue_bg.Open();
                        HUD_Sprite sprite = null;
                        SP_Game.HUDManager.GetWindow("Continue", ref sprite);
                        sprite.Open();
                        SP_Game.HUDManager.GetWindow("Retry", ref sprite);
                        sprite.Open();

                        _score_timer = 0.5f;
                        // Done is the state that UpdateControls requires before accepting a
                        // choice; with mouse and keyboard the cursor is shown too.
                        _score_state = ScoreState.Done;
                        _select_sprite.Visible = true;
                        if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
                        {
                            SP_Game.CustomInputManager.DrawMouseCursor(true);
                        }
                    }
                    break;
            }

        }

        public BonusRoomScreen()
        {
        }

        /// <summary>
        /// Loads static content, then creates the wave manager and room waves before
        /// base.Initialize, which depends on them existing.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            WaveManager = new IxnoVik.Entities.WaveManagement.WaveManager(ContentManagerName, false);
            WaveManager.Name = "WaveManager";
            mRoomWaves = new IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves(ContentManagerName, false);
            mRoomWaves.Name = "mRoomWaves";
            base.Initialize(addToManagers);
        }

        /// <summary>
        /// Custom setup runs after the base has added its objects, since CustomInitialize reads the
        /// player and the decor instances.
        /// </summary>
        public override void AddToManagers()
        {
            base.AddToManagers();
            CustomInitialize();
        }

        /// <summary>
        /// Wave logic is frozen while paused; the custom update runs only if the base activity did
        /// not finish the screen.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            if (!IsPaused)
            {
                WaveManager.Activity();
                RoomWaves.Activity();
            }
            base.Activity(firstTimeCalled);
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
        }

        /// <summary>
        /// Tears down every listed factory and the wave objects, then runs the base cleanup before
        /// CustomDestroy.
        /// </summary>
        public override void Destroy()
        {
            BaseEnemyFactory.Destroy();
            ArmoredChaseEnemyFactory.Destroy();
            BarrelFactory.Destroy();
            BigTetrominoFactory.Destroy();
            ButterflyEnemyFactory.Destroy();
            ChargeEnemyFactory.Destroy();
            ChaseEnemyFactory.Destroy();
            CrawlerDropEnemyFactory.Destroy();
            CrawlerEnemyFactory.Destroy();
            DislokEnemyFactory.Destroy();
            DodgeEnemyFactory.Destroy();
            EliteChaseEnemyFactory.Destroy();
            EMPBarrelFactory.Destroy();
            EMPDislokEnemyFactory.Destroy();
            EMPShootEnemyFactory.Destroy();
            EnergyEnemyFactory.Destroy();
            EvadeEnemyFactory.Destroy();
            ExplosionZoneEnemyFactory.Destroy();
            ExplosiveBarrelFactory.Destroy();
            GrapinEnemyFactory.Destroy();
            GuidedMissileEnemyFactory.Destroy();
            HidingTurretEnemyFactory.Destroy();
            IceBossFakeEnemyFactory.Destroy();
            KamikazeEnemyFactory.Destroy();
            MineEnemyFactory.Destroy();
            MissileLauncherEnemyFactory.Destroy();
            PounderEnemyFactory.Destroy();
            PowerUpEnemyFactory.Destroy();
            QuadraEnemyFactory.Destroy();
            RepairEnemyFactory.Destroy();
            SawEnemyFactory.Destroy();
            ScriptedTurretEnemyFactory.Destroy();
            ShieldedEnemyFactory.Destroy();
            ShooterEnemyFactory.Destroy();
            ShooterTripleEnemyFactory.Destroy();
            SI_BlocEnemyFactory.Destroy();
            SI_BombEnemyFactory.Destroy();
            SI_FreezeEnemyFactory.Destroy();
            SI_TurretEnemyFactory.Destroy();
            SlowBarrelFactory.Destroy();
            SnakeEnemyFactory.Destroy();
            SniperEnemyFactory.Destroy();
            SplitEnemyFactory.Destroy();
            StalactiteFactory.Destroy();
            TankerEnemyFactory.Destroy();
            TankerShootEnemyFactory.Destroy();
            TorchEnemyFactory.Destroy();
            TrapEnemyFactory.Destroy();
            TriangleEnemyFactory.Destroy();
            TurretEnemyFactory.Destroy();
            TwinEnemyFactory.Destroy();
            DestructibleObjectFactory.Destroy();
            GenericBulletFactory.Destroy();
            AntiShieldBulletFactory.Destroy();
            BaseBulletFactory.Destroy();
            BigBulletFactory.Destroy();
            BouncingBulletFactory.Destroy();
            EMPEnemyBulletFactory.Destroy();
            EnemyBulletFactory.Destroy();
            LaserBulletFactory.Destroy();
            MultiShootBulletFactory.Destroy();
            QuadrupleEnemyBulletFactory.Destroy();
            SingleEnemyBulletFactory.Destroy();
            SlowBulletFactory.Destroy();
            TankerEnemyBulletFactory.Destroy();
            TripleBulletFactory.Destroy();
            // The wave objects are checked for null, so Destroy also works when they were never
            // created.
            if (WaveManager != null)
            {
                WaveManager.Destroy();
            }
            if (RoomWaves != null)
            {
                RoomWaves.Destroy();
            }
            base.Destroy();
            CustomDestroy();
        }

        /// <summary>
        /// Sets the camera's follow offset (0, -25, 40) from the player and the field of view. It
        /// also sets the boost tunables again, overriding their field initializers.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            CameraPositionX = 0f;
            CameraPositionY = -25f;
            CameraPositionZ = 40f;
            FieldOfView = 0.35f;
            SpeedBoostDuration = 1f;
            SpeedBoostReloadTime = 5f;
            SpeedBoost = 2f;
        }

        /// <summary>
        /// The wave objects are added to the screen's layer after the base objects.
        /// </summary>
        public override void AddToManagersBottomUp()
        {
            base.AddToManagersBottomUp();
            WaveManager.AddToManagers(mLayer);
            mRoomWaves.AddToManagers(mLayer);
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            WaveManager.ConvertToManuallyUpdated();
            RoomWaves.ConvertToManuallyUpdated();
        }

        /// <summary>
        /// Loads the shared content for the waves, the exit gate and the score manager before the
        /// screen's own content.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            IxnoVik.Entities.WaveManagement.WaveManager.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.WaveManagement.RoomWaves.BaseRoomWaves.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.Decor.ExitGate.LoadStaticContent(contentManagerName);
            IxnoVik.Entities.ScoreManager.LoadStaticContent(contentManagerName);
            CustomLoadStaticContent(contentManagerName);
        }

        private object GetMember(string memberName)
        {
            return null;
        }
	}
}
