using System;
using System.Runtime.InteropServices;

namespace Obnevio.OfficePlugin.Connector
{
   /// <summary>
   /// COM licensing class factory; the declaration order of the methods must match the vtable of
   /// the native interface.
   /// </summary>
   [ComImport()]
   [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
   [Guid("B196B28F-BAB4-101A-B69C-00AA00341D07")]
   interface IClassFactory2
   {
      /// <summary>
      /// Purpose:
      /// In general, the CreateInstance method creates an uninitialized instance of the object.
      /// In addition, this method also checks the validity of the supplied license key.
      /// </summary>
      /// <param name="iid">The reference identifier of the interface to be used to communicate with the object.</param>
      /// <returns>The created object. In most cases this value will need to be cast using (type)
      /// to the actual object type rather than the marshalled COM interface type.</returns>
      [return: MarshalAs(UnmanagedType.Interface)]
      object CreateInstance([MarshalAs(UnmanagedType.IUnknown)] object unused, [MarshalAs(UnmanagedType.LPStruct)] System.Guid iid);

      /// <summary>
      /// Purpose:
      /// LockServer determines whether to keep a class object in memory in anticipation of receiving
      /// further requests for that class.You commonly use it for debugging programs in which the class
      /// object runs separately from the rest of the EXE, so that once you instantiate the objects,
      /// you can close and reload the EXE without losing values.
      /// </summary>
      void LockServer([MarshalAs(UnmanagedType.Bool)] bool fLock);

      /// <summary>
      /// This method allows a client to determine whether an object class supports licensing,
      /// and if so, whether the client has permission to create instances by calling
      /// IClassFactory2::CreateInstance. If the client has a valid license (or the class supports
      /// demand-loading but not instance licensing at all), business as usual will continue.
      /// </summary>
      void GetLicInfo(ref LICINFO pLicInfo);

      [return: MarshalAs(UnmanagedType.BStr)]
      string RequestLicKey(uint reserved);

      [return: MarshalAs(UnmanagedType.Interface)]
      object CreateInstanceLic([MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [MarshalAs(UnmanagedType.IUnknown)] object pUnkReserved, [MarshalAs(UnmanagedType.LPStruct)] System.Guid iid, [MarshalAs(UnmanagedType.BStr)] string bstrKey);
   }

   /// <summary>
   /// Field layout is marshalled to the native structure, so fields must not be reordered.
   /// </summary>
   struct LICINFO
   {
      private int cbLicInfo;
      [MarshalAs(UnmanagedType.Bool)]
      private bool fRuntimeKeyAvail;
      [MarshalAs(UnmanagedType.Bool)]
      private bool fLicVerified;
   };

   /// <summary>
   /// The numeric values are fixed; code that stores or compares them depends on these numbers.
   /// </summary>
   enum RegistryValueLevel
   {
      Root = 0,
      Public = 1,
      Private = 2
   };

   /// <summary>
   /// Registry access mask bits. Read and Execute share one value, and the WOW64 entries choose
   /// which registry view is used.
   /// </summary>
   public enum RegSAM
   {
      QueryValue = 0x00000001,
      SetValue = 0x00000002,
      CreateSubKey = 0x00000004,
      EnumerateSubKeys = 0x00000008,
      Notify = 0x00000010,
      CreateLink = 0x00000020,
      WOW64_32Key = 0x00000200,
      WOW64_64Key = 0x00000100,
      WOW64_Res = 0x00000300,
      Read = 0x00020019,
      Write = 0x00020006,
      Execute = 0x00020019,
      AllAccess = 0x000F003F,
   }
}
