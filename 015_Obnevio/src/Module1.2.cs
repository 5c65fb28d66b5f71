/*
 * Keeps the startup and shutdown state for a mixed native and managed module. The static fields
 * are pinned at fixed addresses and reset one by one. A GCHandle, stored as an int at the start of
 * a LanguageSupport block, holds the current load-failure message. hv counts a successful
 * registration in fe, and hr or hs later undo that count. ii and ij keep a nesting count in fx.
 * The two _initatexit methods allocate unmanaged tables of function pointers and store each
 * table's start as an encoded pointer.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using __thread = System.Security.SuppressUnmanagedCodeSecurityAttribute;

using b;

using __WideChar = System.Char;
using GUID = System.Guid;
using PGUID = System.Guid?;
using REFGUID = System.Guid;

internal unsafe partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each static at one address for its whole lifetime, so native
    /// code can hold pointers to it; each of these fields is set back to 0 by one of the reset
    /// methods ha to hg.
    /// </summary>
    [FixedAddressValueType]
    internal static Progress ex = 0;

    [FixedAddressValueType]
    internal static int ez = default(int);

    [FixedAddressValueType]
    internal static Progress fa = 0;

    [FixedAddressValueType]
    internal static int ff = default(int);

    [FixedAddressValueType]
    internal static Progress fg = 0;

    [FixedAddressValueType]
    internal static bool fi = default(bool);

    [FixedAddressValueType]
    internal static Progress fj = 0;

    /// <summary>
    /// Set equal to __onexitbegin_app_domain in _initatexit_app_domain, so a freshly made table
    /// starts empty.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Read by ia as a GCHandle IntPtr, where null means no handle; ib sets it back to null.
    /// </summary>
    [FixedAddressValueType]
    internal static void* fw;

    /// <summary>
    /// Nesting depth kept by ii and ij: ii raises it, and ij calls ig when it falls back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int fx;

    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// Reverses EncodePointer, so the table starts stored by the _initatexit methods must go
    /// through it before being dereferenced.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Used by both _initatexit methods to encode a table's start before it is stored.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    public static extern void* EncodePointer(void* _Ptr);

    /// <summary>
    /// Never returns; hs calls it when cleanup fails, so both the original load failure and the
    /// cleanup failure reach the caller.
    /// </summary>
    internal static void go(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Always throws; hv uses the overload that takes an inner exception.
    /// </summary>
    internal static void gp(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void gp(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// hm passes hr here so it runs when the module is unloaded.
    /// </summary>
    internal static void gq(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Reads the 16 bytes as a uint at offset 0, ushorts at offsets 4 and 6, and single bytes 8 to
    /// 15, in host byte order, matching this Guid constructor's parameters.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe GUID gr(_GUID* guid)
    {
        byte* bytes = (byte*)guid;
        return new System.Guid(*(uint*)bytes,
            *(ushort*)(bytes + 4),
            *(ushort*)(bytes + 6),
            bytes[8],
            bytes[9],
            bytes[10],
            bytes[11],
            bytes[12],
            bytes[13],
            bytes[14],
            bytes[15]);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        // Returns false only for reasons 0 and 1; any other value yields true.
        switch (__scrt_native_dllmain_reason)
        {
            case 0:
            case 1:
                {
                    return false;
                }
        }
        return true;
    }

    [SecuritySafeCritical]
    internal static unsafe int gu(void* cookie)
    {
        // The cookie is ignored and the result is always 0.
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical()]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gx()
    {
        // True if gv() holds and fd is false, or if gw() holds, fk is false and the native startup
        // state is 0.
        return ((byte)((gv() && !fd) || (gw() && !fk && (int)__scrt_current_native_startup_state == 0) ? 1 : 0) != 0);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gy()
    {
        return fb;
    }

    internal static void ha()
    {
        // Each reset method from ha to hg zeroes exactly one pinned field and does nothing else.
        ff = 0;
    }

    internal static void hb()
    {
        ez = 0;
    }

    internal static void hc()
    {
        fi = default(bool);
    }

    internal static void hd()
    {
        fj = 0;
    }

    internal static void he()
    {
        fg = 0;
    }

    internal static void hf()
    {
        ex = 0;
    }

    internal static void hg()
    {
        fa = 0;
    }

    [SecuritySafeCritical]
    internal static unsafe void hi(LanguageSupport* _this)
    {
        // The message is stored in the handle before gz runs, so a later read through hw reports
        // this step.
        hx((GCHandle*)_this, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        gz();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void hm(LanguageSupport* _this)
    {
        // As in hi, the message is set first; the registered handler is hr.
        hx((GCHandle*)_this, "The C++ module failed to load during registration for the unload events.\n");
        gq(hr);
    }

    [SecurityCritical]
    internal static void ho()
    {
        _app_exit_callback();
    }

    [SecurityCritical]
    internal static unsafe int hp(void* cookie)
    {
        // The _cexit branch runs only while fh is set, and clearing fh afterwards keeps a second
        // call from repeating it; the method always returns 0.
        _exit_callback();
        fd = false;
        if (fh)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            fh = false;
        }
        fk = false;
        return 0;
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod()]
    [SecurityCritical()]
    internal static void hr(object A_0, EventArgs A_1)
    {
        // Interlocked.Exchange stores 1 and returns the old value, so only the first call with ff
        // nonzero sees 0 and does the cleanup; later calls do nothing.
        if ((ff != 0) && (System.Threading.Interlocked.Exchange(ref ez, 1) == 0))
        {
            // The zero test is taken at decrement time; ho runs on every path, and hq runs only
            // for the caller that brought fe to 0.
            bool FinalCount = System.Threading.Interlocked.Decrement(ref fe) == 0;
            ho();
            if (FinalCount)
            {
                hq();
            }
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void hs(LanguageSupport* _this, Exception innerException)
    {
        try
        {
            // Same decrement as hr, without the ez guard; any exception from it is rethrown
            // through go together with innerException.
            bool FinalCount = System.Threading.Interlocked.Decrement(ref fe) == 0;
            ho();
            if (FinalCount)
            {
                hq();
            }
        }
        catch (Exception nestedException)
        {
            go(innerException, nestedException);
        }
    }

    [SecurityCritical]
    internal static unsafe LanguageSupport* ht(LanguageSupport* _this)
    {
        // Gives the block a new handle with a null target; hu releases it.
        hz((GCHandle*)_this);
        return _this;
    }

    [SecurityCritical]
    internal static unsafe void hu(LanguageSupport* _this)
    {
        hy((GCHandle*)_this);
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void hv(LanguageSupport* _this)
    {
        // Registered records whether fe was raised, so the catch undoes the count only if it was
        // taken.
        bool Registered = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            hx((GCHandle*)_this, "The C++ module failed to load.\n");
            // The work is done in a finally block of a constrained region, which a thread abort
            // cannot interrupt, so the increment and setting Registered happen together.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref fe);
                Registered = true;
            }
            hn(_this);
        }
        catch (Exception exception)
        {
            if (Registered)
            {
                hs(_this, exception);
            }
            // Throws with whichever message was stored in the handle last, with the caught
            // exception as its inner exception.
            gp(hw((GCHandle*)_this), exception);
        }
    }

    [SecuritySafeCritical]
    internal static unsafe string hw(GCHandle* _this)
    {
        // Takes the int in the first four bytes at _this as a GCHandle value and returns its
        // target as a string; the slot must hold a handle from hz.
        return (string)(System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(int*)_this))).Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe GCHandle* hx(GCHandle* _this, string value)
    {
        // Replaces the handle's target in place and returns the same pointer, so calls can be
        // chained.
        GCHandle h = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(int*)_this));
        h.Target = value;
        return _this;
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static unsafe void hy(GCHandle* _this)
    {
        // After Free the slot is set to 0, so it no longer holds the released handle's value.
        GCHandle h = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(int*)_this));
        h.Free();
        *(int*)_this = 0;
    }

    [DebuggerStepThrough()]
    [SecuritySafeCritical()]
    internal static unsafe GCHandle* hz(GCHandle* _this)
    {
        *(int*)_this = (int)System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(null, System.Runtime.InteropServices.GCHandleType.Normal)).ToPointer();
        return _this;
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static unsafe ValueType ia()
    {
        // Returns the handle boxed as a ValueType, or null when fw is null.
        return (fw != null) ? (ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(fw)) : (ValueType)null;
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static unsafe void ib(object value)
    {
        fw = null;
        ic(value);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static bool ih()
    {
        // True exactly when ie() returns non-null.
        return ((byte)((ie() == null) ? 0 : 1) != 0);
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static void ii()
    {
        // The first call, made while ih is false, calls ib and restarts fx at 0, so fx becomes 1.
        // Example: ii, ii, ij, ij gives fx values 1, 2, 1, 0, and ig runs on the last call.
        if (!ih())
        {
            ib(new object());
            fx = 0;
        }
        fx = fx + 1;
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static void ij()
    {
        fx = fx - 1;
        if (fx == 0)
        {
            ig();
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static bool ik()
    {
        // Raises the nesting count first, then reports ih; il undoes the count.
        ii();
        return ih();
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static void il()
    {
        ij();
    }

    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static unsafe int _initatexit_m()
    {
        bool Enabled = true;
        int Result = 0;
        if (ik() == Enabled)
        {
            // Allocates a 128-byte block, stores its encoded start in both fu and fy, and stores
            // 32 in fv. Returns 1 if ik reported true, otherwise 0 with nothing allocated.
            IntPtr Allocation = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            fu = (delegate*<void>*)EncodePointer(Allocation.ToPointer());
            fy = fu;
            fv = 32;
            Result = 1;
        }
        return Result;
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static unsafe int _initatexit_app_domain()
    {
        bool Enabled = true;
        // Begin and end point to the same encoded block, with a size of 32. Unlike _initatexit_m,
        // it returns 1 even when nothing was allocated.
        if (ik() == Enabled)
        {
            IntPtr Allocation = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(Allocation.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32;
        }
        return 1;
    }

    [DebuggerStepThrough()]
    internal static ModuleHandle im()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static unsafe delegate*<void*> io(delegate*<void*> methodToken)
    {
        // The pointer value is used as a metadata token, resolved to a method in this module, and
        // returned as that method's native entry point.
        RuntimeMethodHandle Handle = im().ResolveMethodHandle((int)methodToken);
        IntPtr Value = Handle.GetFunctionPointer();
        return (delegate*<void*>)Value.ToPointer();
    }
}
