/*
 * Wraps a native route form pointer as a dynamic polyline by passing it, cast, to the base
 * constructor; disposal is handed on to the base class.
 */
namespace RenteRen.Fleet
{
    public class RouteForm : DynamicPolyline
    {
        #region constructors

        unsafe private RouteForm()
            : base((CBPolyline*)null)
        {
        }

        unsafe internal RouteForm(CBRouteForm* dynForm)
            : base((CBPolyline*)dynForm)
        {
        }

        #endregion
        #region Destroy

        private void DestroyForm() { }
        /// <summary>
        /// When disposing is true, base.Dispose still runs in the finally block even if DestroyForm
        /// throws; when it is false, DestroyForm is skipped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try { this.DestroyForm(); }
                finally { base.Dispose(disposing); }
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        #endregion

    }
}
