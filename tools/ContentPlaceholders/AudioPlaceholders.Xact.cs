using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ContentPlaceholders
{
    /// <summary>The XACT binary files: global settings (.xgs), sound banks (.xsb), in-memory wave banks (.xwb).</summary>
    public static partial class AudioPlaceholders
    {
        /// <summary>
        /// Volume byte nearest 0 dB in XACT's volume curve that stays at or under full volume (-0.06 dB); 0xB4 reads
        /// +0.04 dB, a volume above 1 that SoundEffectInstance refuses when a category's volume is set over a played
        /// sound.
        /// </summary>
        const byte ZeroDecibels = 0xB3;
        /// <summary>Silent 16-bit mono PCM wave of a few samples.</summary>
        const int SampleRate = 22050, Samples = 64;

        static void WriteGlobalSettings(string path)
        {
            // Global variables (GlobalPitch is faded by AudioManager.ChangeSettings, read back and set),
            // then cue instance variables (Apply3D sets Distance and OrientationAngle).
            var variables = new List<(string Name, byte Flags, float Init, float Min, float Max)>
            {
                ("SpeedOfSound", 0x01 | 0x08, 343.5f, 0f, 1000000f),
                ("GlobalPitch", 0x01, 0f, -100f, 100f),
                ("Distance", 0x01 | 0x04 | 0x08, 0f, 0f, float.MaxValue),
                ("OrientationAngle", 0x01 | 0x04 | 0x08, 0f, -180f, 180f),
                ("DopplerPitchScalar", 0x01 | 0x04 | 0x08, 1f, 0f, 4f),
                ("NumCueInstances", 0x01 | 0x02 | 0x04 | 0x08, 0f, 0f, 1024f),
                ("AttackTime", 0x01 | 0x04 | 0x08, 0f, 0f, 80000f),
                ("ReleaseTime", 0x01 | 0x04 | 0x08, 0f, 0f, 80000f),
            };

            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            const int headerSize = 77;
            int categoriesOffset = headerSize;
            int variablesOffset = categoriesOffset + Categories.Length * 10;
            int categoryNamesOffset = variablesOffset + variables.Count * 13;
            int variableNamesOffset = categoryNamesOffset;
            foreach (string category in Categories)
                variableNamesOffset += category.Length + 1;

            w.Write(Encoding.ASCII.GetBytes("XGSF"));
            w.Write((ushort)45);                    // tool version
            w.Write((ushort)42);                    // format version
            w.Write((ushort)0);                     // crc
            w.Write(0u);                            // last modified
            w.Write(0u);
            w.Write((byte)1);                       // platform
            w.Write((ushort)Categories.Length);
            w.Write((ushort)variables.Count);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write((ushort)0);                     // rpc curves
            w.Write((ushort)0);                     // dsp presets
            w.Write((ushort)0);                     // dsp parameters
            w.Write(categoriesOffset);
            w.Write(variablesOffset);
            w.Write(0);
            w.Write(0);
            w.Write(0);
            w.Write(0);
            w.Write(categoryNamesOffset);
            w.Write(variableNamesOffset);
            w.Write(0);                             // rpc curves
            w.Write(0);                             // dsp presets
            w.Write(0);                             // dsp parameters

            for (int i = 0; i < Categories.Length; i++)
            {
                w.Write((byte)255);                 // no instance limit
                w.Write((ushort)0);                 // fade in (ms)
                w.Write((ushort)0);                 // fade out (ms)
                w.Write((byte)0);                   // crossfade / max instance behaviour
                w.Write((ushort)(i == 0 ? 0xFFFF : 0)); // parent: Global
                w.Write(ZeroDecibels);
                w.Write((byte)(i == CategoryMusic ? 0x03 : 0x02)); // background music, public
            }
            foreach (var variable in variables)
            {
                w.Write(variable.Flags);
                w.Write(variable.Init);
                w.Write(variable.Min);
                w.Write(variable.Max);
            }
            foreach (string category in Categories)
                WriteNullTerminated(w, category);
            foreach (var variable in variables)
                WriteNullTerminated(w, variable.Name);
            w.Flush();
            File.WriteAllBytes(path, data.ToArray());
        }

        /// <summary>
        /// A sound bank of simple cues, each its own complex sound of one clip with one play-wave event (track 0 of
        /// the wave bank waveBankOf gives), played once. No cue loops: MonoGame restarts a looping wave whose wave
        /// bank was disposed (AudioManager.UnloadContent leaves cues playing) and then throws in AudioEngine.Update.
        /// </summary>
        static void WriteSoundBank(string path, string name, string[] waveBanks, List<string> cues, Func<string, int> waveBankOf)
        {
            const int headerSize = 74 + 64;
            const int soundSize = 1 + 2 + 1 + 2 + 1 + 2 + 1 + 9;
            const int eventsSize = 1 + 6 + 10;
            int waveBankNamesOffset = headerSize;
            int cueNamesOffset = waveBankNamesOffset + waveBanks.Length * 64;
            int cueNamesLength = 0;
            foreach (string cue in cues)
                cueNamesLength += Encoding.UTF8.GetByteCount(cue) + 1;
            int simpleCuesOffset = cueNamesOffset + cueNamesLength;
            int soundsOffset = simpleCuesOffset + cues.Count * 5;
            int eventsOffset = soundsOffset + cues.Count * soundSize;

            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            w.Write(Encoding.ASCII.GetBytes("SDBK"));
            w.Write((ushort)45);                    // tool version
            w.Write((ushort)43);                    // format version
            w.Write((ushort)0);                     // crc
            w.Write(0u);                            // last modified
            w.Write(0u);
            w.Write((byte)1);                       // platform
            w.Write((ushort)cues.Count);            // simple cues
            w.Write((ushort)0);                     // complex cues
            w.Write((ushort)0);
            w.Write((ushort)cues.Count);            // total cues
            w.Write((byte)waveBanks.Length);
            w.Write((ushort)cues.Count);            // sounds
            w.Write((ushort)cueNamesLength);
            w.Write((ushort)0);
            w.Write(simpleCuesOffset);
            w.Write(0);                             // complex cues
            w.Write(cueNamesOffset);
            w.Write(0);
            w.Write(0);                             // variation tables
            w.Write(0);
            w.Write(waveBankNamesOffset);
            w.Write(0);                             // cue name hash table
            w.Write(0);                             // cue name hash values
            w.Write(soundsOffset);
            WriteFixed(w, name, 64);

            foreach (string waveBank in waveBanks)
                WriteFixed(w, waveBank, 64);
            foreach (string cue in cues)
                WriteNullTerminated(w, cue);
            for (int i = 0; i < cues.Count; i++)
            {
                w.Write((byte)0);
                w.Write(soundsOffset + i * soundSize);
            }
            for (int i = 0; i < cues.Count; i++)
            {
                w.Write((byte)0x01);                // complex sound, no rpc, no dsp
                w.Write((ushort)CategoryOf(cues[i]));
                w.Write(ZeroDecibels);
                w.Write((short)0);                  // pitch
                w.Write((byte)0);                   // priority
                w.Write((ushort)soundSize);
                w.Write((byte)1);                   // clips
                w.Write(ZeroDecibels);
                w.Write(eventsOffset + i * eventsSize);
                w.Write((ushort)0);                 // no filter
                w.Write((ushort)0);
            }
            for (int i = 0; i < cues.Count; i++)
            {
                w.Write((byte)1);                   // events
                w.Write(1u);                        // play wave, at time 0
                w.Write((ushort)0);                 // random offset
                w.Write((byte)0);
                w.Write((byte)0);
                w.Write((ushort)0);                 // track
                w.Write((byte)waveBankOf(cues[i]));
                w.Write((byte)0);                   // loop count
                w.Write((ushort)0);
                w.Write((ushort)0);
            }
            w.Flush();
            File.WriteAllBytes(path, data.ToArray());
        }

        /// <summary>An in-memory wave bank holding one silent wave.</summary>
        static void WriteWaveBank(string path, string name)
        {
            const int headerSize = 4 + 4 + 4 + 5 * 8;
            const int bankDataSize = 4 + 4 + 64 + 4 + 4 + 4 + 4 + 8;
            const int entrySize = 24;
            const int alignment = 4;
            int waveLength = Samples * 2;
            int bankDataOffset = headerSize;
            int entriesOffset = bankDataOffset + bankDataSize;
            int waveDataOffset = entriesOffset + entrySize;
            // PCM, 1 channel, rate, block align 2, 16 bits per sample.
            int format = 0 | (1 << 2) | (SampleRate << 5) | (2 << 23) | (1 << 31);

            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            w.Write(Encoding.ASCII.GetBytes("WBND"));
            w.Write(46);                            // content version
            w.Write(44);                            // header version
            w.Write(bankDataOffset);
            w.Write(bankDataSize);
            w.Write(entriesOffset);
            w.Write(entrySize);
            w.Write(0);                             // seek tables
            w.Write(0);
            w.Write(0);                             // entry names
            w.Write(0);
            w.Write(waveDataOffset);
            w.Write(waveLength);

            w.Write(0);                             // flags: in memory, no entry names
            w.Write(1);                             // entries
            WriteFixed(w, name, 64);
            w.Write(entrySize);
            w.Write(64);                            // entry name size
            w.Write(alignment);
            w.Write(0);                             // compact format
            w.Write(0L);                            // build time

            w.Write(Samples << 4);                  // flags and duration
            w.Write(format);
            w.Write(0);                             // play offset
            w.Write(waveLength);
            w.Write(0);                             // loop start
            w.Write(0);                             // loop length

            w.Write(new byte[waveLength]);
            w.Flush();
            File.WriteAllBytes(path, data.ToArray());
        }

        static void WriteNullTerminated(BinaryWriter w, string text)
        {
            w.Write(Encoding.UTF8.GetBytes(text));
            w.Write((byte)0);
        }

        static void WriteFixed(BinaryWriter w, string text, int length)
        {
            byte[] bytes = new byte[length];
            Encoding.UTF8.GetBytes(text, 0, text.Length, bytes, 0);
            w.Write(bytes);
        }
    }
}
