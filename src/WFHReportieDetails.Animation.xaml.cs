/*
 * Slides each label in lstLables back to its untranslated position over two seconds, queuing each
 * move on the main thread.
 */
using System;
using System.Threading.Tasks;
using Plugin.SecureStorage;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    public partial class WFHReportieDetails : ContentPage
    {
        async Task LatestAnimation()
        {
            try
            {
                foreach (Label lbly in lstLables)
                {
                    // The queued animations are not awaited, so the method returns before they
                    // finish.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Target (0, 0) clears any earlier translation offset; 2000 is
                        // milliseconds.
                        lbly.TranslateTo(0, 0, 2000);
                    });
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
