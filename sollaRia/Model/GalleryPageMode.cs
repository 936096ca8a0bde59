/*
 * Describes a gallery response that derives from Response and carries a list of albums. Each Album
 * has string id, gallery and picture fields plus an ImageSource and a link for display.
 */
using System.Collections.Generic;
using sollaRia.Models;
using Xamarin.Forms;

namespace sollaRia.Model
{
    public class GalleryPageMode : Response
    {
        public List<Album> album { get; set; }
    }

    public class Album
    {
        public string id { get; set; }

        public string gallery { get; set; }

        public string pic { get; set; }

        public ImageSource ImageUrl { get; set; }

        public string ImageLink { get; set; }
    }
}
