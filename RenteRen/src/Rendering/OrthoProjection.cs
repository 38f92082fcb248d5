using System.Runtime.ExceptionServices;

namespace RenteRen.Rendering
{
    /// <summary>
    /// Struct definition for an Orthogonal Projection.
    /// This projection display un-rasterized skeleton.
    /// </summary>
    public class OrthoProjection : LLProjection
    {
        /// <summary>
        /// Passes the native projection pointer up through LLProjection to Projection.
        /// </summary>
        protected unsafe OrthoProjection(CBProjection* proj)
            : base(proj)
        {
        }

        /// <summary>
        /// Protected so that only derived projections such as GeoProjection can call it; client
        /// code cannot.
        /// </summary>
        protected OrthoProjection()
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
