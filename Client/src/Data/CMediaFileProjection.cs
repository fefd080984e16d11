using CYDANO.Shared.Data;

namespace Client.Data
{
    /// <summary>
    /// One output of a conversion as ConversionDetailsConversionsList lists it.
    /// </summary>
    public class CMediaFileProjection
    {
        public CMediaFileProjection(MediaFileProjection projection)
        {
            Projection = projection;
        }

        public MediaFileProjection Projection { get; private set; }
    }
}
