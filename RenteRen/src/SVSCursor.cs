/*
 * Wraps a native cursor pointer as a managed enumerator over map shapes. It holds a filter
 * delegate and a class-and-form filter delegate, each with its own proxy and a GCHandle field
 * beside it, plus one reusable object for each shape kind. Disposal goes through native_dispose.
 */
namespace RenteRen
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    public partial class SVSCursor : Object, IDisposable, IEnumerator
    {
        SVSMgr mSVSMgr;
        unsafe CBSVSCursor* mCursor;
        unsafe CBForm* mNatForm;
        unsafe CBSVSCursor.TB_FILTER_CALLBACKS* mFilterCbks;
        SVSFilter mSVSFilter;
        SVSFilterProxyCbk mProxySVSCbk;
        SVSDelegate mSvsDeg;
        GCHandle mSVSFilterDegGCh;
        ClassIDAndFormFilter mClassFilter;
        ClassIDAndFormFilterProxyCbk mProxyClassCbk;
        ClassIDAndFormDelegate mClassDeg;
        GCHandle mClassDegGCh;
        SVSAbstract mAbstract;
        SVSPolygon mPolygon;
        SVSRectangle mRectangle;
        SVSEllipse mEllipse;
        SVSPoint mPoint;
        SVSPolyline mPolyline;
        /// <summary>
        /// Backing flag for the write-only SkipAttributes property; the constructor starts it at
        /// false.
        /// </summary>
        bool mSkipAtt;
        unsafe SVSCursor()
        {
            mSVSMgr = null;
            mCursor = (CBSVSCursor*) 0;
            mSkipAtt = false;
        }
        public Boolean SkipAttributes
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.mSkipAtt = value;
            }
        }
        /// <summary>
        /// Native resources are released only on an explicit Dispose call; a call with false does
        /// nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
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
