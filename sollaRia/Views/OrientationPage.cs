/*
 * Empty content page subclass that adds nothing to the Xamarin.Forms ContentPage.
 */
using Xamarin.Forms;
namespace sollaRia.Views
{
    public class OrientationPage : ContentPage
    {
        public OrientationPage()
        {
        }
    }
}
