using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace ContentPlaceholders
{
    public static partial class DataPlaceholders
    {
        /// <summary>
        /// The rooms of each stage's maze, as "Room:GameMode"; the last one is the stage's exit (its boss).
        /// Stage 1's tutorial room is played before its maze; stage 7 replays the bosses of stages 1 to 6.
        /// </summary>
        static readonly string[,] Mazes =
        {
            { "Stage1Screen", "Room2:Attack Room4 Room5 Room6:Attack Room7:Defense Room8 Room10:Defense Room11 Room12:Attack Room13 Room14:Defense Boss_Room:FPPBoss" },
            { "Stage2Screen", "Jungle_A_1:Attack Jungle_A_2:Attack Jungle_A_3:Attack Jungle_A_4:Attack Jungle_A_5:Attack Jungle_D_2:Defense Jungle_D_3:Defense Jungle_S_1 Jungle_S_2 Jungle_S_3 Jungle_S_4 Jungle_S_5 Jungle_Boss:JungleBoss" },
            { "Stage3Screen", "Volcano_A_1:Attack Volcano_A_2:Attack Volcano_A_3:Attack Volcano_A_4:Attack Volcano_A_5:Attack Volcano_D_1:Defense Volcano_D_2:Defense Volcano_D_3:Defense Volcano_D_4:Defense Volcano_D_5:Defense Volcano_S_1 Volcano_S_2 Volcano_S_3 Volcano_S_4 Volcano_S_5 Volcano_S_6 Volcano_S_7 Volcano_Boss:VolcanoBoss" },
            { "Stage4Screen", "Junk_A_1:Attack Junk_A_2:Attack Junk_A_3:Attack Junk_A_4:Attack Junk_D_1:Defense Junk_D_2:Defense Junk_D_3:Defense Junk_D_4:Defense Junk_S_1 Junk_S_2 Junk_S_3 Junk_S_4 Junk_S_5 Junk_S_6 Junk_S_7 Junk_S_8 Junk_S_9 Junk_Boss:JunkBoss" },
            { "Stage5Screen", "Ice_A_1:Attack Ice_A_2:Attack Ice_A_3:Attack Ice_A_4:Attack Ice_D_1:Defense Ice_D_2:Defense Ice_D_3:Defense Ice_D_4:Defense Ice_S_1 Ice_S_2 Ice_S_3 Ice_S_4 Ice_S_5 Ice_S_6 Ice_S_7 Ice_S_8 Ice_Boss:IceBoss" },
            { "Stage6Screen", "Quantic_A_1:Attack Quantic_A_2:Attack Quantic_A_3:Attack Quantic_A_4:Attack Quantic_A_5:Attack Quantic_D_1:Defense Quantic_D_2:Defense Quantic_D_3:Defense Quantic_D_4:Defense Quantic_S_1 Quantic_S_2 Quantic_S_3 Quantic_S_4 Quantic_S_5 Quantic_S_6 Quantic_S_7 Quantic_S_8 Quantic_S_9 Quantic_Boss:QuanticBoss" },
            { "Stage7Screen", "Boss_Room:FPPBoss Jungle_Boss:JungleBoss Volcano_Boss:VolcanoBoss Junk_Boss:JunkBoss Ice_Boss:IceBoss Quantic_Boss:QuanticBoss" },
        };

        const int Rows = 5;

        /// <summary>
        /// Content/Mazes/&lt;Stage&gt;.MAZ (IxnoVik.MazeDatas.Maze, read row by row) and the maze's light map
        /// Content/Models/Ground/&lt;Stage&gt;/Maze.MAP. Each maze is a corridor of open cells in the middle row
        /// from the start to the exit (the stage's boss), with the stage's rooms, its checkpoint, shop and bonus
        /// room on either side of it, so every room is next to the corridor; walls close it all round.
        /// </summary>
        static void WriteMazes(string content)
        {
            for (int s = 0; s < Mazes.GetLength(0); s++)
            {
                string stage = Mazes[s, 0];
                string[] rooms = Mazes[s, 1].Split(' ');

                // Side cells: every room but the exit, then the checkpoint, the shop and (stages 2 to 6) the
                // bonus room.
                List<XElement> side = new List<XElement>();
                for (int r = 0; r < rooms.Length - 1; r++)
                {
                    side.Add(RoomCell(rooms[r], "Room"));
                }
                side.Add(Cell("Checkpoint", "", "Survival"));
                side.Add(Cell("Shop", "", "Survival"));
                if (stage != "Stage1Screen" && stage != "Stage7Screen")
                {
                    side.Add(Cell("BonusRoom", "", "BonusRoom"));
                }

                int width = (side.Count + 1) / 2 + 4;
                XElement[,] cells = new XElement[Rows, width];
                cells[2, 1] = Cell("Start", "", "Survival");
                for (int j = 2; j < width - 2; j++)
                {
                    cells[2, j] = Cell("Empty", "", "Survival");
                }
                cells[2, width - 2] = RoomCell(rooms[rooms.Length - 1], "Exit");
                for (int k = 0; k < side.Count; k++)
                {
                    cells[k % 2 == 0 ? 1 : 3, 2 + k / 2] = side[k];
                }

                XElement datas = new XElement("MazeDatas");
                for (int i = 0; i < Rows; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        XElement cell = cells[i, j] ?? Cell("Wall", "", "Survival");
                        cell.AddFirst(new XElement("X", i), new XElement("Y", j));
                        datas.Add(cell);
                    }
                }
                Save(Path.Combine(content, "Mazes", stage + ".MAZ"),
                    new XElement("Maze", new XElement("Width", width), new XElement("Height", Rows), datas));
                Save(Path.Combine(content, "Models", "Ground", stage, "Maze.MAP"), Map(Light(0, 0, 10)));
            }
        }

        /// <summary>"Room:GameMode" (Survival when the mode is left out) as a cell of the given type.</summary>
        static XElement RoomCell(string room, string type)
        {
            string[] parts = room.Split(':');
            return Cell(type, parts[0], parts.Length > 1 ? parts[1] : "Survival");
        }

        /// <summary>One MazeCellDatas; X and Y (row and column) are added when it is placed.</summary>
        static XElement Cell(string type, string room, string gameMode)
        {
            return new XElement("MazeCellDatas",
                new XElement("Type", type),
                new XElement("Room", room),
                new XElement("GameMode", gameMode),
                new XElement("ContainsKey", "false"),
                new XElement("ContainsLife", "false"));
        }
    }
}
