/*
 * Shows the current user's competency corner entries in a list whose ItemsSource comes from
 * Constants.API.GetCompetencyCorner. On each appearance the page binds to Constants.User, runs one
 * segment button's command chosen from UsingMaternityLetters and MSTBtn's current segment, and
 * then loads the unfiltered list. Picking a segment reloads the list with the button's Text as the
 * argument. A private builder makes the card template, whose labels bind to each item's Title and
 * MonthsWorked.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using Plugin.Permissions;
using JalveTo.Models;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using JalveTo.DependencyServices;
using System.Reflection.Emit;
using SegmentedControl.FormsPlugin.Abstractions;

namespace JalveTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompetencyCornerPage : ContentPage
    {
        private List<Models.CompetencyCorner> ListOfCompetencyCorners;
        public Action Pop;

        public CompetencyCornerPage()
        {
            InitializeComponent();

            Title = "Competency Corner";
            NavigationPage.SetTitleIcon(this, "LogoIcon");

            // Title is assigned first because the NavigationBar is built from its value.
            NavigationPage.SetTitleView(this, new NavigationBar(Title));
        }

        /// <summary>
        /// Being async void, the caller does not wait for the API load, so the list fills in after
        /// the page is already shown.
        /// </summary>
        protected override async void OnAppearing()
        {
            BindingContext = Constants.User;
            UserRollLabel.Text = Constants.User.FormattedUserRoll;

            // Without maternity letters PARentalBtn's command always runs. With them, the choice
            // follows MSTBtn: SelectedSegment 1 runs PARentalBtn's command, and any other value,
            // such as 0, runs MSTBtn's own command.
            if (Constants.User.UsingMaternityLetters())
            {
                if (MSTBtn.SelectedSegment == 1)
                {
                    PARentalBtn.Command.Execute(null);
                }
                else
                {
                    MSTBtn.Command.Execute(null);
                }
            }
            else
            {
                PARentalBtn.Command.Execute(null);
            }

            // This unfiltered load is assigned after the command has run, so it sets ItemsSource
            // last within this method.
            CompetencyCornerLayout.ItemsSource = await Constants.API.GetCompetencyCorner();
        }

        /// <summary>
        /// The sender is cast with as, so a sender that is not a SegmentedButton gives null and
        /// reading Text below throws a NullReferenceException.
        /// </summary>
        public async void OnSegementSelected(object sender, ValueChangedEventArgs e)
        {
            SegmentedButton _ButtonSelected = (sender as SegmentedButton);

            // The selected button's Text is the filter passed to the API, and the result replaces
            // the whole list.
            CompetencyCornerLayout.ItemsSource = await Constants.API.GetCompetencyCorner(_ButtonSelected.Text);
        }

        // Card showing one competency area and the time worked in it.
        private DataTemplate CreateCompetencyCornerTemplate()
        {
            // The factory runs once for each card that the list creates, so every card gets its
            // own label instances.
            return new DataTemplate(() =>
            {
                Label areaLabel = new Label
                {
                    Text = "Area",
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(10, 5, 0, 0)
                };
                // A dynamic resource is used, so a runtime change to the Label_CardNormal style
                // also restyles existing cards.
                areaLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
                Grid.SetRow(areaLabel, 0);
                Grid.SetColumn(areaLabel, 0);

                Label yearsWorkedLabel = new Label
                {
                    Text = "Years worked",
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(10, 0, 0, 5)
                };
                yearsWorkedLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
                Grid.SetRow(yearsWorkedLabel, 1);
                Grid.SetColumn(yearsWorkedLabel, 0);

                Label titleLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(50, 5, 10, 5),
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // Right-aligned across both columns with a 50 left margin and tail truncation, so
                // a long Title is cut short rather than running under the fixed "Area" text.
                titleLabel.SetBinding(Label.TextProperty, "Title");
                titleLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 0);
                Grid.SetColumnSpan(titleLabel, 2);

                Label monthsWorkedLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(100, 0, 10, 5)
                };
                // The larger 100 left margin keeps the bound MonthsWorked value clear of the
                // "Years worked" text on the same row.
                monthsWorkedLabel.SetBinding(Label.TextProperty, "MonthsWorked");
                monthsWorkedLabel.SetDynamicResource(VisualElement.StyleProperty, "Label_CardNormal");
                Grid.SetRow(monthsWorkedLabel, 1);
                Grid.SetColumn(monthsWorkedLabel, 0);
                Grid.SetColumnSpan(monthsWorkedLabel, 2);

                // Two 35-unit rows give a 70-unit card, and star widths 50:60 split the requested
                // 220 width into 100 and 120.
                Grid cardGrid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(35) },
                        new RowDefinition { Height = new GridLength(35) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) }
                    }
                };
                cardGrid.Children.Add(areaLabel);
                cardGrid.Children.Add(yearsWorkedLabel);
                cardGrid.Children.Add(titleLabel);
                cardGrid.Children.Add(monthsWorkedLabel);

                Frame cardFrame = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 5,
                    WidthRequest = 220,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    Content = cardGrid
                };
                // The background comes from the PageHighlited resource, so it follows theme
                // changes like the label styles.
                cardFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHighlited");

                return cardFrame;
            });
        }
    }
}
