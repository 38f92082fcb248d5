using System.Runtime.ExceptionServices;

namespace RenteRen.Rendering
{
    /// <summary>
    /// Definition of a Geo-referenced Projection, i.e. a projection with a geo-referential anchored on
    /// its UpperLeft corner.
    /// </summary>
    public class GeoProjection : OrthoProjection
    {
        /// <summary>
        /// Private so that instances of this projection are only created inside this library.
        /// </summary>
        private GeoProjection()
        {
            //structure with private members and only accessor methods.
        }

        private void DisposeManaged()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure the base Dispose runs even when the managed cleanup
            // throws.
            if (disposing) {
                try {
                    DisposeManaged();
                } finally {
                    base.Dispose(true);
                }
            } else {
                base.Dispose(false);
            }
        }
    }
}
