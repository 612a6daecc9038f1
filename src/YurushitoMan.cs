/*
 * Keeps a process-wide list of UniYurushitoDynamic components that other code reads by index. The
 * list is made once in the static constructor, and Add clears it first, so after any Add it holds
 * exactly one entry, at index 0.
 */
using System.Collections;

//--------------------------------------//
//ユルシトマネージャ
public class YurushitoMan
{
    //--------------------------------------//
    private static ArrayList _yurushitoList;

    //--------------------------------------//
    static YurushitoMan()
    {
        _yurushitoList = new ArrayList();
    }

    //--------------------------------------//
    public static void Add(UniYurushitoDynamic yurushito)
    {
        // Clearing before adding replaces the earlier registration, so a second Add drops the
        // first instance instead of appending it.
        _yurushitoList.Clear();
        _yurushitoList.Add(yurushito);
    }

    //--------------------------------------//
    public static UniYurushitoDynamic Get(int index)
    {
        // Any index other than 0, or an empty list, throws ArgumentOutOfRangeException.
        return (UniYurushitoDynamic)_yurushitoList[index];
    }

    //--------------------------------------//
    public static int Count()
    {
        return _yurushitoList.Count;
    }

    //--------------------------------------//
    public static void Remove(int index)
    {
        // Removing index 0 empties the list; any other index, or an empty list, throws
        // ArgumentOutOfRangeException.
        _yurushitoList.RemoveAt(index);
    }

    //--------------------------------------//
    public static void Clear()
    {
        _yurushitoList.Clear();
    }

    //--------------------------------------//
    public static bool Null()
    {
        // True when nothing is registered. It does not test for a null element.
        return (_yurushitoList.Count == 0);
    }

    //--------------------------------------//
}
//--------------------------------------//
