/*
 * Runs three asynchronous jobs and reports each only through events: fetching a thumbnail image,
 * looking up a video's details, and downloading the video file. The thumbnail job turns the link
 * into an image address and saves it with a WebClient, falling back to a default image path on any
 * miss. The download job is a chain of callbacks: a finder resolves the link to a real address, a
 * helper supplies the file extension, a target file name is built, and a SmartDownloader fetches
 * the file. Instance fields carry state between those callbacks, and a cancel flag stops the chain
 * and silences completion.
 */
using ClipExtractor.Shared.Utilities;
using ClipExtractor.Shared.Utilities.DownloadObjects;
using MovieFinder;
using MovieFinder.Tools;
using CYDANO.Business.Helpers;
using CYDANO.Shared.Settings;
using CYDANO.Shared.Utilities;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;

namespace Client.Downloading
{
    public class DownloadManager
    {
        /// <summary>
        /// Matched case-insensitively inside the host by GetThumbnailPath to tell hosts whose video
        /// id sits in the query apart from short links whose id is the path.
        /// </summary>
        private string HOST_ONE = "youtube.";
        private string HOST_TWO = "youtu.be";
        /// <summary>
        /// Handed out as ThumbnaillocalPath whenever no thumbnail was fetched, so a failed lookup
        /// still ends in a ThumbnailDownloaded event.
        /// </summary>
        private string DEFAULT_IMAGE = "/Images/DefaultVideoImage.png";

        #region Events
        public event EventHandler<VideoNotFoundArgs> VideoNotFound;

        private void OnVideoNotFound(VideoNotFoundArgs e)
        {
            if (VideoNotFound != null)
            {
                VideoNotFound(this, e);
            }
        }
        #endregion

        #region Events classes
        public class VideoNotFoundArgs : EventArgs
        {
            public string VideoUrl { get; set; }
        }

        /// <summary>
        /// ThumbnaillocalPath holds either a file in the thumbnails folder or DEFAULT_IMAGE; Url
        /// carries the link the caller passed in, so listeners can match the result to their
        /// request.
        /// </summary>
        public class ThumbnailArgs : EventArgs
        {
            public string ThumbnaillocalPath { get; set; }
            public string Url { get; set; }
        }

        #endregion

        #region Parameters
        public Object Parameter { get; set; }
        #endregion

        #region Event Definitions

        public event EventHandler<ThumbnailArgs> ThumbnailDownloaded;

        private void OnThumbnailDownloaded(ThumbnailArgs e)
        {
            if (ThumbnailDownloaded != null)
            {
                ThumbnailDownloaded(this, e);
            }
        }

        #endregion

        #region Thumbnail methods

        /// <summary>
        /// Returns at once; the result arrives through ThumbnailDownloaded, raised synchronously on
        /// the default-image paths or later from the WebClient completion. The link must be
        /// absolute, or the Uri constructor throws to the caller. Only the host is tested, so a
        /// link on any other site goes straight to the default image.
        /// </summary>
        public void BeginGettingThumbnail(string youTubeUrl)
        {

            Uri videoUrl = new Uri(youTubeUrl, UriKind.Absolute);
            if (DownloadUtilities.IsYouTubeVideo(videoUrl.Host))
            {

                string tpath = GetThumbnailPath(videoUrl);

                if (!String.IsNullOrEmpty(tpath))
                {
                    // A fresh Guid in "N" form (32 hex digits, no dashes) gives each request its
                    // own file, so repeated requests for the same video never overwrite each
                    // other.
                    string localPath = FileUtilities.VideoThumbnailsFolder + "ytv_" + Guid.NewGuid().ToString("N") + ".png";

                    var client = new WebClient();
                    client.DownloadFileCompleted += WebClientDownloadCompletedHandler;
                    // The ThumbnailArgs passed as user state comes back to the completion handler
                    // as e.UserState, which is how it learns the link and local path without
                    // shared fields; one WebClient per request lets several thumbnails be in
                    // flight.
                    client.DownloadFileAsync(new Uri(tpath, UriKind.Absolute), localPath, new ThumbnailArgs
                                                                                              {
                                                                                                  ThumbnaillocalPath = localPath,
                                                                                                  Url = youTubeUrl
                                                                                              });
                }
                else
                {
                    OnThumbnailDownloaded(new ThumbnailArgs
                                              {
                                                  Url = youTubeUrl,
                                                  ThumbnaillocalPath = DEFAULT_IMAGE

                                              });
                }
            }
            else
            {
                OnThumbnailDownloaded(new ThumbnailArgs
                {
                    Url = youTubeUrl,
                    ThumbnaillocalPath = DEFAULT_IMAGE

                });
            }
        }

