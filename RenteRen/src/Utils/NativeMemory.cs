/*
 * Conversions between managed strings and native C strings (ANSI or UTF-8), and release of the
 * native memory that the wrapper allocates.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RenteRen
{
    internal partial class StrConv
    {
        /// <summary>
        /// A negative length reads up to the terminating zero.
        /// </summary>
        internal static unsafe string ToManaged(sbyte* natStr, int length, bool fromUTF8)
        {
            if (natStr == null)
                return null;
            if (length < 0)
            {
                length = 0;
                while (natStr[length] != 0)
                    length++;
            }
            return new string(natStr, 0, length, fromUTF8 ? Encoding.UTF8 : Encoding.Default);
        }

        /// <summary>
        /// Returns a zero-terminated copy of at least minLength bytes, to be freed by
        /// MemoryUtil.Dispose; null gives null.
        /// </summary>
        internal static unsafe sbyte* ToNative(string str, int minLength, bool toUTF8)
        {
            if (str == null)
                return null;
            byte[] bytes = (toUTF8 ? Encoding.UTF8 : Encoding.Default).GetBytes(str);
            int size = Math.Max(bytes.Length, minLength) + 1;
            sbyte* natStr = (sbyte*)Platform.M.alloc(size);
            Marshal.Copy(bytes, 0, new IntPtr(natStr), bytes.Length);
            for (int i = bytes.Length; i < size; i++)
                natStr[i] = 0;
            return natStr;
        }
    }

    internal static class MemoryUtil
    {
        internal static unsafe void Dispose(sbyte* natStr)
        {
            Platform.M.free(natStr);
        }
    }
}

namespace RenteRen.Utils.WPF
{
    internal static class Utils
    {
        /// <summary>
        /// Frees a native object or array of the given kind (or size); a null pointer is left alone.
        /// </summary>
        internal static unsafe void ReleaseMemory(void* p, int kind, int? tag)
        {
            if (p != null)
                Platform.M.free(p);
        }
    }
}
