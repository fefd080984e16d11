/*
 * Holds what a web response reported about a resource: whether partial content is supported, the
 * content type and the content length, each of which may be null. It is a plain data carrier with
 * a ToString that formats all three.
 */
using System;

using CYDANO.Shared.Utilities;

namespace CYDANO.Shared.Data.Downloader
{
    public class WebResponseData
    {
        private bool? serverSupportsPartialContent;
        private long? contentLength;
        private string contentType;

        public WebResponseData(bool? serverSupportsPartialContent, string contentType, long? contentLength)
        {
            this.serverSupportsPartialContent = serverSupportsPartialContent;
            this.contentType = contentType;
            this.contentLength = contentLength;
        }

        public WebResponseData()
        {
        }

        public bool? ServerSupportsPartialContent
        {
            get {return serverSupportsPartialContent;}
            set {serverSupportsPartialContent = value;}
        }

        public string ContentType
        {
            get {return contentType;}
            set {contentType = value;}
        }

        public long? ContentLength
        {
            get {return contentLength;}
            set {contentLength = value;}
        }

        public override string ToString()
        {
            // For example, (null, video/mp4, 1024) prints ServerSupportsPartialContent = null,
            // ContentType = video/mp4, ContentLength = 1024. The first value's null is written as
            // null, while the other two use [null].
            return String.Format("ServerSupportsPartialContent = {0}, ContentType = {1}, ContentLength = {2}",
                serverSupportsPartialContent.HasValue ? serverSupportsPartialContent.ToString() : "null",
                contentType ?? "[null]", contentLength.HasValue ? contentLength.Value.ToString() : "[null]");
        }
    }
}
