using System.Windows;

namespace Client
{
    /// <summary>
    /// Starts MainWindow (StartupUri) with the application resources of App.xaml.
    /// </summary>
    public partial class App : Application
    {
    }
}
