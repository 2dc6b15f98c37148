using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace ContentPlaceholders
{
    /// <summary>
    /// Blank placeholder data content: the editor-made XML the game reads, in its plainest working form.
    /// Rooms (Level.MAP, Waves.SPA, Waves.BOS for Maps.pak; collision and spline files on disk) are written by
    /// DataPlaceholders.Rooms.cs, the stage mazes by DataPlaceholders.Mazes.cs and the entities' collision and
    /// spline files by DataPlaceholders.Shapes.cs.
    /// </summary>
    public static partial class DataPlaceholders
    {
        public static void Write(string content)
        {
            // Files bound for Maps.pak are staged beside the content folder; the pak is built from there.
            string pakMaps = Path.Combine(Path.GetDirectoryName(content), "PakSources", "Maps");
            WriteRooms(content, pakMaps);
            WriteMazes(content);
            WriteShapes(content);
        }

        #region XML helpers

        /// <summary>Writes an XML document (UTF-8, no byte order mark), creating the folder.</summary>
        static void Save(string path, XElement root)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (StreamWriter writer = new StreamWriter(path, false, new UTF8Encoding(false)))
            {
                new XDocument(new XDeclaration("1.0", "utf-8", null), root).Save(writer);
            }
        }

        static string F(float value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>A Vector3 as the XML serializer writes it: one element per field.</summary>
        static XElement Vector3(string name, float x, float y, float z)
        {
            return new XElement(name, new XElement("X", F(x)), new XElement("Y", F(y)), new XElement("Z", F(z)));
        }

        #endregion
    }
}
