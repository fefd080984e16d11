/*
 * Shows a list of media file projections inside a scroller that takes the control's new height on
 * every resize. Setting Items binds that collection as the list's ItemsSource, so later changes to
 * it appear in the list.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Client.Data;

namespace Client.Controls
{
	/// <summary>
	/// Interaction logic for ConversionDetailsConversionsList.xaml
	/// </summary>
	public partial class ConversionDetailsConversionsList : UserControl
	{
		private ObservableCollection<CMediaFileProjection> items;
		
		/// <summary>
		/// Class constructor
		/// </summary>
		public ConversionDetailsConversionsList()
		{
			InitializeComponent();
			// Subscribed after InitializeComponent, so the scroller already exists when the
			// handler first runs.
			SizeChanged += SizeChangedHandler;
		}

		// ------------------------------------------------------------
		private void SizeChangedHandler(object sender, SizeChangedEventArgs e)
		{
			scroller.Height = e.NewSize.Height;
		}

		#region properties
		public ObservableCollection<CMediaFileProjection> Items
		{
			get { return items; }
			set
			{
				items = value;
				// Assigning null leaves the list with no items source.
				conversionList.ItemsSource = items;
			}
		}
		#endregion
	}
}
