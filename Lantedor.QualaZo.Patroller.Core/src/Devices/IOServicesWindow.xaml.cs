/*
 * Hosts IOServicesWindowViewModel in a WPF window. The window creates the view model, makes it the
 * data context, and routes the view model's three commands to its execute methods. The view model
 * is disposed when the window closes and again from the finalizer. A list view helper re-fits grid
 * columns to their content.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lantedor.QualaZo.Configuration;
using Lantedor.Windows.Controls.CustomWindow;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// Represents a <see cref="IOServicesWindow"/>.
    /// </summary>
    public partial class IOServicesWindow : CustomWindow
    {
        /// <summary>
        /// Gets the window view-model.
        /// </summary>
        public IOServicesWindowViewModel ViewModel { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IOServicesWindow"/> class.
        /// </summary>
        public IOServicesWindow(IHardwareModule hardwareModule, HardwareSettings settings)
        {
            // As in the WinForms form, this sets the culture of the constructing thread, not only
            // this window.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            ViewModel = new IOServicesWindowViewModel(hardwareModule, settings);
            DataContext = ViewModel;

            CommandBindings.Add(new CommandBinding(ViewModel.CalibrateOdometry, ViewModel.ExecuteCalibrateOdometry));
            CommandBindings.Add(new CommandBinding(ViewModel.ClearList, ViewModel.ExecuteClearListCommand));
            CommandBindings.Add(new CommandBinding(ViewModel.TogglePolarity, ViewModel.ExecuteTogglePolarity));

            InitializeComponent();
        }

        private void ResizeListViewColumnsToContent(object sender, RoutedEventArgs routedEventArgs)
        {
            // Setting a column to NaN auto-sizes it, but assigning NaN to a column already at NaN
            // causes no remeasure. Each auto column is therefore first pinned to its actual width
            // and then reset to NaN, forcing a refit to the current rows.
            if (sender is ListView lv && lv.View is GridView gv)
            {
                foreach (var column in gv.Columns)
                {
                    if (Double.IsNaN(column.Width))
                    {
                        column.Width = column.ActualWidth;
                    }
                    column.Width = Double.NaN;
                }
            }
        }

        [SuppressMessage("Usage", "CA2215:Dispose methods should call to the base class dispose", Justification = "No base.")]
        ~IOServicesWindow()
        {
            // No GC.SuppressFinalize call appears, so after Closed runs, ViewModel.Dispose can be
            // called a second time here.
            ViewModel.Dispose();
        }

        private void CustomWindow_Closed(object sender, EventArgs e)
        {
            ViewModel.Dispose();
        }
    }
}
