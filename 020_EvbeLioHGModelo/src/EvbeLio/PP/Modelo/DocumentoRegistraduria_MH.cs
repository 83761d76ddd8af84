/*
 * Holds one stored file for an employee code: its name, raw bytes, FORMATO, date and user, plus a
 * decimal KBYTES size kept separately from the byte array.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class DocumentoRegistraduria_MH
    {
        public decimal CODEMPLEADO { get; set; }
        public string ARCHIVONOMBRE { get; set; }
        public byte[] ARCHIVODATO { get; set; }
        public string FORMATO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        public decimal KBYTES { get; set; }
    }
}
