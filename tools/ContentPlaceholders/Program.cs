using System;
using System.IO;

namespace ContentPlaceholders
{
    /// <summary>
    /// Writes blank placeholder content under the folder given (the game's Content folder): every asset the
    /// game loads exists, and shows or plays nothing.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ContentPlaceholders <content folder>");
                return 2;
            }
            string content = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(content);
            EffectPlaceholders.Write(content);

            AudioPlaceholders.Write(content);

            DataPlaceholders.Write(content);

            AssetPlaceholders.Write(content);
            return 0;
        }
    }
}
