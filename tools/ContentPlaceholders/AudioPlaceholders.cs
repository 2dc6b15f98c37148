/*
 * Writes blank XACT audio content under the content folder's Audio directory: the global settings,
 * one wave bank per name from WaveBanks, and three sound banks named Room, Maze and MainMenu.
 * Write is the entry point; it builds the cue list once through AllCues and passes the same list
 * to every sound bank. Alongside each sound bank goes a selector that maps each cue to a number,
 * and for Room and Maze that number depends on the category CategoryOf gives the cue by name. The
 * writing of each file is left to the class's WriteGlobalSettings, WriteWaveBank and
 * WriteSoundBank.
 */
using System.Collections.Generic;
using System.IO;

namespace ContentPlaceholders
{
    /// <summary>
    /// Blank placeholder audio content: the XACT global settings (Content/Audio/Sounds.xgs), the sound banks
    /// and the wave banks AudioManager loads. Every cue the game plays or gets is in every sound bank (the bank
    /// loaded depends on the game mode); each plays one short silent wave from a wave bank that is loaded
    /// together with that sound bank in every game mode that uses it.
    /// </summary>
    public static partial class AudioPlaceholders
    {
        /// <summary>Categories: AudioManager sets the volume of / pauses "Music", "FX" and "GUI".</summary>
        const int CategoryMusic = 2, CategoryFx = 3, CategoryGui = 4;
        /// <summary>
        /// The Category constants are positions in this array ("Music" at 2, "FX" at 3, "GUI" at
        /// 4), so reordering or inserting names breaks that match.
        /// </summary>
        static readonly string[] Categories = { "Global", "Default", "Music", "FX", "GUI" };

