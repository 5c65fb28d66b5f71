/*
 * Offers static list helpers: difference, subset, equality and intersection tests built on
 * List.Contains; a comma-separated rendering with "and" before the last item; and a splitter into
 * chunks of bounded size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
  public static class ListUtil
  {
    public static List<T> GetElemsInFirstButNotInSecond<T>(List<T> first, List<T> second)
    {
      List<T> inFirstButNotInSecond = new List<T>();
      // Keeps first's order and duplicates; each Contains call scans second, so the cost grows
      // with the product of the two lengths.
      foreach (T element in first)
      {
        if (!second.Contains(element))
        {
          inFirstButNotInSecond.Add(element);
        }
      }

      return inFirstButNotInSecond;
    }

    public static bool IsFirstInSecond<T>(List<T> first, List<T> second)
    {
      foreach (T element in first)
      {
        if (!second.Contains(element))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Only counts and membership are compared, not how often each element occurs, so [1, 1, 2] and
    /// [1, 2, 2] count as the same.
    /// </summary>
    public static bool HasSameElements<T>(List<T> first, List<T> second)
    {
      if (first.Count != second.Count)
      {
        return false;
      }
      foreach (T element in first)
      {
        if (!second.Contains(element))
        {
          return false;
        }
      }
      return true;
    }

    public static List<T> GetElemsInFirstAndInSecond<T>(List<T> first, List<T> second)
    {
      var list = new List<T>();
      foreach (var element in first)
      {
        if (second.Contains(element))
        {
          list.Add(element);
        }
      }
      return list;
    }

    /// <summary>
    /// [a, b, c] gives "a, b, and c", [a, b] gives "a, and b", and an empty list gives an empty
    /// string.
    /// </summary>
    public static string GetCommaSeparatedString<T>(IList<T> list)
    {
      string strList = string.Empty;
      for (int i = 0; i < list.Count; i++)
      {
        if (i > 0)
        {
          strList += ", ";
        }
        if ((list.Count > 1) && (i == (list.Count - 1)))
        {
          strList += "and ";
        }
        strList += list[i].ToString();
      }
      return strList;
    }

    /// <summary>
    /// Splits the list in lists that contain 'maxElementsPerSubList' elements at most
    /// </summary>
    public static List<List<T>> SplitList<T>(List<T> list, int maxElementsPerSubList)
    {
      var result = new List<List<T>>();
      var currentSubList = new List<T>();
      for (int i = 0; i < list.Count; i++)
      {
        // A new sublist starts at each index that is a multiple of the limit, so 5 items with
        // limit 2 give [0,1], [2,3], [4]. The count check stops index 0 from adding an empty
        // sublist.
        if (i % maxElementsPerSubList == 0 && currentSubList.Count > 0)
        {
          result.Add(currentSubList);
          currentSubList = new List<T>();
        }
        currentSubList.Add(list[i]);
      }

      // add last sublist
      if (currentSubList.Count > 0)
      {
        result.Add(currentSubList);
      }

      return result;
    }
  }
}
