/*
 * Checks three process-wide services. Settings written through ApplicationSettings.Instance must
 * be seen by a new AppSettings read. SupportedFiles must build a file-dialog filter and match
 * extensions regardless of case. iTunesManager must pass only registered projections to its app
 * object, and each of them once.
 */
using System;
using System.Collections;
using System.Reflection;
using CYDANO.Shared.Data;
using CYDANO.Shared.FileTypes;
using CYDANO.Shared.iTunes;
using CYDANO.Shared.Settings;
using Xunit;

// The program's settings and folders are process-wide singletons: test classes take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SharedTests
    {
        [Fact]
        public void FolderSetInSettingsIsReadBackByAFreshRead()
        {
            string folder = "/tmp/converted-" + Guid.NewGuid().ToString("N") + "/";
            ApplicationSettings.Instance.ConvertedMusicFolder = folder;

            // The music folder is stored under the key conversionMusicFolderSetting, and a missing
            // key returns the supplied default.
            Assert.Equal(folder, new AppSettings().ApplicationSettings["conversionMusicFolderSetting"]);
            Assert.Equal(7, ApplicationSettings.Instance.GetValueOrDefault("missingKey", 7));
        }

        [Fact]
        public void SupportedFilesBuildTheFilterAndMatchIgnoringCase()
        {
            // The filter has the file-dialog form "description|patterns", with the same pattern
            // list inside the description's parentheses and after the bar.
            Assert.StartsWith("All media file types (*.avi;*.mp4;", SupportedFiles.Current.OpenFileFilter);
            Assert.Contains(")|*.avi;*.mp4;", SupportedFiles.Current.OpenFileFilter);
            Assert.True(SupportedFiles.Current.IsSupported("clip.mp4"));
            Assert.True(SupportedFiles.Current.IsSupported("CLIP.AVI"));
            Assert.False(SupportedFiles.Current.IsSupported("notes.txt"));
        }

        [Fact]
        public void ITunesReceivesOnlyRegisteredProjectionsAndOnce()
        {
            MediaFileProjection registered = new MediaFileProjection { FileName = "/music/registered.mp3" };
            MediaFileProjection stranger = new MediaFileProjection { FileName = "/music/stranger.mp3" };
            iTunesManager.Instance.Add(registered);

            iTunesManager.Instance.InitiateProjection(registered);
            iTunesManager.Instance.InitiateProjection(registered);
            iTunesManager.Instance.InitiateProjection(stranger);

            // The private itunes field is read by reflection to see which files its library
            // playlist received: two calls for the registered projection must add it once, and the
            // unregistered one must add nothing.
            object app = typeof(iTunesManager).GetField("itunes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(iTunesManager.Instance);
            IList files = ((iTunesLib.iTunesApp)app).LibraryPlaylist.Files;
            Assert.Equal(new[] { "/music/registered.mp3" }, files);
        }
    }
}
