/*
 * The main window connects menu items and routed commands to one ReadFusingReport, which is also
 * the DataContext the XAML binds to. Opening a log, whether from a file dialog, the time-range
 * dialog or startup properties, runs inside a ProgressWindow. Saving also runs inside a
 * ProgressWindow, and the unsaved-changes prompt guards both opening a file and closing the
 * window. View menu items turn a ViewFilter value into a predicate on LicensePlateData and install
 * it on the default collection view of the report's ViewModel. Row actions are offered only while
 * the All view is active. m_saveSucceeded carries a save's outcome out of the progress delegate
 * back to Save and SaveAs.
 */
using QualaZo.LPR.StringsComparator;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace MultiCameraReadFuserViewer
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		#region Constructors

		public MainWindow()
		{
			InitializeComponent();

			// The report receives the window's Dispatcher wrapped in a DispatcherWrapper, and is
			// made the DataContext only after InitializeComponent has built the bound controls.
			m_readFusingReport = new ReadFusingReport(new DispatcherWrapper(Dispatcher));
			DataContext = m_readFusingReport;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// SelectedIndex counts rows as the list currently shows them, and under a filter those
		/// positions no longer follow the full list. This handler therefore disables every action
		/// unless the view filter is All.
		/// </summary>
		private void OnActionCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (m_viewFilter != ViewFilter.All)
			{
				e.CanExecute = false;
				return;
			}

			int selectedIndex = m_dataListBox.SelectedIndex;

			ReadFusingReport.ActionType action = ReadFusingReport.ActionType.None;
			// A parameter that is null or not an ActionType falls back to None, and the report
			// alone decides whether None can run.
			if (e.Parameter is ReadFusingReport.ActionType a)
			{
				action = a;
			}

			e.CanExecute = m_readFusingReport.CanExecute(action, selectedIndex);
		}

		private void OnActionExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			int selectedIndex = m_dataListBox.SelectedIndex;

			ReadFusingReport.ActionType action = ReadFusingReport.ActionType.None;
			if (e.Parameter is ReadFusingReport.ActionType a)
			{
				action = a;
			}

			// Repeats only the report's own check, so an action never runs with an index the
			// report rejects; the view-filter check is not repeated here.
			if (!m_readFusingReport.CanExecute(action, selectedIndex))
			{
				return;
			}

			m_readFusingReport.Action(action, selectedIndex);
		}

		private void OnClosing(object sender, CancelEventArgs e)
		{
			// Ask for saving if can overwirte alredy  confirmed association.
			if (AskForSaveBeforeClosing())
			{
				// Cancelling keeps the window open when the user picked Cancel, or picked Yes and
				// the save failed or its dialog was dismissed.
				e.Cancel = true;
			}
		}

		private void OnConfigureFuzzyMatchingSettingsCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void OnConfigureFuzzyMatchingSettingsExecuted(object sender, RoutedEventArgs e)
		{
			FuzzyMatchingSettingsConfigurationWindow fuzzyMatchingSettingsConfigurationWindow = new FuzzyMatchingSettingsConfigurationWindow(m_readFusingReport.Settings);
			// The report's settings are replaced only when the dialog returns true; Cancel or
			// closing the dialog keeps the previous settings.
			if (fuzzyMatchingSettingsConfigurationWindow.ShowDialog() != true)
			{
				return;
			}

			m_readFusingReport.Settings = fuzzyMatchingSettingsConfigurationWindow.Settings;
		}

		/// <summary>
		/// Preview events tunnel from the window down, so marking Up and Down as handled here stops
		/// controls inside the selected item from seeing them, and the arrows always move the list
		/// selection by one row.
		/// </summary>
		private void OnDataListBoxPreviewKey(object sender, KeyEventArgs e)
		{
			int selectedIndex = m_dataListBox.SelectedIndex;

			if (e.Key == Key.Up)
			{
				// At the first row Up changes nothing but is still swallowed; with no selection
				// (-1), Up also does nothing.
				if (selectedIndex > 0)
				{
					m_dataListBox.SelectedIndex--;
				}

				e.Handled = true;
				return;
			}

			if (e.Key == Key.Down)
			{
				// With 5 items, index 4 stays at 4 on Down; with no selection, -1 < 4 so Down
				// selects row 0.
				if (selectedIndex < m_dataListBox.Items.Count - 1)
				{
					m_dataListBox.SelectedIndex++;
				}

				e.Handled = true;
			}
		}

		private void OnDataListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The item's container may not be generated yet, for example while virtualized, so the
			// lookup can return null and focus is then left alone.
			LicensePlateView view = VisualTreeUtilities.GetSelectedItemChild<LicensePlateView>(m_dataListBox);
			view?.SetInitialFocus();
		}

		private void OnFileExitMenuItemClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void OnFileOpenPatrollerLogAnySideMenuItemClick(object sender, RoutedEventArgs e)
		{
			// A null path makes OpenReadReport show a file dialog; the side string ("Any", "Left",
			// "Right") is passed through to the report unchanged, with no time bounds.
			OpenReadReport(null, "Any", null, null);
		}

		private void OnFileOpenPatrollerLogLeftSideMenuItemClick(object sender, RoutedEventArgs e)
		{
			OpenReadReport(null, "Left", null, null);
		}

		private void OnFileOpenPatrollerLogRightSideMenuItemClick(object sender, RoutedEventArgs e)
		{
			OpenReadReport(null, "Right", null, null);
		}

		private void OnFileOpenPatrollerLogWithTimeRangeSelectionMenuItemClick(object sender, RoutedEventArgs e)
		{
			OpenReportFilter openReportFilter = new OpenReportFilter();
			if (openReportFilter.ShowDialog() != true)
			{
				return;
			}

			// The dialog supplies the path, side and both time bounds, and opening proceeds only
			// if it returned true.
			OpenReadReport(openReportFilter.Path, openReportFilter.Side, openReportFilter.MinDateTime, openReportFilter.MaxDateTime);
		}

		private void OnHelpExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Any failure to start the manual, such as a missing file or no program for it, is
			// shown in a message box instead of propagating.
			try
			{
				new Process { StartInfo = new ProcessStartInfo("Doc\\MultiCameraReadFuserViewerUserManual.pptx") }.Start();
			}
			catch (Exception exception)
			{
				MessageBox.Show("Cannot open " + "Doc\\MultiCameraReadFuserViewerUserManual.pptx" + Environment.NewLine + exception, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		private void OnSaveAsExecuted(object sender, RoutedEventArgs e)
		{
			SaveAs();
		}

		private void OnSaveCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Save stays disabled until the report has a non-empty path, which is the case once a
			// file has been opened.
			e.CanExecute = !string.IsNullOrEmpty(m_readFusingReport.Path);
		}

		private void OnSaveExecuted(object sender, RoutedEventArgs e)
		{
			Save();
		}

		private void OnViewAllDifferencesMenuItemClick(object sender, RoutedEventArgs e)
		{
			// Each View handler ticks its own menu item, unticks all others, then applies the
			// matching filter; the handlers below follow the same two steps.
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.AllDifferences);
		}

		private void OnViewAllMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.All);
		}

		private void OnViewDifferentButNotMissingMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.DifferentButNotMissing);
		}

		private void OnViewDuplicatedBecauseOfMissedFusingMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.DuplicatedBecauseOfMissedFusing);
		}

		private void OnViewMisreadInAMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.MisreadA);
		}

		private void OnViewMisreadInBMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.MisreadB);
		}

		private void OnViewMisreadInBothMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.MisreadInBoth);
		}

		private void OnViewMisreadInFusedMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.MisreadInFused);
		}

		private void OnViewMisreadMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.Misread);
		}

		private void OnViewMissingAMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.MissingA);
		}

		private void OnViewMissingBMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.MissingB);
		}

		private void OnViewMissingInBothMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.MissingInBoth);
		}

		private void OnViewMissingMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.Missing);
		}

		private void OnViewWrongChoiceMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.WrongChoice);
		}

		private void OnViewWrongEliminationMenuItemClick(object sender, RoutedEventArgs e)
		{
			CheckOnlyThisViewMenuItem(sender);
			SetViewFilter(ViewFilter.WrongElimination);
		}

		private void OnWindowLoaded(object sender, RoutedEventArgs e)
		{
			// Startup values come from Application.Current.Properties; a missing or empty
			// StartupSide falls back to "Any", and no time bounds are applied.
			if (Application.Current != null && Application.Current.Properties["StartupFile"] != null)
			{
				string side = Application.Current.Properties["StartupSide"]?.ToString();
				if (string.IsNullOrEmpty(side))
				{
					side = "Any";
				}

				OpenReadReport(Application.Current.Properties["StartupFile"].ToString(), side, null, null);
			}
		}

		/// <summary>
		/// Returns true when the caller should abandon what it was doing. An unmodified report
		/// returns false without prompting, and No returns false so changes are discarded.
		/// </summary>
		private bool AskForSaveBeforeClosing()
		{
			if (m_readFusingReport.IsModified)
			{
				MessageBoxResult result = MessageBox.Show(this,
					"Do you want to save the results?",
					"Reads Reports Pair Analyzer",
					MessageBoxButton.YesNoCancel,
					MessageBoxImage.Question);
				if (result == MessageBoxResult.Cancel)
				{
					return true;
				}

				if (result == MessageBoxResult.Yes)
				{
					// Save returns false when the save dialog was dismissed or writing threw, so
					// the caller aborts instead of losing the changes.
					return !Save();
				}
			}

			return false;
		}

		private void CheckOnlyThisViewMenuItem(object sender)
		{
			// Every View menu item must appear in this array; an item left out would keep its tick
			// after another view is chosen.
			MenuItem[] menuItems = new MenuItem[]
				{
					m_viewAllMenuItem,
					m_viewAllDifferencesMenuItem,
					m_viewDifferentButNotMissingMenuItem,
					m_viewMissingMenuItem,
					m_viewMissingAMenuItem,
					m_viewMissingBMenuItem,
					m_viewMissingInBothMenuItem,
					m_viewMisreadMenuItem,
					m_viewMisreadInAMenuItem,
					m_viewMisreadInBMenuItem,
					m_viewMisreadInBothMenuItem,
					m_viewMisreadInFusedMenuItem,
					m_viewWrongEliminationMenuItem,
					m_viewDuplicatedBecauseOfMissedFusingMenuItem,
					m_viewWrongChoiceMenuItem,
				};

			foreach (MenuItem menuItem in menuItems)
			{
				// Compares references, so only the item that raised the click stays checked; a
				// sender that is not one of these items unticks all of them.
				menuItem.IsChecked = sender == menuItem;
			}
		}

		private void OpenReadReport(string path, string side, DateTime? minDateTime, DateTime? maxDateTime)
		{
			// Ask for saving if can overwirte alredy  confirmed association.
			if (AskForSaveBeforeClosing())
			{
				return;
			}

			if (path == null)
			{
				OpenFileDialog openFileDialog = new OpenFileDialog
				{
					Filter = InputPathFilter
				};

				if (openFileDialog.ShowDialog() != true)
				{
					return;
				}

				path = openFileDialog.FileName;
			}

			ProgressWindow progressWindow = new ProgressWindow(this);
			// Loading and its error handling both run inside the progress delegate. Exceptions
			// from OpenReport are turned into message boxes there and are not passed on to
			// Process.
			progressWindow.Process(delegate (ProgressWindow progress)
			{
				try
				{
					m_readFusingReport.OpenReport(path, side, minDateTime, maxDateTime, progress);

					// An empty result only warns; the report stays opened on that file with no
					// rows.
					if (m_readFusingReport.Data.Count == 0)
					{
						MessageBox.Show("No ReadFusingDebug data has been found for " + side + " side in this file.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
					}
				}
				catch (ReadFusingReportSerializer.CannotFilterAlreadyAssociatedDataException)
				{
					// OpenReport raises this when time bounds are given for a file that already
					// holds confirmed associations.
					MessageBox.Show("Cannot filter by time a file that already has confirmed association (annotated log).", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				}
				catch (Exception exception)
				{
					MessageBox.Show("Exception when reading file:" + Environment.NewLine + exception, "Error when opening file.", MessageBoxButton.OK, MessageBoxImage.Error);
				}
			});
		}

		private bool Save()
		{
			// A report flagged ShouldAskForNewPath goes through the Save As dialog; otherwise it
			// is written back over its current path.
			if (m_readFusingReport.ShouldAskForNewPath)
			{
				return SaveAs();
			}

			SaveAs(m_readFusingReport.Path);
			// The flag is read right after Process returns, so this result is meaningful only if
			// Process has finished running the delegate by then.
			return m_saveSucceeded;
		}

		private bool SaveAs()
		{
			string path = m_readFusingReport.Path ?? "";
			// When a new path is needed, the suggestion keeps the folder and base name but swaps
			// the extension, e.g. C:\logs\run.log becomes C:\logs\run.ReadFusionAnnotatedLog.
			if (m_readFusingReport.ShouldAskForNewPath)
			{
				path = Path.ChangeExtension(path, OutputExtension);
			}

			SaveFileDialog saveFileDialog = new SaveFileDialog
			{
				InitialDirectory = Path.GetDirectoryName(path) ?? "",
				FileName = Path.GetFileName(path),
				Filter = OutputPathFilter
			};

			if (saveFileDialog.ShowDialog() != true)
			{
				// Dismissing the dialog reports failure, which AskForSaveBeforeClosing treats as a
				// reason to cancel.
				return false;
			}

			path = saveFileDialog.FileName;
			SaveAs(path);
			return m_saveSucceeded;
		}

		private void SaveAs(string path)
		{
			// Reset before every attempt so a true left over from an earlier save cannot be
			// reported for this one.
			m_saveSucceeded = false;
			ProgressWindow progressWindow = new ProgressWindow(this);
			progressWindow.Process(delegate (ProgressWindow progress)
			{
				try
				{
					m_readFusingReport.SaveFusingReport(path, progressWindow);
					// Set only after SaveFusingReport returns without throwing; any exception
					// leaves it false and is shown to the user.
					m_saveSucceeded = true;
				}
				catch (Exception exception)
				{
					MessageBox.Show("Exception when saving file:" + Environment.NewLine + exception, "Error when opening file.", MessageBoxButton.OK, MessageBoxImage.Error);
				}
			});
		}

		private void SetViewFilter(ViewFilter viewFilter)
		{
			// Stored first because OnActionCanExecute reads it to decide whether row actions are
			// allowed.
			m_viewFilter = viewFilter;

			switch (viewFilter)
			{
				case ViewFilter.All:
					SetViewFilter((ViewFilterDelegate)null);
					break;
				case ViewFilter.AllDifferences:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						// Compares the read objects themselves with != rather than their PlateRead
						// strings; two null reads count as equal and hide the plate.
						return licensePlate.ReadA != licensePlate.ReadB;
					});
					break;
				case ViewFilter.DifferentButNotMissing:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						// Example: A "ABC123" and B "ABC128" is shown; if either PlateRead is null
						// or empty the plate is hidden.
						return !(licensePlate.ReadA == licensePlate.ReadB || string.IsNullOrEmpty(licensePlate.ReadA?.PlateRead) || string.IsNullOrEmpty(licensePlate.ReadB?.PlateRead));
					});
					break;
				case ViewFilter.Missing:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						// Every Missing variant requires a ground truth, so plates that have not
						// been annotated never appear under these views.
						return !string.IsNullOrEmpty(licensePlate.GroundTruth) && (string.IsNullOrEmpty(licensePlate.ReadA?.PlateRead) || string.IsNullOrEmpty(licensePlate.ReadB?.PlateRead));
					});
					break;
				case ViewFilter.MissingA:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						return !string.IsNullOrEmpty(licensePlate.GroundTruth) && string.IsNullOrEmpty(licensePlate.ReadA?.PlateRead);
					});
					break;
				case ViewFilter.MissingB:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						return !string.IsNullOrEmpty(licensePlate.GroundTruth) && string.IsNullOrEmpty(licensePlate.ReadB?.PlateRead);
					});
					break;
				case ViewFilter.MissingInBoth:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						return !string.IsNullOrEmpty(licensePlate.GroundTruth) && (string.IsNullOrEmpty(licensePlate.ReadA?.PlateRead) && string.IsNullOrEmpty(licensePlate.ReadB?.PlateRead));
					});
					break;
				case ViewFilter.Misread:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						string correctRead = licensePlate.GroundTruth;
						bool noCorrectRead = string.IsNullOrEmpty(correctRead);
						string plateReadA = licensePlate.ReadA?.PlateRead;
						string plateReadB = licensePlate.ReadB?.PlateRead;
						bool hasReadA = !string.IsNullOrEmpty(plateReadA);
						bool hasReadB = !string.IsNullOrEmpty(plateReadB);
						bool differentFromCorrectReadA = hasReadA && plateReadA != correctRead;
						bool differentFromCorrectReadB = hasReadB && plateReadB != correctRead;

						// An empty read never counts as a misread. With ground truth "ABC123", A
						// "ABC128" and B empty, the plate is shown. With A "ABC123" and B empty,
						// it is hidden.
						return !noCorrectRead && (differentFromCorrectReadA || differentFromCorrectReadB);
					});
					break;
				case ViewFilter.MisreadA:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						string correctRead = licensePlate.GroundTruth;
						bool noCorrectRead = string.IsNullOrEmpty(correctRead);
						string plateRead = licensePlate.ReadA?.PlateRead;
						bool hasRead = !string.IsNullOrEmpty(plateRead);

						// Requires both a ground truth and a non-empty read from this camera, so a
						// missing read falls under MissingA or MissingB instead.
						return !noCorrectRead && hasRead && plateRead != correctRead;
					});
					break;
				case ViewFilter.MisreadB:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						string correctRead = licensePlate.GroundTruth;
						bool noCorrectRead = string.IsNullOrEmpty(correctRead);
						string plateRead = licensePlate.ReadB?.PlateRead;
						bool hasRead = !string.IsNullOrEmpty(plateRead);

						return !noCorrectRead && hasRead && plateRead != correctRead;
					});
					break;
				case ViewFilter.MisreadInBoth:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						string correctRead = licensePlate.GroundTruth;
						bool noCorrectRead = string.IsNullOrEmpty(correctRead);
						string plateReadA = licensePlate.ReadA?.PlateRead;
						string plateReadB = licensePlate.ReadB?.PlateRead;
						bool hasReadA = !string.IsNullOrEmpty(plateReadA);
						bool hasReadB = !string.IsNullOrEmpty(plateReadB);
						bool hasRead = hasReadA || hasReadB;
						bool readAIsCorrect = hasReadA && plateReadA == correctRead;
						bool readBIsCorrect = hasReadB && plateReadB == correctRead;

						// Needs at least one read and no correct one. Ground truth "ABC123" with A
						// "ABC128" and B empty is shown, even though only one camera read. A plate
						// with no reads at all is hidden.
						return !noCorrectRead && hasRead && !readAIsCorrect && !readBIsCorrect;
					});
					break;
				case ViewFilter.MisreadInFused:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						string correctRead = licensePlate.GroundTruth;
						bool noCorrectRead = string.IsNullOrEmpty(correctRead);
						// An empty FusedReads list has no correct entry, so any annotated plate
						// with no fused read is shown here.
						bool hasCorrectFusedRead = licensePlate.FusedReads.Any(fusedRead => fusedRead.PlateRead == correctRead);

						return !noCorrectRead && !hasCorrectFusedRead;
					});
					break;
				case ViewFilter.WrongElimination:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						string correctRead = licensePlate.GroundTruth;
						bool noCorrectRead = string.IsNullOrEmpty(correctRead);
						string plateReadA = licensePlate.ReadA?.PlateRead;
						string plateReadB = licensePlate.ReadB?.PlateRead;
						bool hasReadA = !string.IsNullOrEmpty(plateReadA);
						bool hasReadB = !string.IsNullOrEmpty(plateReadB);
						bool hasRead = hasReadA || hasReadB;
						bool hasFusedRead = licensePlate.FusedReads.Any(fusedRead => !string.IsNullOrEmpty(fusedRead.PlateRead));

						// Selects annotated plates where at least one camera produced a read but
						// every fused read is empty or absent.
						return !noCorrectRead && hasRead && !hasFusedRead;
					});
					break;
				case ViewFilter.DuplicatedBecauseOfMissedFusing:
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						// More than one fused read for one plate means the reads were not merged
						// into a single result.
						return licensePlate.FusedReads.Count > 1;
					});
					break;
				case ViewFilter.WrongChoice:
					// The comparer is built once from the OCR equivalents in effect when this view
					// is chosen; later settings changes take effect only when the view is selected
					// again.
					StringsComparison stringsComparison = new StringsComparison(m_readFusingReport.Settings.OcrEquivalents);
					SetViewFilter(delegate (LicensePlateData licensePlate)
					{
						return PerformancesCalculator.IsWrongChoice(licensePlate, stringsComparison);
					});
					break;
				default:
					// Reached only by a ViewFilter value not handled above; every value currently
					// declared has a case.
					throw new Exception("What else?");
			}
		}

		private void SetViewFilter(ViewFilterDelegate viewFilterDelegate)
		{
			// If the default view is not a ListCollectionView, the call returns without filtering
			// and without any message.
			if (!(CollectionViewSource.GetDefaultView(m_readFusingReport.ViewModel) is ListCollectionView listCollectionView))
			{
				return;
			}

			if (viewFilterDelegate == null)
			{
				// Clearing the filter shows every item again; assigning Filter makes the view
				// refresh itself.
				listCollectionView.Filter = null;
				return;
			}

			listCollectionView.Filter = delegate (object o)
			{
				if (!(o is LicensePlateViewModel licensePlateViewModel))
				{
					// Items that are not LicensePlateViewModel always pass, so only plate rows are
					// ever hidden.
					return true;
				}

				return viewFilterDelegate(licensePlateViewModel.LicensePlate);
			};
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Dialog filter strings alternate a description and its semicolon-separated patterns,
		/// separated by '|'.
		/// </summary>
		private const string InputPathFilter = "Patroller diagnostic logs (*.log, *.ReadFusionAnnotatedLog)|*.log;*.ReadFusionAnnotatedLog|All files (*.*)|*.*";
		private readonly ReadFusingReport m_readFusingReport;
		private const string OutputExtension = ".ReadFusionAnnotatedLog";
		private const string OutputPathFilter = "Annotated for MultiCameraReadFuserViewer (*.ReadFusionAnnotatedLog)|*.ReadFusionAnnotatedLog|All files (*.*)|*.*";
		/// <summary>
		/// Starts at All, the first enum member, so row actions are allowed until another view is
		/// picked.
		/// </summary>
		private ViewFilter m_viewFilter;
		/// <summary>
		/// Written inside the save progress delegate and read by Save and SaveAs once Process
		/// returns.
		/// </summary>
		private bool m_saveSucceeded;

		#endregion

		#region ViewFilter enum

		/// <summary>
		/// Filter used to select which plates to view
		/// </summary>
		private enum ViewFilter
		{
			/// <summary>
			/// Every plates
			/// </summary>
			All,
			/// <summary>
			/// Plates where A's associated read is different from B's associated read
			/// </summary>
			AllDifferences,
			/// <summary>
			/// Plates where A's and B's associated reads are different but not missing
			/// </summary>
			DifferentButNotMissing,
			/// <summary>
			/// Plates where A and/or B's associated read is missing
			/// </summary>
			Missing,
			/// <summary>
			/// Plates where A's associated read is missing
			/// </summary>
			MissingA,
			/// <summary>
			/// Plates where B's associated read is missing
			/// </summary>
			MissingB,
			/// <summary>
			/// Plates where both A's and B's associated read are missing
			/// </summary>
			MissingInBoth,
			/// <summary>
			/// Plates where A and/or B's associated read is wrong
			/// </summary>
			Misread,
			/// <summary>
			/// Plates where A's associated read is wrong
			/// </summary>
			MisreadA,
			/// <summary>
			/// Plates where B's associated read is wrong
			/// </summary>
			MisreadB,
			/// <summary>
			/// Plates where at least one associated read exists and neither A's nor B's is correct
			/// </summary>
			MisreadInBoth,
			/// <summary>
			/// Plates where no fused read is correct
			/// </summary>
			MisreadInFused,
			/// <summary>
			/// Plates where fuse algorithm should have fused, but the elimination was too restricitve
			/// </summary>
			DuplicatedBecauseOfMissedFusing,
			/// <summary>
			/// Plates where fuse algorithm eliminated a plate
			/// </summary>
			WrongElimination,
			/// <summary>
			/// Plates where fuse algorithm selected the wrong read among a valid pair
			/// </summary>
			WrongChoice
		}

		#endregion ViewFilter enum

		#region ViewFilterDelegate delegate

		/// <summary>
		/// Filter delegate, used to flexibly define filters
		/// </summary>
		/// <param name="licensePlate">License plate to filter</param>
		/// <returns>True if matching filter, false otherwise</returns>
		private delegate bool ViewFilterDelegate(LicensePlateData licensePlate);

		#endregion ViewFilterDelegate delegate
	}
}
