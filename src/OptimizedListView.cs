using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// A list that takes its caching strategy from XAML (CachingStrategy="RecycleElement").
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
