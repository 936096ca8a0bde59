/*
 * Holds the PDF stream that a viewer binds to, and raises PropertyChanged on every set, even when
 * the same stream or null is assigned again, so bindings hear of each assignment.
 */
using System.ComponentModel;
using System.IO;

namespace sollaRia.Views
{
    /// <summary>
    /// Binding context of FileViewer: the PDF document its viewer shows.
    /// </summary>
    public class PdfViewerViewModel : INotifyPropertyChanged
    {
        private Stream pdfDocumentStream;

        public event PropertyChangedEventHandler PropertyChanged;

        public Stream PdfDocumentStream
        {
            get { return pdfDocumentStream; }
            set
            {
                pdfDocumentStream = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PdfDocumentStream)));
            }
        }
    }
}
