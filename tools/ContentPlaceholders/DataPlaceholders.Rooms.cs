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

        /// <summary>
        /// The enemy types (as Wave.Spawn names them) each stage's rooms send, stage 1 first, in three tiers split
        /// by "/": a room's waves 0, 1 and 2 take their types from tiers 1, 2 and 3, one type per spawn location,
        /// turning through the tier room after room. The tiers are the arcade's pools for the stage's room
        /// (WaveGenerator), then the types the arcade leaves out: the invaders of stage 1's boss (SI_), one other
        /// each further stage.
        /// </summary>
        static readonly string[] StageEnemies =
        {
            "Chase Dodge Shoot/Grapin Shield MissileLauncher/EliteChase SI_Bloc SI_Turret SI_Bomb SI_Freeze",
            "Chase Dodge Butterfly/ArmoredChase Grapin ShootTriple/Snake Turret",
            "Shoot Dodge Crawler/ArmoredChase Shield/Quadra EliteChase Sniper",
            "Chase Disloker/EMP_Disloker MissileLauncher Tanker/Pounder Tanker_Shoot Repair",
            "Shoot ArmoredChase Kamikaze/ShootTriple EMP_Shield/Quadra Twin GuidedMissile",
            "Dodge ArmoredChase Kamikaze Crawler/EMP_Disloker ShootTriple Tanker_Shoot/Twin Triangle Energy",
        };

        /// <summary>
        /// The repairer mends the room's objects to destroy (RepairAI looks for one as it comes), so it comes only in
        /// the attack rooms; the other rooms skip it in their tier.
        /// </summary>
        const string AttackOnly = "Repair";

        /// <summary>How many enemies a wave of each tier brings from each spawn location.</summary>
        static readonly int[] TierEnemies = { 3, 2, 1 };

        /// <summary>
        /// The tutorial room's waves, "index startTime type count", as NoobRoomScreen.CustomActivity steps through
        /// them: wave 0 only holds the index while the player learns to move and shoot (its enemy is due long after;
        /// the enemy step drops it and raises the index to 1); wave 1 is the enemy step's; waves 2 and 4 come at once
        /// on the index the XP and exit steps raise past the next frame (an energy carrier each); wave 3 is the one
        /// the tutorial waits to see cleared before its exit step.
        /// </summary>
        static readonly string[] NoobRoomWaves = { "0 9999 Chase 1", "1 1 Chase 3", "2 0 Energy 1", "3 1 Chase 3", "4 0 Energy 1" };

        /// <summary>The spline a turret of the rooms follows (Wave.Spline names it; TurretAI loads it from the room).</summary>
        const string TurretSpline = "Spline";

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
                int rooms = 0;
                foreach (string entry in Rooms[s, 1].Split(' '))
                {
                    string[] parts = entry.Split('/');
                    string room = parts[0];
                    bool attack = parts.Length > 1 && parts[1] == "A";
                    string[] objectives = parts.Length > 2 ? parts[2].Split('+') : new string[0];
                    bool fppBoss = stage == "Stage1Screen" && room == "Boss_Room";

                    string pakRoom = Path.Combine(pakMaps, "Maps", stage, room);
                    Save(Path.Combine(pakRoom, "Level.MAP"), RoomMap(objectives, attack ? GeneratorModel : FredModel, fppBoss, stage == "Stage3Screen" && room == "Volcano_Boss", room == "BonusRoom"));
                    // The boss rooms keep no waves of their own, nor do the bonus rooms (their countdown holds any
                    // wave) and the arcade's rooms (its WaveGenerator sends theirs).
                    XElement waves = new XElement("SpawnPointWaves");
                    if (room == "NoobRoom")
                    {
                        waves.Add(NoobRoomSpawnWaves());
                    }
                    else if (s > 0 && !room.Contains("Boss") && room != "BonusRoom")
                    {
                        waves.Add(RoomSpawnWaves(StageEnemies[s - 1], rooms++, attack));
                    }
                    Save(Path.Combine(pakRoom, "Waves.SPA"), new XElement("Spawning", waves));
                    if (fppBoss)
                    {
                        Save(Path.Combine(pakRoom, "Waves.BOS"), BossWaves());
                    }
                    WriteRoomShapes(Path.Combine(content, "Maps", stage, room), Sends(waves, "Turret"));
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
            WriteRoomShapes(Path.Combine(content, "TestRoom"), false);
            Save(Path.Combine(content, "TestRoom", "Waves.SPA"), new XElement("Spawning", new XElement("SpawnPointWaves")));

            // The cinematic's map (lights and particles only).
            Save(Path.Combine(content, "Models", "Cinematics", "Intro_Shot1", "Intro_Shot1.MAP"), Map(Light(0, 0, 10)));
        }

        #region Level.MAP (DraleTor.LE_Map)

        /// <summary>
        /// An empty room: the player's start, the exit gate, two spawn locations, one light, and the named
        /// objects the room class destroys or defends. The stage 1 boss room also gets the grid spawn cells
        /// its boss waves name; the stage 3 boss room gets the switch and door of each of the boss's three
        /// phases and its three energy pylons; a bonus room gets a small, a medium and a large barrel to carry.
        /// </summary>
        static XElement RoomMap(string[] objectives, string objectiveModel, bool fppBoss, bool volcanoBoss, bool bonusRoom)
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
            if (bonusRoom)
            {
                string[] sizes = { "S", "M", "L" };
                for (int i = 0; i < sizes.Length; i++)
                {
                    XElement barrel = MapObject("LE_BonusBarrel", "MapObject_BonusBarrel", "Barrel" + sizes[i], (i - 1) * 8f, 0, 0);
                    barrel.Add(new XElement("Type", sizes[i]));
                    objects.Add(barrel);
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

        #region Waves.SPA (SpawningEditor.Spawning)

        /// <summary>
        /// Waves 0, 1 and 2 of the stage's room number <paramref name="room"/>: from each spawn location, the type
        /// of the wave's tier that the room's turn picks (the second location one further on), one after the other.
        /// </summary>
        static XElement[] RoomSpawnWaves(string stageEnemies, int room, bool attack)
        {
            if (!attack)
            {
                stageEnemies = stageEnemies.Replace(" " + AttackOnly, "");
            }
            string[] tiers = stageEnemies.Split('/');
            XElement[] points = new XElement[2];
            for (int p = 0; p < points.Length; p++)
            {
                points[p] = SpawnPoint("SpawnLocation" + (p + 1));
                for (int w = 0; w < tiers.Length; w++)
                {
                    string[] types = tiers[w].Split(' ');
                    points[p].Element("SpawnWaves").Add(SpawnWave(w, 1 + p, types[(room + p) % types.Length], TierEnemies[w]));
                }
            }
            return points;
        }

        /// <summary>The tutorial's waves (NoobRoomWaves), all from the first spawn location.</summary>
        static XElement NoobRoomSpawnWaves()
        {
            XElement point = SpawnPoint("SpawnLocation1");
            foreach (string wave in NoobRoomWaves)
            {
                string[] parts = wave.Split(' ');
                point.Element("SpawnWaves").Add(SpawnWave(int.Parse(parts[0]), Parse(parts[1]), parts[2], int.Parse(parts[3])));
            }
            return point;
        }

        static bool Sends(XElement waves, string enemyType)
        {
            foreach (XElement type in waves.Descendants("EnemyType"))
            {
                if (type.Value == enemyType)
                {
                    return true;
                }
            }
            return false;
        }

        static XElement SpawnPoint(string location)
        {
            return new XElement("SpawnPointWaves", new XElement("SpawnPoint", location), new XElement("SpawnWaves"));
        }

        /// <summary>One wave: its enemies come one every 1.5 s from the start time on; a turret names its spline.</summary>
        static XElement SpawnWave(int index, float startTime, string enemyType, int count)
        {
            XElement wave = new XElement("SpawnWave",
                new XElement("StartTime", F(startTime)),
                new XElement("TimeBetweenSpawn", F(1.5f)),
                new XElement("EnemyType", enemyType),
                new XElement("NbEnemies", count),
                new XElement("WaveIndex", index));
            if (enemyType == "Turret")
            {
                wave.Add(new XElement("Spline", TurretSpline));
            }
            return wave;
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
        /// wander zone (its first polygon) covering the arena; Splines.splx: the turrets' spline where the room
        /// sends turrets (from the first spawn location towards the middle), else no splines.
        /// </summary>
        static void WriteRoomShapes(string folder, bool turrets)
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
            XElement splines = new XElement("SplineList");
            if (turrets)
            {
                splines.Add(new XElement("Spline", new XAttribute("Name", TurretSpline),
                    new XElement("SplinePoint", new XAttribute("Time", 0), new XAttribute("X", -12), new XAttribute("Y", 6)),
                    new XElement("SplinePoint", new XAttribute("Time", 3), new XAttribute("X", -6), new XAttribute("Y", 3))));
            }
            Save(Path.Combine(folder, "Splines.splx"), splines);
        }

        #endregion
    }
}
