/*
 * Keeps a View reachable through a normal GCHandle so its IntPtr form can be handed to native
 * drawing code and turned back into the view later. Dispose frees the handle.
 */
namespace RenteRen.Rendering
{
    using System;
    using System.Runtime.InteropServices;
    internal class PaintProxyCbk : IDisposable
    {
        internal IntPtr mHandle;
        public PaintProxyCbk(View view)
        {
            IntPtr handle;
            mHandle = handle = GCHandle.ToIntPtr(GCHandle.Alloc(view));
        }
        void uninit()
        {
            // Frees the handle once and zeroes it, so a second Dispose does nothing and
            // GetSafeHandle then returns IntPtr.Zero.
            if (this.mHandle != IntPtr.Zero)
            {
                GCHandle handle = (GCHandle) this.mHandle;
                handle.Free();
                this.mHandle = IntPtr.Zero;
            }
        }
        public IntPtr GetSafeHandle()
        {
            IntPtr handle;
            handle = this.mHandle;
            return handle;
        }

        #region IDisposable Members

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if( disposing )
            {
                this.uninit();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
