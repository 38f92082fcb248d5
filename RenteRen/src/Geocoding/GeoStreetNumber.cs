/*
 * A street-number road location that exposes a read-only postal code; its constructor is private,
 * so only the class itself can create instances.
 */
namespace RenteRen.Geocoding
{
    public sealed class GeoStreetNumber : GeoRoadLocation
    {
        private string mPC;

        public string PostalCode
        {
            get
            {
                return mPC;
            }
        }

        private GeoStreetNumber()
        {
        }

        private void DisposeManaged()
        {
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override sealed void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Base disposal sits in the finally block, so it still runs if managed cleanup throws;
            // the finalizer path skips managed cleanup entirely.
            if (disposing)
            {
                try
                {
                    this.DisposeManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
