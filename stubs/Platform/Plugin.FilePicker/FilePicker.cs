// Stand-in for Plugin.FilePicker. PickFile opens the device's file picker: the pick waits in
// CrossFilePicker.Pending until the device answers with CrossFilePicker.Choose(path) ("choose PATH"),
// which reads that file; an empty path is a cancel and gives null, as the picker does on cancel.
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public FileData(string filePath, string fileName, byte[] dataArray)
        {
            FilePath = filePath;
            FileName = fileName;
            DataArray = dataArray;
        }

        public string FilePath { get; }
        public string FileName { get; }
        public byte[] DataArray { get; }

        public Stream GetStream() => new MemoryStream(DataArray, false);
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static FilePickerImplementation Current { get; } = new FilePickerImplementation();

        /// <summary>The pick waiting for the device's answer, or null.</summary>
        public static TaskCompletionSource<FileData> Pending { get; internal set; }

        /// <summary>Answers the pending pick with the file at path (empty: cancel). False when no pick waits or the file is missing.</summary>
        public static bool Choose(string path)
        {
            var pending = Pending;
            if (pending == null || (!string.IsNullOrEmpty(path) && !File.Exists(path)))
                return false;
            Pending = null;
            pending.SetResult(string.IsNullOrEmpty(path) ? null : new FileData(Path.GetFullPath(path), Path.GetFileName(path), File.ReadAllBytes(path)));
            return true;
        }
    }

    public class FilePickerImplementation
    {
        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            CrossFilePicker.Pending?.TrySetResult(null);
            CrossFilePicker.Pending = new TaskCompletionSource<FileData>();
            return CrossFilePicker.Pending.Task;
        }
    }
}
