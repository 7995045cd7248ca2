using System.Net.Http;
using System.Timers;
using Microsoft.Rest;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo.Views.TimeSheet
{
    public partial class TimeSheetWeekly : ContentPage
    {
	}
}
