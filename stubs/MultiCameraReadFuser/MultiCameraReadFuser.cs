// Stand-in for MultiCameraReadFuser (the maker's library that fuses the reads of one vehicle seen
// by several cameras on the same side): the reads of different cameras whose plates are alike
// and close in time are grouped; when the latency of a read of a group is reached, the group is
// output once, the read with the best confidence being chosen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MultiCameraReadFuser
{
    /// <summary>
    /// A plate read handed to the fuser.
    /// </summary>
    public interface IPlateInfoForMultiCameraReadFuser
    {
        float ConfidenceScore { get; }
        string Read { get; }
        DateTime TimeStamp { get; }
    }

    /// <summary>
    /// A fused group: the chosen read and all the reads of the group.
    /// </summary>
    public class FusedReadOutputEventArgs : EventArgs
    {
        public FusedReadOutputEventArgs(IPlateInfoForMultiCameraReadFuser chosenPlateInfo, IReadOnlyList<IPlateInfoForMultiCameraReadFuser> plateInfos)
        {
            ChosenPlateInfo = chosenPlateInfo;
            PlateInfos = plateInfos;
        }

        public IPlateInfoForMultiCameraReadFuser ChosenPlateInfo { get; private set; }

        public IReadOnlyList<IPlateInfoForMultiCameraReadFuser> PlateInfos { get; private set; }
    }

    public interface IMultiCameraReadFuser
    {
        event EventHandler<FusedReadOutputEventArgs> FusedReadOutput;

        void AddRead(IPlateInfoForMultiCameraReadFuser plateInfo, int cameraIndex, TimeSpan latency);

        /// <summary>
        /// Outputs the group of the read that <paramref name="isReadReachingLatency"/> picks, if
        /// that group was not output yet.
        /// </summary>
        void LatencyCheck(Func<IPlateInfoForMultiCameraReadFuser, bool> isReadReachingLatency);
    }

    public static class MultiCameraReadFuserFactory
    {
        public static IMultiCameraReadFuser Create()
        {
            return new ReadFuser();
        }
    }

    internal sealed class ReadFuser : IMultiCameraReadFuser
    {
        /// <summary>
        /// Reads further apart than this are never of the same vehicle.
        /// </summary>
        private static readonly TimeSpan FusingWindow = TimeSpan.FromSeconds(3);

        private readonly object m_lock = new object();
        private readonly List<List<KeyValuePair<int, IPlateInfoForMultiCameraReadFuser>>> m_groups = new List<List<KeyValuePair<int, IPlateInfoForMultiCameraReadFuser>>>();

        public event EventHandler<FusedReadOutputEventArgs> FusedReadOutput;

        public void AddRead(IPlateInfoForMultiCameraReadFuser plateInfo, int cameraIndex, TimeSpan latency)
        {
            lock (m_lock)
            {
                // A group takes at most one read per camera.
                var group = m_groups.FirstOrDefault(g =>
                    g.All(r => r.Key != cameraIndex) &&
                    g.Any(r => (r.Value.TimeStamp - plateInfo.TimeStamp).Duration() <= FusingWindow && AreAlike(r.Value.Read, plateInfo.Read)));
                if (group == null)
                {
                    group = new List<KeyValuePair<int, IPlateInfoForMultiCameraReadFuser>>();
                    m_groups.Add(group);
                }

                group.Add(new KeyValuePair<int, IPlateInfoForMultiCameraReadFuser>(cameraIndex, plateInfo));
            }
        }

        public void LatencyCheck(Func<IPlateInfoForMultiCameraReadFuser, bool> isReadReachingLatency)
        {
            List<KeyValuePair<int, IPlateInfoForMultiCameraReadFuser>> group;
            lock (m_lock)
            {
                group = m_groups.FirstOrDefault(g => g.Any(r => isReadReachingLatency(r.Value)));
                if (group == null)
                {
                    return;
                }

                m_groups.Remove(group);
            }

            var plateInfos = group.Select(r => r.Value).ToList();
            var chosen = plateInfos.OrderByDescending(p => p.ConfidenceScore).First();
            FusedReadOutput?.Invoke(this, new FusedReadOutputEventArgs(chosen, plateInfos));
        }

        /// <summary>
        /// Plates are alike when they are equal but for at most one character (an OCR slip): one
        /// character replaced, missing or added.
        /// </summary>
        private static bool AreAlike(string a, string b)
        {
            a = (a ?? string.Empty).ToUpperInvariant();
            b = (b ?? string.Empty).ToUpperInvariant();
            if (a.Length == 0 || b.Length == 0 || Math.Abs(a.Length - b.Length) > 1)
            {
                return false;
            }

            var i = 0;
            while (i < a.Length && i < b.Length && a[i] == b[i])
            {
                i++;
            }

            var j = 0;
            while (j < a.Length - i && j < b.Length - i && a[a.Length - 1 - j] == b[b.Length - 1 - j])
            {
                j++;
            }

            return a.Length - i - j <= 1 && b.Length - i - j <= 1;
        }
    }
}
