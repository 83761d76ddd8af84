/*
 * Request-file holder whose computed properties derive names and a data URI from the stored
 * fields. NOMBREARCHIVO joins PETICION and FORMATO, and ARCHIVO passes that name to
 * MimeTypes.GetContentType to build the URI prefix. NOMBREARCHIVOCORTO drops any text from the
 * first "(" onward. The two implicit operators copy only the five stored properties, because the
 * other three are rebuilt on each read.
 */
using FendaNo.Comun;

namespace FendaNo.Modelo.PE.TO
{
    public class PeticionArchivo_M_TO
    {
        public decimal CODPETICION { get; set; }
        public string PETICION { get; set; }
        public string FORMATO { get; set; }
        public string ARCHIVO
        {
            get
            {
                // With no bytes the result is String.Empty rather than a URI. An empty array still
                // yields the prefix with nothing after the comma.
                if (ARCHIVOBYTE != null)
                {
                    var mime = MimeTypes.GetContentType(NOMBREARCHIVO);
                    var prefijoBase64 = "data:" + mime + ";base64,";
                    // Example: bytes {1, 2, 3} encode to "AQID", giving "data:" + mime +
                    // ";base64,AQID"; the string is rebuilt on every read.
                    var result = prefijoBase64 + Convert.ToBase64String(ARCHIVOBYTE, 0, ARCHIVOBYTE.Length);
                    return result;
                }
                else return String.Empty;                  
            }
        }
        public string NOMBREARCHIVO {
            get
            {
                // Example: PETICION "Informe (2)" and FORMATO "pdf" give "Informe (2).pdf". A null
                // PETICION gives ".pdf", since string concatenation treats null as empty.
                return PETICION+"."+FORMATO;
            }
        }
        public string NOMBREARCHIVOCORTO
        {
            get
            {
                var nombre = PETICION;
                // PETICION must not be null here, because IndexOf is called on it.
                var index = nombre.IndexOf("(");
                // Example: for "Informe (2)" the index is 8, Substring(0, 8) is "Informe ", and
                // Trim gives "Informe.pdf". With no "(" the whole name is kept and trimmed.
                if (index >= 0)
                    nombre = nombre.Substring(0, index);
                return nombre.Trim() + "." + FORMATO;
            }
        }
        /// <summary>
        /// Both conversion operators assign this array reference, so the converted object shares
        /// the same array rather than a copy.
        /// </summary>
        public byte[]? ARCHIVOBYTE { get; set; }
        public string? ESTADO { get; set; }

        /// <summary>
        /// The same request file as FendaNo.Modelo.PE.PeticionArchivo_M (same columns): callers that
        /// read it with the PE data layer hand it on to models that hold this class, and back.
        /// </summary>
        public static implicit operator PeticionArchivo_M_TO(PeticionArchivo_M archivo) => archivo == null ? null
            : new PeticionArchivo_M_TO { CODPETICION = archivo.CODPETICION, PETICION = archivo.PETICION, FORMATO = archivo.FORMATO, ARCHIVOBYTE = archivo.ARCHIVOBYTE, ESTADO = archivo.ESTADO };

        /// <summary>
        /// A null source converts to null, like the opposite operator.
        /// </summary>
        public static implicit operator PeticionArchivo_M(PeticionArchivo_M_TO archivo) => archivo == null ? null
            : new PeticionArchivo_M { CODPETICION = archivo.CODPETICION, PETICION = archivo.PETICION, FORMATO = archivo.FORMATO, ARCHIVOBYTE = archivo.ARCHIVOBYTE, ESTADO = archivo.ESTADO };
    }
}
