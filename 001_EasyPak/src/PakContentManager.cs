using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace EasyPak
{
    /// <summary>
    /// A ContentManager that serves assets (as &lt;asset&gt;.xnb) and raw files out of one .pak file
    /// written by PakWriter. Names are relative to the folder that holds the .pak, matched without
    /// case, with '/' and '\' alike and a leading separator ignored.
    /// </summary>
    public class PakContentManager : ContentManager
    {
        private readonly string pakPath;
        private readonly object pakLock = new object();
        private FileStream pakStream;
        private Dictionary<string, KeyValuePair<long, long>> entries;

        public PakContentManager(IServiceProvider services, string pakPath)
            : base(services, Path.GetDirectoryName(pakPath))
        {
            this.pakPath = pakPath;
        }

        protected override Stream OpenStream(string assetName)
        {
            try
            {
                return GetFileStream(assetName + ".xnb");
            }
            catch (FileNotFoundException e)
            {
                throw new ContentLoadException("The content file was not found: " + assetName, e);
            }
        }

        /// <summary>Returns a copy of one file of the pak; the caller closes it.</summary>
        public Stream GetFileStream(string relativePath)
        {
            lock (pakLock)
            {
                if (pakStream == null)
                {
                    pakStream = new FileStream(pakPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    if (entries == null)
                        entries = PakFile.ReadTable(new BinaryReader(pakStream));
                }

                KeyValuePair<long, long> entry;
                if (!entries.TryGetValue(PakFile.NormalizeName(relativePath), out entry))
                    throw new FileNotFoundException("No such file in " + pakPath, relativePath);

                byte[] data = new byte[entry.Value];
                pakStream.Position = entry.Key;
                pakStream.ReadExactly(data, 0, data.Length);
                return new MemoryStream(data, false);
            }
        }

        /// <summary>Closes the pak file; assets already loaded stay cached and a later read reopens it.</summary>
        public void ReleasePakFile()
        {
            lock (pakLock)
            {
                if (pakStream != null)
                {
                    pakStream.Dispose();
                    pakStream = null;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ReleasePakFile();
            base.Dispose(disposing);
        }
    }
}
