/*
 * Provides a text-viewer screen for localized strings, plus a static helper that prepares player
 * data for test levels. CustomInitialize collects every key of the current culture's string
 * resources, sorts them and builds the HUD windows. CustomActivity then moves through the keys and
 * six languages on key presses, or with P steps through all keys one per frame. RefreshDisplay
 * chooses, from substrings of the key, whether the text also goes into the dialog frame or the
 * description frame, and always shows the raw text, the key and the language name.
 * LoadTestRoomGlobalParameters sets lives by difficulty and unlocks equipment and upgrades in
 * cumulative tiers chosen by a digit character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Input;
using IxnoVik.HUD;
using FlatRedBall.Graphics;
using System.Xml.Serialization; 
using IxnoVik.Entities;
using IxnoVik.GlobalDataClasses;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace IxnoVik.Screens
{
    public class TestRoomScreen : Screen
    {
        // Desc display
        HUD_Sprite _dialog_box;
        /// <summary>
        /// Item-description frame. RefreshDisplay changes its font size and text position depending
        /// on the key shown.
        /// </summary>
        HUD_Sprite _description_box;
        HUD_Sprite _brut_text;
        HUD_Sprite _string_id;
        /// <summary>
        /// Resource keys in sorted order. _current_id indexes this list and must stay between 0 and
        /// Count - 1, because RefreshDisplay reads _string_ids[_current_id] without a check.
        /// </summary>
        List<string> _string_ids;
        /// <summary>
        /// Index of the key currently on screen.
        /// </summary>
        int _current_id;

        // Language display
        HUD_Sprite _language;
        /// <summary>
        /// Cultures offered for display, in PageUp/PageDown order. _current_language indexes this
        /// list and starts at 0.
        /// </summary>
        List<System.Globalization.CultureInfo> _language_list;
        int _current_language;

        // Automatic parsing
        bool _parsing;
        /// <summary>
        /// Last key index shown during the automatic sweep. While _parsing is true it advances by
        /// one each frame.
        /// </summary>
        int _parsing_id;

        public void CustomInitialize()
        {
            // Keys come only from the current culture's resource set, with tryParents false, so no
            // parent culture is used as a fallback for this key list.
            System.Resources.ResourceSet resourceSet = Locales.Strings.ResourceManager.GetResourceSet(CultureInfo.CurrentCulture, false, false);

            System.Collections.IDictionaryEnumerator enumerator = resourceSet.GetEnumerator();

            _string_ids = new List<string>();

            while (enumerator.MoveNext())
            {
                _string_ids.Add(enumerator.Entry.Key.ToString());
            }

            // Sorting with the default string comparer gives a stable alphabetical order,
            // independent of the order in which the resource set enumerates its entries.
            _string_ids.Sort();

            _current_id = 0;

            _language_list = new List<CultureInfo>();
            // CreateSpecificCulture turns each neutral language code into a full specific culture.
            // Index 0 is the English one, so English is shown first.
            _language_list.Add(System.Globalization.CultureInfo.CreateSpecificCulture("en"));
            _language_list.Add(System.Globalization.CultureInfo.CreateSpecificCulture("fr"));
            _language_list.Add(System.Globalization.CultureInfo.CreateSpecificCulture("ru"));
            _language_list.Add(System.Globalization.CultureInfo.CreateSpecificCulture("de"));
            _language_list.Add(System.Globalization.CultureInfo.CreateSpecificCulture("pt"));
            _language_list.Add(System.Globalization.CultureInfo.CreateSpecificCulture("pl"));

            _current_language = 0;

            _parsing = false;
            _parsing_id = 0;

            SP_Game.HUDManager.LoadTexture("Characters/Fred");
            SP_Game.HUDManager.LoadTexture("InGame/Frame_Dialog");
            SP_Game.HUDManager.LoadTexture("Menus/Frame_Item_Description");

            // Dialog frame drawn 10 depth units above its default. Its text sits at an offset
            // inside the frame.
            _dialog_box = SP_Game.HUDManager.AddWindow("Dialog", "InGame/Frame_Dialog", new Vector2(0.6f, 0.825f), true, false, null);
            _dialog_box.TextPosition = new Vector2(0.28f, 0.2f);
            _dialog_box.TextColor = Microsoft.Xna.Framework.Color.White;
            _dialog_box.Depth += 10;

            // This character portrait is kept in no field. Making the dialog box its parent window
            // ties it to the frame, and CustomDestroy removes it by its window name "Character".
            HUD_Sprite sprite = SP_Game.HUDManager.AddWindow("Character", "Characters/Fred", new Vector2(0.105f, 0.15f), true, false, "");
            sprite.ParentWindow = _dialog_box;

            _description_box = SP_Game.HUDManager.AddWindow("ItemDesc", "Menus/Frame_Item_Description", new Vector2(0.2f, 0.7f), true, false, null);
            _description_box.TextPosition = new Vector2(0.08f, 0.5f);
            _description_box.SetTextColor(255, 255, 255);

            _brut_text = SP_Game.HUDManager.AddWindow("BrutText", "", new Vector2(0.1f, 0.2f), true, false, null);
            _brut_text.SetTextColor(255, 255, 255);


            _string_id = SP_Game.HUDManager.AddWindow("StringID", "", new Vector2(0.05f, 0.05f), true, false, null);
            _string_id.SetTextColor(125, 125, 255);

            _language = SP_Game.HUDManager.AddWindow("Language", "", new Vector2(0.35f, 0.05f), true, false, null);
            _language.SetTextColor(255, 125, 155);

            // Fills all text windows for key 0 right away, so the screen is not blank before the
            // first key press.
            RefreshDisplay();
        }

        public void CustomActivity(bool firstTimeCalled)
        {
            // During a sweep, each frame shows the next key and returns before any keyboard check,
            // so navigation input is ignored until the sweep ends. Example with 3 keys: after P,
            // the next frames show index 1 and then 2. At 2 (Count - 1) the sweep stops and
            // _current_id stays on 2.
            if (_parsing)
            {
                _parsing_id++;

                _current_id = _parsing_id;

                if (_current_id == (_string_ids.Count - 1))
                {
                    _parsing = false;
                    _parsing_id = 0;
                }

                RefreshDisplay();

                return;
            }

            // P only arms the sweep. The first key change shows on the following frame, and the
            // early return ignores other keys pressed in the same frame.
            if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.P))
            {
                _parsing = true;
                _parsing_id = 0;

                return;
            }
            
            // Nav locale
            if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.Right))
            {
                // Right moves one key forward and wraps from the last key to index 0.
                _current_id = (_current_id + 1) %  _string_ids.Count;

                RefreshDisplay();
            }

            if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.Down))
            {
                // Down jumps ten keys forward with wrap-around. Example with 25 keys: 20 + 10 =
                // 30, and 30 % 25 = 5.
                _current_id = (_current_id + 10) % _string_ids.Count;

                RefreshDisplay();
            }

            if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.Left))
            {
                // Left steps back one key, and from index 0 it wraps to the last key.
                _current_id--;

                if (_current_id < 0)
                {
                    _current_id = _string_ids.Count -1;
                }

                RefreshDisplay();
            }
            
            if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.Up))
            {
                // Up jumps ten keys back, but any negative result goes to the last key rather than
                // wrapping by the remainder. Example with 25 keys: 3 - 10 = -7, which becomes 24.
                _current_id -= 10;

                if (_current_id < 0)
                {
                    _current_id = _string_ids.Count - 1;
                }

                RefreshDisplay();
            }

            //Language navigation
            if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.PageUp))
            {
                // PageUp and PageDown cycle through the six cultures with wrap-around in both
                // directions. Each press redraws using the same key.
                _current_language--;

                if (_current_language < 0)
                {
                    _current_language = _language_list.Count - 1;
                }

                RefreshDisplay();
            }

            if (InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.PageDown))
            {
                _current_language = (_current_language + 1) % _language_list.Count;

                RefreshDisplay();
            }
        }// end CustomActivity
        
        /// <summary>
        /// Removes the five windows held in fields by reference. The portrait is removed by name,
        /// since no field holds it.
        /// </summary>
        public void CustomDestroy()
        {
            SP_Game.HUDManager.RemoveWindow(_description_box);
            SP_Game.HUDManager.RemoveWindow(_dialog_box);
            SP_Game.HUDManager.RemoveWindow(_brut_text);
            SP_Game.HUDManager.RemoveWindow(_string_id);
            SP_Game.HUDManager.RemoveWindow(_language);

            SP_Game.HUDManager.RemoveWindow("Character");

        }

		static void CustomLoadStaticContent(string contentManagerName)
		{
        }

        /// <summary>
        /// Both framed boxes are cleared first, so a key that matches neither category below leaves
        /// no text from the previous key. The raw text, key and language windows are written on
        /// every call.
        /// </summary>
        void RefreshDisplay()
        {
            string current_string_id = _string_ids[_current_id];
            _dialog_box.SetText("");
            _description_box.SetText("");

            // A key containing any of these substrings is shown in the description frame at font
            // size 12, unless the branch below overrides that.
            if (current_string_id.Contains("Equipment_") || current_string_id.Contains("Upgrade_") || current_string_id.Contains("Objective") || current_string_id.Contains("Supply_") || current_string_id.Contains("BossRush_") || current_string_id.Contains("Build_StartBattle"))
            {
                _description_box.TextFontSize = 12;
                _description_box.TextPosition = new Vector2(0.08f, 0.4f);

                // "Objective" and "Build_StartBattle" keys drop to size 10 and keep position 0.4.
                // Because this check comes first, a key that also contains "Desc" is handled here.
                // Other "Desc" keys get size 10 and the lower 0.5 position.
                if (current_string_id.Contains("Objective") || current_string_id.Contains("Build_StartBattle"))
                {
                    _description_box.TextFontSize = 10;
                }
                else if (current_string_id.Contains("Desc"))
                {
                    _description_box.TextFontSize = 10;
                    _description_box.TextPosition = new Vector2(0.08f, 0.5f);
                }

                _description_box.SetText(Locales.Strings.ResourceManager.GetString(_string_ids[_current_id], _language_list[_current_language]));
            }
            
            // This check is independent of the description check above, so a key matching a
            // substring from both lists appears in both frames.
            if (current_string_id.Contains("Intro") || current_string_id.Contains("Dialog") || current_string_id.Contains("Popup") || current_string_id.Contains("Quantic") || current_string_id.Contains("Volcano") || current_string_id.Contains("RPS") || current_string_id.Contains("FPPBoss") || current_string_id.Contains("GameOver_NoFred") || current_string_id.Contains("Maze_Scan") || current_string_id.Contains("Tuto_") || current_string_id.Contains("Outro") || current_string_id.Contains("Ending"))
            {
                _dialog_box.SetText(Locales.Strings.ResourceManager.GetString(_string_ids[_current_id], _language_list[_current_language]));
            }

            // The raw window always shows the looked-up string for the chosen culture, whatever
            // the key's category.
            _brut_text.SetText(Locales.Strings.ResourceManager.GetString(_string_ids[_current_id], _language_list[_current_language]));

            _string_id.SetText(_string_ids[_current_id]);
            _language.SetText(_language_list[_current_language].DisplayName);
        }

        public static void LoadTestRoomGlobalParameters(char level)
        {
            // Works by character code. For example '4' - '0' gives 4, and any character below '2'
            // unlocks nothing below.
            int lvl = level - '0'; // convert char to int

            // Sets the starting lives: 6 on Easy, 5 on Normal, 4 on Hard and Hardcore. Any other
            // difficulty leaves MaxLives and NbLives as they were, and the tier bonuses below
            // still add to them.
            switch (GlobalDatas.Instance.CurrentDatas.Difficulty)
            {
                case Difficulty.Easy:
                    {
                        GlobalDatas.Instance.CurrentDatas.MaxLives = 6;
                        GlobalDatas.Instance.CurrentDatas.NbLives = 6;
                        break;
                    }
                case Difficulty.Normal:
                    {
                        GlobalDatas.Instance.CurrentDatas.MaxLives = 5;
                        GlobalDatas.Instance.CurrentDatas.NbLives = 5;
                        break;
                    }
                case Difficulty.Hard:
                    {

                        GlobalDatas.Instance.CurrentDatas.MaxLives = 4;
                        GlobalDatas.Instance.CurrentDatas.NbLives = 4;
                        break;
                    }
                case Difficulty.Hardcore:
                    {
                        GlobalDatas.Instance.CurrentDatas.MaxLives = 4;
                        GlobalDatas.Instance.CurrentDatas.NbLives = 4;
                        break;
                    }
                default:
                    break;
            }

            // The tiers are separate ifs rather than else-ifs, so a higher level also gets every
            // lower tier. Each unlock is guarded by a check, so items already unlocked are not
            // unlocked again.
            if (lvl >= 2)
            {
                // Tier 2 unlocks six equipment items through IsWeaponUnlocked and UnlockItem, and
                // six upgrades through IsUpgradeUnlocked and UnlockUpgrade.
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Rapid_Shoot"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Rapid_Shoot", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Turret"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Turret", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_EMP_Bomb"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_EMP_Bomb", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Mine"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Mine", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Shield"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Shield", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Dash"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Dash", true);
                }

                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Speed"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Speed", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Big_Shoot"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Big_Shoot", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Shoot_Speed"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Shoot_Speed", true);
                }

                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_XP"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_XP", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Mirror"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Mirror", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Armor"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Armor", true);
                }

                // Lives rise by one at tiers 2, 4 and 6. Example on Normal with '4': 5 + 1 + 1 = 7
                // for both MaxLives and NbLives.
                GlobalDatas.Instance.CurrentDatas.MaxLives += 1;
                GlobalDatas.Instance.CurrentDatas.NbLives += 1;
            }

            if (lvl >= 3)
            {
                // Tier 3 unlocks four equipment items and four upgrades. It grants no extra life.
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Flame_Thrower"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Flame_Thrower", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Multi_Shoot"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Multi_Shoot", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Energizer"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Energizer", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Barrel_Roll"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Barrel_Roll", true);
                }

                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Cooldown"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Cooldown", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Heat"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Heat", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Turret"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Turret", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_EnergySaving"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_EnergySaving", true);
                }
            }

            if (lvl >= 4)
            {
                // Tier 4 unlocks four equipment items and four upgrades, then adds one life.
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Triple_Shoot"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Triple_Shoot", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Time_Paradox"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Time_Paradox", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_SlowArea"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_SlowArea", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Shooting_Drones"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Shooting_Drones", true);
                }

                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Multishot"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Multishot", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_FlameThrower"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_FlameThrower", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_BarrelRoll"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_BarrelRoll", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Money"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Money", true);
                }

                GlobalDatas.Instance.CurrentDatas.MaxLives += 1;
                GlobalDatas.Instance.CurrentDatas.NbLives += 1;
            }

            if (lvl >= 5)
            {
                // Tier 5 unlocks three equipment items and three upgrades. It grants no extra
                // life.
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Bouncing_Shoot"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Bouncing_Shoot", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_CircleAttack"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_CircleAttack", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Slow_Shot"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Slow_Shot", true);
                }

                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Immune"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Immune", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Kamikaze"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Kamikaze", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_FreeItem"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_FreeItem", true);
                }
            }

            if (lvl >= 6)
            {
                // Tier 6 unlocks three equipment items and three upgrades, then adds the last
                // extra life.
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Trail"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Trail", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Bomb"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Bomb", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsWeaponUnlocked("Equipment_Berserk"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockItem("Equipment_Berserk", true);
                }

                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Optimizer"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Optimizer", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_Drones"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_Drones", true);
                }
                if (!GlobalDatas.Instance.CurrentDatas.IsUpgradeUnlocked("Upgrade_CircleAttack"))
                {
                    GlobalDatas.Instance.CurrentDatas.UnlockUpgrade("Upgrade_CircleAttack", true);
                }

                GlobalDatas.Instance.CurrentDatas.MaxLives += 1;
                GlobalDatas.Instance.CurrentDatas.NbLives += 1;
            }
        }

        public TestRoomScreen()
            : base("TestRoomScreen")
        {
        }

        /// <summary>
        /// PostInitialize runs before base.Initialize. The HUD windows are built only when
        /// addToManagers is true, because that is the only path to AddToManagers and so to
        /// CustomInitialize.
        /// </summary>
        public override void Initialize(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            PostInitialize();
            base.Initialize(addToManagers);
            if (addToManagers)
            {
                AddToManagers();
            }
        }

        /// <summary>
        /// AddToManagersBottomUp runs before CustomInitialize, so a subclass's additions are in
        /// place before the HUD windows are created.
        /// </summary>
        public override void AddToManagers()
        {
            AddToManagersBottomUp();
            CustomInitialize();
        }

        /// <summary>
        /// The per-frame viewer logic runs only while the base has not marked the screen's activity
        /// as finished.
        /// </summary>
        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
        }

        /// <summary>
        /// base.Destroy runs first. The HUD windows are then removed by CustomDestroy.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            CustomDestroy();
        }

        /// <summary>
        /// Empty overridable hooks. Initialize and AddToManagers call the first two of them in a
        /// fixed order.
        /// </summary>
        public virtual void PostInitialize()
        {
        }

        public virtual void AddToManagersBottomUp()
        {
        }

        public virtual void ConvertToManuallyUpdated()
        {
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            CustomLoadStaticContent(contentManagerName);
        }

        /// <summary>
        /// Returns null for every member name.
        /// </summary>
        object GetMember(string memberName)
        {
            return null;
        }
    }
}
