/*
 * Shows only the strings in a collection view that contain a text box's text, ignoring case, and
 * refreshes the view whenever the text changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace FilteredSearchOfListBox
{
	public class TextSearchFilter
	{
		public TextSearchFilter(ICollectionView filteredView, TextBox textBox)
		{
			string filterText = "";

			filteredView.Filter = so =>
			{
				if (String.IsNullOrEmpty(filterText))
					return true;

				// Items that are not strings become null here and are hidden.
				var s = so as String;

				if (String.IsNullOrEmpty(s))
					return false;

				return s.IndexOf(filterText, 0, StringComparison.InvariantCultureIgnoreCase) >
				       -1;
			};

			textBox.TextChanged += delegate
			{
				filterText = textBox.Text;
				filteredView.Refresh();
			};
		}
	}
}
