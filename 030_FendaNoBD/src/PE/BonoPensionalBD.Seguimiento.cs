/*
 * Queries the shared _contexto for the bond row and the process rows whose CODPRESTACION equals
 * the given code.
 */
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    public partial class BonoPensionalBD : BaseBD
    {
        /// <summary>
        /// Returns null when no row matches; with several matches, whichever the database yields
        /// first is taken, as no ordering is applied.
        /// </summary>
        public async Task<PrestacionBono_MPE> getPrestacionBono(decimal codPrestacion)
        {
            return await _contexto.PrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Gives an empty list, not null, when nothing matches.
        /// </summary>
        public async Task<List<ProcesoPrestacionBono_MPE>> getProcesoPrestacionBono(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionBono_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }

        /// <summary>
        /// Applies the same filter as getProcesoPrestacionBono, so both return the same rows.
        /// </summary>
        public async Task<List<ProcesoPrestacionBono_MPE>> getProcesoPrestacionBono2(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionBono_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }
    }
}
