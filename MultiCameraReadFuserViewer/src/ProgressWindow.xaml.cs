/*
 * Modal progress dialog that runs a work delegate on a background thread and closes itself when
 * the work ends. Process starts the worker and blocks in ShowDialog. The worker reports through
 * SetCurrentRange, SetIndeterminate and Update, and each of these reposts itself to the window's
 * dispatcher when called off the UI thread. SetCurrentRange splits a bar running from 0 to 1 into
 * stages, and Update places progress within the current stage.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Threading;
namespace MultiCameraReadFuserViewer
{
    public partial class ProgressWindow : Window, IProgressWindow
    {
        /// <summary>
        /// Centres the dialog over the parent window using the parent's position and size.
        /// </summary>
        public ProgressWindow(Window parent)
          : this(parent.Left + parent.Width / 2.0, parent.Top + parent.Height / 2.0)
        {
        }

        private ProgressWindow(double xCenter, double yCenter)
        {
            InitializeComponent();
            m_progressBar.Minimum = 0.0;
            m_progressBar.Maximum = 1.0;
            m_progressBar.Value = 0.0;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = xCenter - Width / 2.0;
            Top = yCenter - Height / 2.0;
        }

        public void Process(ProgressDelegate workDelegate)
        {
            BackgroundWorker worker = new BackgroundWorker();
            Exception error = null;
            worker.DoWork += (object _, DoWorkEventArgs __) =>
            {
                try
                {
                    workDelegate(this);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    // Runs on success or failure, so the dialog closes and ShowDialog returns
                    // either way.
                    Finished();
                }
            };
            worker.RunWorkerAsync(this);
            ShowDialog();
            // An exception from the work is rethrown on the calling thread with its original stack
            // trace preserved.
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public void SetCurrentRange(string rangeName, double currentRangeMin, double currentRangeMax)
        {
            if (Dispatcher.CheckAccess())
            {
                m_currentRangeMin = currentRangeMin;
                m_currentRangeMax = currentRangeMax;
                m_stageLabel.Content = rangeName;
                m_progressBar.Value = m_currentRangeMin;
                m_countLabel.Content = "";
            }
            else
                Dispatcher.BeginInvoke(new Action(() => SetCurrentRange(rangeName, currentRangeMin, currentRangeMax)));
        }

        public void SetIndeterminate(bool value)
        {
            if (Dispatcher.CheckAccess())
                m_progressBar.IsIndeterminate = value;
            else
                Dispatcher.BeginInvoke(new Action(() => SetIndeterminate(value)));
        }

        public void Update(int current, int total)
        {
            if (Dispatcher.CheckAccess())
            {
                m_progressBar.IsIndeterminate = false;
                if (total == 0)
                {
                    m_progressBar.Value = 0.0;
                    m_countLabel.Content = "-";
                }
                else
                {
                    // Maps progress into the current stage; for example, a stage from 0.25 to 0.75
                    // with 2 of 4 done sets the bar to 0.5.
                    m_progressBar.Value = m_currentRangeMin + current / (double)total * (m_currentRangeMax - m_currentRangeMin);
                    m_countLabel.Content = current.ToString() + " of " + total.ToString();
                }
            }
            else
                Dispatcher.BeginInvoke(new Action(() => Update(current, total)));
        }

        private void Finished()
        {
            if (Dispatcher.CheckAccess())
                Close();
            else
                Dispatcher.BeginInvoke(new Action(Close));
        }

        private double m_currentRangeMin;
        /// <summary>
        /// The defaults span the whole bar, so Update before any SetCurrentRange maps straight to
        /// 0..1.
        /// </summary>
        private double m_currentRangeMax = 1.0;

        public delegate void ProgressDelegate(ProgressWindow window);
    }
}
