// Stand-in for Microsoft.WindowsAPICodePack.Shell (Windows shell files): the thumbnail of an
// audio file is the picture it carries, read by TagLibSharp; none gives an exception.
using System;
using System.Drawing;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public enum ShellThumbnailFormatOption
    {
        Default,
        ThumbnailOnly,
        IconOnly
    }

    public class ShellFile : IDisposable
    {
        private ShellThumbnail thumbnail;

        private ShellFile(string path)
        {
            thumbnail = new ShellThumbnail(path);
        }

        public static ShellFile FromFilePath(string path)
        {
            return new ShellFile(path);
        }

        public ShellThumbnail Thumbnail
        {
            get { return thumbnail; }
        }

        /// <summary>
        /// Holds no shell handle here; TagLibSharp's file is closed after each read.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ShellThumbnail
    {
        private string path;

        internal ShellThumbnail(string path)
        {
            this.path = path;
        }

        public ShellThumbnailFormatOption FormatOption { get; set; }

        /// <summary>
        /// The first picture the file's tags carry; a file without one throws.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                using (TagLib.File file = TagLib.File.Create(path))
                {
                    if (file.Tag.Pictures.Length == 0)
                        throw new InvalidOperationException("The file carries no picture: " + path);

                    using (MemoryStream stream = new MemoryStream(file.Tag.Pictures[0].Data.Data))
                    using (Image image = Image.FromStream(stream))
                    {
                        return new Bitmap(image);
                    }
                }
            }
        }
    }
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    /// <summary>
    /// Callers only import this namespace (CMediaElement.cs:4); a namespace with no type is not
    /// seen by other assemblies, so it holds the shell's property key.
    /// </summary>
    public struct PropertyKey
    {
    }
}
