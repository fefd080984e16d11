using System.Windows.Controls;
using Client.Data;
using Client.Downloading;
using Client.Utilities;
using Resolution = MovieFinder.ExtendedFinder.Resolution;
using CYDANO.Shared.Data.Gui;
using System.Windows;

namespace Client.Controls
{
	/// <summary>
	/// Interaction logic for CustomMediaSettings.xaml
	/// </summary>
	public partial class CustomMediaSettings : UserControl
	{
		/// <summary>
		/// Class constructor
		/// </summary>
		public CustomMediaSettings()
		{
			InitializeComponent();
			// Runs at construction, so the combo box is filled before any caller sets
			// PreferredDownloadResolution.
			FillDownloadResolutions();
		}

		#region properties

		/// <summary>
		/// Gets or sets the preferred download resolution using the control's UI.
		/// </summary>
		public Resolution PreferredDownloadResolution
		{
			get { return new GuiManager().GetSelectedDownloadResolution(preferredDownloadResolutionComboBox); }
			set {  new GuiManager().SetDownloadResolutionsSelection(value, preferredDownloadResolutionComboBox); }
		}
		#endregion

		#region operations

		/// <summary>
		/// Fills in the download resolutions available, using the GUI manager.
		/// </summary>
		private void FillDownloadResolutions()
		{
			new GuiManager().FillInDownloadResolutions(preferredDownloadResolutionComboBox);
		}

		/// <summary>
		/// Sets the dimensions of the internal scroller.
		/// </summary>
		public void ResizeScroller(SizeChangedEventArgs e, double minHeight)
		{
			// An unset WPF Height is NaN, which fails this test, so the first call uses minHeight.
			// Afterwards the scroller changes by the control's size change, e.g. 300 + 560 - 500 =
			// 360.
			if (scroller.Height > 0)
				scroller.Height = scroller.Height + e.NewSize.Height - GuiUtilities.GetRectifiedHeight(e.PreviousSize.Height);
			else scroller.Height = minHeight;
		}
		#endregion


		public ConvertationSettings Conversion
		{
			// Read from the panel on every access, so it reflects the current UI state.
			get { return baseSettingsPanel.GetSettings(); }
		}

		/// <summary>
		/// Gets the additional action selected by the user.
		/// </summary>
		public MediaTemplate.AdditionalActions AdditionalAction
		{
			get { return baseSettingsPanel.AdditionalAction; }
		}

		/// <summary>
		/// Scrolls the control up.
		/// </summary>
		public void ScrollUp()
		{
			scroller.ScrollToHome();
		}
	}
}
