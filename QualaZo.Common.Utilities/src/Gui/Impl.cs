/*
 * Declares an internal generic class, limited to Windows Forms control types, whose only member is
 * an empty constructor.
 */
using System.Windows.Forms;

namespace QualaZo.Common.Utilities.Gui
{
    internal class Impl<T> where T : Control
    {
        public Impl()
        {
        }
    }
}
