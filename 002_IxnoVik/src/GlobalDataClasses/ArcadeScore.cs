/*
 * Holds arcade high-score entries as separate arrays of rank letters, scores, names and
 * byte-encoded builds. All stay null until callers assign them.
 */
using System.Xml.Serialization;
using FlatRedBall.Instructions;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Screens;
using IxnoVik.GraphicEngine;

namespace IxnoVik.GlobalDataClasses
{
    public class ArcadeScore
    {
        public char[] Rank;
        public int[] Score;
        public string[] Name;
        public byte[][] Build;

        public ArcadeScore()
        {
        }
    }
}
