using System.IO;

namespace ContentPlaceholders
{
    /// <summary>
    /// Blank placeholder asset content: every texture, sprite font, model, video and particle descriptor the
    /// game loads, transparent, empty or silent, with the structure the game's code reads. Textures are in
    /// AssetPlaceholders.Textures.cs, fonts in .Fonts.cs, models in .Models.cs, videos and particle descriptors
    /// in .Media.cs. Files bound for a .pak are staged in &lt;output&gt;/PakSources/&lt;pak&gt;/, one folder per
    /// pak laid out as the pak's asset names; IxnoVik.csproj packs each folder with EasyPak's PakWriter.
    /// </summary>
    public static partial class AssetPlaceholders
    {
        public static void Write(string content)
        {
            string pakSources = Path.Combine(Path.GetDirectoryName(content), "PakSources");
            WriteTextures(content);
            WriteFonts(content);
            WriteModels(content, pakSources);
            WriteVideos(content);
            WriteParticles(pakSources);
        }
    }
}
