/*
 * Gives a tapped view brief feedback by fading it out and back in, 50 ms each, swallowing any
 * NullReferenceException raised.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalveTo.Views.ViewUtilities
{
    public class ViewEffects
    {
        public static async Task ShowTapEffect(View view)
        {
            try
            {
                await view.FadeTo(0, 50);
                await view.FadeTo(1, 50);
            }
            catch (NullReferenceException)
            {
            }
        }
    }
}
