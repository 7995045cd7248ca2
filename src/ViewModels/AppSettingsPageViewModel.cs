using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using JalveTo.Models;
using JalveTo.Services.DependencyServices;
using JalveTo.Views.Helper.NewsAtNoon.Theme;
using Xamarin.Forms;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// View model of SETTINGS: the themes to choose from; a theme other than the current one asks
    /// to be confirmed (IsDialogVisible) before ThemeManager applies and stores it.
    /// </summary>
    public class AppSettingsPageViewModel : BaseViewModel
    {
        private OBLELINAppTheme selectedTheme;
        private bool isDialogVisible;
        private bool isProgressBarVisible;

        /// <summary>
        /// Raised when a confirmed theme is being applied, so the page shows its progress.
        /// </summary>
        public event Action OnThemeApplyingEvent;

        public ObservableCollection<OBLELINAppTheme> Themes { get; } = new ObservableCollection<OBLELINAppTheme>
        {
            new OBLELINAppTheme { ThemeId = AppTheme.Light, Title = "Light", ImageUrl = "theme_light.png" },
            new OBLELINAppTheme { ThemeId = AppTheme.Dark, Title = "Dark", ImageUrl = "theme_dark.png" }
        };

        public OBLELINAppTheme SelectedTheme
        {
            get { return selectedTheme; }
            set
            {
                if (selectedTheme == value)
                    return;
                selectedTheme = value;
                OnPropertyChanged(nameof(SelectedTheme));
                IsDialogVisible = value != null && value.ThemeId != ThemeManager.SelectedTheme;
            }
        }

        public bool IsDialogVisible
        {
            get { return isDialogVisible; }
            set { isDialogVisible = value; OnPropertyChanged(nameof(IsDialogVisible)); }
        }

        public bool IsProgressBarVisible
        {
            get { return isProgressBarVisible; }
            set { isProgressBarVisible = value; OnPropertyChanged(nameof(IsProgressBarVisible)); }
        }

        public ICommand ApplyCommand => new Command(ApplyTheme);

        public ICommand CancelCommand => new Command(RestTheme);

        public AppSettingsPageViewModel()
        {
            RestTheme();
        }

        void ApplyTheme()
        {
            IsDialogVisible = false;
            foreach (var theme in Themes)
                theme.IsSelected = theme == SelectedTheme;
            IsProgressBarVisible = true;
            ThemeManager.ChangeTheme(SelectedTheme.ThemeId);
            if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "UWP")
                DependencyService.Get<INativeThemeServices>().OnThemeChanged(SelectedTheme.ThemeId);
            OnThemeApplyingEvent?.Invoke();
        }

        /// <summary>
        /// Back to the theme in use: it is the one selected, and no confirmation is asked.
        /// </summary>
        public void RestTheme()
        {
            foreach (var theme in Themes)
                theme.IsSelected = theme.ThemeId == ThemeManager.SelectedTheme;
            SelectedTheme = Themes.First(t => t.IsSelected);
            IsDialogVisible = false;
        }
    }
}
