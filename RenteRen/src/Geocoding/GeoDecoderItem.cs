/*
 * Holds one decoded result: an object ID and its attributes. Disposing disposes both and then
 * drops them.
 */
using System;

namespace RenteRen.Geocoding
{
    using System.Runtime.InteropServices;

    public sealed partial class GeoDecoderItem : Object, IDisposable
    {
        internal ObjectID mObjID;
        internal Attribute[] mAttributes;
        public ObjectID ObjectID
        {
            get
            {
                return this.mObjID;
            }
        }
        public Attribute[] Attributes
        {
            get
            {
                return this.mAttributes;
            }
        }
        /// <summary>
        /// Each non-null attribute is disposed before the array is dropped, so after Dispose
        /// Attributes returns null. A second call finds both fields null and does nothing.
        /// </summary>
        void native_dispose()
        {
            uint i;
            if( this.mObjID != null )
            {
                (this.mObjID as IDisposable).Dispose();
                this.mObjID = null;
            }
            if (this.mAttributes != null)
            {
                for( i = 0; i < this.mAttributes.Length; i++)
                {
                    if (this.mAttributes[i] != null)
                    {
                        (this.mAttributes[i] as IDisposable).Dispose();
                    }
                }
                this.mAttributes = null;
            }
        }
        internal GeoDecoderItem(ObjectID objectID, Attribute[] attributes)
        {
            this.mObjID = objectID;
            // A null attribute array becomes an empty one, so until disposal callers can loop over
            // Attributes without a null check.
            this.mAttributes = ((attributes != null) ? attributes : new RenteRen.Attribute[0]);
        }
        /// <summary>
        /// Same empty-array rule as above, with no object ID.
        /// </summary>
        internal GeoDecoderItem()
        {
            this.mObjID = null;
            this.mAttributes = new RenteRen.Attribute[0];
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
