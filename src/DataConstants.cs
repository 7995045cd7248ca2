namespace JalveTo
{
    /// <summary>
    /// Fixed values the pages' XAML names.
    /// </summary>
    public static class DataConstants
    {
        public const string DEFAULT_PROFILE_IMG = "profile.png";
    }
}
