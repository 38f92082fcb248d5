/*
 * Tracks image loading for the read shown in a read viewer and exposes flags that say whether its
 * context and plate images are available, missing, being downloaded or failed. The constructor
 * binds DisplayMap and DisplayedRead to the viewer, so a new read starts QueryImages while a map
 * toggle only recomputes the flags. Initialize supplies the workspace; until it runs, no download
 * starts and the flags reflect only the images already on the read. A download's continuation
 * returns to the dispatcher, stores the images on the read it was started for, and updates the
 * flags only if that read is still shown. Dispose removes both bindings so viewer changes stop
 * reaching this object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;

namespace Lantedor.QualaZo.Patroller.Controls.LeftPane
{
    public sealed class ReadViewerImagesManager : DependencyObject, IDisposable
    {
        #region Private Members

        public static readonly DependencyProperty IsContextImageAvailableDependencyProperty = DependencyProperty.Register(
            nameof(IsContextImageAvailable), typeof(bool), typeof(ReadViewerImagesManager), new PropertyMetadata(default(bool)));
        public static readonly DependencyProperty IsContextImageMissingDependencyProperty = DependencyProperty.Register(
            nameof(IsContextImageMissing), typeof(bool), typeof(ReadViewerImagesManager), new PropertyMetadata(default(bool)));
        /// <summary>
        /// These two properties are private and have no setter; their values arrive only through
        /// the bindings made in the constructor, and their change callbacks drive all querying and
        /// flag updates.
        /// </summary>
        private static readonly DependencyProperty DisplayedReadDependencyProperty = DependencyProperty.Register(
            nameof(DisplayedRead), typeof(Read), typeof(ReadViewerImagesManager), new PropertyMetadata(null, OnDisplayedReadChanged));
        private static readonly DependencyProperty DisplayMapDependencyProperty = DependencyProperty.Register(
            nameof(DisplayMap), typeof(bool), typeof(ReadViewerImagesManager), new PropertyMetadata(default(bool), OnDisplayMapChanged));
        private static readonly DependencyProperty IsDownloadErrorDependencyProperty = DependencyProperty.Register(
            nameof(IsDownloadError), typeof(bool), typeof(ReadViewerImagesManager), new PropertyMetadata(default(bool)));
        public static readonly DependencyProperty IsLprImageAvailableDependencyProperty = DependencyProperty.Register(
            nameof(IsLprImageAvailable), typeof(bool), typeof(ReadViewerImagesManager), new PropertyMetadata(default(bool)));
        public static readonly DependencyProperty IsLprImageMissingDependencyProperty = DependencyProperty.Register(
            nameof(IsLprImageMissing), typeof(bool), typeof(ReadViewerImagesManager), new PropertyMetadata(default(bool)));
        public static readonly DependencyProperty IsQueryingDependencyProperty = DependencyProperty.Register(
            nameof(IsQuerying), typeof(bool), typeof(ReadViewerImagesManager), new PropertyMetadata(default(bool)));
        /// <summary>
        /// Makes Dispose safe to call more than once.
        /// </summary>
        private bool m_disposed;
        private IPatrollerWorkspace m_patrollerWorkspace;
        #endregion

        public bool IsContextImageAvailable
        {
            get { return (bool)GetValue(IsContextImageAvailableDependencyProperty); }
            private set { SetValue(IsContextImageAvailableDependencyProperty, value); }
        }

        public bool IsContextImageMissing
        {
            get { return (bool)GetValue(IsContextImageMissingDependencyProperty); }
            private set { SetValue(IsContextImageMissingDependencyProperty, value); }
        }

        public bool IsDownloadError
        {
            get { return (bool)GetValue(IsDownloadErrorDependencyProperty); }
            private set { SetValue(IsDownloadErrorDependencyProperty, value); }
        }

        public bool IsLprImageAvailable
        {
            get { return (bool)GetValue(IsLprImageAvailableDependencyProperty); }
            private set { SetValue(IsLprImageAvailableDependencyProperty, value); }
        }

        public bool IsLprImageMissing
        {
            get { return (bool)GetValue(IsLprImageMissingDependencyProperty); }
            private set { SetValue(IsLprImageMissingDependencyProperty, value); }
        }

        public bool IsQuerying
        {
            get { return (bool)GetValue(IsQueryingDependencyProperty); }
            private set { SetValue(IsQueryingDependencyProperty, value); }
        }

        private Read DisplayedRead
        {
            get { return (Read)GetValue(DisplayedReadDependencyProperty); }
        }

        private bool DisplayMap
        {
            get { return (bool)GetValue(DisplayMapDependencyProperty); }
        }
        
        /// <summary>
        ///     Initializes a new instance of the <see cref="ReadViewerImagesManager" /> class.
        /// </summary>
        /// <param name="readViewer">The read viewer </param>
        /// <exception cref="ArgumentNullException">readViewer</exception>
        public ReadViewerImagesManager(ReadViewer readViewer)
        {
            Guard.ArgumentNotNull(readViewer, nameof(readViewer));

            // Set bindings
            BindingOperations.SetBinding(this, DisplayMapDependencyProperty, new Binding
            {
                Source = readViewer,
                Path = new PropertyPath(nameof(readViewer.DisplayMap)),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            // A change callback that fires before Initialize finds no workspace, so it only sets
            // the flags from the read's current images.
            BindingOperations.SetBinding(this, DisplayedReadDependencyProperty, new Binding
            {
                Source = readViewer,
                Path = new PropertyPath(nameof(readViewer.DisplayedRead)),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }

        public void Dispose()
        {
            if (m_disposed)
                return;

            // After these calls, read or map changes in the viewer no longer trigger queries or
            // flag updates.
            BindingOperations.ClearBinding(this, DisplayMapDependencyProperty);
            BindingOperations.ClearBinding(this, DisplayedReadDependencyProperty);

            m_disposed = true;
        }

        private static void OnDisplayedReadChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var imagesManager = (ReadViewerImagesManager)dependencyObject;

            imagesManager.QueryImages();
        }

        private static void OnDisplayMapChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var imagesManager = (ReadViewerImagesManager)dependencyObject;

            // DisplayMap only affects where the context image may show, so no new download is
            // needed, just a recomputation of the flags.
            imagesManager.SetImagesVisibility(imagesManager.DisplayedRead);
        }

        #region Public Methods
        /// <summary>
        ///     Initialize this instance.
        /// </summary>
        /// <param name="patrollerWorkspace">The patroller workspace.</param>
        /// <exception cref="ArgumentNullException">patrollerWorkspace</exception>
        public void Initialize(IPatrollerWorkspace patrollerWorkspace)
        {
            // VerifyAccess throws if this is called from a thread other than the dispatcher's,
            // because the dependency properties set below must be written there.
            Dispatcher.VerifyAccess();

            Guard.ArgumentNotNull(patrollerWorkspace, nameof(patrollerWorkspace));

            m_patrollerWorkspace = patrollerWorkspace;

            // Starts from the read currently shown, if any.
            QueryImages();
        }
        #endregion

        #region Private Methods
        private void CompleteQueryImages(Read displayedRead, Dictionary<ImagePurposeType, ImageWithId> images, bool hasErrors)
        {
            // The download continuation runs on a thread pool thread; Invoke re-enters this method
            // on the dispatcher and blocks until it finishes, so the code below always runs with
            // dispatcher access.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => CompleteQueryImages(displayedRead, images, hasErrors));
                return;
            }

            // Any error clears both images; otherwise each is taken only if its key is present,
            // e.g. a result holding only an LPR entry leaves ContextImage null and sets
            // PlateImage.
            displayedRead.ContextImage = !hasErrors && images.ContainsKey(ImagePurposeType.Context) ? images[ImagePurposeType.Context].Image : null;
            displayedRead.PlateImage = !hasErrors && images.ContainsKey(ImagePurposeType.LPR) ? images[ImagePurposeType.LPR].Image : null;

            // The user may have moved to another read during the download. Its images are still
            // stored on the old read, so reselecting it later finds an image and skips the query,
            // but the flags are only changed for the read now displayed.
            if (ReferenceEquals(displayedRead, DisplayedRead))
            {
                UpdateQueryState(displayedRead, false, hasErrors);
            }

            // Only a successful download is copied to the cache, so a failed one leaves cached
            // images as they were.
            if (!hasErrors)
            {
                UpdateCachedReadImages(displayedRead);
            }
        }

        /// <summary>
        /// A download is needed only for a non-null read whose metadata holds the "hide_shared" key
        /// and that has neither image yet; a read with either image already set is treated as
        /// complete.
        /// </summary>
        private static bool MustQueryImages(Read displayedRead)
        {
            if (displayedRead == null)
                return false;

            if (!displayedRead.Metadata.ContainsKey("hide_shared"))
                return false;

            if (displayedRead.ContextImage != null || displayedRead.PlateImage != null)
                return false;

            return true;
        }

        private void QueryImages()
        {
            Read displayedRead = DisplayedRead;

            // Without a workspace nothing can be downloaded, so the read is handled as if no query
            // were needed.
            if (!MustQueryImages(displayedRead) || m_patrollerWorkspace == null)
            {
                // Ends the state of an earlier read's download, whose completion no longer does.
                UpdateQueryState(displayedRead, false, false);
                UpdateCachedReadImages(displayedRead);

                return;
            }

            QueryImagesAsync(displayedRead);
        }

        private void QueryImagesAsync(Read displayedRead)
        {
            // Update the query status
            UpdateQueryState(displayedRead, true, false);

            // The try only covers exceptions thrown while starting the download; a task that
            // faults later is handled in the continuation.
            try
            {
                // Start the query task
                Task<Dictionary<ImagePurposeType, ImageWithId>> getReadImagesTask = m_patrollerWorkspace.Patroller.DownloadContextLprImagesAsync(displayedRead.Id);
                getReadImagesTask.ContinueWith(images =>
                {
                    // A faulted task yields an empty dictionary and hasErrors true, which clears
                    // both images and raises IsDownloadError.
                    Dictionary<ImagePurposeType, ImageWithId> readImages = images.Exception == null
                        ? images.Result
                        : new Dictionary<ImagePurposeType, ImageWithId>();

                    CompleteQueryImages(displayedRead, readImages, images.Exception != null);
                });
            }
            catch (Exception)
            {
                CompleteQueryImages(displayedRead, new Dictionary<ImagePurposeType, ImageWithId>(), true);
            }
        }

        private void ResetImagesVisibility()
        {
            // With no read displayed, every flag goes false, so neither image nor any query or
            // error indicator is shown.
            IsContextImageMissing = IsContextImageAvailable = false;
            IsLprImageMissing = IsLprImageAvailable = false;
            IsDownloadError = false;
            IsQuerying = false;
        }

        private void SetContextImageVisibility(Read displayedRead)
        {
            // The context image area is in use only when no query is running and the map is not
            // taking its place: map turned off, no workspace yet, or the workspace reports no map.
            // For example, DisplayMap true with a map available gives false for both context
            // flags.
            var isContextOrMapVisible = !IsQuerying &&
                                        (!DisplayMap || m_patrollerWorkspace == null || !m_patrollerWorkspace.IsMapAvailable);

            // Missing and Available are never both true; both are false while querying or after a
            // download error.
            IsContextImageMissing = !IsDownloadError && isContextOrMapVisible && displayedRead.ContextImage == null;
            IsContextImageAvailable = !IsDownloadError && isContextOrMapVisible && displayedRead.ContextImage != null;
        }

        private void SetImagesVisibility(Read displayedRead)
        {
            if (displayedRead == null)
            {
                ResetImagesVisibility();
                return;
            }

            SetContextImageVisibility(displayedRead);
            SetLprImageVisibility(displayedRead);
        }

        private void SetLprImageVisibility(Read displayedRead)
        {
            // Unlike the context image, the plate image does not depend on the map, so only the
            // query state matters here.
            var isLprOrMapVisible = !IsQuerying;

            IsLprImageMissing = !IsDownloadError && isLprOrMapVisible && displayedRead.PlateImage == null;
            IsLprImageAvailable = !IsDownloadError && isLprOrMapVisible && displayedRead.PlateImage != null;
        }

        private void UpdateCachedReadImages(Read displayedRead)
        {
            // Only shared reads are written back, and only when the reads service has a
            // Normal-size cached copy with the same Id; otherwise nothing changes.
            if (displayedRead == null || !displayedRead.IsSharedRead || m_patrollerWorkspace == null)
                return;

            var hitsAndReadsService = m_patrollerWorkspace.Services.Get<IReadsHitsService>();
            var cachedRead = hitsAndReadsService.GetReadFromCache(displayedRead.Id, ImageSizeMode.Normal);
            if (cachedRead == null)
                return;

            cachedRead.ContextImage = displayedRead.ContextImage;
            cachedRead.PlateImage = displayedRead.PlateImage;
        }

        private void UpdateQueryState(Read displayedRead, bool isQueryingImages, bool hasQueryErrors)
        {
            // Update the status
            IsQuerying = isQueryingImages;
            // Both state flags are set before SetImagesVisibility because it reads IsQuerying and
            // IsDownloadError to compute the image flags.
            IsDownloadError = hasQueryErrors;

            SetImagesVisibility(displayedRead);
        }
        #endregion
    }
}
