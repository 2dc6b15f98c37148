/*
 * Writes a blank texture .xnb for every texture path the game loads: the HUD textures under
 * Content/HUD, the item icons under HUD/Equipements with an "Equipment_" prefix, other textures by
 * their content path, and one sky sphere texture per stage. Each path goes through WriteTexture,
 * which gives XnbWriter a one-reader list and lets WriteTextureBody write an 8x8, single-mip,
 * fully transparent Color texture. The Stages list is shared with the model writer, which builds
 * one maze ground model per stage from it.
 */
using System.IO;

namespace ContentPlaceholders
{
    public static partial class AssetPlaceholders
    {
        /// <summary>
        /// Texture side: the game reads no pixel; animated sprites split a texture's width into up to 7 frames,
        /// which keeps each frame at least one pixel wide.
        /// </summary>
        const int TextureSize = 8;

        /// <summary>Textures loaded through HUDManager.LoadTexture (content folder Content/HUD).</summary>
        static readonly string[] HudTextures =
        {
            "ArcadeRooms/Arcade_Sheet", "Arrows/Arrow_Left", "Bonus_Screen/Bonus_Continue", "Bonus_Screen/Bonus_Sheet",
            "Buttons/Buttons_Sheet", "Characters/Fred", "Characters/FredBroken", "Characters/FredEvil", "Characters/Hal",
            "Characters/HalError", "Enemies/Enemies_Sheet", "Equipements/Equipment_Circle", "Equipements/Equipment_Cooldown",
            "Equipements/Equipment_Empty", "Equipements/Equipment_Heat", "Equipements/Equipment_Octo",
            "Equipements/Equipments_Sheet", "Gauges/Attack_Gauge_Empty", "Gauges/Defend_Gauge_Empty", "Gauges/Gauge_Empty",
            "Gauges/Gauge_Fill", "Gauges/Objectives_Gauge_Fill", "Icons/Icons_Sheet", "InGame/BlackScreen", "InGame/Bonus_Frame",
            "InGame/Frame_Dialog", "InGame/Frame_Ship", "InGame/Frame_Ship_Buttons", "InGame/GameOver", "InGame/Health_Bar_Fill",
            "InGame/Progression_Bar", "InGame/Progression_Bar_Boss", "InGame/Progression_Bar_Defense",
            "InGame/Progression_Bar_Fill", "InGame/Score_Frame", "InGame/TimerArcade_Frame", "InGame/Unlocked_Frame", "Loading",
            "Loading_Icon", "Menus/Back_Arrow", "Menus/Build_Sheet", "Menus/Frame_Dialog", "Menus/Frame_Item_Description",
            "Menus/Frame_Room_Score", "Menus/Frame_Score_Start", "Menus/Gauge_Empty", "Menus/Gauge_Fill", "Menus/Gauge_MapUsed",
            "Menus/Line_Attack", "Menus/Line_Defense", "Menus/Line_Enemies", "Menus/Line_Energy", "Menus/Line_Exploit",
            "Menus/Line_Life", "Menus/Line_LifePerfect", "Menus/Line_Score_Room", "Menus/Maze_Sheet", "Menus/New_Highscore",
            "Menus/Pause_BG", "Menus/Score_Frame", "Menus/Score_Line", "Menus/Splash_Sheet", "Menus/Start_Button",
            "Ranks/Ranks_Sheet", "Shop/Arrow_Shop", "Shop/Shop_Blueprint", "Shop/Shop_Sheet", "Supplies/Supplies_Sheet",
            "Tutorial/Tuto_Sheet", "Upgrades/Upgrade_Empty", "Upgrades/Upgrades_Sheet",
            // Menus and sprites loaded by path through the game's content managers (folder Content/HUD).
            "InGame/cursor", "Menus/Build_Background", "Menus/FlatSplash", "Menus/LanleViaSplash", "Menus/Pad_Splash",
            "Menus/Spash_Screen_Fpp", "Menus/Spash_Screen_Fpp_normal", "Menus/Splash_Galtano",
        };

        /// <summary>Icons of the items (Inventory loads "Equipements/" + each item's Icon).</summary>
        static readonly string[] ItemIcons =
        {
            "Barrel_Roll", "Berserk", "Bomb", "Bouncing_Shoot", "CircleAttack", "Dash", "EMP_Bomb", "Energizer", "Flame_Thrower",
            "Mine", "Multi_Shoot", "Rapid_Shoot", "Shield", "Shooting_Drones", "Slow_Shot", "Time_Paradox", "Trail",
            "Triple_Shoot", "Turret",
        };

