/*
 * Wraps a native CBForm as an abstract form. Disposal adds no cleanup of its own and only forwards
 * to the base.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using RenteRen;
using RenteRen.Carto;
using Platform;

namespace RenteRen
{
    public partial class SVSAbstract : SVSForm
    {
        /// <summary>
        /// The pointer and ownership flag go unchanged to the base form.
        /// </summary>
        internal unsafe SVSAbstract(CBForm* form,
            [MarshalAs(UnmanagedType.U1)] bool owned)
            : base(form, owned)
        {
        }

        internal SVSAbstract()    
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
                    // Runs in a finally so that base cleanup still happens when disposing
                    // explicitly.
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
