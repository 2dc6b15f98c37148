/*
 * Holds a boss's list of wave data for XML serialization, plus editor selection state (selected
 * wave, its index, a wave count index and an enemy type) that is kept out of the XML. The
 * constructor resets the selection to index zero, no wave and EnemyType.None.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace IxnoVik.BossEditor
{
    public class SI_BossWaves
    {
        private int _selected_wave_index;
        private SI_WaveDatas _selected_wave;
        private int _nb_wave_index;
        private EnemyType _selected_type;

        /// <summary>
        /// Alias for Waves; marked XmlIgnore so the same list is not written twice.
        /// </summary>
        [XmlIgnore]
        public List<SI_WaveDatas> WavesDatas
        {
            get { return Waves; }
            set { Waves = value; }
        }

        [XmlIgnore] public int SelectedWaveIndex { get { return _selected_wave_index; } set { _selected_wave_index = value; } }
        [XmlIgnore] public int NbWaveIndex { get { return _nb_wave_index; } set { _nb_wave_index = value; } }
        [XmlIgnore] public SI_WaveDatas SelectedWave { get { return _selected_wave; } set { _selected_wave = value; } }
        [XmlIgnore] public EnemyType SelectedType { get { return _selected_type; } set { _selected_type = value; } }

        public const int HEIGHT = 8;
        public const int WIDTH = 11;

        public static FlatRedBall.Content.ContentManager Content;

        /// <summary>
        /// Only serialized member of the class; its items are written inside a WaveList element.
        /// </summary>
        [XmlArray("WaveList")]
        public List<SI_WaveDatas> Waves = new List<SI_WaveDatas>();


        public SI_BossWaves()
        {
            _selected_wave_index = 0;
            _selected_wave = null;
            _nb_wave_index = 0;
            _selected_type = EnemyType.None;
        }
    }
}
