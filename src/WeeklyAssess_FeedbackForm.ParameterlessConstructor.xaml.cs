/*
 * Parameterless constructor for the feedback-form page; it only builds the layout that the page's
 * XAML declares.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using JalveTo.Constant;
using JalveTo.Helper;
using JalveTo.Helper.Events;
using JalveTo.Interface;
using JalveTo.PopUp;
using JalveTo.ViewModels;
using JalveTo.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeeklyAssess_FeedbackForm : ContentPage
    {
        public WeeklyAssess_FeedbackForm()
        {
            // Creates the XAML-named elements, so it must run before any code touches them.
            InitializeComponent();
        }
    }
}
