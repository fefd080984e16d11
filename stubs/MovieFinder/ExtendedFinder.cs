// Stand-in for the MovieFinder library (finds the video behind a web page). It reads the page's
// <title> and its HTML5 <video><source src type data-height> entries over HTTP. When the appSettings key
// VideoSiteURL is set (Client.exe.config), the page is read from that address with the link's path and query,
// so a pasted link reaches the stand-in video site on this machine; without it the link itself is read.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MovieFinder.Tools;

namespace MovieFinder
{
    public class ExtendedFinder
    {
        public enum Resolution
        {
            Unknown,
            p240,
            p360,
            p480,
            p720,
            p1080,
            WVGA
        }

        private bool basicVersion;
        private bool hdIfPossible;
        private Movie result;

        public ExtendedFinder(bool basicVersion, bool hdIfPossible)
        {
            this.basicVersion = basicVersion;
            this.hdIfPossible = hdIfPossible;
        }

        public event EventHandler MovieFound;

        /// <summary>
        /// Asked to choose when the page offers more than one resolution. An answer that is not
        /// on offer (e.g. Unknown) leaves the choice to the finder.
        /// </summary>
        public Func<Resolution[], Resolution> SelectResolution { get; set; }

        public Movie Result { get { return result; } }

        /// <summary>
        /// Reads the page synchronously and raises MovieFound; throws when the page offers no video.
        /// </summary>
        public void FindByUrl(string url)
        {
            Uri pageUri = new Uri(url, UriKind.Absolute);
            string siteUrl = ConfigurationManager.AppSettings["VideoSiteURL"];
            if (!String.IsNullOrEmpty(siteUrl))
            {
                pageUri = new Uri(new Uri(siteUrl, UriKind.Absolute), pageUri.PathAndQuery);
            }
            string html;
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                html = client.DownloadString(pageUri);
            }

            var sources = new List<KeyValuePair<Resolution, string>>();
            foreach (Match video in Regex.Matches(html, @"<video\b.*?</video>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                foreach (Match source in Regex.Matches(video.Value, @"<source\b[^>]*>", RegexOptions.IgnoreCase))
                {
                    string src = GetAttribute(source.Value, "src");
                    if (!String.IsNullOrEmpty(src))
                    {
                        sources.Add(new KeyValuePair<Resolution, string>(ToResolution(GetAttribute(source.Value, "data-height")), src));
                    }
                }
            }
            if (sources.Count == 0)
            {
                throw new InvalidOperationException("No video found at " + url);
            }

            Resolution[] offered = sources.Select(s => s.Key).Distinct().ToArray();
            Resolution chosen = offered.Length > 1 && SelectResolution != null ? SelectResolution(offered) : Resolution.Unknown;
            if (!offered.Contains(chosen))
            {
                chosen = PickResolution(offered);
            }

            Match title = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            result = new Movie
            {
                Name = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value).Trim() : pageUri.AbsolutePath,
                MovieUrl = new Uri(pageUri, sources.First(s => s.Key == chosen).Value).AbsoluteUri
            };

            if (MovieFound != null)
            {
                MovieFound(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The highest when HD is wanted, else the highest below 720 lines (the lowest if none is).
        /// </summary>
        private Resolution PickResolution(Resolution[] offered)
        {
            var ordered = offered.OrderBy(r => Height(r)).ToArray();
            if (hdIfPossible)
            {
                return ordered.Last();
            }
            var standard = ordered.Where(r => Height(r) < 720).ToArray();
            return standard.Length > 0 ? standard.Last() : ordered.First();
        }

        private static int Height(Resolution resolution)
        {
            switch (resolution)
            {
                case Resolution.p240: return 240;
                case Resolution.p360: return 360;
                case Resolution.p480: return 480;
                case Resolution.WVGA: return 480;
                case Resolution.p720: return 720;
                case Resolution.p1080: return 1080;
                default: return 0;
            }
        }

        private static Resolution ToResolution(string height)
        {
            switch (height)
            {
                case "240": return Resolution.p240;
                case "360": return Resolution.p360;
                case "480": return Resolution.p480;
                case "720": return Resolution.p720;
                case "1080": return Resolution.p1080;
                default: return Resolution.Unknown;
            }
        }

        private static string GetAttribute(string tag, string name)
        {
            Match match = Regex.Match(tag, @"\s" + name + @"\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return null;
            }
            return WebUtility.HtmlDecode(match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value);
        }
    }
}
