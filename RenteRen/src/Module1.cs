/*
 * Holds static state and helpers used while a C++ module loads into and unloads from the runtime.
 * im stores a failure message in a GC handle kept in the first 8 bytes of a LanguageSupport block
 * (set up by ik, read by ir, released by il), counts itself in fw, and on an exception unwinds
 * through ij and rethrows as ModuleLoadException. Unloading runs through ii, which passes its
 * guard once per reset of fo, and ig, which also calls _cexit. A counter in gj, raised by iz and
 * lowered by ja, decides when iu receives a fresh object and when ix runs. The two _initatexit
 * methods allocate encoded exit lists, and small wrappers call a native entry point on a pointer
 * and optionally pass it to delete.
 */
using b;
using b.Progress;
using RenteRen;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal unsafe partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each of these static fields at one address for the life of the
    /// app domain, so native code can hold pointers to them.
    /// </summary>
    [FixedAddressValueType]
    internal static State fd;

    [FixedAddressValueType]
    internal static bool ff;

    [FixedAddressValueType]
    internal static State fi;

    [FixedAddressValueType]
    internal static State fl;

    [FixedAddressValueType]
    internal static int fo;

    [FixedAddressValueType]
    internal static int fq;

    [FixedAddressValueType]
    internal static State ft;

    /// <summary>
    /// Set to 32 by _initatexit_app_domain, matching its 256-byte buffer at 8 bytes per function
    /// pointer.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    /// <summary>
    /// Begin and end are stored as values returned by EncodePointer, so they must be decoded before
    /// being used as addresses.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;

    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Count of iz calls not yet matched by ja.
    /// </summary>
    [FixedAddressValueType]
    internal static int gj;

    /// <summary>
    /// Raw value of a GC handle, or null; iu sets it to null, and it() turns a non-null value back
    /// into a GCHandle.
    /// </summary>
    [FixedAddressValueType]
    internal static void* gk;

    /// <summary>
    /// Windows API that encodes a pointer value; it is applied to each freshly allocated exit-list
    /// buffer.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* EncodePointer(void* Ptr);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??3@YAXPAX@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void delete(void* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1CBClipZone@@UEAA@XZ", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void jo(CBClipZone* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1CBTripOptimizer@@UEAA@XZ", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void mw(CBTripOptimizer* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1CBDateTime@@UEAA@XZ", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void na(CBDateTime* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1CBFleetMgr@@UEAA@XZ", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void qm(CBFleetMgr* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1CBImage@@UEAA@XZ", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void sz(CBImage* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?InitializeImage@CBAddressLocator@@QEAA_NPEBDHHHHH@Z", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void ul(CBAddressLocator* p0, char* p1);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1CBGeoDecoder@@UEAA@XZ", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void wa(CBGeoDecoder* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1CBPlanner@@UEAA@XZ", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void xt(CBPlanner* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1CBRoadNetwork@@UEAA@XZ", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void yr(CBRoadNetwork* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1CBRouteSheet@@UEAA@XZ", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void zk(CBRouteSheet* p0);

    [DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit", SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    /// <summary>
    /// Calls the native entry point on e, then frees e through delete only when bit 0 of t is set:
    /// t = 1 or 3 frees, t = 0 or 2 does not. The same pointer value is returned either way, and gn
    /// through hc repeat this pattern for other pointer types.
    /// </summary>
    internal static void* gm(CBClipZone* e, uint t)
    {
        jo(e);
        if ((t & 1) != 0)
        {
            delete(e);
        }
        return e;
    }

    internal static void* gn(CBTripOptimizer* e, uint t)
    {
        mw(e);
        if ((t & 1) != 0)
        {
            delete(e);
        }
        return e;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool go(void* inUserData, char* inSvsFileName, char* inLoadSaveFileName, [MarshalAs(UnmanagedType.U1)] bool inDoSave, [MarshalAs(UnmanagedType.U1)] bool inFileExists)
    {
        // The result depends only on inDoSave: false yields true, and true yields false.
        bool result = ((!inDoSave) ? true : false);
        return result;
    }

    internal static void* gr(CBFleetMgr* e, uint t)
    {
        qm(e);
        if ((t & 1) != 0)
        {
            delete(e);
        }
        return e;
    }

    internal static void* gt(CBImage* e, uint t)
    {
        sz(e);
        if ((t & 1) != 0)
        {
            delete(e);
        }
        return e;
    }

    internal static void* gv(CBGeoDecoder* e, uint t)
    {
        wa(e);
        if ((t & 1) != 0)
        {
            delete(e);
        }
        return e;
    }

    internal static void* gx(CBDateTime* e, uint t)
    {
        na(e);
        if ((t & 1) != 0)
        {
            delete(e);
        }
        return e;
    }

    internal static void* gy(CBPlanner* e, uint t)
    {
        xt(e);
        if ((t & 1) != 0)
        {
            delete(e);
        }
        return e;
    }

    internal static void* gz(CBRoadNetwork* e, uint t)
    {
        yr(e);
        if ((t & 1) != 0)
        {
            delete(e);
        }
        return e;
    }

    internal static void* hc(CBRouteSheet* e, uint t)
    {
        zk(e);
        if ((t & 1) != 0)
        {
            delete(e);
        }
        return e;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool hd()
    {
        // Returns true when the dllmain reason equals uint.MaxValue, or when the vcclrit reason
        // does not; otherwise true only for a dllmain reason other than 0 and 1. Example: a
        // vcclrit reason of uint.MaxValue with a dllmain reason of 1 gives false.
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    internal static void he(Exception innerException, Exception nestedException)
    {
        // Always throws, carrying both the exception that started the failure and the one raised
        // while handling it; ij calls this when its cleanup fails.
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void hf(string errorMessage)
    {
        // Both overloads always throw, so code after a call to hf never runs.
        throw new ModuleLoadException(errorMessage);
    }

    internal static void hf(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    internal static void hg(EventHandler handler)
    {
        // ic registers ii through this method.
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [SecuritySafeCritical]
    internal static int hk(void* cookie)
    {
        // Returns 0 whatever cookie points to.
        GC.KeepAlive(2147483647);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool hn()
    {
        // True when hl() holds and fs is false, or when hm() holds, fv is false and
        // __native_startup_state is 0.
        if ((hl() && !fs) || (hm() && !fv && (int)__native_startup_state == 0))
        {
            return true;
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ho()
    {
        return fu;
    }

    internal static void hq()
    {
        // hq through hw each set one field back to zero, false or State.None; resetting fo in hr
        // lets ii run its cleanup again.
        fq = 0;
    }

    internal static void hr()
    {
        fo = 0;
    }

    internal static void hs()
    {
        ff = false;
    }

    internal static void ht()
    {
        fd = State.None;
    }

    internal static void hu()
    {
        fl = State.None;
    }

    internal static void hv()
    {
        ft = State.None;
    }

    internal static void hw()
    {
        fi = State.None;
    }

    [SecurityCritical]
    internal static void hy(LanguageSupport* e)
    {
        // The message is stored in e's handle before hp runs, so if hp throws, a later ir(e), as
        // in im's catch, reports this step.
        iq((af*)(e), "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        hp();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ic(LanguageSupport* e)
    {
        iq((af*)(e), "The C++ module failed to load during registration for the unload events.\n");
        // The message set just before describes a failure of this registration, which makes ii a
        // handler.
        hg(ii);
    }

    [SecurityCritical]
    internal static void ie()
    {
        // ii and ij both reach _app_exit_callback through here after lowering fw.
        _app_exit_callback();
    }

    [SecurityCritical]
    internal static int ig(void* cookie)
    {
        // Runs _exit_callback first, then clears fs. _cexit runs and the startup state is reset
        // only while fz is set, and clearing fz keeps that part from repeating until fz is set
        // again.
        _exit_callback();
        fs = false;
        if (fz)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            fz = false;
        }
        fv = false;
        return 0;
    }

    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    internal static void ii(object source, EventArgs arguments)
    {
        // Interlocked.Exchange leaves 1 in fo and returns the old value, so with fq nonzero only
        // the first caller since fo was last 0 proceeds; later calls return at once.
        if (fq != 0 && Interlocked.Exchange(ref fo, 1) == 0)
        {
            // fw is lowered before the exit callback runs, and ih follows only for the caller that
            // brings fw to 0; for example, fw at 1 becomes 0, and ih runs after ie.
            bool flag = Interlocked.Decrement(ref fw) == 0;
            ie();
            if (flag)
            {
                ih();
            }
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void ij(LanguageSupport* e, Exception innerException)
    {
        try
        {
            // Undoes the fw increment that im made before its failure; this runs inside im's
            // catch.
            bool flag = Interlocked.Decrement(ref fw) == 0;
            ie();
            if (flag)
            {
                ih();
            }
        }
        catch (Exception nestedException)
        {
            // A failure during cleanup is reported together with the original load exception; the
            // untyped catch covers thrown objects that do not derive from Exception and passes
            // null in their place.
            he(innerException, nestedException);
        }
        catch
        {
            he(innerException, null);
        }
    }

    [SecurityCritical]
    internal static LanguageSupport* ik(LanguageSupport* e)
    {
        // Allocates a GC handle with no target and writes its value into the first 8 bytes at e;
        // iq and ir read that slot, so ik must run before them and il after.
        io((af*)(e));
        return e;
    }

    [SecurityCritical]
    internal static void il(LanguageSupport* e)
    {
        // Frees the handle and zeroes the slot, so the stored value no longer names a freed
        // handle.
        ip((af*)(e));
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void im(LanguageSupport* e)
    {
        bool flag = false;
        // The empty try with its work in finally forms a constrained region, so an asynchronous
        // abort cannot split fw's increment from setting flag; the catch undoes the increment only
        // if it happened.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The catch reads the handle's text at the time of the throw, so any later iq on e
            // changes the reported message.
            iq((af*)(e), "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref fw);
                flag = true;
            }
            id(e);
        }
        catch (Exception innerException)
        {
            if (flag)
            {
                // ij runs before hf because hf always throws; if ij itself throws, he's exception
                // takes the place of the ModuleLoadException.
                ij(e, innerException);
            }
            hf(ir((af*)(e)), innerException);
        }
        catch
        {
            if (flag)
            {
                ij(e, null);
            }
            hf(ir((af*)(e)), null);
        }
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static af* io(af* e)
    {
        *(long*)e = (long)((IntPtr)GCHandle.Alloc(null)).ToPointer();
        return e;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ip(af* e)
    {
        // Rebuilds the GCHandle from the 8-byte value that io stored at e.
        GCHandle gCHandle = (GCHandle)new IntPtr(*(long*)e);
        gCHandle.Free();
        *(long*)e = 0L;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static af* iq(af* e, string t)
    {
        GCHandle gCHandle = (GCHandle)new IntPtr(*(long*)e);
        // Replaces only the handle's target; the handle and the slot at e stay the same.
        gCHandle.Target = t;
        return e;
    }

    [SecuritySafeCritical]
    internal static string ir(af* e)
    {
        GCHandle gCHandle = (GCHandle)new IntPtr(*(long*)e);
        // The cast to string gives null while no message has been set since io.
        return (string)gCHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static ValueType it()
    {
        if (gk != null)
        {
            // The stored value is rebuilt into a GCHandle and returned boxed; a null gk gives null
            // instead.
            return (ValueType)GCHandle.FromIntPtr(new IntPtr(gk));
        }
        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void iu(object value)
    {
        // gk is cleared before iv receives the value.
        gk = null;
        iv(value);
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool iy()
    {
        return ((iw() != null) ? true : false);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void iz()
    {
        // When iy() is false, a new object goes to iu and the count restarts at 0, so this call
        // leaves gj at 1; otherwise gj simply rises by one. Two calls from the empty state leave
        // gj at 2.
        if (!iy())
        {
            iu(new object());
            gj = 0;
        }
        gj++;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ja()
    {
        // ix runs when the count falls to 0; after two iz calls, the second ja reaches 0.
        gj--;
        if (gj == 0)
        {
            ix();
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static bool jb()
    {
        // Raises the count through iz, then reports whether iw() now returns non-null.
        iz();
        return iy();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void jc()
    {
        // Lowers the count, pairing with jb.
        ja();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        // The buffer is made and 1 returned only when jb() succeeds; otherwise the result stays 0
        // and gh, gi and gg keep their old values.
        if (jb() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            // 256 bytes hold 32 entries of 8-byte function pointers, the value stored in gg; gi
            // starts equal to gh, so the list starts with no entries.
            gh = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            gi = gh;
            gg = 32uL;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static int _initatexit_app_domain()
    {
        bool flag = true;
        // Unlike _initatexit_m, this returns 1 even when jb() is false and nothing is allocated.
        if (jb() == flag)
        {
            IntPtr intPtr = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle jd()
    {
        // ThisModule's module supplies the handle, so je resolves tokens against that module.
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static delegate*<void*> je(delegate*<void*> methodToken)
    {
        // The pointer's numeric value is treated as a metadata token, resolved to a method in
        // jd()'s module, and that method's native entry address is returned.
        return (delegate*<void*>)jd().ResolveMethodHandle((int)(IntPtr)methodToken).GetFunctionPointer().ToPointer();
    }
}
