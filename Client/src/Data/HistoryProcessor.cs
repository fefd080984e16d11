/*
 * Keeps the history list in an XML file in the application folder. Each change reads the whole
 * list with GetHistory, edits it in memory and rewrites the file with SaveHistoryFeed, so the file
 * is the only state that calls share. GetHistory creates an empty file on first use and returns an
 * empty list if the file cannot be read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Xml.Serialization;
using CYDANO.Shared.Utilities;

namespace Client.Data {
    public class HistoryProcessor {

        /// <summary>
        /// Plain concatenation, so no path separator is added between the folder and the file name.
        /// </summary>
        string HistoryFilePath {
            get {
                return FileUtilities.AppFolder + "history.cydano";
            }
        }

        /// <summary>
        /// Appends without checking for duplicates, so adding an item whose path is already present
        /// gives a second entry.
        /// </summary>
        public void AddHistoryItem(HistoryItem item) {
            var history = GetHistory();

            history.Add(item);

            SaveHistoryFeed(history);
        }
            

        /// <summary>
        /// Writes an empty collection rather than removing the file.
        /// </summary>
        public void DeleteHistory() {
            UpdateAllHistory(new HistoryCollection());
        }

        /// <summary>
        /// Removes only the first entry whose FilePath matches, ignoring case; with no match the
        /// unchanged list is still written back.
        /// </summary>
        public void DeleteItem(HistoryItem item) {
            var history = GetHistory();

            int index=-1;
            bool found = false;

            // The counter rises before each test, so on a match it is that entry's position: for
            // paths A, B, C and item "b", index is 1 and B is removed. With no match, index ends
            // at Count - 1, hence the found flag.
            foreach (HistoryItem h in history) {
                index++;
                if (h.FilePath.Equals(item.FilePath, StringComparison.InvariantCultureIgnoreCase)) {
                    found = true;
                    break;
                }
            }

            if (found && index > -1) {
                history.RemoveAt(index);
            }

            SaveHistoryFeed(history);
        }

        /// <summary>
        /// Replaces the whole file with the given items.
        /// </summary>
        public void UpdateAllHistory(IEnumerable<HistoryItem> list) {
            var history = new HistoryCollection();

            history.AddRange(list);

            SaveHistoryFeed(history);
        }

        public HistoryCollection GetHistory() {

            // Writes an empty file first, so the open below finds one.
            if (!File.Exists(HistoryFilePath)) {
                SaveHistoryFeed(new HistoryCollection());
            }

            var fileStream = new FileStream(HistoryFilePath, FileMode.Open, FileAccess.Read);

            var serializer = new XmlSerializer(typeof(HistoryCollection));

            HistoryCollection list;

            // Any exception during deserialization is caught here.
            try {
                list = (HistoryCollection)serializer.Deserialize(fileStream);
            }
            catch {
                fileStream.Close();

                return new HistoryCollection(); //If corrupted; the next save replaces the file
            }

            fileStream.Close();

            return list;

        }

        void SaveHistoryFeed(HistoryCollection collection) {

            // FileMode.Create makes a new file or empties an existing one, so each save writes the
            // full collection.
            var fileStream = new FileStream(HistoryFilePath, FileMode.Create, FileAccess.Write);

            var serializer = new XmlSerializer(typeof(HistoryCollection));

            serializer.Serialize(fileStream, collection);

            fileStream.Close();
        }
    }
}
