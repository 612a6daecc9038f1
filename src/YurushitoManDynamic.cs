/*
 * Keeps the current dynamic character controller in a static list shared across the program. Add
 * replaces any earlier entry, so the list holds at most one controller, reached by Get(0).
 */
using System.Collections;

//--------------------------------------//
//ユルシトマネージャ
public class YurushitoManDynamic
{
    //--------------------------------------//
    private static ArrayList _yurushitoList;

    //--------------------------------------//
    static YurushitoManDynamic()
    {
        // Created once when the class is first used, so Count and Null work before any Add.
        _yurushitoList = new ArrayList();
    }

    //--------------------------------------//
    public static void Add(UniYurushitoDynamic yurushito)
    {
        // Clearing first keeps only the latest controller.
        _yurushitoList.Clear();
        _yurushitoList.Add(yurushito);
    }

    //--------------------------------------//
    public static UniYurushitoDynamic Get(int index)
    {
        // An index outside the list throws, as ArrayList does; check Count or Null first.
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
        return (_yurushitoList.Count == 0);
    }

    //--------------------------------------//
}
//--------------------------------------//
