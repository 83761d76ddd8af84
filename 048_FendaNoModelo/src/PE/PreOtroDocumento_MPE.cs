/*
 * Flat record of one stored document for a CODPRESTACION, numbered by CONSECUTIVO, with original
 * and stored names, a path, the user and FECHA.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PreOtroDocumento_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public decimal CODTIPOPREOTRODOCUMENTO { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string NOMBRE { get; set; }
        public string RUTA { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
    }
}
