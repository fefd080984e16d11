/*
 * Declares the callback signatures for asking a handler for a user decision and for reporting
 * per-section download progress. Each one passes needToContinue by ref, so the handler can write a
 * value back to the caller.
 */
using CYDANO.Shared.Data.Downloader;

namespace CYDANO.Shared.Delegates
{
    public class Callbacks
    {
        public Callbacks()
        {
        }

        public enum UserActionType
        {
            ConverterConfirmReplace,
            DownloaderConfirmReplace,
            DownloaderRestartDownloading
        }

        public delegate void UserActionRequieredCallback(object sender, UserActionType userActionType, string[] arguments, ref bool needToContinue);

        public delegate void SectionDownloaderCallback(object sender, int sectionId, long bytesDownloaded, ref bool needToContinue);
    }
}
