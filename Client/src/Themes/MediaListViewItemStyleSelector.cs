/*
 * A style selector that returns the single style passed to its constructor for every item and
 * container.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Themes
{
	public class MediaListViewItemStyleSelector : StyleSelector
	{
		public override Style SelectStyle(object item, DependencyObject container)
		{
			return NewStyle;
		}

		public MediaListViewItemStyleSelector(Style newStyle)
		{
			NewStyle = newStyle;
		}

		private Style NewStyle { get; set; }
	}
}
