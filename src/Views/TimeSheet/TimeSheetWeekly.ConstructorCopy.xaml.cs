/*
 * Gives the weekly timesheet page its parameterless constructor, which only builds the page from
 * its compiled XAML layout.
 */
using Xamarin.Forms;
using JalveTo.Models;
using JalveTo.Helpers;
using Xamarin.Forms.Xaml;
using SegmentedControl.FormsPlugin.Abstractions;
using Xamarin.Essentials;
using JalveTo.Extends;
using Rg.Plugins.Popup.Extensions;
using JalveTo.Extends.TimeSheetDialog;
using Plugin.Media.Abstractions;
using JalveTo.Services;
using JalveTo.Views.TNA;
using Plugin.Media;
using Xamarin.Auth;
using JalveTo.Setting;
using Newtonsoft.Json;
using JalveTo.Views.TimeSheet.ViewModel;
using System.Net.Http;
using JalveTo.Dtos;

namespace JalveTo.Views.TimeSheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetWeekly : ContentPage
    {
        public TimeSheetWeekly()
        {
            // Builds the controls declared in the page's XAML. Named elements stay null until this
            // call, so any constructor code that uses them must come after it.
            InitializeComponent();
        }
    }
}
