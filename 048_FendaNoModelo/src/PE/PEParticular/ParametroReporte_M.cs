/*
 * Pairs a ParametroReporte_MH row with its ParametroTipo_MH row; both are null until assigned.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class ParametroReporte_M
    {
        public ParametroReporte_MH Parametro { get; set; }

        public ParametroTipo_MH ParametroTipo { get; set; }

    }

}
