// Stand-in for the MovieFinder library: the video a page offers (see ExtendedFinder.cs).
namespace MovieFinder.Tools
{
    public class Movie
    {
        public string Name { get; set; }
        public string MovieUrl { get; set; }
    }
}
