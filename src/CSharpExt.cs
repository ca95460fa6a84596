using System;
using System.Collections.Generic;
using System.Linq;

public static class CSharpExt
{
    // An empty sequence gives default(T).
    public static T ChooseRandom<T>(this IEnumerable<T> _items)
    {
        IList<T> list = _items as IList<T> ?? _items.ToList();
        return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
    }

    // A weighted pick that favours the front of the sequence: the weights fall in a straight line
    // from _slope for the first item to 1 for the last, so with 10 the first is ten times as
    // likely as the last.
    public static T ChooseRandomSlope<T>(this IEnumerable<T> _items, float _slope)
    {
        IList<T> list = _items as IList<T> ?? _items.ToList();
        if (list.Count <= 1)
        {
            return list.Count == 0 ? default(T) : list[0];
        }
        float step = (_slope - 1f) / (list.Count - 1);
        float pick = UnityEngine.Random.Range(0f, (_slope + 1f) * 0.5f * list.Count);
        for (int i = 0; i < list.Count - 1; i++)
        {
            pick -= _slope - step * i;
            if (pick < 0f)
            {
                return list[i];
            }
        }
        return list[list.Count - 1];
    }

    public static T RemoveRandom<T>(this List<T> _list)
    {
        if (_list.Count == 0)
        {
            return default(T);
        }
        int index = UnityEngine.Random.Range(0, _list.Count);
        T item = _list[index];
        _list.RemoveAt(index);
        return item;
    }

    // Fisher-Yates shuffle in place, drawing from UnityEngine.Random so seeded scopes repeat.
    public static void CTShuffleUnityRandom<T>(this List<T> _list)
    {
        for (int i = _list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = _list[i];
            _list[i] = _list[j];
            _list[j] = tmp;
        }
    }

    public static void RemoveAt<T>(ref T[] _array, int _index)
    {
        T[] result = new T[_array.Length - 1];
        Array.Copy(_array, 0, result, 0, _index);
        Array.Copy(_array, _index + 1, result, _index, result.Length - _index);
        _array = result;
    }

    public static string ToBulletPoints<T>(this IEnumerable<T> _items)
    {
        return string.Join("\n", _items.Select(x => "\u2022 " + x));
    }
}
