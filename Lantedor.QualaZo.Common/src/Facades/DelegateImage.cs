#region using directives

using System.Windows.Media;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Delegate that receives an image.
    /// </summary>
    /// <param name="img">The image</param>
    public delegate void DelegateImage(ImageSource img);
}
