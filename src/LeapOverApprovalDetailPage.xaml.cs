/*
 * Shows one travel request that waits for the user's approval and posts the user's approve or
 * reject decision. The constructor binds the page to itself and starts LoadDetails without
 * awaiting it; LoadDetails fetches the request's details by its Id. Both buttons ask for
 * confirmation and then call PostDecision. PostDecision sends the decision type, the Id, the
 * comment and the token. On "Success" it updates the pending travel approval count with 1, then
 * shows the server's title and message or the error text, and it leaves the page whenever any
 * result came back.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    /// <summary>
    /// One travel request waiting for the user's approval (opened from LeapOverApprovalListPage):
    /// its trip, the details the travel service adds, and the decision posted with the list's
    /// token.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeapOverApprovalDetailPage : ContentPage
    {
        readonly string token;

        public LeapOver Request { get; }

        LeapOverRequestRootObject details;
        public LeapOverRequestRootObject Details
        {
            get { return details; }
            // Raising the change lets bindings to Details redraw once the fetch finishes, since
            // the page is its own binding context.
            set { details = value; OnPropertyChanged(nameof(Details)); }
        }

        public LeapOverApprovalDetailPage(LeapOver request, string token)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Request = request;
            this.token = token;
            BindingContext = this;
            LoadDetails();
        }

        async void LoadDetails()
        {
            Spinner.IsVisible = true;
            // The request id goes in as a query string, and the spinner covers the whole fetch.
            Details = await ServiceProvider.GetHttpService().GetAsync<LeapOverRequestRootObject>("?id=" + Request.Id, Config.GetRequestDetailUrl, new StringBuilder(), true, true, false, false);
            Spinner.IsVisible = false;
        }

        async void Approve_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Alert", "Are you sure you want to approve this request?", "OK", "Cancel"))
                await PostDecision("Approve");
        }

        /// <summary>
        /// A rejection needs a comment.
        /// </summary>
        async void Reject_Clicked(object sender, EventArgs e)
        {
            // The comment check comes before the confirmation, so a rejection with an empty or
            // whitespace-only comment is never posted.
            if (string.IsNullOrWhiteSpace(CommentBox.Text))
                await DisplayAlert("Error", "Please leave a comment before you reject", "OK");
            else if (await DisplayAlert("Alert", "Are you sure you want to reject this request?", "OK", "Cancel"))
                await PostDecision("Reject");
        }

        async Task PostDecision(string type)
        {
            Spinner.IsVisible = true;
            // When no comment was typed on an approval, an empty string is sent instead of null.
            var body = new LeapOverPostBody { Type = type, Id = Request.Id, Comments = CommentBox.Text ?? "", Token = token };
            var message = new StringBuilder();
            var result = await ServiceProvider.GetHttpService().PostAsync<LeapOverPostResult>(HttpMethod.Post, Common.Serialise(body), Config.PostLeapOverUrl, message, true, true);
            Spinner.IsVisible = false;
            if (result?.Status == "Success")
                DependencyService.Get<ITicketCountService>().UpdatePendingTickets(ApprovalCategory.LeapOver, 1);
            // With no result, the title is "Error" and the text is whatever the HTTP service wrote
            // into message; the page then stays open.
            await DisplayAlert(result?.Title ?? "Error", result?.Message ?? message.ToString(), "OK");
            if (result != null)
                await Navigation.PopAsync();
        }
    }
}
