using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Extensions
{
    /// <summary>
    /// XAML markup extension for an image embedded in the app (e.g. Source=Assets.icon.png), read
    /// through Helpers.GetImageFromResource.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Source == null ? null : Helpers.Helpers.GetImageFromResource(Source);
        }
    }
}