        /// <summary>Cues played (PlaySound, Play3DSound, PlayLoopSound, Play3DLoopSound) or got (GetSound) by name.</summary>
        static readonly string[] CueNames =
        {
            "AITalk", "Airstrike_Asteroid_Land_01", "Airstrike_Electric_Land_01", "Airstrike_Fall_01", "Airstrike_Fire_Land_01",
            "Airstrike_LockOn_01", "Airstrike_Poison_Land_01", "Alarm", "Arcade_Level_Up_01", "BonusRoomTheme",
            "Boss06_Death", "Boss06_Ground_Shake_01", "Boss06_Intro_Debuff_01", "Boss06_Intro_EMP_01", "Boss06_Move_Fast_01",
            "Boss06_Move_Mid_01", "Boss06_Move_Slow_01", "Boss06_Pacman_Loop_01", "Boss06_Phase02_Move_01", "Boss06_Phase03_Rebound_01",
            "Boss06_Phase03_Star_Loop_01", "Boss06_Side_Return_01", "Boss06_Transition_ToPacman_01", "Boss06_Transition_ToPhase03_01",
            "Boss07_Ground_Shake_01", "Boss07_Laser_Startup_01", "Boss07_Slab_Flip_01",
            "Boss_01_Ingame_Appear_01", "Boss_01_Intro_Appear_01", "Boss_01_Intro_LightOn_01", "Boss_01_Loop01_01", "Boss_01_Loop02_01",
            "Boss_01_Loop_02_Fast_01",
            "Boss_02_Appear_01", "Boss_02_Disappear_01", "Boss_02_Grid_Break_01", "Boss_02_Intro_Rumble_OS_01", "Boss_02_Invincible_Loop_01",
            "Boss_02_Monster_Loop_01", "Boss_02_Rumble",
            "Boss_03_CenterSpot_Out_01", "Boss_03_Close_01", "Boss_03_EnergyContainer_Start_01", "Boss_03_Fire_Loop_01", "Boss_03_Fire_Start_01",
            "Boss_03_Flame_Drop_01", "Boss_03_GasRelease_OS_01", "Boss_03_Intro_01", "Boss_03_Laser_Loop_01", "Boss_03_Laser_Start_01",
            "Boss_03_Open_01", "Boss_03_Opened_Loop_01",
            "Boss_04_Hand_Clap", "Boss_04_Hand_Crush", "Boss_04_Hand_Start", "Boss_04_Rolling_Send", "Boss_04_Transition_ToHands",
            "Boss_05_Appear", "Boss_05_Iceberg_Fall", "Boss_05_Iceberg_Shot", "Boss_05_Intro_01", "Boss_05_Intro_AfterSpeech_01",
            "Boss_05_Robot_Multiplying", "Boss_05_Robot_Reducing", "Boss_05_Robot_Rotate", "Boss_05_Ship_AirCanon", "Boss_05_Ship_Appear",
            "Boss_05_Ship_Pilot", "Boss_05_Transition_AfterShip_01",
            "Boss_06_Intro_Ambience_01", "Boss_06_Intro_GroundFalling_01", "Boss_06_Janken_Ambience_01", "Boss_06_Janken_BossDeath_01",
            "Boss_06_Janken_Draw_01", "Boss_06_Janken_Error_01", "Boss_06_Janken_Intro_01", "Boss_06_Janken_Lose_01",
            "Boss_06_Janken_SignAppear_End_01", "Boss_06_Janken_SignAppear_OS_01", "Boss_06_Janken_Win_01",
            "Boss_06_Transition_Boss07_Fanfare_01",
            "Boss_07_BombWarning_01", "Boss_07_BoucingDisk_Rebound_01", "Boss_07_BoucingDisk_Shoot_01", "Boss_07_Charge_01",
            "Boss_07_Intro_EMP_01", "Boss_07_Intro_Halfred_01", "Boss_07_Laser_OS_01", "Boss_07_RotatingBlade_Loop_01",
            "Boss_07_Turret_Shoot_01",
            "Boss_Generic_Death_01", "Boss_Generic_Hit_01", "Boss_Generic_Shot_01",
            "CellReveal", "CheckpointUsed", "CircularSaw", "Debuff_ElectricShot_01", "EMP", "EnemyShoot", "EnemySpawn", "EnemySpawn_Big",
            "EnemySpawn_Mid", "Ennemy_EnergyBox_Drop_01", "Ennemy_EnergyBox_Teleport_01", "Ennemy_Hit", "Ennemy_RedCube_Death_01",
            "Ennemy_RoundShuttle_Big_Aggro_01", "Ennemy_RoundShuttle_Little_Aggro_01", "Ennemy_TractorBeam_Lvl01_Loop_01",
            "Ennemy_TractorBeam_Lvl02_add_01", "Ennemy_TractorBeam_Lvl03_add_01", "Ennemy_TractorBeam_Lvl04_add_01",
            "Ennemy_Triangle_Open_01", "Ennemy_Turrret_Rise_01",
            "Equip", "Error", "Event_Light_Off_01", "Event_Warning_01", "ExitRay", "ExploitUnlock", "Explosion", "FredHit", "FredRepair",
            "FredTalk", "Fred_Box_Drop_01", "Fred_Box_PickUp_01", "GameOver", "HexaEffect", "ItemAvailable", "ItemUnlock", "Item_Fall_01",
            "Item_Gain_01", "KeyUsed", "LevelUnlock", "Map_Ranks_Hide_01", "Map_Ranks_Show_01", "Map_StageMap_01", "MenuBack", "MenuMove",
            "MenuValid", "Money", "Money_Loop_01", "Nitro", "Object_Door_Open_01", "Object_FireTorch_Init_OS_01", "Object_FireTorch_Loop_01",
            "Object_FireTorch_Warning_OS_01", "Object_Gate_Close", "Object_Gate_Hit", "Object_Teleporter_01", "OverHeat", "PlayerEMP",
            "PlayerHit", "PlayerShoot", "Rank", "RoomStart", "Room_Shot_rebound", "ShieldImpact", "Stage1Boss", "Switch", "Teleport",
            "Theme", "Theme_Destroyed", "WeaponHeatAlert",
            "Weapon_AddShips_Start_01", "Weapon_BouncingDisk_01", "Weapon_BouncingDisk_Rebound_01", "Weapon_BurningTrail_Loop_01",
            "Weapon_EnergyMagnet_Loop_01", "Weapon_EvadeReactor_01", "Weapon_EvadeReactor_Upgraded_Start_01", "Weapon_FreezerPlasma_01",
            "Weapon_Mine_Explode_01", "Weapon_MultiShot_01", "Weapon_PlasmaTorch_OS_01", "Weapon_RotatingBlade_Loop_01",
            "Weapon_RotatingBlade_Upgraded_ShotDestroy", "Weapon_SpiralBomb_01", "Weapon_TimeStoper_01", "Weapon_Timeturret_OS_01",
            "Weapon_Turret_Off_01", "Weapon_Turret_Upgraded_Shoot_01", "WinFanfare", "XPGet",
        };

        /// <summary>
        /// These cues have no Menu, Map_ or Rank prefix, yet CategoryOf still puts them in GUI by
        /// looking them up here.
        /// </summary>
        static readonly string[] GuiCues =
        {
            "AITalk", "CellReveal", "CheckpointUsed", "Equip", "Error", "ExploitUnlock", "FredTalk", "ItemAvailable", "ItemUnlock",
            "KeyUsed", "LevelUnlock", "Money", "Money_Loop_01", "XPGet",
        };

