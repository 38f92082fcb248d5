/*
 * Declares a lat/lon projection that adds no state of its own. One constructor hands a native
 * projection pointer to Projection, and Dispose chains down to the base class.
 */
using System.Runtime.ExceptionServices;

namespace RenteRen.Rendering
{
    /// <summary>
    /// Definition of a Lat/Lon Projection.
    /// </summary>
    public class LLProjection : Projection
    {
        protected unsafe LLProjection(CBProjection* proj)
            : base(proj)
        {
        }

        protected LLProjection()
        {
            //structure with private members and only accessor methods.
        }

        private void DisposeManaged()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                // The finally block makes the base class still release its resources even if the
                // managed cleanup throws.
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
