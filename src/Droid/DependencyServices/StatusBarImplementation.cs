/*
 * Hides and restores the Android status bar for the current Forms activity by toggling the
 * Fullscreen window flag. The flags seen at hide time are kept in a field and written back on
 * show, so the two calls work as a pair.
 */
using System;
using JalveTo.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using JalveTo.Droid.DependencyServices;
using Android.Views;
using Android.App;
using Android.Support.Design.Widget;
using JalveTo.Droid.Renderers;

[assembly: Dependency(typeof(StatusBarImplementation))]
namespace JalveTo.Droid.DependencyServices
{
    public class StatusBarImplementation : IStatusBar
    {
        WindowManagerFlags _originalFlags;

        public StatusBarImplementation()
        {

        }

        public void HideStatusBar()
        {
            var _window = ((Activity)Forms.Context).Window;
            var attrs = _window.Attributes;
            // save original attributes
            _originalFlags = attrs.Flags;
            // OR-ing in Fullscreen leaves the other window flags as they were.
            attrs.Flags |= WindowManagerFlags.Fullscreen;
            _window.Attributes = attrs;
        }

        public void ShowStatusBar()
        {
            var _window = ((Activity)Forms.Context).Window;
            var attrs = _window.Attributes;
            // Writing back the saved flags as a whole also undoes any other flag changes made
            // between hide and show.
            attrs.Flags = _originalFlags;
            _window.Attributes = attrs;
        }
    }
}
