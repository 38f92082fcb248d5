// Stand-in for the native C++ map engine behind the RenteRen wrapper: the flat functions that the
// wrapper calls (module functions, the C runtime's memcmp and the platform allocator). No engine
// is present: queries answer "nothing", while memory helpers do their work for real.
using System;
using System.Runtime.InteropServices;

public static unsafe class Module1
{
    /// <summary>Version number of this stand-in engine.</summary>
    public const int SDKVersion = 400128;

    public static bool BCheckSDKVersion(int version)
    {
        return version == SDKVersion;
    }

    public static bool BIsLanguageCode(ushort attCode)
    {
        return false;
    }

    public static void CopyConstructCBDateTime(void* pThis, void* source)
    {
        *(long*)pThis = *(long*)source;
    }

    public static void DestructCBDateTime(void* pThis)
    {
    }

    /// <summary>Side of the road location.</summary>
    public static int wv(CBGeoRoadLocation* roadLoc)
    {
        return roadLoc->side;
    }

    /// <summary>Form of the road location: none here.</summary>
    public static CBForm* wt(CBGeoRoadLocation* roadLoc)
    {
        return null;
    }

    /// <summary>Class ID of a form: none here.</summary>
    public static uint vv(CBForm* form)
    {
        return 0;
    }

    /// <summary>Angle of the road location.</summary>
    public static short wy(CBGeoRoadLocation* roadLoc)
    {
        return roadLoc->angle;
    }

    /// <summary>Device context of a view: none here.</summary>
    public static HDC__* uc(CBView* view)
    {
        return null;
    }

    /// <summary>Copies nothing, as no view draws anything.</summary>
    public static int BitBlt(HDC__* hdc, int x, int y, int cx, int cy, HDC__* hdcSrc, int x1, int y1, uint rop)
    {
        return 0;
    }
}

public static unsafe class JALMEVIK
{
    public static int memcmp(void* buf1, void* buf2, long size)
    {
        byte* b1 = (byte*)buf1;
        byte* b2 = (byte*)buf2;
        for (long i = 0; i < size; i++)
        {
            if (b1[i] != b2[i])
                return b1[i] < b2[i] ? -1 : 1;
        }
        return 0;
    }

    public static int ClipZone_IsRectangle(CBClipZone* clipZone)
    {
        return 0;
    }

    public static void ClipZone_Free(CBClipZone* clipZone)
    {
    }
}

namespace Platform
{
    /// <summary>Native memory of the engine, taken from the process heap.</summary>
    public static unsafe class M
    {
        public static void* alloc(long size)
        {
            return Marshal.AllocHGlobal(new IntPtr(size)).ToPointer();
        }

        public static void free(void* p)
        {
            Marshal.FreeHGlobal(new IntPtr(p));
        }

        public static void free(void* p, long size)
        {
            Marshal.FreeHGlobal(new IntPtr(p));
        }
    }
}
