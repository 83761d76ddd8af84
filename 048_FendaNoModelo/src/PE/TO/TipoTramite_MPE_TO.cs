/*
 * Holds a tramite type key with its text and a LETRA string.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoTramite_MPE_TO
    {
        public decimal CODTIPOTRAMITE { get; set; }
        public string TIPOTRAMITE { get; set; }
        public string LETRA { get; set; }
    }
}
