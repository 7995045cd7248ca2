/*
 * A Xamarin.Forms view that offers camera, file and manual-entry scan choices plus a cancel
 * action. Each tap handler first awaits the tap effect on the tapped view, then raises
 * ScanOptionSelected with a fixed string or raises Cancelled. Subscribers must compare against
 * those exact strings. Setting IsManualOptionEnabled to false hides the manual option and changes
 * the header through the OnPropertyChanged override.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalveTo.Resources;
using JalveTo.Views.ViewUtilities;

namespace JalveTo.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanOptionSelector : ContentView
    {
        /// <summary>
        /// Starts true, so the manual option stays visible unless a caller turns it off.
        /// </summary>
        private bool _isManualOptionEnabled = true;

        public bool IsManualOptionEnabled
        {
            get { return _isManualOptionEnabled; }
            set
            {
                // Notifies only on a real change, so setting false twice runs the hide logic once.
                if (value != _isManualOptionEnabled)
                {
                    _isManualOptionEnabled = value;

                    OnPropertyChanged(nameof(IsManualOptionEnabled));
                }
            }
        }

        public event Action<string> ScanOptionSelected;
        public event Action Cancelled;

        public ScanOptionSelector()
        {
            InitializeComponent();
        }

        private async void Handle_FromCameraTapped(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);

            // Subscribers receive this literal string, so any rename must be matched in their
            // comparisons.
            OnScanOptionSelected("Capture Image");
        }

        private async void Handle_FromFileTapped(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);

            OnScanOptionSelected("Pick from file.");
        }

        private async void Handle_EnterManualTapped(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);

            OnScanOptionSelected("Enter Manually");
        }

        private void OnScanOptionSelected(string option)
        {
            // With no subscribers, a tap shows only the effect and nothing else happens.
            ScanOptionSelected?.Invoke(option);
        }

        private async void Handle_ScanCancelClicked(object sender, EventArgs e)
        {
            await ViewEffects.ShowTapEffect(sender as View);

            Cancelled?.Invoke();
        }

        protected override void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(IsManualOptionEnabled))
            {
                // Only a false value changes the view, and nothing here reverts these changes when
                // the value goes back to true.
                if (!IsManualOptionEnabled)
                {
                    EnterManualOption.IsVisible = false;
                    HeaderLabel.Text = "Attachments";
                }
            }
        } 
    }
}
