/*
 * Only a private constructor exists, so nothing outside the class can create one; Dispose() passes
 * true to Dispose(bool), which runs the empty CleanUp, then asks the runtime to skip finalizing
 * the object.
 */
using System;

namespace RenteRen
{
    internal partial class StrConv : IDisposable
    {
        // Private constructor to prevent instantiation
        private StrConv()
        {
        }

        // Private method to perform cleanup (Dispose pattern helper)
        private void CleanUp()
        {
        }

        // Virtual method for Dispose pattern
        protected virtual void Dispose(bool e)
        {
            // Within this class only the public Dispose calls here, always with true; a false
            // value skips CleanUp.
            if (e)
            {
                CleanUp(); // Perform cleanup if explicitly called
            }
        }

        // Public Dispose method
        public void Dispose()
        {
            Dispose(true); // Call the protected Dispose method
            GC.SuppressFinalize(this); // Suppress finalizer since resources are already cleaned up
        }
    }
}
