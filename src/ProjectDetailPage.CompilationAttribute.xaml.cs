using Newtonsoft.Json;
using JalveTo.OnboardingITProjects;
using JalveTo.ServiceLayer;
using JalveTo.UserData.BusinessObjects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectDetailPage : ContentPage
    {
        
    }
}
