using System.Windows;

namespace Client.Utilities
{
    public static class GuiUtilities
    {
        /// <summary>
        /// A window height below the main window's MinHeight counts as MinHeight, so resizing from
        /// the first (smaller) layout pass does not shrink scrollers.
        /// </summary>
        public static double GetRectifiedHeight(double height)
        {
            double minHeight = Application.Current.MainWindow.MinHeight;
            return height < minHeight ? minHeight : height;
        }
    }
}
