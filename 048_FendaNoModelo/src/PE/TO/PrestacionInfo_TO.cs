/*
 * Bundles five records of one prestación into one object; there is no constructor, so each
 * reference is null until a caller assigns it.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionInfo_TO
    {
        public PrestacionEconomica_MPE_TO PrestacionEconomica { get; set; }
        public PrestacionInformacion_MPE_TO PrestacionInformacion { get; set; }
        public EstadoPrestacion_MPE_TO EstadoPrestacion { get; set; }
        public TipoPrestacion_MPE_TO TipoPrestacion { get; set; }
        public TipoTramite_MPE_TO TipoTramite { get; set; }

    }
}
