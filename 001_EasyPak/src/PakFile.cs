using System;
using System.Collections.Generic;
using System.IO;

namespace EasyPak
{
    /// <summary>
    /// The archive PakWriter writes: an entry count, then each entry's relative name and byte
    /// length, then the entries' bytes one after the other in the same order.
    /// </summary>
    public class PakFile
    {
        private readonly string outputPath;
        private readonly List<string> files = new List<string>();

        public PakFile(string outputPath)
        {
            this.outputPath = Path.GetFullPath(outputPath);
        }

        /// <summary>Queues a file, given relative to the current directory (a leading separator is allowed).</summary>
        public void AddFile(string path)
        {
            files.Add(path);
        }

        public void Save()
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(outputPath)))
            {
                writer.Write(files.Count);
                foreach (string file in files)
                {
                    writer.Write(NormalizeName(file));
                    writer.Write(new FileInfo(LocalPath(file)).Length);
                }
                foreach (string file in files)
                    writer.Write(File.ReadAllBytes(LocalPath(file)));
            }
        }

        /// <summary>Reads the entry table: each normalized name with its offset and length in the pak.</summary>
        public static Dictionary<string, KeyValuePair<long, long>> ReadTable(BinaryReader reader)
        {
            Dictionary<string, KeyValuePair<long, long>> table = new Dictionary<string, KeyValuePair<long, long>>();
            int count = reader.ReadInt32();
            string[] names = new string[count];
            long[] lengths = new long[count];
            for (int i = 0; i < count; ++i)
            {
                names[i] = reader.ReadString();
                lengths[i] = reader.ReadInt64();
            }
            long offset = reader.BaseStream.Position;
            for (int i = 0; i < count; ++i)
            {
                table[names[i]] = new KeyValuePair<long, long>(offset, lengths[i]);
                offset += lengths[i];
            }
            return table;
        }

        /// <summary>Lower case, '/' as the separator, no leading separator.</summary>
        public static string NormalizeName(string name)
        {
            return name.Replace('\\', '/').TrimStart('/').ToLowerInvariant();
        }

        private static string LocalPath(string file)
        {
            return file.Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
        }
    }
}
