using System.Windows;
using System.Windows.Media;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Helpers for walking the visual tree.
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Walks up the visual tree from child to the first parent of type T, e.g. the DataGridRow
        /// of a clicked button. Returns null if there is none.
        /// </summary>
        public static T GetVisualParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}