        /// <summary>
        /// Returns a thumbnail image address, or an empty string when no id comes out. For youtube.
        /// hosts the id is the v query value; otherwise the leading slash is cut from the path, so
        /// a path of "/abc" gives "abc". Any exception while extracting leaves videoID empty.
        /// </summary>
        private string GetThumbnailPath(Uri url)
        {
            string imageUrl = "";
            string videoID = "";

            try
            {
                if (url.Host.ToLower().Contains(HOST_ONE))
                {
                    videoID = DownloadUtilities.GetVideoId(url);
                }
                else
                {
                    //http://youtu.be/
                    videoID = url.AbsolutePath.Remove(0, 1);
                }
            }
            catch { }

            if (!string.IsNullOrEmpty(videoID))
            {
                imageUrl = "http://img.youtube.com/vi/" + videoID + "/0.jpg";
            }

            return imageUrl;
        }

        /// <summary>
        /// Disposes the finished WebClient, since each request made its own. On success the
        /// ThumbnailArgs built at request time is forwarded unchanged; on error only its Url is
        /// reused and the path falls back to DEFAULT_IMAGE.
        /// </summary>
        private void WebClientDownloadCompletedHandler(object sender, AsyncCompletedEventArgs e)
        {
            (sender as WebClient).Dispose();
            if (e.Error == null)
            {

                OnThumbnailDownloaded((e.UserState as ThumbnailArgs));
            }
            else
            {
                OnThumbnailDownloaded(new ThumbnailArgs
                {
                    Url = (e.UserState as ThumbnailArgs).Url,
                    ThumbnaillocalPath = DEFAULT_IMAGE

                });
            }
        }

        #endregion

        #region VideoInfo methods

        public event EventHandler<VideoInfoArgs> VideoFileNameFound;

        private void OnVideoFileNameFound(VideoInfoArgs e)
        {
            if (VideoFileNameFound != null)
            {
                VideoFileNameFound(this, e);
            }
        }

        /// <summary>
        /// Title is the finder result's Name, and MovieInfo carries the whole result object.
        /// </summary>
        public class VideoInfoArgs : EventArgs
        {
            public string Title { get; set; }
            public string Url { get; set; }
            public Movie MovieInfo { get; set; }
        }

        /// <summary>
        /// The answer arrives through VideoFileNameFound; only exceptions thrown while creating the
        /// finder or inside FindByUrl itself become VideoNotFound here.
        /// </summary>
        public void BeginGettingVideoFileName(string videoUrl)
        {
            try
            {
                CExtendedFinder finder = new CExtendedFinder(false, true);
                finder.MovieFound += VideoInfoFoundHandler;
                // Stored on the finder itself so the handler can report which link this result
                // belongs to, even with several lookups under way.
                finder.OriginalUrl = videoUrl;
                finder.FindByUrl(videoUrl);
            }
            catch (Exception)
            {
                OnVideoNotFound(new VideoNotFoundArgs()
                {
                    VideoUrl = videoUrl
                });
            }
        }

        /// <summary>
        /// The sender is the CExtendedFinder that raised MovieFound, so casting it recovers both
        /// the result and the link that started this lookup.
        /// </summary>
        private void VideoInfoFoundHandler(object sender, EventArgs e)
        {
            OnVideoFileNameFound(new VideoInfoArgs()
                                     {
                                         Title = (sender as CExtendedFinder).Result.Name,
                                         Url = (sender as CExtendedFinder).OriginalUrl,
                                         MovieInfo =  (sender as CExtendedFinder).Result
                                     });
        }

        /// <summary>
        /// Adds only a slot for the caller's link, so the link travels with the finder instead of
        /// through a shared field.
        /// </summary>
        private class CExtendedFinder : ExtendedFinder
        {
            public CExtendedFinder(bool basicVersion,
                                   bool hdIfPossible) : base(basicVersion, hdIfPossible)
            {
            }

            public string OriginalUrl { get; set; }
        }

        #endregion

