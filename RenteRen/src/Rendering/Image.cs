/*
 * Wraps a native raster image pointer and releases it when disposed. The internal constructor
 * adopts an existing native image, so this wrapper takes over releasing it. The public constructor
 * starts empty, with a null pointer.
 */
using System;
using System.Runtime.InteropServices;
using RenteRenCs;
using RenteRen.Utils.WPF;

namespace RenteRen.Rendering
{
    //******************************************************************
    // Image: The Image class is used to create and manipulate images 
    // (raster data).
    //******************************************************************

    public partial class Image : IDisposable, ICloneable
    {
        internal unsafe RenteRenCs.CBImage* mImg;
        internal unsafe Image(RenteRenCs.CBImage* inImage)
        {
            mImg = inImage;
        }

        public unsafe Image()
        {
            mImg = null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Load(string filename)
        {
            // Loads with ColorDef.Undefined as the colour definition.
            return Load(filename, ColorDef.Undefined);
        }

        internal unsafe CBImage* getNativeObject()
        {
            // Returns the stored pointer, which is null for an image from the public constructor
            // and is released once this image is disposed.
            return mImg;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                unsafe
                {
                    // Dispose managed resources.
                    if (mImg != null)
                    {
                        RenteRen.Utils.WPF.Utils.ReleaseMemory(mImg, 9, null);
                        mImg = null;
                    }
                }
            }
        }

        public void Dispose()
        {
            // This object will be cleaned up by the Dispose method
            Dispose(true);
            // Take yourself off the Finalization queue
            GC.SuppressFinalize(this);
        }
    }
}
