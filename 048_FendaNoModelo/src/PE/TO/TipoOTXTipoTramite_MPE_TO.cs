/*
 * Links a prestacion type to a tramite type, with VALIDACERT and APLICAFACTORMANUAL as string
 * flags and optional payment and homologo keys.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoOTXTipoTramite_MPE_TO
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string VALIDACERT { get; set; }
        public decimal? CODTIPOPAGO { get; set; }
        public string APLICAFACTORMANUAL { get; set; }
        public decimal? CODHOMOLOGOPENSIONADO { get; set; }
    }
}