        #region Download methods
        public event EventHandler<DownloadProgressArgs> DownloadProgressChanged;

        public event EventHandler<DownloadProgressArgs> DownloadCompleted;

        private void OnDownloadProgressChanged(DownloadProgressArgs e)
        {
            if (DownloadProgressChanged != null)
            {
                DownloadProgressChanged(this, e);
            }
        }

        /// <summary>
        /// Suppressed once downloadIsCanceled is set, so after CancelAllTasks listeners see
        /// DownloadCanceled and no later DownloadCompleted.
        /// </summary>
        private void OnDownloadCompleted(DownloadProgressArgs e)
        {
            if (DownloadCompleted != null && downloadIsCanceled == false)
            {
                DownloadCompleted(this, e);
            }
        }

        /// <summary>
        /// State of the download in progress: originalUrl is the caller's link, targetTitle the
        /// wanted name, realUrl the address the finder resolved, and targetFileName the path chosen
        /// once the extension is known. Each step reads what an earlier callback wrote, so a second
        /// BeginDownloading on the same instance replaces them.
        /// </summary>
        private string originalUrl;
        private string targetFileName;
        private string targetTitle;

        private string realUrl;

        private ExtendedFinder.Resolution preferredResolution;

        // Client calls the BeginDownloading method
        //--> BeginGettingVideoInfo gets called
        //--> VideoInfoReceivedHandler gets called
        //--> targetFileName is set
        //--> BeginDownloadingFinalVideo is called
        //--> DownloadProgressChangedHandler gets called
        //--> DownloadFileCompletedhandler gets called

        private void BeginGettingVideoInfo(string url)
        {
            // The helper answers through the VideoInfoReceivedHandler callback rather than a
            // return value.
            var videoHelper = new DownloadHelper();
            videoHelper.GetDownloadInfo(VideoInfoReceivedHandler, url);
        }

        private void VideoInfoReceivedHandler(DownloadInfo info)
        {
            //I need this info before I can download the file
            string destination = ApplicationSettings.Instance.ConvertedVideosFolder + "Downloads\\";
            FileUtilities.MakeSureDirectoryExists(destination);
            // The title passes through MakeFileNameSafe and the extension loses its dots, e.g.
            // ".mp4" becomes "mp4", before both go to GetUniqueFilename with the Downloads folder.
            targetFileName = FileHelper.GetUniqueFilename(destination, StringHelper.MakeFileNameSafe(targetTitle),
                                                          info.FileExtension.Replace(".", ""));

            // realUrl was written by VideoToDownloadFoundHandler before the info request began, so
            // it is set by now.
            BeginDownloadingFinalVideo(realUrl);
        }

        /// <summary>
        /// Forwards with Unknown, meaning no preferred resolution.
        /// </summary>
        public void BeginDownloading(string url, string title)
        {
            BeginDownloading(url, title, ExtendedFinder.Resolution.Unknown);
        }

        /// <summary>
        /// The link given to the latest BeginDownloading, the same value carried in every
        /// DownloadProgressArgs this class builds.
        /// </summary>
        public string PublicUrl { get { return originalUrl; } }
        
        /// <summary>
        /// Entry point of the download chain; it returns after starting the lookup, and later
        /// stages report through DownloadProgressChanged, DownloadCompleted, DownloadCanceled or
        /// VideoNotFound. Only exceptions thrown during setup or inside FindByUrl itself are caught
        /// here.
        /// </summary>
        public void BeginDownloading(string url, string title, ExtendedFinder.Resolution preferredResolution)
        {
            originalUrl = url;
            targetTitle = title;
            this.preferredResolution = preferredResolution;
            try
            {
                // Any preference other than Unknown sets the second argument to true: p720 gives
                // true, Unknown gives false.
                finder = new ExtendedFinder(false, preferredResolution == ExtendedFinder.Resolution.Unknown ? false : true);
                finder.MovieFound += VideoToDownloadFoundHandler;
                finder.SelectResolution = ResolutionSelectorHandler;
                finder.FindByUrl(originalUrl);
            }
            catch (Exception)
            {
                OnVideoNotFound(new VideoNotFoundArgs()
                {
                    VideoUrl = url
                });
            }
        }

