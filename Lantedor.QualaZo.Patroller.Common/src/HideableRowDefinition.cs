using System.Windows;
using System.Windows.Controls;

namespace Lantedor.QualaZo.Patroller.Common
{
    public class HideableRowDefinition : RowDefinition
    {
        /// <summary>
        /// Show or hide the row
        /// </summary>
        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        /// <summary>
        /// Dependency property for the row visibility
        /// </summary>
        public static DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool),
                                                                                        typeof(HideableRowDefinition),
                                                                                        new PropertyMetadata(true,
                                                                                                             OnVisibleChanged));
        static HideableRowDefinition()
        {
            HeightProperty.OverrideMetadata(typeof(HideableRowDefinition),
                                           new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, CoerceHeight));
        }

        /// <summary>
        /// Sets the value of <see cref="HideableRowDefinition"/>.
        /// </summary>
        /// <param name="obj">Dependency object</param>
        /// <param name="nVisible">The new value of the row visibility.</param>
        public static void SetVisible(DependencyObject obj, bool nVisible)
        {
            obj.SetValue(VisibleProperty, nVisible);
        }

        /// <summary>
        /// Gets the value of <see cref="HideableRowDefinition"/>.
        /// </summary>
        /// <param name="obj">Dependency object</param>
        /// <returns>The <see cref="HideableRowDefinition.VisibleProperty"/> of object</returns>
        public static bool GetVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(VisibleProperty);
        }

        /// <summary>
        /// Updates the grid when visibility has changed
        /// </summary>
        /// <param name="obj">The current grid updated</param>
        private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            obj.CoerceValue(HeightProperty);
        }

        /// <summary>
        /// Coerce callback for the height property
        /// </summary>
        private static object CoerceHeight(DependencyObject obj, object nValue)
        {
            var def = (HideableRowDefinition)obj;

            if (!def.Visible)
                return new GridLength(0);

            return nValue;
        }
    }
}
