/*
 * Maps a file name to a MIME content type through a static extension table that is built on the
 * first call.
 */
using System.Collections.Generic;
using System.IO;

namespace FendaNo.Comun
{
    public class MimeTypes
    {
        private static Dictionary<string, string> _mimeTypes;
        public static string GetContentType(string fileName)
        {
            if (_mimeTypes == null)
                InitializeMimeTypeLists();

            // The extension is lowercased without its dot, so "Report.PDF" looks up "pdf"; a name
            // with no extension looks up an empty key.
            string extension = Path.GetExtension(fileName).Replace(".", "").ToLower();
            _mimeTypes.TryGetValue(extension, out string result);

            // Unknown extensions fall back to an application type built from the extension:
            // "a.zip" gives "application/zip", and no extension gives "application/".
            if (string.IsNullOrEmpty(result))
                result = "application/" + extension;

            return result;
        }

        private static void InitializeMimeTypeLists()
        {
            _mimeTypes = new Dictionary<string, string>()
            {
                {"csv", "text/csv"},
                {"doc", "application/msword"},
                {"docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document"},
                {"jpeg", "image/jpeg"},
                {"jpg", "image/jpeg"},
                {"json", "application/json"},
                {"pdf", "application/pdf"},
                {"png", "image/png"},
                {"txt", "text/plain"},
                {"xls", "application/vnd.ms-excel"},
                {"xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"},
                {"xml", "text/xml"}
            };
        }
    }
}
