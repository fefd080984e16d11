using System.Reflection;

namespace Client.Utilities
{
    /// <summary>
    /// Version texts shown by the About dialog, read from the Client assembly version.
    /// </summary>
    public static class AboutUtilities
    {
        /// <summary>
        /// Major.Minor, e.g. "1.0".
        /// </summary>
        public static string VersionNumber
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(2); }
        }

        public static string BuildNumber
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.Build.ToString(); }
        }
    }
}
