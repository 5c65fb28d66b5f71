using System;
using System.Runtime.InteropServices;
using Obnevio.UI;
namespace Obnevio.Project
{
    public static class ObnevioActivator
    {
        /// <summary>
        /// The IID of IUnknown, so CreateInstanceLic returns the base COM interface.
        /// </summary>
        static Guid interfaceIdofIUnknown = new Guid("{00000000-0000-0000-C000-000000000046}");

        #region GetObject(Guid requestedObject, string key)
        /// <summary>
        /// Returns a CoClass instance without reinterpreting the return value as a value type.
        /// </summary>
        /// <param name="requestedObject">The identifier of the object being requested.</param>
        /// <param name="key">A key to provide license to unlicensed Obnevio components.</param>
        /// <returns>An initialized instance of the object.</returns>
        /// <remarks>
        /// If no key is given or no licensing class factory can be obtained, the instance
        /// is created without the license key.
        /// </remarks>
        /// <seealso cref="GetObject(string, string)" />
        /// <seealso cref="GetObject(Guid)" />
        public static object GetObject(Guid requestedObject, String key)
        {
            Guid guidClassFactory = typeof(IClassFactory2).GUID;
            object activatedLFObj;

            String str = String.Empty;

            if (!String.IsNullOrEmpty(key))
                str = key;

            IntPtr unknown;
            unknown = new IntPtr();

            IClassFactory2 cf2 = null;

            // The licensed path is tried only when a key is given. Any failure to get
            // IClassFactory2 falls back to plain creation.
            if (!String.IsNullOrEmpty(key))
            {
                try
                {
                    cf2 = NativeMethods.CoGetClassObject(requestedObject, NativeMethods.CLSCTX.CLSCTX_ALL, unknown, guidClassFactory) as IClassFactory2;
                }
                catch (Exception)
                {
                    cf2 = null;
                }
            }
            if (cf2 == null)
            {
                // Throws if the CLSID is not registered.
                return Activator.CreateInstance(Type.GetTypeFromCLSID(requestedObject));
            }
            else
            {
                // Licensing errors from CreateInstanceLic are not caught and reach the caller.
                cf2.CreateInstanceLic(null, null, ref interfaceIdofIUnknown, str, out activatedLFObj);
                return activatedLFObj;
            }
        }

        #endregion
        #region GetObjectByID(Guid requestedObject)
        /// <summary>
        /// Returns an instance of the COM class with the specified CLSID.
        /// </summary>
        /// <param name="requestedObject">The CLSID of the class to instantiate.</param>
        /// <returns>An instance of the type whose GUID is passed in.</returns>
        public static object GetObject(Guid requestedObject)
        {
            return GetObject(requestedObject, null);
        }
        #endregion
        #region GetObject(string progId, string licenseKey)
        public static object GetObject(String progId, String licenseKey)
        {
            // An unknown ProgID makes GetTypeFromProgID return null here, and the next line
            // throws.
            Type coClassType = Type.GetTypeFromProgID(progId);

            return GetObject(coClassType.GUID, licenseKey);
        }
        #endregion
        #region GetObject(string progId)
        public static object GetObject(String progId)
        {
            return GetObject(progId, null);
        }
        #endregion

        [ComImport]
        [Guid("B196B28F-BAB4-101A-B69C-00AA00341D07")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IClassFactory2
        {
            /// <summary>
            /// The methods are declared in vtable order, which COM calls depend on, so they must
            /// not be reordered.
            /// </summary>
            void CreateInstance([In, MarshalAs(UnmanagedType.Interface)] object unused, [In] ref Guid refiid, [Out, MarshalAs(UnmanagedType.LPArray)] object[] ppunk);

            void LockServer(Int32 lockValue);

            void GetLicInfo([Out] IntPtr licInfo);

            void RequestLicKey([In, MarshalAs(UnmanagedType.U4)] Int32 reserved, [Out, MarshalAs(UnmanagedType.LPArray)] string[] licenseKey);

            void CreateInstanceLic([In, MarshalAs(UnmanagedType.Interface)] object outerInterface,
                [In, MarshalAs(UnmanagedType.Interface)] object reserved,
                [In] ref Guid riid, [In, MarshalAs(UnmanagedType.BStr)] string licenseKey,
                [MarshalAs(UnmanagedType.Interface)] out object createdInstance);
        }

    }
}
