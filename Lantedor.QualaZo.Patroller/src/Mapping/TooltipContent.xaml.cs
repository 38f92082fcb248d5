using System.Windows.Controls;

namespace Lantedor.QualaZo.Patroller.Mapping
{
    /// <summary>
    /// Interaction logic for TooltipContent.xaml
    /// </summary>
    public partial class TooltipContent : UserControl
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="TooltipContent"/> class.
        /// </summary>
        public TooltipContent()
        {
            // Loads the markup from TooltipContent.xaml; without this call the control stays
            // empty, since it sets no content itself.
            InitializeComponent();
        }

        #endregion
    }
}
