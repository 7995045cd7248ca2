using System.Net.Http;
using System.Timers;
using Microsoft.Rest;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using JalveTo.Controls;
using JalveTo.Droid;
using JalveTo.TemplateSelectors;
using JalveTo.Views.Popups;
using JalveTo.Views.PopupsCtrl;
using JalveTo.Views.Teams;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JalveTo.Helpers.Enums;

namespace JalveTo.Views.TimeSheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSheetWeekly : ContentPage
    {
	}
}
