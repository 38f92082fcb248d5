// Stand-in for Lantedor.Threading (the maker's threading library): ExceptionEventArgs, the
// argument of the events that report an exception caught on a worker thread.
using System;

namespace Lantedor.Threading
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
