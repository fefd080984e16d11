using CYDANO.Shared.Utilities;

namespace CYDANO.Business.Helpers
{
    public static class StringHelper
    {
        /// <summary>
        /// Replaces the characters Windows refuses in file names (and control characters) with '_'.
        /// </summary>
        public static string MakeFileNameSafe(string name)
        {
            return FileUtilities.MakeFolderNameSafe(name);
        }
    }
}
