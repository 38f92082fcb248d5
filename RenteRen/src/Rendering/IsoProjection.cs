using System.Runtime.ExceptionServices;

namespace RenteRen.Rendering
{
    /// <summary>
    /// Definition of an ISO-metric projection, i.e. a projection for isometric skeletons.
    /// </summary>
    public class IsoProjection : Projection
    {
        /// <summary>
        /// Private so that instances of this projection are only created inside this library.
        /// </summary>
        private IsoProjection()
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
