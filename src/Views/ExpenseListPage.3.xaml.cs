using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views
{
    public partial class ExpenseListPage : ContentPage
    {
        private async void HideThanksCardAndDeleteExpenseReport()
        {
            // Any exception is caught here, so none escapes this async void method.
            try
            {
                HideThanksCard();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private static DataTemplate CreateGroupHeaderTemplate()
        {
            // The factory runs once per group header, so each header gets its own layout and label
            // rather than sharing one view.
            return new DataTemplate(() =>
            {
                var headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                // Dynamic resources follow later changes to the page's resource dictionary, so
                // headers pick up a new background without being rebuilt.
                headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                // Binds to the group object's Name, not to an individual expense.
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "HeadingLabel_Grouping");
                nameLabel.Margin = new Thickness(10, 0, 0, 0);
                nameLabel.VerticalOptions = LayoutOptions.Center;
                nameLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColorPrimary");
                nameLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                headerLayout.Children.Add(nameLabel);

                return new ViewCell
                {
                    View = headerLayout
                };
            });
        }
    }
}
