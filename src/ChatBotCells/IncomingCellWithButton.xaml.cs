/*
 * Builds a chat cell for an incoming bot message: an avatar, a heading with a column of buttons
 * inside a gray curved bubble, and a time stamp. At construction it reads the pending message from
 * static state on App, chooses one of three button sources, and then clears that state, so App
 * must be filled before each cell is created and each cell uses it up. Link buttons look up
 * App.Items by ClassId or title and open the matching URL. Other buttons look up
 * App.AddtoListItems and publish a "ButtonMessage" through MessagingCenter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.ChatBotCells {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncomingCellWithButton : ViewCell {
        
        public ChatBotNewVM _model;
        
        /// <summary>
        /// Holds the heading and the generated buttons, and becomes the only child of curvedLayout.
        /// </summary>
        private StackLayout stackLayout = new StackLayout();
        
        private StackLayout stackLayoutForImage = new StackLayout();
        
        private StackLayout stackLayoutForText = new StackLayout();
        
        private StackLayout stackLayoutForTime = new StackLayout();
        
        private Frame frame = new Frame();
        
        private Grid grid = new Grid();
        
        private Label label = new Label();
        
        private Label Heading = new Label();
        
        private CurvedLayout curvedLayout = new CurvedLayout();
        
        private CircularImage circularImage = new CircularImage();
        
        /// <summary>
        /// SetContent reads and clears the shared App collections, so constructing a cell uses up
        /// the pending message.
        /// </summary>
        public IncomingCellWithButton() {
            InitializeComponent();
            SetGrid();
            SetLabel();
            SetContent();
            SetFrame();
            SetDiaImage();
            curvedLayout.Children.Add(stackLayout);
            stackLayoutForText.Children.Add(curvedLayout);
            stackLayoutForTime.Children.Add(label);
            grid.Children.Add(circularImage, 0, 0);
            grid.Children.Add(stackLayoutForText, 1, 0);
            grid.Children.Add(stackLayoutForTime, 1, 1);
            View = grid;
        }
        
        public void SetLabel() {
            label.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            label.HorizontalTextAlignment = TextAlignment.End;
            label.TextColor = Color.Gray;
            Heading.TextColor = Color.Black;
            // The stamp is the time the cell is constructed, not a time carried by the message.
            DateTime time = DateTime.Now;
            // The "hh:mm tt" format gives a 12-hour clock, so 14:05 shows as "02:05 PM".
            label.Text = string.Format("{0:hh:mm tt}", time);
        }
        
        public void SetGrid() {
            // The 10-unit bottom padding separates this cell from the next one in the list.
            grid.Padding = new Thickness(0, 0, 0, 10);
            // Row 0 stretches for the bubble and row 1 sizes to the time label.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Column 0 holds the 40-wide avatar, column 1 sizes to the bubble, and column 2 stays
            // empty as a 40-unit right margin.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
        }
        
        public void SetFrame() {
            curvedLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
            curvedLayout.BackgroundColor = Color.LightGray;
            curvedLayout.Padding = new Thickness(10, 10, 10, 10);
        }
        
        public void SetDiaImage() {
            circularImage.HeightRequest = 40;
            circularImage.WidthRequest = 40;
            circularImage.Aspect = Aspect.AspectFit;
            circularImage.HorizontalOptions = LayoutOptions.Center;
            circularImage.VerticalOptions = LayoutOptions.Center;
            circularImage.Source = "diaImage.png";
        }
        
        public void SetContent() {
            // Entry 0 is read without a count check, so BotHeadingContents must be non-empty when
            // the cell is constructed.
            Heading.Text = App.BotHeadingContents[0].ChatBotString;
            stackLayout.Children.Add(Heading);
            // ButtonWithLinks is checked first and wins over ButtonWithAndWithoutLinks; when
            // neither flag is set, plain buttons are built from App.buttonList.
            if (App.BotHeadingContents[0].ButtonWithLinks) {
                int index = 1;
                foreach (string buttonText in App.buttonListforUrls) {
                    Button button = new Button();
                    button.BackgroundColor = Color.FromHex("#ff6666");
                    button.TextColor = Color.White;
                    button.Text = buttonText;
                    // A title under 25 characters gets height 40 and a longer one gets 80, so a
                    // 30-character title gets 80 and has room to wrap; every branch uses the same
                    // rule.
                    if (buttonText.Length < 25) {
                        button.HeightRequest = 40;
                    } else {
                        button.HeightRequest = 80;
                    }
                    // Only the first button can take AppendButtonMessage, because it is nulled
                    // here; later buttons get UserMessage plus the running index. With UserMessage
                    // "help" they become "help2", "help3", since index still counts the first
                    // button.
                    if (App.AppendButtonMessage != null) {
                        button.ClassId = App.AppendButtonMessage;
                        App.AppendButtonMessage = null;
                    } else {
                        // GotoLink later matches this ClassId against an item's additional_tag or
                        // buttonMessage.
                        button.ClassId = App.UserMessage + index.ToString();
                    }
                    button.Clicked += GotoLink;
                    stackLayout.Children.Add(button);
                    index++;
                }
            } else if (App.BotHeadingContents[0].ButtonWithAndWithoutLinks) {
                foreach (Models.ChatBot.Button botButton in App.buttonWithandWithoutUrls) {
                    // "imBack" buttons get the white style and go to AddtoList, "openUrl" buttons
                    // get the red link style and go to GotoLink, and any other type adds no
                    // button.
                    if (botButton.type == "imBack") {
                        Button button = new Button();
                        button.BackgroundColor = Color.White;
                        button.TextColor = Color.FromHex("#ff6666");
                        button.Text = botButton.title;
                        if (botButton.title.Length < 25) {
                            button.HeightRequest = 40;
                        } else {
                            button.HeightRequest = 80;
                        }
                        button.Clicked += AddtoList;
                        stackLayout.Children.Add(button);
                    } else if (botButton.type == "openUrl") {
                        Button button = new Button();
                        button.BackgroundColor = Color.FromHex("#ff6666");
                        button.TextColor = Color.White;
                        button.Text = botButton.title;
                        if (botButton.title.Length < 25) {
                            button.HeightRequest = 40;
                        } else {
                            button.HeightRequest = 80;
                        }
                        button.ClassId = botButton.id;
                        button.Clicked += GotoLink;
                        stackLayout.Children.Add(button);
                    }
                }
            } else {
                foreach (string buttonText in App.buttonList) {
                    Button button = new Button();
                    button.BackgroundColor = Color.White;
                    button.TextColor = Color.FromHex("#ff6666");
                    button.Text = buttonText;
                    if (buttonText.Length < 25) {
                        button.HeightRequest = 40;
                    } else {
                        button.HeightRequest = 80;
                    }
                    button.Clicked += AddtoList;
                    stackLayout.Children.Add(button);
                }
            }
            // Every shared input is cleared after use, so the next cell starts from empty lists
            // and a null UserMessage.
            App.buttonListforUrls.Clear();
            App.buttonList.Clear();
            App.BotHeadingContents.Clear();
            App.buttonWithandWithoutUrls.Clear();
            App.UserMessage = null;
        }
        
        /// <summary>
        /// With a ClassId, the first item whose additional_tag or buttonMessage equals it is
        /// opened; additional_tag is tested before buttonMessage on each item. If nothing matches,
        /// the method returns without trying the title. Without a ClassId, the first item whose
        /// content equals the trimmed title is opened.
        /// </summary>
        private void GotoLink(object sender, EventArgs e) {
            Button button = (Button)sender;
            string classId = button.ClassId;
            string text = button.Text.Trim();
            if (button.Text != null && button.Text != string.Empty) {
                if (classId != null) {
                    for (int i = 0; i < App.Items.Count; i++) {
                        if (classId.Equals(App.Items[i].additional_tag)) {
                            // Every "amp;" is removed, so "a=1&amp;b=2" becomes "a=1&b=2". The
                            // result is written back to the item, so later clicks see it already
                            // stripped.
                            if (App.Items[i].url.Contains("amp;")) {
                                App.Items[i].url = App.Items[i].url.Replace("amp;", "");
                            }
                            // new Uri throws UriFormatException if the stored url is not an
                            // absolute URI.
                            Device.OpenUri(new Uri(App.Items[i].url));
                            return;
                        }
                        if (classId.Equals(App.Items[i].buttonMessage)) {
                            if (App.Items[i].url.Contains("amp;")) {
                                App.Items[i].url = App.Items[i].url.Replace("amp;", "");
                            }
                            Device.OpenUri(new Uri(App.Items[i].url));
                            return;
                        }
                    }
                    // A ClassId that matches no item opens nothing, and control never reaches the
                    // title search below.
                    return;
                }
                for (int i = 0; i < App.Items.Count; i++) {
                    if (App.Items[i].content.Equals(text)) {
                        if (App.Items[i].url.Contains("amp;")) {
                            App.Items[i].url = App.Items[i].url.Replace("amp;", "");
                        }
                        Device.OpenUri(new Uri(App.Items[i].url));
                        return;
                    }
                }
            }
        }
        
        /// <summary>
        /// Finds the first AddtoListItems entry whose content equals the trimmed title and
        /// publishes it as "ButtonMessage" with IncomingCellWithButton as sender type. Subscribers
        /// must use the same type arguments and message name to receive it.
        /// </summary>
        private void AddtoList(object sender, EventArgs e) {
            Button button = (Button)sender;
            string text = button.Text.Trim();
            if (button.Text != null && button.Text != string.Empty) {
                for (int i = 0; i < App.AddtoListItems.Count; i++) {
                    if (App.AddtoListItems[i].content.Equals(text)) {
                        // For this one title the item's url is published instead of the button
                        // text.
                        if (text.Equals("Create Isolve ticket")) {
                            MessagingCenter.Send<IncomingCellWithButton, string>(this, "ButtonMessage", App.AddtoListItems[i].url);
                            break;
                        }
                        MessagingCenter.Send<IncomingCellWithButton, string>(this, "ButtonMessage", text);
                        break;
                    }
                }
                // The list is cleared after any click, matched or not, so later clicks find
                // nothing until it is refilled.
                App.AddtoListItems.Clear();
            }
        }
    }
}
