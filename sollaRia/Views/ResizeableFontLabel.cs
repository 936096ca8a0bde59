/*
 * Label subclass that adds only a settable integer LineNumber property.
 */
using Xamarin.Forms;

namespace sollaRia.Views
{
    public class ResizeableFontLabel : Label
    {
        public ResizeableFontLabel() : base()
        {
        }

        public int LineNumber { get; set; }
    }
}
