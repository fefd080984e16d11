/*
 * Wraps a MovieQualityType level, with one shared instance marking an undefined quality.
 */
namespace CYDANO.Shared.Data.MovieFinder
{
    public class MovieQuality
    {
        public enum MovieQualityType
        {
            Undefined,
            LowQuality,
            MediumQuality,
            HiQuality,
            MaximumQuality
        }

        private MovieQualityType quality;

        public MovieQuality(MovieQualityType quality)
        {
            this.quality = quality;
        }

        public MovieQuality()
	    {
	    }

        public MovieQualityType Quality { get { return this.quality; } set { this.quality = value; } }

        static readonly MovieQuality undifinedQuality = new MovieQuality(MovieQualityType.Undefined);
        /// <summary>
        /// Returns the same static instance every time, so setting Quality on it changes what every
        /// other reader of this property sees.
        /// </summary>
        public static MovieQuality UndefidenQuality { get { return undifinedQuality; } }
    }
}
