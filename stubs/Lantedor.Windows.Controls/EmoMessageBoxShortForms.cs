// Stand-in for the maker's Lantedor.Windows.Controls message box: the one-button box without an
// owner window, the exception box, and the result that tells which button was pressed. A UI
// library: plain message boxes over the one in EmoMessageBox.cs.
using System;
using System.Windows;

namespace Lantedor.Windows.Controls
{
    /// <summary>The button of a message box that closed it, counted from the first.</summary>
    public enum EmoMessageBoxInput
    {
        None,
        First,
        Second,
        Third
    }

    /// <summary>What a message box returned.</summary>
    public class EmoMessageBoxResult
    {
        public EmoMessageBoxResult(EmoMessageBoxInput input)
        {
            Input = input;
        }

        public EmoMessageBoxInput Input { get; }
    }

    public static partial class EmoMessageBox
    {
        public static EmoMessageBoxResult Show(string caption, string message, string buttonText, EmoMessageBoxImage image)
        {
            var result = Show(caption, message, buttonText, image, null);
            return new EmoMessageBoxResult(result == MessageBoxResult.OK ? EmoMessageBoxInput.First : EmoMessageBoxInput.None);
        }

        public static EmoMessageBoxResult ShowException(string caption, Exception exception)
        {
            return Show(caption, exception?.ToString(), string.Empty, EmoMessageBoxImage.Error);
        }
    }
}
