/*
 * Shows one competency record in a modal page and steps through the records by asking a web API
 * for the neighbouring one. A left or right arrow tap marks the direction on Data, and
 * ButtonClicked posts Data as JSON, then makes the first record returned both Data and the page's
 * BindingContext and sends a MessagingCenter notice. The item template is built in code: its
 * counter and arrow bindings read the page's BindingContext through the page itself, while the
 * detail rows bind to the item's own context. Exceptions in the handlers are reported to App
 * Center Crashes instead of being rethrown.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using JalveTo.Model;
using System.Collections.Generic;

namespace JalveTo
{
    public partial class SOFinLineDetailPage : ContentPage
    {
        /// <summary>
        /// Must be set before either arrow is tapped, because the tap handlers write to it outside
        /// any try block.
        /// </summary>
        public SOCompetency Data { get; set; }

        public SOFinLineDetailPage()
        {
            InitializeComponent();
            // The safe-area inset is applied only on iOS.
            if (Device.RuntimePlatform == Device.iOS)
                On<iOS>().SetUseSafeArea(true);
        }

        private async void CloseButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopModalAsync();
            }
            catch (Exception Ex)
            {
                Crashes.TrackError(Ex);
            }
        }
        private async void OnTappedLeft(object sender, EventArgs e)
        {
            // Exactly one direction flag is set, so the request tells the server which neighbour
            // to return. ButtonClicked is not awaited, so this handler returns before the request
            // finishes.
            Data.LeftClick = true;
            Data.RightClick = false;
            this.ButtonClicked(sender, e);
        }
        private async void OnTappedRight(object sender, EventArgs e)
        {
            Data.LeftClick = false;
            Data.RightClick = true;
            this.ButtonClicked(sender, e);
        }
        public async void ButtonClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The handler is built from the certificate file at Core.CertPath and its
                // password, so the request carries that client certificate. The client is disposed
                // after this one call.
                using (HttpClient client = new HttpClient(new Plugin.
                                   File.ClientRootCertificate.FileSystemBasedHttpClientHandler(Core.CertPath,
                                   JalveTo.Core.CertPassword)))
                {
                    // YearMonth is copied from Config before serializing, so the request carries
                    // the current period along with the direction flags.
                    Data.YearMonth = Config.YearMonth;
                    HttpResponseMessage response;
                    string json, result;
                    json = JsonConvert.SerializeObject(Data);
                    response = await client.PostAsync(JalveTo.Core.ApiUrl + "SO/GetUpdateCompetencyCounter",
                                          new StringContent(json, Encoding.UTF8, "application/json"));
                    result = response.Content.ReadAsStringAsync().Result;
                    var jsonObj =
                    JsonConvert.DeserializeObject<List<SOCompetency>>(result);

                    // Only the first record of the returned list is used. An empty list or an
                    // unparsable body throws before this assignment, so BindingContext keeps the
                    // old record. Setting BindingContext refreshes every binding path in the
                    // template that starts with BindingContext.
                    this.BindingContext = this.Data = jsonObj[0];
                    // Subscribers to SOFinLineDetailPage messages with an empty message name are
                    // notified after each successful update.
                    MessagingCenter.Send<SOFinLineDetailPage>(this, "");
                }
            }
            catch (Exception Ex)
            {
                Crashes.TrackError(Ex);
            }
        }
        private void View_OnSizeChanged(object sender, EventArgs e)
        {
            try
            {
                root.WidthRequest = Config.iValue(0.7);
            }
            catch (Exception Ex)
            {
                Crashes.TrackError(Ex);
            }
        }

        // Item layout of one competency: title, counter, navigation arrows and the four detail rows.
        private DataTemplate CreateCompetencyTemplate()
        {
            // The factory runs once per item, so each item gets its own grid, labels and gesture
            // recognizers.
            return new DataTemplate(() =>
            {
                // Five fixed 35-unit rows hold the header and four detail rows. The outer Auto
                // columns hold the arrows, and the two Star columns split the remaining width
                // between captions and values.
                var grid = new Grid { RowSpacing = 10 };
                for (int row = 0; row < 5; row++)
                    grid.RowDefinitions.Add(new RowDefinition { Height = 35 });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var title = CreateStyledLabel("FontSize_Options_black");
                title.Text = "Competency Matrix";
                // The title spans columns 0 and 1, leaving column 3 for the counter.
                Grid.SetColumnSpan(title, 2);
                AddToGrid(grid, title, 0, 0);

                var counter = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                var number = CreateStyledLabel("FontSize_Options_Normal_gray");
                // The label's own context is the page, so this path reads the page's current
                // record. For example, ComptencyNum 3 and CompetencyCount 10 display as 3/10.
                number.SetBinding(Label.TextProperty, "BindingContext.ComptencyNum");
                number.BindingContext = this;
                counter.Children.Add(number);
                var separator = CreateStyledLabel("FontSize_Options_Normal_gray");
                separator.Text = "/";
                counter.Children.Add(separator);
                var count = CreateStyledLabel("FontSize_Options_Normal_gray");
                count.SetBinding(Label.TextProperty, "BindingContext.CompetencyCount");
                count.BindingContext = this;
                counter.Children.Add(count);
                AddToGrid(grid, counter, 0, 3);

                // Each side places two holders in the same cell of row 2. One holds the active
                // arrow with a tap handler and is visible when IsCompetencyNum is true. The other
                // holds a disabled arrow without a handler and is visible when IsNotCompetencyNum
                // is true.
                AddToGrid(grid, CreateArrowHolder("BindingContext.IsCompetencyNum",
                    CreateArrow("BindingContext.LeftArrow", OnTappedLeft)), 2, 0);
                AddToGrid(grid, CreateArrowHolder("BindingContext.IsNotCompetencyNum",
                    CreateArrow("BindingContext.LeftArrowDisabled", null)), 2, 0);

                // Only the Competency value gets end alignment; passing null leaves the default
                // alignment. The Experience caption shows the ReqExperience property.
                AddDetailRow(grid, 1, "Competency", "Competency", TextAlignment.End);
                AddDetailRow(grid, 2, "Proficiency", "Proficiency", null);
                AddDetailRow(grid, 3, "Importance", "Importance", null);
                AddDetailRow(grid, 4, "Experience", "ReqExperience", null);

                AddToGrid(grid, CreateArrowHolder("BindingContext.IsCompetencyNum",
                    CreateArrow("BindingContext.RightArrow", OnTappedRight)), 2, 3);
                AddToGrid(grid, CreateArrowHolder("BindingContext.IsNotCompetencyNum",
                    CreateArrow("BindingContext.RightArrowDisabled", null)), 2, 3);

                return grid;
            });
        }

        private void AddDetailRow(Grid grid, int row, string caption, string valuePath, TextAlignment? alignment)
        {
            var captionLabel = CreateStyledLabel("FontSize_Options_Normal_gray");
            captionLabel.Text = caption;
            AddToGrid(grid, captionLabel, row, 1);

            var valueHolder = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var valueLabel = CreateStyledLabel("FontSize_Options_black_Normal");
            // Unlike the header bindings, this path has no BindingContext prefix and no explicit
            // context, so it resolves against the context the grid inherits from its item.
            valueLabel.SetBinding(Label.TextProperty, valuePath);
            if (alignment.HasValue)
                valueLabel.HorizontalTextAlignment = alignment.Value;
            valueHolder.Children.Add(valueLabel);
            AddToGrid(grid, valueHolder, row, 2);
        }

        private StackLayout CreateArrowHolder(string visiblePath, Image arrow)
        {
            // The holder's context is the page, so a visibility path such as
            // BindingContext.IsCompetencyNum resolves through the page's current record.
            var holder = new StackLayout
            {
                BindingContext = this,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            holder.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            holder.Children.Add(arrow);
            return holder;
        }

        private Image CreateArrow(string sourcePath, EventHandler tapped)
        {
            var arrow = new Image
            {
                BindingContext = this,
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            // Image sources pass through the Base64ToImage converter. If no such resource is
            // found, the binding gets no converter.
            arrow.SetBinding(Image.SourceProperty, new Binding(sourcePath, converter: GetBase64ToImageConverter()));
            // The disabled arrows pass null here, so they get no tap gesture.
            if (tapped != null)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                arrow.GestureRecognizers.Add(tap);
            }
            return arrow;
        }

        private static Label CreateStyledLabel(string styleKey)
        {
            var label = new Label();
            // A dynamic resource lets the style follow later changes to the resource dictionaries.
            label.SetDynamicResource(VisualElement.StyleProperty, styleKey);
            return label;
        }

        private static void AddToGrid(Grid grid, View view, int row, int column)
        {
            // Row and column are attached properties, so they are set before the view joins the
            // grid.
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            grid.Children.Add(view);
        }

        private IValueConverter GetBase64ToImageConverter()
        {
            object converter;
            // Page resources are searched before application resources. A value stored under the
            // key that is not an IValueConverter yields null.
            if (Resources != null && Resources.TryGetValue("Base64ToImage", out converter))
                return converter as IValueConverter;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue("Base64ToImage", out converter))
                return converter as IValueConverter;
            return null;
        }
    }
}
