/*
 * Response subclass carrying a path string and a list of Book entries.
 */
using sollaRia.Models;
using System.Collections.Generic;

namespace sollaRia.Model
{
    public class BooksModel : Response
    {
        public string path { get; set; }

        public List<Book> book { get; set; }
    }
}
