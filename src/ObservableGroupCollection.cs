/*
 * Wraps one LINQ group as an observable list: the constructor copies the group's items and keeps
 * its key for read-only access.
 */
using System.Linq;
using System.Collections.ObjectModel;

namespace JalveTo
{
    public class ObservableGroupCollection<S, T> : ObservableCollection<T>
    {
        private readonly S _key;
        public ObservableGroupCollection(IGrouping<S, T> group) : base(group)
        {
            _key = group.Key;
        }
     
        public S Key
        {
            get { return _key; }
        }
    }
}
