/*
 * A StackLayout with three bindable values for drawing it as a rounded card: the corner radius
 * (default 10), whether an outline is drawn (default off) and the outline colour (default
 * Color.Default). The class only stores these values; nothing here draws them.
 */
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// A stack of views drawn as a card with rounded corners and, when HasStroke is set, an
    /// outline in StrokeColor.
    /// </summary>
    public class CurvedLayout : StackLayout
    {
        /// <summary>
        /// Being bindable, these values can be set from XAML styles or bindings.
        /// </summary>
        public static readonly BindableProperty CurvedCornerRadiusProperty = BindableProperty.Create(nameof(CurvedCornerRadius), typeof(double), typeof(CurvedLayout), 10d);
        public static readonly BindableProperty HasStrokeProperty = BindableProperty.Create(nameof(HasStroke), typeof(bool), typeof(CurvedLayout), false);
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(CurvedLayout), Color.Default);

        public double CurvedCornerRadius
        {
            get => (double)GetValue(CurvedCornerRadiusProperty);
            set => SetValue(CurvedCornerRadiusProperty, value);
        }

        public bool HasStroke
        {
            get => (bool)GetValue(HasStrokeProperty);
            set => SetValue(HasStrokeProperty, value);
        }

        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }
    }
}
