/*
 * Wraps each incoming read in a private plate-info object that keeps a reference back to the read,
 * and passes it to a fuser that the constructor creates through a factory. When the fuser raises
 * its own output event, the adapter turns the chosen plate info back into the original read. It
 * logs that read together with the other fused reads and raises it again as a typed event.
 * LatencyReached asks the fuser to run a latency check on the entry whose source is the given
 * read, matched by reference. Each public call and each output writes a tab-separated line to the
 * logger when one is supplied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lantedor.QualaZo.Common.Diagnostics;

using MultiCameraReadFuser;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    /// <summary>
    /// An IMultiCameraReadFuserAdapter that gathers reads from the cameras connected, and process them to try to find the best read out of all them put together.
    /// </summary>
    internal class MultiCameraReadFuserAdapter<TRead> : IMultiCameraReadFuserAdapter<TRead> where TRead : IReadForMultiCameraReadFuserAdapter
    {
        #region Private class PlateInfoForMultiCameraReadFuser

        // Temporary implementation of IPlateInfoForMultiCameraReadFuser to be able to pass the relevant information to MultiCameraReadFuser. References back to the source read object.
        private class PlateInfoForMultiCameraReadFuser : IPlateInfoForMultiCameraReadFuser
        {
            public float ConfidenceScore { get; }
            public string Read { get; }
            public TRead SourceObject { get; }
            public DateTime TimeStamp { get; }

            public PlateInfoForMultiCameraReadFuser(TRead read)
            {
                // The source read is kept so that fused results can be traced back to the caller's
                // object, both when output is raised and when latency checks match entries.
                SourceObject = read;

                Read = read.Read;
                TimeStamp = read.TimeStamp;
                ConfidenceScore = read.ConfidenceScore;
            }
        }
        #endregion

        private readonly IMultiCameraReadFuser m_fuser;
        private readonly ILogger m_logger;

        /// <inheritdoc cref="IMultiCameraReadFuserAdapter{TRead}.FusedReadOutput" />
        public event EventHandler<Patroller.Core.ReadFusing.FusedReadOutputEventArgs<TRead>> FusedReadOutput;

        public MultiCameraReadFuserAdapter(ILogger logger)
        {
            m_logger = logger;
            m_fuser = MultiCameraReadFuserFactory.Create();
            Guard.NotNull(m_fuser, nameof(m_fuser));
            // Subscribing here means outputs are forwarded for the adapter's whole lifetime,
            // starting before any read can be added.
            m_fuser.FusedReadOutput += OnFusedReadOutput;
        }

        private void OnFusedReadOutput(object sender, FusedReadOutputEventArgs fusedReadOutputEventArgs)
        {
            Guard.ArgumentNotNull(fusedReadOutputEventArgs, nameof(fusedReadOutputEventArgs));

            // Only plate infos built by AddRead are expected here. Any other type casts to null
            // and throws, because there would be no source read to report.
            var plateInfo = fusedReadOutputEventArgs.ChosenPlateInfo as PlateInfoForMultiCameraReadFuser;
            if (plateInfo == null)
            {
                throw new Exception("Received invalid fusedReadOutputEventArgs.ChosenPlateInfo.");
            }

            var read = plateInfo.SourceObject;
            Guard.NotNull(read, nameof(read));

            m_logger?.WriteInfo(LogMessageOutput(read, fusedReadOutputEventArgs.PlateInfos));

            FusedReadOutput?.Invoke(this, new Patroller.Core.ReadFusing.FusedReadOutputEventArgs<TRead>(read));
        }

        /// <inheritdoc cref="IMultiCameraReadFuserAdapter{TRead}.AddRead" />
        public void AddRead(TRead read, int cameraIndex)
        {
            Guard.ArgumentNotNull(read, nameof(read));

            m_logger?.WriteInfo(LogMessageAddRead(read, cameraIndex));

            var plateInfo = new PlateInfoForMultiCameraReadFuser(read);
            // Every read is added with zero latency. LatencyReached is the adapter's only call
            // into the fuser's latency check.
            var latency = TimeSpan.Zero;

            m_fuser.AddRead(plateInfo, cameraIndex, latency);
        }

        /// <inheritdoc cref="IMultiCameraReadFuserAdapter{TRead}.LatencyReached" />
        public void LatencyReached(TRead read)
        {
            Guard.ArgumentNotNull(read, nameof(read));

            m_logger?.WriteInfo(LogMessageLatencyReached(read));

            m_fuser.LatencyCheck(plateInfo =>
            {
                Guard.NotNull(plateInfo, nameof(plateInfo));

                if (!(plateInfo is PlateInfoForMultiCameraReadFuser plateInfoForFusion))
                {
                    throw new Exception("Unexpected plateInfo in LatencyReached");
                }

                // Casting both sides to object gives a reference comparison that works for any
                // TRead without an equality constraint. It matches only the instance that was
                // passed to AddRead, not a read with equal values.
                return (object)plateInfoForFusion.SourceObject == (object)read;
            });
        }

        private static string LogMessageAddRead(TRead read, int cameraIndex)
        {
            // Invariant culture keeps log lines the same across locales. {0,-13} left-aligns the
            // plate text in 13 characters, O is the round-trip timestamp format and R is the
            // round-trip float format.
            return string.Format(CultureInfo.InvariantCulture, "AddRead       \t{0,-13}\t{1}\t{2}\t{3:O}\t{4:R}\t{5}",
                read.Read, read.ShortDescriptionForLog, cameraIndex, read.TimeStamp, read.ConfidenceScore, read.LprImageAsText);
        }

        private static string LogMessageLatencyReached(TRead read)
        {
            return string.Format(CultureInfo.InvariantCulture, "LatencyReached\t{0,-13}\t{1}",
                read.Read, read.ShortDescriptionForLog);
        }

        private static string LogMessageOutput(TRead chosenRead, IReadOnlyList<IPlateInfoForMultiCameraReadFuser> allFusedPlateInfos)
        {
            // Null entries get through Cast and are dropped by the first Where, but a non-null
            // entry of another type makes Cast throw. A null list gives an empty array.
            var otherFusedReads = allFusedPlateInfos?
                .Cast<PlateInfoForMultiCameraReadFuser>()
                .Where(p => p != null)
                .Select(p => p.SourceObject)
                .Where(read => (object)chosenRead != (object)read)
                .ToArray()
                ?? new TRead[0];

            var listAsText = string.Join("", otherFusedReads.Select(read => string.Format(CultureInfo.InvariantCulture, "\t{0,-13}\t{1}", read.Read, read.ShortDescriptionForLog)));

            // For example, a chosen read fused with two others gives the plate and description,
            // then the count 2, then two tab-prefixed plate/description pairs.
            return string.Format(CultureInfo.InvariantCulture, "Output        \t{0,-13}\t{1}\t{2}{3}",
                chosenRead.Read, chosenRead.ShortDescriptionForLog,
                otherFusedReads.Length, listAsText);
        }
    }
}
