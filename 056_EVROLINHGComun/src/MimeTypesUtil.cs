/*
 * Maps a file name's extension to a MIME content type using a small fixed table built on first
 * use, and falls back to "application/" plus the extension.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace EVROLIN.HG.Comun
{
    public class MimeTypesUtil
    {
        static private Dictionary<string, string> _mimeTypes;

        static public string GetContentType(string fileName)
        {
            if (_mimeTypes == null) InitializeMimeTypeLists();
            // Takes the last extension, lowercased and without its dot. "Informe.PDF" gives "pdf"
            // and so application/pdf, "datos.abc" gives "application/abc", and a name with no
            // extension gives just "application/".
            string extension = Path.GetExtension(fileName).Replace(".", "").ToLower();
            _mimeTypes.TryGetValue(extension, out string contentType);
            if (string.IsNullOrEmpty(contentType)) contentType = "application/" + extension;
            return contentType;
        }

        static private void InitializeMimeTypeLists()
        {
            _mimeTypes = new Dictionary<string, string>()
            {
                { "csv", "text/csv" },
                { "doc", "application/msword" },
                { "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
                { "jpeg", "image/jpeg" },
                { "jpg", "image/jpeg" },
                { "json", "application/json" },
                { "pdf", "application/pdf" },
                { "png", "image/png" },
                { "txt", "text/plain" },
                { "xls", "application/vnd.ms-excel" },
                { "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
                { "xml", "text/xml" }
            };
        }
    }
}
