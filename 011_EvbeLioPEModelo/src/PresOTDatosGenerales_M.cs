/*
 * Bundles the general data of one OT benefit: the benefit view record, its info, the parent and
 * child benefit types and the procedure type.
 */
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    public class PresOTDatosGenerales_M
    {
        public PrestacionOT_VPE PrestacionOT { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
        /// <summary>
        /// Parent and child types share one class; only the property tells them apart.
        /// </summary>
        public TipoPrestacionOT_MPE TipoPrestacionPadre { get; set; }
        public TipoPrestacionOT_MPE TipoPrestacion { get; set; }
        public TipoTramiteOT_MPE TipoTramite { get; set; }
    }
}
