/*
 * Groups five related models for one screen. TipoPrestacionPadre and TipoPrestacion share the same
 * type.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTDatosGenerales_M_TO
    {
        public PrestacionOT_VPE PrestacionOT { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
        public TipoPrestacionOT_MPE TipoPrestacionPadre { get; set; }
        public TipoPrestacionOT_MPE TipoPrestacion { get; set; }
        public TipoTramiteOT_MPE TipoTramite { get; set; }
    }
}
