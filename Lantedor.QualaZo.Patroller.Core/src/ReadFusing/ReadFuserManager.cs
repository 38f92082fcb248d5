/*
 * Routes camera reads to per-side fusers and forwards their fused output. At construction it
 * counts the configured camera orientations per side (left and right) and uses the supplied
 * factory to create a fuser only for a side with two or more cameras. Reads from any other
 * orientation, or from a side without a fuser, are raised as output at once, unfused. Each read
 * handed to a fuser is also tracked by a max-latency manager, paired with its fuser. When that
 * manager reports the latency as reached, the fuser is told to stop waiting for that read.
 */
using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Utilities;

namespace Lantedor.QualaZo.Patroller.Core.ReadFusing
{

    internal class ReadFuserManager<TRead> : IReadFuserManager<TRead>
        where TRead : IReadForMultiCameraReadFuserAdapter
    {
        /// <summary>
        /// Keyed only by groups that have more than one configured camera; FusingGroup.None is
        /// skipped in CreateFusers and so is never a key.
        /// </summary>
        private readonly Dictionary<FusingGroup, IMultiCameraReadFuserAdapter<TRead>> m_fusers;
        /// <summary>
        /// Holds each added read together with its fuser, so the latency callback knows which fuser
        /// to notify without any lookup here.
        /// </summary>
        private readonly IMaxLatencyManager<FuserAndRead> m_maxLatencyManager;

        /// <summary>
        /// Ranges from 0 to 2, one per side that got a fuser.
        /// </summary>
        public int FuserCount => m_fusers.Count;

        /// <summary>
        /// <see cref="IReadFuserManager{TRead}.MaxLatency"/>
        /// </summary>
        public TimeSpan MaxLatency => m_maxLatencyManager.Latency;

        /// <summary>
        /// <see cref="IReadFuserManager{TRead}.FusedReadOutput"/>
        /// </summary>
        public event EventHandler<FusedReadOutputEventArgs<TRead>> FusedReadOutput;

        public ReadFuserManager(
            ConnectionSettings[] connectionSettings,
            TimeSpan latency,
            Func<string, IMultiCameraReadFuserAdapter<TRead>> multiCameraReadFuserFactoryMethod,
            IMessageManager messageManager,
            IStopwatch stopwatch)
        {
            Guard.ArgumentNotNull(connectionSettings, nameof(connectionSettings));
            Guard.ArgumentNotNull(multiCameraReadFuserFactoryMethod, nameof(multiCameraReadFuserFactoryMethod));
            Guard.ArgumentNotNull(messageManager, nameof(messageManager));

            // Fusers are created before any event wiring, so a factory failure throws before the
            // try block and nothing needs unhooking.
            m_fusers = CreateFusers(connectionSettings, multiCameraReadFuserFactoryMethod, messageManager);
            Guard.NotNull(m_fusers, nameof(m_fusers));

            // If subscribing or building the latency manager throws, Dispose unhooks whatever was
            // already subscribed and skips null members, and then the exception is rethrown.
            try
            {
                foreach (var multiCameraReadFuser in m_fusers.Values)
                {
                    multiCameraReadFuser.FusedReadOutput += OnFusedReadOutput;
                }

                // Created unsignalled and handed to the latency manager; this class keeps the
                // reference and disposes it in Dispose.
                m_maxLatencyAutoResetEvent = new System.Threading.AutoResetEvent(false);
                m_maxLatencyManager = new MaxLatencyManager<FuserAndRead>(
                    latency,
                    messageManager,
                    stopwatch,
                    m_maxLatencyAutoResetEvent);
                m_maxLatencyManager.LatencyReached += OnMaxLatencyManagerLatencyReached;
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Unsubscribes from every fuser before disposing the latency manager and then its wait
        /// handle; each step tolerates a partly built instance.
        /// </summary>
        public void Dispose()
        {
            if (m_fusers != null)
            {
                foreach (var multiCameraReadFuser in m_fusers.Values)
                {
                    multiCameraReadFuser.FusedReadOutput -= OnFusedReadOutput;
                }
            }
            if (m_maxLatencyManager != null)
            {
                m_maxLatencyManager.LatencyReached -= OnMaxLatencyManagerLatencyReached;
                m_maxLatencyManager.Dispose();
            }
            m_maxLatencyAutoResetEvent?.Dispose();
        }

        /// <summary>
        /// Re-raises with this manager as sender; AddRead also calls it directly for reads that
        /// bypass fusion, so subscribers see both kinds of output through one event.
        /// </summary>
        private void OnFusedReadOutput(object sender, FusedReadOutputEventArgs<TRead> fusedReadOutputEventArgs)
        {
            Guard.NotNull(fusedReadOutputEventArgs, nameof(fusedReadOutputEventArgs));
            FusedReadOutput?.Invoke(this, fusedReadOutputEventArgs);
        }

        /// <summary>
        /// Static because everything it needs arrives in the event's paired fuser and read.
        /// </summary>
        private static void OnMaxLatencyManagerLatencyReached(object sender, MaxLatencyReachedEventArgs<FuserAndRead> maxLatencyReachedEventArgs)
        {
            Guard.ArgumentNotNull(maxLatencyReachedEventArgs, nameof(maxLatencyReachedEventArgs));

            var fuserAndRead = maxLatencyReachedEventArgs.Object;
            Guard.NotNull(fuserAndRead, nameof(fuserAndRead));

            var fuser = fuserAndRead.Fuser;
            var read = fuserAndRead.Read;
            Guard.NotNull(fuser, nameof(fuser));
            Guard.NotNull(read, nameof(read));

            fuser.LatencyReached(read);
        }

        /// <summary>
        /// Example: a LeftOne read maps to Left with index 1; if a Left fuser exists, the read goes
        /// to it as camera 1 and is tracked for latency, otherwise a Roof read (group None) is
        /// emitted immediately. An orientation outside the mapping throws
        /// ArgumentOutOfRangeException before anything happens.
        /// </summary>
        public void AddRead(TRead read, CameraOrientationType cameraOrientation)
        {
            Guard.NotNull(read, nameof(read));
            var groupAndCameraIndex = GetGroupAndCameraIndex(cameraOrientation);

            // A missing group leaves fuser at its default null, which picks the bypass branch
            // below.
            m_fusers.TryGetValue(groupAndCameraIndex.Group, out var fuser);
            if (fuser != null)
            {
                fuser.AddRead(read, groupAndCameraIndex.CameraIndex);
                // The fuser receives the read before latency tracking starts for it.
                m_maxLatencyManager.Add(new FuserAndRead(fuser, read));
            }
            else
            {
                OnFusedReadOutput(this, new FusedReadOutputEventArgs<TRead>(read));
            }
        }

        /// <summary>
        /// Example: settings listing LeftZero, LeftOne and RightFront give Left a count of 2 and
        /// Right a count of 1, so only a Left fuser is made, and its factory receives "Left".
        /// Repeated orientations are counted again, so two LeftZero entries also yield a Left
        /// fuser.
        /// </summary>
        private static Dictionary<FusingGroup, IMultiCameraReadFuserAdapter<TRead>> CreateFusers(
            ConnectionSettings[] connectionSettings,
            Func<string, IMultiCameraReadFuserAdapter<TRead>> multiCameraReadFuserFactoryMethod,
            IMessageManager messageManager)
        {
            var countsPerGroup = new Dictionary<FusingGroup, int>();
            foreach (var connectionSetting in connectionSettings)
            {
                foreach (var connectionSettingCameraOrientation in connectionSetting.SettingCamerasOrientation)
                {
                    var cameraOrientation = connectionSettingCameraOrientation.CameraOrientation;
                    var fusingGroup = GetGroup(cameraOrientation);
                    if (fusingGroup == FusingGroup.None)
                    {
                        continue;
                    }

                    if (!countsPerGroup.ContainsKey(fusingGroup))
                    {
                        countsPerGroup.Add(fusingGroup, 1);
                    }
                    else
                    {
                        countsPerGroup[fusingGroup]++;
                    }
                }
            }

            var multiCameraReadFusers = new Dictionary<FusingGroup, IMultiCameraReadFuserAdapter<TRead>>();
            foreach (var countPerGroupKeyValuePair in countsPerGroup)
            {
                var numberOfCamerasInTheGroup = countPerGroupKeyValuePair.Value;
                if (numberOfCamerasInTheGroup <= 1)
                {
                    continue;
                }

                var fusingGroup = countPerGroupKeyValuePair.Key;
                messageManager.PostInfo("ReadFusing",
                    $"Creating MultiCameraReadFuser for {numberOfCamerasInTheGroup} cameras on {fusingGroup}");

                var fuser = multiCameraReadFuserFactoryMethod(fusingGroup.ToString());
                Guard.NotNull(fuser, nameof(fuser));
                multiCameraReadFusers.Add(fusingGroup, fuser);
            }
            return multiCameraReadFusers;
        }

        private static FusingGroup GetGroup(CameraOrientationType cameraOrientation)
        {
            return GetGroupAndCameraIndex(cameraOrientation).Group;
        }

        /// <summary>
        /// The camera index is the camera's position within its side (0 or 1) and is passed to the
        /// fuser's AddRead.
        /// </summary>
        private static GroupAndCameraIndex GetGroupAndCameraIndex(CameraOrientationType cameraOrientation)
        {
            switch (cameraOrientation)
            {
                case CameraOrientationType.Roof:
                case CameraOrientationType.Unknown:
                case CameraOrientationType.RearCenter:
                    return new GroupAndCameraIndex(FusingGroup.None, 0);
                case CameraOrientationType.LeftZero:
                    return new GroupAndCameraIndex(FusingGroup.Left, 0);
                case CameraOrientationType.LeftOne:
                    return new GroupAndCameraIndex(FusingGroup.Left, 1);
                case CameraOrientationType.RightFront:
                    return new GroupAndCameraIndex(FusingGroup.Right, 0);
                case CameraOrientationType.RightRear:
                    return new GroupAndCameraIndex(FusingGroup.Right, 1);
                default:
                    throw new ArgumentOutOfRangeException(nameof(cameraOrientation),
                        $"Unknown camera orientation {cameraOrientation}");
            }
        }

        /// <summary>
        /// None marks orientations that are never fused and is the group ignored when counting.
        /// </summary>
        private enum FusingGroup
        {
            None,
            Left,
            Right
        }

        private readonly struct GroupAndCameraIndex
        {
            public readonly FusingGroup Group;
            public readonly int CameraIndex;

            public GroupAndCameraIndex(FusingGroup fusingGroup, int cameraIndex)
            {
                Group = fusingGroup;
                CameraIndex = cameraIndex;
            }
        }

        private readonly struct FuserAndRead
        {
            public readonly IMultiCameraReadFuserAdapter<TRead> Fuser;
            public readonly TRead Read;

            public FuserAndRead(IMultiCameraReadFuserAdapter<TRead> fuser, TRead read)
            {
                Fuser = fuser;
                Read = read;
            }
        }

        /// <summary>
        /// Owned by this instance and shared only with the latency manager it creates.
        /// </summary>
        private readonly System.Threading.AutoResetEvent m_maxLatencyAutoResetEvent;
    }
}
