/*
 * Wraps native ICU objects held through Ptr handles: Formattable exposes a native formattable
 * value's type and typed contents, and StringEnumerator exposes the current string of a native
 * string enumeration. Each accessor reads or writes through a static ICU62PInvoke call on the
 * stored pointer and then calls GC.KeepAlive, so the wrapper stays reachable until the native call
 * has returned. Both types release their native side through __uFinalize and ReleaseUnmanaged when
 * Dispose is called, and Dispose then suppresses finalization.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.I18n
{
    public sealed partial class Formattable : IDisposable
    {
        /// <summary>
        /// Stores the given native pointer as it is; every later property call, Ref and Dispose act
        /// on that same pointer.
        /// </summary>
        unsafe internal Formattable(Ptr<ICU62PInvoke.Formattable> pF) { m_pF = pF; }

        private unsafe void __uFinalize()
        {
            // Hands all cleanup to ReleaseUnmanaged; both Dispose overloads reach the native
            // release only through this method.
            ReleaseUnmanaged();
        }

        public unsafe I18nType Type
        {
            get
            {
                ICU62PInvoke.Formattable.Type retVal = ICU62PInvoke.Formattable.getType(m_pF);
                // Keeps this wrapper reachable until the native call has returned, so it can't be
                // collected while m_pF is in use; every accessor below repeats this after its
                // call.
                GC.KeepAlive(this);
                return (I18nType)retVal;
            }
        }

        public unsafe bool IsNumeric
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                System.Boolean retVal;
                // The native call returns an integer flag; any nonzero value maps to true and zero
                // maps to false.
                if (ICU62PInvoke.Formattable.isNumeric(m_pF) != 0)
                    retVal = true;
                else
                    retVal = false;
                GC.KeepAlive(this);
                return retVal;
            }
        }


        public unsafe double Double
        {
            get
            {
                System.Double retVal = ICU62PInvoke.Formattable.getDouble(m_pF);
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                ICU62PInvoke.Formattable.setDouble(m_pF, value);
                GC.KeepAlive(this);
            }
        }

        public unsafe int Int32
        {
            get
            {
                // The 32-bit property goes through the native getLong/setLong pair, while Int64
                // uses getInt64/setInt64.
                System.Int32 retVal = ICU62PInvoke.Formattable.getLong(m_pF);
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                ICU62PInvoke.Formattable.setLong(m_pF, value);
                GC.KeepAlive(this);
            }
        }

        public unsafe long Int64
        {
            get
            {
                System.Int64 retVal = ICU62PInvoke.Formattable.getInt64(m_pF);
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                ICU62PInvoke.Formattable.setInt64(m_pF, value);
                GC.KeepAlive(this);
            }
        }

        public unsafe DateTime DateTime
        {
            get
            {
                // The native date value is converted to and from System.DateTime by
                // TimeZone.UDateToDateTime and TimeZone.DateTimeToUDate.
                System.DateTime retVal = TimeZone.UDateToDateTime(ICU62PInvoke.Formattable.getDate(m_pF));
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                ICU62PInvoke.Formattable.setDate(m_pF, TimeZone.DateTimeToUDate(value));
                GC.KeepAlive(this);
            }
        }

#pragma warning disable 1591
        unsafe internal Ptr<ICU62PInvoke.Formattable> Ref()
#pragma warning restore 1591
        {
            // Returns the stored pointer unchanged and without a KeepAlive, so the caller has to
            // keep this wrapper alive for as long as it uses the pointer.
            return m_pF;
        }
        #region private fields
        private unsafe Ptr<ICU62PInvoke.Formattable> m_pF;
        #endregion

        #region IDisposable members

        /// <summary>
        /// The disposing flag is ignored: the native side is released the same way whichever path
        /// calls this.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            //Dispose unmanaged resources now
            __uFinalize();
        }

        public void Dispose()
        {
            Dispose(true);
            // Called after the release, so the runtime does not finalize this object afterwards.
            GC.SuppressFinalize(this);
        }
        #endregion    
    }

    internal partial class StringEnumerator : System.Collections.IEnumerator, System.Collections.Generic.IEnumerator<string>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        unsafe public StringEnumerator(Ptr<ICU62PInvoke.StringEnumeration> senum)
            : base()
        {
            m_pSEnum = senum;
            // m_pStr starts as a zero pointer, and Current returns null for as long as it stays
            // zero.
            m_pStr = new Ptr<ICU62PInvoke.UnicodeString>(System.IntPtr.Zero);
        }

        private void __uFinalize()
        {
            ReleaseUnmanaged();
        }

        //=========================================================================
        // Implementation of IEnumerator interface (read-only iteration)
        //=========================================================================

        #region IEnumerator Members
        /// <summary>
        /// Returns the current string of the iteration
        /// </summary>
        public virtual unsafe string Current
        {
            get
            {
                if (m_pStr.Ptr == System.IntPtr.Zero)
                    return null;
                // A bogus native string yields an empty string rather than null, which keeps it
                // distinct from the unset-pointer case.
                System.Boolean isBogus = ICU62PInvoke.UnicodeString.isBogus(m_pStr);
                if (isBogus == true)
                {
                    GC.KeepAlive(this);
                    return string.Empty;
                }
                // The String(char*, int, int) constructor copies the characters, so the result no
                // longer depends on the native buffer; for a native string of length 3 it copies
                // indices 0 to 2.
                string value = new System.String(ICU62PInvoke.UnicodeString.getTerminatedBuffer(m_pStr), 0, ICU62PInvoke.UnicodeString.length(m_pStr));
                GC.KeepAlive(this);
                return value;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            // Forwards to the typed Current, so both interfaces return the same value, null
            // included.
            get { return this.Current; }
        }
        #endregion
        #region IDisposable members

        /// <summary>
        /// Releases the native resources held by this enumerator.
        /// The parameter 'disposing' tells whether Dispose() or the finalizer called this method.
        /// </summary>
        /// <param name="disposing"></param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            //Dispose unmanaged resources now
            __uFinalize();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region MembersPrivate
        unsafe private Ptr<ICU62PInvoke.StringEnumeration> m_pSEnum;
        unsafe private Ptr<ICU62PInvoke.UnicodeString> m_pStr;
        #endregion MembersPrivate


    }
}
