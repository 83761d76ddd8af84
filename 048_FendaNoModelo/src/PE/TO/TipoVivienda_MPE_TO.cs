/*
 * Pairs the CODTIPOVIVIENDA key with its TIPOVIVIENDA text.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoVivienda_MPE_TO
    {
        public decimal CODTIPOVIVIENDA { get; set; }
        public string TIPOVIVIENDA { get; set; }
    }
}
