/*
 * Adds an id, an icon and a visibility flag to the Key/Value Pair for list rows;
 * ListViewItemWithDate adds a date string.
 */
using Xamarin.Forms;

namespace sollaRia.Model
{
    public class ListViewItem : Pair
    {
        public int Id { get; set; }

        public ImageSource Icon { get; set; }

        public bool Visibility { get; set; }
    }

    public class ListViewItemWithDate : ListViewItem
    {
        public string Date { get; set; }
    }
}
