/*
 * Saves an in-memory stream as a file in the device's Download folder through the media store, and
 * returns the path of the new media-store entry or null when nothing was saved. It first checks
 * write permission. It then picks a name that no existing file in Download uses and registers an
 * entry with name, path, title and a MIME type from the extension table. Finally it copies the
 * stream into the entry through a writable file descriptor, and a failed write removes the entry
 * again.
 */
using System;
using System.IO;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using renlelio.Droid.Services;
using sollaRia.Renderer;
using ICSharpCode.SharpZipLib.Zip;
using sollaRia.Views;
using Xamarin.Forms;

[assembly: Dependency(typeof(ExternalStorage))]
namespace renlelio.Droid.Services {
    public class ExternalStorage : IExternalStorage
    {
        /// <summary>
        /// Set when an entry is opened for writing and closed after the copy or in the failure
        /// handler; it is not cleared afterwards, so it keeps referring to the last descriptor.
        /// </summary>
        private ParcelFileDescriptor pfd;

        [Obsolete]
        public string Save(MemoryStream fileStream, string fileName)
        {
            // Without write permission the else branch runs and asks for permission instead of
            // saving.
            if((ContextCompat.CheckSelfPermission(Android.App.Application.Context,
                Manifest.Permission.WriteExternalStorage)== Permission.Granted))
            {               
                ContentValues values = new ContentValues();
                // The name check and the stored data path both use this absolute Download path;
                // the trailing slash lets the file name be appended directly.
                string directory = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/Download/";
                var fileNumber = 1;
                var name = fileName;
                // The extension keeps its dot: for "report.pdf" LastIndexOf gives 6, Remove(0, 6)
                // leaves ".pdf" and the name becomes "report". A name without a dot gets an empty
                // extension and stays whole.
                var extension = name.LastIndexOf('.') >= 0 ? name.Remove(0, name.LastIndexOf('.')) : "";
                if (extension.Length > 0)
                    name = name.Remove(fileName.LastIndexOf('.'), extension.Length);
                var fileOriginalName = name;
                // The first check uses the name as given, so a name no file uses is saved
                // unchanged.
                Java.IO.File f = new Java.IO.File(directory, fileName);
           
                // Numbering starts at 1 and counts up until no file exists: with "report.pdf"
                // taken, "report(1).pdf" is tried, then "report(2).pdf". The suffix is always
                // added to the original base name, so suffixes never stack.
                while (f.Exists())
                {
                    name = fileOriginalName + "(" + fileNumber.ToString() + ")";
                    fileNumber++;
                    f = new Java.IO.File(directory, name + extension);
                }

                // The first free name is used alike for display name, data path and title.
                fileName = name + extension;
              
                ContentResolver curRes = global::Android.App.Application.Context.ContentResolver;
                values.Put(MediaStore.IMediaColumns.DisplayName, fileName);
                values.Put(MediaStore.IMediaColumns.Data, directory + fileName);
                values.Put(MediaStore.MediaColumns.Title, fileName);
                // The MIME type comes from the final name's ending; unknown endings get a generic
                // binary type.
                values.Put(MediaStore.IMediaColumns.MimeType, GetMimeType(fileName));


                Android.Net.Uri saveTo = null;

                try
                {
                    // "external" selects the primary external volume of the media store's files
                    // collection.
                    var contentUri = MediaStore.Files.GetContentUri("external");
                    // Insert creates the entry and returns its content URI, which is then opened
                    // for writing, deleted on failure and returned as a path.
                    saveTo = curRes.Insert(contentUri, values);
                    // No entry could be created: nothing is saved.
                    if (saveTo == null)
                        return null;
                    try
                    {
                        if (saveTo != null)
                            pfd = curRes.OpenFileDescriptor(saveTo, "w");

                        if (pfd != null)
                        {
                            Java.IO.FileOutputStream os = new Java.IO.FileOutputStream(pfd.FileDescriptor);
                            var channel = os.Channel;
                            // Truncating first makes the entry hold only the bytes written here.
                            channel.Truncate(0);
                            var buffer = new byte[4096];
                            int bytesRead; 
                            // Copies in 4096-byte chunks until Read returns 0, starting at the
                            // stream's current position, so the caller must rewind it; a stream
                            // already at its end gives an empty file.
                            while ((bytesRead = fileStream.Read(buffer)) > 0)
                                os.Write(buffer, 0, bytesRead);
                            // Both streams and the descriptor are closed after a successful copy,
                            // so the caller's stream cannot be reused.
                            os.Close();
                            fileStream.Close();

                            pfd.Close();
                        }
                    }
                    catch (Exception err)
                    {
                        // A failed write frees the descriptor, removes the entry and saves nothing.
                        pfd?.Close();
                        curRes.Delete(saveTo, null, null);
                        return null;
                    }


                    values.Clear();
                  // Returns the path part of the content URI, not the file-system path stored in
                  // the data column.
                  return  saveTo.Path;
                }
                catch (IOException ex)
                {
                    // Errors from the insert or other outer steps remove the entry and reach the
                    // caller, unlike write errors, which return null; saveTo is still null here
                    // when the insert itself threw.
                    curRes.Delete(saveTo, null, null);
                    throw ex;
                }
            }
            else
            {
                // Shows a short notice, then asks for write and read permission with request code
                // 1 on the current Forms activity.
                Toast.MakeText(Android.App.Application.Context, "No Storage Permission", ToastLength.Short).Show();
                var v = Xamarin.Forms.Forms.Context as Activity;
                ActivityCompat.RequestPermissions(v, new String[] { Manifest.Permission.WriteExternalStorage, Manifest.Permission.ReadExternalStorage }, 1);
                // The answer comes later: this save fails, and a save once permission is granted works.
                return null;
             }

        }

