/*
 * Builds what content tests need without a running game: Services supplies a container whose
 * graphics-device service has no device, Xnb assembles a whole compiled-content file in memory
 * from reader names and a body writer, and Write7Bit encodes the counts that Xnb and its callers
 * write.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxnoVik.Tests
{
    /// <summary>Writes compiled-content (.xnb) files and gives ContentManagers their services, for tests.</summary>
    internal static class ContentTestHelpers
    {
        /// <summary>
        /// Reports no device and ignores every event subscription, so code that looks this service
        /// up finds one even with no window.
        /// </summary>
        private class NoGraphicsDevice : IGraphicsDeviceService
        {
            public GraphicsDevice GraphicsDevice { get { return null; } }
            public event EventHandler<EventArgs> DeviceCreated { add { } remove { } }
            public event EventHandler<EventArgs> DeviceDisposing { add { } remove { } }
            public event EventHandler<EventArgs> DeviceReset { add { } remove { } }
            public event EventHandler<EventArgs> DeviceResetting { add { } remove { } }
        }

        public static GameServiceContainer Services()
        {
            GameServiceContainer services = new GameServiceContainer();
            services.AddService(typeof(IGraphicsDeviceService), new NoGraphicsDevice());
            return services;
        }

        /// <summary>An uncompressed DesktopGL .xnb: header, type readers, no shared resources, then the body.</summary>
        public static byte[] Xnb(string[] readers, Action<BinaryWriter> writeBody)
        {
            // The part after the header is built first, because the header's size field must count
            // its length.
            MemoryStream content = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(content, Encoding.UTF8);
            Write7Bit(writer, readers.Length);
            foreach (string reader in readers)
            {
                writer.Write(reader);
                writer.Write(0);
            }
            Write7Bit(writer, 0);
            writeBody(writer);
            writer.Flush();

            MemoryStream file = new MemoryStream();
            BinaryWriter header = new BinaryWriter(file);
            header.Write(Encoding.ASCII.GetBytes("XNBd"));
            header.Write((byte)5);
            header.Write((byte)0);
            // The size covers the whole file: the 4 magic bytes, the version and flag bytes and
            // this 4-byte int make the 10, so a 20-byte content part gives 30.
            header.Write((int)(10 + content.Length));
            header.Write(content.ToArray());
            return file.ToArray();
        }

        /// <summary>
        /// Writes the lowest 7 bits first, with the top bit set on every byte but the last; 300
        /// gives 0xAC then 0x02, and a negative value, read as unsigned, takes five bytes.
        /// </summary>
        public static void Write7Bit(BinaryWriter writer, int value)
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
