/*
 * Extends WebView with a bindable string Uri property. It is stored through UriProperty, so
 * bindings and code assignments share one value, which is null by default.
 */
using System;
using Xamarin.Forms;

namespace JalveTo.Helper.Controls
{
    public class PdfWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
          propertyName: "Uri",
          returnType: typeof(string),
          declaringType: typeof(PdfWebView),
          defaultValue: default(string));

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }
    }
} 
