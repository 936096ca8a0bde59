/*
 * Models an album page response as a Response subclass holding a list of Gallery entries. Each
 * entry carries string fields from the payload, plus a Xamarin.Forms ImageSource, a photovisible
 * flag, a TotalPhotos string and a list of ClassGallery objects that each hold one class id.
 */
using System.Collections.Generic;
using sollaRia.Models;
using Xamarin.Forms;

namespace sollaRia.Model
{
    public class AlbumPageMode: Response
    {
        public List<Gallery> gallery { get; set; }
    }

    public class Gallery
    {
        public string id { get; set; }

        public string gallery_type { get; set; }

        public string type { get; set; }

        public string link { get; set; }
        public string pic { get; set; }
        
        public string title { get; set; }
        public string description { get; set; }
        public bool photovisible { get; set; }

        /// <summary>
        /// This property has a UI library type rather than plain data.
        /// </summary>
        public ImageSource ImageUrl { get; set; }
        public string TotalPhotos { get; set; }
        public List<ClassGallery> class_gallery { get; set; }
    }

    public class ClassGallery
    {
        public string class_id { get; set; }
    }
}
