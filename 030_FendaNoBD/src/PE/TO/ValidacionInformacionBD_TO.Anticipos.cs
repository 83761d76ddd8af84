/*
 * Loads an employee's external benefit records that are in state 44 and whose benefit type and
 * procedure type are both in the given lists. Each record is tagged with its benefit type name and
 * returned as an advance.
 */
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    public partial class ValidacionInformacionBD_TO
    {
        /// <summary>
        /// Anticipos pagados (estado 44) de la información externa del empleado, de esos tipos de prestación y trámite
        /// (lógica de su homónima de EvbeLio.PE.BD.ValidacionInformacionBD).
        /// </summary>
        public List<Anticipo_TO> SeleccionarAnticiposExternos(decimal codEmpleado, List<decimal> codTipoPrestacionLista, List<decimal> codTipoTramiteLista)
        {
            // Inner join: a record whose type code has no TipoPrestacion row is left out. An empty
            // list on either filter matches nothing.
            var lista = (from pe in _peContexto.PrestacionEconomicaExt_MPE
                         join tp in _peContexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                         where pe.CODEMPLEADO == codEmpleado && pe.CODESTADOPRESTACION == 44m
                         && codTipoPrestacionLista.Contains(pe.CODTIPOPRESTACION) && codTipoTramiteLista.Contains(pe.CODTIPOTRAMITE)
                         select new { pe, tp.TIPOPRESTACION }).ToList();
            var prestacionLista = MapearPE_TO.PrestacionEconomicaMap(lista.Select(x => x.pe).ToList());
            // Pairs results by position, so the i-th mapped record gets the type name from the
            // i-th row.
            return lista.Select((x, i) => new Anticipo_TO { PrestacionEconomica_MPE = prestacionLista[i], TIPOPRESTACION = x.TIPOPRESTACION }).ToList();
        }
    }
}
