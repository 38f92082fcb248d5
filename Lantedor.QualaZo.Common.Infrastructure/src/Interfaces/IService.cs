using System;

namespace Lantedor.QualaZo.Common.Infrastructure.Interfaces
{
    /// <summary>
    /// Disposable; the two notifications mark the start and the end of initialization.
    /// </summary>
    public interface IService : IDisposable
    {
        /// <summary>
        /// Initialization completed. 
        /// </summary>
        void Initialized();

        /// <summary>
        /// Begin service initialization.
        /// </summary>
        void Initializing();
    }
}
