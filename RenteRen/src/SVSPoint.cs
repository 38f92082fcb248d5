/*
 * Wraps a native CBForm as a point form and adds a parameterless geometry getter. Disposal only
 * forwards to the base.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using RenteRen.Carto;

namespace RenteRen
{
    public partial class SVSPoint : SVSForm
    {
        /// <summary>
        /// Calls the GetGeometry overload with argument 0.
        /// </summary>
        public GeoPoint GetGeometry()
        {
            return this.GetGeometry(0);
        }

        /// <summary>
        /// The base receives the native form and its ownership flag.
        /// </summary>
        internal unsafe SVSPoint(CBForm* form, 
            [MarshalAs(UnmanagedType.U1)] bool owned)
            : base(form, owned)
        {
        }

        internal SVSPoint()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
            [MarshalAs(UnmanagedType.U1)] bool e)
        {
            if (e)
            {
                try
                {
                }
                finally
                {
                    // Runs in a finally so that base cleanup is not skipped.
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
