/*
 * Applies an AppTheme value to MainActivity.CurrentActivity by setting the matching Android style.
 * Nothing happens when no activity is current.
 */
using JalveTo.Droid.DependencyServices;
using JalveTo.Services.DependencyServices;
using Xamarin.Forms;

[assembly: Dependency(typeof(NativeThemeServices))]
namespace JalveTo.Droid.DependencyServices
{
    public class NativeThemeServices : INativeThemeServices
    {

        public void OnThemeChanged(AppTheme theme)
        {
            if (MainActivity.CurrentActivity == null)
                return;

            switch (theme)
            {
                case AppTheme.Light:
                    MainActivity.CurrentActivity.SetTheme(Resource.Style.MainTheme_Light);
                    break;

                case AppTheme.Dark:
                    MainActivity.CurrentActivity.SetTheme(Resource.Style.MainTheme_Dark);
                    break;

                // Values other than Light and Dark fall back to the light style.
                default:
                    MainActivity.CurrentActivity.SetTheme(Resource.Style.MainTheme_Light);
                    break;
            }
        }
    }
}
