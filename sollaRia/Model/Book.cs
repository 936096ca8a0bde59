/*
 * Holds one library book for a list: id, category, title, link, author, copy count, photo and
 * status, plus label text and colour, stock flags and a cover ImageSource for the view.
 */
using Xamarin.Forms;


namespace sollaRia.Model
{
    public class Book
    {
        public int id { get; set; }
        public int category_id { get; set; }
        public string title { get; set; }
        public string link { get; set; }
        public string author { get; set; }
        /// <summary>
        /// The copy count is text, so it must be parsed before any numeric comparison.
        /// </summary>
        public string available_copy { get; set; }
        public string LabelText { get; set; }
        public string LabelColor { get; set; }
        public string photo { get; set; }
        public bool stock { get; set; }
        public bool stockButton { get; set; }
        public string status { get; set; }

        public ImageSource CoverIcon { get; set; }
    }
}
