// Stand-in for a cloud file of the Steam wrapper the game calls (CommunityExpressNS.File).
namespace CommunityExpressNS
{
    /// <summary>
    /// A file read from the Steam cloud: its name and a copy of its contents when it was read.
    /// </summary>
    public sealed class File
    {
        private readonly string _file_name;
        private readonly byte[] _contents;

        internal File(string fileName, byte[] contents)
        {
            _file_name = fileName;
            _contents = contents;
        }

        public string FileName
        {
            get { return _file_name; }
        }

        public byte[] ReadBytes()
        {
            return (byte[])_contents.Clone();
        }
    }
}
