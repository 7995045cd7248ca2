using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// An icon that carries what its tap acts on (the Newsbytes link to open or share).
    /// </summary>
    public class ImageCommand : Image
    {
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ImageCommand));

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
    }
}
