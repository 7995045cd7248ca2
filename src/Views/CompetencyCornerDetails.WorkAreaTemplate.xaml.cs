/*
 * Builds a reusable list-item template that shows one work area as a rounded card, with fixed
 * captions on the left and the item's bound values right-aligned on the right. The factory is
 * static and keeps no state. Each instantiated card reads its data only from its binding context,
 * which must expose Title and MonthsWorked. Colours and label styles come from dynamic resources,
 * so they follow later resource changes.
 */
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using JalveTo.DataService;
using JalveTo.DependencyServices;
using JalveTo.Helper;
using JalveTo.Mocks;
using JalveTo.Models;
using JalveTo.Models.Cache;
using JalveTo.Serializer;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JalveTo.Views
{
    public partial class CompetencyCornerDetails : ContentPage
    {
        private static DataTemplate CreateWorkAreaTemplate()
        {
            // The factory runs once for each card the template creates, so every card gets its own
            // Frame, Grid and Labels.
            return new DataTemplate(() =>
            {
                // Zero padding plus IsClippedToBounds keeps the grid's content inside the 5-unit
                // rounded corners.
                var card = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 5f,
                    WidthRequest = 220d,
                    Padding = new Thickness(0d),
                    IsClippedToBounds = true
                };
                // A dynamic resource reference, unlike a plain assignment, updates the background
                // if the "PageHighlited" entry is replaced later.
                card.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

                // The two fixed rows make each card 70 units tall. Star columns share width 50:60,
                // so at the 220 width request the first column gets 100 and the second 120.
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(35d) },
                        new RowDefinition { Height = new GridLength(35d) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(50d, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(60d, GridUnitType.Star) }
                    }
                };

                var areaCaption = new Label { Text = "Area" };
                Grid.SetRow(areaCaption, 0);
                Grid.SetColumn(areaCaption, 0);
                areaCaption.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
                areaCaption.HorizontalOptions = LayoutOptions.StartAndExpand;
                areaCaption.VerticalOptions = LayoutOptions.CenterAndExpand;
                areaCaption.Margin = new Thickness(10d, 5d, 0d, 0d);
                grid.Children.Add(areaCaption);

                var yearsCaption = new Label { Text = "Years worked" };
                Grid.SetRow(yearsCaption, 1);
                Grid.SetColumn(yearsCaption, 0);
                yearsCaption.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
                yearsCaption.HorizontalOptions = LayoutOptions.StartAndExpand;
                yearsCaption.VerticalOptions = LayoutOptions.CenterAndExpand;
                yearsCaption.Margin = new Thickness(10d, 0d, 0d, 5d);
                grid.Children.Add(yearsCaption);

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 0);
                // The value spans both columns and sits in the same cell as its caption, so the
                // 50-unit left margin leaves room for "Area" and tail truncation shortens long
                // titles.
                Grid.SetColumnSpan(titleLabel, 2);
                titleLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
                titleLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                titleLabel.HorizontalTextAlignment = TextAlignment.End;
                titleLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                titleLabel.Margin = new Thickness(50d, 5d, 10d, 5d);
                titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
                grid.Children.Add(titleLabel);

                var monthsLabel = new Label();
                // With no converter, the bound value is shown as its plain string form.
                monthsLabel.SetBinding(Label.TextProperty, new Binding("MonthsWorked"));
                Grid.SetRow(monthsLabel, 1);
                Grid.SetColumn(monthsLabel, 0);
                Grid.SetColumnSpan(monthsLabel, 2);
                monthsLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
                monthsLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                monthsLabel.HorizontalTextAlignment = TextAlignment.End;
                monthsLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                // The wider 100-unit left margin keeps this value clear of the longer "Years
                // worked" caption.
                monthsLabel.Margin = new Thickness(100d, 0d, 10d, 5d);
                grid.Children.Add(monthsLabel);

                // The Frame is the template's root and holds the grid as its only child.
                card.Content = grid;
                return card;
            });
        }
    }
}
