/*
 * Finds an element by type in a WPF tree: one search climbs parent by parent from a start object,
 * the other goes depth-first through visual children and returns the first match; both test the
 * start object itself first.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Kies.UI.Util
{
    /// <summary>
    /// Walks the visual tree up to an ancestor or down to a descendant of a given type.
    /// </summary>
    public static class VisualTreeSearch
    {
        public static DependencyObject FindParentControlOfType(object child, Type type)
        {
            // A child that is not a DependencyObject makes the search return null at once.
            DependencyObject current = child as DependencyObject;
            while (current != null)
            {
                if (type.IsInstanceOfType(current))
                {
                    return current;
                }
                // Visual objects climb the visual tree; others, such as content elements, climb
                // the logical one.
                current = (current is Visual) ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current);
            }
            return null;
        }

        public static DependencyObject GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (type.IsInstanceOfType(element))
            {
                return element;
            }
            FrameworkElement frameworkElement = element as FrameworkElement;
            if (frameworkElement != null)
            {
                // Applies the template first, so a control whose template was not yet applied has
                // its template's children to search.
                frameworkElement.ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                // A child that is not a Visual arrives as null and is skipped.
                DependencyObject found = GetDescendantByType(VisualTreeHelper.GetChild(element, i) as Visual, type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
