using System.Globalization;
using System.Resources;

namespace IxnoVik.Locales
{
    /// <summary>
    /// The game's texts, read from Strings.resx (embedded as IxnoVik.Locales.Strings.resources)
    /// in the language of Culture. One property per text the game reads by name; texts picked at
    /// run time are read through ResourceManager.
    /// </summary>
    public class Strings
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Strings()
        {
        }

        /// <summary>
        /// The resource manager of this class, made on first use.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("IxnoVik.Locales.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// The language the properties read; null reads the current UI culture.
        /// </summary>
        public static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string ArcadeMode
        {
            get
            {
                return ResourceManager.GetString("ArcadeMode", resourceCulture);
            }
        }

        public static string ArcadeTitle
        {
            get
            {
                return ResourceManager.GetString("ArcadeTitle", resourceCulture);
            }
        }

        public static string Arcade_LevelMax
        {
            get
            {
                return ResourceManager.GetString("Arcade_LevelMax", resourceCulture);
            }
        }

        public static string AttackObjective
        {
            get
            {
                return ResourceManager.GetString("AttackObjective", resourceCulture);
            }
        }

        public static string AttackTitle
        {
            get
            {
                return ResourceManager.GetString("AttackTitle", resourceCulture);
            }
        }

        public static string AutoSave
        {
            get
            {
                return ResourceManager.GetString("AutoSave", resourceCulture);
            }
        }

        public static string BA_BBQ
        {
            get
            {
                return ResourceManager.GetString("BA_BBQ", resourceCulture);
            }
        }

