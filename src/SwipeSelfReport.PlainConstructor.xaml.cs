/*
 * Supplies the constructor for a Xamarin.Forms page whose layout comes from XAML compiled at build
 * time.
 */
using LiteDB;
using Newtonsoft.Json.Linq;
using JalveTo.BackgroundProcessing;
using JalveTo.Config;
using JalveTo.Helper;
using JalveTo.Models.Data;
using JalveTo.Models.Domain;
using JalveTo.Resources;
using JalveTo.Resources.Strings;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwipeSelfReport : ContentPage
    {
        public SwipeSelfReport ()
        {
            // Builds the controls declared in the XAML, so the page's named elements are null
            // until this call returns.
            InitializeComponent ();
        }
    }
}
