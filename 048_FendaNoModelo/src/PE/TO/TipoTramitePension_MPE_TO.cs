/*
 * Holds a tramite pension type key with its text and a SIGLA string.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoTramitePension_MPE_TO
    {
        public decimal CODTIPOTRAMITEPENSION { get; set; }
        public string TIPOTRAMITEPENSION { get; set; }
        public string SIGLA { get; set; }
    }
}
