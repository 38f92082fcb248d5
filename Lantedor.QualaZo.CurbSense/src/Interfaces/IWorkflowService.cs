using System;

namespace Lantedor.QualaZo.CurbSense.Interfaces
{
    /// <summary>
    /// Defines sequence of actions to perform during execution.
    /// </summary>
    public interface IWorkflowService : IDisposable
    {
        /// <summary>
        /// Starts the workflow execution.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the workflow execution.
        /// </summary>
        void Stop();

        /// <summary>
        /// Gets a value indicating whether to workflow is started.
        /// </summary>
        bool IsStarted { get; }
    }
}
