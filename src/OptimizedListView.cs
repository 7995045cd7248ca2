using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// A list that takes its caching strategy from XAML (as x:Arguments, as a ListView subclass must).
    /// </summary>
    public class OptimizedListView : ListView
    {
        public OptimizedListView()
        {
        }

        public OptimizedListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }
    }
}
