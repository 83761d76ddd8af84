/*
 * Holds a stored file with its bytes and derives three strings: a full file name, a name cut at
 * the first parenthesis, and a base64 data URI. PeticionArchivo_MPE keeps the raw bytes beside the
 * format and a size field, with no derived values.
 */
using FendaNo.Comun;
using System;

namespace FendaNo.Modelo.PE
{
    public class PeticionArchivo_M
    {
        public decimal CODPETICION { get; set; }
        public string PETICION { get; set; }
        public string FORMATO { get; set; }
        public string ARCHIVO
        {
            get
            {
                // With no bytes the property returns an empty string, not a data URI. Otherwise it
                // builds "data:<type>;base64,<payload>", so bytes {1,2,3} give the payload "AQID",
                // and MimeTypes resolves the type from NOMBREARCHIVO.
                if (ARCHIVOBYTE != null)
                {
                    var contentType = MimeTypes.GetContentType(NOMBREARCHIVO);
                    var archivo = "data:" + contentType + ";base64," + Convert.ToBase64String(ARCHIVOBYTE, 0, ARCHIVOBYTE.Length);
                    return archivo;
                }
                else
                    return string.Empty;
            }
        }
        public string NOMBREARCHIVO => PETICION + "." + FORMATO;
        public string NOMBREARCHIVOCORTO
        {
            get
            {
                var pet = PETICION;
                // Drops everything from the first "(" onward and trims, so PETICION "Informe (2)"
                // with FORMATO "pdf" gives "Informe.pdf". Without a parenthesis it only trims.
                var indice = pet.IndexOf("(");
                if (indice >= 0)
                    pet = pet.Substring(0, indice);
                return pet.Trim() + "." + FORMATO;
            }
        }
        public byte[] ARCHIVOBYTE { get; set; }
        public string ESTADO { get; set; }
    }
    public class PeticionArchivo_MPE
    {
        public decimal CODPETICION { get; set; }
        public string TIPOARCHIVO { get; set; }
        public byte[] ARCHIVO { get; set; }
        public string FORMATO { get; set; }
        public decimal KBYTES { get; set; }
    }
}
