/*
 * User control whose ShowReadFusionResults dependency property shows or hides the fusion
 * performance view; the change callback sets the visibility each time the value changes.
 */
using System.Windows;
using System.Windows.Controls;
namespace MultiCameraReadFuserViewer
{
	public partial class PerformanceView : UserControl
	{
		public static readonly DependencyProperty ShowReadFusionResultsProperty = DependencyProperty.Register(nameof(ShowReadFusionResults), typeof(bool), typeof(PerformanceView), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnShowReadFusionResultsChanged)));

		public PerformanceView()
		{
			InitializeComponent();
			// Hidden here to match the property's default of false, since the callback does not
			// run for the default value.
			m_fusingPerformancesView.Visibility = Visibility.Hidden;
		}

		public bool ShowReadFusionResults
		{
			get => (bool)GetValue(ShowReadFusionResultsProperty);
			set => SetValue(ShowReadFusionResultsProperty, value);
		}

		private static void OnShowReadFusionResultsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((PerformanceView)d).m_fusingPerformancesView.Visibility = ((bool)e.NewValue ? Visibility.Visible : Visibility.Hidden);
	}
}
