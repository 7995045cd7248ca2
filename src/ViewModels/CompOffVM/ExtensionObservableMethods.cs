/*
 * Copies a sequence into a new ObservableCollection for binding, and returns null for a null
 * sequence. Later edits to the source sequence don't reach the copy.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalveTo.ViewModels.CompOffVM
{
    public static class ExtensionObservableMethods
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> enumerableList)
        {
            if (enumerableList == null)
            {
                return null;
            }

            return new ObservableCollection<T>(enumerableList);
        }
    }
}
