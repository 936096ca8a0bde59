/*
 * Starts downloading a URL into a folder; results come back through OnFileDownloaded.
 */
#region

using System;

#endregion

namespace sollaRia.Renderer
{
    public interface IDownloader
    {
        void DownloadFile(string url, string folder);
        event EventHandler<DownloadEventArgs> OnFileDownloaded;

    }
}
