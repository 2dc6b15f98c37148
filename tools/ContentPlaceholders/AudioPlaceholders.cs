namespace ContentPlaceholders
{
    /// <summary>Blank placeholder audio content.</summary>
    public static class AudioPlaceholders
    {
        public static void Write(string content)
        {
        }
    }
}
