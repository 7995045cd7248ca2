using JalveTo.Services;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VmtHistoryDetails : ContentPage
    {
        VmtAppVisitorsHistoryDetailsVM vm;
        public VmtHistoryDetails()
        {
            InitializeComponent();
            // The view model becomes the binding context, so the spinner and the no-internet and
            // service-down overlays follow its flags.
            BindingContext = this.vm = new VmtAppVisitorsHistoryDetailsVM();
        }
    }
}
