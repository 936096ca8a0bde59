/*
 * Wraps one BookInfo object in a Response subclass. The book's id is numeric, while its issue,
 * request, expiry and return dates stay strings.
 */
using sollaRia.Models;
using Newtonsoft.Json;

namespace sollaRia.Model
{
    public class BookInfoModel : Response
    {
        public BookInfo book_info { get; set; }

    }

    public class BookInfo
    {
        public int id { get; set; }
        public string issue_date { get; set; }

        public string request_date { get; set; }

        public string expiry_date { get; set; }

        public string return_date { get; set; }

        public string comments { get; set; }
    }
}
