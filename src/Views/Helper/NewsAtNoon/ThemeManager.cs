using System.Linq;
using JalveTo.Styles;
using JalveTo.Themes;
using Plugin.SecureStorage;
using Xamarin.Forms;

namespace JalveTo.Views.Helper.NewsAtNoon.Theme
{
    /// <summary>
    /// Keeps the chosen theme (light or dark) in the secure store and puts its resource dictionary
    /// in the application's resources, where the pages' DynamicResource keys are found.
    /// </summary>
    public static class ThemeManager
    {
        public const string ThemeKey = "apptheme";

        public static AppTheme SelectedTheme
        {
            get
            {
                var stored = CrossSecureStorage.Current.GetValue(ThemeKey, null);
                return stored == AppTheme.Dark.ToString() ? AppTheme.Dark : AppTheme.Light;
            }
        }

        /// <summary>
        /// Applies the stored theme; call once at start.
        /// </summary>
        public static void SetupCurrentTheme()
        {
            ApplyTheme(SelectedTheme);
        }

        /// <summary>
        /// Stores and applies the theme the user picked.
        /// </summary>
        public static void ChangeTheme(AppTheme theme)
        {
            CrossSecureStorage.Current.SetValue(ThemeKey, theme.ToString());
            ApplyTheme(theme);
        }

        static void ApplyTheme(AppTheme theme)
        {
            var merged = Application.Current.Resources.MergedDictionaries;
            foreach (var old in merged.Where(d => d is LightTheme || d is DarkTheme).ToList())
                merged.Remove(old);
            merged.Add(theme == AppTheme.Dark ? (ResourceDictionary)new DarkTheme() : new LightTheme());
        }

        /// <summary>
        /// The colour of the app bar for the current theme; isNavigationBar picks the darker bar
        /// colour of the dark theme.
        /// </summary>
        public static Color GetThemeColor(bool isNavigationBar)
        {
            if (SelectedTheme == AppTheme.Light)
                return OBLELINStyles.AppLightThemeColor;
            return isNavigationBar ? OBLELINStyles.AppDarkThemeColorNav : OBLELINStyles.AppDarkThemeColor;
        }
    }
}
