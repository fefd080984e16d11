/*
 * Singleton listing the 17 media extensions the application accepts, and deriving two things from
 * that list: a file-dialog filter string and a per-path check. FilesTypes builds a new List on
 * every read. Callers may therefore modify what they get without affecting later reads, and both
 * OpenFileFilter and IsSupported rebuild it each time.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace CYDANO.Shared.FileTypes
{
    public class SupportedFiles
    {
        static private SupportedFiles current = new SupportedFiles();
        private SupportedFiles()
        {

        }
        static public SupportedFiles Current
        {
            get
            {
                return current;
            }
        }

        public List<string> FilesTypes
        {
            get
            {
                List<string> fileTypesList = new List<string>();
                // Extensions are stored without the dot; IsSupported adds the dot itself and
                // OpenFileFilter adds *. before each one.
                fileTypesList.AddRange(new string[] { "avi","mp4", "wma", "wmv", "m4v", "m4a", "mpg", "mp3", "flv", "3gp","mkv","asf","webm","mp2",
                "mov","dv","ebm"
                });
                return fileTypesList;
            }
        }



        public string OpenFileFilter
        {
            get
            {
                string filter = "All media file types (";
                string filterExtensions = "";

                foreach (string ext in FilesTypes)
                {
                    string tmp = "*." + ext + ";";
                    filter += tmp;
                    filterExtensions += tmp;
                }
                // For a list of avi and mp4 this gives "All media file types
                // (*.avi;*.mp4;)|*.avi;*.mp4;", keeping the trailing semicolon. The text before
                // the | is the label and the text after it is the pattern list.
                filter += ")|" + filterExtensions;
                return filter;

            }
        }

        public bool IsSupported(string file)
        {
            // GetExtension keeps the dot, so clip.MP4 gives .MP4, which matches .mp4 because case
            // is ignored. A path without an extension returns false without scanning the list.
            if (Path.HasExtension(file))
            {
                string fileType = Path.GetExtension(file);

                foreach (string type in FilesTypes)
                {
                    if (fileType.Equals("."+type,StringComparison.InvariantCultureIgnoreCase))
                        return true;
                }

                return false;
            }

            return false;
        }
    }
}
