using System.IO;
using CYDANO.Shared.Data;

namespace Client.Data
{
    /// <summary>
    /// Display wrapper of one output of a conversion, listed by ConversionDetailsConversionsList.
    /// </summary>
    public class CMediaFileProjection
    {
        public CMediaFileProjection(MediaFileProjection projection)
        {
            Projection = projection;
        }

        public MediaFileProjection Projection { get; private set; }

        /// <summary>
        /// The list has no item template, so this is the text shown, e.g. "clip.mp3 - 42%".
        /// </summary>
        public override string ToString()
        {
            int percents = Projection.Compleated ? 100 : (Projection.ConvertingPercents ?? 0);
            return string.Format("{0} - {1}%", Path.GetFileName(Projection.FileName), percents);
        }
    }
}
