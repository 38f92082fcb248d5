/*
 * Default command-line arguments that also expose Modules through IDefaultCommandLineArguments by
 * passing reads and writes straight to the base property.
 */
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Configuration;
using Lantedor.Windows.Data.CommandLine;

namespace Lantedor.QualaZo.PatrollerConfigTool
{
    public sealed class PCTDefaultCommandLineArguments : DefaultCommandLineArguments, IDefaultCommandLineArguments
    {
        string IDefaultCommandLineArguments.Modules
        {
            get { return base.Modules; }
            set { base.Modules = value; }
        }
    }
}
