using sollaRia.Models;
using sollaRia.ViewCells;
using sollaRia.Views;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.Cards;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    /// <summary>
    /// Array-only counterpart of List&lt;T&gt;.FindIndex, so callers holding a T[] need no
    /// conversion.
    /// </summary>
    static class Extensions
    {
        /// <summary>
        /// Returns the first index whose item satisfies the predicate, or -1 when none does or the
        /// array is empty.
        /// </summary>
        public static int FindIndex<T>(this T[] items, Func<T, bool> predicate)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (predicate(items[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class Quiz : OrientationPage
    {
        public Quiz()
        {

            InitializeComponent();
        }

        private sealed partial class QuestionStatusHeaderTemplate
        {
            internal object LoadDataTemplate()
            {
                Grid grid = new Grid();
                grid.BackgroundColor = FindColor("AlternateTheme");

                Label label = new Label();
                label.Padding = new Thickness(5d);
                label.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                label.HorizontalOptions = LayoutOptions.Start;
                label.Text = "Question Status:";
                label.TextColor = Color.White;
                label.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(label);

                return grid;
            }

            /// <summary>
            /// Looks up a resource colour the way a StaticResource would: each ancestor's resources
            /// in the order stored in parentValues, then the application's.
            /// </summary>
            private Color FindColor(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        {
                            // The cast throws if the key exists but holds something other than a
                            // Color.
                            return (Color)value;
                        }
                    }
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                {
                    return (Color)appValue;
                }
                // Failing loudly here surfaces a missing theme key instead of rendering a default
                // colour.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }

        private sealed class QuestionNumberButtonTemplate
        {
            internal object[] parentValues;
            internal Quiz root;

            internal object LoadDataTemplate()
            {
                Button button = new Button();
                button.Padding = new Thickness(0d);
                // Background follows the item's ChangeColor, so the button's colour shows the
                // question's answer state.
                button.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ChangeColor"));
                // 17 exceeds half of the 25 width and height, keeping the button fully round.
                button.CornerRadius = 17;
                button.FontAttributes = FontAttributes.Bold;
                button.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button));
                button.HeightRequest = 25d;
                button.HorizontalOptions = LayoutOptions.Center;
                // Disabled so the button only displays status and cannot be tapped.
                button.IsEnabled = false;
                button.SetBinding(Button.TextProperty, new Binding("Question"));
                button.TextColor = Color.Black;
                button.VerticalOptions = LayoutOptions.Center;
                button.WidthRequest = 25d;
                return button;
            }
        }
    }
}
