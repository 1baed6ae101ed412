/*
 * Searches a WPF visual tree upward for an ancestor and downward for a descendant, and uses the
 * downward search to find a control inside the ListView cell under the pointer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ezZip.Util
{
    public sealed class VisualUtil
    {
        public static T? FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            // The search starts at the parent, so child itself never matches; null means there is
            // no ancestor of type T.
            var parentObject = VisualTreeHelper.GetParent(child);

            while (parentObject != null && parentObject is not T)
            {
                parentObject = VisualTreeHelper.GetParent(parentObject);
            }

            return parentObject as T;
        }

        public static bool FindVisualParent(DependencyObject parent, DependencyObject child)
        {
            var parentObject = VisualTreeHelper.GetParent(child);

            // Compares by reference, so the result is true only when parent is a strict ancestor
            // of child.
            while (parentObject != null && parentObject != parent)
            {
                parentObject = VisualTreeHelper.GetParent(parentObject);
            }

            return parentObject != null;
        }

        public static T? FindVisualChild<T>(DependencyObject? parent) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            // Depth-first in child order: each child is tested before its own descendants, and the
            // first match wins.
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is T targetChild)
                {
                    return targetChild;
                }

                var found = FindVisualChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        public static T? FindVisualChild_Cell<T>(ItemsControl itemsControl, DependencyObject? parent, Func<IInputElement, Point> getPosition) where T : DependencyObject
        {
            // ContainerFromElement walks up from parent to the ListViewItem holding it; an element
            // outside any row gives null.
            if (ItemsControl.ContainerFromElement(itemsControl, parent) is not ListViewItem item)
            {
                return null;
            }

            var row = FindVisualChild<GridViewRowPresenter>(item);
            if (row == null)
            {
                return null;
            }

            // getPosition supplies the pointer relative to the item, and each cell's bounds are
            // moved into the same coordinates before the test. The cell under the pointer is
            // chosen, and its first descendant of type T is returned.
            var mouse = getPosition(item);
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(row); i++)
            {
                if (VisualTreeHelper.GetChild(row, i) is not FrameworkElement cell) continue;
                if (!cell.TransformToVisual(item)
                         .TransformBounds(new Rect(new Point(0, 0), cell.RenderSize))
                         .Contains(mouse)) continue;

                // targets
                var target = FindVisualChild<T>(cell);
                if (target != null)
                {
                    return target;
                }
            }

            return null;
        }
    }
}