        /// <summary>
        /// Takes a lone offer as is, otherwise asks ResolutionComparer. With preference p480 and
        /// offers p360 and p720, widths 640 and 1280 differ from 854 by 214 and 426, so p360 wins.
        /// With Unknown as preference and several offers, Unknown comes back; an empty array also
        /// yields Unknown.
        /// </summary>
        private ExtendedFinder.Resolution ResolutionSelectorHandler(ExtendedFinder.Resolution[] resolutions)
        {
            if (resolutions.Length == 1)
            {
                return resolutions[0];
            }

            return ResolutionComparer.Current.GetNearestResolution(preferredResolution, resolutions);
        }

        private void VideoToDownloadFoundHandler(object sender, EventArgs e)
        {
            // The found movie's MovieUrl, not the caller's link, is what gets downloaded.
            realUrl = (sender as ExtendedFinder).Result.MovieUrl;
            BeginGettingVideoInfo(realUrl);
        }

        private void BeginDownloadingFinalVideo(string url)
        {
            // A cancel that came while the lookup or the info request ran starts no download.
            if (downloadIsCanceled)
            {
                return;
            }
            // A new SmartDownloader per download; the field keeps it reachable for CancelAllTasks.
            smartDownloader = new SmartDownloader();
            smartDownloader.DownloadProgressChanged += DownloadProgressChangedHandler;
            smartDownloader.DownloadFileCompleted += DownloadFileCompletedhandler;
            smartDownloader.DownloadFileAsync(url, targetFileName);
        }

        private ExtendedFinder finder;
        private SmartDownloader smartDownloader;

        /// <summary>
        /// A failed download is reported as VideoNotFound for its link. Otherwise Progress is fixed
        /// at 100, and only the cancel flag keeps a canceled download from being announced as done.
        /// </summary>
        private void DownloadFileCompletedhandler(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                OnVideoNotFound(new VideoNotFoundArgs()
                {
                    VideoUrl = originalUrl
                });
                return;
            }
            OnDownloadCompleted(new DownloadProgressArgs()
                                    {
                                        Progress = 100,
                                        OriginalUrl = originalUrl,
                                        TargetFileName = targetFileName
                                    }
                );
        }

        /// <summary>
        /// Passes the downloader's percentage through as Progress, stamped with the current link
        /// and target file.
        /// </summary>
        private void DownloadProgressChangedHandler(object sender, SmartDownloadProgressChangedEventArgs e)
        {
            OnDownloadProgressChanged(new DownloadProgressArgs()
                                          {
                                              Progress = e.ProgressPercentage,
                                              OriginalUrl = originalUrl,
                                              TargetFileName = targetFileName

                                          });
        }

        #endregion

        #region Cancel task and events handling

        /// <summary>
        /// Set by CancelAllTasks and OnDownloadCanceled, read by BeginDownloadingFinalVideo and
        /// OnDownloadCompleted; no code here sets it back to false, so it holds for the rest of
        /// this instance's life.
        /// </summary>
        private bool downloadIsCanceled = false;

        public event EventHandler<DownloadProgressArgs> DownloadCanceled;

        private void OnDownloadCanceled(DownloadProgressArgs e)
        {
            downloadIsCanceled = true;
            if (DownloadCanceled != null)
            {
                DownloadCanceled(this, e);
            }
        }

        /// <summary>
        /// The flag stops the chain before a download starts, and a running SmartDownloader is
        /// asked to stop, with any exception from CancelAsync swallowed. DownloadCanceled is raised
        /// on every call, with Progress 0, even when nothing was running.
        /// </summary>
        public void CancelAllTasks()
        {
            finder = null;
            // Set before CancelAsync, so a download that ends meanwhile is not announced as done.
            downloadIsCanceled = true;

            if (smartDownloader != null)
            {
                try
                {
                    smartDownloader.CancelAsync();
                }
                catch
                {

                }
            }

            OnDownloadCanceled(new DownloadProgressArgs()
            {
                Progress = 0,
                OriginalUrl = originalUrl,
                TargetFileName = targetFileName
            });

        }

        /// <summary>
        /// Shared by the progress, completion and cancel events; Progress is a percentage, 100 on
        /// completion and 0 on cancel.
        /// </summary>
        public class DownloadProgressArgs : EventArgs
        {
            public double Progress { get; set; }
            public string OriginalUrl { get; set; }
            public string TargetFileName { get; set; }

        }
        #endregion
    }
}
