/*
 * Shows live readings from the GPS, serial nav box and IP nav box parts of a hardware module in a
 * WinForms tool window. Once the window handle exists, the form subscribes to the modules' events.
 * Each callback hops onto the UI thread through Invoke and adds a row at the top of one of two
 * lists. Decoded readings go to the upper list, and raw strings go to the lower list, which stays
 * hidden until the upper list is double-clicked. Each list keeps only its newest 20 rows. Menu
 * actions open odometry calibration, flip the odometry polarity and store the result as a setting,
 * or clear both lists.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using QualaZo.Common.Settings;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Text;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Devices.Geolocation;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    partial class IOServicesForm : Form
    {
        /// <summary>
        /// Source of every event shown here, and the target of the odometry menu actions.
        /// </summary>
        private readonly IHardwareModule m_hardwareModule;
        /// <summary>
        /// Makes Dispose run its body once, so handlers are detached and base disposal happens a
        /// single time.
        /// </summary>
        private bool m_disposed;

        public IOServicesForm(IHardwareModule hardwareModule, HardwareSettings settings)
        {
            // This changes the culture of the whole constructing thread, not only this form.
            // Culture-dependent formatting on that thread, such as the "HH:mm:ss.ffff" time
            // strings, therefore uses invariant separators.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            Application.EnableVisualStyles();

            m_hardwareModule = hardwareModule;

            InitializeComponent();

            // Checked only once, at construction. The odometry submenu stays enabled or disabled
            // even if the serial nav box later changes its operational state.
            m_odometryMenuItem.Enabled = settings.ProvideOdometry && m_hardwareModule.SerialNavBoxModule.IsOperational;
            // The header unit comes from the same system unit setting that PrintSpeed uses for the
            // rows, so the header and cells agree. If that setting changes while the form is open,
            // the header does not follow.
            m_chSpeed.Text = "Speed (" + SystemUnitManager.GetSpeedUnit(SettingsManager.SettingSystemUnit) + ")";
        }

        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    // Only on explicit disposal: the module's events hold references to this form
                    // and would otherwise keep calling into it after it is gone.
                    DetachHardwareHandlers();
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }

                base.Dispose(disposing);

                // Set after base.Dispose, so a repeated call skips everything.
                m_disposed = true;
            }
        }

        /// <summary>
        /// Detaches every handler added in OnHandleCreated; detaching one that is not attached
        /// does nothing.
        /// </summary>
        private void DetachHardwareHandlers()
        {
            m_hardwareModule.GpsModule.LocationChanged -= OnLocationChanged;
            m_hardwareModule.SerialNavBoxModule.OdometryUpdated -= OnOdometryUpdated;
            m_hardwareModule.GpsModule.RawDataReceived -= OnGpsRawDataReceived;
            m_hardwareModule.SerialNavBoxModule.RawDataReceived -= OnOdometryRawDataReceived;
            m_hardwareModule.IpNavBoxModule.NavigationDataUpdated -= OnNavigationDataUpdated;
            m_hardwareModule.IpNavBoxModule.RawDataReceived -= OnNavigationRawDataReceived;
        }

        /// <summary>
        /// Subscribes only once a window handle exists, because the handlers rely on InvokeRequired
        /// and Invoke, which need the handle to marshal to the UI thread. The base method is
        /// called first, and handlers are detached before attaching so a recreated handle does not
        /// subscribe them twice.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            DetachHardwareHandlers();
            m_hardwareModule.GpsModule.LocationChanged += OnLocationChanged;
            m_hardwareModule.SerialNavBoxModule.OdometryUpdated += OnOdometryUpdated;
            m_hardwareModule.GpsModule.RawDataReceived += OnGpsRawDataReceived;
            m_hardwareModule.SerialNavBoxModule.RawDataReceived += OnOdometryRawDataReceived;
            m_hardwareModule.IpNavBoxModule.NavigationDataUpdated += OnNavigationDataUpdated;
            m_hardwareModule.IpNavBoxModule.RawDataReceived += OnNavigationRawDataReceived;
        }

        private void OnCalibrateOdometryClick(object sender, EventArgs e)
        {
            MessageManager.This.PostInfo("User Action", "Calibrate odometry menu item was clicked.");
            // ShowDialog blocks until the calibration dialog closes. The using block then disposes
            // it.
            using (var settingsAndTelemetryForm = new OdometrySettingsForm(m_hardwareModule.SerialNavBoxModule))
            {
                settingsAndTelemetryForm.ShowDialog();
            }
        }

        private void OnClearListClick(object sender, EventArgs e)
        {
            MessageManager.This.PostInfo("User Action", "User cleared IO services list.");

            m_lvData.Items.Clear();
            m_lvRawData.Items.Clear();
        }

        private void OnGpsRawDataReceived(string data)
        {
            // Hardware events may arrive on a non-UI thread. Invoke runs this same method again on
            // the UI thread and blocks until it finishes; there InvokeRequired is false, so the
            // list is touched only from the UI thread. ObjectDisposedException is ignored so that
            // an event arriving while the form is closing does not throw into the module.
            if (InvokeRequired)
            {
                Action action = () => { OnGpsRawDataReceived(data); };
                try
                {
                    Invoke(action);
                }
                catch (ObjectDisposedException) { }

                return;
            }
            // Two cells, matching the Module and Data columns of the raw list.
            var item = new ListViewItem(new[] { "GPS", data });
            InsertItem(item, m_lvRawData);
        }

        private void OnListViewMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The raw panel starts collapsed, so the first double-click shows it and the next one
            // hides it.
            m_splitContainer.Panel2Collapsed = !m_splitContainer.Panel2Collapsed;
        }

        private void OnLocationChanged(object sender, GpsEventArgs args)
        {
            if (InvokeRequired)
            {
                Action action = () => { OnLocationChanged(sender, args); };
                try
                {
                    Invoke(action);
                }
                catch (ObjectDisposedException) { }

                return;
            }

            // Eight cells for a ten-column list: the altitude cell is empty, and arc length and
            // fix quality are left blank. The satellite cell is empty when the count is unknown.
            var item = new ListViewItem(new[]
            {
                "GPS",
                args.Location.ReceptionTime.ToString("HH:mm:ss.ffff"),
                args.Location.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                args.Location.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                string.Empty,
                SystemUnitManager.PrintSpeed(args.Location.Speed, SettingsManager.SettingSystemUnit, false),
                args.Location.Heading.ToString(System.Globalization.CultureInfo.InvariantCulture),
                args.Location.SatelliteCount.HasValue ? args.Location.SatelliteCount.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : ""
            });
            InsertItem(item, m_lvData);
        }

        private void OnNavigationDataUpdated(NavigationData navData)
        {
            if (InvokeRequired)
            {
                Action action = () => { OnNavigationDataUpdated(navData); };
                try
                {
                    Invoke(action);
                }
                catch (ObjectDisposedException) { }

                return;
            }

            // A null reading is dropped only after marshaling, so it still costs one Invoke.
            if (navData != null)
            {
                // The only source that fills all ten columns, including altitude, arc length
                // (Distance) and fix quality.
                var item = new ListViewItem(new[]
                {
                    "QualaZo Navigation",
                    navData.ReceptionTime.ToString("HH:mm:ss.ffff"),
                    navData.Coordinates.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    navData.Coordinates.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    navData.Altitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    SystemUnitManager.PrintSpeed(navData.SignedSpeed, SettingsManager.SettingSystemUnit, false),
                    navData.Heading.MapDegree.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    navData.NumberOfSatellitesInView.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    navData.Distance.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    navData.FixQuality.ToString()
                });
                InsertItem(item, m_lvData);
            }
        }

        private void OnNavigationRawDataReceived(string data)
        {
            if (InvokeRequired)
            {
                Action action = () => { OnNavigationRawDataReceived(data); };
                try
                {
                    Invoke(action);
                }
                catch (ObjectDisposedException) { }

                return;
            }
            var item = new ListViewItem(new[] { "QualaZo Navigation", data });
            InsertItem(item, m_lvRawData);
        }

        private void OnOdometryRawDataReceived(string data)
        {
            if (InvokeRequired)
            {
                Action action = () => { OnOdometryRawDataReceived(data); };
                try
                {
                    Invoke(action);
                }
                catch (ObjectDisposedException) { }

                return;
            }
            var item = new ListViewItem(new[] { "Odometry", data });
            InsertItem(item, m_lvRawData);
        }

        private void OnOdometryUpdated(object sender, OdometryEventArgs args)
        {
            if (InvokeRequired)
            {
                Action action = () => { OnOdometryUpdated(sender, args); };
                try
                {
                    Invoke(action);
                }
                catch (ObjectDisposedException) { }

                return;
            }

            // X and Y go into the longitude and latitude columns. The altitude and satellite cells
            // are empty and fix quality is omitted, giving nine cells.
            Odometry odometry = args.Odometry;
            if (odometry != null)
            {
                var item = new ListViewItem(new[]
                {
                    "Odometry",
                    odometry.ReceptionTime.ToString("HH:mm:ss.ffff"),
                    odometry.X.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    odometry.Y.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    string.Empty,
                    SystemUnitManager.PrintSpeed(odometry.Speed, SettingsManager.SettingSystemUnit, false),
                    odometry.Heading.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    string.Empty,
                    odometry.ArcLength.ToString(System.Globalization.CultureInfo.InvariantCulture)
                });
                InsertItem(item, m_lvData);
            }
        }

        private void OnTogglePolarityClick(object sender, EventArgs e)
        {
            MessageManager.This.PostInfo("User Action", "Toggle polarity menu item was clicked.");

            ISerialNavBoxModule serialNavBoxModule = m_hardwareModule.SerialNavBoxModule;

            // Current true gives false, current false gives true, and an unknown (null) polarity
            // also gives false.
            bool newPolarity = serialNavBoxModule.Polarity != null && !serialNavBoxModule.Polarity.Value;
            serialNavBoxModule.SetPolarity(newPolarity);
            // The stored value is the inverse of the polarity just sent, so false is saved as true
            // and vice versa.
            SettingsInterop.SetSettingValue("IO.Services.Odometry.Reverse", !newPolarity, true);
        }

        /// <summary>
        /// Newest rows go first. When an insert pushes the count above 20, the row at index 20 is
        /// removed. For example, 20 rows plus one insert makes 21, and removing index 20 drops the
        /// oldest back to 20.
        /// </summary>
        private static void InsertItem(ListViewItem item, ListView listView)
        {
            listView.SuspendLayout();
            listView.Items.Insert(0, item);
            if (listView.Items.Count > 20)
            {
                listView.Items.RemoveAt(20);
            }
            listView.ResumeLayout();
        }

        private void IOServicesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only logs the close; handler cleanup happens in Dispose.
            MessageManager.This.PostInfo("User Action", "User closed the IO services form.");
        }
    }
}
