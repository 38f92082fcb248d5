/*
 * Declares a cdecl native paint callback that takes raw pointers, plus a managed view-change event
 * handler type.
 */
using System;
using System.Runtime.InteropServices;

namespace RenteRen.Rendering
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate void PaintDelegate(HDC__* inOffscreenDC, tagRECT* inClipRegion, IntPtr inUserData);

    public delegate void ViewChangedHandler(object sender, ViewEventArgs eventArgs);
}
