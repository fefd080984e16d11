// Stand-in for the video site the downloader was made for, which cannot be had here: serves on
// 127.0.0.1 a watch page per media file of a folder, and the files. Start: VideoSite <folder> <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace VideoSite
{
    /// <summary>
    /// "/" lists the videos (a page without video), "/watch?v=name" shows one video with a
    /// &lt;source src type data-height&gt; per file, "/media/file" serves a file. Files named
    /// name.360.mp4 and name.720.mp4 are one video at two heights.
    /// </summary>
    public class Program
    {
        private static readonly Dictionary<string, string> contentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".mp4", "video/mp4" }, { ".webm", "video/webm" }, { ".flv", "video/x-flv" }, { ".3gp", "video/3gpp" },
            { ".avi", "video/x-msvideo" }, { ".mkv", "video/x-matroska" }
        };

        private static string folder;

        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !Directory.Exists(args[0]) || !int.TryParse(args[1], out port))
            {
                Console.Error.WriteLine("Usage: VideoSite <folder> <port>");
                return 1;
            }
            folder = Path.GetFullPath(args[0]);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving " + folder + " on http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(Handle, context);
            }
        }

        private static void Handle(object state)
        {
            var context = (HttpListenerContext)state;
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (path == "/")
                {
                    var links = Videos().Select(v => "<li><a href=\"/watch?v=" + Uri.EscapeDataString(v.Key) + "\">" + WebUtility.HtmlEncode(v.Key) + "</a></li>");
                    WriteHtml(response, "Videos", "<ul>" + String.Concat(links) + "</ul>");
                }
                else if (path == "/watch" && Videos().ContainsKey(context.Request.QueryString["v"] ?? ""))
                {
                    string name = context.Request.QueryString["v"];
                    var sources = Videos()[name].Select(f => String.Format("<source src=\"/media/{0}\" type=\"{1}\"{2}>",
                        Uri.EscapeDataString(f.Key), contentTypes[Path.GetExtension(f.Key)], f.Value > 0 ? " data-height=\"" + f.Value + "\"" : ""));
                    WriteHtml(response, name, "<video controls>" + String.Concat(sources) + "</video>");
                }
                else if (path.StartsWith("/media/") && File.Exists(MediaPath(path)))
                {
                    string file = MediaPath(path);
                    response.ContentType = contentTypes[Path.GetExtension(file)];
                    using (var input = File.OpenRead(file))
                    {
                        response.ContentLength64 = input.Length;
                        if (context.Request.HttpMethod != "HEAD")
                        {
                            input.CopyTo(response.OutputStream);
                        }
                    }
                }
                else
                {
                    response.StatusCode = 404;
                }
                response.Close();
            }
            catch (Exception)
            {
                // The client went away (e.g. a cancelled download).
                response.Abort();
            }
        }

        /// <summary>
        /// A media file of the folder, or null for names that are not one.
        /// </summary>
        private static string MediaPath(string path)
        {
            string name = Path.GetFileName(Uri.UnescapeDataString(path.Substring("/media/".Length)));
            return contentTypes.ContainsKey(Path.GetExtension(name)) ? Path.Combine(folder, name) : null;
        }

        /// <summary>
        /// Video name -> its files with their heights (0 when the name carries none).
        /// </summary>
        private static Dictionary<string, List<KeyValuePair<string, int>>> Videos()
        {
            var videos = new Dictionary<string, List<KeyValuePair<string, int>>>();
            foreach (string file in Directory.GetFiles(folder).Select(Path.GetFileName).Where(f => contentTypes.ContainsKey(Path.GetExtension(f))).OrderBy(f => f))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                int height;
                if (!int.TryParse(Path.GetExtension(name).TrimStart('.'), out height))
                {
                    height = 0;
                }
                else
                {
                    name = Path.GetFileNameWithoutExtension(name);
                }
                if (!videos.ContainsKey(name))
                {
                    videos[name] = new List<KeyValuePair<string, int>>();
                }
                videos[name].Add(new KeyValuePair<string, int>(file, height));
            }
            return videos;
        }

        private static void WriteHtml(HttpListenerResponse response, string title, string body)
        {
            byte[] page = Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) +
                                                 "</title></head><body>" + body + "</body></html>");
            response.ContentType = "text/html; charset=utf-8";
            response.ContentLength64 = page.Length;
            response.OutputStream.Write(page, 0, page.Length);
        }
    }
}
