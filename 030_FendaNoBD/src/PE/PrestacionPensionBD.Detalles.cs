/*
 * Reads pension-benefit detail records through the shared `_contexto` Entity Framework Core
 * context, adding no state of its own. Each method awaits one query filtered by a single decimal
 * code and adds nothing else. There is no call order to keep. Lookups of a single record return
 * the first matching row, or null when nothing matches. Lookups of lists return an empty list when
 * nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.BD;
using FendaNo.Modelo;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

using Modelo = FendaNo.Modelo;
using Comun = FendaNo.Comun;

namespace FendaNo.BD.PE
{
    public partial class PrestacionPensionBD : BaseBD
    {
        public async Task<List<Modelo.PE.CuotasPartes_M>> ObtenerLstCuotasPartesByCodPrestacion(decimal codPrestacion)
		{
            // This is an inner join on the fund code, so a share whose CODFONDO has no matching
            // private fund is left out. The result fills only five fields of each item, and the
            // fund name comes from the joined fund row.
            return await _contexto.CuotasPartesPension_MPE
                              .Join(_contexto.FondoPrivado_MPE,
                                  cp => cp.CODFONDO,
                                  f => f.CODFONDOPRIVADO,
                                  (cp, f) => new { cp, f })
                              .Where(h => h.cp.CODPRESTACION == codPrestacion)
                              .Select(h => new Modelo.PE.CuotasPartes_M()
                              {
                                  CODFONDO = h.cp.CODFONDO,
                                  FONDO = h.f.FONDOPRIVADO,
                                  SOPORTENOMBRE = h.cp.SOPORTENOMBRE,
                                  SOPORTENOMBREORIGINAL = h.cp.SOPORTENOMBREORIGINAL,
                                  SOPORTERUTA = h.cp.SOPORTERUTA
                              }).ToListAsync();
		}

        public async Task<Modelo.PE.PensionSilencioAdmin_MPE> ObtenerPorCodigoPrestacionSilencio(decimal codPrestacion)
		{
            // There is no OrderBy, so when several rows share this code the row returned is not
            // fixed.
            return await _contexto.PensionSilencioAdmin_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
		}

        public async Task<List<Modelo.PE.HistoriaSalConsolidada_MPP>> ObtenerPorCodigoEmpleado(decimal codEmpleado)
		{
            // Returns every salary-history row for the employee, in no set order.
            return await  _contexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToListAsync();
		}

        public async Task<Modelo.PE.PensionMesada_MPE> ObtenerPensionMesadaByCodigoPrestacion(decimal codPrestacion)
		{
            return await _contexto.PensionMesada_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
		}

        public async Task<Modelo.PE.PensionRecurso_MPE> ObtenerPensionRecursoByCodigo(decimal codRecurso)
		{
            return await _contexto.PensionRecurso_MPE.FirstOrDefaultAsync(x => x.CODPENSIONRECURSO == codRecurso);
		}

        public async Task<Modelo.PE.PensionSustitucion_MPE> ObtenerPensionSustitucionByIdPrestacion(decimal codPrestacion)
		{
            return await _contexto.PensionSustitucion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
		}
    }
}
