using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using RenteRen.Rendering;

namespace RenteRen.Fleet
{
    /// <summary>
    ///  Class for View attachable to SVSMgr.
    /// </summary>
    public partial class FleetView : View
    {
        // members
        private FleetMgr mFleetMgr;

        /// <summary>
        /// Constructor for new Views
        /// </summary>
        public FleetView() : base ()
        {
            // The fleet manager stays null until it is attached, so AttachedFleetMgr can return
            // null.
            mFleetMgr = null;
        }

        /// <summary>
        /// Overriden initialize function to create the corresponding GraphicChart and SVSMgr.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize(ushort maxNbTexts,
            [MarshalAs(UnmanagedType.U1)]
bool redraw,
            [MarshalAs(UnmanagedType.U1)]
bool drawTexts)
        {
            // The four-argument call is not virtual, so it resolves to the base View
            // implementation with the CalveRix renderer and does not recurse into this override.
            return Initialize(maxNbTexts, redraw, drawTexts, View.Renderer.CalveRix);
        }

        /// <summary>
        /// Overriden initialize function to create the corresponding GraphicChart and SVSMgr.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize(ushort maxNbTexts,
            [MarshalAs(UnmanagedType.U1)]
bool redraw)
        {
            // The three-argument call is virtual and lands on this class's override, which then
            // uses CalveRix.
            return Initialize(maxNbTexts, redraw, true);
        }

        /// <summary>
        /// Overriden initialize function to create the corresponding GraphicChart and SVSMgr.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Initialize(ushort maxNbTexts)
        {
            // Defaults to an immediate redraw with texts enabled, going through the three-argument
            // override.
            return Initialize(maxNbTexts, true, true);
        }

        /// <summary>
        /// Gets the FleetMgr associated to this View. Warning it could be null if destroyed.
        /// </summary>
        public FleetMgr AttachedFleetMgr
        {
            // Callers must check for null, because the manager is null before it is attached and
            // after it is destroyed.
            get
            {
                return mFleetMgr;
            }
        }

        private void DisposeManaged()
        {
        }

        /// <summary>
        /// Inherited override Dispose.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]
bool disposing)
        {
            // The finally block makes sure View.Dispose runs even when the managed cleanup throws,
            // so the native view and the window handle are still released.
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
