/*
 * Extension helpers for ObservableCollection: turning any sequence into one (a null sequence gives
 * null), appending a range with one Add call per item so each addition raises its own change
 * notification, and removing every item that matches a predicate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JalveTo
{
    public static class ExtensionObservableMethods
    {
        //extension methods for ObservableCollection
        public static ObservableCollection<T> ToObservableCollection<T>(
            this IEnumerable<T> enumerableList)
        {
            if (enumerableList == null)
                return null;
            else
                return new ObservableCollection<T>(enumerableList);
        }

        public static void AddRange<T>(this ObservableCollection<T> observableCollection, IEnumerable<T> rangeList)
        {
            foreach (var item in rangeList)
            {
                observableCollection.Add(item);
            }
        }


        public static int RemoveAll<T>(this ObservableCollection<T> coll, Func<T, bool> condition)
        {
            // Matches are copied to a list before any removal so the collection is not changed
            // while Where is still enumerating it; the returned count is the number of matches,
            // e.g. 3 of 10 matching returns 3.
            var itemsToRemove = coll.Where(condition).ToList();

            foreach (var itemToRemove in itemsToRemove)
            {
                coll.Remove(itemToRemove);
            }

            return itemsToRemove.Count;
        }
    }
}