        public static string BA_BBQ_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_BBQ_Desc", resourceCulture);
            }
        }

        public static string BA_Bomber
        {
            get
            {
                return ResourceManager.GetString("BA_Bomber", resourceCulture);
            }
        }

        public static string BA_Bomber_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Bomber_Desc", resourceCulture);
            }
        }

        public static string BA_Bounce
        {
            get
            {
                return ResourceManager.GetString("BA_Bounce", resourceCulture);
            }
        }

        public static string BA_Bounce_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Bounce_Desc", resourceCulture);
            }
        }

        public static string BA_Bullseye
        {
            get
            {
                return ResourceManager.GetString("BA_Bullseye", resourceCulture);
            }
        }

        public static string BA_Bullseye_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Bullseye_Desc", resourceCulture);
            }
        }

        public static string BA_ChainKill
        {
            get
            {
                return ResourceManager.GetString("BA_ChainKill", resourceCulture);
            }
        }

        public static string BA_ChainKill_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_ChainKill_Desc", resourceCulture);
            }
        }

        public static string BA_Company
        {
            get
            {
                return ResourceManager.GetString("BA_Company", resourceCulture);
            }
        }

        public static string BA_Company_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Company_Desc", resourceCulture);
            }
        }

        public static string BA_Dodge
        {
            get
            {
                return ResourceManager.GetString("BA_Dodge", resourceCulture);
            }
        }

        public static string BA_Dodge_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Dodge_Desc", resourceCulture);
            }
        }

        public static string BA_EMPKills
        {
            get
            {
                return ResourceManager.GetString("BA_EMPKills", resourceCulture);
            }
        }

        public static string BA_EMPKills_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_EMPKills_Desc", resourceCulture);
            }
        }

        public static string BA_Glue
        {
            get
            {
                return ResourceManager.GetString("BA_Glue", resourceCulture);
            }
        }

        public static string BA_Glue_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Glue_Desc", resourceCulture);
            }
        }

        public static string BA_HeatLove
        {
            get
            {
                return ResourceManager.GetString("BA_HeatLove", resourceCulture);
            }
        }

        public static string BA_HeatLove_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_HeatLove_Desc", resourceCulture);
            }
        }

        public static string BA_Knight
        {
            get
            {
                return ResourceManager.GetString("BA_Knight", resourceCulture);
            }
        }

        public static string BA_Knight_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Knight_Desc", resourceCulture);
            }
        }

        public static string BA_MultiKill
        {
            get
            {
                return ResourceManager.GetString("BA_MultiKill", resourceCulture);
            }
        }

        public static string BA_MultiKill_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_MultiKill_Desc", resourceCulture);
            }
        }

        public static string BA_Naked
        {
            get
            {
                return ResourceManager.GetString("BA_Naked", resourceCulture);
            }
        }

        public static string BA_Naked_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Naked_Desc", resourceCulture);
            }
        }

        public static string BA_Nitro
        {
            get
            {
                return ResourceManager.GetString("BA_Nitro", resourceCulture);
            }
        }

        public static string BA_Nitro_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Nitro_Desc", resourceCulture);
            }
        }

        public static string BA_OneLifer
        {
            get
            {
                return ResourceManager.GetString("BA_OneLifer", resourceCulture);
            }
        }

        public static string BA_OneLifer_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_OneLifer_Desc", resourceCulture);
            }
        }

        public static string BA_Paradox
        {
            get
            {
                return ResourceManager.GetString("BA_Paradox", resourceCulture);
            }
        }

        public static string BA_Paradox_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Paradox_Desc", resourceCulture);
            }
        }

        public static string BA_PatientMine
        {
            get
            {
                return ResourceManager.GetString("BA_PatientMine", resourceCulture);
            }
        }

        public static string BA_PatientMine_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_PatientMine_Desc", resourceCulture);
            }
        }

        public static string BA_PowerSteering
        {
            get
            {
                return ResourceManager.GetString("BA_PowerSteering", resourceCulture);
            }
        }

        public static string BA_PowerSteering_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_PowerSteering_Desc", resourceCulture);
            }
        }

        public static string BA_ShieldBlock
        {
            get
            {
                return ResourceManager.GetString("BA_ShieldBlock", resourceCulture);
            }
        }

        public static string BA_ShieldBlock_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_ShieldBlock_Desc", resourceCulture);
            }
        }

        public static string BA_Shotgun
        {
            get
            {
                return ResourceManager.GetString("BA_Shotgun", resourceCulture);
            }
        }

        public static string BA_Shotgun_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Shotgun_Desc", resourceCulture);
            }
        }

        public static string BA_Slow
        {
            get
            {
                return ResourceManager.GetString("BA_Slow", resourceCulture);
            }
        }

        public static string BA_Slow_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Slow_Desc", resourceCulture);
            }
        }

        public static string BA_Strike
        {
            get
            {
                return ResourceManager.GetString("BA_Strike", resourceCulture);
            }
        }

        public static string BA_Strike_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Strike_Desc", resourceCulture);
            }
        }

        public static string BA_Trail
        {
            get
            {
                return ResourceManager.GetString("BA_Trail", resourceCulture);
            }
        }

        public static string BA_Trail_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Trail_Desc", resourceCulture);
            }
        }

        public static string BA_TurretKills
        {
            get
            {
                return ResourceManager.GetString("BA_TurretKills", resourceCulture);
            }
        }

        public static string BA_TurretKills_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_TurretKills_Desc", resourceCulture);
            }
        }

        public static string BA_Vacuum
        {
            get
            {
                return ResourceManager.GetString("BA_Vacuum", resourceCulture);
            }
        }

        public static string BA_Vacuum_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_Vacuum_Desc", resourceCulture);
            }
        }

        public static string BA_XPGetter
        {
            get
            {
                return ResourceManager.GetString("BA_XPGetter", resourceCulture);
            }
        }

        public static string BA_XPGetter_Desc
        {
            get
            {
                return ResourceManager.GetString("BA_XPGetter_Desc", resourceCulture);
            }
        }

        public static string BR_BossTxt
        {
            get
            {
                return ResourceManager.GetString("BR_BossTxt", resourceCulture);
            }
        }

        public static string BR_LivesBonus
        {
            get
            {
                return ResourceManager.GetString("BR_LivesBonus", resourceCulture);
            }
        }

        public static string BR_Total
        {
            get
            {
                return ResourceManager.GetString("BR_Total", resourceCulture);
            }
        }

        public static string BonusScore
        {
            get
            {
                return ResourceManager.GetString("BonusScore", resourceCulture);
            }
        }

        public static string BossRushMode
        {
            get
            {
                return ResourceManager.GetString("BossRushMode", resourceCulture);
            }
        }

        public static string BossRush_Desc
        {
            get
            {
                return ResourceManager.GetString("BossRush_Desc", resourceCulture);
            }
        }

        public static string BossTitle
        {
            get
            {
                return ResourceManager.GetString("BossTitle", resourceCulture);
            }
        }

        public static string Build_StartBattle
        {
            get
            {
                return ResourceManager.GetString("Build_StartBattle", resourceCulture);
            }
        }

        public static string ContinueGame
        {
            get
            {
                return ResourceManager.GetString("ContinueGame", resourceCulture);
            }
        }

        public static string ControllAlready
        {
            get
            {
                return ResourceManager.GetString("ControllAlready", resourceCulture);
            }
        }

        public static string ControllBack
        {
            get
            {
                return ResourceManager.GetString("ControllBack", resourceCulture);
            }
        }

        public static string ControllBonusRoom
        {
            get
            {
                return ResourceManager.GetString("ControllBonusRoom", resourceCulture);
            }
        }

        public static string ControllDown
        {
            get
            {
                return ResourceManager.GetString("ControllDown", resourceCulture);
            }
        }

        public static string ControllFight
        {
            get
            {
                return ResourceManager.GetString("ControllFight", resourceCulture);
            }
        }

        public static string ControllFire
        {
            get
            {
                return ResourceManager.GetString("ControllFire", resourceCulture);
            }
        }

        public static string ControllFredBoost
        {
            get
            {
                return ResourceManager.GetString("ControllFredBoost", resourceCulture);
            }
        }

        public static string ControllFredGrab
        {
            get
            {
                return ResourceManager.GetString("ControllFredGrab", resourceCulture);
            }
        }

        public static string ControllGeneral
        {
            get
            {
                return ResourceManager.GetString("ControllGeneral", resourceCulture);
            }
        }

        public static string ControllLeft
        {
            get
            {
                return ResourceManager.GetString("ControllLeft", resourceCulture);
            }
        }

        public static string ControllPopup
        {
            get
            {
                return ResourceManager.GetString("ControllPopup", resourceCulture);
            }
        }

        public static string ControllRight
        {
            get
            {
                return ResourceManager.GetString("ControllRight", resourceCulture);
            }
        }

        public static string ControllUp
        {
            get
            {
                return ResourceManager.GetString("ControllUp", resourceCulture);
            }
        }

        public static string ControllWeapon1
        {
            get
            {
                return ResourceManager.GetString("ControllWeapon1", resourceCulture);
            }
        }

        public static string ControllWeapon2
        {
            get
            {
                return ResourceManager.GetString("ControllWeapon2", resourceCulture);
            }
        }

        public static string ControllWeapon3
        {
            get
            {
                return ResourceManager.GetString("ControllWeapon3", resourceCulture);
            }
        }

        public static string ControllWeapon4
        {
            get
            {
                return ResourceManager.GetString("ControllWeapon4", resourceCulture);
            }
        }

        public static string Credits_BossRushUnlocked
        {
            get
            {
                return ResourceManager.GetString("Credits_BossRushUnlocked", resourceCulture);
            }
        }

        public static string Credits_EasyNormalFinish
        {
            get
            {
                return ResourceManager.GetString("Credits_EasyNormalFinish", resourceCulture);
            }
        }

        public static string Credits_Galtano_Names1
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_Names1", resourceCulture);
            }
        }

        public static string Credits_Galtano_Names1_2
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_Names1_2", resourceCulture);
            }
        }

        public static string Credits_Galtano_Names2
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_Names2", resourceCulture);
            }
        }

        public static string Credits_Galtano_Names4
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_Names4", resourceCulture);
            }
        }

        public static string Credits_Galtano_SmallTitles1
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_SmallTitles1", resourceCulture);
            }
        }

        public static string Credits_Galtano_SmallTitles1_2
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_SmallTitles1_2", resourceCulture);
            }
        }

        public static string Credits_Galtano_SmallTitles2
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_SmallTitles2", resourceCulture);
            }
        }

        public static string Credits_Galtano_SmallTitles3
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_SmallTitles3", resourceCulture);
            }
        }

        public static string Credits_Galtano_SmallTitles4
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_SmallTitles4", resourceCulture);
            }
        }

        public static string Credits_Galtano_Title1
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_Title1", resourceCulture);
            }
        }

        public static string Credits_Galtano_Title2
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_Title2", resourceCulture);
            }
        }

        public static string Credits_Galtano_Title4
        {
            get
            {
                return ResourceManager.GetString("Credits_Galtano_Title4", resourceCulture);
            }
        }

        public static string Credits_HardcoreFinish
        {
            get
            {
                return ResourceManager.GetString("Credits_HardcoreFinish", resourceCulture);
            }
        }

        public static string Credits_Namcco_Title3
        {
            get
            {
                return ResourceManager.GetString("Credits_Namcco_Title3", resourceCulture);
            }
        }

        public static string Credits_TextBSS
        {
            get
            {
                return ResourceManager.GetString("Credits_TextBSS", resourceCulture);
            }
        }

        public static string Credits_TextMusic
        {
            get
            {
                return ResourceManager.GetString("Credits_TextMusic", resourceCulture);
            }
        }

        public static string Credits_TextSoundDesign
        {
            get
            {
                return ResourceManager.GetString("Credits_TextSoundDesign", resourceCulture);
            }
        }

        public static string Credits_ThanksText1
        {
            get
            {
                return ResourceManager.GetString("Credits_ThanksText1", resourceCulture);
            }
        }

        public static string Credits_ThanksText2
        {
            get
            {
                return ResourceManager.GetString("Credits_ThanksText2", resourceCulture);
            }
        }

        public static string Credits_ThanksTitle
        {
            get
            {
                return ResourceManager.GetString("Credits_ThanksTitle", resourceCulture);
            }
        }

        public static string Credits_Title2
        {
            get
            {
                return ResourceManager.GetString("Credits_Title2", resourceCulture);
            }
        }

        public static string Credits_TitleBSS
        {
            get
            {
                return ResourceManager.GetString("Credits_TitleBSS", resourceCulture);
            }
        }

        public static string Credits_TitleMusic
        {
            get
            {
                return ResourceManager.GetString("Credits_TitleMusic", resourceCulture);
            }
        }

        public static string Credits_TitleSoundDesign
        {
            get
            {
                return ResourceManager.GetString("Credits_TitleSoundDesign", resourceCulture);
            }
        }

        public static string DefendTitle
        {
            get
            {
                return ResourceManager.GetString("DefendTitle", resourceCulture);
            }
        }

        public static string Difficulty_Title
        {
            get
            {
                return ResourceManager.GetString("Difficulty_Title", resourceCulture);
            }
        }

        public static string EasyMode
        {
            get
            {
                return ResourceManager.GetString("EasyMode", resourceCulture);
            }
        }

        public static string EasyMode_Desc
        {
            get
            {
                return ResourceManager.GetString("EasyMode_Desc", resourceCulture);
            }
        }

        public static string EnemiesTitle
        {
            get
            {
                return ResourceManager.GetString("EnemiesTitle", resourceCulture);
            }
        }

        public static string Equipment_Barrel_Roll
        {
            get
            {
                return ResourceManager.GetString("Equipment_Barrel_Roll", resourceCulture);
            }
        }

        public static string Equipment_CircleAttack
        {
            get
            {
                return ResourceManager.GetString("Equipment_CircleAttack", resourceCulture);
            }
        }

        public static string Equipment_Flame_Thrower
        {
            get
            {
                return ResourceManager.GetString("Equipment_Flame_Thrower", resourceCulture);
            }
        }

        public static string Equipment_Multi_Shoot
        {
            get
            {
                return ResourceManager.GetString("Equipment_Multi_Shoot", resourceCulture);
            }
        }

        public static string Equipment_Shield
        {
            get
            {
                return ResourceManager.GetString("Equipment_Shield", resourceCulture);
            }
        }

        public static string Equipment_Shooting_Drones
        {
            get
            {
                return ResourceManager.GetString("Equipment_Shooting_Drones", resourceCulture);
            }
        }

        public static string Equipment_Turret
        {
            get
            {
                return ResourceManager.GetString("Equipment_Turret", resourceCulture);
            }
        }

        public static string FPPBossObjective
        {
            get
            {
                return ResourceManager.GetString("FPPBossObjective", resourceCulture);
            }
        }

        public static string GameOver_Hardcore
        {
            get
            {
                return ResourceManager.GetString("GameOver_Hardcore", resourceCulture);
            }
        }

        public static string HardMode
        {
            get
            {
                return ResourceManager.GetString("HardMode", resourceCulture);
            }
        }

        public static string HardMode_Desc
        {
            get
            {
                return ResourceManager.GetString("HardMode_Desc", resourceCulture);
            }
        }

        public static string HardcoreMode
        {
            get
            {
                return ResourceManager.GetString("HardcoreMode", resourceCulture);
            }
        }

        public static string HardcoreMode_Desc
        {
            get
            {
                return ResourceManager.GetString("HardcoreMode_Desc", resourceCulture);
            }
        }

        public static string Inventory_Equipment
        {
            get
            {
                return ResourceManager.GetString("Inventory_Equipment", resourceCulture);
            }
        }

        public static string Inventory_Upgrades
        {
            get
            {
                return ResourceManager.GetString("Inventory_Upgrades", resourceCulture);
            }
        }

        public static string ItemDescTitle
        {
            get
            {
                return ResourceManager.GetString("ItemDescTitle", resourceCulture);
            }
        }

        public static string ItemUnlocked
        {
            get
            {
                return ResourceManager.GetString("ItemUnlocked", resourceCulture);
            }
        }

        public static string Leaderboards
        {
            get
            {
                return ResourceManager.GetString("Leaderboards", resourceCulture);
            }
        }

        public static string LeaderboardsTitleFriends
        {
            get
            {
                return ResourceManager.GetString("LeaderboardsTitleFriends", resourceCulture);
            }
        }

        public static string LeaderboardsTitleLocal
        {
            get
            {
                return ResourceManager.GetString("LeaderboardsTitleLocal", resourceCulture);
            }
        }

        public static string LeaderboardsTitleOnline
        {
            get
            {
                return ResourceManager.GetString("LeaderboardsTitleOnline", resourceCulture);
            }
        }

        public static string Leaderboards_BossRush
        {
            get
            {
                return ResourceManager.GetString("Leaderboards_BossRush", resourceCulture);
            }
        }

        public static string Leaderboards_Build
        {
            get
            {
                return ResourceManager.GetString("Leaderboards_Build", resourceCulture);
            }
        }

        public static string Leaderboards_Global
        {
            get
            {
                return ResourceManager.GetString("Leaderboards_Global", resourceCulture);
            }
        }

        public static string Leaderboards_GoToFirst
        {
            get
            {
                return ResourceManager.GetString("Leaderboards_GoToFirst", resourceCulture);
            }
        }

        public static string Leaderboards_MyScore
        {
            get
            {
                return ResourceManager.GetString("Leaderboards_MyScore", resourceCulture);
            }
        }

        public static string Leaderboards_Name
        {
            get
            {
                return ResourceManager.GetString("Leaderboards_Name", resourceCulture);
            }
        }

        public static string Leaderboards_Rank
        {
            get
            {
                return ResourceManager.GetString("Leaderboards_Rank", resourceCulture);
            }
        }

        public static string Leaderboards_Room
        {
            get
            {
                return ResourceManager.GetString("Leaderboards_Room", resourceCulture);
            }
        }

        public static string Leaderboards_Score
        {
            get
            {
                return ResourceManager.GetString("Leaderboards_Score", resourceCulture);
            }
        }

        public static string Leaderboards_SwitchMode
        {
            get
            {
                return ResourceManager.GetString("Leaderboards_SwitchMode", resourceCulture);
            }
        }

        public static string LevelComplete
        {
            get
            {
                return ResourceManager.GetString("LevelComplete", resourceCulture);
            }
        }

        public static string Loading
        {
            get
            {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }

        public static string MainMenu
        {
            get
            {
                return ResourceManager.GetString("MainMenu", resourceCulture);
            }
        }

        public static string MazeScore_Complete
        {
            get
            {
                return ResourceManager.GetString("MazeScore_Complete", resourceCulture);
            }
        }

        public static string MazeScore_Rooms
        {
            get
            {
                return ResourceManager.GetString("MazeScore_Rooms", resourceCulture);
            }
        }

        public static string MazeScore_ScoreLevels
        {
            get
            {
                return ResourceManager.GetString("MazeScore_ScoreLevels", resourceCulture);
            }
        }

        public static string MouseWheelDown
        {
            get
            {
                return ResourceManager.GetString("MouseWheelDown", resourceCulture);
            }
        }

        public static string MouseWheelUp
        {
            get
            {
                return ResourceManager.GetString("MouseWheelUp", resourceCulture);
            }
        }

        public static string NewGame
        {
            get
            {
                return ResourceManager.GetString("NewGame", resourceCulture);
            }
        }

        public static string NewGameValid
        {
            get
            {
                return ResourceManager.GetString("NewGameValid", resourceCulture);
            }
        }

        public static string NoItemSelected
        {
            get
            {
                return ResourceManager.GetString("NoItemSelected", resourceCulture);
            }
        }

        public static string NormalMode
        {
            get
            {
                return ResourceManager.GetString("NormalMode", resourceCulture);
            }
        }

        public static string NormalMode_Desc
        {
            get
            {
                return ResourceManager.GetString("NormalMode_Desc", resourceCulture);
            }
        }

        public static string Notif_ArcadeUnlock
        {
            get
            {
                return ResourceManager.GetString("Notif_ArcadeUnlock", resourceCulture);
            }
        }

        public static string Objective_Arcade
        {
            get
            {
                return ResourceManager.GetString("Objective_Arcade", resourceCulture);
            }
        }

        public static string Objective_Defend
        {
            get
            {
                return ResourceManager.GetString("Objective_Defend", resourceCulture);
            }
        }

        public static string Objective_Survival
        {
            get
            {
                return ResourceManager.GetString("Objective_Survival", resourceCulture);
            }
        }

        public static string OptionControl
        {
            get
            {
                return ResourceManager.GetString("OptionControl", resourceCulture);
            }
        }

        public static string OptionGraphicAA
        {
            get
            {
                return ResourceManager.GetString("OptionGraphicAA", resourceCulture);
            }
        }

        public static string OptionGraphicBrightness
        {
            get
            {
                return ResourceManager.GetString("OptionGraphicBrightness", resourceCulture);
            }
        }

        public static string OptionGraphicContrast
        {
            get
            {
                return ResourceManager.GetString("OptionGraphicContrast", resourceCulture);
            }
        }

        public static string OptionGraphicFullscreen
        {
            get
            {
                return ResourceManager.GetString("OptionGraphicFullscreen", resourceCulture);
            }
        }

        public static string OptionGraphicHigh
        {
            get
            {
                return ResourceManager.GetString("OptionGraphicHigh", resourceCulture);
            }
        }

        public static string OptionGraphicLow
        {
            get
            {
                return ResourceManager.GetString("OptionGraphicLow", resourceCulture);
            }
        }

        public static string OptionGraphicMiddle
        {
            get
            {
                return ResourceManager.GetString("OptionGraphicMiddle", resourceCulture);
            }
        }

        public static string OptionGraphicShadows
        {
            get
            {
                return ResourceManager.GetString("OptionGraphicShadows", resourceCulture);
            }
        }

        public static string OptionGraphicTextures
        {
            get
            {
                return ResourceManager.GetString("OptionGraphicTextures", resourceCulture);
            }
        }

        public static string OptionGraphics
        {
            get
            {
                return ResourceManager.GetString("OptionGraphics", resourceCulture);
            }
        }

        public static string OptionMouseSensitivity
        {
            get
            {
                return ResourceManager.GetString("OptionMouseSensitivity", resourceCulture);
            }
        }

        public static string OptionOff
        {
            get
            {
                return ResourceManager.GetString("OptionOff", resourceCulture);
            }
        }

        public static string OptionOn
        {
            get
            {
                return ResourceManager.GetString("OptionOn", resourceCulture);
            }
        }

        public static string OptionParameterMenu
        {
            get
            {
                return ResourceManager.GetString("OptionParameterMenu", resourceCulture);
            }
        }

        public static string OptionParameters
        {
            get
            {
                return ResourceManager.GetString("OptionParameters", resourceCulture);
            }
        }

        public static string OptionSound
        {
            get
            {
                return ResourceManager.GetString("OptionSound", resourceCulture);
            }
        }

        public static string OptionSoundMenu
        {
            get
            {
                return ResourceManager.GetString("OptionSoundMenu", resourceCulture);
            }
        }

        public static string OptionSoundMusic
        {
            get
            {
                return ResourceManager.GetString("OptionSoundMusic", resourceCulture);
            }
        }

        public static string OptionSoundSFX
        {
            get
            {
                return ResourceManager.GetString("OptionSoundSFX", resourceCulture);
            }
        }

        public static string OptionVibration
        {
            get
            {
                return ResourceManager.GetString("OptionVibration", resourceCulture);
            }
        }

        public static string Options
        {
            get
            {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }

        public static string Options_Language
        {
            get
            {
                return ResourceManager.GetString("Options_Language", resourceCulture);
            }
        }

        public static string OrderTitle
        {
            get
            {
                return ResourceManager.GetString("OrderTitle", resourceCulture);
            }
        }

        public static string PauseText
        {
            get
            {
                return ResourceManager.GetString("PauseText", resourceCulture);
            }
        }

        public static string Pause_BackToCustomization
        {
            get
            {
                return ResourceManager.GetString("Pause_BackToCustomization", resourceCulture);
            }
        }

        public static string Pause_BackToSplashScreen
        {
            get
            {
                return ResourceManager.GetString("Pause_BackToSplashScreen", resourceCulture);
            }
        }

        public static string Pause_BacktoCheckpoint
        {
            get
            {
                return ResourceManager.GetString("Pause_BacktoCheckpoint", resourceCulture);
            }
        }

        public static string Pause_MainMenu
        {
            get
            {
                return ResourceManager.GetString("Pause_MainMenu", resourceCulture);
            }
        }

        public static string Pause_No
        {
            get
            {
                return ResourceManager.GetString("Pause_No", resourceCulture);
            }
        }

        public static string Pause_Quit
        {
            get
            {
                return ResourceManager.GetString("Pause_Quit", resourceCulture);
            }
        }

        public static string Pause_RestartRoom
        {
            get
            {
                return ResourceManager.GetString("Pause_RestartRoom", resourceCulture);
            }
        }

        public static string Pause_ResumeGame
        {
            get
            {
                return ResourceManager.GetString("Pause_ResumeGame", resourceCulture);
            }
        }

        public static string Pause_SkipTutorial
        {
            get
            {
                return ResourceManager.GetString("Pause_SkipTutorial", resourceCulture);
            }
        }

        public static string Pause_Sure
        {
            get
            {
                return ResourceManager.GetString("Pause_Sure", resourceCulture);
            }
        }

        public static string Pause_Yes
        {
            get
            {
                return ResourceManager.GetString("Pause_Yes", resourceCulture);
            }
        }

        public static string Popup_EndStage
        {
            get
            {
                return ResourceManager.GetString("Popup_EndStage", resourceCulture);
            }
        }

        public static string Popup_FullLife
        {
            get
            {
                return ResourceManager.GetString("Popup_FullLife", resourceCulture);
            }
        }

        public static string Popup_FullLife_NoFred
        {
            get
            {
                return ResourceManager.GetString("Popup_FullLife_NoFred", resourceCulture);
            }
        }

        public static string Popup_NoKey
        {
            get
            {
                return ResourceManager.GetString("Popup_NoKey", resourceCulture);
            }
        }

        public static string Popup_NoKey_NoFred
        {
            get
            {
                return ResourceManager.GetString("Popup_NoKey_NoFred", resourceCulture);
            }
        }

        public static string Popup_NoPotion
        {
            get
            {
                return ResourceManager.GetString("Popup_NoPotion", resourceCulture);
            }
        }

        public static string Popup_ObtainKey
        {
            get
            {
                return ResourceManager.GetString("Popup_ObtainKey", resourceCulture);
            }
        }

        public static string Popup_Potion
        {
            get
            {
                return ResourceManager.GetString("Popup_Potion", resourceCulture);
            }
        }

        public static string Popup_Scan
        {
            get
            {
                return ResourceManager.GetString("Popup_Scan", resourceCulture);
            }
        }

        public static string Popup_UseCheckpoint
        {
            get
            {
                return ResourceManager.GetString("Popup_UseCheckpoint", resourceCulture);
            }
        }

        public static string Popup_UseFullRepair
        {
            get
            {
                return ResourceManager.GetString("Popup_UseFullRepair", resourceCulture);
            }
        }

        public static string PressAnyKey
        {
            get
            {
                return ResourceManager.GetString("PressAnyKey", resourceCulture);
            }
        }

        public static string PressStart
        {
            get
            {
                return ResourceManager.GetString("PressStart", resourceCulture);
            }
        }

        public static string Progress_Bar_Done
        {
            get
            {
                return ResourceManager.GetString("Progress_Bar_Done", resourceCulture);
            }
        }

        public static string QuitGame
        {
            get
            {
                return ResourceManager.GetString("QuitGame", resourceCulture);
            }
        }

        public static string ResetAllControll
        {
            get
            {
                return ResourceManager.GetString("ResetAllControll", resourceCulture);
            }
        }

        public static string RoomInfosTitle
        {
            get
            {
                return ResourceManager.GetString("RoomInfosTitle", resourceCulture);
            }
        }

        public static string Save_Delete
        {
            get
            {
                return ResourceManager.GetString("Save_Delete", resourceCulture);
            }
        }

        public static string Save_Empty
        {
            get
            {
                return ResourceManager.GetString("Save_Empty", resourceCulture);
            }
        }

        public static string Save_Stage
        {
            get
            {
                return ResourceManager.GetString("Save_Stage", resourceCulture);
            }
        }

        public static string Score_BonusActions
        {
            get
            {
                return ResourceManager.GetString("Score_BonusActions", resourceCulture);
            }
        }

        public static string Score_Cleared
        {
            get
            {
                return ResourceManager.GetString("Score_Cleared", resourceCulture);
            }
        }

        public static string Score_Continue
        {
            get
            {
                return ResourceManager.GetString("Score_Continue", resourceCulture);
            }
        }

        public static string Score_General
        {
            get
            {
                return ResourceManager.GetString("Score_General", resourceCulture);
            }
        }

        public static string Score_PressStart
        {
            get
            {
                return ResourceManager.GetString("Score_PressStart", resourceCulture);
            }
        }

        public static string Score_Retry
        {
            get
            {
                return ResourceManager.GetString("Score_Retry", resourceCulture);
            }
        }

        public static string Score_Title
        {
            get
            {
                return ResourceManager.GetString("Score_Title", resourceCulture);
            }
        }

        public static string Score_Total
        {
            get
            {
                return ResourceManager.GetString("Score_Total", resourceCulture);
            }
        }

        public static string Shop_SoldOut
        {
            get
            {
                return ResourceManager.GetString("Shop_SoldOut", resourceCulture);
            }
        }

        public static string Splash_Pad
        {
            get
            {
                return ResourceManager.GetString("Splash_Pad", resourceCulture);
            }
        }

        public static string StoryMode
        {
            get
            {
                return ResourceManager.GetString("StoryMode", resourceCulture);
            }
        }

        public static string StoryMode_Cap
        {
            get
            {
                return ResourceManager.GetString("StoryMode_Cap", resourceCulture);
            }
        }

        public static string SurviveTitle
        {
            get
            {
                return ResourceManager.GetString("SurviveTitle", resourceCulture);
            }
        }

        public static string ToolTip_Activate
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Activate", resourceCulture);
            }
        }

        public static string ToolTip_BackToMap
        {
            get
            {
                return ResourceManager.GetString("ToolTip_BackToMap", resourceCulture);
            }
        }

        public static string ToolTip_Buy
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Buy", resourceCulture);
            }
        }

        public static string ToolTip_Cancel
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Cancel", resourceCulture);
            }
        }

        public static string ToolTip_Enter
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Enter", resourceCulture);
            }
        }

        public static string ToolTip_Exit
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Exit", resourceCulture);
            }
        }

        public static string ToolTip_FullRepair
        {
            get
            {
                return ResourceManager.GetString("ToolTip_FullRepair", resourceCulture);
            }
        }

        public static string ToolTip_Help
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Help", resourceCulture);
            }
        }

        public static string ToolTip_Help_PC
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Help_PC", resourceCulture);
            }
        }

        public static string ToolTip_Ok
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Ok", resourceCulture);
            }
        }

        public static string ToolTip_RemoveItem
        {
            get
            {
                return ResourceManager.GetString("ToolTip_RemoveItem", resourceCulture);
            }
        }

        public static string ToolTip_Save
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Save", resourceCulture);
            }
        }

        public static string ToolTip_Scan
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Scan", resourceCulture);
            }
        }

        public static string ToolTip_SelectEquipment
        {
            get
            {
                return ResourceManager.GetString("ToolTip_SelectEquipment", resourceCulture);
            }
        }

        public static string ToolTip_SelectSlot
        {
            get
            {
                return ResourceManager.GetString("ToolTip_SelectSlot", resourceCulture);
            }
        }

        public static string ToolTip_Shop
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Shop", resourceCulture);
            }
        }

        public static string ToolTip_StartBattle
        {
            get
            {
                return ResourceManager.GetString("ToolTip_StartBattle", resourceCulture);
            }
        }

        public static string ToolTip_Teleport
        {
            get
            {
                return ResourceManager.GetString("ToolTip_Teleport", resourceCulture);
            }
        }

        public static string ToolTip_UnselectSlot
        {
            get
            {
                return ResourceManager.GetString("ToolTip_UnselectSlot", resourceCulture);
            }
        }

        public static string ToolTip_UseKey
        {
            get
            {
                return ResourceManager.GetString("ToolTip_UseKey", resourceCulture);
            }
        }

        public static string TutoSlide_Action_1
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Action_1", resourceCulture);
            }
        }

        public static string TutoSlide_Action_2
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Action_2", resourceCulture);
            }
        }

        public static string TutoSlide_Action_3
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Action_3", resourceCulture);
            }
        }

        public static string TutoSlide_Action_Title
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Action_Title", resourceCulture);
            }
        }

        public static string TutoSlide_BA_Desc
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_BA_Desc", resourceCulture);
            }
        }

        public static string TutoSlide_BA_Title1
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_BA_Title1", resourceCulture);
            }
        }

        public static string TutoSlide_BA_Title2
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_BA_Title2", resourceCulture);
            }
        }

        public static string TutoSlide_Basics_1
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Basics_1", resourceCulture);
            }
        }

        public static string TutoSlide_Basics_1_Bis
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Basics_1_Bis", resourceCulture);
            }
        }

        public static string TutoSlide_Basics_2
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Basics_2", resourceCulture);
            }
        }

        public static string TutoSlide_Basics_3
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Basics_3", resourceCulture);
            }
        }

        public static string TutoSlide_Basics_4
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Basics_4", resourceCulture);
            }
        }

        public static string TutoSlide_Basics_5
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Basics_5", resourceCulture);
            }
        }

        public static string TutoSlide_Basics_Title
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Basics_Title", resourceCulture);
            }
        }

        public static string TutoSlide_Build_1
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Build_1", resourceCulture);
            }
        }

        public static string TutoSlide_Build_2
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Build_2", resourceCulture);
            }
        }

        public static string TutoSlide_Build_3
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Build_3", resourceCulture);
            }
        }

        public static string TutoSlide_Build_4
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Build_4", resourceCulture);
            }
        }

        public static string TutoSlide_Build_Title
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Build_Title", resourceCulture);
            }
        }

        public static string TutoSlide_Items_1
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Items_1", resourceCulture);
            }
        }

        public static string TutoSlide_Items_2
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Items_2", resourceCulture);
            }
        }

        public static string TutoSlide_Items_3
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Items_3", resourceCulture);
            }
        }

        public static string TutoSlide_Items_4
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Items_4", resourceCulture);
            }
        }

        public static string TutoSlide_Items_Title
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Items_Title", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_1
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_1", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_Action
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_Action", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_Action_Desc
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_Action_Desc", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_Bonus
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_Bonus", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_Bonus_Desc
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_Bonus_Desc", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_Checkpoint
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_Checkpoint", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_Checkpoint_Desc
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_Checkpoint_Desc", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_Exit
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_Exit", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_Exit_Desc
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_Exit_Desc", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_Shop
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_Shop", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_Shop_Desc
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_Shop_Desc", resourceCulture);
            }
        }

        public static string TutoSlide_Maze_Title
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Maze_Title", resourceCulture);
            }
        }

        public static string TutoSlide_Tips_1
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Tips_1", resourceCulture);
            }
        }

        public static string TutoSlide_Tips_2
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Tips_2", resourceCulture);
            }
        }

        public static string TutoSlide_Tips_3
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Tips_3", resourceCulture);
            }
        }

        public static string TutoSlide_Tips_4
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Tips_4", resourceCulture);
            }
        }

        public static string TutoSlide_Tips_5
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Tips_5", resourceCulture);
            }
        }

        public static string TutoSlide_Tips_6
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Tips_6", resourceCulture);
            }
        }

        public static string TutoSlide_Tips_Title
        {
            get
            {
                return ResourceManager.GetString("TutoSlide_Tips_Title", resourceCulture);
            }
        }

        public static string Unlocked
        {
            get
            {
                return ResourceManager.GetString("Unlocked", resourceCulture);
            }
        }

        public static string Upgrade_RequiredEquipment
        {
            get
            {
                return ResourceManager.GetString("Upgrade_RequiredEquipment", resourceCulture);
            }
        }

        public static string Upgrade_Unknown
        {
            get
            {
                return ResourceManager.GetString("Upgrade_Unknown", resourceCulture);
            }
        }

        public static string UpgradesTitle
        {
            get
            {
                return ResourceManager.GetString("UpgradesTitle", resourceCulture);
            }
        }
    }
}
