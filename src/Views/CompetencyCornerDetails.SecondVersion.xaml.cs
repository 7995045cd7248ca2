/*
 * Code-behind for a competency details page: the constructor fills a local list from CompetencyVM,
 * records "All Skills" as the view source in the application properties, and asks the view model
 * to load the detail for the stored employee and competency ids. It also gives the button a text
 * item. A data template lays out one competency card of four caption/value rows whose values come
 * from bindings. Two static helpers build the caption and value labels.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using System.Net.Http;
using Xamarin.Auth;
using System.Net.Http.Headers;
using System.Collections.ObjectModel;
using JalveTo.models;
using JalveTo.ViewModels;
using Xamarin.Forms.PlatformConfiguration;
using Newtonsoft.Json;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompetencyCornerDetails : ContentPage
    {
        /// <summary>
        /// The empty collection from this initializer is replaced in the constructor by one built
        /// from CompetencyVM.GetCompetencyList().
        /// </summary>
        ObservableCollection<CompetencyDetailModel> CompetencyList = new ObservableCollection<CompetencyDetailModel>();
        public CompetencyCornerDetails()
        {
            InitializeComponent();

            CompetencyList = new ObservableCollection<CompetencyDetailModel>(CompetencyVM.GetCompetencyList());
            Application.Current.Properties["Viewsource"] = "All Skills";
            BindingContext = new CompetencyVM();
            okbtn.IsEnabled = false;
            // Both ids are read from Application.Current.Properties; a missing key makes the
            // dictionary indexer throw, while a stored null converts to 0.
            CompetencyVM.LoadCompetencyDetail(Convert.ToInt32(Application.Current.Properties["EmployeeId"]), Convert.ToInt32(Application.Current.Properties["CompetencyId"]));
            // When okbtn is still disabled at this point, it gets a single text item that reads
            // "Back to All Skills".
            if (okbtn.IsEnabled == false)
            {
                var source = new ImageButtonItemSource();
                source.AddTextButton("Back to All Skills");
                okbtn.ImageButtonItemsSource = source;
            }
        }

        /// <summary>
        /// Each read of this property builds a new DataTemplate. The template makes a fresh card
        /// each time it creates content.
        /// </summary>
        private DataTemplate CompetencyItemTemplate => new DataTemplate(() =>
        {
            // The star widths split the width 50:60, so the caption column gets 50/110, about 45%.
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 35 },
                    new RowDefinition { Height = 35 },
                    new RowDefinition { Height = 35 },
                    new RowDefinition { Height = 35 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) }
                }
            };

            grid.Children.Add(CaptionLabel("Area", 0, new Thickness(10, 5, 0, 0)));
            grid.Children.Add(CaptionLabel("Proficiency", 1, new Thickness(10, 0, 0, 5)));
            grid.Children.Add(CaptionLabel("Last used", 2, new Thickness(10, 0, 0, 5)));
            grid.Children.Add(CaptionLabel("Years worked", 3, new Thickness(10, 0, 0, 5)));

            // The skill name sits at the right edge with a 50 left margin and is cut at the tail,
            // so a long name stays clear of the "Area" caption.
            var skillName = ValueLabel("SkillName", 0, new Thickness(50, 5, 10, 5));
            skillName.LineBreakMode = LineBreakMode.TailTruncation;
            grid.Children.Add(skillName);
            grid.Children.Add(ValueLabel("Proficiency", 1, new Thickness(100, 0, 10, 5)));
            grid.Children.Add(ValueLabel("Last_UsedDate", 2, new Thickness(100, 0, 10, 5)));
            grid.Children.Add(ValueLabel("MonthsWorked", 3, new Thickness(100, 0, 10, 5)));

            var frame = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                WidthRequest = 220,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = grid
            };
            // A dynamic resource keeps the card background in step if the "PageHighlited" entry
            // changes at runtime.
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");
            return frame;
        });

        private static Label CaptionLabel(string text, int row, Thickness margin)
        {
            var label = new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = margin
            };
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            return label;
        }

        /// <summary>
        /// The label spans both columns and aligns its text to the end, so values line up at the
        /// right edge whatever the column split. Its Text is bound to the given path on the item's
        /// binding context.
        /// </summary>
        private static Label ValueLabel(string path, int row, Thickness margin)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = margin
            };
            label.SetBinding(Label.TextProperty, path);
            label.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            Grid.SetColumnSpan(label, 2);
            return label;
        }
    }
}
