// Stand-in for the XNA 4 storage container (Microsoft.Xna.Framework.Storage.StorageContainer),
// which MonoGame lacks. A container is a folder; its files are real files in that folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// An open container of a StorageDevice. File names are relative to the container's folder.
    /// Files are written when their stream is closed; once disposed the container takes no more
    /// calls.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        private readonly string _display_name;
        private readonly string _path;
        private bool _disposed;

        internal StorageContainer(string displayName, string path)
        {
            _display_name = displayName;
            _path = path;
        }

        public bool FileExists(string file)
        {
            return System.IO.File.Exists(FullPath(file));
        }

        public void DeleteFile(string file)
        {
            System.IO.File.Delete(FullPath(file));
        }

        /// <summary>
        /// Creates the file, or empties it when it exists, and opens it for writing.
        /// </summary>
        public Stream CreateFile(string file)
        {
            return System.IO.File.Create(FullPath(file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return System.IO.File.Open(FullPath(file), fileMode);
        }

        public void Dispose()
        {
            _disposed = true;
        }

        private string FullPath(string file)
        {
            if (_disposed)
                throw new ObjectDisposedException("StorageContainer " + _display_name);
            return Path.Combine(_path, file);
        }
    }
}
