using System.Windows.Controls;
using System.Windows.Input;

namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// One plate of the list: reads A and B, the fused reads and the annotation.
    /// </summary>
    public partial class LicensePlateView : UserControl
    {
        public LicensePlateView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the keyboard in the correct read, ready to be typed over.
        /// </summary>
        public void SetInitialFocus()
        {
            m_correctReadTextBox.Focus();
            m_correctReadTextBox.SelectAll();
        }

        /// <summary>
        /// The row's buttons act on the list's selected row: a click in a row selects it first.
        /// </summary>
        void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ItemsControl.ContainerFromElement(null, this) is ListBoxItem item)
                item.IsSelected = true;
        }
    }
}
