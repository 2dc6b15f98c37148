// Stand-in for the cloud storage service of the Steam wrapper the game calls (CommunityExpressNS.RemoteStorage).
using System.Collections.Generic;
using System.Text;

namespace CommunityExpressNS
{
    /// <summary>
    /// The user's Steam cloud files, kept in memory by name. Writing a file replaces it.
    /// </summary>
    public sealed class RemoteStorage
    {
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();

        internal RemoteStorage()
        {
        }

        public int Count
        {
            get { lock (_files) { return _files.Count; } }
        }

        /// <summary>
        /// Writes the text as UTF-8.
        /// </summary>
        public void WriteFile(string fileName, string fileContents)
        {
            WriteFile(fileName, Encoding.UTF8.GetBytes(fileContents));
        }

        public void WriteFile(string fileName, byte[] fileContents)
        {
            lock (_files)
            {
                _files[fileName] = (byte[])fileContents.Clone();
            }
        }

        public bool FileExists(string fileName)
        {
            lock (_files)
            {
                return _files.ContainsKey(fileName);
            }
        }

        public void DeleteFile(string fileName)
        {
            lock (_files)
            {
                _files.Remove(fileName);
            }
        }

        /// <summary>
        /// The file with that name, or null when there is none.
        /// </summary>
        public File GetFile(string fileName)
        {
            lock (_files)
            {
                byte[] contents;
                if (!_files.TryGetValue(fileName, out contents))
                    return null;
                return new File();
            }
        }
    }
}