        /// <summary>Other textures loaded by path from the Content folder.</summary>
        static readonly string[] Textures =
        {
            "Entities/Bullets/BaseBullet/impact_test2", "Entities/Bullets/BaseBullet/shoot", "Entities/Bullets/BaseBullet/tir_1",
            "Entities/Bullets/BaseBullet/tir_3", "Entities/Bullets/BigBullet/Fat_shoot",
            "Entities/Bullets/BigBullet/Shootx2", "Entities/Bullets/BouncingBullet/Disk", "Entities/Bullets/EMPEnemyBullet/EMP_Shoot",
            "Entities/Bullets/EnemyBullet/Enemy_shoot_ball", "Entities/Bullets/EnemyBullet/impact_enemy",
            "Entities/Bullets/EnemyBullet/impact_enemy2", "Entities/Bullets/LaserBullet/Aiming_shoot",
            "Entities/Bullets/LaserBullet/FinalBoss_shoot", "Entities/Bullets/MultiShootBullet/shoot",
            "Entities/Bullets/QuadrupleEnemyBullet/Quadri_shoot", "Entities/Bullets/SlowBullet/Slow_Wave",
            "Entities/Bullets/TankerEnemyBullet/Tanker_Shoot_Bullet", "Models/Fred/Eye_illume2",
            "Textures/PostProcess/SketchTexture",
            // LE_Lava's default textures and SPG_WaterDrawableBatch's wave maps.
            "Textures/Lava/Lava_Texture", "Textures/Lava/wave0", "Textures/Lava/wave1",
        };

        /// <summary>Stages, by the folder names the game builds from GlobalDatas.CurrentStage.</summary>
        static readonly string[] Stages =
        {
            "Stage1Screen", "Stage2Screen", "Stage3Screen", "Stage4Screen", "Stage5Screen", "Stage6Screen", "Stage7Screen",
        };

        /// <summary>
        /// File paths are the asset names plus ".xnb" under the content folder, so each path here
        /// must match the name the game passes to its content manager, including its case and
        /// folder spelling.
        /// </summary>
        static void WriteTextures(string content)
        {
            // HUD textures go under the HUD subfolder because they are loaded relative to
            // Content/HUD, so "Loading" becomes HUD/Loading.xnb.
            foreach (string name in HudTextures)
                WriteTexture(Path.Combine(content, "HUD", name + ".xnb"));
            // The prefix is added here, so the list holds bare icon names: "Dash" becomes
            // HUD/Equipements/Equipment_Dash.xnb.
            foreach (string icon in ItemIcons)
                WriteTexture(Path.Combine(content, "HUD", "Equipements", "Equipment_" + icon + ".xnb"));
            // These names already carry their full content-relative folder, such as
            // Textures/Lava/wave0.
            foreach (string name in Textures)
                WriteTexture(Path.Combine(content, name + ".xnb"));
            // SPG_SkySphere: one sky texture per stage.
            foreach (string stage in Stages)
                WriteTexture(Path.Combine(content, "Textures", "SkySphere", "Sky_Sphere_" + stage + ".xnb"));
        }

        /// <summary>
        /// Every texture uses the same TextureSize for both sides, so all placeholder textures are
        /// square and identical apart from their path.
        /// </summary>
        static void WriteTexture(string path)
        {
            // The reader list holds only Texture2DReader, so the texture is the only object type
            // declared in the file.
            XnbWriter.Write(path, new[] { Texture2DReader }, writer => WriteTextureBody(writer, TextureSize, TextureSize));
        }

        /// <summary>
        /// The reader name must match MonoGame's reader type name exactly, or the content manager
        /// cannot find the reader for the file.
        /// </summary>
        const string Texture2DReader = "Microsoft.Xna.Framework.Content.Texture2DReader";

        /// <summary>A transparent SurfaceFormat.Color texture with one mip level (after its reader index).</summary>
        static void WriteTextureBody(BinaryWriter writer, int width, int height)
        {
            // SurfaceFormat.Color stores 4 bytes per pixel, which is where the factor of 4 in the
            // data size below comes from.
            writer.Write(0); // SurfaceFormat.Color
            writer.Write(width);
            writer.Write(height);
            // Mip level count: with one level, exactly one block of pixel data follows.
            writer.Write(1);
            // Byte count of that level's data: for the 8x8 placeholder, 8 * 8 * 4 = 256 bytes.
            writer.Write(width * height * 4);
            // All bytes are zero, so every pixel has zero red, green, blue and alpha and the
            // texture draws fully transparent.
            writer.Write(new byte[width * height * 4]);
        }
    }
}
