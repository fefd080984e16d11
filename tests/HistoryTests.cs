/*
 * Exercises HistoryProcessor on history.cydano in the app folder. xUnit makes a new HistoryTests
 * object for each test, so the constructor saves the file's current text and Dispose writes it
 * back, or deletes the file when none existed. Each test first deletes or overwrites the file so
 * that it starts from a known state.
 */
using System;
using System.IO;
using System.Linq;
using Client.Data;
using CYDANO.Shared.Utilities;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 12 through Client.Data.HistoryProcessor. history.cydano lives in the tests' own
    /// AppFolder (AppName "ConverterTests"); any file already there is put back afterwards.
    /// </summary>
    public class HistoryTests : IDisposable
    {
        private readonly string historyFile = FileUtilities.AppFolder + "history.cydano";
        private readonly string backup;

        public HistoryTests()
        {
            backup = File.Exists(historyFile) ? File.ReadAllText(historyFile) : null;
        }

        public void Dispose()
        {
            if (backup != null)
                File.WriteAllText(historyFile, backup);
            else
                File.Delete(historyFile);
        }

        [Fact]
        public void HistoryAddsDeletesByPathIgnoringCaseAndClears()
        {
            // File.Delete does not throw when the file is absent, so this also works on a first
            // run.
            File.Delete(historyFile);
            var processor = new HistoryProcessor();
            processor.AddHistoryItem(new HistoryItem { Title = "A.mp4", FilePath = "/videos/A.mp4", IsNew = true, CreatedOn = new DateTime(2020, 1, 2) });
            processor.AddHistoryItem(new HistoryItem { Title = "B.mp3", FilePath = "/music/B.mp3" });

            var history = processor.GetHistory();
            // Items come back in the order they were added, with IsNew and CreatedOn kept.
            Assert.Equal(new[] { "/videos/A.mp4", "/music/B.mp3" }, history.Select(item => item.FilePath));
            Assert.True(history[0].IsNew);
            Assert.Equal(new DateTime(2020, 1, 2), history[0].CreatedOn);

            // Matching by FilePath ignores case, so this removes "/videos/A.mp4"; the following
            // delete matches nothing and leaves the list unchanged.
            processor.DeleteItem(new HistoryItem { FilePath = "/VIDEOS/a.MP4" });
            processor.DeleteItem(new HistoryItem { FilePath = "/videos/missing.mp4" });
            Assert.Equal(new[] { "/music/B.mp3" }, processor.GetHistory().Select(item => item.FilePath));

            processor.DeleteHistory();
            Assert.Empty(processor.GetHistory());
        }

        [Fact]
        public void CorruptHistoryFileReadsAsEmptyAndTheNextAddRepairsIt()
        {
            File.WriteAllText(historyFile, "<HistoryItems><HistoryItem><Title>cut");
            var processor = new HistoryProcessor();

            // The truncated XML must read as an empty list rather than throw, and the add below
            // must still store its item.
            Assert.Empty(processor.GetHistory());
            processor.AddHistoryItem(new HistoryItem { Title = "C.mp4", FilePath = "/videos/C.mp4" });
            Assert.Equal(new[] { "/videos/C.mp4" }, processor.GetHistory().Select(item => item.FilePath));
        }
    }
}
