/*
 * Calibrates the odometer through the nav box module. The constructor subscribes to the module's
 * events, asks it for scale, sensitivity and stop time, disables the step controls and starts a
 * 60-second timer. OnParameterRefreshed clears one bit per reply; once all three have arrived it
 * loads the values on the UI thread and enables the controls. The calibrate button starts and ends
 * a run, and OnUpdatedUI records the start and end tick counts from odometry updates. Those ticks
 * and a distance the user enters give a new scale. OK sends all three values to the module and
 * saves them as settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QualaZo.Common.Settings;

using Lantedor.QualaZo.Patroller.Core.Devices.Sensors;

using static Lantedor.QualaZo.Patroller.Core.Devices.Sensors.SerialNavBoxModule;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// Form used to calibrate the odometer.
    /// </summary>
    internal class OdometrySettingsForm : Form
    {
        /// <summary>
        /// Every parameter read and write goes through this module; its two event subscriptions are
        /// removed again in Dispose, which also turns calibration mode off.
        /// </summary>
        private readonly ISerialNavBoxModule m_navBoxModule;

        /// <summary>
        /// Bits for parameters still awaiting a refresh from the nav box; the controls stay
        /// disabled until all three are cleared.
        /// </summary>
        ParameterTypes m_expectedUpdates = ParameterTypes.Scale | ParameterTypes.Sensitivity | ParameterTypes.StopTime;

        private GroupBox m_gbStep1;
        private GroupBox m_gbStep2;
        private GroupBox m_gbStep3;
        private Label m_lblNoise;
        private Button m_btnCancel;
        private Button m_buttonCalibrate;
        private Button m_buttonOk;
        private ToolStripStatusLabel m_endTickStatus;
        private Label m_labelScale;
        private Label m_labelStopTime;
        private NumericUpDown m_numericUpDownSensitivity;
        private NumericUpDown m_numericUpDownStopTime;
        /// <summary>
        /// Toggled by the calibrate button; OnUpdatedUI reads it to decide which tick to capture,
        /// and UpdateUI reads it to set the button text.
        /// </summary>
        private bool m_runningCalibration;
        private ToolStripStatusLabel m_speedStatus;
        private ToolStripStatusLabel m_startTickStatus;
        private NumericUpDown m_numericUpDownScale;
        private ToolStripStatusLabel m_ticksStatus;
        private StatusStrip m_statusStrip;
        /// <summary>
        /// Acts as a watchdog for the parameter requests: it is stopped once all three replies
        /// arrive, or by its own tick; Dispose sets it to null.
        /// </summary>
        private Timer m_timerInitialization;

        /// <summary>
        /// -1 means the tick count has not been captured yet for the current calibration.
        /// </summary>
        private int m_endTick = -1;
        /// <summary>
        /// Same -1 convention as m_endTick; the scale is only computed when the end tick is
        /// strictly greater than the start tick.
        /// </summary>
        private int m_startTick = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        public OdometrySettingsForm(ISerialNavBoxModule navBoxModule)
        {
            m_navBoxModule = navBoxModule;
            m_navBoxModule.OdometryUpdated += OnUpdatedUI;
            m_navBoxModule.ParameterRefreshed += OnParameterRefreshed;
            m_timerInitialization = new Timer();
            m_timerInitialization.Tick += OnTimerInitializationOnTick;
            // 60000 ms: if the three parameters are not all refreshed within 60 seconds, the form
            // reports the nav box as unresponsive and closes.
            m_timerInitialization.Interval = 60000;
            // Started before the requests go out, so the 60 seconds cover the whole exchange.
            m_timerInitialization.Start();

            // Controls must exist before UpdateUI and the disable step below touch them.
            InitializeComponent();
            // m_runningCalibration is still false here, so the button reads "Start calibration".
            UpdateUI();

            //Only enable calibration controls when all the parameters are up to date.
            Cursor = Cursors.WaitCursor;
            // Cancel stays enabled, so the user can leave while waiting; if the timer fires first,
            // these controls are never enabled.
            m_gbStep3.Enabled = m_buttonOk.Enabled = m_gbStep2.Enabled = m_gbStep1.Enabled = false;

            // The window handle must exist before the refresh handler invokes onto it.
            CreateHandle();

            //Request and wait for navbox to update parameters.
            m_navBoxModule.RequestOdomoterScale();
            m_navBoxModule.RequestOdomoterSensitivity();
            m_navBoxModule.RequestStopTime();

            //After the settings update, the stop condition will be changed.
            m_navBoxModule.CalibrationMode = true;
        }

        /// <summary>
        /// Update components when odometry is up to date with navbox.
        /// </summary>
        /// <param name="updatedParameters">The updated parameters</param>
        /// <param name="isChanged">Indicate if the value was changed from the model.</param>
        private void OnParameterRefreshed(ParameterTypes updatedParameters, bool isChanged)
        {
            // Clears the bits just refreshed; e.g. Scale|Sensitivity|StopTime minus Scale leaves
            // Sensitivity|StopTime pending.
            m_expectedUpdates &= ~updatedParameters;

            // Zero means all three bits are gone; a repeated refresh of an already-cleared
            // parameter changes nothing.
            if (m_expectedUpdates == 0)
            {
                // Stopping the timer here keeps the unresponsive message from appearing after a
                // successful load.
                m_timerInitialization.Stop();
                //All parameters are refreshed
                m_navBoxModule.ParameterRefreshed -= OnParameterRefreshed;

                // Runs on the UI thread through Invoke, since the refresh event may arrive on
                // another thread.
                void UpdateForm()
                {
                    // A value outside the control's range is not applied, leaving the designer
                    // default in place.
                    if (m_navBoxModule.OdometerSensitivity <= m_numericUpDownSensitivity.Maximum
                        && m_navBoxModule.OdometerSensitivity >= m_numericUpDownSensitivity.Minimum)
                    {
                        m_numericUpDownSensitivity.Value = m_navBoxModule.OdometerSensitivity;
                    }

                    if (m_navBoxModule.StopTime <= m_numericUpDownStopTime.Maximum
                        && m_navBoxModule.StopTime >= m_numericUpDownStopTime.Minimum)
                    {
                        m_numericUpDownStopTime.Value = m_navBoxModule.StopTime;
                    }

                    decimal odometerScale = (decimal)m_navBoxModule.OdometerScale;
                    // The scale control sets no Minimum or Maximum, so the WinForms defaults of 0
                    // to 100 apply; sensitivity allows 0 to 255 and stop time 0 to 8.
                    if (odometerScale <= m_numericUpDownScale.Maximum
                        && odometerScale >= m_numericUpDownScale.Minimum)
                    {
                        m_numericUpDownScale.Value = odometerScale;
                    }

                    Cursor = Cursors.Default;
                    m_gbStep3.Enabled = m_buttonOk.Enabled = m_gbStep2.Enabled = m_gbStep1.Enabled = true;

                    //Enable component events
                    m_numericUpDownScale.ValueChanged += OnScaleValueChanged;
                    // Attached only after loading, so filling in the nav box values does not send
                    // sensitivity back or recompute the stop time.
                    m_numericUpDownSensitivity.ValueChanged += OnNoiseLevelChanged;
                }

                // Invoke is synchronous, so the calling thread waits until the controls are loaded
                // and enabled.
                this.Invoke((Action) UpdateForm);
            }
        }

        /// <summary>
        /// Runs only when 60 seconds pass before all three parameters arrive, since a complete
        /// refresh stops the timer.
        /// </summary>
        private void OnTimerInitializationOnTick(object sender, EventArgs eventArgs)
        {
            Cursor = Cursors.Default;
            m_timerInitialization.Stop();
            // Closing here also runs Dispose, which clears calibration mode and the subscriptions.
            MessageBox.Show("There was a problem communicating with the Navbox, it's not responding.");
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_navBoxModule.ParameterRefreshed -= OnParameterRefreshed;
                m_navBoxModule.OdometryUpdated -= OnUpdatedUI;
                // Calibration mode lasts only while this form exists.
                m_navBoxModule.CalibrationMode = false;

                // The null check lets a second Dispose call skip the timer, which is already
                // released.
                if (m_timerInitialization != null)
                {
                    m_timerInitialization.Tick -= OnTimerInitializationOnTick;
                    m_timerInitialization.Dispose();
                    m_timerInitialization = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Initialize form

        #region Designer

        /// <summary>
        /// Cancel has DialogResult.Cancel and is the form's CancelButton, so Escape closes the
        /// form; OK is the AcceptButton, and its handler closes the form itself.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_buttonOk = new System.Windows.Forms.Button();
            this.m_numericUpDownScale = new System.Windows.Forms.NumericUpDown();
            this.m_labelScale = new System.Windows.Forms.Label();
            this.m_numericUpDownStopTime = new System.Windows.Forms.NumericUpDown();
            this.m_labelStopTime = new System.Windows.Forms.Label();
            this.m_numericUpDownSensitivity = new System.Windows.Forms.NumericUpDown();
            this.m_buttonCalibrate = new System.Windows.Forms.Button();
            this.m_gbStep1 = new System.Windows.Forms.GroupBox();
            this.m_lblNoise = new System.Windows.Forms.Label();
            this.m_gbStep2 = new System.Windows.Forms.GroupBox();
            this.m_gbStep3 = new System.Windows.Forms.GroupBox();
            this.m_speedStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_ticksStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_startTickStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_endTickStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_statusStrip = new System.Windows.Forms.StatusStrip();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownStopTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownSensitivity)).BeginInit();
            this.m_gbStep1.SuspendLayout();
            this.m_gbStep2.SuspendLayout();
            this.m_gbStep3.SuspendLayout();
            this.m_statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_buttonOk
            // 
            this.m_buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_buttonOk.Location = new System.Drawing.Point(304, 154);
            this.m_buttonOk.Name = "m_buttonOk";
            this.m_buttonOk.Size = new System.Drawing.Size(75, 23);
            this.m_buttonOk.TabIndex = 3;
            this.m_buttonOk.Text = "OK";
            this.m_buttonOk.Click += new System.EventHandler(this.OnBtnOkClick);
            // 
            // m_numericUpDownScale
            // 
            this.m_numericUpDownScale.DecimalPlaces = 5;
            this.m_numericUpDownScale.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_numericUpDownScale.InterceptArrowKeys = false;
            this.m_numericUpDownScale.Location = new System.Drawing.Point(63, 25);
            this.m_numericUpDownScale.Name = "m_numericUpDownScale";
            this.m_numericUpDownScale.Size = new System.Drawing.Size(72, 20);
            this.m_numericUpDownScale.TabIndex = 1;
            // 
            // m_labelScale
            // 
            this.m_labelScale.Location = new System.Drawing.Point(12, 24);
            this.m_labelScale.Name = "m_labelScale";
            this.m_labelScale.Size = new System.Drawing.Size(50, 23);
            this.m_labelScale.TabIndex = 0;
            this.m_labelScale.Text = "Scale";
            this.m_labelScale.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_numericUpDownStopTime
            // 
            this.m_numericUpDownStopTime.DecimalPlaces = 5;
            this.m_numericUpDownStopTime.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_numericUpDownStopTime.InterceptArrowKeys = false;
            this.m_numericUpDownStopTime.Location = new System.Drawing.Point(267, 25);
            this.m_numericUpDownStopTime.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.m_numericUpDownStopTime.Name = "m_numericUpDownStopTime";
            this.m_numericUpDownStopTime.Size = new System.Drawing.Size(72, 20);
            this.m_numericUpDownStopTime.TabIndex = 3;
            this.m_numericUpDownStopTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            // 
            // m_labelStopTime
            // 
            this.m_labelStopTime.Location = new System.Drawing.Point(210, 24);
            this.m_labelStopTime.Name = "m_labelStopTime";
            this.m_labelStopTime.Size = new System.Drawing.Size(56, 23);
            this.m_labelStopTime.TabIndex = 2;
            this.m_labelStopTime.Text = "Stop time";
            this.m_labelStopTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_numericUpDownSensitivity
            // 
            this.m_numericUpDownSensitivity.InterceptArrowKeys = false;
            this.m_numericUpDownSensitivity.Location = new System.Drawing.Point(63, 25);
            this.m_numericUpDownSensitivity.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_numericUpDownSensitivity.Name = "m_numericUpDownSensitivity";
            this.m_numericUpDownSensitivity.Size = new System.Drawing.Size(72, 20);
            this.m_numericUpDownSensitivity.TabIndex = 1;
            // 
            // m_buttonCalibrate
            // 
            this.m_buttonCalibrate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_buttonCalibrate.Location = new System.Drawing.Point(16, 24);
            this.m_buttonCalibrate.Name = "m_buttonCalibrate";
            this.m_buttonCalibrate.Size = new System.Drawing.Size(149, 21);
            this.m_buttonCalibrate.TabIndex = 0;
            this.m_buttonCalibrate.Text = "Start calibration";
            this.m_buttonCalibrate.Click += new System.EventHandler(this.OnBtnCalibrateClick);
            // 
            // m_gbStep1
            // 
            this.m_gbStep1.Controls.Add(this.m_lblNoise);
            this.m_gbStep1.Controls.Add(this.m_numericUpDownSensitivity);
            this.m_gbStep1.Location = new System.Drawing.Point(12, 12);
            this.m_gbStep1.Name = "m_gbStep1";
            this.m_gbStep1.Size = new System.Drawing.Size(181, 61);
            this.m_gbStep1.TabIndex = 0;
            this.m_gbStep1.TabStop = false;
            this.m_gbStep1.Text = "1. Adjust noise suppression";
            // 
            // m_lblNoise
            // 
            this.m_lblNoise.Location = new System.Drawing.Point(16, 24);
            this.m_lblNoise.Name = "m_lblNoise";
            this.m_lblNoise.Size = new System.Drawing.Size(45, 20);
            this.m_lblNoise.TabIndex = 0;
            this.m_lblNoise.Text = "Noise";
            this.m_lblNoise.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_gbStep2
            // 
            this.m_gbStep2.Controls.Add(this.m_buttonCalibrate);
            this.m_gbStep2.Location = new System.Drawing.Point(199, 12);
            this.m_gbStep2.Name = "m_gbStep2";
            this.m_gbStep2.Size = new System.Drawing.Size(181, 61);
            this.m_gbStep2.TabIndex = 1;
            this.m_gbStep2.TabStop = false;
            this.m_gbStep2.Text = "2. Calibrate";
            // 
            // m_gbStep3
            // 
            this.m_gbStep3.Controls.Add(this.m_numericUpDownStopTime);
            this.m_gbStep3.Controls.Add(this.m_numericUpDownScale);
            this.m_gbStep3.Controls.Add(this.m_labelStopTime);
            this.m_gbStep3.Controls.Add(this.m_labelScale);
            this.m_gbStep3.Location = new System.Drawing.Point(12, 79);
            this.m_gbStep3.Name = "m_gbStep3";
            this.m_gbStep3.Size = new System.Drawing.Size(368, 62);
            this.m_gbStep3.TabIndex = 2;
            this.m_gbStep3.TabStop = false;
            this.m_gbStep3.Text = "3. Adjust settings";
            // 
            // m_speedStatus
            // 
            this.m_speedStatus.Name = "m_speedStatus";
            this.m_speedStatus.Size = new System.Drawing.Size(60, 17);
            this.m_speedStatus.Text = "Speed: {0}";
            // 
            // m_ticksStatus
            // 
            this.m_ticksStatus.Name = "m_ticksStatus";
            this.m_ticksStatus.Size = new System.Drawing.Size(54, 17);
            this.m_ticksStatus.Text = "Ticks: {0}";
            // 
            // m_startTickStatus
            // 
            this.m_startTickStatus.Name = "m_startTickStatus";
            this.m_startTickStatus.Size = new System.Drawing.Size(192, 17);
            this.m_startTickStatus.Spring = true;
            this.m_startTickStatus.Text = "Start tick: {0}";
            this.m_startTickStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_endTickStatus
            // 
            this.m_endTickStatus.Name = "m_endTickStatus";
            this.m_endTickStatus.Size = new System.Drawing.Size(70, 17);
            this.m_endTickStatus.Text = "End tick: {0}";
            // 
            // m_statusStrip
            // 
            this.m_statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_speedStatus,
            this.m_ticksStatus,
            this.m_startTickStatus,
            this.m_endTickStatus});
            this.m_statusStrip.Location = new System.Drawing.Point(0, 190);
            this.m_statusStrip.Name = "m_statusStrip";
            this.m_statusStrip.Size = new System.Drawing.Size(391, 22);
            this.m_statusStrip.TabIndex = 5;
            this.m_statusStrip.Text = "statusStrip1";
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(215, 154);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 4;
            this.m_btnCancel.Text = "Cancel";
            // 
            // OdometrySettingsForm
            // 
            this.AcceptButton = this.m_buttonOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(391, 212);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_statusStrip);
            this.Controls.Add(this.m_gbStep3);
            this.Controls.Add(this.m_buttonOk);
            this.Controls.Add(this.m_gbStep2);
            this.Controls.Add(this.m_gbStep1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "OdometrySettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Odometry calibration";
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownStopTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownSensitivity)).EndInit();
            this.m_gbStep1.ResumeLayout(false);
            this.m_gbStep2.ResumeLayout(false);
            this.m_gbStep3.ResumeLayout(false);
            this.m_statusStrip.ResumeLayout(false);
            this.m_statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #endregion

        #region Event handlers

        private void OnBtnCalibrateClick(object sender, EventArgs e)
        {
            // The same button starts and ends a run; the first click starts it, the second ends it
            // and asks for the distance.
            m_runningCalibration = !m_runningCalibration;
            // Every return below still passes through finally, so the button text follows the new
            // state.
            try
            {
                // Starting a new calibration
                if (m_runningCalibration)
                {
                    // Reset so the next odometry update captures a fresh start tick.
                    m_startTick = -1;
                    m_endTick = -1;
                    // Only the ticks are reset here; the start tick is filled in by the next
                    // odometry update.
                    return;
                }

                double factor;
                using (var form = new CalibrateOdometryForm())
                {
                    // If the dialog is cancelled, the run stays ended and the captured ticks are
                    // kept until the next start.
                    if (form.ShowDialog() != DialogResult.OK)
                        return;

                    // Invalid calibration
                    if (m_endTick <= m_startTick)
                        return;

                    // Distance times 1000 per tick; e.g. distance 2 with ticks 1000 to 5000 gives
                    // 2000 / 4000 = 0.5.
                    factor = (double)(form.Distance * 1000 / (m_endTick - m_startTick));

                    // Convert to metric.
                    if (!form.IsMetric)
                        factor *= 1.609344f;
                }

                // For a distance entered in non-metric units, the earlier example becomes 0.5 *
                // 1.609344, about 0.8047. If no end tick was captured before the dialog closed,
                // m_endTick is -1 and the run was already discarded above.
                decimal value = (decimal)factor;
                // An out-of-range result is rejected with a message; the finally block still
                // restores the button text.
                if (value < m_numericUpDownScale.Minimum
                    || value > m_numericUpDownScale.Maximum)
                {
                    MessageBox.Show($"Scale has to be between [{m_numericUpDownScale.Minimum}, {m_numericUpDownScale.Maximum}]");
                    return;
                }

                // If this differs from the current value, it raises ValueChanged, which recomputes
                // the stop time once the handler is attached.
                m_numericUpDownScale.Value = value;
            }
            finally
            {
                // Runs on every exit path so the button text always matches the running state.
                UpdateUI();
            }
        }

        private void OnBtnOkClick(object sender, EventArgs e)
        {
            // Each value is sent to the nav box first, then persisted so it is applied again
            // later.
            float scale = (float)m_numericUpDownScale.Value;
            // Each value is sent to the module as a float.
            m_navBoxModule.SetOdomoterScale(scale);
            SettingsInterop.SetSettingValue("IO.Services.Odometry.Scale", scale, true);

            float stopTime = (float)m_numericUpDownStopTime.Value;
            m_navBoxModule.SetStopTime(stopTime);
            SettingsInterop.SetSettingValue("IO.Services.Odometry.StopTime", stopTime, true);

            // The sensitivity control has no decimal places, so this cast drops nothing.
            int sensitivity = (int)m_numericUpDownSensitivity.Value;
            m_navBoxModule.SetOdomoterSensitivity(sensitivity);
            SettingsInterop.SetSettingValue("IO.Services.Odometry.Sensitivity", sensitivity, true);

            Close();
        }

        /// <summary>
        /// Attached only after the parameters load, so each change the user makes is sent straight
        /// to the module.
        /// </summary>
        private void OnNoiseLevelChanged(object sender, EventArgs e)
        {
            // Sensitivity is sent live while the dialog is open, before OK is pressed.
            m_navBoxModule.SetOdomoterSensitivity(m_numericUpDownSensitivity.Value);
        }

        private void OnScaleValueChanged(object sender, EventArgs e)
        {
            // Stop time follows the scale as scale / 0.138, floored at 1; e.g. scale 0.5 gives
            // about 3.623. Results above the control maximum of 8 are ignored.
            decimal newStopTime = Math.Max(1, m_numericUpDownScale.Value / 0.138m);
            // The floor keeps the result at 1 or more, so only the upper bound matters in
            // practice: any scale above 1.104 (8 × 0.138) leaves the stop time unchanged.
            if (newStopTime < m_numericUpDownStopTime.Minimum || newStopTime > m_numericUpDownStopTime.Maximum)
                return;

            // Setting the value here writes the derived stop time back into the form.
            m_numericUpDownStopTime.Value = newStopTime;
        }

        private void OnUpdatedUI(object sender, EventArgs args)
        {
            // Odometry events can arrive off the UI thread; the call is replayed on the UI thread
            // before touching controls.
            if (InvokeRequired)
            {
                // The replayed call finds InvokeRequired false and runs the body below on the UI
                // thread.
                Action updateMethod = () => OnUpdatedUI(sender, args);
                Invoke(updateMethod);
                return;
            }

            // The first update after a run starts captures the start tick; the first update after
            // it ends captures the end tick.
            if (m_runningCalibration && m_startTick == -1)
                m_startTick = m_navBoxModule.OdometerCount;

            // The end tick is captured once per run and kept until the next start resets it.
            if (!m_runningCalibration && m_startTick != -1 && m_endTick == -1)
                m_endTick = m_navBoxModule.OdometerCount;

            // Status
            m_speedStatus.Text = string.Format("Speed: {0:f1}", m_navBoxModule.LastOdometry.Speed);
            // Shows the module's current count on every update, whether or not a run is active.
            m_ticksStatus.Text = string.Format("Ticks: {0}", m_navBoxModule.OdometerCount);

            // Tick labels stay hidden until their tick has been captured.
            m_startTickStatus.Visible = m_startTick != -1;
            m_endTickStatus.Visible = m_endTick != -1;
            // The label text is refreshed even while the label is hidden, so it is correct when it
            // appears.
            m_startTickStatus.Text = string.Format("Start tick: {0}", m_startTick);
            m_endTickStatus.Text = string.Format("End tick: {0}", m_endTick);
        }

        /// <summary>
        /// Called from the constructor and from the calibrate handler's finally block, so the
        /// button text follows m_runningCalibration.
        /// </summary>
        private void UpdateUI()
        {
            if (m_runningCalibration)
            {
                m_buttonCalibrate.Text = "End calibration";
                return;
            }

            m_buttonCalibrate.Text = "Start calibration";
        }

        #endregion
    }
}
