/*
 * Visual-tree helpers: find the nearest ancestor of a type, and measure an element's bounds
 * relative to its enclosing Control.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace BrailleAndTextViewer.Utilities
{
	internal class VisualTreeUtility
	{
		/// <summary>
		/// Returns the element's top-left corner in the coordinates of its nearest Control
		/// ancestor, with its ActualWidth and ActualHeight as size. Gives Rect.Empty when there is
		/// no such ancestor.
		/// </summary>
		public static Rect GetControlRelativeRect(FrameworkElement element)
		{
			var control = FindAncestor<Control>(element);
			if (control == null)
			{
				return Rect.Empty;
			}

			var pointRelativeToRootControl = element.TranslatePoint(new Point(0, 0), control);
			return new Rect(pointRelativeToRootControl, new Size(element.ActualWidth, element.ActualHeight));
		}


		public static T? FindAncestor<T>(DependencyObject dependencyObject) where T : DependencyObject
		{
			// The search starts at the parent, so the element itself is never returned even when
			// it is a T. It recurses up to the root and returns null there.
			var parent = VisualTreeHelper.GetParent(dependencyObject);

			if (parent == null)
				return null;

			return parent as T ?? FindAncestor<T>(parent);
		}
	}
}
