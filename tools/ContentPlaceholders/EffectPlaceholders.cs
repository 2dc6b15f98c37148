namespace ContentPlaceholders
{
    /// <summary>Blank placeholder effect content.</summary>
    public static class EffectPlaceholders
    {
        public static void Write(string content)
        {
        }
    }
}
