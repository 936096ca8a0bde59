using sollaRia.Views;
using Syncfusion.XForms.Cards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircularPage : ContentPage
    {
        public CircularPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each access creates a new DataTemplate, and the list calls CreateDateItemCell once per
        /// row it builds.
        /// </summary>
        public DataTemplate DateItemTemplate => new DataTemplate(CreateDateItemCell);

        private object CreateDateItemCell()
        {
            var cell = new ViewCell();
            cell.Height = 50d;

            var card = new SfCardView();
            card.Margin = new Thickness(5d, 10d, 5d, 0d);
            card.Padding = new Thickness(0d);
            // The cast throws if the MainTheme resource is not a Color.
            card.BackgroundColor = (Color)FindThemeResource("MainTheme");

            var dateLabel = new ResizeableFontLabel();
            dateLabel.FontAttributes = FontAttributes.Bold;
            dateLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(ResizeableFontLabel));
            dateLabel.HorizontalOptions = LayoutOptions.Center;
            dateLabel.HorizontalTextAlignment = TextAlignment.Center;
            dateLabel.LineNumber = 1;
            dateLabel.SetBinding(Label.TextProperty, "Date");
            dateLabel.TextColor = Color.White;
            dateLabel.VerticalTextAlignment = TextAlignment.Center;
            // Overrides the Medium named size set above, so the final size is 14 on phones and 16
            // on tablets and desktops.
            dateLabel.FontSize = Device.Idiom == TargetIdiom.Phone ? 14d : 16d;

            card.Content = dateLabel;
            cell.View = card;
            return cell;
        }

        private object FindThemeResource(string key)
        {
            // Page resources take precedence over application resources; a key missing from both
            // makes the application dictionary indexer throw.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
