namespace Obnevio.RepositoryAccess.Activity
{
  /// <summary>
  /// Converter functions for converting an ActivityType to a mask.
  /// </summary>
  public static class ActivityTypeConverter
  {
    /// <summary>
    /// Converts a single activity type to a mask.
    /// </summary>
    /// <param name="activity"></param>
    /// <returns></returns>
    public static int ActivityTypeToMask(ActivityType activity)
    {
      // Activity values start at 1 and map to bit (value - 1), so activity 1 gives mask 1 and
      // activity 3 gives mask 4. Passing None (or any value below 1) yields a negative shift
      // count, which C# masks to the low five bits, so the result is not a meaningful bit.
      int mask = 1 << ((int)activity - 1);
      return mask;
    }


    /// <summary>
    /// Converts a set of activity types to a mask.
    /// </summary>
    /// <param name="activities"></param>
    /// <returns></returns>
    public static int ActivityTypesToMask(ActivityType[] activities)
    {
      int mask = 0;
      if (activities != null)
      {
        for (int i = 0; i < activities.Length; i++)
        {
          // None is skipped because it has no bit of its own. A null or empty array gives mask 0.
          if (activities[i] != ActivityType.None)
          {
            mask = mask | (1 << ((int)activities[i] - 1));
          }
        }
      }
      return mask;
    }

    /// <summary>
    /// Converts a mask to a set of activity types.
    /// </summary>
    /// <param name="mask"></param>
    /// <returns></returns>
    public static ActivityType[] MaskToActivityTypes(int mask)
    {
      int count = 0;
      // The bits are counted on an unsigned copy so that bit 31 of a negative mask is treated as
      // an ordinary set bit.
      System.UInt32 u = (System.UInt32)mask;
      while (u != 0)
      {
        // Clearing the lowest set bit once per pass means the loop runs once per set bit. For
        // example, mask 0b1010 takes two passes and gives count 2.
        u &= (u - 1);
        count++;
      }
      var result = new Activity.ActivityType[count];

      // Bits are read from low to high, so the result is sorted by ascending activity value. Bit i
      // maps back to activity i + 1, which is the inverse of ActivityTypeToMask. Mask 0 gives an
      // empty array, never null.
      for (int i = 0, j = 0; i <= 31 && j < count; i++)
      {
        if ((mask & (1 << i)) != 0)
        {
          result[j++] = (Activity.ActivityType)(i + 1);
        }
      }
      return result;
    }

    /// <summary>
    /// Returns whether the mask contains the activity type.
    /// </summary>
    /// <param name="mask"></param>
    /// <param name="at"></param>
    /// <returns></returns>
    public static bool HasActivityType(int mask, ActivityType at)
    {
      // None is rejected before shifting, because (0 - 1) would shift by -1, which becomes 31 and
      // would test the sign bit.
      return ((at != ActivityType.None) && ((mask & (1 << ((int)at - 1))) != 0));
    }
  }
}
