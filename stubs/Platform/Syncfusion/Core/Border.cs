// Stands in for Syncfusion.XForms.Border (SfBorder of Syncfusion.Core.XForms): a ContentView holding its content; the app names only the namespace.
using Xamarin.Forms;

namespace Syncfusion.XForms.Border
{
    [ContentProperty("Content")]
    public class SfBorder : ContentView { }
}
