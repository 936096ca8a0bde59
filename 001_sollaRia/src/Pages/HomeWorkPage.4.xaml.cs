using Acr.UserDialogs;
using Common.Exceptions;
using Common.Lang;
using sollaRia.Extensions;
using sollaRia.Models;
using sollaRia.Pages.Homework;
using sollaRia.Services;
using sollaRia.Utils;
using sollaRia.Utils.Exceptions;
using sollaRia.Views;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPdfViewer.XForms;
using Syncfusion.XForms.Cards;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace sollaRia.Pages
{
    public partial class HomeWorkPage : ContentPage
    {
        private DataTemplate CreateDateHeaderTemplate()
        {
            // The factory runs once per header row, so each row gets its own label and card rather
            // than sharing one view instance.
            return new DataTemplate(() =>
            {
                var dateLabel = new ResizeableFontLabel
                {
                    LineNumber = 1,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = Device.Idiom == TargetIdiom.Phone ? 14d : 16d
                };
                // The binding path is resolved against each row's item, so header items need a
                // "Date" property.
                dateLabel.SetBinding(Label.TextProperty, "Date");

                var card = new SfCardView
                {
                    Margin = new Thickness(5d, 10d, 5d, 0d),
                    Padding = new Thickness(0d),
                    BackgroundColor = ResolveResourceColor("MainTheme"),
                    Content = dateLabel
                };

                // The fixed 50-unit height holds the 10-unit top margin plus the card.
                return new ViewCell
                {
                    Height = 50d,
                    View = card
                };
            });
        }

        private Color ResolveResourceColor(string key)
        {
            // Page-level resources win over application-level ones, so this page can override a
            // theme colour. If neither dictionary has the key, the application lookup throws, and
            // a non-Color value fails the cast.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }

            return (Color)Application.Current.Resources[key];
        }
    }
}
