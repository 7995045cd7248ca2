/*
 * Builds a chat cell for an incoming bot message made of images, with an avatar and a
 * construction-time stamp. The constructor sets up the grid, time label, content, bubble and
 * avatar, then nests the image stack inside the curved bubble. SetContent adds one Image per entry
 * in App.ImageUrls and clears that shared list, so each cell uses up the pending images.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.ChatBotCells {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncomingCellWithImage : ViewCell {
        
        private StackLayout stackLayout = new StackLayout();
        
        private Frame frame = new Frame();
        
        private Grid grid = new Grid();
        
        private Label label = new Label();
        
        private CurvedLayout curvedLayout = new CurvedLayout();
        
        private StackLayout stackLayoutForImage = new StackLayout();
        
        private StackLayout stackLayoutForContent = new StackLayout();
        
        private CircularImage circularImage = new CircularImage();
        
        public IncomingCellWithImage() {
            InitializeComponent();
            SetGrid();
            SetLabel();
            SetContent();
            SetFrame();
            SetDiaImage();
            curvedLayout.Children.Add(stackLayout);
            stackLayoutForContent.Children.Add(curvedLayout);
            grid.Children.Add(circularImage, 0, 0);
            grid.Children.Add(stackLayoutForContent, 1, 0);
            // The time label goes straight into row 1 of column 1 instead of being wrapped in its
            // own stack.
            grid.Children.Add(label, 1, 1);
            View = grid;
        }
        
        public void SetLabel() {
            label.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            label.HorizontalTextAlignment = TextAlignment.End;
            label.TextColor = Color.Gray;
            DateTime time = DateTime.Now;
            // The 12-hour "hh:mm tt" format shows 14:05 as "02:05 PM".
            label.Text = string.Format("{0:hh:mm tt}", time);
        }
        
        public void SetDiaImage() {
            circularImage.HeightRequest = 40;
            circularImage.WidthRequest = 40;
            circularImage.Aspect = Aspect.AspectFit;
            circularImage.HorizontalOptions = LayoutOptions.Center;
            circularImage.VerticalOptions = LayoutOptions.Center;
            circularImage.Source = "diaImage.png";
        }
        
        public void SetGrid() {
            // Uniform padding of 5 and column spacing of 2; column 0 holds the 40-wide avatar and
            // column 2 is an empty 40-unit margin.
            grid.Padding = 5;
            grid.ColumnSpacing = 2;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
        }
        
        public void SetFrame() {
            curvedLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
            curvedLayout.BackgroundColor = Color.LightGray;
            curvedLayout.Padding = new Thickness(10, 10, 10, 10);
        }
        
        public void SetContent() {
            // A null list leaves the bubble empty; the null-conditional Clear below then does
            // nothing instead of throwing.
            if (App.ImageUrls != null) {
                foreach (Models.ChatBot.Urls imageUrl in App.ImageUrls) {
                    Image image = new Image();
                    // The string converts implicitly to an ImageSource, so an absolute web URL is
                    // loaded from the network.
                    image.Source = imageUrl.url;
                    stackLayout.Children.Add(image);
                }
            }
            App.ImageUrls?.Clear();
        }
    }
}
