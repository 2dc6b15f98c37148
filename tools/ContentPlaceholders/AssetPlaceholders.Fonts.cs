using System.Collections.Generic;
using System.IO;

namespace ContentPlaceholders
{
    public static partial class AssetPlaceholders
    {
        /// <summary>HUDManager.LoadFonts: Content/HUD/Font/&lt;face&gt; &lt;size&gt;.</summary>
        static readonly string[] FontFaces = { "Kelson Sans RU", "Sui Generis Rg" };
        static readonly int[] FontSizes = { 10, 12, 14, 16, 18 };

        static void WriteFonts(string content)
        {
            List<char> characters = new List<char>();
            // ASCII, Latin-1, and the Cyrillic letters of the Russian font; the default character stands in
            // for any other.
            for (char c = ' '; c <= '~'; c++)
                characters.Add(c);
            for (char c = '\u00A0'; c <= '\u00FF'; c++)
                characters.Add(c);
            for (char c = '\u0400'; c <= '\u045F'; c++)
                characters.Add(c);

            foreach (string face in FontFaces)
                foreach (int size in FontSizes)
                    WriteFont(Path.Combine(content, "HUD", "Font", face + " " + size + ".xnb"), size, characters);
        }

        /// <summary>
        /// A SpriteFont whose every glyph is a blank cell of the point size's advance and line height, so
        /// MeasureString gives sizes of the right order.
        /// </summary>
        static void WriteFont(string path, int pointSize, List<char> characters)
        {
            int lineHeight = pointSize * 4 / 3 + 2;
            int advance = pointSize * 3 / 5 + 1;
            string[] readers =
            {
                "Microsoft.Xna.Framework.Content.SpriteFontReader",
                Texture2DReader,
                "Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Rectangle, Microsoft.Xna.Framework]]",
                "Microsoft.Xna.Framework.Content.RectangleReader",
                "Microsoft.Xna.Framework.Content.ListReader`1[[System.Char, mscorlib]]",
                "Microsoft.Xna.Framework.Content.CharReader",
                "Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Vector3, Microsoft.Xna.Framework]]",
                "Microsoft.Xna.Framework.Content.Vector3Reader",
            };
            XnbWriter.Write(path, readers, writer =>
            {
                XnbWriter.Write7BitInt(writer, 2);
                WriteTextureBody(writer, advance, lineHeight);
                // Glyph bounds in the texture, then cropping: every glyph is the whole blank cell.
                for (int list = 0; list < 2; list++)
                {
                    XnbWriter.Write7BitInt(writer, 3);
                    writer.Write(characters.Count);
                    foreach (char c in characters)
                    {
                        writer.Write(0);
                        writer.Write(0);
                        writer.Write(advance);
                        writer.Write(lineHeight);
                    }
                }
                XnbWriter.Write7BitInt(writer, 5);
                writer.Write(characters.Count);
                foreach (char c in characters)
                    writer.Write(c);
                writer.Write(lineHeight);
                writer.Write(0f); // spacing
                // Kerning: left bearing, width, right bearing.
                XnbWriter.Write7BitInt(writer, 7);
                writer.Write(characters.Count);
                foreach (char c in characters)
                {
                    writer.Write(0f);
                    writer.Write((float)advance);
                    writer.Write(0f);
                }
                writer.Write(true);
                writer.Write('?');
            });
        }
    }
}
