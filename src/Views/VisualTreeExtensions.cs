/*
 * Searches the visual tree under an element depth-first, checking each child and then its subtree
 * before moving to the next sibling. It returns the first element that matches by type, or by type
 * and x:Name, and returns null when nothing matches.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace WinPOS.Views
{
    /// <summary>
    /// Finds elements inside a rendered list or row template, depth-first.
    /// </summary>
    public static class VisualTreeExtensions
    {
        public static T GetFirstDescendantOfType<T>(this DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // A matching child is returned before its descendants are searched.
                var found = child as T ?? child.GetFirstDescendantOfType<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var element = child as FrameworkElement;
                // An element with the right name but the wrong type is not returned, but its
                // subtree is still searched.
                if (child is T && element != null && element.Name == childName)
                {
                    return (T)child;
                }
                var found = FindChild<T>(child, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
