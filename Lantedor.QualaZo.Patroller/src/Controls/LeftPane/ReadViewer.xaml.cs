using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Common.Controls;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.Patroller.Core.Positioning;
using Lantedor.QualaZo.Patroller.Monitors;
using Lantedor.QualaZo.Patroller.Module.Maps;
using Lantedor.QualaZo.Patroller.Pages;
using Lantedor.Mapping;
using Lantedor.Mapping.Interface;
using Lantedor.Windows.Controls;
using Lantedor.Windows.Data;
using Lantedor.Windows.Data.Diagnostics;
using Lantedor.Workspace;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Lantedor.QualaZo.Patroller.Controls.LeftPane
{
   /// <summary>
   /// Interaction logic for ReadViewer.xaml
   /// </summary>
   public partial class ReadViewer : PlateViewerBase
   {
      /// <summary>
      /// Dependency property: AnalyticsFontSize
      /// </summary>
      public static readonly DependencyProperty AnalyticsFontSizeProperty = DependencyProperty.Register(
             name: "AnalyticsFontSize",
             propertyType: typeof(double),
             ownerType: typeof(ReadViewer),
             typeMetadata: new PropertyMetadata(defaultValue: 16d));

      /// <summary>
      /// Dependency property: DisplayDeleteButton
      /// </summary>
      public static readonly DependencyProperty DisplayDeleteButtonProperty = DependencyProperty.Register(
             name: "DisplayDeleteButton",
             propertyType: typeof(bool),
             ownerType: typeof(ReadViewer),
             typeMetadata: new UIPropertyMetadata(defaultValue: false));

      /// <summary>
      /// Dependency property: DisplayExtraInformation
      /// </summary>
      public static readonly DependencyProperty DisplayExtraInformationProperty = DependencyProperty.Register(
             name: "DisplayExtraInformation",
             propertyType: typeof(bool),
             ownerType: typeof(ReadViewer),
             typeMetadata: new UIPropertyMetadata(defaultValue: false));

      /// <summary>
      /// Dependency property: DisplayMap
      /// </summary>
      public static readonly DependencyProperty DisplayMapProperty = DependencyProperty.Register(
             name: "DisplayMap",
             propertyType: typeof(bool),
             ownerType: typeof(ReadViewer),
             typeMetadata: new UIPropertyMetadata(defaultValue: false));

      /// <summary>
      /// Dependency property: DisplayPrintButton
      /// </summary>
      public static readonly DependencyProperty DisplayPrintButtonProperty = DependencyProperty.Register(
             name: "DisplayPrintButton",
             propertyType: typeof(bool),
             ownerType: typeof(ReadViewer),
             typeMetadata: new UIPropertyMetadata(defaultValue: false));

      /// <summary>
      /// Dependency property: TextFontSize
      /// </summary>
      public static readonly DependencyProperty TextFontSizeProperty = DependencyProperty.Register(
             name: "TextFontSize",
             propertyType: typeof(double),
             ownerType: typeof(ReadViewer),
             typeMetadata: new PropertyMetadata(defaultValue: 20d));

      /// <summary>
      /// Gets the analytics font size.
      /// </summary>
      public double AnalyticsFontSize
      {
         get { return (double)GetValue(AnalyticsFontSizeProperty); }
         private set { SetValue(AnalyticsFontSizeProperty, value); }
      }

      /// <summary>
      /// Property: DisplayDeleteButton  
      /// </summary>
      public bool DisplayDeleteButton
      {
         get { return (bool)GetValue(DisplayDeleteButtonProperty); }
         set { SetValue(DisplayDeleteButtonProperty, value); }
      }

      /// <summary>
      /// Property: DisplayExtraInformation  
      /// </summary>
      public bool DisplayExtraInformation
      {
         get { return (bool)GetValue(DisplayExtraInformationProperty); }
         set { SetValue(DisplayExtraInformationProperty, value); }
      }

      /// <summary>
      /// Property: DisplayMap  
      /// </summary>
      public bool DisplayMap
      {
         get { return (bool)GetValue(DisplayMapProperty); }
         set { SetValue(DisplayMapProperty, value); }
      }

      /// <summary>
      /// Property: DisplayPrintButton  
      /// </summary>
      public bool DisplayPrintButton
      {
         get { return (bool)GetValue(DisplayPrintButtonProperty); }
         set { SetValue(DisplayPrintButtonProperty, value); }
      }

      /// <summary>
      /// Gets the read viewer images manager.
      /// </summary>
      public ReadViewerImagesManager ReadViewerImagesManager { get; private set; }

      /// <summary>
      /// Gets the text font size.
      /// </summary>
      public double TextFontSize
      {
         get { return (double)GetValue(TextFontSizeProperty); }
         private set { SetValue(TextFontSizeProperty, value); }
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="ReadViewer"/> class.
      /// </summary>
      public ReadViewer()
      {
         // The images manager is created before InitializeComponent, so it already exists when the
         // XAML is loaded. It is not usable until Initialize gives it the workspace.
         ReadViewerImagesManager = new ReadViewerImagesManager(this);

         InitializeComponent();

         // Scales the registered default by the user's percentage setting, so the bound text sizes
         // follow it. With a setting of 120, the 20 default gives 20 * 120 * 0.01 = 24.
         TextFontSize = (double)TextFontSizeProperty.DefaultMetadata.DefaultValue * SettingsManager.SettingFontSizeScaling * 0.01;
         // Same scaling for the analytics size. With a setting of 120, the 16 default gives 19.2.
         AnalyticsFontSize = (double)AnalyticsFontSizeProperty.DefaultMetadata.DefaultValue * SettingsManager.SettingFontSizeScaling * 0.01;
      }

      //======================================================================
      // IDispose implementation
      //======================================================================
      /// <summary>
      /// Releases all resources used by this <see cref="PlateViewerBase"/>.
      /// </summary>
      public override void Dispose()
      {
         // Detaches the mouse handlers from the current map engine before the base class disposes.
         // This stops the engine from calling back into a disposed viewer.
         UnsubscribeMapEngine();

         // The offload handler is only attached once the workspace is initialized, so the
         // patroller may be missing when the viewer is disposed.
         if (Workspace?.Patroller != null)
         {
            Workspace.Patroller.OffloadStatusChanged -= OnOffloadStatusChanged;
         }

         base.Dispose();
      }

      //======================================================================
      // Override methods
      //======================================================================
      /// <summary>
      /// Called when the property that contains the read displayed on the viewer changed.
      /// </summary>
      protected override void OnDisplayedReadChanged()
      {
         // The base class updates the displayed read first, and the hit marker below is then built
         // from that read's location.
         base.OnDisplayedReadChanged();

         // Only a read that has a hit gets a hit marker. ShowHitOnMap clears the map, so the hit
         // marker replaces any read marker shown before.
         if (DisplayedRead != null && Hit != null)
         {
            ShowHitOnMap(Hit);
         }
      }

      /// <summary>
      /// Called when the property that contains the read to show in the <see cref="ReadViewerBase"/> changed.
      /// </summary>
      protected override void OnReadChanged()
      {
         // display the new read
         base.OnReadChanged();

         // display the new read on the map
         ShowReadOnMap(Read);

         // Refreshed on every read change. It is refreshed again when offload returns to idle, so
         // a read can become deletable without the read changing.
         DisplayDeleteButton = CanDeleteRead(Read);
      }

      /// <summary>
      /// Called when the workspace is just initialized.
      /// </summary>
      /// <param name="sender">sender of the event</param>
      /// <param name="e">our event arguments</param>
      protected override void OnWorkspaceInitialized(object sender, InitializedEventArgs e)
      {
         base.OnWorkspaceInitialized(sender, e);

         // No engine is built when maps are unavailable. In that case m_map.MapEngine stays null,
         // and GetMapImage returns null.
         if (Workspace.IsMapAvailable)
         {
            var patrollerPositioningOption = Workspace.Options["PatrollerPositioning"];
            if (patrollerPositioningOption != null)
            {
               // The option value is read untyped. Only a real MappingType value builds an engine;
               // null or any other type leaves the map without one.
               var mappingTypeValue = patrollerPositioningOption["MappingType"];
               // Can be null on first execution
               if (mappingTypeValue is MappingType)
               {
                  var mappingType = (MappingType)mappingTypeValue;
                  LoadMapEngine(mappingType);
               }
            }
         }

         // Attached after the map setup, and always attached here. Dispose detaches it again.
         Workspace.Patroller.OffloadStatusChanged += OnOffloadStatusChanged;
      }

      //======================================================================
      // Events handlers
      //======================================================================
      /// <summary>
      /// Called when the delete button is clicked.
      /// </summary>
      /// <param name="sender">Sender of the event</param>
      /// <param name="e">our event arguments</param>
      private void OnButtonDeleteClicked(object sender, RoutedEventArgs e)
      {
         if (SettingsManager.SettingsLogUserActions)
         {
            MessageManager.This.PostInfo("User Action", "Clicked on Delete Read button");
         }

         // Without a page service the click is silently ignored, and no confirmation page is
         // shown.
         var pageService = Workspace.Services.Get<IPageService>();
         if (pageService == null)
            return;

         var presenter = pageService.DisplayPage<ConfirmDeleteReadPresenter>(Common.Tasks.TaskGuids.Patroller.ConfirmDeleteRead);
         // The confirmation page gets the read currently on display. Its ShowDialog call decides
         // whether the read is actually deleted.
         presenter.Read = DisplayedRead;
         presenter.ShowDialog();
      }

      /// <summary>
      /// Called when the edit plate number button is clicked.
      /// </summary>
      /// <param name="sender">sender of the event</param>
      /// <param name="e">our event arguments</param>
      private void OnButtonEditPlateNumberClicked(object sender, RoutedEventArgs e)
      {
         if (SettingsManager.SettingsLogUserActions)
         {
            MessageManager.This.PostInfo("User Action", "Clicked on Edit Plate Number button");
         }

         ShowEditPlatesDlg(FocusedPart.PlatNumber);
      }

      /// <summary>
      /// Called when the edit plate state button is clicked.
      /// </summary>
      /// <param name="sender">sender of the event</param>
      /// <param name="e">our event arguments</param>
      private void OnButtonEditPlateStateClicked(object sender, RoutedEventArgs e)
      {
         if (SettingsManager.SettingsLogUserActions)
         {
            MessageManager.This.PostInfo("User Action", "Clicked on Edit Plate State button");
         }

         ShowEditPlatesDlg(FocusedPart.PlateState);
      }

      /// <summary>
      /// Called when the review tire image button is clicked.
      /// </summary>
      /// <param name="sender">sender of the event</param>
      /// <param name="e">our event arguments</param>
      private void OnButtonTireImageClicked(object sender, RoutedEventArgs e)
      {
         if (SettingsManager.SettingsLogUserActions)
         {
            MessageManager.This.PostInfo("User Action", "Clicked on Review Tire Image button");
         }

         // The tire image page gets the displayed read or, in hotlist mode as for editing, an
         // overtime hit with its reads as the Patroller gives them (with their tire images). It is
         // opened without ShowDialog, so this handler returns right away, and the page service
         // lets the user close it.
         var pageService = Workspace.Services.Get<IPageService>();
         if (pageService != null)
         {
            var presenter = (TireImageViewerPresenter)pageService.DisplayPage(Common.Tasks.TaskGuids.Patroller.TireImageViewer, true, true);
            if (Workspace.Mode == PatrollerMode.Hits && Hit?.Type == Lantedor.QualaZo.Common.Entities.HitType.Overtime)
            {
               presenter.Hit = Workspace.Patroller.GetHit(Hit.Id) ?? Hit;
            }
            else
            {
               presenter.Read = DisplayedRead;
            }
         }
      }

      /// <summary>
      /// Manages the offload changed event.
      /// </summary>
      /// <param name="sender">sender of the event</param>
      /// <param name="e">our event arguments</param>
      private void OnOffloadStatusChanged(object sender, EventArgs e)
      {
         // The event is declared with plain EventArgs. Any other argument type is ignored.
         if (!(e is OffloadChangedEventArgs offloadChanged))
            return;

         // Only the transition to Idle matters, because that is when the delete permission is
         // checked again. Other offload states leave the button as it is.
         if (offloadChanged.OffloadStatus.Equals(OffloadStatusType.None))
         {
            // The offload event can come from a non-UI thread. Dispatcher.Invoke runs the update
            // synchronously on the UI thread, because the dependency property can only be set
            // there.
            Dispatcher.Invoke(new Action(UpdateDisplayDeleteButton));
         }
      }

      private void UpdateDisplayDeleteButton()
      {
         DisplayDeleteButton = CanDeleteRead(Read);
      }

      /// <summary>
      /// Gets the content of the map as an image.
      /// </summary>
      /// <returns>Returns the map as a bitmap source. Returns null unless there is a map within the patroller.</returns>
      public BitmapSource GetMapImage()
      {
         BitmapSource bitmapSource = null;
         // Returns null when no read is on display or no engine was loaded. Callers get null in
         // those cases, not an empty image.
         if (DisplayedRead != null && m_map.MapEngine != null)
         {
            try
            {
               bitmapSource = m_map.DrawToImage() as BitmapSource;

               // Cropping image to keep a square shaped map
               if (bitmapSource != null)
               {
                  var width = bitmapSource.PixelWidth;
                  var height = bitmapSource.PixelHeight;

                  // A tall map is cropped to a centred square. For a 400 x 600 image, the offset
                  // is (600 - 400) / 2 = 100, which keeps rows 100 to 499 as a 400 x 400 square. A
                  // wide or square image is returned unchanged. Integer division drops a leftover
                  // odd pixel at the bottom.
                  if (height > width)
                  {
                     var croppingOffset = (height - width) / 2;
                     bitmapSource = new CroppedBitmap(bitmapSource, new Int32Rect(0, croppingOffset, width, width));
                  }
               }
            }
            catch (Exception exception)
            {
               // A drawing failure is logged under "Print" and does not propagate. The method then
               // returns whatever bitmapSource held when the exception was thrown, possibly null.
               MessageManager.This.PostError("Print", "Error while drawing map as image", exception);
            }
         }

         return bitmapSource;
      }

      /// <inheritdoc/>
      public override void Initialize(IWorkspace workspace)
      {
         base.Initialize(workspace);

         // The extra-information viewer and the images manager need the workspace too. The images
         // manager needs it as the patroller workspace type, so the cast throws for any other
         // IWorkspace.
         m_readExtraViewer.Initialize(workspace);
         m_location.UsingGeodecoding = SettingsManager.UseMaps;

         ReadViewerImagesManager.Initialize((IPatrollerWorkspace)workspace);
      }

      /// <summary>
      /// Center the map on the supplied Information object if applicable.
      /// </summary>
      /// <param name="supportLocation">The instance of an information used for centering the map</param>
      private void CenterMap(ISupportLocation supportLocation)
      {
         // A target without a location, or no target at all, leaves the map where it is.
         if (supportLocation?.Location == null)
            return;

         m_map.ForceCenter(supportLocation.Location.Value);
      }

      /// <summary>
      /// Load the proper map engine from type
      /// </summary>
      /// <param name="engineType">Type of map engine desired</param>
      private void LoadMapEngine(MappingType engineType)
      {
         try
         {
            var mapEngine = MappingBuilder.BuildMapEngine(engineType);
            if (mapEngine != null)
            {
               // The two engine kinds use different zoom scales. Connect takes a fractional level
               // of 0.8, and the others take a tile-style level of 17.
               mapEngine.SetZoomLevel(engineType == MappingType.Connect ? 0.8 : 17d);

               // The handlers move from the old engine to the new one. Unsubscribing before the
               // swap stops the old engine from keeping references to this viewer, and it prevents
               // double subscription.
               UnsubscribeMapEngine();
               m_map.MapEngine = mapEngine;
               SubscribeMapEngine();
            }
         }
         catch (Exception exception)
         {
            // A build failure leaves the previous engine and its handlers in place and is only
            // traced. A null engine from the builder also leaves things unchanged.
            ApplicationDiagnostic.Trace("Unable to build the desired mapping engine", exception);
         }
      }

      /// <summary>
      /// Show EditPlates dialog to view results
      /// </summary>
      /// <param name="focusedPart">Target the input to edit</param>
      private void ShowEditPlatesDlg(FocusedPart focusedPart)
      {
         var pageService = Workspace.Services.Get<IPageService>();
         if (pageService == null)
            return;

         // The presenter is disposed when the method returns, which is after the modal ShowDialog
         // call has closed.
         using var presenter = pageService.DisplayPage<EditPlatesPresenter>(Common.Tasks.TaskGuids.Patroller.EditPlates);
         presenter.SelectedReadId = DisplayedRead.Id;
         presenter.FocusedPart = focusedPart;

         // In hotlist mode the dialog edits the hit, and in other modes it edits the read. Only
         // one of the two is set on the presenter.
         if (Workspace.Mode == PatrollerMode.Hits)
         {
            presenter.Hit = Hit;
         }
         else
         {
            presenter.Read = Read;
         }
         presenter.ShowDialog();
      }

      /// <summary>
      /// Highlight a hit location on the map.
      /// </summary>
      /// <param name="hit">The hit in context.</param>
      private void ShowHitOnMap(LightHit hit)
      {
         if (hit is null)
            return;

         // The map shows one selected item at a time, so anything drawn for a previous read or hit
         // is cleared first.
         m_map.RemoveAll();

         var read = DisplayedRead;

         // An empty location value counts as no location. In that case the map stays cleared and
         // is not re-centred.
         if (read?.Location != null && !read.Location.Value.IsEmpty)
         {
            var hitVisual =
                new HitVisual(hit.Id, PatrollerContext.GetHitColorImp(hit))
                {
                   DisplayPriority = DataContext is IPatrollerContext patrollerContext ? patrollerContext.GetHitPriority(hit) : 0,
                };
            hitVisual.Initialize(hit.Type, read);
            hitVisual.IsSelected = true;
            m_map.Add(hitVisual);
            CenterMap(read);
         }
      }

      /// <summary>
      /// Display the position of the read on the mini-map.
      /// </summary>
      /// <param name="read">The read in context.</param>
      private void ShowReadOnMap(Read read)
      {
         // Without the reads/hits service the map is left untouched, including anything drawn
         // earlier.
         if (read == null || ReadsHitsService == null)
            return;

         m_map.RemoveAll();

         // The read's location is looked up through the service by id. The Read object itself is
         // used only for its type and for centring.
         var readLocation = ReadsHitsService.GetReadLocation(read.Id);

         if (readLocation?.Location != null)
         {
            var readVisual =
                new ReadVisual(readLocation.ReadId, Workspace.Patroller.ReadsColor, readLocation.Location.Value, read.ReadType)
                {
                   IsSelected = true,
                };
            m_map.Add(readVisual);
            CenterMap(read);
         }
      }

      private void SubscribeMapEngine()
      {
         // A viewer without an engine has nothing to subscribe to. This is the normal state when
         // maps are unavailable.
         if (m_map?.MapEngine == null)
            return;

         m_map.MapEngine.MouseDown += OnMapMouseDown;
         m_map.MapEngine.MouseUp += OnMapMouseUp;
      }

      private void UnsubscribeMapEngine()
      {
         if (m_map?.MapEngine == null)
            return;

         m_map.MapEngine.MouseDown -= OnMapMouseDown;
         m_map.MapEngine.MouseUp -= OnMapMouseUp;
      }
   }

   /// <summary>
   /// Custom converter that given a width returns its proportional height
   /// </summary>
   [ValueConversion(typeof(double), typeof(GridLength))]
   internal sealed class ContextWidthToHeightConverter : IValueConverter
   {
      /// <returns>
      /// A converted value.If the method returns null, the valid null value is used.
      /// </returns>
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // Only a double input is halved, for example 300 gives 150. Any other input gives
         // GridLength.Auto.
         if (value is double input)
         {
            return input / 2;
         }

         return GridLength.Auto;
      }

      /// <returns>
      /// A converted value.If the method returns null, the valid null value is used.
      /// </returns>
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }

   /// <summary>
   /// Changes the visibility based on the collection size
   /// </summary>
   [ValueConversion(typeof(int), typeof(Visibility))]
   internal sealed class MultipleCountToVisibilityConverter : IValueConverter
   {
      /// <summary>
      /// Modifies the source data before passing it to the target for display in the UI.
      /// </summary>
      /// <param name="value">The source data being passed to the target.</param>
      /// <param name="targetType">The <see cref="T:System.Type" /> of data expected by the target dependency property.</param>
      /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
      /// <param name="culture">The culture of the conversion.</param>
      /// <returns>
      /// The converted value. If the method returns null, the valid null value is used.
      /// A return value of <see cref="T:System.Windows.DependencyProperty" />.<see cref="F:System.Windows.DependencyProperty.UnsetValue" />
      /// indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> if it is available,
      /// or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding" />.<see cref="F:System.Windows.Data.Binding.DoNothing" />
      /// indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" />
      /// or the default value.
      /// </returns>
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         var returnValue = Visibility.Collapsed;

         // By default the element is shown only for counts above 1, so a single item stays
         // collapsed. Only a boxed int parameter replaces this threshold; a string parameter from
         // XAML is ignored.
         var acceptedValue = 1;
         if (parameter is int acceptedParam)
         {
            acceptedValue = acceptedParam;
         }

         // A non-int value, including null, gives Collapsed.
         if (value is int count && count > acceptedValue)
         {
            returnValue = Visibility.Visible;
         }

         return returnValue;
      }

      /// <summary>
      /// Modifies the target data before passing it to the source object.  This method is called only in <see cref="F:System.Windows.Data.BindingMode.TwoWay" /> bindings.
      /// </summary>
      /// <param name="value">The target data being passed to the source.</param>
      /// <param name="targetType">The <see cref="T:System.Type" /> of data expected by the source object.</param>
      /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
      /// <param name="culture">The culture of the conversion.</param>
      /// <returns>
      /// The value to be passed to the source object.
      /// A return value of <see cref="T:System.Windows.Data.Binding" />.<see cref="F:System.Windows.Data.Binding.DoNothing" /> indicates that the source object
      /// is not to be updated.
      /// </returns>
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }

   /// <summary>
   /// Changes the visibility if the read is of type wheelspins or casepal. Note that the parameter defines the targetted type.
   /// </summary>
   [ValueConversion(typeof(Read), typeof(Visibility))]
   internal sealed class PatrollerReadTypeToVisibilityConverter : IValueConverter
   {
      /// <summary>
      /// Modifies the source data before passing it to the target for display in the UI.
      /// </summary>
      /// <param name="value">The source data being passed to the target.</param>
      /// <param name="targetType">The <see cref="T:System.Type" /> of data expected by the target dependency property.</param>
      /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
      /// <param name="culture">The culture of the conversion.</param>
      /// <returns>
      /// The converted value. If the method returns null, the valid null value is used.
      /// A return value of <see cref="T:System.Windows.DependencyProperty" />.<see cref="F:System.Windows.DependencyProperty.UnsetValue" />
      /// indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> if it is available,
      /// or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding" />.<see cref="F:System.Windows.Data.Binding.DoNothing" />
      /// indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" />
      /// or the default value.
      /// </returns>
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         var returnValue = Visibility.Collapsed;

         // The parameter must be a PatrollerReadType value. HasFlag means a read carrying several
         // type flags matches any of them.
         if (parameter is PatrollerReadType patrollerReadType &&
             value is Read read)
         {
            // The element is shown only when the read also has a permit name. An empty or null
            // name collapses it even when the type matches.
            if (read.ReadType.HasFlag(patrollerReadType) &&
                string.IsNullOrEmpty(read.PermitName) == false)
            {
               returnValue = Visibility.Visible;
            }
         }

         return returnValue;
      }

      /// <summary>
      /// Modifies the target data before passing it to the source object.  This method is called only in <see cref="F:System.Windows.Data.BindingMode.TwoWay" /> bindings.
      /// </summary>
      /// <param name="value">The target data being passed to the source.</param>
      /// <param name="targetType">The <see cref="T:System.Type" /> of data expected by the source object.</param>
      /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
      /// <param name="culture">The culture of the conversion.</param>
      /// <returns>
      /// The value to be passed to the source object.
      /// A return value of <see cref="T:System.Windows.Data.Binding" />.<see cref="F:System.Windows.Data.Binding.DoNothing" /> indicates that the source object
      /// is not to be updated.
      /// </returns>
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }
}
