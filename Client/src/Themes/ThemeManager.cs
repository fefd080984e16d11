/*
 * Keeps one shared instance that offers five colour palettes and applies one by swapping a merged
 * resource dictionary in the running application. SetNewTheme builds a dictionary from the path
 * and finds the current colour dictionary by the end of its Source. It puts the new one in that
 * place, or appends it, and then stores the path in ApplicationSettings.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Client.Data;
using CYDANO.Shared.Settings;

namespace Client.Themes
{
    /// <summary>
    /// Swaps the colour dictionary merged into the application resources and remembers the choice.
    /// </summary>
    public class ThemeManager
    {
        private const string COLOR_DICTIONARY_NAME = "/Common.xaml";

        /// <summary>
        /// Created eagerly with the class; the private constructor keeps it the only instance.
        /// </summary>
        private static ThemeManager current = new ThemeManager();

        private ObservableCollection<ColorTheme> colorThemes = new ObservableCollection<ColorTheme>
        {
            new ColorTheme { StylePath = "/Themes/Metro/LightBlue/Common.xaml" },
            new ColorTheme { StylePath = "/Themes/Metro/Green/Common.xaml" },
            new ColorTheme { StylePath = "/Themes/Metro/Orange/Common.xaml" },
            new ColorTheme { StylePath = "/Themes/Metro/Purple/Common.xaml" },
            new ColorTheme { StylePath = "/Themes/Metro/Red/Common.xaml" }
        };

        private ThemeManager() { }

        public static ThemeManager Current
        {
            get { return current; }
        }

        public ObservableCollection<ColorTheme> ColorThemes
        {
            get { return colorThemes; }
        }

        public void SetNewTheme(ColorTheme theme)
        {
            SetNewTheme(theme.StylePath);
        }

        /// <summary>
        /// Replaces the merged colour dictionary (the one whose Source ends with /Common.xaml) by
        /// the one at path, or adds it when there is none.
        /// </summary>
        public void SetNewTheme(string path)
        {
            // Setting Source loads the dictionary here, so a bad path throws before the current
            // dictionary is touched.
            ResourceDictionary newDictionary = new ResourceDictionary { Source = new Uri(path, UriKind.Relative) };
            Collection<ResourceDictionary> dictionaries = Application.Current.Resources.MergedDictionaries;
            int index = -1;
            for (int i = 0; i < dictionaries.Count; i++)
            {
                // Dictionaries without a Source, such as inline ones, are skipped. The match
                // ignores case, so a Source ending in /COMMON.XAML also counts. Only the first
                // match is replaced.
                if (dictionaries[i].Source != null && dictionaries[i].Source.ToString().EndsWith(COLOR_DICTIONARY_NAME, StringComparison.OrdinalIgnoreCase))
                {
                    index = i;
                    break;
                }
            }
            if (index > -1)
                dictionaries[index] = newDictionary;
            else
                dictionaries.Add(newDictionary);

            // Comparing first skips a settings write when the same theme is chosen again.
            if (ApplicationSettings.Instance.ColorThemeStylePath != path)
                ApplicationSettings.Instance.ColorThemeStylePath = path;
        }
    }
}
