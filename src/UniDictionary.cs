using System.Collections.Generic;
using UnityEngine;

// Serializable dictionary. The problem here is in Unity's serializer. When you try to store a Dictionary field in your 
// MonoBehaviour, you won't see anything in inspector and it won't be serialized. This class provides an UniDictionary 
// that works exactly like Dictionary, but is serializable (with some small limitations of Unity's serializer, here are
// no limitations like "Dictionaries are not serializable".
// Serialization only works, as Unity is able to serialize the fields in this class: List<TKey> and List<TValue>.
// All other interface methods are implemented via these fields.
// What is more important, Unity is able to serialize List<TValue> where TValue is either an UnityEngine.Object 
// (e.g. MonoBehaviour) or a class marked with [System.Serializable] attribute. Therefore:
// you may have a Dictionary<string, int> but not a Dictionary<string, DataStorage>, where DataStorage is non-abstract
// MonoBehaviour subclass; use Dictionary<string, List<DataStorage>> instead.
[System.Serializable]
public class UniDictionary<TKey, TValue> {
    // Lists that reflect the state of Dictionary - Unity is able to serialize these fields.
    [SerializeField]
    List<TKey> _keys = new List<TKey>();
    [SerializeField]
    List<TValue> _values = new List<TValue>();

    /// <summary>
    /// Keys and values are parallel lists matched by index. A duplicate key is ignored and keeps
    /// its first value, unlike Dictionary, which throws. Lookups are linear.
    /// </summary>
    public void Add(TKey key, TValue value) {
        if (_keys.Contains(key))
            return;
        _keys.Add(key);
        _values.Add(value);
    }

    public void Remove(TKey key) {
        if (!_keys.Contains(key))
            return;
        int index = _keys.IndexOf(key);
        _keys.RemoveAt(index);
        _values.RemoveAt(index);
    }

    /// <summary>
    /// A missing key gives index -1, so the indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public TValue GetValue(TKey key) {
        int index = _keys.IndexOf(key);
        return _values[index];
    }

    public bool TryGetValue(TKey key, out TValue value) {
        // Mismatched lengths wipe both lists, so every entry is lost, not just this lookup.
        if (_keys.Count != _values.Count) // Dictionary is not up-to-date with storage lists, skip it!
        {
            _keys.Clear();
            _values.Clear();
            value = default(TValue);
            return false;
        }
        if (!_keys.Contains(key)) {
            value = default(TValue);
            return false;
        }
        int index = _keys.IndexOf(key);
        value = _values[index];
        return true;
    }

    public bool ContainsKey(TKey key) {
        return _keys.Contains(key);
    }

    /// <summary>
    /// Does nothing for a missing key; it never adds.
    /// </summary>
    public void ChangeValue(TKey key, TValue value) {
        if (!_keys.Contains(key))
            return;

        int index = _keys.IndexOf(key);
        _values[index] = value;
    }
}
