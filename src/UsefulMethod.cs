/*
 * Swaps two entries of a list in place; both indices must be in range.
 */
using System.Collections.Generic;

public static class UsefulMethod
{
    public static void Swap<T>(ref List<T> list, int i, int j)
    {
        T temp = list[i];
        list[i] = list[j];
        list[j] = temp;
    }
}
