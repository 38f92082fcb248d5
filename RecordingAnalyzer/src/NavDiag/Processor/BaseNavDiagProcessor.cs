/*
 * Base for the processors. Initialize stores the metadata and the context, and Close releases
 * both. Subclasses implement Process and write their results before calling base.Close.
 */
using System;

using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public abstract class BaseNavDiagProcessor : IRecordProcessor
    {
        protected Properties _metadata;
        protected NavDiagProcessContext _procCtxt;

        public abstract void Process();

        protected BaseNavDiagProcessor()
        {
        }

        public virtual void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            // The type check means the cast below cannot fail, and a different context type stops
            // initialization.
            if (!(procCtxt is NavDiagProcessContext)) throw new Exception("procCtxt must be a " + typeof(NavDiagProcessContext).Name);
            this._metadata = metadata;
            this._procCtxt = (NavDiagProcessContext)procCtxt;
        }

        public virtual void Close()
        {
            // After this, _metadata is null, so subclasses publish before this call, as the shown
            // overrides do.
            this._metadata = null;
            this._procCtxt = null;
        }
    }
}
