/*
 * Wraps a web operation's result array as event arguments that also carry its error, cancel flag
 * and user state, and gives bounds-checked typed access to each entry.
 */
using System;
using System.ComponentModel;

namespace Obnevio.OfficePlugin.Connector.WebAccess
{
  public class WebOPResult : AsyncCompletedEventArgs
  {
    private object[] results;

    internal WebOPResult(object[] results, Exception exception, bool cancelled, object userState)
    : base(exception, cancelled, userState)
    {
      this.results = results;
    }

    // A finished call's results, and a failed call's error (as WebAccessService makes them).
    internal WebOPResult(object[] results)
    : this(results, null, false, null)
    {
    }

    internal WebOPResult(object[] results, Exception exception)
    : this(results, exception, false, null)
    {
    }

    /// <summary>
    /// Result of the first operation request
    /// </summary>
    public object Result
    {
      get
      {
        // Null and empty arrays both give null here; ResultCount tells them apart (-1 vs 0).
        if (this.results == null || this.results.Length == 0)
        {
          return null;
        }

        return this.results[0];
      }
    }

    public int ResultCount
    {
      get
      {
        if (this.results == null)
        {
          // an erroed or canceled response
          return -1;
        }

        return this.results.Length;
      }
    }

    public Y GetResultAt<Y>(int index)
    {
      // A null array throws for every index, e.g. index 0 on CancelledResult.
      if (this.results == null || index < 0 || index >= this.results.Length)
      {
        throw new ArgumentOutOfRangeException("index");
      }

      // Throws InvalidCastException when the entry isn't a Y.
      return (Y)this.results[index];
    }

    /// <summary>
    /// Shared instance whose null results make ResultCount -1.
    /// </summary>
    public static WebOPResult CancelledResult = new WebOPResult(null, null, true, null);
  }

  internal class UserCancelledException : Exception
  {
    public UserCancelledException() { }
  }
}
