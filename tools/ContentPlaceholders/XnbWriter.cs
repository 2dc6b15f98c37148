using System;
using System.IO;
using System.Text;

namespace ContentPlaceholders
{
    /// <summary>Writes an uncompressed DesktopGL .xnb: header, type readers, no shared resources, then the object.</summary>
    public static class XnbWriter
    {
        /// <summary>readers: the type reader names (the object's own first); body writes the object after its reader index.</summary>
        public static void Write(string path, string[] readers, Action<BinaryWriter> body)
        {
            MemoryStream content = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(content, Encoding.UTF8);
            Write7BitInt(writer, readers.Length);
            foreach (string reader in readers)
            {
                writer.Write(reader);
                writer.Write(0);
            }
            Write7BitInt(writer, 0);
            Write7BitInt(writer, 1);
            body(writer);
            writer.Flush();

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (BinaryWriter file = new BinaryWriter(File.Create(path)))
            {
                file.Write(Encoding.ASCII.GetBytes("XNBd"));
                file.Write((byte)5);
                file.Write((byte)0);
                file.Write((int)(10 + content.Length));
                file.Write(content.ToArray());
            }
        }

        public static void Write7BitInt(BinaryWriter writer, int value)
        {
            uint v = (uint)value;
            while (v >= 0x80)
            {
                writer.Write((byte)(v | 0x80));
                v >>= 7;
            }
            writer.Write((byte)v);
        }
    }
}
