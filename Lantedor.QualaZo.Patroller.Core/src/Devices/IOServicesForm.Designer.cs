using System.ComponentModel;
using System.Windows.Forms;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    partial class IOServicesForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private ListView m_lvData;
        private ColumnHeader m_chModuleType;
        private ColumnHeader m_chTime;
        private MenuStrip m_menuStrip;
        private ToolStripMenuItem m_actionsMenuItem;
        private ToolStripMenuItem m_clearListMenuItem;
        private ToolStripMenuItem m_odometryMenuItem;
        private ToolStripMenuItem m_calibrateOdometryMenuItem;
        private ToolStripMenuItem m_togglePolarityMenuItem;
        private SplitContainer m_splitContainer;
        private ListView m_lvRawData;
        private ColumnHeader m_chModuleRaw;
        private ColumnHeader m_chData;
        private ColumnHeader m_chLongitude;
        private ColumnHeader m_chLatitude;
        private ColumnHeader m_chSpeed;
        private ColumnHeader m_chHeading;
        private ColumnHeader m_chSatellite;
        private ColumnHeader m_chArcLength;
        private ColumnHeader m_chAltitude;
        private ColumnHeader m_chFixQuality;

        private void InitializeComponent()
        {
            m_lvData = new ListView();
            m_chModuleType = new ColumnHeader();
            m_chTime = new ColumnHeader();
            m_chLongitude = new ColumnHeader();
            m_chLatitude = new ColumnHeader();
            m_chAltitude = new ColumnHeader();
            m_chSpeed = new ColumnHeader();
            m_chHeading = new ColumnHeader();
            m_chSatellite = new ColumnHeader();
            m_chArcLength = new ColumnHeader();
            m_chFixQuality = new ColumnHeader();
            m_menuStrip = new MenuStrip();
            m_actionsMenuItem = new ToolStripMenuItem();
            m_odometryMenuItem = new ToolStripMenuItem();
            m_calibrateOdometryMenuItem = new ToolStripMenuItem();
            m_togglePolarityMenuItem = new ToolStripMenuItem();
            m_clearListMenuItem = new ToolStripMenuItem();
            m_splitContainer = new SplitContainer();
            m_lvRawData = new ListView();
            m_chModuleRaw = new ColumnHeader();
            m_chData = new ColumnHeader();
            m_menuStrip.SuspendLayout();
            ((ISupportInitialize)(m_splitContainer)).BeginInit();
            m_splitContainer.Panel1.SuspendLayout();
            m_splitContainer.Panel2.SuspendLayout();
            m_splitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // m_lvData
            // 
            m_lvData.Columns.AddRange(new ColumnHeader[] { m_chModuleType, m_chTime, m_chLongitude, m_chLatitude, m_chAltitude, m_chSpeed, m_chHeading, m_chSatellite, m_chArcLength, m_chFixQuality });
            m_lvData.Dock = DockStyle.Fill;
            m_lvData.FullRowSelect = true;
            m_lvData.Location = new System.Drawing.Point(0, 0);
            m_lvData.Margin = new Padding(4);
            m_lvData.Name = "m_lvData";
            m_lvData.Size = new System.Drawing.Size(769, 438);
            m_lvData.TabIndex = 2;
            m_lvData.UseCompatibleStateImageBehavior = false;
            m_lvData.View = View.Details;
            m_lvData.MouseDoubleClick += OnListViewMouseDoubleClick;
            // 
            // m_chModuleType
            // 
            m_chModuleType.Text = "Module";
            m_chModuleType.Width = 56;
            // 
            // m_chTime
            // 
            m_chTime.Text = "Time";
            m_chTime.Width = 92;
            // 
            // m_chLongitude
            // 
            m_chLongitude.Text = "Longitude (X)";
            m_chLongitude.Width = 78;
            // 
            // m_chLatitude
            // 
            m_chLatitude.Text = "Latitude (Y)";
            m_chLatitude.Width = 72;
            // 
            // m_chAltitude
            // 
            m_chAltitude.Text = "Altitude (Z)";
            m_chAltitude.Width = 85;
            // 
            // m_chSpeed
            // 
            m_chSpeed.Text = "Speed (km/h)";
            m_chSpeed.Width = 82;
            // 
            // m_chHeading
            // 
            m_chHeading.Text = "Heading";
            m_chHeading.Width = 54;
            // 
            // m_chSatellite
            // 
            m_chSatellite.Text = "Satellites";
            m_chSatellite.Width = 55;
            // 
            // m_chArcLength
            // 
            m_chArcLength.Text = "Arc length";
            m_chArcLength.Width = 66;
            // 
            // m_chFixQuality
            // 
            m_chFixQuality.Text = "Fix quality";
            // 
            // m_menuStrip
            // 
            m_menuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            m_menuStrip.Items.AddRange(new ToolStripItem[] { m_actionsMenuItem });
            m_menuStrip.Location = new System.Drawing.Point(0, 0);
            m_menuStrip.Name = "m_menuStrip";
            m_menuStrip.Padding = new Padding(8, 2, 0, 2);
            m_menuStrip.Size = new System.Drawing.Size(769, 28);
            m_menuStrip.TabIndex = 3;
            m_menuStrip.Text = "menuStrip1";
            // 
            // m_actionsMenuItem
            // 
            m_actionsMenuItem.DropDownItems.AddRange(new ToolStripItem[] { m_odometryMenuItem, m_clearListMenuItem });
            m_actionsMenuItem.Name = "m_actionsMenuItem";
            m_actionsMenuItem.Size = new System.Drawing.Size(70, 24);
            m_actionsMenuItem.Text = "Actions";
            // 
            // m_odometryMenuItem
            // 
            m_odometryMenuItem.DropDownItems.AddRange(new ToolStripItem[] { m_calibrateOdometryMenuItem, m_togglePolarityMenuItem });
            m_odometryMenuItem.Name = "m_odometryMenuItem";
            m_odometryMenuItem.Size = new System.Drawing.Size(181, 26);
            m_odometryMenuItem.Text = "Odometry";
            // 
            // m_calibrateOdometryMenuItem
            // 
            m_calibrateOdometryMenuItem.Name = "m_calibrateOdometryMenuItem";
            m_calibrateOdometryMenuItem.Size = new System.Drawing.Size(185, 26);
            m_calibrateOdometryMenuItem.Text = "Calibrate...";
            m_calibrateOdometryMenuItem.Click += OnCalibrateOdometryClick;
            // 
            // m_togglePolarityMenuItem
            // 
            m_togglePolarityMenuItem.Name = "m_togglePolarityMenuItem";
            m_togglePolarityMenuItem.Size = new System.Drawing.Size(185, 26);
            m_togglePolarityMenuItem.Text = "Toggle polarity";
            m_togglePolarityMenuItem.Click += OnTogglePolarityClick;
            // 
            // m_clearListMenuItem
            // 
            m_clearListMenuItem.Name = "m_clearListMenuItem";
            m_clearListMenuItem.Size = new System.Drawing.Size(181, 26);
            m_clearListMenuItem.Text = "Clear list";
            m_clearListMenuItem.Click += OnClearListClick;
            // 
            // m_splitContainer
            // 
            m_splitContainer.Dock = DockStyle.Fill;
            m_splitContainer.Location = new System.Drawing.Point(0, 28);
            m_splitContainer.Margin = new Padding(4);
            m_splitContainer.Name = "m_splitContainer";
            m_splitContainer.Orientation = Orientation.Horizontal;
            // 
            // m_splitContainer.Panel1
            // 
            m_splitContainer.Panel1.Controls.Add(m_lvData);
            // 
            // m_splitContainer.Panel2
            // 
            m_splitContainer.Panel2.Controls.Add(m_lvRawData);
            m_splitContainer.Panel2Collapsed = true;
            m_splitContainer.Size = new System.Drawing.Size(769, 438);
            m_splitContainer.SplitterDistance = 178;
            m_splitContainer.SplitterWidth = 5;
            m_splitContainer.TabIndex = 4;
            // 
            // m_lvRawData
            // 
            m_lvRawData.Columns.AddRange(new ColumnHeader[] { m_chModuleRaw, m_chData });
            m_lvRawData.Dock = DockStyle.Fill;
            m_lvRawData.FullRowSelect = true;
            m_lvRawData.Location = new System.Drawing.Point(0, 0);
            m_lvRawData.Margin = new Padding(4);
            m_lvRawData.Name = "m_lvRawData";
            m_lvRawData.Size = new System.Drawing.Size(200, 57);
            m_lvRawData.TabIndex = 3;
            m_lvRawData.UseCompatibleStateImageBehavior = false;
            m_lvRawData.View = View.Details;
            // 
            // m_chModuleRaw
            // 
            m_chModuleRaw.Text = "Module";
            m_chModuleRaw.Width = 56;
            // 
            // m_chData
            // 
            m_chData.Text = "Data";
            m_chData.Width = 483;
            // 
            // IOServicesForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(769, 466);
            Controls.Add(m_splitContainer);
            Controls.Add(m_menuStrip);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            MainMenuStrip = m_menuStrip;
            Margin = new Padding(4);
            Name = "IOServicesForm";
            Text = "IO Services";
            FormClosed += IOServicesForm_FormClosed;
            m_menuStrip.ResumeLayout(false);
            m_menuStrip.PerformLayout();
            m_splitContainer.Panel1.ResumeLayout(false);
            m_splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(m_splitContainer)).EndInit();
            m_splitContainer.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
