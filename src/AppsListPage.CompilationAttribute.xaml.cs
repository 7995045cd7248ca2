using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using JalveTo.Helper;
using JalveTo.Model;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppsListPage : ContentPage
    {
    }
}
