using System;
using System.Windows.Forms;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// Form asking the distance driven during an odometer calibration, in kilometers or miles.
    /// </summary>
    internal class CalibrateOdometryForm : Form
    {
        private Label m_labelDistance;
        private NumericUpDown m_numericUpDownDistance;
        private RadioButton m_radioButtonKilometers;
        private RadioButton m_radioButtonMiles;
        private Button m_buttonOk;
        private Button m_btnCancel;

        /// <summary>
        /// Constructor
        /// </summary>
        public CalibrateOdometryForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the distance driven, in kilometers when <see cref="IsMetric"/> is true, else in miles.
        /// </summary>
        public decimal Distance => m_numericUpDownDistance.Value;

        /// <summary>
        /// Gets a value indicating whether the distance is in kilometers.
        /// </summary>
        public bool IsMetric => m_radioButtonKilometers.Checked;

        #region Designer

        private void InitializeComponent()
        {
            this.m_labelDistance = new System.Windows.Forms.Label();
            this.m_numericUpDownDistance = new System.Windows.Forms.NumericUpDown();
            this.m_radioButtonKilometers = new System.Windows.Forms.RadioButton();
            this.m_radioButtonMiles = new System.Windows.Forms.RadioButton();
            this.m_buttonOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownDistance)).BeginInit();
            this.SuspendLayout();
            // 
            // m_labelDistance
            // 
            this.m_labelDistance.AutoSize = true;
            this.m_labelDistance.Location = new System.Drawing.Point(12, 14);
            this.m_labelDistance.Name = "m_labelDistance";
            this.m_labelDistance.Text = "Distance driven";
            // 
            // m_numericUpDownDistance
            // 
            this.m_numericUpDownDistance.DecimalPlaces = 3;
            this.m_numericUpDownDistance.Location = new System.Drawing.Point(110, 12);
            this.m_numericUpDownDistance.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.m_numericUpDownDistance.Name = "m_numericUpDownDistance";
            this.m_numericUpDownDistance.Size = new System.Drawing.Size(90, 20);
            this.m_numericUpDownDistance.TabIndex = 0;
            // 
            // m_radioButtonKilometers
            // 
            this.m_radioButtonKilometers.AutoSize = true;
            this.m_radioButtonKilometers.Checked = true;
            this.m_radioButtonKilometers.Location = new System.Drawing.Point(210, 12);
            this.m_radioButtonKilometers.Name = "m_radioButtonKilometers";
            this.m_radioButtonKilometers.TabIndex = 1;
            this.m_radioButtonKilometers.TabStop = true;
            this.m_radioButtonKilometers.Text = "km";
            // 
            // m_radioButtonMiles
            // 
            this.m_radioButtonMiles.AutoSize = true;
            this.m_radioButtonMiles.Location = new System.Drawing.Point(260, 12);
            this.m_radioButtonMiles.Name = "m_radioButtonMiles";
            this.m_radioButtonMiles.TabIndex = 2;
            this.m_radioButtonMiles.Text = "miles";
            // 
            // m_buttonOk
            // 
            this.m_buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_buttonOk.Location = new System.Drawing.Point(160, 48);
            this.m_buttonOk.Name = "m_buttonOk";
            this.m_buttonOk.Size = new System.Drawing.Size(75, 23);
            this.m_buttonOk.TabIndex = 3;
            this.m_buttonOk.Text = "OK";
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(241, 48);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 4;
            this.m_btnCancel.Text = "Cancel";
            // 
            // CalibrateOdometryForm
            // 
            this.AcceptButton = this.m_buttonOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(328, 83);
            this.Controls.Add(this.m_labelDistance);
            this.Controls.Add(this.m_numericUpDownDistance);
            this.Controls.Add(this.m_radioButtonKilometers);
            this.Controls.Add(this.m_radioButtonMiles);
            this.Controls.Add(this.m_buttonOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CalibrateOdometryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Calibration distance";
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownDistance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
