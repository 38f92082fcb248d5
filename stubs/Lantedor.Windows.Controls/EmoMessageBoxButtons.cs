// Stand-in for the maker's Lantedor.Windows.Controls message box, continued: the boxes with two to
// four buttons that the Patroller workspace (030) shows, and the exception box without a caption.
// A UI library: plain WPF message boxes; the first button is OK/Yes, the second Cancel/No (with
// three or more buttons: Yes, No, Cancel). The button texts, the default button and the timeout
// are not shown by the WPF box.
using System;
using System.Windows;

namespace Lantedor.Windows.Controls
{
    public static partial class EmoMessageBox
    {
        public static EmoMessageBoxResult Show(string caption, string message, string firstButtonText, string secondButtonText, EmoMessageBoxImage image)
        {
            return Show(caption, message, firstButtonText, secondButtonText, string.Empty, string.Empty, image, EmoMessageBoxInput.First, TimeSpan.Zero, null, IntPtr.Zero);
        }

        public static EmoMessageBoxResult Show(string caption, string message, string firstButtonText, string secondButtonText, string thirdButtonText, string fourthButtonText,
                                               EmoMessageBoxImage image, EmoMessageBoxInput defaultInput, TimeSpan timeout, Window owner, IntPtr ownerHandle)
        {
            var buttons = !string.IsNullOrEmpty(thirdButtonText) || !string.IsNullOrEmpty(fourthButtonText) ? MessageBoxButton.YesNoCancel
                : !string.IsNullOrEmpty(secondButtonText) ? MessageBoxButton.OKCancel
                : MessageBoxButton.OK;
            var icon = image == EmoMessageBoxImage.Error || image == EmoMessageBoxImage.Hand ? MessageBoxImage.Error
                : image == EmoMessageBoxImage.Warning ? MessageBoxImage.Warning
                : image == EmoMessageBoxImage.Question ? MessageBoxImage.Question
                : image == EmoMessageBoxImage.Information ? MessageBoxImage.Information
                : MessageBoxImage.None;
            var result = owner != null
                ? MessageBox.Show(owner, message, caption, buttons, icon)
                : MessageBox.Show(message, caption, buttons, icon);

            switch (result)
            {
                case MessageBoxResult.OK:
                case MessageBoxResult.Yes:
                    return new EmoMessageBoxResult(EmoMessageBoxInput.First);
                case MessageBoxResult.No:
                    return new EmoMessageBoxResult(EmoMessageBoxInput.Second);
                case MessageBoxResult.Cancel:
                    return new EmoMessageBoxResult(buttons == MessageBoxButton.OKCancel ? EmoMessageBoxInput.Second : EmoMessageBoxInput.Third);
                default:
                    return new EmoMessageBoxResult(EmoMessageBoxInput.None);
            }
        }

        public static EmoMessageBoxResult ShowException(Exception exception)
        {
            return ShowException(exception?.GetType().Name, exception);
        }
    }
}
