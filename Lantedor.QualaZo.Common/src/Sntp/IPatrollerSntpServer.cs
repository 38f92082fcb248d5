using System;
using System.ServiceModel;

namespace Lantedor.QualaZo.Common.Sntp
{
    /// <summary>
    /// Exposes method to be consumed by the patrollers.
    /// </summary>
    [ServiceContract(Namespace = "http://lantedor.com", Name = "PatrollerSntpService")]
    public interface IPatrollerSntpServer
    {
        /// <summary>
        /// Gets the server time.
        /// </summary>
        /// <returns>System.DateTime</returns>
        [OperationContract]
        DateTime GetServerDateTime();
    }
}
