/*
 * Reads records tied to one benefit code through the EF Core context, each method awaiting one
 * query filtered on CODPRESTACION. The methods share no state beyond the context and need no call
 * order, and the single-row lookups yield null when nothing matches.
 */
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionPensionBD : BaseBD
    {
        public async Task<Prestacion_MPE> getPrestacion(decimal codPrestacion)
        {
            return await _contexto.Prestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public async Task<List<PrestacionReverso_MPE>> getPrestacionReverso(decimal codPrestacion)
        {
            // Only rows whose MODULO equals "FM" are kept, and an empty list, not null, comes back
            // when none match.
            return await _contexto.PrestacionReverso_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.MODULO == "FM").ToListAsync();
        }

        public async Task<PrestacionPension_MPE> getPrestacionPension(decimal codPrestacion)
        {
            return await _contexto.PrestacionPension_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public async Task<List<ProcesoPrestacionPension_MPE>> getProcesoPrestacionGeneral(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }
        public async Task<List<ProcesoPrestacionPension_MPE>> getProcesoPrestacionGeneralCierre(decimal codPrestacion)
        {
            // Runs the same query as getProcesoPrestacionGeneral, so both return identical lists.
            return await _contexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }
        
        public async Task<String> getDietaProvisional(decimal codPrestacion)
        {
            // Takes the first detail row with CODPENSIONASIGNACION 3, and without an ordering the
            // database decides which row wins among several.
            var asignacionDetalle = await _contexto.PensionAsignacionDet_MPE.Where(a => a.CODPRESTACION == codPrestacion && a.CODPENSIONASIGNACION == 3).FirstOrDefaultAsync();
            // The null-conditional access returns null instead of throwing when no row matched.
            return asignacionDetalle?.USUARIO;
        }
    }
}
