using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace ContentPlaceholders
{
    public static partial class DataPlaceholders
    {
        /// <summary>
        /// Every room the game can enter, by the folder its files sit in (the RoomWaves namespace the game
        /// builds the room class from; stage 7 and the boss rush reuse the boss rooms of stages 1 to 6).
        /// Each entry is the room's RoomName, then "/A/" and the objects to destroy or "/D/" and the objects to
        /// defend, as the room class names them (the bonus rooms of stages 2 to 6 are all "BonusRoom").
        /// </summary>
        static readonly string[,] Rooms =
        {
            { "ArcadeMode", "Stage1Room Stage2Room Stage3Room Stage4Room Stage5Room Stage6Room" },
            { "Stage1Screen", "NoobRoom Room2/A/Object1+Object2 Room4 Room5 Room6/A/Room6_1+Room6_2 Room7/D/Fred Room8 Room10/D/Fred Room11 Room12/A/Generator Room13 Room14/D/Fred Boss_Room" },
            { "Stage2Screen", "Jungle_A_1/A/Generator Jungle_A_2/A/Generator_G+Generator_D+Generator_H Jungle_A_3/A/Generator1+Generator2 Jungle_A_4/A/Generator1+Generator2 Jungle_A_5/A/Generator_D+Generator_G Jungle_D_2/D/Fred Jungle_D_3/D/Fred Jungle_S_1 Jungle_S_2 Jungle_S_3 Jungle_S_4 Jungle_S_5 BonusRoom Jungle_Boss" },
            { "Stage3Screen", "Volcano_A_1/A/Generator1 Volcano_A_2/A/Generator1+Generator2 Volcano_A_3/A/Generator1+Generator2 Volcano_A_4/A/Generator1+Generator2 Volcano_A_5/A/Generator1 Volcano_D_1/D/Fred Volcano_D_2/D/Fred Volcano_D_3/D/Fred Volcano_D_4/D/Fred Volcano_D_5/D/Fred Volcano_S_1 Volcano_S_2 Volcano_S_3 Volcano_S_4 Volcano_S_5 Volcano_S_6 Volcano_S_7 BonusRoom Volcano_Boss" },
            { "Stage4Screen", "Junk_A_1/A/Generator1+Generator2 Junk_A_2/A/GeneratorNO+GeneratorNE+GeneratorSE+GeneratorSO Junk_A_3/A/GeneratorB1+GeneratorH1+GeneratorB2 Junk_A_4/A/Generator1+Generator2+Generator3 Junk_D_1/D/Fred Junk_D_2/D/Fred Junk_D_3/D/Fred Junk_D_4/D/Fred Junk_S_1 Junk_S_2 Junk_S_3 Junk_S_4 Junk_S_5 Junk_S_6 Junk_S_7 Junk_S_8 Junk_S_9 BonusRoom Junk_Boss" },
            { "Stage5Screen", "Ice_A_1/A/Generator1+Generator2 Ice_A_2/A/Generator1+Generator2+Generator3 Ice_A_3/A/Generator1+Generator2+Generator3 Ice_A_4/A/Generator1+Generator2+Generator3+Generator4 Ice_D_1/D/Fred Ice_D_2/D/Fred Ice_D_3/D/Fred Ice_D_4/D/Fred Ice_S_1 Ice_S_2 Ice_S_3 Ice_S_4 Ice_S_5 Ice_S_6 Ice_S_7 Ice_S_8 BonusRoom Ice_Boss" },
            { "Stage6Screen", "Quantic_A_1/A/Generator1+Generator2 Quantic_A_2/A/Generator1+Generator2 Quantic_A_3/A/Generator1+Generator2+Generator3+Generator4 Quantic_A_4/A/Generator1+Generator2+Generator3 Quantic_A_5/A/Generator1+Generator2 Quantic_D_1/D/Fred Quantic_D_2/D/Fred Quantic_D_3/D/Fred Quantic_D_4/D/Fred Quantic_S_1 Quantic_S_2 Quantic_S_3 Quantic_S_4 Quantic_S_5 Quantic_S_6 Quantic_S_7 Quantic_S_8 Quantic_S_9 BonusRoom Quantic_Boss" },
        };

        /// <summary>Model of a placeholder object to destroy (Content/Models/DestructibleObjects/Generator).</summary>
        const string GeneratorModel = "Generator";

        /// <summary>Model of the object to defend: the game treats a destructible named "Fred" as Fred.</summary>
        const string FredModel = "Fred";

        /// <summary>Model of the energy pylons of the stage 3 boss room, which the boss screen finds by model.</summary>
        const string PylonModel = "Energy_Pylon";

        /// <summary>Half size of the placeholder arena; walls stand just outside it.</summary>
        const float ArenaHalfWidth = 20f;
        const float ArenaHalfHeight = 14f;

        /// <summary>The stage 1 boss grid (SI_BossWaves.WIDTH x HEIGHT); its waves spawn at cells named "x_y".</summary>
        const int BossGridWidth = 11;

        static void WriteRooms(string content, string pakMaps)
        {
            for (int s = 0; s < Rooms.GetLength(0); s++)
            {
                string stage = Rooms[s, 0];
                foreach (string entry in Rooms[s, 1].Split(' '))
                {
                    string[] parts = entry.Split('/');
                    string room = parts[0];
                    bool attack = parts.Length > 1 && parts[1] == "A";
                    string[] objectives = parts.Length > 2 ? parts[2].Split('+') : new string[0];
                    bool fppBoss = stage == "Stage1Screen" && room == "Boss_Room";

                    string pakRoom = Path.Combine(pakMaps, "Maps", stage, room);
                    Save(Path.Combine(pakRoom, "Level.MAP"), RoomMap(objectives, attack ? GeneratorModel : FredModel, fppBoss, stage == "Stage3Screen" && room == "Volcano_Boss"));
                    Save(Path.Combine(pakRoom, "Waves.SPA"), new XElement("Spawning", new XElement("SpawnPointWaves")));
                    if (fppBoss)
                    {
                        Save(Path.Combine(pakRoom, "Waves.BOS"), BossWaves());
                    }
                    WriteRoomShapes(Path.Combine(content, "Maps", stage, room));
                    if (stage == "Stage3Screen" && room == "Volcano_Boss")
                    {
                        // The stage 3 boss bounces off the room's low walls too (VolcanoBossAI.UpdateBounce).
                        Save(Path.Combine(content, "Maps", stage, room, "LowLevelCollision.shcx"), new XElement("ShapeCollection"));
                    }
                }
            }

            // The build (item choice) and shop screens read only the lights of the build map.
            Save(Path.Combine(pakMaps, "Maps", "Build", "Build.MAP"), Map(Light(0, 0, 10)));

            // The test room reads its shapes from content/TestRoom and its waves through the title container.
            WriteRoomShapes(Path.Combine(content, "TestRoom"));
            Save(Path.Combine(content, "TestRoom", "Waves.SPA"), new XElement("Spawning", new XElement("SpawnPointWaves")));

            // The cinematic's map (lights and particles only).
            Save(Path.Combine(content, "Models", "Cinematics", "Intro_Shot1", "Intro_Shot1.MAP"), Map(Light(0, 0, 10)));
        }

        #region Level.MAP (DraleTor.LE_Map)

        /// <summary>
        /// An empty room: the player's start, the exit gate, two spawn locations, one light, and the named
        /// objects the room class destroys or defends. The stage 1 boss room also gets the grid spawn cells
        /// its boss waves name; the stage 3 boss room gets the switch and door of each of the boss's three
        /// phases and its three energy pylons.
        /// </summary>
        static XElement RoomMap(string[] objectives, string objectiveModel, bool fppBoss, bool volcanoBoss)
        {
            List<XElement> objects = new List<XElement>();
            objects.Add(MapObject("LE_StartPosition", "MapObject_StartPosition", "StartPosition", 0, -8, 0));
            objects.Add(MapObject("LE_ExitGate", "MapObject_ExitGate", "ExitGate", 0, 8, 0));
            objects.Add(MapObject("LE_SpawnLocation", "MapObject_SpawnLocation", "SpawnLocation1", -12, 6, 0));
            objects.Add(MapObject("LE_SpawnLocation", "MapObject_SpawnLocation", "SpawnLocation2", 12, 6, 0));
            objects.Add(Light(0, 0, 10));
            for (int i = 0; i < objectives.Length; i++)
            {
                XElement objective = MapObject("LE_DestructibleObject", "MapObject_DestructibleObject", objectives[i],
                    (i - (objectives.Length - 1) / 2f) * 8f, 2, 0);
                objective.Add(new XElement("Model", objectiveModel), new XElement("HP", 100));
                objects.Add(objective);
            }
            if (fppBoss)
            {
                for (int x = 0; x < BossGridWidth; x++)
                {
                    objects.Add(MapObject("LE_SpawnLocation", "MapObject_SpawnLocation", x + "_1", (x - 5) * 3f, 10, 0));
                }
            }
            if (volcanoBoss)
            {
                for (int phase = 1; phase <= 3; phase++)
                {
                    float x = (phase - 2) * 10f;
                    objects.Add(MapObject("LE_ProgressiveDoor", "MapObject_ProgressiveDoor", "Door" + phase, x, -12, 0));
                    XElement doorSwitch = MapObject("LE_ProgressiveSwitch", "MapObject_ProgressiveSwitch", "Switch" + phase, x, 12, 0);
                    doorSwitch.Add(new XElement("LinkedDoorName", "Door" + phase));
                    objects.Add(doorSwitch);
                    XElement pylon = MapObject("LE_DestructibleObject", "MapObject_DestructibleObject", "Pylon" + phase, x * 1.6f, -4, 0);
                    pylon.Add(new XElement("Model", PylonModel), new XElement("HP", 100));
                    objects.Add(pylon);
                }
            }
            return Map(objects.ToArray());
        }

        static XElement Map(params XElement[] objects)
        {
            return new XElement("LE_Map", new XElement("ObjectList", objects));
        }

        /// <summary>
        /// One entry of LE_Map.ObjectList: the element is named after the object's class, and ObjectType is
        /// stored because the game switches on it (loaded objects are not initialized).
        /// </summary>
        static XElement MapObject(string element, string objectType, string name, float x, float y, float z)
        {
            return new XElement(element,
                Vector3("Position", x, y, z),
                Vector3("Rotation", 0, 0, 0),
                new XElement("Name", name),
                new XElement("ObjectType", objectType));
        }

        static XElement Light(float x, float y, float z)
        {
            XElement light = MapObject("LE_Light", "MapObject_Light", "Light", x, y, z);
            light.Add(new XElement("R", 255), new XElement("G", 255), new XElement("B", 255), new XElement("Attenuation", 40));
            return light;
        }

        #endregion

        #region Waves.BOS (IxnoVik.BossEditor.SI_BossWaves)

        /// <summary>One wave: a row of blocs across the boss grid, each spawned at its "x_y" cell.</summary>
        static XElement BossWaves()
        {
            XElement list = new XElement("WaveList");
            for (int x = 0; x < BossGridWidth; x++)
            {
                list.Add(new XElement("SI_WaveDatas",
                    new XElement("SpawnLocation", x + "_1"),
                    new XElement("SpawnTime", 0),
                    new XElement("EnemyType", "SI_Bloc"),
                    new XElement("WaveIndex", 0),
                    new XElement("X", x),
                    new XElement("Y", 1),
                    new XElement("Type", "Bloc")));
            }
            return new XElement("SI_BossWaves", list);
        }

        #endregion

        #region Room shapes (content/Maps/<stage>/<room>)

        /// <summary>
        /// Collision.shcx: four walls around the arena; Collision_Danger.shcx: nothing; Collision_AI.shcx: the
        /// wander zone (its first polygon) covering the arena; Splines.splx: no splines.
        /// </summary>
        static void WriteRoomShapes(string folder)
        {
            float w = ArenaHalfWidth, h = ArenaHalfHeight, t = 1f;
            Save(Path.Combine(folder, "Collision.shcx"), new XElement("ShapeCollection",
                Box("WallNorth", 0, h + t, w + 2 * t, t),
                Box("WallSouth", 0, -h - t, w + 2 * t, t),
                Box("WallEast", w + t, 0, t, h),
                Box("WallWest", -w - t, 0, t, h)));
            Save(Path.Combine(folder, "Collision_Danger.shcx"), new XElement("ShapeCollection"));
            Save(Path.Combine(folder, "Collision_AI.shcx"), new XElement("ShapeCollection",
                Box("WanderZone", 0, 0, w - 1, h - 1)));
            Save(Path.Combine(folder, "Splines.splx"), new XElement("SplineList"));
        }

        #endregion
    }
}
