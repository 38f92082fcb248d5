using Lantedor.QualaZo.Common.Lpr;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Data;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.IO;

namespace Lantedor.QualaZo.Patroller.Core.Addins
{
    /// <summary>
    /// Helper class to easily query information that are contained in the context manager.
    /// </summary>
    public sealed class ContextManagerHelper
    {
        /// <summary>
        /// Determines if the context with the specified name is installed on this machine.
        /// </summary>
        /// <param name="contextname">The context name to check</param>
        /// <returns>True if the context with the specified name is installed on this computer.</returns>
        public static bool IsContextAvailable(string contextname)
        {
            // Only contexts of the BaseContext type are considered by this check.
            bool result = Lantedor.QualaZo.Common.Lpr.ContextFactory<global::QualaZo.Mobile.ServerContext.BaseContext>.IsContextInstalled(contextname);
            if (result)
                return true;

            return false;
        }
    }
}
