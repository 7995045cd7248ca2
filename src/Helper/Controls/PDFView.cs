/*
 * Declares a view whose only addition is a bindable Stream property. GetValue and SetValue both go
 * through StreamProperty, so bindings and direct assignments share one stored value, which is null
 * until set.
 */
using System.IO;
using Xamarin.Forms;

namespace JalveTo.Helper.Controls
{
    public class PDFView : View
    {
        public static readonly BindableProperty StreamProperty = BindableProperty.Create(
           propertyName: "Stream",
           returnType: typeof(Stream),
           declaringType: typeof(PDFView),
           defaultValue: default(string));

        public Stream Stream
        {
            get => (Stream) GetValue(StreamProperty);
            set => SetValue(StreamProperty, value);
        }
    }
}
