/*
 * Loads the general data of an OT prestación through the shared _peContexto: its row in the
 * PrestacionOT_VPE view, its saved information, its parent type, its own type and its trámite.
 */
using System.Linq;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    public partial class PresOTRespuestaBD_TO
    {
        /// <summary>
        /// Prestación OT con su información, tipos y trámite (lógica de su homónima de EvbeLio.PE.BD.PresOTRespuestaBD).
        /// </summary>
        public PresOTDatosGenerales_M_TO SeleccionarPresOTDatosGenerales(decimal codPrestacion)
        {
            // All the joins are inner, so the result is null when any of these rows is missing,
            // not just the prestación. TipoPrestacionOT_MPE is joined twice, once on the parent
            // type code and once on the prestación's own type code.
            return (from po in _peContexto.PrestacionOT_VPE
                    join pi in _peContexto.PrestacionInfo_MPE on po.CODPRESTACION equals pi.CODPRESTACION
                    join tpp in _peContexto.TipoPrestacionOT_MPE on po.CODTIPOPRESTACIONPADRE equals tpp.CODTIPOPRESTACION
                    join tp in _peContexto.TipoPrestacionOT_MPE on po.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                    join tt in _peContexto.TipoTramiteOT_MPE on po.CODTIPOTRAMITE equals tt.CODTIPOTRAMITE
                    where po.CODPRESTACION == codPrestacion
                    select new PresOTDatosGenerales_M_TO
                    {
                        // Whole rows are returned instead of copied fields.
                        PrestacionOT = po,
                        PrestacionInfo = pi,
                        TipoPrestacionPadre = tpp,
                        TipoPrestacion = tp,
                        TipoTramite = tt
                    }).FirstOrDefault();
        }
    }
}
