/*
 * Reads the general data of one pension case by its prestación code. The pension row is joined to
 * its prestación info and its pension type, and both joins are inner, so the result is null unless
 * all three rows exist.
 */
using System.Linq;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    public partial class PensionRespuestaBD_TO
    {
        /// <summary>
        /// Pensión con la información de la prestación y su tipo (lógica de su homónima de EvbeLio.PE.BD.PensionRespuestaBD).
        /// </summary>
        public PensionDatosGenerales_M_TO SeleccionarPensionDatosGenerales(decimal codPrestacion)
        {
            // With several info or type rows for one code, FirstOrDefault returns one of them with
            // no order fixed.
            return (from pp in _peContexto.PrestacionPension_MPE
                    join pi in _peContexto.PrestacionInfo_MPE on pp.CODPRESTACION equals pi.CODPRESTACION
                    join tp in _peContexto.TipoPension_MPE on pp.CODTIPOPENSION equals tp.CODTIPOPENSION
                    where pp.CODPRESTACION == codPrestacion
                    select new PensionDatosGenerales_M_TO
                    {
                        PrestacionPension = pp,
                        PrestacionInfo = pi,
                        TipoPension = tp
                    }).FirstOrDefault();
        }
    }
}
