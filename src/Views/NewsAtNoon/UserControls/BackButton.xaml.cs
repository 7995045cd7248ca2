/*
 * Reusable back-button view that surfaces taps on its XAML content as its own Tapped event and
 * applies a shared brand margin to its content grid when constructed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalveTo.Styles.NewsAtNoon;

using FFImageLoading.Forms;

namespace JalveTo.Views.NewsAtNoon.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BackButton : ContentView
    {
        public event EventHandler Tapped
        {
            // Handlers are attached directly to the XAML tap recognizer rather than stored here.
            add
            {
                tapGestureRecognizer.Tapped += value;
            }
            remove
            {
                tapGestureRecognizer.Tapped -= value;
            }
        }

        public BackButton()
        {
            // Must run before the margin line, because it creates contentGrid and
            // tapGestureRecognizer.
            InitializeComponent();

            contentGrid.Margin = BrandStyleResources.DefaultPageHeightMargin;
        }
    }
}
