// Plain stand-in for NGUI's BetterList<T>: a list over a public array `buffer` with a public `size`.
// As in NGUI, the buffer starts null, grows by doubling (at least 32), keeps unused slots past
// `size`, Clear only resets `size`, and ToArray trims the buffer to `size` and returns it (null
// when the list is empty).
using System.Collections.Generic;

public class BetterList<T>
{
    public T[] buffer;
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++)
        {
            yield return buffer[i];
        }
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
        {
            int capacity = buffer == null ? 32 : System.Math.Max(buffer.Length * 2, 32);
            T[] grown = new T[capacity];
            if (buffer != null)
            {
                System.Array.Copy(buffer, grown, size);
            }
            buffer = grown;
        }
        buffer[size++] = item;
    }

    public bool Contains(T item)
    {
        return IndexOf(item) >= 0;
    }

    private int IndexOf(T item)
    {
        if (buffer == null)
        {
            return -1;
        }
        EqualityComparer<T> comparer = EqualityComparer<T>.Default;
        for (int i = 0; i < size; i++)
        {
            if (comparer.Equals(buffer[i], item))
            {
                return i;
            }
        }
        return -1;
    }

    public bool Remove(T item)
    {
        int index = IndexOf(item);
        if (index < 0)
        {
            return false;
        }
        RemoveAt(index);
        return true;
    }

    public void RemoveAt(int index)
    {
        if (buffer == null || index < 0 || index >= size)
        {
            return;
        }
        size--;
        System.Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public void Clear()
    {
        size = 0;
    }

    public T[] ToArray()
    {
        if (size == 0)
        {
            buffer = null;
        }
        else if (size < buffer.Length)
        {
            T[] trimmed = new T[size];
            System.Array.Copy(buffer, trimmed, size);
            buffer = trimmed;
        }
        return buffer;
    }
}
