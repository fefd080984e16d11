using System;
using System.Configuration;
using System.IO;

namespace CYDANO.Shared.Utilities
{
    /// <summary>
    /// The program's own folders under the user's application data, named by appSettings
    /// "AppName"; each path ends with a separator and exists once read.
    /// </summary>
    public static class FileUtilities
    {
        public static string AppFolder
        {
            get { return MakeSureDirectoryExists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ConfigurationManager.AppSettings["AppName"] ?? string.Empty)); }
        }

        public static string SettingsFolder
        {
            get { return MakeSureDirectoryExists(AppFolder + "Settings"); }
        }

        public static string VideoThumbnailsFolder
        {
            get { return MakeSureDirectoryExists(AppFolder + "VideoThumbnails"); }
        }

        /// <summary>
        /// Creates the folder when missing and returns it ending with a separator.
        /// </summary>
        public static string MakeSureDirectoryExists(string path)
        {
            Directory.CreateDirectory(path);
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }

        private static readonly char[] unsafeChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// Replaces the characters Windows refuses in file and folder names (and control
        /// characters) with '_', whatever the system it runs on.
        /// </summary>
        public static string MakeFolderNameSafe(string name)
        {
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (char.IsControl(chars[i]) || Array.IndexOf(unsafeChars, chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            return new string(chars);
        }

        public static void DeleteFileSafely(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception)
            {
            }
        }
    }
}
