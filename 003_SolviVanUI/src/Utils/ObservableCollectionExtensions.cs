using System.Collections.ObjectModel;

namespace SolviVan.UI.Utils;

public static class ObservableCollectionExtensions
{
    /// <summary>
    /// Replaces the whole content; a null source just clears the collection.
    /// </summary>
    public static void ReplaceItems<T>(this ObservableCollection<T> target, IEnumerable<T>? items)
    {
        if (target is null) return;
        var snapshot = items?.ToList();
        target.Clear();
        if (snapshot is null) return;
        foreach (var item in snapshot)
            target.Add(item);
    }
}
