/*
 * A user control shown when work finishes. Its OK button re-raises a public OkClick event for the
 * hosting code. Four link handlers each read a URL from the application's appSettings by key and
 * pass it to Process.Start to open it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Client.Controls
{
    /// <summary>
    /// Interaction logic for FinishedDialog.xaml
    /// </summary>
    public partial class FinishedDialog : UserControl
    {
        // Event for OkClick, re-dispatch to callbacks
        public event System.EventHandler<System.Windows.RoutedEventArgs> OkClick;

        public FinishedDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With no subscribers the click is simply ignored.
        /// </summary>
        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            if (OkClick != null) OkClick(sender, e);
        }

        private void OkClickHandler( object sender, RoutedEventArgs e )
        {
            OnOkClick( sender, e );
        }

        /// <summary>
        /// The link handlers differ only in the appSettings key they read.
        /// </summary>
        private void FacebookClickHandler( object sender, EventArgs e )
        {
            System.Diagnostics.Process.Start( System.Configuration.ConfigurationManager.AppSettings[ "FacebookURL" ] );
        }

        private void TwitterClickHandler( object sender, EventArgs e )
        {
            System.Diagnostics.Process.Start( System.Configuration.ConfigurationManager.AppSettings[ "TwitterURL" ] );
        }

        private void YouTubeClickHandler( object sender, EventArgs e )
        {
            System.Diagnostics.Process.Start( System.Configuration.ConfigurationManager.AppSettings[ "YouTubeURL" ] );
        }

        private void GooglePlusClickHandler( object sender, EventArgs e )
        {
            System.Diagnostics.Process.Start( System.Configuration.ConfigurationManager.AppSettings[ "GooglePlusURL" ] );
        }
   }
}
