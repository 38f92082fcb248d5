using System.Windows.Controls;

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
    }
}
