/*
 * Keeps one ordered list of contexts and passes every call on to each of them in turn, wrapping
 * each call in its own try/catch so that one failing context is logged through
 * PostExceptionMessage and the loop moves on to the next. The constructor fills the list once:
 * internal contexts first, then either the static TestContext alone or the contexts named in the
 * configuration setting. The boolean properties combine the contexts' answers, with OR for the
 * display and minimize flags and AND for hit validity. Hit accept and enforce events are forwarded
 * only when some context is active, and vehicle images are loaded from the database around that
 * forwarding. Dispose disposes every context and resets the static TestContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Addins.Contexts;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Lpr;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Configuration;
using IContext = QualaZo.Mobile.ServerContext.IContext;
using BaseContext = QualaZo.Mobile.ServerContext.BaseContext;
using DownloadInfoStatusChangedEventArgs = Lantedor.QualaZo.Common.Facades.DownloadInfoStatusChangedEventArgs;

namespace Lantedor.QualaZo.Patroller.Core.Addins
{
    /// <summary>
    /// Updates contexts with events, data and configurations.
    /// </summary>
    sealed class ContextManager : IDisposable, IBaseContextValidator, IHitValidator, IVehicleValidator, IUnitStateListener, IListener, IZoneListener
    {
        /// <summary>
        /// Filled only by the constructor and emptied by Dispose(true); contexts receive events in
        /// the order they were added.
        /// </summary>
        readonly List<IContext> m_contexts = new List<IContext>();
        /// <summary>
        /// Used only by ReloadVehicleImages; it is not checked for null here, so a null provider is
        /// only reached when a hit needs images.
        /// </summary>
        readonly IDatabaseProvider m_databaseProvider;
        /// <summary>
        /// Set on the first Dispose so that later calls, including the finalizer, do nothing.
        /// </summary>
        bool m_disposed;

        /// <summary>
        /// Static and shared by all instances. When it is set before construction, it is added
        /// after the internal contexts and the configured context files are skipped. Dispose(true)
        /// resets it to null.
        /// </summary>
        public static IContext TestContext = null;

        /// <summary>
        /// True if at least one context returns true. A context that throws counts as false, and an
        /// empty list gives false.
        /// </summary>
        public bool DisplayHitAcceptReasons
        {
            get
            {
                bool displayHitReasons = false;
                foreach (var context in m_contexts)
                {
                    try
                    {
                        displayHitReasons |= context.DisplayHitAcceptReasons;
                    }
                    catch (Exception x)
                    {
                        PostExceptionMessage("DisplayHitAcceptReasons", context, x);
                    }
                }

                return displayHitReasons;
            }
        }

        public bool ExistsServerContext
        {
            get { return m_contexts.Any(m => m.IsActive); }
        }

        /// <summary>
        /// AND of all contexts, starting from true. An empty list therefore reports the hit as
        /// valid, and a throwing context does not veto it. For example, answers of true and false
        /// give false.
        /// </summary>
        public bool IsHitValid
        {
            get
            {
                bool isHitValid = true;
                foreach (var context in m_contexts)
                {
                    try
                    {
                        isHitValid &= context.IsHitValid;
                    }
                    catch (Exception x)
                    {
                        PostExceptionMessage("IsHitValid", context, x);
                    }
                }

                return isHitValid;
            }
        }

        /// <summary>
        /// OR of all contexts, like DisplayHitAcceptReasons. Any single context asking to minimize
        /// wins.
        /// </summary>
        public bool MinimizeApplication
        {
            get
            {
                bool minimize = false;
                foreach (var context in m_contexts)
                {
                    try
                    {
                        minimize |= context.MinimizeApplication;
                    }
                    catch (Exception x)
                    {
                        PostExceptionMessage("MinimizeApplication", context, x);
                    }
                }

                return minimize;
            }
        }

        /// <summary>
        /// internalContexts may be null. Configured contexts are read from SettingsManager at
        /// construction time only, so later changes to the setting are not picked up by this
        /// instance.
        /// </summary>
        public ContextManager(IEnumerable<IContext> internalContexts, IDatabaseProvider databaseProvider)
        {
            m_databaseProvider = databaseProvider;

            if (internalContexts != null)
            {
                foreach (var context in internalContexts)
                {
                    try
                    {
                        // InitContext runs before Add, so a context whose initialization throws is
                        // never added and later gets no events and no Dispose call.
                        context.InitContext();
                        m_contexts.Add(context);
                        MessageManager.This.PostInfo(nameof(ContextManager), "Initialized internal context " + context.GetType().Name);
                    }
                    catch (Exception x)
                    {
                        MessageManager.This.PostWarning(nameof(ContextManager), "Could not initialize internal context " + context.GetType().Name, x);
                    }
                }
            }

            // The early return means a test context replaces every configured context, but it does
            // not replace the internal ones. It is added without InitContext being called.
            if (TestContext != null)
            {
                m_contexts.Add(TestContext);
                return;
            }

            if (SettingsManager.SettingContextFileName != null)
            {
                // The setting is split on ':' and empty entries are dropped. For example, "A::B:"
                // yields the two files "A" and "B". An empty setting loads nothing.
                string[] contextFiles = SettingsManager.SettingContextFileName.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string file in contextFiles)
                {
                    try
                    {
                        // A file that fails to create or to initialize is logged as an error,
                        // which is stronger than the warning used for internal contexts, and the
                        // remaining files are still tried.
                        var context = ContextFactory<BaseContext>.Create(file);
                        context.InitContext();
                        m_contexts.Add(context);
                        MessageManager.This.PostInfo(nameof(ContextManager), "Loaded context " + file);
                    }
                    catch (Exception x)
                    {
                        MessageManager.This.PostError(nameof(ContextManager), "Could not load context " + file, x);
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ContextManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// With disposing false (the finalizer path), the contexts are not touched, because they
        /// may already have been finalized; only the flag is set.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (m_disposed == false)
            {
                if (disposing)
                {
                    // Resetting the static field keeps a later ContextManager from picking up this
                    // test context.
                    TestContext = null;

                    foreach (var context in m_contexts)
                    {
                        try
                        {
                            context.Dispose();
                        }
                        catch (Exception x)
                        {
                            PostExceptionMessage(nameof(Dispose), context, x);
                        }
                    }

                    m_contexts.Clear();
                }
            }

            m_disposed = true;
        }

        /// <summary>
        /// Returns before any database read when no context is active, so inactive contexts never
        /// see accepted hits.
        /// </summary>
        public void OnHitAccept(Hit hit, bool isAccepted)
        {
            if (ExistsServerContext == false)
            {
                return;
            }

            // Each vehicle is filled with any missing images before the contexts run, so that they
            // receive complete images. The returned flags record whether any image slot was empty.
            bool shouldRemoveVehicleImages1 = ReloadVehicleImages(hit.Vehicle, hit.HitRecord.SelectedTireImage2);
            bool shouldRemoveVehicleImages2 = ReloadVehicleImages(hit.VehicleOvertime, hit.HitRecord.SelectedTireImage1);

            foreach (var context in m_contexts)
            {
                try
                {
                    context.OnHitAccept(hit, isAccepted);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(OnHitAccept), context, x);
                }
            }

            // Runs after every context has finished. RemoveVehicleImages clears all three slots,
            // including any that were already filled before the reload.
            if (shouldRemoveVehicleImages1)
            {
                RemoveVehicleImages(hit.Vehicle);
            }
            if (shouldRemoveVehicleImages2)
            {
                RemoveVehicleImages(hit.VehicleOvertime);
            }
        }

        /// <summary>
        /// Follows the same sequence as OnHitAccept: check for an active context, reload images,
        /// forward, then clear.
        /// </summary>
        public void OnHitEnforced(Hit hit, bool isEnforced)
        {
            if (ExistsServerContext == false)
            {
                return;
            }

            bool shouldRemoveVehicleImages1 = ReloadVehicleImages(hit.Vehicle, hit.HitRecord.SelectedTireImage2);
            bool shouldRemoveVehicleImages2 = ReloadVehicleImages(hit.VehicleOvertime, hit.HitRecord.SelectedTireImage1);

            foreach (var context in m_contexts)
            {
                try
                {
                    context.OnHitEnforced(hit, isEnforced);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(OnHitEnforced), context, x);
                }
            }

            if (shouldRemoveVehicleImages1)
            {
                RemoveVehicleImages(hit.Vehicle);
            }
            if (shouldRemoveVehicleImages2)
            {
                RemoveVehicleImages(hit.VehicleOvertime);
            }
        }

        /// <summary>
        /// Unlike accept and enforce, this is forwarded even when no context is active, and it does
        /// not reload images.
        /// </summary>
        public void OnHitStatusDisplayed(Hit hit)
        {
            foreach (var context in m_contexts)
            {
                try
                {
                    context.OnHitStatusDisplayed(hit);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(OnHitStatusDisplayed), context, x);
                }
            }
        }

        public void HandleDownloadInfoStatusChanged(DownloadInfoStatusChangedEventArgs e)
        {
            foreach (var context in m_contexts)
            {
                try
                {
                    context.HandleDownloadInfoStatusChanged(e);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(HandleDownloadInfoStatusChanged), context, x);
                }
            }
        }

        public void HandleLprImageClicked(LprImageClickedEventArgs e)
        {
            foreach (var context in m_contexts)
            {
                try
                {
                    context.HandleLprImageClicked(e);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(HandleLprImageClicked), context, x);
                }
            }
        }

        public void HandlePermitChanged(object source, PermitChangedEventArgs e)
        {
            foreach (var context in m_contexts)
            {
                try
                {
                    context.HandlePermitChanged(source, e);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(HandlePermitChanged), context, x);
                }
            }
        }

        public void HandlePermitFileParsed(IZoneProvider source, bool isChanged)
        {
            foreach (var context in m_contexts)
            {
                try
                {
                    context.HandlePermitFileParsed(source, isChanged);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(HandlePermitFileParsed), context, x);
                }
            }
        }

        public void HandlePolygonChanged(object source, PolygonChangedEventArgs e)
        {
            foreach (var context in m_contexts)
            {
                try
                {
                    context.HandlePolygonChanged(source, e);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(HandlePolygonChanged), context, x);
                }
            }
        }

        public void HandleUnitStateChanged(IUnitStateProvider source, UnitStateChangedEventArgs e)
        {
            foreach (var context in m_contexts)
            {
                try
                {
                    context.HandleUnitStateChanged(source, e);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(HandleUnitStateChanged), context, x);
                }
            }
        }

        public void HandleZoneChanged(object source, ZoneChangedEventArgs e)
        {
            foreach (var context in m_contexts)
            {
                try
                {
                    context.HandleZoneChanged(source, e);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(HandleZoneChanged), context, x);
                }
            }
        }

        public void HandleZoneFileParsed(object source, EventArgs e)
        {
            foreach (var context in m_contexts)
            {
                try
                {
                    context.HandleZoneFileParsed(source, e);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(HandleZoneFileParsed), context, x);
                }
            }
        }

        /// <summary>
        /// Returns the same reference that it received once every context has seen it; a null
        /// vehicle is passed through unchanged.
        /// </summary>
        public Vehicle OnVehicle(Vehicle vehicle)
        {
            foreach (var context in m_contexts)
            {
                try
                {
                    context.OnVehicle(vehicle);
                }
                catch (Exception x)
                {
                    PostExceptionMessage(nameof(OnVehicle), context, x);
                }
            }

            return vehicle;
        }

        /// <summary>
        /// Produces a message such as "[Some.Namespace.Addin] OnVehicle". It uses the full runtime
        /// type name, so entries from different contexts can be told apart.
        /// </summary>
        static void PostExceptionMessage(string methodName, IContext context, Exception x)
        {
            MessageManager.This.PostWarning(nameof(ContextManager), string.Format("[{0}] {1}", context.GetType().FullName, methodName), x);
        }

        /// <summary>
        /// Does nothing for a null vehicle, for example a hit without an overtime vehicle.
        /// </summary>
        static void RemoveVehicleImages(Vehicle vehicle)
        {
            if (vehicle == null)
            {
                return;
            }

            vehicle.LprImage = null;
            vehicle.ContextImage = null;
            vehicle.OverviewOrTireImage = null;
        }

        /// <summary>
        /// Returns true when at least one of the three image slots was empty, even if the database
        /// then returned nothing for it. A null vehicle, or one with all three images present,
        /// returns false without any database read.
        /// </summary>
        bool ReloadVehicleImages(Vehicle vehicle, Guid tireImageGuid)
        {
            bool needToReload = false;

            if (vehicle != null)
            {
                if (vehicle.LprImage == null)
                {
                    needToReload = true;
                    vehicle.LprImage = m_databaseProvider.ReadVehicleImage(vehicle.VehicleId, ImagePurposeType.LPR);

                    if (vehicle.LprImage != null)
                    {
                        // Each freshly read license plate or context image gets a new ImageId.
                        vehicle.LprImage.ImageId = Guid.NewGuid();
                    }
                }
                if (vehicle.ContextImage == null)
                {
                    needToReload = true;
                    vehicle.ContextImage = m_databaseProvider.ReadVehicleImage(vehicle.VehicleId, ImagePurposeType.Context);

                    if (vehicle.ContextImage != null)
                    {
                        vehicle.ContextImage.ImageId = Guid.NewGuid();
                    }
                }
                if (vehicle.OverviewOrTireImage == null)
                {
                    needToReload = true;
                    // The overview image is tried first. The tire image is read only if no
                    // overview exists and a tire image id was given, where Guid.Empty means none
                    // was given.
                    vehicle.OverviewOrTireImage = m_databaseProvider.ReadVehicleImage(vehicle.VehicleId, ImagePurposeType.Overview);

                    if (vehicle.OverviewOrTireImage == null && tireImageGuid.Equals(Guid.Empty) == false)
                    {
                        vehicle.OverviewOrTireImage = m_databaseProvider.ReadTireImage(tireImageGuid);
                    }

                    //Give unique ImageId to Overview or Tire image.
                    if (vehicle.OverviewOrTireImage != null)
                    {
                        // Unlike the other two images, an ImageId that is already set is kept, and
                        // a new one is created only when the id is empty.
                        if (vehicle.OverviewOrTireImage.ImageId.Equals(Guid.Empty))
                        {
                            vehicle.OverviewOrTireImage.ImageId = Guid.NewGuid();
                        }
                    }
                }
            }

            return needToReload;
        }
    }
}
