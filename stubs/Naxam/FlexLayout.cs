// Stand-in for Naxam.Layouts.FlexLayout (Naxam's FlexLayout package, not served here): the Forms
// flex layout, holding the children that src/ adds.
namespace Naxam.Layouts
{
    public class FlexLayout : Xamarin.Forms.FlexLayout
    {
    }
}
