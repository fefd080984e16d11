// Stand-in for iTunes' own COM library (iTunesLib): iTunes is a host program that cannot be had
// here. It keeps the paths added to the library; it never quits, so OnQuittingEvent is never raised.
using System.Collections.Generic;

namespace iTunesLib
{
    public delegate void _IiTunesEvents_OnQuittingEventEventHandler();

    public class iTunesApp
    {
        private readonly LibraryPlaylist libraryPlaylist = new LibraryPlaylist();

        public event _IiTunesEvents_OnQuittingEventEventHandler OnQuittingEvent;

        public LibraryPlaylist LibraryPlaylist { get { return libraryPlaylist; } }
    }

    public class LibraryPlaylist
    {
        private readonly List<string> files = new List<string>();

        public List<string> Files { get { return files; } }

        public void AddFile(string path)
        {
            files.Add(path);
        }
    }
}
