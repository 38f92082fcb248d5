/*
 * Declares a cdecl native redraw callback that takes view and clip pointers, plus a view-change
 * event handler.
 */
using System;
using System.Runtime.InteropServices;

namespace RenteRen.Rendering.WPF
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate void RedrawDelegate(CBView* inView, TB_2D_RECT* inClipRegion, IntPtr inUserData);

    public delegate void ViewChangedHandler(object sender, ViewEventArgs eventArgs);
}
