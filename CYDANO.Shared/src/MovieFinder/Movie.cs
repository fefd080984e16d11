/*
 * Describes one movie found on the web: the finder solution that located it, its address and the
 * probe of that address, a name, a description and a quality. Only the empty constructor exists,
 * so every reference starts null and SolutionId starts at Unknown.
 */
using CYDANO.Shared.Data.Downloader;
using MovieFinderSolutionId = CYDANO.Shared.Data.MovieFinder.Enums.MovieFinderSolutionId;

namespace CYDANO.Shared.Data.MovieFinder
{
    public class Movie
    {
        private MovieFinderSolutionId solutionId;
        private string movieUrl;
        private WebResponseData movieUrlProbe;
        private string name;
        private string description;
        /// <summary>
        /// Starts null rather than MovieQuality.UndefidenQuality unless assigned.
        /// </summary>
        private MovieQuality quality;

        public MovieFinderSolutionId SolutionId { get { return solutionId; } set { solutionId = value; } }
        public string MovieUrl { get { return movieUrl; } set { movieUrl = value; } }
        public WebResponseData MovieUrlProbe { get { return movieUrlProbe; } set { movieUrlProbe = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Description { get { return description; } set { description = value; } }
        public MovieQuality Quality { get { return quality; } set { quality = value; } }

        public Movie()
	    {
	    }
    }
}
