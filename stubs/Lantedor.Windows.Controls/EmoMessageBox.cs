// Stand-in for the maker's Lantedor.Windows.Controls message box and dispatcher helpers. A UI
// library: a plain message box over the WPF one. The class is partial so that other parts' callers
// can add the overloads they use in new files.
using System;
using System.Windows;
using System.Windows.Threading;

namespace Lantedor.Windows.Controls
{
    public enum EmoMessageBoxImage
    {
        None,
        Information,
        Warning,
        Error,
        Hand,
        Question
    }

    public static partial class EmoMessageBox
    {
        public static MessageBoxResult Show(string caption, string message, string buttonText, EmoMessageBoxImage image, Window owner)
        {
            var icon = image == EmoMessageBoxImage.Error || image == EmoMessageBoxImage.Hand ? MessageBoxImage.Error
                : image == EmoMessageBoxImage.Warning ? MessageBoxImage.Warning
                : image == EmoMessageBoxImage.Question ? MessageBoxImage.Question
                : image == EmoMessageBoxImage.Information ? MessageBoxImage.Information
                : MessageBoxImage.None;
            return owner != null
                ? MessageBox.Show(owner, message, caption, MessageBoxButton.OK, icon)
                : MessageBox.Show(message, caption, MessageBoxButton.OK, icon);
        }
    }

    public static partial class DispatcherExtensions
    {
        /// <summary>Queues the action on the dispatcher; does nothing when there is no dispatcher or it is shutting down.</summary>
        public static void SafeBeginInvoke(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher == null || dispatcher.HasShutdownStarted || dispatcher.HasShutdownFinished)
                return;
            dispatcher.BeginInvoke(action);
        }
    }
}
