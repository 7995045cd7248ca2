/*
 * Reports through IMAMPolicy whether the Intune policy read for the current Forms context allows
 * saving to personal storage.
 */
using Android.Content;
using JalveTo.Services;
using Microsoft.Intune.Mam.Client.Identity;

namespace JalveTo.Droid
{
    public class MAMPolicy : IMAMPolicy
    {
        public bool IsSaveToLocalAllowed()
        {
            return Microsoft.Intune.Mam.Client.Identity.MAMPolicyManager.GetPolicy(Xamarin.Forms.Forms.Context).IsSaveToPersonalAllowed;
        }
    }
}
