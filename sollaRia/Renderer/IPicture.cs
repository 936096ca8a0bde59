/*
 * Platform contract that writes raw image bytes to disk under a filename.
 */
namespace sollaRia.Renderer
{
    public interface IPicture
    {
        void SavePictureToDisk(string filename, byte[] imageData);
    }
}
