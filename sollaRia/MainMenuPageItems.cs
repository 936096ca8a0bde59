/*
 * Holds the display data for one main-menu entry: an id, a title, an icon, and a badge flag with
 * its count text.
 */
using Xamarin.Forms;

namespace sollaRia
{
    public class MainMenuPageItems
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public bool badge { get; set; }
        public string count { get; set; }
        public ImageSource IconSource { get; set; }
    }
}
