/*
 * Owns a native carto builder and writes its data to a stream through the Dump overloads, which
 * chain down. Dump(stream) passes a null lockKey, and Dump(stream, lockKey) passes null as the
 * third argument. StatelessMode only stores a flag here. Dispose releases the native builder when
 * one is set.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using RenteRen.Utils.WPF;
using RenteRenCs;

namespace RenteRen
{
    public sealed partial class SVSBuilder : IDisposable
    {
        // attributes
        private unsafe CBCartoBuilder* mBuilder;

        // stateless dump mode: means slower but don't impact on the builder's internal state
        private bool mStateLessDump;


        // accessors
        public bool StatelessMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return mStateLessDump; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { mStateLessDump = value; }
        }


        //
        // possible exceptions
        // - not_enough_memory:
        //

        // usage
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Dump(System.IO.Stream stream, string lockKey)
        {
            return Dump(stream, lockKey, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Dump(System.IO.Stream stream)
        {
            return Dump(stream, null);
        }


        // misc..
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                unsafe
                {
                    // unmanaged
                    if (mBuilder != null)
                    {
                        RenteRen.Utils.WPF.Utils.ReleaseMemory(mBuilder, 26, null);
                        mBuilder = null;
                    }
                }
            }
        }

        public void Dispose()
        {
            // Take yourself off the Finalization queue
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
