/*
 * Binds a category list onto a Response subclass. Each Catagory has a numeric id and status, while
 * count arrives as a string.
 */
using System.Collections.Generic;
using sollaRia.Models;

namespace sollaRia.Model
{
    public class BookCatagoryModel: Response
    {
        public List<Catagory> category { get; set; }
    }

    public class Catagory 
    {
        public int id { get; set; }
        public string name { get; set; }
        public string CoverName { get; set; }
        public int status { get; set; }
        public string count { get; set; }
    }
}
