using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Client.Utilities
{
    public static class MediaUtilities
    {
        private static readonly string[] audioOnlyExtensions = { ".mp3", ".mp2", ".wma", ".m4a", ".aac", ".wav", ".ogg", ".flac", ".ac3" };

        /// <summary>
        /// Told by the extension, so a file that is gone still gets its picture and an mp3 with
        /// cover art still counts as audio.
        /// </summary>
        public static bool IsAudioOnlyFile(this string path)
        {
            return audioOnlyExtensions.Contains(Path.GetExtension(path), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Opens the file in the program the system has for its type.
        /// </summary>
        public static void PlayInDefaultPlayer(string path)
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
