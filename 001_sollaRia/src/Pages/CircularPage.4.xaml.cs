using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Plugin.Connectivity;
using sollaRia.Extensions;
using Rg.Plugins.Popup.Extensions;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using sollaRia.Views;
using LabelHtml.Forms.Plugin.Abstractions;
using Syncfusion.XForms.BadgeView;
using Syncfusion.XForms.Cards;

namespace sollaRia.Pages
{
    public partial class CircularPage : ContentPage
    {
        private DataTemplate CreateCircularItemTemplate()
        {
            // The factory runs once per realized cell, so every control, handler and binding below
            // is created anew for each row and binds to that row's item as BindingContext.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // The star column takes the width left after the icon column and the due-date and
                // button column, so long titles truncate instead of pushing the date off the card.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var tileImage = new Image
                {
                    Margin = new Thickness(2),
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 35,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 35
                };
                Grid.SetRow(tileImage, 0);
                // Spans the first three rows so the icon stays beside due date, title and summary;
                // row 3 is left to the full-width hint.
                Grid.SetRowSpan(tileImage, 3);
                Grid.SetColumn(tileImage, 0);
                tileImage.SetBinding(Image.SourceProperty, "TileImage");
                grid.Children.Add(tileImage);

                var dueDateLabel = new ResizeableFontLabel
                {
                    LineNumber = 1,
                    Margin = new Thickness(0, 5, 5, 0),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(dueDateLabel, 0);
                Grid.SetColumn(dueDateLabel, 2);
                dueDateLabel.SetBinding(Label.TextProperty, "DueDate");
                dueDateLabel.SetBinding(Label.TextColorProperty, "TEXTcolor");
                // Replaces the named size set in the initializer, so the named size has no effect;
                // phones get 11 and every other idiom 13.
                dueDateLabel.FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 };
                grid.Children.Add(dueDateLabel);

                var titleLabel = new ResizeableFontLabel
                {
                    LineNumber = 1,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(titleLabel, 1);
                Grid.SetColumn(titleLabel, 1);
                titleLabel.SetBinding(Label.TextProperty, "Title");
                titleLabel.SetBinding(Label.TextColorProperty, "TEXTcolor");
                // As with the due date, this idiom value replaces the Medium size: 14 on phones,
                // 16 elsewhere.
                titleLabel.FontSize = new OnIdiom<double> { Default = 16, Tablet = 16, Phone = 14 };
                grid.Children.Add(titleLabel);

                // HtmlLabel renders the bound Text as markup, and MaxLines with tail truncation
                // keeps the summary to one line so card heights stay uniform.
                var textLabel = new HtmlLabel
                {
                    Margin = new Thickness(0, 0, 0, 10),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    MaxLines = 1,
                    HorizontalOptions = LayoutOptions.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(textLabel, 2);
                Grid.SetColumn(textLabel, 1);
                textLabel.SetBinding(Label.TextProperty, "Text");
                textLabel.SetBinding(Label.TextColorProperty, "TEXTcolor");
                textLabel.FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 };
                grid.Children.Add(textLabel);

                var attachmentButton = new ImageButton
                {
                    Margin = new Thickness(2),
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 35,
                    HorizontalOptions = LayoutOptions.End,
                    Source = (ImageSource)new ImageExtension { Source = "Assets.attach.png" }.ProvideValue(null),
                    VerticalOptions = LayoutOptions.End,
                    WidthRequest = 35
                };
                Grid.SetRow(attachmentButton, 3);
                Grid.SetColumn(attachmentButton, 2);
                // Each cell gets its own subscription to the same page handler; the clicked item's
                // file arrives through CommandParameter, not through the sender's position.
                attachmentButton.Clicked += ImageButton_Clicked;
                attachmentButton.SetBinding(ImageButton.CommandParameterProperty, "file");
                // Row 3 holds both this button and the details hint, which spans all three
                // columns, so when visible the button sits over the hint's right end.
                attachmentButton.SetBinding(VisualElement.IsVisibleProperty, "hasAttachment");
                grid.Children.Add(attachmentButton);

                var detailsLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(1),
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "Click to view details",
                    FontAttributes = FontAttributes.Italic,
                    TextDecorations = TextDecorations.Underline,
                    MaxLines = 1,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(detailsLabel, 3);
                Grid.SetColumn(detailsLabel, 0);
                Grid.SetColumnSpan(detailsLabel, 3);
                detailsLabel.FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 };
                grid.Children.Add(detailsLabel);

                var card = new SfCardView
                {
                    Margin = new Thickness(2),
                    Padding = new Thickness(5)
                };
                // The card background comes from the item, while the hint's black text below is
                // fixed, so a dark BGcolor lowers the hint's contrast.
                card.SetBinding(SfCardView.BackgroundColorProperty, "BGcolor");
                card.SetValue(SfCardView.HasShadowProperty, true);
                card.SetValue(SfCardView.ContentProperty, grid);

                var badgeView = new SfBadgeView
                {
                    Margin = new Thickness(1),
                    Padding = new Thickness(1),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = card
                };
                // The badge shows whatever text the item's newone holds; BadgeType None leaves the
                // fill to the green set in BadgeSettings.
                badgeView.SetBinding(SfBadgeView.BadgeTextProperty, "newone");
                badgeView.BadgeSettings = new BadgeSetting
                {
                    BackgroundColor = Color.Green,
                    BadgeAlignment = BadgeAlignment.End,
                    BadgePosition = BadgePosition.BottomRight,
                    BadgeType = BadgeType.None
                };

                // The badge view wraps the card so the badge is drawn at the card's bottom-right
                // corner rather than inside the grid.
                return new ViewCell { View = badgeView };
            });
        }
    }
}
