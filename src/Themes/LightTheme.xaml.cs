/*
 * Light-theme resource dictionary; the constructor fills its entries from the paired XAML markup.
 */
using Xamarin.Forms;

namespace JalveTo.Themes
{
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            InitializeComponent();
        }
    }
}
