/*
 * Declares the callback types that native code can call through function pointers. Each one uses
 * the cdecl calling convention. The delegates that return bool marshal the result as a single
 * unsigned byte, so native code reads a one-byte boolean. Every delegate also carries an IntPtr
 * user-data argument for caller context.
 */
using System;
using System.Runtime.InteropServices;

namespace RenteRen
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal delegate bool AttributeDelegate(ushort inAttCode, IntPtr inUserData);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal delegate bool ClassIDAndFormDelegate(IntPtr inUserData, uint inClassID, byte geoType);

    /// <summary>
    /// Returns an int, so it has no one-byte boolean marshaling.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int ClassIDComparerDelegate(uint classID1, uint classID2, IntPtr inUserData);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal delegate bool ClassIDDelegate(uint inClassID, IntPtr inUserData);

    /// <summary>
    /// Marked unsafe because it takes a raw pointer to a native struct.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe delegate bool MatchAttributeDelegate(TB_MATCH_ATT_DATA* inMatchData, IntPtr inUserData);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe delegate bool SVSDelegate(IntPtr inUserData, CBSVS* inSVS);
}
