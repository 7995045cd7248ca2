namespace JalveTo
{
    /// <summary>
    /// Texts that the pages' XAML names (x:Static).
    /// </summary>
    public static class AppResource
    {
        public static string Back => "Back";
    }
}
