/*
 * A mutable key and value pair, changed in place by its users, that prints as "Key: Value".
 */
namespace Sylania
{
    public class Pair<TKey, TValue>
    {
        public TKey Key {get; set;}
        public TValue Value { get; set; }

        public Pair(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Key, Value);
        }
    }
}
