namespace ContentPlaceholders
{
    /// <summary>Blank placeholder data content.</summary>
    public static class DataPlaceholders
    {
        public static void Write(string content)
        {
        }
    }
}
