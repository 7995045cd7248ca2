using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// The entry of the time sheet pages: rounded unless IsRounded is cleared (the phone's
    /// renderer, Droid/Renderer/RoundedEntryRenderer, draws the border).
    /// </summary>
    public class RoundedEntry : Entry
    {
        public static readonly BindableProperty IsRoundedProperty = BindableProperty.Create(nameof(IsRounded), typeof(bool), typeof(RoundedEntry), true);

        public bool IsRounded
        {
            get => (bool)GetValue(IsRoundedProperty);
            set => SetValue(IsRoundedProperty, value);
        }
    }
}
