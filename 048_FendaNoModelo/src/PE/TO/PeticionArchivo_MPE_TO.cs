/*
 * Holds a request file with its raw bytes in ARCHIVO, a FORMATO string and a KBYTES size.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PeticionArchivo_MPE_TO
    {
        public decimal CODPETICION { get; set; }
        public string TIPOARCHIVO { get; set; }
        public byte[] ARCHIVO { get; set; }
        public string FORMATO { get; set; }
        /// <summary>
        /// Nothing here recomputes KBYTES from ARCHIVO.Length, so the two can disagree.
        /// </summary>
        public decimal KBYTES { get; set; }
    }
}
