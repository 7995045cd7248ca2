/*
 * Shows a page of visitor rules, bound to a VMTLIstViewModel, with buttons that push the
 * create-request or history page. Each button handler sets its own flag before navigating and
 * clears it half a second after the push completes, so repeated taps open only one page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.ViewModels;
using XamarinEssentials = Xamarin.Essentials;


namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VMTInstructions: ContentPage
    {
        /// <summary>
        /// Set while a create navigation is running, so further taps on that button return at once.
        /// </summary>
        bool _userTappedCreate = false;
        bool _userTappedHistory = false;
        public VMTInstructions()
		{
            InitializeComponent();
            BindingContext = new VMTLIstViewModel();
            // An empty title leaves only the back arrow on pages pushed from here.
            NavigationPage.SetBackButtonTitle(this, ""); //blank back button title   
            Setlabels();
        }


        /// <summary>
        /// Must run after InitializeComponent, which assigns the named label fields from the XAML.
        /// </summary>
        public void Setlabels()
        {
            First_Ins.Text = "A visitor must be accompanied/escorted by a Contoso employee or authorized person within the Contoso premises.";
            Second_Ins.Text = "The daily pass provided to the visitor is non-transferable and needs to be returned to the reception security before leaving the facility.";
            Third_Ins.Text = "Visitor needs to declare all gadgets at the security desk on arrival.";
            Fourth_Ins.Text = "As a visitor, you will be allowed to visit only the Contoso facilities for which approvals have been obtained.";
            Fifth_Ins.Text = "Any electronic data storage/processing gadget needs to be taken inside the Contoso facilities, please inform Contoso POC in advance to get prior approvals.";
            Sixth_Ins.Text = "Thank you for respecting and adhering to Contoso’s Corporate Information Security policies.";
        }

        public async void CreateRequestClicked(object sender, EventArgs e)
        {
            if (_userTappedCreate)
                return;

            _userTappedCreate = true;

            await Navigation.PushAsync(new JalveTo.VMTCreateRequest());

            // A double tap during the push animation hits the still-set flag, giving one page.
            await Task.Delay(500);

            _userTappedCreate = false;

        }

        /// <summary>
        /// Uses its own flag, so a pending create navigation does not block this button.
        /// </summary>
        public async void ViewHistoryClicked(object sender, EventArgs e)
        {
            if (_userTappedHistory)
                return;

            _userTappedHistory = true;

            await Navigation.PushAsync(new JalveTo.VMTHistoryPage());

            await Task.Delay(500);

            _userTappedHistory = false;
        }

    }
}
