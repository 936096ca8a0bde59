using renlelio.Droid.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(Picture))]
namespace renlelio.Droid.Services
{
    /// <summary>
    /// Saves an image into the public Pictures folder as "<filename>.png"; a second save under the
    /// same name replaces the first.
    /// </summary>
    public class Picture : sollaRia.Renderer.IPicture
    {
        public void SavePictureToDisk(string filename, byte[] imageData)
        {
            var pictures = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
            pictures.Mkdirs();
            var file = new Java.IO.File(pictures, filename + ".png");
            var stream = new Java.IO.FileOutputStream(file);
            stream.Write(imageData);
            stream.Close();
        }
    }
}
