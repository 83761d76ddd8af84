/*
 * Pairs a numeric CODTIPOVIVIENDA with its text; InformacionVivienda_MPE carries the same code.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class TipoVivienda_MPE
    {

        public decimal CODTIPOVIVIENDA { get; set; }

        public string TIPOVIVIENDA { get; set; }
    }
}
