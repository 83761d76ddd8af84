/*
 * A request's file: type, raw bytes, format text and a size in KBYTES.
 */
namespace FendaNo.Modelo.AH
{
    public class PeticionArchivo_MH
    {
        public decimal CODPETICION { get; set; }
        public string TIPOARCHIVO { get; set; }
        public byte[] ARCHIVO { get; set; }
        public string FORMATO { get; set; }
        public decimal KBYTES { get; set; }
    }
}
