/*
 * Collects an app rating, an optional category and a comment, and posts them through a
 * FeedbackViewModel set as the page's binding context. Each time the page appears, a new
 * StarRating control starting at "0" replaces any earlier one. Submitting reads the star index,
 * refuses an unchanged "0", then posts and swaps the rating view for a done view. Leaving the page
 * swaps the views back.
 */
using System;
using Xamarin.Forms;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateTheApp : ContentPage
    {
        string rated_by, rating_value, comments, sel_category;
        StarRating starRating;
        public FeedbackViewModel ViewModel => BindingContext as FeedbackViewModel;
        string rating = "0";

        public RateTheApp()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this,""); 
            BindingContext = new FeedbackViewModel();
            // Gives the picker a non-null empty selection when nothing is chosen yet.
            if (category.SelectedItem==null)
            {
                category.SelectedItem = string.Empty;
            }
        }

        private void category_SelectedIndexChanged(object sender, EventArgs e)
        {
            category.TextColor = Color.Black; 
        }
        private object GetThemeColor(string key)
        {
            var color = new object();
            Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out color);

            return color;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The star control is rebuilt on every appearance, so submit always reads the
                // rating from the current control.
                starRating = new StarRating(rating, false, false);
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                {
                    category.LineColor = Color.Transparent;
                }
                else
                {
                    category.LineColor =(Color)GetThemeColor("EntryLineColor");
                }

                // Existing children mean the page has appeared before, so the old stars, category
                // and comment are cleared and the form starts unrated.
                if (StarView.Children.Count > 0)
                {
                    StarView.Children.Clear();
                    category.SelectedItem = string.Empty;
                    usercomments.Text = string.Empty;
                }
                StarView.Children.Add(starRating);
            }
            catch (Exception)
            {
            }
        }

        async void SubmitButtonClicked(object sender, EventArgs e)
        {
            rated_by = User.Id;
            rating_value = starRating.index;
            comments = usercomments.Text;
            if (category.SelectedItem!=null)
            {
                sel_category = category.SelectedItem.ToString();
            }
             
            // "0" is the starting index passed to StarRating, so it means no star was picked.
            if (rating_value == "0")
            {
                await DisplayAlert("Alert", "Please rate to submit.", "OK");
                return;
            }
            else
            {
                await ViewModel.PostRating(sel_category, rated_by, rating_value, comments);
                RateView.IsVisible = false;
                DoneView.IsVisible = true;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Restores the form so the next visit shows the rating view rather than the
            // confirmation.
            DoneView.IsVisible = false;
            RateView.IsVisible = true;
        }

        private void DoneButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
