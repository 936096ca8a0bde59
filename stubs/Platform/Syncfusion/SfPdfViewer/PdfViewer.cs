// Stands in for Syncfusion.SfPdfViewer.XForms (SfPdfViewer of Syncfusion.SfPdfViewer.XForms): it reads the document it is
// given (InputFileStream or LoadDocument) into memory and keeps it; nothing is drawn.
// For the device stand-in: LoadedDocumentSize is the size in bytes of the document loaded (-1 when none).
// Nothing saves the document, so DocumentSaveInitiated is never raised.
using System;
using System.IO;
using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
    /// <summary>
    /// SfPdfViewer keeps only the bytes of the last stream it read, from an InputFileStream change
    /// or LoadDocument; the other types just hold values.
    /// </summary>
    public class DocumentSaveInitiatedEventArgs : EventArgs
    {
        public Stream SaveStream { get; internal set; }
    }

    public class Toolbar
    {
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// Both arguments are ignored here, unlike SfPdfViewer, which shows or hides the named
        /// toolbar item.
        /// </summary>
        public void SetToolbarItemVisibility(string item, bool isVisible) { }
    }

    public class SfPdfViewer : View
    {
        public static readonly BindableProperty InputFileStreamProperty = Bp.Create<SfPdfViewer, Stream>(nameof(InputFileStream), null, (b, o, n) => ((SfPdfViewer)b).Load((Stream)n));
        public static readonly BindableProperty IsPasswordViewEnabledProperty = Bp.Create<SfPdfViewer, bool>(nameof(IsPasswordViewEnabled));
        public static readonly BindableProperty BookmarkNavigationEnabledProperty = Bp.Create<SfPdfViewer, bool>(nameof(BookmarkNavigationEnabled));
        public static readonly BindableProperty BookmarkPaneVisibleProperty = Bp.Create<SfPdfViewer, bool>(nameof(BookmarkPaneVisible));
        public static readonly BindableProperty EnableFormFillingProperty = Bp.Create<SfPdfViewer, bool>(nameof(EnableFormFilling));
        public static readonly BindableProperty EnableDocumentLinkAnnotationProperty = Bp.Create<SfPdfViewer, bool>(nameof(EnableDocumentLinkAnnotation));

        public Stream InputFileStream { get => (Stream)GetValue(InputFileStreamProperty); set => SetValue(InputFileStreamProperty, value); }
        public bool IsPasswordViewEnabled { get => (bool)GetValue(IsPasswordViewEnabledProperty); set => SetValue(IsPasswordViewEnabledProperty, value); }
        public bool BookmarkNavigationEnabled { get => (bool)GetValue(BookmarkNavigationEnabledProperty); set => SetValue(BookmarkNavigationEnabledProperty, value); }
        public bool BookmarkPaneVisible { get => (bool)GetValue(BookmarkPaneVisibleProperty); set => SetValue(BookmarkPaneVisibleProperty, value); }
        public bool EnableFormFilling { get => (bool)GetValue(EnableFormFillingProperty); set => SetValue(EnableFormFillingProperty, value); }
        public bool EnableDocumentLinkAnnotation { get => (bool)GetValue(EnableDocumentLinkAnnotationProperty); set => SetValue(EnableDocumentLinkAnnotationProperty, value); }
        public Toolbar Toolbar { get; } = new Toolbar();

        public event EventHandler<DocumentSaveInitiatedEventArgs> DocumentSaveInitiated { add { } remove { } }

        byte[] document;
        public long LoadedDocumentSize => document?.LongLength ?? -1;

        public void LoadDocument(Stream stream) => Load(stream);

        void Load(Stream stream)
        {
            if (stream == null) { document = null; return; }
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            document = copy.ToArray();
        }
    }
}
