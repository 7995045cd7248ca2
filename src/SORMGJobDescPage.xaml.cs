/*
 * Shows the passed description text in the XAML element jobdesc, backed by a new
 * SOApprovalViewModel, with an empty back-button title.
 */
namespace JalveTo
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using JalveTo.ViewModels;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SORMGJobDescPage : ContentPage
	{
		/// <summary>
		/// Yields null whenever BindingContext holds any other type.
		/// </summary>
		public SOApprovalViewModel ViewModel => BindingContext as SOApprovalViewModel;
		
		public SORMGJobDescPage(string descp)
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");
			BindingContext = new SOApprovalViewModel();
			jobdesc.Text = descp;
		}
	}
}
