/*
 * Chat screen that binds to a ChatBotNewVM, keeps the message list scrolled to the newest item,
 * and disables the entry while a send is pending. Typed text is sent through SendCommand when the
 * entry completes. Button taps in IncomingCellWithButton cells arrive through MessagingCenter only
 * while the page is visible, are stored in App.AppendButtonMessage, and are sent through
 * SendCommandFromBotMessage. Each change to Messages re-enables the entry.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using JalveTo.ChatBotCells;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatBotClientPage : KeyboardResizingContentPage
    {
        public ChatBotClientPage()
        {
            InitializeComponent();
            // Clears any button text left in the shared App field before this page's subscription
            // can set a new value.
            App.AppendButtonMessage = null;


            Title = "Dia";

            BindingContext = new ChatBotNewVM();

            (BindingContext as ChatBotNewVM).Messages.CollectionChanged += Messages_CollectionChanged;

            // Last() throws on an empty sequence, so scrolling happens only when messages already
            // exist.
            if ((BindingContext as ChatBotNewVM).Messages.Any())
                MessagesListView.ScrollTo((BindingContext as ChatBotNewVM)?.Messages?.Last(),
                    ScrollToPosition.MakeVisible, true);
        }

        protected override void OnAppearing()
        {
            MessagingCenter.Subscribe<IncomingCellWithButton, string>(this, "ButtonMessage",
                (sender, arg) =>
                {
                    MessageEntry.IsEnabled = false;
                    // The tapped text is stored on App before the command executes.
                    App.AppendButtonMessage = arg;
                    (BindingContext as ChatBotNewVM).SendCommandFromBotMessage.Execute(null);
                });
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<IncomingCellWithButton, string>(this, "ButtonMessage");
        }

        void Messages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or reset scrolls to the last message and ends the disabled state set
            // by a send.
            MessagesListView.ScrollTo((BindingContext as ChatBotNewVM).Messages.Last(), ScrollToPosition.MakeVisible,
                true);

            MessageEntry.IsEnabled = true;
        }

        void MyListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            MessagesListView.SelectedItem = null;
        }

        void Handle_Clicked(object sender, EventArgs e)
        {
            // An empty string is non-null, so it still disables the entry until Messages next
            // changes.
            if (MessageEntry.Text != null) MessageEntry.IsEnabled = false;
            MessageEntry.Text = string.Empty;
            MessageEntry.Unfocus();
        }

        private void MyListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Note: We are deselecting after a tap to make the tap effect/animation visible
            // otherwise it would be just a never-ending highlighted selection on the tapped item
            MessagesListView.SelectedItem = null;
        }

        private void Handle_Completed(object sender, EventArgs e)
        {
            // Null or empty text skips the send, but the entry is still cleared and unfocused.
            if (MessageEntry.Text != null && MessageEntry.Text != string.Empty)
                (BindingContext as ChatBotNewVM).SendCommand.Execute(null);
            MessageEntry.Text = string.Empty;
            MessageEntry.Unfocus();
        }

        private void Handle_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }
    }
}
