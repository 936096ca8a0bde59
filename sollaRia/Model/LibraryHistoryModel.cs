/*
 * Shapes the book history response: a Response-derived wrapper around a list of LibraryHistory
 * records. Each record has a book name, request, issue, expiry and return dates, comments and
 * status, with every date kept as a string.
 */
using System.Collections.Generic;
using sollaRia.Models;

namespace sollaRia.Model
{
    public class LibraryHistoryModel : Response
    { 
        public List<LibraryHistory> book_history { get; set; }
    }

    public class LibraryHistory
    {
        public int id { get; set; }

        public string book_name { get; set; }

        public string issue_date { get; set; }

        public string request_date { get; set; }

        public string expiry_date { get; set; }

        public string return_date { get; set; }

        public string comments { get; set; }

        public string status { get; set; }
    }
}
