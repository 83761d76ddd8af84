/*
 * Error record tied to a prestacion that holds its source, message and user. FECHA is non-nullable
 * and defaults to DateTime.MinValue if never set.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionError_MPE_TO
    {
        public decimal CODPRESTACIONERROR { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string ORIGEN { get; set; }
        public string MENSAJE { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
