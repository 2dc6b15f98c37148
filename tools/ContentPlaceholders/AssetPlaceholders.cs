namespace ContentPlaceholders
{
    /// <summary>Blank placeholder asset content.</summary>
    public static class AssetPlaceholders
    {
        public static void Write(string content)
        {
        }
    }
}
