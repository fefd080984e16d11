/*
 * Groups the MovieFinderSolutionId enum; an unset value defaults to Unknown, its first member.
 */
namespace CYDANO.Shared.Data.MovieFinder
{
    public class Enums
    {
        public enum MovieFinderSolutionId
        {
            Unknown,
            YouTube,
        }

        public Enums()
	    {
	    }
    }
}
