// Stand-in for the maker's Lantedor.Windows.Controls CustomWindow: the chrome-styled window that the
// programs' dialogs derive from. A UI library: here a plain WPF window with the default chrome.
// Partial, so that other callers can add the members they use in new files.
using System.Windows;

namespace Lantedor.Windows.Controls.CustomWindow
{
    public partial class CustomWindow : Window
    {
    }
}
