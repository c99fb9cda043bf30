/*
 * Dictionary whose indexer, used through this type, logs a missing key and returns default(TValue)
 * instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    private TValue value;
    public new TValue this[TKey key]
    {
        get
        {
            if (!TryGetValue(key, out value))
            {
                var type = typeof(TValue);
                LogUtil.LogError($"{type.Name}config is null, ID = {key}");
            }

            return value;
        }
    }
}
