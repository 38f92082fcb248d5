/*
 * Writes tire workflow debug lines to a file only when the debug-file setting is on; otherwise
 * there is no file or thread and Log does nothing. Callers enqueue lines under a lock, and a
 * background thread drains the queue into the file every 200 ms. At startup an existing log is
 * renamed with the current date and time before a new file is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.IO;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
	/// <summary>
	/// Logger used by tire workflow.
	/// </summary>
	internal sealed class TireImagingLogger : IDisposable
	{
		private readonly LogFile m_logFile;
		private readonly Queue<string> m_pendingLogs = new Queue<string>(100);
		private readonly object m_syncRoot = new object();
		private bool m_disposed;
		private Thread m_logThread;

		public bool IsEnabled => m_logFile != null && !m_disposed;

		public TireImagingLogger()
		{
			if (!SettingsManager.SettingWheelImagingDebugFile)
				return;

			// The time uses the 12-hour hh format with no AM/PM marker.
			var oldLogFileName = String.Format("{0}_{1}_at_{2}.log",
				"WheelImagingDebugFile",
				DateTime.Now.ToString("dd-MM-yyyy"),
				DateTime.Now.ToString("hh_mm_ss"));

			if (File.Exists("WheelImagingDebugFile.log"))
				File.Move("WheelImagingDebugFile.log", oldLogFileName);
			m_logFile = new LogFile("WheelImagingDebugFile.log", FileMode.Create, true);
			StartLoggingThread();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		private void Dispose(bool disposing)
		{
			if (m_disposed)
				return;
			m_disposed = true;

			if (!disposing)
				return;

			StopLoggingThread();
			m_logFile?.Dispose();
		}

		public void Log(string line)
		{
			if (!IsEnabled)
				return;

			try
			{
				lock (m_syncRoot)
				{
					m_pendingLogs.Enqueue(line);
				}
			}
			catch (Exception ex)
			{
				MessageManager.This.PostWarningOnceOverShortMesssage("WheelImageLogFile", ex.Message);
			}
		}

		private void ProcessLogs()
		{
			if (!Lantedor.QualaZo.Configuration.SettingsManager.SettingWheelImagingDebugFile)
				return;

			// m_logFile is readonly and set before the thread starts, so this loop runs until the
			// thread is stopped.
			while (m_logFile != null)
			{
				while (m_pendingLogs.Count > 0)
				{
					string line;
					lock (m_syncRoot)
					{
						line = m_pendingLogs.Dequeue();
					}

					m_logFile.WriteLine(line, 0);
				}
				Thread.Sleep(200);
			}
		}

		private void StartLoggingThread()
		{
			if (m_logThread != null)
				return;

			m_logThread = new Thread(ProcessLogs);
			m_logThread.Name = "WheelImageLogThread";
			// As a background thread it does not keep the process alive at exit.
			m_logThread.IsBackground = true;
			m_logThread.Start();
		}

		private void StopLoggingThread()
		{
			if (m_logThread == null)
				return;

			try
			{
				if (m_logThread.IsAlive == false)
					return;

				// Lines still queued when the thread stops are left unwritten.
				m_logThread.Abort();
				m_logThread.Join(500);
			}
			catch
			{
				// Silence exceptions.
			}
			finally
			{
				// Cleared in finally so later calls return early.
				m_logThread = null;
			}
		}
	}
}
