/*
 * Supplies the page's parameterless constructor, whose only work is building the visual tree
 * declared in its XAML markup.
 */
using LiteDB;
using JalveTo.Helpers;
using JalveTo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SOFinDetailPage : ContentPage
    {
        public SOFinDetailPage()
        {
            // Named XAML elements stay null until this generated call runs, so any later setup
            // must follow it.
            InitializeComponent();
        }
    }
}
