/*
 * Wraps a native CBForm as a polygon form. Its dispose override only forwards to the base class.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using RenteRen;
using RenteRen.Carto;
using Platform;

namespace RenteRen
{
    public partial class SVSPolygon : SVSForm
    {
        /// <summary>
        /// The base receives the native form and whether this wrapper owns it.
        /// </summary>
        internal unsafe SVSPolygon(CBForm* form, [MarshalAs(UnmanagedType.U1)] bool owned)
            : base(form, owned)
        {
        }

        internal SVSPolygon()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool e)
        {
            if (e)
            {
                try
                {
                }
                finally
                {
                    // The empty try leaves this finally to carry out the explicit base dispose.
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
