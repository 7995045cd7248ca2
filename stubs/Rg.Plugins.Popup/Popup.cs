// Stand-in for the package Rg.Plugins.Popup (not served by the registry here): a popup page is a
// Forms ContentPage, and popup navigation pushes and pops it modally on
// Application.Current.MainPage.Navigation. The animation is kept as data; nothing renders it.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
        public bool IsAnimationEnabled { get; set; } = true;
        public ScaleAnimation Animation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }

    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        Task PushAsync(PopupPage page);
        Task PopAsync();
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new ModalPopupNavigation();

        public static Task PopAsync() => Instance.PopAsync();
    }

    class ModalPopupNavigation : IPopupNavigation
    {
        public Task PushAsync(PopupPage page) => Application.Current.MainPage.Navigation.PushModalAsync(page);

        /// <summary>
        /// Pops whichever modal page is on top, popup or not, whereas the library pops the last
        /// popup pushed.
        /// </summary>
        public Task PopAsync() => Application.Current.MainPage.Navigation.PopModalAsync();
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page) => PopupNavigation.Instance.PushAsync(page);
    }
}
