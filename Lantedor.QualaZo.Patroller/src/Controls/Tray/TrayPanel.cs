/*
 * Lays out children in one row packed against the right edge, with the last child rightmost and
 * each earlier child to its left. Measuring gives each child the width left over by later children
 * and reports the summed widths and the tallest height.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Lantedor.QualaZo.Patroller.Controls.Tray
{
	/// <summary>
	/// Layout panel for trays.
	/// </summary>
	internal sealed class TrayPanel : Panel
	{
		#region Constructors

		public TrayPanel()
		{

		}
		#endregion


        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var children = InternalChildren;
            var childCount = children.Count;
            var totalWidth = 0.0;
            // Walking backwards places the last child first, at the right edge; for example, width
            // 300 with desired widths 50 and 80 puts child 1 at X 220 and child 0 at X 170.
            for (var i = childCount - 1; i >= 0; i--)
            {
                var child = children[i];
                if (child != null)
                {
                    //Arrange the position of the child.
                    var childSize = child.DesiredSize;
                    var childRect = new Rect(0, 0, Math.Max(0, arrangeSize.Width - totalWidth), Math.Max(0, arrangeSize.Height));
                    totalWidth += childSize.Width;
                    // Once the row is wider than the panel, X clamps at 0 and further children
                    // overlap at the left edge.
                    childRect.X = Math.Max(0, arrangeSize.Width - totalWidth);
                    childRect.Width = childSize.Width;
                    child.Arrange(childRect);
                }
            }

            return arrangeSize;
        }



        protected override Size MeasureOverride(Size constraint)
        {
            var children = InternalChildren;
            var maxHeight = 0.0;
            var totalWidth = 0.0;
            var childCount = children.Count;
            for (var i = childCount - 1; i >= 0; i--)
            {
                var child = children[i];
                if (child != null)
                {
                    //Measure the child.
                    var childSize = new Size(Math.Max(0, constraint.Width - totalWidth), Math.Max(0, constraint.Height));
                    // Each child is measured against the width that later children have not used.
                    child.Measure(childSize);

                    var desiredSize = child.DesiredSize;
                    //Update maximum height.
                    maxHeight = Math.Max(maxHeight, desiredSize.Height);
                    totalWidth += desiredSize.Width;
                }
            }

            return new Size(totalWidth, maxHeight);
        }


	}
}
