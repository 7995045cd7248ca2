/*
 * Draws a bar chart of hours worked per day out of plain Xamarin.Forms views. The constructor
 * overlays a thin vertical axis line, a thin horizontal axis line, a row of bar labels and a row
 * of date labels in one grid cell, then fills them from five built-in sample records. Each bar's
 * height is its hours times a tenth of the y-axis height, minus 4. Bars start pushed down by their
 * own height, and ExcuteAnimation slides them back up. SizeChanged handlers grow the vertical axis
 * line as the hour labels are laid out.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using FFImageLoading.Forms;

namespace JalveTo
{
    /// <summary>
    /// One day's record: SwipeIn and SwipeOut are hour values, and their difference is the number
    /// of hours shown for SwipeDate.
    /// </summary>
    public class SwipeCard
    {
        public DateTime SwipeDate { get; set; }

        public double SwipeIn { get; set; }

        public double SwipeOut { get; set; }
    }

    public class ChatBarControl : ContentView
    {
        private Label lblYaxis = new Label();
        /// <summary>
        /// Height that ten hour units span, so each hour of a bar gets a tenth of it. ChatViewBar
        /// presets it to 99 or 176 plus eleven stack spacings, and the y-axis stack's SizeChanged
        /// later replaces it with that stack's measured height.
        /// </summary>
        private double yAxisLineItemHeight { get; set; }

        /// <summary>
        /// Every bar label created, kept so ExcuteAnimation can slide them into place; entries are
        /// only ever added.
        /// </summary>
        List<Label> lstLables = new List<Label>();

        Label lblyHours;

        private List<SwipeCard> objSwip;

        /// <summary>
        /// Running sum of the heights reported to Lblx_SizeChanged, used as the vertical axis
        /// line's height until it passes the cap.
        /// </summary>
        double lableYaxistHeight = 0;
        public ChatBarControl()
        {
            StackLayout stkLout = new StackLayout
            {
                Padding = 0,
                Spacing = 0
            };
            Grid mainGrid = new Grid();
            // A single star-sized row, so all four children added below share one cell and draw
            // over each other, each placed by its own alignment options.
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100, GridUnitType.Star) });

            this.lblYaxis.WidthRequest = 2;
            this.lblYaxis.VerticalOptions = LayoutOptions.EndAndExpand;
            this.lblYaxis.HorizontalOptions = LayoutOptions.Start;
            this.lblYaxis.BackgroundColor = Color.WhiteSmoke;

            //X-Axis
            StackLayout stckChat = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent
            };

            Label lbl = new Label();

            lbl.HeightRequest = 2;
            lbl.VerticalOptions = LayoutOptions.End;
            lbl.HorizontalOptions = LayoutOptions.FillAndExpand;
            lbl.BackgroundColor = Color.WhiteSmoke;

            //Bar Chart Horizontal lables
            StackLayout stckDate = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                HeightRequest = 25,
                Margin = new Thickness(0, 0, 5, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent
            };

            Grid.SetRow(this.lblYaxis, 0);
            Grid.SetRow(lbl, 0);
            Grid.SetRow(stckChat, 0);
            Grid.SetRow(stckDate, 0);

            mainGrid.Children.Add(this.lblYaxis);
            mainGrid.Children.Add(lbl);
            mainGrid.Children.Add(stckChat);
            mainGrid.Children.Add(stckDate);

            stkLout.Children.Add(mainGrid);


            this.Content = stkLout;

            // The list passed here starts empty; ChatViewBar adds the sample records to it and
            // stores it in objSwip.
            ChatViewBar(new List<SwipeCard>(), stckChat, stckDate, this.lblYaxis, mainGrid);
        }

        private void ChatViewBar(List<SwipeCard> swipeCards, StackLayout stckChat, StackLayout stckDate, Label lblYaxis, Grid mainGrid)
        {
            this.objSwip = swipeCards;
            // Sample days starting today have hour totals of 9, 9, 9, 7 and 0, so the chart shows
            // three green bars, one red bar and one leave bar.
            objSwip.Add(new SwipeCard { SwipeDate = DateTime.Now, SwipeIn = 9, SwipeOut = 18 });
            objSwip.Add(new SwipeCard { SwipeDate = DateTime.Now.AddDays(1), SwipeIn = 9, SwipeOut = 18 });
            objSwip.Add(new SwipeCard { SwipeDate = DateTime.Now.AddDays(2), SwipeIn = 9, SwipeOut = 18 });
            objSwip.Add(new SwipeCard { SwipeDate = DateTime.Now.AddDays(3), SwipeIn = 9, SwipeOut = 16 });
            objSwip.Add(new SwipeCard { SwipeDate = DateTime.Now.AddDays(4), SwipeIn = 9, SwipeOut = 9 });

            stckChat.Children.Clear();
            stckDate.Children.Clear();

            stckChat.WidthRequest = App.Current.MainPage.Width;
            stckDate.WidthRequest = App.Current.MainPage.Width;

            StackLayout HorizontalstackYAxis = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            HorizontalstackYAxis.SizeChanged += HorizontalstackYAxis_SizeChanged;
            lblYaxis.SizeChanged += Lblx_SizeChanged;
            int lableY = 10;
            // Builds eleven tick labels from 10 down to 0; the vertical stack puts the first one
            // added on top, so 10 is highest.
            for (lableY = 10; lableY >= 0; lableY--)
            {
                this.lblyHours = new Label();
                if (lableY == 10)
                {
                    this.lblyHours.Text = lableY.ToString() + "- ";
                }
                else
                {
                    this.lblyHours.Text = lableY.ToString() + "  - ";
                }

                this.lblyHours.WidthRequest = 30;
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    // On tablets the axis line also gets a fixed height here, while on phones only
                    // Lblx_SizeChanged sets it.
                    this.lblYaxis.HeightRequest = 99 + HorizontalstackYAxis.Spacing * 11;
                    yAxisLineItemHeight = 99 + HorizontalstackYAxis.Spacing * 11;
                    this.lblyHours.HeightRequest = 8;
                    this.lblyHours.FontSize = 5;
                    this.lblyHours.Margin = new Thickness(-10, 0, 0, 1);
                }
                else
                {
                    yAxisLineItemHeight = 176 + HorizontalstackYAxis.Spacing * 11;
                    this.lblyHours.HeightRequest = 15;
                    this.lblyHours.FontSize = 8;
                    this.lblyHours.Margin = new Thickness(-15, 0, 0, 1);
                }
                this.lblyHours.VerticalOptions = LayoutOptions.EndAndExpand;
                this.lblyHours.HorizontalOptions = LayoutOptions.Start;
                this.lblyHours.VerticalTextAlignment = TextAlignment.End;
                this.lblyHours.TextColor = Color.WhiteSmoke;
                // Removing before adding keeps one subscription per label; on a new label the
                // removal does nothing.
                this.lblyHours.SizeChanged -= Lblx_SizeChanged;
                this.lblyHours.SizeChanged += Lblx_SizeChanged;
                HorizontalstackYAxis.Children.Add(this.lblyHours);
            }
            mainGrid.Children.Add(HorizontalstackYAxis);

            Label lblx, bottomDate;



            foreach (SwipeCard item in objSwip)

            {
                lblx = new Label();
                bottomDate = new Label();
                bottomDate.Text = String.Format("{0:MMM dd}", item.SwipeDate.Date);

                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    bottomDate.Margin = new Thickness(10, 0, 1, 1);
                }
                else
                {
                    bottomDate.Margin = new Thickness(20, 0, 1, 1);
                }

                bottomDate.TextColor = Color.Black;
                bottomDate.HeightRequest = 50;
                bottomDate.WidthRequest = 20;
                bottomDate.RelRotateTo(320, 500, null);
                bottomDate.FontSize = 6;
                bottomDate.TextColor = Color.WhiteSmoke;

                lblx.TextColor = Color.Wheat;
                lblx.FontSize = 8;
                lblx.WidthRequest = 18;
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    lblx.Margin = new Thickness(10, 0, 0, 1);
                }
                else
                {
                    lblx.Margin = new Thickness(20, 0, 0, 1);
                }
                // A SwipeOut earlier than SwipeIn gives a negative total, which falls to the final
                // leave branch.
                double totalHours = item.SwipeOut - item.SwipeIn;
                lblx.Text = totalHours.ToString() + " hrs";

                lblx.HorizontalTextAlignment = TextAlignment.Center;
                // Picks colour and height: 8 hours or more is green, above 7 and below 8 is
                // orange, above 1 up to 7 is red, and 1 or less is treated as leave. For example,
                // with yAxisLineItemHeight at 200 a 9-hour day gets 9 * 20 - 4 = 176.
                if (totalHours >= 8)
                {
                    lblx.BackgroundColor = Color.Green;
                    if (totalHours <= 10)
                    {
                        lblx.HeightRequest = (totalHours * (yAxisLineItemHeight / 10)) - 4;
                    }
                    else
                    {
                        // Days over 10 hours are drawn at 10.5 units, just above the top tick;
                        // with a height of 200 that is 10.5 * 20 - 4 = 206.
                        lblx.HeightRequest = 10.5 * (yAxisLineItemHeight / 10) - 4;
                    }

                }
                else if (totalHours < 8 && totalHours > 7)
                {
                    lblx.BackgroundColor = Color.Orange;
                    lblx.HeightRequest = (totalHours * (yAxisLineItemHeight / 10)) - 4;
                }
                else if (totalHours < 8 && totalHours > 1)
                {
                    lblx.BackgroundColor = Color.Red;
                    lblx.HeightRequest = (totalHours * (yAxisLineItemHeight / 10)) - 4;
                }
                else
                {
                    lblx.BackgroundColor = Color.Red;
                    // Leave days, including zero or negative totals, get a fixed 9-unit red bar
                    // with the word written one letter per line.
                    lblx.HeightRequest = (9 * (yAxisLineItemHeight / 10)) - 4;
                    lblx.Text = "L\ne\na\nv\ne";
                    lblx.HorizontalTextAlignment = TextAlignment.Center;
                    lblx.TextColor = Color.WhiteSmoke;
                    lblx.VerticalTextAlignment = TextAlignment.Center;
                }

                lblx.VerticalOptions = LayoutOptions.EndAndExpand;
                bottomDate.VerticalOptions = LayoutOptions.EndAndExpand;
                stckChat.Children.Add(lblx);
                stckChat.Padding = new Thickness(1, 2);

                stckDate.Children.Add(bottomDate);
                stckDate.Padding = new Thickness(1, 2);

                lstLables.Add(lblx);
                // Moves the bar down by its own height within 50 ms so it starts out of view;
                // ExcuteAnimation removes the offset.
                lblx.TranslateTo(0, lblx.HeightRequest, 50);

            }

        }

        /// <summary>
        /// Slides every bar back to its resting position over 2000 ms, posting each animation to
        /// the main thread. Nothing is awaited, so the animations start together and the call
        /// returns at once.
        /// </summary>
        public async void ExcuteAnimation()
        {
            foreach (var lbly in lstLables)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    lbly.TranslateTo(0, 0, 2000);
                });
            }
        }

        /// <summary>
        /// After layout this replaces the preset value with the y-axis stack's real height; bar
        /// heights computed before it runs keep the preset value, so here it mainly changes the cap
        /// used in Lblx_SizeChanged.
        /// </summary>
        private void HorizontalstackYAxis_SizeChanged(object sender, EventArgs e)
        {
            var Size = (StackLayout)sender;
            yAxisLineItemHeight = Size.Height;
        }
        /// <summary>
        /// Adds the reported height of each hour label, and of the axis line itself, to the running
        /// sum and uses the sum as the axis line's height, capped at yAxisLineItemHeight + 4 once
        /// it goes past. The sum is never reset, so each later size change adds again; with 15-high
        /// phone labels the first reports give 15, 30, 45.
        /// </summary>
        private void Lblx_SizeChanged(object sender, EventArgs e)
        {
            var size = ((Label)sender).Height;
            lableYaxistHeight = lableYaxistHeight + size;
            if (lableYaxistHeight <= yAxisLineItemHeight)
            {
                this.lblYaxis.HeightRequest = lableYaxistHeight;
            }
            else
            {
                this.lblYaxis.HeightRequest = yAxisLineItemHeight + 4;
            }
        }
    }
}
