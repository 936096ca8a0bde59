/*
 * Event data with a single flag reporting whether a downloaded file was saved.
 */
using System;

namespace sollaRia.Renderer
{
    public class DownloadEventArgs : System.EventArgs
    {
        public bool FileSaved;
        public DownloadEventArgs(bool fileSaved)
        {
            this.FileSaved = fileSaved;
        }
    }
}
