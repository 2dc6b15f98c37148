/*
 * Holds wave-generation settings: a list of per-step parameters and three lists of enemy names,
 * one for each level.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace IxnoVik.WaveGeneration
{
    public class WaveStepsParams
    {
        public List<WaveStepParams> Params = new List<WaveStepParams>();

        public List<string> Level1Enemies = new List<string>();

        public List<string> Level2Enemies = new List<string>();

        public List<string> Level3Enemies = new List<string>();

    }
}
