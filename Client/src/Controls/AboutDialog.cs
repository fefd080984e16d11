/*
 * Builds an about dialog in code: a grid holding a title panel, an icon-and-text grid and a close
 * button, each element styled from application resources by key. Every element is a lazily created
 * property whose getter also creates and attaches its children, so reading BaseGrid once builds
 * the whole tree. Building waits for the Loaded event, where the tree is assigned to
 * UserElementChild. The name comes from the "displayName" app setting and the version text from
 * AboutUtilities.
 */
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using Client.Utilities;

namespace Client.Controls
{
    public class AboutDialog : DialogBase
    {
        #region Ui Elements
        private Grid baseGrid;
        private StackPanel mainPanel;
        private Grid contentGrid;
        private Image icon;
        private StackPanel textPanel;
        private TextBlock appTitle;
        private TextBlock versionBlock;
        private TextBlock copyBlock;
        private StackPanel titlePanel;
        private TextBlock titleBlock;
        private Button closeButton;
        #endregion
        #region Constructor
        public AboutDialog()
        {
            this.Loaded += new RoutedEventHandler(LoadedHandler);
        }
        #endregion
        #region Event handlers
        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
            // Each getter caches its element, so if Loaded fires again the same tree is reassigned
            // rather than rebuilt.
            UserElementChild = BaseGrid;
        }
        #endregion
        #region Ui properties
        private Grid BaseGrid
        {
            get
            {
                if (baseGrid == null)
                {
                    baseGrid = new Grid();
                    SetElementStyle(baseGrid, "AboutDialogBaseGrid");
                    // Both children share the grid's single cell; CloseButton is added last, so it
                    // renders above MainPanel.
                    baseGrid.Children.Add(MainPanel);
                    baseGrid.Children.Add(CloseButton);
                }
                return baseGrid;
            }
        }

        /// <summary>
        /// StackPanel stacks in insertion order, so the title sits above the content.
        /// </summary>
        private StackPanel MainPanel
        {
            get
            {
                if (mainPanel == null)
                {
                    mainPanel = new StackPanel();
                    mainPanel.Children.Add(TitlePanel);
                    mainPanel.Children.Add(ContentGrid);
                }
                return mainPanel;
            }
        }

        private Grid ContentGrid
        {
            get
            {
                if (contentGrid == null)
                {
                    contentGrid = new Grid();
                    // The first column is fixed at 114 units; the second takes the remaining
                    // width.
                    contentGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(114) });
                    contentGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    // No Grid.Column is set here; unless the styles place TextPanel in column 1,
                    // both children share column 0.
                    contentGrid.Children.Add(Icon);
                    contentGrid.Children.Add(TextPanel);
                }
                return contentGrid;
            }
        }

        private Image Icon
        {
            get
            {
                if (icon == null)
                {
                    icon = new Image();
                    SetElementStyle(icon, "AboutDialogIcon");
                }
                return icon;
            }
        }

        private StackPanel TextPanel
        {
            get
            {
                if (textPanel == null)
                {
                    textPanel = new StackPanel();
                    SetElementStyle(textPanel, "AboutDialogTextPanel");
                    textPanel.Children.Add(AppTitle);
                    textPanel.Children.Add(VersionBlock);
                    textPanel.Children.Add(CopyBlock);
                }
                return textPanel;
            }
        }

        private TextBlock AppTitle
        {
            get
            {
                if (appTitle == null)
                {
                    appTitle = new TextBlock();
                    SetElementStyle(appTitle, "AboutDialogAppTitleBlock");
                    // AppSettings returns null for a missing key, which leaves the title empty.
                    appTitle.Text = ConfigurationManager.AppSettings["displayName"];
                }
                return appTitle;
            }
        }

        private TextBlock VersionBlock
        {
            get
            {
                if (versionBlock == null)
                {
                    versionBlock = new TextBlock();
                    // Example: VersionNumber 2.1 and BuildNumber 37 give "Version 2.1 (build 37)".
                    // Text is a local value, so a Text setter in the style can't override it.
                    versionBlock.Text = "Version " + AboutUtilities.VersionNumber + " (build " + AboutUtilities.BuildNumber + ")";
                    SetElementStyle(versionBlock, "AboutDialogVersionBlock");
                }
                return versionBlock;
            }
        }

        private TextBlock CopyBlock
        {
            get
            {
                if (copyBlock == null)
                {
                    copyBlock = new TextBlock();
                    // No text is set here; any content comes from the style.
                    SetElementStyle(copyBlock, "AboutDialogCopyBlock");
                }
                return copyBlock;
            }
        }

        private StackPanel TitlePanel
        {
            get
            {
                if (titlePanel == null)
                {
                    titlePanel = new StackPanel();
                    SetElementStyle(titlePanel, "AboutDialogTitlePanel");
                    titlePanel.Children.Add(TitleBlock);
                }
                return titlePanel;
            }
        }

        private TextBlock TitleBlock
        {
            get
            {
                if (titleBlock == null)
                {
                    titleBlock = new TextBlock();
                    SetElementStyle(titleBlock, "AboutDialogTitleBlock");
                }
                return titleBlock;
            }
        }

        private Button CloseButton
        {
            get
            {
                if (closeButton == null)
                {
                    closeButton = new Button();
                    SetElementStyle(closeButton, "AboutDialogCloseButton");
                    closeButton.Click += new RoutedEventHandler(CloseClickHandler);
                }
                return closeButton;
            }
        }
        #endregion
        #region Support routines
        private void SetElementStyle(FrameworkElement element, string styleKey)
        {
            // Looks up application-level resources only; a missing key or a resource that isn't a
            // Style yields null, which clears the element's Style.
            element.Style = Application.Current.Resources[styleKey] as Style;
        }
        #endregion
    }
}
