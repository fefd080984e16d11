using System;
using System.IO;
using System.Windows.Media.Imaging;
using CYDANO.Shared.Utilities;

namespace Client.Utilities
{
    public static class ImageUtilities
    {
        /// <summary>
        /// Copies a chosen picture as PNG into the program folder and returns the new file's path,
        /// so the template keeps its image when the original moves.
        /// </summary>
        public static string SaveTemplateThumbnailAsPng(string path)
        {
            string newPath = FileUtilities.AppFolder + "template_" + Guid.NewGuid().ToString("N") + ".png";
            BitmapFrame frame = BitmapFrame.Create(new Uri(path, UriKind.Absolute), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(frame);
            using (FileStream stream = new FileStream(newPath, FileMode.Create, FileAccess.Write))
            {
                encoder.Save(stream);
            }
            return newPath;
        }
    }
}
