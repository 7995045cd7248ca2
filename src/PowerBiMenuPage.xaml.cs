/*
 * Displays a menu page titled by the caller, bound to a view model that receives the page, and
 * runs that view model's access permission check once on first appearance.
 */
using System;
using JalveTo.Helper;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PowerBiMenuPage : ContentPage
    {
        readonly PowerBiMenuViewModel viewModel;
        /// <summary>
        /// Set only after the check completes, so later appearances skip it.
        /// </summary>
        bool IsPageAppeared = false;

        public PowerBiMenuPage(string titleName)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            GeneralTitle.Title = titleName;

            // One view model instance serves bindings and the permission check.
            BindingContext = viewModel = new PowerBiMenuViewModel(this);

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!IsPageAppeared)
            {
                await viewModel.CheckTheAcessPermission();

                IsPageAppeared = true;
            }
        }
    }
}
