/*
 * Holds shared image paths and a dialog title read from the "displayName" app setting when the
 * type initializes.
 */
using System.Configuration;

namespace Client
{
    public class Constants
    {
        public const string DEFAULT_VIDEO_IMAGE = "/Images/DefaultVideoImage2.png";
        public const string DEFAULT_MUSIC_IMAGE = "/Images/DefaultMusicImage2.png";
        public static string DIALOG_TITLE = ConfigurationManager.AppSettings["displayName"];
    }
}
