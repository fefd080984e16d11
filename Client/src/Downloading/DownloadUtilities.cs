/*
 * Static helpers for DownloadManager: one tests a host string for YouTube names by
 * case-insensitive substring, the other reads the v value from a link's query.
 */
using System;

namespace Client.Downloading
{
    public class DownloadUtilities
    {
        public static bool IsYouTubeVideo(string url)
        {
            string HOST_ONE = "youtube.";
            string HOST_TWO = "youtu.be";

            if (url.ToLower().Contains(HOST_ONE) || url.ToLower().Contains(HOST_TWO))
            {
                return true;

            }

            return false;
        }


        /// <summary>
        /// Query keeps its leading "?", hence the "?v" test: "?v=abc&amp;t=5" splits into "?v=abc"
        /// and "t=5", giving "abc". A v without "=" throws inside the try and yields an empty
        /// string, as does a query with no v.
        /// </summary>
        public static string GetVideoId(Uri url)
        {
            string id = string.Empty;

            try
            {

                string[] components = url.Query.Split('&');

                foreach (string component in components)
                {
                    var pair = component.Split('=');
                    if (pair[0].ToLower().Equals("?v") || pair[0].ToLower().Equals("v"))
                    {
                        id = pair[1];
                        break;
                    }
                }
            }
            catch
            {
            }

            return id;

        }
    }
}
