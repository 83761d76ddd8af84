/*
 * Pairs the CODTIPOPERSONA key with its TIPOPERSONA text.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoPersonaAuxilio_MPE_TO
    {
        public decimal CODTIPOPERSONA { get; set; }
        public string TIPOPERSONA { get; set; }
    }
}
