using System.Drawing;
using System.Windows.Forms;
using System.Windows;

namespace Client.API
{
    public class ShellThumbnail
    {
        /// <summary>
        /// Fully qualified because System.Drawing also defines Size. The value is 96 by 96
        /// device-independent units.
        /// </summary>
        public static readonly System.Windows.Size DefaultThumbnailSize = new System.Windows.Size(96, 96);

        public const ColorDepth DefaultColorDepth = ColorDepth.Depth32Bit;
        
        /// <summary>
        /// Each value is a distinct bit, so several flags can be or-ed together.
        /// </summary>
        public enum IEIFLAG
        {
            ASYNC       = 0x0001, // ask the extractor if it supports ASYNC extract (free threaded)
            CACHE       = 0x0002, // returned from the extractor if it does NOT cache the thumbnail
            ASPECT      = 0x0004, // passed to the extractor to beg it to render to the aspect ratio of the supplied rect
            OFFLINE     = 0x0008, // if the extractor shouldn't hit the net to get any content neede for the rendering
            GLEAM       = 0x0010, // does the image have a gleam ? this will be returned if it does
            SCREEN      = 0x0020, // render as if for the screen  (this is exlusive with IEIFLAG_ASPECT )
            ORIGSIZE    = 0x0040, // render to the approx size passed, but crop if neccessary
            NOSTAMP     = 0x0080, // returned from the extractor if it does NOT want an icon stamp on the thumbnail 
            NOBORDER    = 0x0100, // returned from the extractor if it does NOT want an a border around the thumbnail
            QUALITY     = 0x0200, // passed to the Extractor to beg it to render in high quality
        }

        public static Bitmap ExtractImage(string path)
        {
            // Passing 0 requests no IEIFLAG options.
            return ExtractImage(path, DefaultThumbnailSize, DefaultColorDepth, 0);
        }

        private static Bitmap ExtractImage(string path, System.Windows.Size size, ColorDepth colorDepth, IEIFLAG flags)
        {
            return null;
        }
    }
}
