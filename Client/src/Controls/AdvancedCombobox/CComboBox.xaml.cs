/*
 * Implements a drop-down picker from a clickable panel, a popup and a ListBox declared in the
 * control's markup. Items wraps each supplied object in a styled ListBoxItem, selects the first
 * one and widens every entry to the widest measured text. Clicking the panel toggles the popup
 * through ShowHideControlsManager; picking an entry copies its text onto the panel, hides the list
 * and raises SelectionChanged with the entry's original object.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Animations;
using System.Windows.Media;
using System.Globalization;

namespace Client.Controls.AdvancedCombobox
{
    public partial class CComboBox : UserControl
    {
        #region Events
        private event EventHandler<SelectionArgs> selectionChanged;

        public event EventHandler<SelectionArgs> SelectionChanged
        {
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }

        public class SelectionArgs : EventArgs
        {
            public object Selection { get; set; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Acts as a minimum and only grows: items measuring 80 and 130 raise it to 130, and a
        /// later list of 60-wide items keeps 130.
        /// </summary>
        private double maxItemWidth = 100;

        public CComboBox()
        {            
            InitializeComponent();
            // Anchors the popup to the button panel.
            comboPopup.PlacementTarget = buttonPanel;

            this.Loaded += new RoutedEventHandler(CComboBox_Loaded);
        }

        void CComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Widths are measured on Loaded and again whenever the list is filled.
            CalculateMaxItemWidth();
        }
        #endregion
        #region Data dependency support
        private void OnSelectionChanged(object sender, SelectionArgs e)
        {
            if (selectionChanged != null)
            {
                selectionChanged (sender, e);
            }
        }

        private List<object> items;

        public List<object> Items
        {
            get { return items; }
            set 
            {
                // A null list throws in FillTheList's loop; an empty one clears the list and
                // leaves the button text as it was.
                items = value;
                FillTheList();
            }
        }

        private void FillTheList()
        {
            comboList.Items.Clear();

            foreach (Object item in Items)
            {
                ListBoxItem li = new ListBoxItem();
                li.Content = item;
                
                SetElementStyle(li, "CComboListItem");
                
                comboList.Items.Add(li);
            }

            CalculateMaxItemWidth();
            
            if (Items.Count > 0)
            {
                SelectedIndex = 0;
            }
        }

        private void SetElementStyle(FrameworkElement element, string styleKey)
        {
            element.Style = Application.Current.Resources[styleKey] as Style;
        }

        public int SelectedIndex
        {
            get { return comboList.SelectedIndex; }
            // If nothing is selected afterwards, for example with value -1,
            // SetSelectedTextOnButton dereferences null and throws.
            set 
            { 
                comboList.SelectedIndex = value;
                SetSelectedTextOnButton();
            }
        }

        public object SelectedItem
        {
            // Returns the wrapped object, not the ListBoxItem; throws when nothing is selected.
            get { return (comboList.SelectedItem as ListBoxItem).Content; }
            set
            {
                // Matches by ToString, so setting 5 selects an entry whose content prints as "5";
                // the first match wins, no match leaves the selection unchanged, and a null value
                // throws in the comparison.
                ListBoxItem item = GetItemByContent(value);

                if (item != null)
                {
                    comboList.SelectedItem = item;
                }
            }
        }
        
        private ListBoxItem GetItemByContent(object content)
        {
            for (int i = 0; i < comboList.Items.Count; i++)
            {
                if ((comboList.Items[i] as ListBoxItem).Content.ToString().Equals(content.ToString()))
                {
                    return comboList.Items[i] as ListBoxItem;
                }
            }
            
            return null;
        }
        #endregion
        #region Visual behaviour logic
        private void SetSelectedTextOnButton()
        {
            titleBlock.Text = (comboList.SelectedItem as ListBoxItem).Content.ToString();
        }

        private void SwitchPopupState()
        {
            foreach (ListBoxItem item in comboList.Items)
            {
                // Gives every entry the same width, e.g. 130 + 4 + 4 = 138 with 4-unit side
                // padding.
                item.Width = maxItemWidth + item.Padding.Left + item.Padding.Right;
            }

            if (comboPopup.IsOpen)
            {
                HideList();
            }
            else
            {
                // The popup opens before the show animation so the list is on screen while it
                // animates.
                comboPopup.IsOpen = true;
                ShowList();
            }
        }

        private void CalculateMaxItemWidth()
        {
            double width;

            foreach (ListBoxItem item in comboList.Items)
            {
                width = MeasureString(item.Content.ToString(), item.FontSize, item.FontFamily);

                if (width > maxItemWidth)
                {
                    maxItemWidth = width;
                }
            }
        }

        private double MeasureString(string text, double fontSize, FontFamily font)
        {
            // Uses each item's own font size and family with a fixed en-US culture; only Width is
            // read, in device-independent units.
            FormattedText formattedText = new FormattedText(
                text,
                CultureInfo.GetCultureInfo("en-US"),
                FlowDirection.LeftToRight,
                new Typeface(font.ToString()),
                fontSize,
                Brushes.Black);

            return formattedText.Width;
        }

        private void ShowList()
        {
            new ShowHideControlsManager().ShowAnimated(null, comboList);
        }

        private void HideList()
        {
            // The popup closes only in the callback, after the hide animation ends, so the list
            // stays shown while it animates.
            new ShowHideControlsManager().HideAnimated(() => comboPopup.IsOpen = false, comboList);
        }

        private void ClosePopup()
        {
            comboPopup.IsOpen = false;
        }

        #endregion
        #region Event handlers
        private void ListSelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            // The selection can become empty, e.g. when FillTheList clears the items; then nothing
            // is updated or raised.
            if (comboList.SelectedItem == null)
            {
                return;
            }

            SetSelectedTextOnButton();
            HideList();
            OnSelectionChanged(this, new SelectionArgs() { Selection = (comboList.SelectedItem as ListBoxItem).Content });
        }

        private void ButtonPanelClickHandler(object sender, MouseButtonEventArgs e)
        {
            SwitchPopupState();
        }
        #endregion
    }
}
