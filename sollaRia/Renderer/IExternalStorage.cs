/*
 * Platform contract that saves a MemoryStream under a file name and returns a string.
 */
#region

using System.IO;

#endregion

namespace sollaRia.Renderer
{
    public interface IExternalStorage
    {
        string Save(MemoryStream fileStream, string fileName);
    }
}
