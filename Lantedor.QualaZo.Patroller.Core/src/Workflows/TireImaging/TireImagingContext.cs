/*
 * Builds the workflow components around one database adapter and hands each the shared logger.
 * Components that need them also get the shared camera selector and odometry ranges. Dispose tears
 * them all down together.
 */
using System;
using Lantedor.QualaZo.Common.Data;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
	/// <summary>
	/// Context object to pass around all workflow objects.
	/// </summary>
	internal sealed class TireImagingContext : IDisposable
	{
		private bool m_disposed;

		public CameraSelector CameraSelector { get; }
		public TireImageGrabber Grabber { get; }
		public TireImagingLogger Logger { get; }
		public OdometryRanges OdometryRanges { get; }
		public OdometryRegistry OdometryRegistry { get; }
		public ReadPersistence ReadPersistence { get; }
		public TireImagePersistence TireImagePersistence { get; }

		/// <summary>
		/// Subscriptions are passed straight to TireImagePersistence, so this class keeps no
		/// handler list of its own.
		/// </summary>
		public event EventHandler<EventArgs> DatabaseFull
		{
			add => TireImagePersistence.DatabaseFull += value;
			remove => TireImagePersistence.DatabaseFull -= value;
		}

		public TireImagingContext(IDatabaseAdapter databaseAdapter)
		{
			// The logger is created first because every other component takes it. CameraSelector
			// comes before the grabber and persistence that use it.
			Logger = new TireImagingLogger();
			OdometryRegistry = new OdometryRegistry(Logger);
			OdometryRanges = new OdometryRanges(Logger);
			ReadPersistence = new ReadPersistence(databaseAdapter, Logger);

			CameraSelector = new CameraSelector(databaseAdapter, Logger);
			Grabber = new TireImageGrabber(CameraSelector, Logger);
			TireImagePersistence = new TireImagePersistence(CameraSelector, OdometryRanges, Logger, databaseAdapter);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		private void Dispose(bool disposing)
		{
			if (m_disposed)
				return;
			// Set before teardown so a repeated call returns at once.
			m_disposed = true;

			if (!disposing)
				return;

			// Once disposed, the logger drops every Log call, so anything logged during the later
			// disposals is not written.
			Logger.Dispose();
			OdometryRanges.Clear();
			ReadPersistence.Dispose();
			Grabber.Dispose();
			TireImagePersistence.Dispose();
		}
	}
}
