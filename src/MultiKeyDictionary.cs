/*
 * A dictionary of dictionaries: the indexer adds an empty inner dictionary for a missing outer
 * key, so reads never throw, while the two-key ContainsKey checks without adding entries.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>> {

    new public Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> result = null;
            TryGetValue(key, out result);
            return result;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> data2 = null;
        TryGetValue(key1, out data2);
        if (data2 == null)
            return false;

        return data2.ContainsKey(key2);
    }
}
