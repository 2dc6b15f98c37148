using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ContentPlaceholders
{
    public static partial class AssetPlaceholders
    {
        /// <summary>Models loaded by path from the Content folder.</summary>
        static readonly string[] Models =
        {
            "Models/Cinematics/Intro_Shot1/Intro_Shot1", "Models/Cinematics/Intro_Shot1/Scrap1",
            "Models/Cinematics/Intro_Shot1/Scrap2", "Models/Cinematics/Intro_Shot1/Scrap3",
            "Models/Decors/Barrel_Large", "Models/Decors/Barrel_Medium", "Models/Decors/Barrel_Small", "Models/Decors/Bonus_Pod",
            "Models/Decors/Circular_Saw", "Models/Decors/Exit_Arrow", "Models/Decors/Flame_Thrower", "Models/Decors/Laser_Pylon",
            "Models/Decors/Mirror", "Models/Decors/Portal", "Models/Decors/ProgressiveDoor", "Models/Decors/Slow_Area",
            "Models/Decors/Switch", "Models/Decors/SwitchBarrel", "Models/Decors/SwitchBarrelLarge",
            "Models/Decors/SwitchBarrelMedium", "Models/Decors/Teleport_Pod", "Models/Decors/Treadmill",
            "Models/Fred/Fred", "Models/Hero/Hero_FPP", "Models/Menu/grid", "Models/Menu/grid2", "Models/Tests/grid",
            "Models/Meshes/Bonus_Invincible", "Models/Meshes/Cube", "Models/Meshes/Flame_Thrower", "Models/Meshes/NukePlane",
            "Models/Meshes/PPLightMesh", "Models/Meshes/ProgressiveDoor", "Models/Meshes/Switch", "Models/Meshes/Treadmill",
            "Models/Meshes/Turret", "Models/Meshes/Xp_item", "Models/Ranks/Flag", "Models/Ranks/RankA", "Models/Ranks/RankB",
            "Models/Ranks/RankC", "Models/Ranks/RankD", "Models/Ranks/RankE", "Models/Ranks/RankF", "Models/Ranks/RankS",
            "Models/SkySphere/Sky_Sphere", "Models/Weapons/Blades", "Models/Weapons/CursorZone", "Models/Weapons/Drones",
            "Models/Weapons/EMP_Wave", "Models/Weapons/Mine_Zone", "Models/Weapons/Object_Mine", "Models/Weapons/Object_Turret",
            "Models/Weapons/Shield", "Models/Weapons/Slow_Zone", "Models/Weapons/Turret_Hero_Double",
            "Models/Weapons/Turret_Hero_Zone",
            // SPG_Asteroids ("Asteroids/Meteorite" in Stage1Screen), LE_Lava's default model, the test room.
            "Models/Asteroids/Meteorite", "Models/Lava/grid", "TestRoom/Room",
        };

        /// <summary>
        /// Objects to destroy or defend: the room maps name their model (DestructibleObject loads
        /// Models/DestructibleObjects/&lt;model&gt;, the map editor's LE_DestructibleObject
        /// Models/DestructibleModels/&lt;model&gt;).
        /// </summary>
        static readonly string[] DestructibleModels =
        {
            "Energy_Pylon", "Fred", "Generator", "Jungle_Pillar", "Rock1", "Rock2", "Shield_Generator", "Spawn", "Stalactite",
        };

        /// <summary>Vegetation models (SPG_VegetationDrawableBatch draws their mesh named "Billboards").</summary>
        static readonly string[] VegetationModels = { "Models/Vegetation/grid" };

        /// <summary>Enemy models, "Enemies/&lt;name&gt;" in Content/Models/Enemies.pak.</summary>
        static readonly string[] EnemyModels =
        {
            "Barrel", "BigTetromino", "Bonus_Enemy", "BossCube", "BossCube2", "Boss_Ice", "Boss_Ice_Fake", "Boss_Ice_Machine",
            "Boss_Jungle", "Boss_Jungle_Body", "Boss_Jungle_Tail", "Boss_Junk", "Boss_Junk_Left_Hand", "Boss_Junk_Right_Hand",
            "Boss_Quantic", "Boss_Volcano", "Butterfly", "Crawler", "Disloker", "Disloker_EMP", "EMP_Barrel", "EMP_Shield",
            "EffectZone", "Elite_Chase", "Enemy_medusa_armored", "Enemy_medusa_dodge", "Enemy_medusa_sep",
            "Enemy_medusa_shooter", "Energy_Enemy", "Explosive_Barrel", "FredWeapons/Blades", "FredWeapons/Missile",
            "FredWeapons/NukePlane", "FredWeapons/Saw", "FredWeapons/Shield", "Grapin", "Healer_Saw", "Healer_Shoot",
            "Invader_Bloc", "Invader_Bomb", "Invader_EMP", "Invader_Turret", "Kamikaze", "Mecha_Fred", "Missile",
            "Missile_Launcher", "Ponder", "Quadra", "QuanticBossWave", "QuanticPlane", "QuanticPlane2", "Shield_Dash",
            "Shield_Enemy", "Shooter_Triple", "Slow_Barrel", "Snake_Head", "Snake_Segment", "Snake_Tail", "Sphere_EMPShield",
            "Tetromino", "Trap", "Triangle", "Triangle_Shield", "Turret", "Turret_Ray", "Twin", "ship8",
        };

        /// <summary>Maze cell models, "Cells/&lt;name&gt;" in Content/Models/Cells.pak.</summary>
        static readonly string[] CellModels =
        {
            "Hexa_Block", "Hexa_Bonus", "Hexa_Defense", "Hexa_Destroy", "Hexa_Exit", "Hexa_In_Shop", "Hexa_Key_Lock", "Hexa_Lock",
            "Hexa_OneWay", "Hexa_Paying_Repair", "Hexa_Repair", "Hexa_Scan", "Hexa_Shop", "Hexa_Survive", "Hexa_Switch_Block",
            "Hexa_Switch_OneWay", "Hexa_Teleport", "Hexa_Unreavealed", "Hexa_checkpoint", "Hexa_empty", "Hexa_wall",
        };

        /// <summary>
        /// Room backgrounds per room pak (Content/Models/Rooms/&lt;pak&gt;.pak, asset "&lt;pak&gt;/&lt;Bg&gt;/&lt;Bg&gt;"), from
        /// the BackgroundName of the room classes of each stage; the boss rush (Stage7Screen) plays the boss
        /// rooms of stages 1 to 6.
        /// </summary>
        static readonly string[,] RoomBackgrounds =
        {
            { "ArcadeMode", "Stage1Room Stage2Room Stage3Room Stage4Room Stage5Room Stage6Room" },
            { "Stage1Screen", "Boss_Room Room1 Room2 Room3 Room4 Room5" },
            { "Stage2Screen", "Bonus_Room_2 Jungle_Base Jungle_Base2 Jungle_Boss_Room Jungle_Corners Jungle_Corners2 Jungle_Cross Jungle_H Jungle_Large Jungle_Large2" },
            { "Stage3Screen", "Bonus_Room_3 Volcano_Boss_Room Volcano_H Volcano_Rectangle Volcano_River Volcano_Round Volcano_Round_Big Volcano_Round_Rail Volcano_Square_Rail" },
            { "Stage4Screen", "Bonus_Room_4 Junk_Angle Junk_Angle_B Junk_Angle_Rail Junk_Big_Saw Junk_Boss Junk_Citern Junk_Up Junk_Up_Rail Junk_X Junk_X_B" },
            { "Stage5Screen", "Ice_Bonus Ice_Boss Ice_Cross Ice_Cross_Rail Ice_Dual Ice_Long Ice_Outside Ice_Round Ice_Round_Rail" },
            { "Stage6Screen", "Quantic_4Star Quantic_BiSphere Quantic_Bonus Quantic_Boss Quantic_Cross Quantic_Cross_Rail Quantic_Hexa Quantic_Holes Quantic_Square Quantic_Tetro Quantic_Tetro_Rail" },
            { "Stage7Screen", "Boss_Room Jungle_Boss_Room Volcano_Boss_Room Junk_Boss Ice_Boss Quantic_Boss" },
        };

        /// <summary>Further models of a background's folder that the boss screens load from the room pak.</summary>
        static readonly Dictionary<string, string[]> RoomExtras = new Dictionary<string, string[]>
        {
            ["Jungle_Boss_Room"] = new[]
            {
                "Pipe_Boss_Room", "GridBossJungle", "GridBossJungle_Broken", "FloorBossJungle_1", "FloorBossJungle_2",
                "FloorBossJungle_3",
            },
            ["Quantic_Boss"] = new[] { "Rock", "Paper", "Scissors" },
        };

        /// <summary>
        /// Bones the game looks up by name (ModelBoneCollection throws on an unknown name): the turrets' canon,
        /// Fred's arms, the hero's turret, the triangle's shield blades, the volcano boss's shells and its room's
        /// doors. Every placeholder model has them all under its root bone.
        /// </summary>
        static readonly string[] NamedBones =
        {
            "Canon", "Left_Arm", "Right_Arm", "turret", "Triangle_Shield_1", "Triangle_Shield_2", "Triangle_Shield_3",
            "Boss_Volcano_Shell_0", "Boss_Volcano_Shell_1", "Boss_Volcano_Shell_2", "Boss_Volcano_Shell_3",
            "Boss_Volcano_Shell_4", "Boss_Volcano_Shell_5", "Boss_Volcano_Shell_6", "Boss_Volcano_Shell_7",
            "Door_Circle_Left", "Door_Circle_Right",
        };

        /// <summary>
        /// The effect of every model part: an EffectMaterial referring to this asset, which EffectPlaceholders
        /// writes with the parameters the game's materials set (MaterialType.None, which would take
        /// Effects/Materials/Base, loads no model).
        /// </summary>
        const string MaterialEffect = "Effects/Materials/Default";

        static void WriteModels(string content, string pakSources)
        {
            foreach (string name in Models)
                WriteModel(content, name, "Mesh");
            foreach (string name in VegetationModels)
                WriteModel(content, name, "Billboards");
            foreach (string name in DestructibleModels)
            {
                WriteModel(content, "Models/DestructibleObjects/" + name, "Mesh");
                WriteModel(content, "Models/DestructibleModels/" + name, "Mesh");
            }
            // MazeScreen's ground, per stage.
            foreach (string stage in Stages)
                WriteModel(content, "Models/Ground/" + stage + "/Maze", "Mesh");

            // Enemies and cells: every call loads them through the pak's content manager.
            string enemies = Path.Combine(pakSources, "Enemies");
            foreach (string name in EnemyModels)
                WriteModel(enemies, "Enemies/" + name, "Mesh");
            WriteMaterialEffect(enemies);
            string cells = Path.Combine(pakSources, "Cells");
            foreach (string name in CellModels)
                WriteModel(cells, "Cells/" + name, "Mesh");
            WriteMaterialEffect(cells);

            for (int i = 0; i < RoomBackgrounds.GetLength(0); i++)
            {
                string pak = RoomBackgrounds[i, 0];
                string rooms = Path.Combine(pakSources, "Rooms", pak);
                foreach (string background in RoomBackgrounds[i, 1].Split(' '))
                {
                    WriteModel(rooms, pak + "/" + background + "/" + background, "Mesh");
                    if (RoomExtras.TryGetValue(background, out string[] extras))
                        foreach (string extra in extras)
                            WriteModel(rooms, pak + "/" + background + "/" + extra, "Mesh");
                }
                WriteMaterialEffect(rooms);
            }
        }

        /// <summary>A copy of the material effect inside a pak's staging folder, where its models refer to it.</summary>
        static void WriteMaterialEffect(string root)
        {
            byte[] mgfx = EffectPlaceholders.Mgfx(MaterialEffect);
            XnbWriter.Write(Path.Combine(root, MaterialEffect + ".xnb"), new[] { "Microsoft.Xna.Framework.Content.EffectReader" },
                writer =>
                {
                    writer.Write(mgfx.Length);
                    writer.Write(mgfx);
                });
        }

        /// <summary>
        /// A model as MonoGame's ModelReader reads it: a root bone with the named bones as children, one mesh
        /// with one part holding a single degenerate triangle (position, normal, texture coordinate), whose
        /// effect is an EffectMaterial on the material effect. asset: the asset name under root.
        /// </summary>
        static void WriteModel(string root, string asset, string meshName)
        {
            string[] readers =
            {
                "Microsoft.Xna.Framework.Content.ModelReader",
                "Microsoft.Xna.Framework.Content.StringReader",
                "Microsoft.Xna.Framework.Content.VertexBufferReader",
                "Microsoft.Xna.Framework.Content.VertexDeclarationReader",
                "Microsoft.Xna.Framework.Content.IndexBufferReader",
                "Microsoft.Xna.Framework.Content.EffectMaterialReader",
                "Microsoft.Xna.Framework.Content.DictionaryReader`2[[System.String, mscorlib],[System.Object, mscorlib]]",
            };
            // The effect is referred to relative to the model's own folder.
            string reference = MaterialEffect;
            for (int depth = asset.Split('/').Length - 1; depth > 0; depth--)
                reference = "../" + reference;

            string[] bones = new string[NamedBones.Length + 1];
            bones[0] = "Root";
            NamedBones.CopyTo(bones, 1);

            WriteXnbWithSharedResources(Path.Combine(root, asset + ".xnb"), readers, 3, writer =>
            {
                XnbWriter.Write7BitInt(writer, 1); // Model
                writer.Write((uint)bones.Length);
                foreach (string bone in bones)
                {
                    XnbWriter.Write7BitInt(writer, 2);
                    writer.Write(bone);
                    WriteIdentity(writer);
                }
                // Hierarchy (bone references are 1-based bytes, 0 for none): the root holds every other bone.
                writer.Write((byte)0);
                writer.Write((uint)(bones.Length - 1));
                for (int i = 1; i < bones.Length; i++)
                    writer.Write((byte)(i + 1));
                for (int i = 1; i < bones.Length; i++)
                {
                    writer.Write((byte)1);
                    writer.Write(0u);
                }

                writer.Write(1); // meshes
                XnbWriter.Write7BitInt(writer, 2);
                writer.Write(meshName);
                writer.Write((byte)1); // parent bone: the root
                writer.Write(0f); writer.Write(0f); writer.Write(0f); writer.Write(1f); // bounding sphere
                XnbWriter.Write7BitInt(writer, 0); // mesh tag
                writer.Write(1); // parts
                writer.Write(0); // vertex offset
                writer.Write(3); // vertices
                writer.Write(0); // start index
                writer.Write(1); // primitives
                XnbWriter.Write7BitInt(writer, 0); // part tag
                XnbWriter.Write7BitInt(writer, 1); // shared vertex buffer
                XnbWriter.Write7BitInt(writer, 2); // shared index buffer
                XnbWriter.Write7BitInt(writer, 3); // shared effect
                writer.Write((byte)1); // root bone
                XnbWriter.Write7BitInt(writer, 0); // model tag

                // Shared resource 1: the vertex buffer, its declaration written raw.
                XnbWriter.Write7BitInt(writer, 3);
                writer.Write(32); // stride
                writer.Write(3);  // elements: offset, format, usage, usage index
                writer.Write(0); writer.Write(2); writer.Write(0); writer.Write(0);   // Vector3 Position
                writer.Write(12); writer.Write(2); writer.Write(3); writer.Write(0);  // Vector3 Normal
                writer.Write(24); writer.Write(1); writer.Write(2); writer.Write(0);  // Vector2 TextureCoordinate
                writer.Write(3u);
                writer.Write(new byte[3 * 32]);
                // Shared resource 2: 16-bit indices.
                XnbWriter.Write7BitInt(writer, 5);
                writer.Write(true);
                writer.Write(6);
                writer.Write((ushort)0); writer.Write((ushort)1); writer.Write((ushort)2);
                // Shared resource 3: the effect material and its (empty) parameter values.
                XnbWriter.Write7BitInt(writer, 6);
                writer.Write(reference);
                XnbWriter.Write7BitInt(writer, 7);
                writer.Write(0);
            });
        }

        static void WriteIdentity(BinaryWriter writer)
        {
            for (int row = 0; row < 4; row++)
                for (int column = 0; column < 4; column++)
                    writer.Write(row == column ? 1f : 0f);
        }

        /// <summary>
        /// Writes an uncompressed DesktopGL .xnb whose body (the primary object, then the shared resources,
        /// each after its 1-based reader index) declares sharedCount shared resources.
        /// </summary>
        static void WriteXnbWithSharedResources(string path, string[] readers, int sharedCount, Action<BinaryWriter> objects)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(body, Encoding.UTF8);
            XnbWriter.Write7BitInt(writer, readers.Length);
            foreach (string reader in readers)
            {
                writer.Write(reader);
                writer.Write(0);
            }
            XnbWriter.Write7BitInt(writer, sharedCount);
            objects(writer);
            writer.Flush();

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (BinaryWriter file = new BinaryWriter(File.Create(path)))
            {
                file.Write(Encoding.ASCII.GetBytes("XNBd"));
                file.Write((byte)5);
                file.Write((byte)0);
                file.Write((int)(10 + body.Length));
                file.Write(body.ToArray());
            }
        }
    }
}
