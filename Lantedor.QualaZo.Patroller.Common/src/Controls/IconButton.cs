/*
 * Builds a button whose content is generated from three dependency properties: Icon, Action and
 * Text. Any change to one of them runs one shared callback, which rebuilds the whole content. When
 * Action maps to an overlay, the icon and a small badge share a grid, and Text is not shown.
 * Otherwise the content is the icon alone, or the icon with a label when Text is not empty. A
 * static constructor also registers an implicit style based on the application's PianoGlassButton
 * style, if that style exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Lantedor.QualaZo.Resource.Images;

namespace Lantedor.QualaZo.Patroller.Common.Controls
{
    /// <summary>
    /// This class represent a specialized button with an icon and a text.
    /// </summary>
    public class IconButton : Button
    {
        #region Properties

        /// <summary>
        /// Defines the action of the button.
        /// </summary>
        public IconButtonAction Action
        {
            get { return (IconButtonAction)GetValue(ActionProperty); }
            set { SetValue(ActionProperty, value); }
        }
        /// <summary>
        /// The default None maps to no overlay, so Text decides the layout.
        /// </summary>
        public static readonly DependencyProperty ActionProperty =
            DependencyProperty.Register("Action", typeof(IconButtonAction), typeof(IconButton),
            new PropertyMetadata(IconButtonAction.None, new PropertyChangedCallback(OnPropertyChanged)));


        /// <summary>
        /// The icon displayed on the button.
        /// </summary>
        public SmallImage Icon
        {
            get { return (SmallImage)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        /// <summary>
        /// A new button shows the PicklistSearch image until Icon is set.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(SmallImage), typeof(IconButton),
            new PropertyMetadata(SmallImage.PicklistSearch, new PropertyChangedCallback(OnPropertyChanged)));


        /// <summary>
        /// The text displayed on the button.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// The default empty string yields icon-only content.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(IconButton),
            new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnPropertyChanged)));

        #endregion

        #region Lifecycle

        /// <summary>
        /// Static constructor used to initialize the default style key
        /// </summary>
        static IconButton()
        {
            // Any exception, for example when Application.Current is null, is swallowed so the
            // type still loads; the button then has no registered style.
            try
            {
                var spacedButtonStyle = System.Windows.Application.Current.Resources["PianoGlassButton"] as Style;
                if (spacedButtonStyle != null)
                {
                    var style = new Style(typeof(IconButton), spacedButtonStyle);
                    // Keying the style by the type makes it the implicit style for every
                    // IconButton, inheriting PianoGlassButton's setters through BasedOn. The
                    // static constructor runs once, so the key is added only once.
                    System.Windows.Application.Current.Resources.Add(typeof(IconButton), style);
                }
            }
            catch
            {
            } //pass through run time 
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public IconButton()
        {
            // A fresh instance has no content, so default content is built here from the default
            // property values. Later property changes replace it.
            if (!HasContent)
            {
                SetContent();
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// WPF calls this only when a value actually changes, so each changed property triggers one
        /// full rebuild. Setting all three properties rebuilds the content three times, and any
        /// Content assigned by hand is overwritten.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IconButton iconButton)
            {
                iconButton.SetContent();
            }
        }

        /// <summary>
        /// Sets the content of the button
        /// </summary>
        private void SetContent()
        {
            // A new Image is created on every rebuild, so no visual is shared between the old and
            // new content.
            var mainIcon = new Image()
            {
                Source = ImageProvider.GetImageSource(Icon),
                Height = 16,
                Width = 16,
            };

            ImageSource overlayIconSource = null;
            // None and any unlisted value leave overlayIconSource null, which selects the
            // no-overlay layout.
            switch (Action)
            {
                case IconButtonAction.Add:
                    overlayIconSource = ImageProvider.GetImageSource(SmallImage.ToolAdd);
                    break;
                case IconButtonAction.Delete:
                    overlayIconSource = ImageProvider.GetImageSource(SmallImage.ToolDelete);
                    break;

                case IconButtonAction.GoTo:
                     overlayIconSource = ImageProvider.GetImageSource(SmallImage.ToolGoTo);
                     break;

            }

            if (overlayIconSource == null)
            {
                // Both null and "" count as no text.
                if (string.IsNullOrEmpty(Text))
                {
                    Content = mainIcon;
                }
                else
                {
                    var stackPanel = new StackPanel();
                    stackPanel.Orientation = Orientation.Horizontal;

                    stackPanel.Children.Add(mainIcon);

                    var label = new Label();
                    // If the LabelNormal resource is missing, the cast yields null and the label
                    // keeps its default style.
                    label.Style = System.Windows.Application.Current.Resources["LabelNormal"] as Style;
                    label.Content = Text;
                    // A 4-pixel left margin separates the text from the 16-pixel icon.
                    label.Margin = new Thickness(4, 0, 0, 0);
                    label.VerticalAlignment = VerticalAlignment.Center;

                    stackPanel.Children.Add(label);
                    Content = stackPanel;
                }
            }
            else
            {
                // The overlay is half the icon's size and is pinned to the bottom-left corner of
                // the shared grid cell.
                var overlayIcon = new Image()
                {
                    Source = overlayIconSource,
                    Height = 8,
                    Width = 8,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Bottom,
                };

                // Both images sit in the grid's single cell, and the overlay, added second, draws
                // on top. For example, Action=Delete with Text="Remove" produces the icon with a
                // delete badge and no label.
                var grid = new Grid();
                grid.Children.Add(mainIcon);
                grid.Children.Add(overlayIcon);

                Content = grid;
            }
        }
        #endregion
    }
}