        /// <summary>
        /// Maps a file name to a MIME type by its ending, compared case-insensitively under the
        /// current culture; the first matching check wins, so "Photo.JPEG" returns "image/jpeg",
        /// and names with no listed ending get "application/octet-stream".
        /// </summary>
        private string GetMimeType(string name)
        {
            if (name.EndsWith(".aac", StringComparison.CurrentCultureIgnoreCase))
            {
                return "audio/aac";
            }
            if (name.EndsWith(".avi", StringComparison.CurrentCultureIgnoreCase))
            {
                return "video/x-msvideo";
            }
            if (name.EndsWith(".bmp", StringComparison.CurrentCultureIgnoreCase))
            {
                return "image/bmp";
            }
            if (name.EndsWith(".csv", StringComparison.CurrentCultureIgnoreCase))
            {
                return "text/csv";
            }
            if (name.EndsWith(".doc", StringComparison.CurrentCultureIgnoreCase))
            {
                return "application/msword";
            }
            if (name.EndsWith(".docx", StringComparison.CurrentCultureIgnoreCase))
            {
                return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
            }
            if (name.EndsWith(".epub", StringComparison.CurrentCultureIgnoreCase))
            {
                return "application/epub+zip";
            }
            if (name.EndsWith(".gif", StringComparison.CurrentCultureIgnoreCase))
            {
                return "image/gif";
            }
            // Two endings map to one type here, as they do for jpeg and tiff.
            if (name.EndsWith(".html", StringComparison.CurrentCultureIgnoreCase) || name.EndsWith(".htm", StringComparison.CurrentCultureIgnoreCase))
            {
                return "text/html";
            }
            if (name.EndsWith(".jpg", StringComparison.CurrentCultureIgnoreCase) || name.EndsWith(".jpeg", StringComparison.CurrentCultureIgnoreCase))
            {
                return "image/jpeg";
            }
            if (name.EndsWith(".mp3", StringComparison.CurrentCultureIgnoreCase))
            {
                return "audio/mpeg";
            }
            if (name.EndsWith(".mpeg", StringComparison.CurrentCultureIgnoreCase))
            {
                return "video/mpeg";
            }
            if (name.EndsWith(".m4a", StringComparison.CurrentCultureIgnoreCase))
            {
                return "video/m4a";
            }
            if (name.EndsWith(".mp4", StringComparison.CurrentCultureIgnoreCase))
            {
                return "video/mp4";
            }
            if (name.EndsWith(".oga", StringComparison.CurrentCultureIgnoreCase))
            {
                return "audio/ogg";
            }
            if (name.EndsWith(".ogv", StringComparison.CurrentCultureIgnoreCase))
            {
                return "video/ogg";
            }
            if (name.EndsWith(".png", StringComparison.CurrentCultureIgnoreCase))
            {
                return "image/png";
            }
            if (name.EndsWith(".pdf", StringComparison.CurrentCultureIgnoreCase))
            {
                return "application/pdf";
            }
            if (name.EndsWith(".ppt", StringComparison.CurrentCultureIgnoreCase))
            {
                return "application/vnd.ms-powerpoint";
            }
            if (name.EndsWith(".pptx", StringComparison.CurrentCultureIgnoreCase))
            {
                return "application/vnd.openxmlformats-officedocument.presentationml.presentation";
            }
            if (name.EndsWith(".rtf", StringComparison.CurrentCultureIgnoreCase))
            {
                return "application/rtf";
            }
            if (name.EndsWith(".svg", StringComparison.CurrentCultureIgnoreCase))
            {
                return "image/svg+xml";
            }
            if (name.EndsWith(".tiff", StringComparison.CurrentCultureIgnoreCase) || name.EndsWith(".tif", StringComparison.CurrentCultureIgnoreCase))
            {
                return "image/tiff";
            }
            if (name.EndsWith(".txt", StringComparison.CurrentCultureIgnoreCase))
            {
                return "text/plain";
            }
            if (name.EndsWith(".wav", StringComparison.CurrentCultureIgnoreCase))
            {
                return "audio/wav";
            }
            if (name.EndsWith(".xls", StringComparison.CurrentCultureIgnoreCase))
            {
                return "application/vnd.ms-excel";
            }
            if (name.EndsWith(".xlsx", StringComparison.CurrentCultureIgnoreCase))
            {
                return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            }
            return "application/octet-stream";
        }
    }
}
