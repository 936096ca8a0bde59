// Stand-in for Android's storage (Mono.Android: Android.OS.Environment, Android.Provider.MediaStore,
// Android.Content.ContentResolver/ContentValues, Android.Net.Uri, Android.OS.ParcelFileDescriptor,
// Java.IO, Java.Nio). The device's storage is the folder in the DEVICE_DIR environment variable
// (default ./device); external storage is its sdcard/ folder. MediaStore rows live for the run; a row
// whose Data column names a path gets that file, and OpenFileDescriptor opens it.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.OS
{
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        /// <summary>The device's storage folder.</summary>
        public static string DeviceDirectory => Path.GetFullPath(System.Environment.GetEnvironmentVariable("DEVICE_DIR") ?? "./device");

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var dir = new Java.IO.File(DeviceDirectory, "sdcard");
                // Each read of ExternalStorageDirectory creates sdcard/ under the device folder if
                // it is missing, unlike Android, whose ExternalStorageDirectory only returns the
                // path and creates nothing.
                dir.Mkdirs();
                return dir;
            }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(ExternalStorageDirectory, type);
    }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        internal ParcelFileDescriptor(Stream stream) => FileDescriptor = new Java.IO.FileDescriptor(stream);

        public Java.IO.FileDescriptor FileDescriptor { get; }

        public void Close() => FileDescriptor.Stream.Dispose();
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly System.Uri uri;

        Uri(string text) => uri = new System.Uri(text);

        /// <summary>
        /// System.Uri throws on a string that is not an absolute URI, so Parse throws too in this
        /// stub, unlike Android's Uri.Parse, which does not check its input.
        /// </summary>
        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>The path: for content://media/external/file/3 it is /external/file/3.</summary>
        public string Path => uri.AbsolutePath;

        public override string ToString() => uri.ToString();
    }
}

namespace Android.Content
{
    public class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public void Put(string key, string value) => Values[key] = value;
        public void Clear() => Values.Clear();
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Device = new ContentResolver();
        readonly Dictionary<string, Dictionary<string, string>> rows = new Dictionary<string, Dictionary<string, string>>();
        long lastId;

        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            var row = new Dictionary<string, string>(values.Values);
            if (row.TryGetValue(Android.Provider.MediaStore.IMediaColumns.Data, out var path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.Create(path).Dispose();
            }
            var uri = Android.Net.Uri.Parse(url + "/" + ++lastId);
            rows[uri.ToString()] = row;
            return uri;
        }

        /// <summary>Opens the file of a row: "r" to read, "w"/"wa"/"rw" to write, "wt"/"rwt" truncating.</summary>
        public Android.OS.ParcelFileDescriptor OpenFileDescriptor(Android.Net.Uri uri, string mode)
        {
            if (!rows.TryGetValue(uri.ToString(), out var row) || !row.TryGetValue(Android.Provider.MediaStore.IMediaColumns.Data, out var path))
                throw new FileNotFoundException("No file for " + uri);
            var stream = mode == "r" ? new FileStream(path, FileMode.Open, FileAccess.Read)
                : new FileStream(path, mode.Contains('t') ? FileMode.Truncate : FileMode.OpenOrCreate, mode.Contains('r') ? FileAccess.ReadWrite : FileAccess.Write);
            if (mode == "wa")
                stream.Seek(0, SeekOrigin.End);
            return new Android.OS.ParcelFileDescriptor(stream);
        }

        public int Delete(Android.Net.Uri url, string where, string[] selectionArgs)
        {
            // where and selectionArgs are ignored here, and only the row at exactly this Uri is
            // removed, unlike Android's ContentResolver, which passes them to the provider as a
            // selection.
            if (!rows.Remove(url.ToString(), out var row))
                return 0;
            if (row.TryGetValue(Android.Provider.MediaStore.IMediaColumns.Data, out var path))
                File.Delete(path);
            return 1;
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public interface IMediaColumns
        {
            const string Data = "_data";
            const string DisplayName = "_display_name";
            const string MimeType = "mime_type";
            const string Title = "title";
        }

        public static class MediaColumns
        {
            public const string Title = IMediaColumns.Title;
        }

        public static class Files
        {
            public static Android.Net.Uri GetContentUri(string volumeName) => Android.Net.Uri.Parse("content://media/" + volumeName + "/file");
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => Path = path;
        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }
        public File(File parent, string child) : this(parent.Path, child) { }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/'));

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        /// <summary>Creates the folder and its parents; false when it was there already.</summary>
        public bool Mkdirs()
        {
            if (Exists())
                return false;
            Directory.CreateDirectory(Path);
            return true;
        }

        public override string ToString() => Path;
    }

    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(Stream stream) => Stream = stream;
        internal Stream Stream { get; }
    }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly Stream stream;

        public FileOutputStream(FileDescriptor fdObj) => stream = fdObj.Stream;
        public FileOutputStream(File file) => stream = new FileStream(file.Path, FileMode.Create, FileAccess.Write);

        public Java.Nio.Channels.FileChannel Channel => new Java.Nio.Channels.FileChannel(stream);

        public void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);
        public void Write(byte[] buffer) => stream.Write(buffer, 0, buffer.Length);
        public void Close() => stream.Dispose();
    }
}

namespace Java.Nio.Channels
{
    public class FileChannel : Java.Lang.Object
    {
        readonly Stream stream;

        internal FileChannel(Stream stream) => this.stream = stream;

        /// <summary>Cuts the file to size bytes if it is longer.</summary>
        public FileChannel Truncate(long size)
        {
            if (stream.Length > size)
                stream.SetLength(size);
            if (stream.Position > size)
                stream.Position = size;
            return this;
        }
    }
}
