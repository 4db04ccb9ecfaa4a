using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelroTo
{
    public static class Extensions
    {
        /// <summary>
        /// Makes the collection hold the items of the list: removes the items it lacks and adds the new ones.
        /// </summary>
        public static void Update<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            List<T> wanted = items.ToList();
            foreach (T item in collection.Where(i => !wanted.Contains(i)).ToList())
                collection.Remove(item);
            foreach (T item in wanted.Where(i => !collection.Contains(i)))
                collection.Add(item);
        }

        public static string Format(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
