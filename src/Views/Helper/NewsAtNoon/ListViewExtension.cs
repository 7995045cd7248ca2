using Xamarin.Forms;

namespace JalveTo.Views.Helper.NewsAtNoon
{
    public static class ListViewExtension
    {
        /// <summary>
        /// The News@Noon lists open articles from their tiles, so a row stays unselected.
        /// </summary>
        public static void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender is ListView listView && e.SelectedItem != null)
            {
                listView.SelectedItem = null;
            }
        }
    }
}
