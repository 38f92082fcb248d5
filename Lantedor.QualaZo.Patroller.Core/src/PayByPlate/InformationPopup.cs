/*
 * The pay-by-plate information popup that InformationPopupManager shows: the server contexts'
 * information popup, its border drawn in red when it tells of an error.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    public class InformationPopup : global::QualaZo.Mobile.ServerContext.Common.UI.Controls.InformationPopup
    {
        public static readonly DependencyProperty IsErrorProperty =
            DependencyProperty.Register("IsError", typeof(bool), typeof(InformationPopup), new PropertyMetadata(false, OnIsErrorChanged));

        public bool IsError
        {
            get { return (bool)GetValue(IsErrorProperty); }
            set { SetValue(IsErrorProperty, value); }
        }

        private static void OnIsErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Border)((InformationPopup)d).Child).BorderBrush = (bool)e.NewValue ? Brushes.Red : Brushes.Gray;
        }
    }
}
