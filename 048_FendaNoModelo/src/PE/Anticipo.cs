/*
 * Groups a PrestacionEconomica_MPE and its RespuestaPrestacion_MPE with two text fields; Fallo_M
 * keeps a list of these.
 */
using FendaNo.Modelo.Particular.PE;

namespace FendaNo.Modelo.PE
{
    public class Anticipo
    {
        public PrestacionEconomica_MPE PrestacionEconomica_MPE { get; set; }
        public RespuestaPrestacion_MPE RespuestaPrestacion_MPE { get; set; }

        public string TIPOPRESTACION { get; set; }
        public string Entidad { get; set; }
    }
}
