using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace JalveTo.Models.PowerBi
{
    /// <summary>
    /// One report or dashboard of the list that Config.GetReportAndDashboard returns; isFavourite
    /// is "Y" or "N" as the service sends it.
    /// </summary>
    public class PowerBiModel : INotifyPropertyChanged
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Parent { get; set; }
        public ReportType ReportType { get; set; }
        public string CategoryDetaildID { get; set; }
        public string isFavourite { get; set; }
        public string AvgRating { get; set; }
        public string RatingImage { get; set; }

        [JsonIgnore]
        public bool IsFavorate
        {
            get { return isFavourite == "Y"; }
            set { isFavourite = value ? "Y" : "N"; }
        }

        /// <summary>
        /// Until the favourite command sets it, the theme's icon for the current state.
        /// </summary>
        string favorateIcon;
        [JsonIgnore]
        public string FavorateIcon
        {
            get { return favorateIcon ?? ThemeValue(IsFavorate ? "FavColor" : "FavColorN") as string; }
            set { favorateIcon = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FavorateIcon))); }
        }

        static object ThemeValue(string key)
        {
            object value = null;
            Application.Current?.Resources.TryGetValue(key, out value);
            return value;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// One group of the menu, named by Header (the items' Parent). PowerBiData holds all its items;
    /// the group itself holds the ones shown while it is expanded.
    /// </summary>
    public class PowerBiGroupingModel : ObservableCollection<PowerBiModel>
    {
        public string Title { get; set; }
        public string Header { get; set; }
        public bool Expanded { get; set; }
        public List<PowerBiModel> PowerBiData { get; set; } = new List<PowerBiModel>();

        string headerIcon = "ic_action_arrow_down.png";
        public string HeaderIcon
        {
            get { return headerIcon; }
            set { headerIcon = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(HeaderIcon))); }
        }
    }
}
