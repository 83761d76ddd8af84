/*
 * One request row for display, with its file bytes and format, role, type, state and observation;
 * ObtenerArchivoBase64 turns the file bytes into a data URI string.
 */
using FendaNo.Comun;
using System;

namespace FendaNo.Modelo.AH
{
    public class PeticionItem
    {
        public decimal CODPETICION { get; set; }
        public string PETICION { get; set; }
        public DateTime FECHA { get; set; }
        public string ESTADO { get; set; }
        public string ESTADODESCRIPCION { get; set; }
        public byte[] ARCHIVO { get; set; }
        public string FORMATO { get; set; }
        public decimal CODROL { get; set; }
        public string ROL { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string CODTIPOPETICION { get; set; }
        public string TIPOPETICION { get; set; }
        public string OBSERVACION { get; set; }
        public string ELIMINABLE { get; set; }
        public decimal CODTRABAJADOR { get; set; }
        public string ObtenerArchivoBase64()
        {
            // With no bytes it returns "#" instead of a data URI.
            if (this.ARCHIVO != null)
            {
                // The MIME type comes from MimeTypes.GetContentType on PETICION, a dot and
                // FORMATO, e.g. report and pdf give report.pdf.
                var mimeType = MimeTypes.GetContentType(this.PETICION + "." + this.FORMATO);
                // The whole byte array is encoded, from offset 0 to its full length.
                return "data:" + mimeType + ";base64," + Convert.ToBase64String(this.ARCHIVO, 0, this.ARCHIVO.Length);
            }
            else
                return "#";
        }
    }
}
