/*
 * Creates a COM object for a given class id, first through the class's licensing factory and, if
 * that fails, through the plain .NET activator. Create is the entry point; it calls
 * CreateLicensedInstance and, only when that throws, CreateUsingActivator.
 */
using Obnevio.DistributedProcessing.Common;
using System;
using System.Runtime.InteropServices;

namespace Obnevio.DistributedProcessing.Common.ComUtilities
{
  public class LicensedComObjectFactory
  {
    /// <summary>
    /// Interface id requested from CoGetClassObject, so the returned class object can be cast to
    /// IClassFactory2.
    /// </summary>
    private static readonly Guid IClassFactory2IID = new Guid(2979443343U, (ushort) 47796, (ushort) 4122, (byte) 182, (byte) 156, (byte) 0, (byte) 170, (byte) 0, (byte) 52, (byte) 29, (byte) 7);
    private const string LicenseKey = "<license-key>";

    /// <summary>
    /// When both attempts fail, the exception from the licensed attempt is rethrown and the
    /// activator's exception is discarded.
    /// </summary>
    public static TInterface Create<TInterface>(Guid clsid, Guid iid)
    {
      Exception exception = null;
      try
      {
        return LicensedComObjectFactory.CreateLicensedInstance<TInterface>(clsid, iid);
      }
      catch (Exception ex)
      {
        exception = ex;
      }
      try
      {
        return LicensedComObjectFactory.CreateUsingActivator<TInterface>(clsid);
      }
      catch (Exception)
      {
        throw exception;
      }
    }

    private static TInterface CreateLicensedInstance<TInterface>(Guid clsid, Guid iid)
    {
      // A null class object is turned into a COMException that names the class id.
      IClassFactory2 factory = (IClassFactory2) NativeMethods.CoGetClassObject(clsid, NativeMethods.CLSCTX.ALL, IntPtr.Zero, LicensedComObjectFactory.IClassFactory2IID);
      if (factory == null)
        throw new COMException(string.Format("Creating IClassFactory2 with CLSID, \"{0}\", failed.", (object) clsid));
      try
      {
        // The class object is released in the finally block whether or not instance creation
        // succeeds; the created instance itself is returned to the caller.
        return (TInterface) factory.CreateInstanceLic(null, null, iid, LicenseKey);
      }
      finally
      {
        Marshal.ReleaseComObject(factory);
      }
    }

    private static TInterface CreateUsingActivator<TInterface>(Guid clsid)
    {
      return (TInterface) Activator.CreateInstance(Type.GetTypeFromCLSID(clsid, true));
    }

    private static Guid GetCLSIDFromProgId(string progId)
    {
      Guid clsid;
      // A nonzero result from CLSIDFromProgID is thrown as a COMException that carries that error
      // code.
      int error = NativeMethods.CLSIDFromProgID(progId, out clsid);
      if (error != 0)
        throw new COMException(string.Format("Getting the CLSID from ProgID, \"{0}\", failed with an error code of {1}.", (object) progId, (object) error), error);
      return clsid;
    }
  }
}
