using System;
using System.Windows;

namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// Edits a copy of the fuzzy-matching settings; Settings holds the new ones after OK.
    /// </summary>
    public partial class FuzzyMatchingSettingsConfigurationWindow : Window
    {
        public FuzzyMatchingSettingsConfigurationWindow(Settings settings)
        {
            InitializeComponent();
            Settings = settings;
            m_ocrEquivalentsTextBox.Text = string.Join(" ", settings.OcrEquivalents ?? new string[0]);
            m_numberOfDifferencesTextBox.Text = settings.NumberOfDifferences.ToString();
            m_numberOfOcrEquivalentsTextBox.Text = settings.NumberOfOcrEquivalents.ToString();
        }

        public Settings Settings { get; private set; }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            if (!int.TryParse(m_numberOfDifferencesTextBox.Text, out int numberOfDifferences) || !int.TryParse(m_numberOfOcrEquivalentsTextBox.Text, out int numberOfOcrEquivalents))
            {
                MessageBox.Show(this, "The numbers of differences and of OCR equivalents must be integers.", "Fuzzy matching settings", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            Settings = new Settings
            {
                OcrEquivalents = m_ocrEquivalentsTextBox.Text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries),
                NumberOfDifferences = numberOfDifferences,
                NumberOfOcrEquivalents = numberOfOcrEquivalents
            };
            DialogResult = true;
        }
    }
}
