/*
 * An Android application class built on the Intune MAM base; its OnMAMCreate initializes
 * Xamarin.Forms with the application context and the given bundle, and it supplies no ADAL secret
 * key.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Java.IO;
using Microsoft.Intune.Mam.Client.App;
using Xamarin.Forms;

namespace JalveTo.Droid
{
    [Application]
    public class JalveToMAMApplication : MAMApplication
    {
        public JalveToMAMApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

      

        public virtual void OnMAMCreate(Bundle bundle)
        {
            Forms.Init(Android.App.Application.Context, bundle);
        }

        public override byte[] GetADALSecretKey()
        {
            // Returning null means this class hands no key bytes to the MAM base.
            return null;
        }
    }
}
