using System.Runtime.ExceptionServices;

namespace RenteRen.Rendering
{
    /// <summary>
    /// Struct definition for a Mercator Lat/Lon Projection.
    /// </summary>
    public class MercatorProjection : LLProjection
    {
        /// <summary>
        /// Passes the native projection pointer up through LLProjection to Projection.
        /// </summary>
        protected unsafe MercatorProjection(CBProjection* proj)
            : base(proj)
        {
        }

        /// <summary>
        /// Protected so that derived classes can build on this projection while client code cannot
        /// create one directly.
        /// </summary>
        protected MercatorProjection()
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
            // throws, which keeps the chain of Dispose calls intact.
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
