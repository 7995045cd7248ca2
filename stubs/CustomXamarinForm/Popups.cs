// Stand-in for the CustomXamarinForm popups that RMDetailPage opens in another app's reporting-change
// flow: each shows the manager id it was opened for and closes on its button. Only the
// constructors RMDetailPage calls.
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CustomXamarinForm.Popups
{
    public class ReportingChangePopup : PopupPage
    {
        public Page Owner { get; }

        public ReportingChangePopup(string managerId, Page owner)
        {
            Owner = owner;
            Content = ManagerPopupContent.Build("Reporting change: " + managerId);
        }
    }

    public class ManagerChangePopup : PopupPage
    {
        public Page Owner { get; }

        public ManagerChangePopup(string managerId, Page owner)
        {
            Owner = owner;
            Content = ManagerPopupContent.Build("Manager change: " + managerId);
        }
    }

    static class ManagerPopupContent
    {
        public static View Build(string text)
        {
            var close = new Button { Text = "Close" };
            close.Clicked += async (s, e) => await PopupNavigation.PopAsync();
            return new StackLayout { Children = { new Label { Text = text }, close } };
        }
    }
}
