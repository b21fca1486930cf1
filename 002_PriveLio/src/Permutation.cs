/*
 * Extension methods that list every ordering of a list by recursive in-place swapping.
 */
using System.Collections.Generic;


public static class Permutation
{
    public static List<List<T>> GetAllPermutation<T>(this List<T> list)
    {
        if (list == null)
            return null;
        // Null gives null, and a list of fewer than two items is returned itself as the single
        // entry. Otherwise the input is sorted in place, so T needs an ordering.
        if (list.Count < 2)
            return new List<List<T>> { list };
        list.Sort();
        List<List<T>> result = new List<List<T>>();
        list.CalculatePermutation(0, result);
        return result;
    }

    static void CalculatePermutation<T>(this List<T> list, int startIndex, List<List<T>> resultList)
    {
        int listCount = list.Count;
        // Records a copy once only the last index remains. [1,2,3] yields 123, 132, 213, 231, 321,
        // 312, and equal items give repeated entries.
        if (startIndex == listCount - 1)
        {
            List<T> tempList = new List<T>();
            for (int i = 0; i < list.Count; i++)
                tempList.Add(list[i]);
            resultList.Add(tempList);
            return;
        }

        for (int i = startIndex; i < listCount; i++)
        {
            list.Swap(startIndex, i);
            list.CalculatePermutation(startIndex + 1, resultList);
            // Swapping back restores the list before the next choice.
            list.Swap(startIndex, i);
        }
    }

    public static void Swap<T>(this T list, int i, int j) where T : System.Collections.IList, new()
    {
        object temp = list[i];
        list[i] = list[j];
        list[j] = temp;
    }
}
