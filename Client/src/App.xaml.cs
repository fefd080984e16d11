using System.Windows;
using System.Windows.Threading;
using Client.Controls.StandardDialogs;

namespace Client
{
    /// <summary>
    /// Starts MainWindow (StartupUri) with the application resources of App.xaml.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Errors that reach the UI thread (MainWindow rethrows the processor's errors there) are
        /// shown to the user instead of ending the program.
        /// </summary>
        private void DispatcherUnhandledExceptionHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            CMessageBox.Current.Show(e.Exception.Message, Constants.DIALOG_TITLE);
            e.Handled = true;
        }
    }
}
