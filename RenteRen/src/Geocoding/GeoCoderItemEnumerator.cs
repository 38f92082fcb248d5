/*
 * Enumerates geocoder results held in a native vector. It exposes the current item, its
 * GeoAdminPath and a flag that marks a new path.
 */
namespace RenteRen.Geocoding
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;

    public sealed partial class GeoCoderItemEnumerator : Object, IEnumerator, IDisposable
    {
        bool mFromUnicode;
        bool mIsNewGeoPath;
        uint mItemIndex;
        unsafe CBVector* mItems;
        GeoCoder mGeoCoder;
        GeoAdminPath mGeoPath;
        GeoCoderItem mGeoItem;

        public object Current
        {
            get
            {
                // Throws InvalidOperationException while mGeoItem is null rather than returning
                // null.
                if (this.mGeoItem == null)
                {
                    throw new InvalidOperationException();
                }
                return this.mGeoItem;
            }
        }
        public bool IsNewGeoPath
        {
            // Returned as a one-byte Boolean across interop.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.mIsNewGeoPath;
            }
        }
        public GeoAdminPath CurrentGeoPath
        {
            get
            {
                return this.mGeoPath;
            }
        }
        protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if( disposing )
            {
                native_dispose();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
