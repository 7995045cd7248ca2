/*
 * Lets the user pick an employee and hands the tapped one back to whoever opened the page. Text of
 * four or more characters goes to the view model's employee lookup. A tap sends the user through
 * MessagingCenter under "ToMeet" or "Escort", chosen by the field name given at construction, and
 * then closes the page.
 */
using Xamarin.Forms;

namespace JalveTo {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class VmtEmployeeSearch : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Only "tomeet" and "escort" make a tap send a message; any other value just closes the
        /// page.
        /// </summary>
        private string fieldname;
        
        public JalveTo.ViewModels.VMTCreateRequestVM ViewModel 
        { 
            get
            {
                return this.BindingContext as JalveTo.ViewModels.VMTCreateRequestVM;
            }
        }
        
        public VmtEmployeeSearch (string value)
        {
            this.InitializeComponent ();
            this.fieldname = value;
            // Each page instance gets its own view model, so search state does not carry over
            // between openings.
            BindingContext = new JalveTo.ViewModels.VMTCreateRequestVM();
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
        }
        
        private void SearchListtapped(object sender, global::Xamarin.Forms.ItemTappedEventArgs e)
        {
            var user = e.Item as JalveTo.Models.VMTRequest.User;
            var name = user.empName;
            // Clearing the selection removes the highlight from the tapped row.
            userlistView.SelectedItem = null;

            if (fieldname == "tomeet")
            {
                MessagingCenter.Send<VmtEmployeeSearch, JalveTo.Models.VMTRequest.User>(this, "ToMeet", user);
            }
            else if (fieldname == "escort")
            {
                MessagingCenter.Send<VmtEmployeeSearch, JalveTo.Models.VMTRequest.User>(this, "Escort", user); 
            }
            else {
                Navigation.PopAsync();
                return;
            }
            // Runs after a ToMeet or Escort message and closes this page once; for any other field
            // name the branch above has already closed it.
            Navigation.PopAsync();
        }
        
        private void SearchBar_TextChanged(object sender, global::Xamarin.Forms.TextChangedEventArgs e)
        {
            string search_text = e.NewTextValue;

            // Null or short text leaves the view model alone: "Ann" starts no lookup, while "Anna"
            // does.
            if (search_text != null)
                if (search_text.Length >= 4)
                {
                    ViewModel.nameTyped = search_text;
                    ViewModel.GetEmployeeName();
                }
        }
    }
}
