/*
 * Holds one geocoding match: class ID, name, object ID, bounding box, match index and match error.
 * The internal constructor sets these once and the getters only read them. Disposing releases the
 * object ID and drops the name.
 */
namespace RenteRen.Geocoding
{
    using System;
    using System.Runtime.InteropServices;

    public sealed class GeoCoderItem : Object, IDisposable
    {
        internal uint mClassID;
        internal uint mMatchIdx;
        internal UInt16 mMatchErr;
        internal string mName;
        internal ObjectID mObjID;
        internal GeoRect mBbox;

        public uint ClassID
        {
            get
            {
                return this.mClassID;
            }
        }
        public string Name
        {
            get
            {
                return this.mName;
            }
        }
        public ObjectID ObjectID
        {
            get
            {
                return this.mObjID;
            }
        }
        public GeoRect BoundingBox
        {
            get
            {
                return mBbox;
            }
        }
        public sealed override string ToString()
        {
            return this.mName;
        }


        public uint MatchIdx
        {
            get { return mMatchIdx; }
        }
        /// <summary>
        /// Stored as a UInt16, so the widened UInt32 never exceeds 65535.
        /// </summary>
        public UInt32 MatchErr
        {
            get {return mMatchErr; }
        }

        /// <summary>
        /// Name is cleared only when an object ID exists, so after Dispose both Name and ToString
        /// return null. A second call finds mObjID null and does nothing, and the bounding box is
        /// kept.
        /// </summary>
        void native_dispose()
        {
            if( this.mObjID != null )
            {
                (this.mObjID as IDisposable).Dispose();
                this.mObjID = null;
                this.mName = null;
            }
        }
        internal GeoCoderItem(uint classID, string name, ObjectID objectID, GeoRect bbox, uint matchIdx, ushort matchErr)
        {
            this.mClassID = classID;
            this.mMatchIdx = matchIdx;
            this.mMatchErr = matchErr;
            this.mName = name;
            this.mObjID = objectID;
            this.mBbox = bbox;
        }
        /// <summary>
        /// Match index, match error and bounding box keep their default values here.
        /// </summary>
        internal GeoCoderItem()
        {
            this.mClassID = 0;
            this.mName = null;
            this.mObjID = null;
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
