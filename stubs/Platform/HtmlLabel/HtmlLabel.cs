// Stand-in for the HtmlLabel plugin (LabelHtml.Forms.Plugin): a Label whose Text is HTML. Nothing
// is drawn, so it holds the text as any Label does; its renderer's Initialize has nothing to set up.
namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Xamarin.Forms.Label
    {
    }
}

namespace LabelHtml.Forms.Plugin.Droid
{
    public class HtmlLabelRenderer
    {
        public static void Initialize() { }
    }
}
