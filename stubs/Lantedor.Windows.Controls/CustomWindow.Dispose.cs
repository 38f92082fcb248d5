// Stand-in for the maker's Lantedor.Windows.Controls CustomWindow: its callers dispose it
// (015 IOServicesWindowViewModel shows OdometrySettingsWindow in a using block).
using System;

namespace Lantedor.Windows.Controls.CustomWindow
{
    public partial class CustomWindow : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