        /// <summary>All cue names, with those built at run time: "Rank_" + rank letter, current stage + "Theme".</summary>
        static List<string> AllCues()
        {
            // Copies the static array into a new list, so the added names never touch CueNames and
            // each call returns a fresh list.
            List<string> cues = new List<string>(CueNames);
            // Adds seven cues, Rank_F through Rank_S, one per character of the string.
            foreach (char rank in "FEDCBAS")
                cues.Add("Rank_" + rank);
            // Adds Stage1ScreenTheme through Stage7ScreenTheme.
            for (int stage = 1; stage <= 7; stage++)
                cues.Add("Stage" + stage + "ScreenTheme");
            return cues;
        }

        /// <summary>
        /// Returns one of the three category constants, testing music first, then GUI, with FX as
        /// the fallback.
        /// </summary>
        static int CategoryOf(string cue)
        {
            // Checked first, so a name matching both rules counts as music, e.g. "BonusRoomTheme"
            // or the built "Stage3ScreenTheme".
            if (cue.EndsWith("Theme") || cue == "Stage1Boss" || cue == "GameOver" || cue == "WinFanfare")
                return CategoryMusic;
            // The prefix "Rank" catches the plain "Rank" cue and every built "Rank_" cue;
            // "Map_Ranks_Show_01" matches through "Map_".
            if (cue.StartsWith("Menu") || cue.StartsWith("Map_") || cue.StartsWith("Rank") || System.Array.IndexOf(GuiCues, cue) >= 0)
                return CategoryGui;
            // Anything else, e.g. "Explosion" or "PlayerShoot", is FX.
            return CategoryFx;
        }

        /// <summary>Wave banks loaded by name (LoadWaveBank), stage themes built as CurrentStage + "RoomTheme".</summary>
        static List<string> WaveBanks()
        {
            // Nine fixed names; the loops below bring the total to 22.
            List<string> banks = new List<string>
            {
                "RoomMusics", "Global_GUI", "Room_FX", "Build_GUI", "Maze_GUI", "MazeMusics", "MazeMusics_Stage7",
                "BonusRoomTheme", "GameOverTheme",
            };
            // Adds Stage1ScreenRoomTheme through Stage7ScreenRoomTheme.
            for (int stage = 1; stage <= 7; stage++)
                banks.Add("Stage" + stage + "ScreenRoomTheme");
            // Adds Boss1_FX through Boss6_FX, six banks.
            for (int boss = 1; boss <= 6; boss++)
                banks.Add("Boss" + boss + "_FX");
            return banks;
        }

        /// <summary>
        /// Takes the root content folder; every file it writes lands in its Audio subfolder.
        /// </summary>
        public static void Write(string content)
        {
            string audio = Path.Combine(content, "Audio");
            // Makes sure the Audio folder exists before any file is written into it; this does
            // nothing if the folder is already there.
            Directory.CreateDirectory(audio);

            // The global settings file, named Sounds.xgs.
            WriteGlobalSettings(Path.Combine(audio, "Sounds.xgs"));

            // Each bank's file is named after the bank, e.g. "Boss3_FX.xwb", and the name is
            // passed on as well.
            foreach (string bank in WaveBanks())
                WriteWaveBank(Path.Combine(audio, bank + ".xwb"), bank);

            // Built once and shared, so all three sound banks carry the identical cue list. For
            // Room, the selector gives 0 for music, 1 for GUI and 2 for FX, matching the three
            // names passed: "Theme" gives 0 (RoomMusics), "MenuMove" gives 1 (Global_GUI), and
            // "Explosion" gives 2 (Room_FX).
            List<string> cues = AllCues();
            // Each sound bank's cues play from wave banks that every game mode using that sound bank loads:
            // Room.xsb with RoomMusics, Global_GUI and Room_FX; Maze.xsb with Global_GUI and Maze_GUI;
            // MainMenu.xsb with Build_GUI, except GameOver, the one cue of the mode that loads only GameOverTheme.
            WriteSoundBank(Path.Combine(audio, "Room.xsb"), "Room", new[] { "RoomMusics", "Global_GUI", "Room_FX" }, cues,
                cue => CategoryOf(cue) == CategoryMusic ? 0 : CategoryOf(cue) == CategoryGui ? 1 : 2);
            // Two names, two numbers: GUI cues such as "XPGet" give 0 (Global_GUI), while every
            // music or FX cue gives 1 (Maze_GUI).
            WriteSoundBank(Path.Combine(audio, "Maze.xsb"), "Maze", new[] { "Global_GUI", "Maze_GUI" }, cues,
                cue => CategoryOf(cue) == CategoryGui ? 0 : 1);
            // Only the cue "GameOver" gives 1 (GameOverTheme); every other cue, music included,
            // gives 0 (Build_GUI).
            WriteSoundBank(Path.Combine(audio, "MainMenu.xsb"), "MainMenu", new[] { "Build_GUI", "GameOverTheme" }, cues,
                cue => cue == "GameOver" ? 1 : 0);
        }
    }
}
