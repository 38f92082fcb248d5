/*
 * Dialog that collects a log file path, a side and an optional time window, and enables OK only
 * while every input is valid. Each check box, date, text or selection change reruns Update. Update
 * shows or hides the date pickers, colours invalid inputs red and sets the OK button. Callers read
 * Path, Side, MinDateTime and MaxDateTime after the dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace MultiCameraReadFuserViewer
{
	public partial class OpenReportFilter : Window
	{
		private const string InputPathFilter = "Patroller diagnostic logs (*.log)|*.log|All files (*.*)|*.*";

		public OpenReportFilter()
		{
			InitializeComponent();
			// Defaults the window to the last seven days. The pickers stay hidden until their
			// check boxes are ticked, and Update applies the first validation.
			m_minimumDateTimePicker.SelectedDate = DateTime.Now - TimeSpan.FromDays(7.0);
			m_maximumDateTimePicker.SelectedDate = DateTime.Now;
			Update();
		}

		/// <summary>
		/// Null whenever the matching check box is unchecked, so an unticked limit means no limit,
		/// whatever date the picker holds.
		/// </summary>
		public DateTime? MaxDateTime => m_maximumTimeStampCheckBox.IsChecked.GetValueOrDefault() ? m_maximumDateTimePicker.SelectedDate : new DateTime?();

		public DateTime? MinDateTime => m_minimumTimeStampCheckBox.IsChecked.GetValueOrDefault() ? m_minimumDateTimePicker.SelectedDate : new DateTime?();

		public string Path => m_pathTextBox.Text;

		/// <summary>
		/// The selected item's Tag as text, or null when nothing is selected.
		/// </summary>
		public string Side => (m_sideComboBox.SelectedItem as ComboBoxItem)?.Tag.ToString();

		private void OnBrowseClick(object sender, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
			dialog.Filter = InputPathFilter;
			// A cancelled or closed file dialog leaves the current path unchanged.
			if (!dialog.ShowDialog().GetValueOrDefault())
				return;
			m_pathTextBox.Text = dialog.FileName;
		}

		private void OnCancelClick(object sender, RoutedEventArgs e)
		{
			DialogResult = new bool?(false);
			Close();
		}

		private void OnChanged(object sender, RoutedEventArgs e) => Update();

		private void OnDateTimeChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs) => Update();

		private void OnOkClick(object sender, RoutedEventArgs e)
		{
			DialogResult = new bool?(true);
			Close();
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e) => Update();

		private static void SetColorAccordingToValidity(Control control, bool isValid)
		{
			if (isValid)
				control.ClearValue(Control.BackgroundProperty);
			else
				control.Background = Brushes.Red;
		}

		private void Update()
		{
			// Change handlers may run before every named element is assigned, so validation is
			// skipped until all of them exist.
			if (m_minimumTimeStampCheckBox == null || m_maximumTimeStampCheckBox == null || m_minimumDateTimePicker == null || m_maximumDateTimePicker == null || m_pathTextBox == null || m_sideComboBox == null)
				return;
			bool? isChecked = m_minimumTimeStampCheckBox.IsChecked;
			bool isMinimumEnabled = isChecked.GetValueOrDefault();
			isChecked = m_maximumTimeStampCheckBox.IsChecked;
			bool isMaximumEnabled = isChecked.GetValueOrDefault();
			m_minimumDateTimePicker.Visibility = isMinimumEnabled ? Visibility.Visible : Visibility.Hidden;
			m_maximumDateTimePicker.Visibility = isMaximumEnabled ? Visibility.Visible : Visibility.Hidden;
			// File.Exists is evaluated on every change, so the path box stays red until it names
			// an existing file.
			bool isPathValid = System.IO.File.Exists(Path);
			bool isSideValid = m_sideComboBox.SelectedItem != null;
			DateTime? maxDateTime = MaxDateTime;
			DateTime? minDateTime = MinDateTime;
			// True only when both limits are enabled with dates and the maximum is strictly later;
			// equal dates count as unordered.
			bool isRangeOrdered = maxDateTime.HasValue & minDateTime.HasValue && maxDateTime.GetValueOrDefault() > minDateTime.GetValueOrDefault();
			int num1;
			if (isMinimumEnabled)
			{
				
				minDateTime = MinDateTime;
				// The | binds before &&, so a minimum is valid when it has a date and either the
				// maximum is off or the range is ordered. For example, both ticked with the same
				// date makes both pickers red and disables OK.
				num1 = minDateTime.HasValue && !isMaximumEnabled | isRangeOrdered ? 1 : 0;
			}
			else
				num1 = 1;
			bool isMinDateTimeValid = num1 != 0;
			int num2;
			if (isMaximumEnabled)
			{
				minDateTime = MaxDateTime;
				num2 = minDateTime.HasValue && !isMinimumEnabled | isRangeOrdered ? 1 : 0;
			}
			else
				num2 = 1;
			bool isMaxDateTimeValid = num2 != 0;
			SetColorAccordingToValidity(m_pathTextBox, isPathValid);
			SetColorAccordingToValidity(m_sideComboBox, isSideValid);
			SetColorAccordingToValidity(m_minimumDateTimePicker, isMinDateTimeValid);
			SetColorAccordingToValidity(m_maximumDateTimePicker, isMaxDateTimeValid);
			bool areAllValid = isPathValid & isSideValid & isMinDateTimeValid & isMaxDateTimeValid;
			m_okButton.IsEnabled = areAllValid;
		}
	}
}
