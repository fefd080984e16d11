/*
 * A singleton that switches the media list item style at runtime by rebuilding the merged
 * dictionaries inside the application's Skin.xaml dictionary. Setting MediaListStyle applies the
 * change immediately. Medium selects MediaItemMiddle.xaml; Small and Large both select
 * MediaItem.xaml.
 */
using System;
using System.Windows;

namespace Client.Themes
{
	public class StyleManager
	{
		public enum MediaItemsStyle { Small, Medium, Large }
		private MediaItemsStyle mediaListStyle;
		#region Singleton

		private static StyleManager current = new StyleManager();
		private StyleManager() { }

		public static StyleManager Current
		{
			get { return current; }
		}
		#endregion

		public MediaItemsStyle MediaListStyle
		{
			get
			{
				return mediaListStyle;
			}
			set
			{
				mediaListStyle = value;
				LoadMediaListStyle(mediaListStyle);
			}
		}

		private void LoadMediaListStyle(MediaItemsStyle style)
		{
			ResourceDictionary newDictionary = style == MediaItemsStyle.Medium ? MediumItemStyleDic : SmallItemStyleDic;
			ReplaceStyleDic(newDictionary);
		}

		private void ReplaceStyleDic(ResourceDictionary dic)
		{
			foreach (ResourceDictionary current in Application.Current.Resources.MergedDictionaries)
				if (current.Source.ToString() == SkinDictionarySourcePath)
				{
					// Text.xaml is added before the item dictionary, so on duplicate keys the item
					// dictionary wins, because later merged dictionaries take precedence in WPF
					// lookups.
					current.MergedDictionaries.Clear();
					current.MergedDictionaries.Add(TextStyleDic);
					current.MergedDictionaries.Add(dic);
					break;
				}

		}

		private string SkinDictionarySourcePath
		{
			get
			{
				return "/Themes/Metro/Skin.xaml";
			}
		}

		private ResourceDictionary MediumItemStyleDic
		{
			get
			{
				// Each read builds a new ResourceDictionary, which loads the XAML again.
				return new ResourceDictionary()
				{
					Source = new Uri("/Themes/Metro/MediaItemMiddle.xaml", UriKind.Relative)
				};
			}
		}

		private ResourceDictionary SmallItemStyleDic
		{
			get
			{
				return new ResourceDictionary()
				{
					Source = new Uri("/Themes/Metro/MediaItem.xaml", UriKind.Relative)
				};
			}
		}

		private ResourceDictionary TextStyleDic
		{
			get
			{
				return new ResourceDictionary()
				{
					Source = new Uri("/Themes/Metro/Text.xaml", UriKind.Relative)
				};
			}
		}
	}
}
