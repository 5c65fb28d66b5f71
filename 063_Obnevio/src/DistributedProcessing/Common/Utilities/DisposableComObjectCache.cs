/*
 * Collects COM objects so they can be released together. Add records a non-null object and returns
 * it for inline use. ReleaseAll, which Dispose and the finalizer both run, calls
 * Marshal.FinalReleaseComObject on each object and then starts a new empty list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Obnevio.DistributedProcessing.Common.Utilities
{
  public class DisposableComObjectCache : IDisposable
  {
    private List<object> comObjects = new List<object>();

    public T Add<T>(T comObject) where T : class
    {
      if (null == comObject)
      {
        return null;
      }
      else
      {
        comObjects.Add(comObject);
      }
      return comObject;
    }

    public void ReleaseAll()
    {
      foreach (var obj in comObjects)
      {
        try
        {
          // An error from one release is swallowed so the remaining objects are still released.
          Marshal.FinalReleaseComObject(obj);
        }
        catch
        { }
      }
      comObjects = new List<object>();
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    ~DisposableComObjectCache()
    {
      Dispose(false);
    }

    protected virtual void Dispose(bool disposing)
    {
      ReleaseAll();
    }
  }
}
