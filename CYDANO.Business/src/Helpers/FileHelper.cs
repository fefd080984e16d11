using System.IO;

namespace CYDANO.Business.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// Full path of a file in folder that does not exist yet: "name.ext", else "name (1).ext", "name (2).ext"...
        /// </summary>
        public static string GetUniqueFilename(string folder, string name, string extension)
        {
            string path = Path.Combine(folder, name + "." + extension);
            for (int i = 1; File.Exists(path); i++)
            {
                path = Path.Combine(folder, string.Format("{0} ({1}).{2}", name, i, extension));
            }
            return path;
        }
    }
}
