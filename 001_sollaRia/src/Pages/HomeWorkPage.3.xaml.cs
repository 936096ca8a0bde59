using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Syncfusion.XForms.Cards;
using System;
using System.IO;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LabelHtml.Forms.Plugin.Abstractions;

namespace sollaRia.Pages
{
    public partial class HomeWorkPage : ContentPage
    {
        /// <summary>
        /// Builds the card template for one homework item; each item's properties are bound by
        /// name, so renaming a model property silently blanks that part of the card instead of
        /// failing.
        /// </summary>
        DataTemplate DataTemplate()
        {
            // The factory runs once per realized cell, so every card gets its own controls and its
            // own Clicked handlers.
            return new DataTemplate(() =>
            {
                // Four auto-sized rows: dates, title, text, then the shared action row.
                Grid pGrid = new Grid() { HorizontalOptions = LayoutOptions.FillAndExpand };
                pGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                pGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                pGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                pGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

                var PrnnameFrame = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand, Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Start };
                Grid.SetRow(PrnnameFrame, 0);
                var AccNo = new Views.ResizeableFontLabel { LineNumber = 1, LineBreakMode = LineBreakMode.WordWrap, MaxLines = 1, Margin = new Thickness(0, 5, 5, 0), TextColor = Color.Green, VerticalTextAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), "Center"), HorizontalTextAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), "End"), HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Start,
                    FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 }
                };
                // The upload date is shown only when allowDownload is true, so a hidden upload
                // date leaves the due date alone at the end of the row.
                AccNo.SetBinding(VisualElement.IsVisibleProperty, new Binding("allowDownload"));
                AccNo.SetBinding(Label.TextProperty, new Binding("homework_upload_date"));
                var admissionFee = new Views.ResizeableFontLabel { LineNumber = 1, Margin = new Thickness(0, 5, 5, 0), HorizontalTextAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), "End"), HorizontalOptions = LayoutOptions.EndAndExpand, TextColor = Color.Red, VerticalOptions = LayoutOptions.Start, VerticalTextAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), "Center"),
                    FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 }
                };
                admissionFee.SetBinding(Label.TextProperty, new Binding("DueDate"));
                PrnnameFrame.Children.Add(AccNo);
                PrnnameFrame.Children.Add(admissionFee);
                pGrid.Children.Add(PrnnameFrame);

                // Reads the AlternateTheme resource while the template is built; building a cell
                // throws if the application resources lack that key.
                var Name = new Views.ResizeableFontLabel { LineNumber = 1, FontAttributes = (FontAttributes)Enum.Parse(typeof(FontAttributes), "Bold"), HorizontalOptions = LayoutOptions.Start, LineBreakMode = LineBreakMode.TailTruncation, TextColor = (Color)Application.Current.Resources["AlternateTheme"], VerticalOptions = LayoutOptions.Center,
                    FontSize = new OnIdiom<double> { Default = 16, Tablet = 16, Phone = 14 }
                };
                Grid.SetRow(Name, 1);
                Name.SetBinding(Label.TextProperty, new Binding("Title"));
                pGrid.Children.Add(Name);
                // The text is rendered as HTML but cut to one line, so long bodies show only their
                // start here.
                var Class = new HtmlLabel
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Margin = new Thickness(0, 0, 0, 10),
                    MaxLines = 1, HorizontalOptions = LayoutOptions.Start, TextColor = Color.Black, VerticalOptions = LayoutOptions.Center,
                    FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 }
                };
                Grid.SetRow(Class, 2);
                Class.SetBinding(Label.TextProperty, new Binding("Text"));
                pGrid.Children.Add(Class);


                // The ProvideValue call is given null for the service provider, so ImageExtension
                // must not depend on one to resolve "Assets.attach.png".
                var attachmentButton = new ImageButton()
                {
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(2),
                    HeightRequest = 35,
                    WidthRequest = 35,
                    Source = (ImageSource)((IMarkupExtension)new Extensions.ImageExtension { Source = "Assets.attach.png" }).ProvideValue(null),
                    BackgroundColor = Color.Transparent

                };
                // Row 3 holds the attachment button, the upload button and the hint label
                // together; their Start, End and Center horizontal options keep them from covering
                // one another.
                Grid.SetRow(attachmentButton, 3);
                // The handler gets the bound file value through CommandParameter rather than from
                // the binding context.
                attachmentButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("file"));
                attachmentButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("hasAttachment"));
                // Handlers are attached inside the factory, so each created cell adds its own
                // subscription to the page's methods.
                attachmentButton.Clicked += ImageButton_Clicked;
                pGrid.Children.Add(attachmentButton);
                var btnUpload = new Button
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(2),
                    HeightRequest = 40,
                    CornerRadius = 5,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                    WidthRequest = 100,
                    BackgroundColor = Color.DarkRed,
                    TextColor = Color.White,
                    Text = "Upload"
                };
                Grid.SetRow(btnUpload, 3);
                // The upload handler receives homework_id through CommandParameter to know which
                // homework the upload belongs to.
                btnUpload.SetBinding(Button.CommandParameterProperty, new Binding("homework_id"));
                btnUpload.SetBinding(VisualElement.IsVisibleProperty, new Binding("allowUpload"));
                btnUpload.Clicked += ImageButton_Clicked_1;
                pGrid.Children.Add(btnUpload);

                var cardCol = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    Margin = new Thickness(1),
                    Padding = new Thickness(1),
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "Click to view details",
                    BackgroundColor = Color.LightCyan,

                    TextColor = Color.Black,
                    FontAttributes = (FontAttributes)Enum.Parse(typeof(FontAttributes), "Italic"),
                    TextDecorations = (TextDecorations)Enum.Parse(typeof(TextDecorations), "Underline"),
                    MaxLines = 1,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 }
                };
                Grid.SetRow(cardCol, 3);
                pGrid.Children.Add(cardCol);

                SfCardView cardView = new SfCardView
                {
                    Margin = new Thickness(2),
                    Padding = new Thickness(5),
                    BackgroundColor = Color.White,
                    Content = pGrid
                };


                // The badge wraps the whole card; BadgeType None with a green background gives a
                // plain badge whose text comes only from the newone binding.
                var badgeAppIssues = new Syncfusion.XForms.BadgeView.SfBadgeView
                {
                    Margin = new Thickness(1),
                    Padding = new Thickness(1),
                    Content = cardView,
                    BadgeSettings = new Syncfusion.XForms.BadgeView.BadgeSetting
                    {
                        BadgeType = Syncfusion.XForms.BadgeView.BadgeType.None,
                        BadgeAlignment = Syncfusion.XForms.BadgeView.BadgeAlignment.End,
                        BadgePosition = Syncfusion.XForms.BadgeView.BadgePosition.BottomRight,
                        BackgroundColor = Color.Green
                    },
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                badgeAppIssues.SetBinding(Syncfusion.XForms.BadgeView.SfBadgeView.BadgeTextProperty, new Binding { Path = "newone" });
                var viewCell = new ViewCell
                {
                    View = badgeAppIssues

                };
                return viewCell;
            });


        }
    }
}
