/*
 * Reads records linked to one prestacion code through the EF Core context `_contexto` that this
 * class reaches through BaseBD, with one awaited query per method. The methods share no state
 * besides that context and need no call order. Single-row lookups return null when nothing
 * matches, and list lookups return an empty list. The baremacion lookup returns a "code | comment"
 * string, or an empty string when no row qualifies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FendaNo.Comun;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;
using FendaNo.Modelo.PE;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        public async Task<List<PrestacionLiquidacionDet_MPE>> ListaDevengoPorPrestacionAsync(decimal codPrestacion)
        {
            // Filters on CODPRESTACION only, and a code with no matching rows yields an empty
            // list, not null.
            List<PrestacionLiquidacionDet_MPE> lista = await _contexto.PrestacionLiquidacionDet_MPE
                                .Where(x => x.CODPRESTACION == codPrestacion)
                                .ToListAsync();
            return lista;
        }

        public async Task<PrestacionOT_VPE> PrestacionPorItemAsync(decimal codPrestacion)
        {
            // FirstOrDefaultAsync gives null when no row has this code, so callers must check.
            // With no ordering, the query does not fix which row comes back if several share the
            // code.
            PrestacionOT_VPE prestacion = await _contexto.PrestacionOT_VPE
                .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            return prestacion;
        }

        public async Task<PrestacionOTAux_MPE> PrestacionPorClaveAsync(decimal codPrestacion)
        {
            // Same null-on-miss lookup as PrestacionPorItemAsync, against a different entity set;
            // the Ces and Pen methods below follow it too.
            PrestacionOTAux_MPE prestacion = await _contexto.PrestacionOTAux_MPE
                .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            return prestacion;
        }

        public async Task<PrestacionOTCes_MPE> PrestacionCesPorClaveAsync(decimal codPrestacion)
        {
            var prestacion = await _contexto.PrestacionOTCes_MPE
                .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            return prestacion;
        }


        public async Task<PrestacionOTPen_MPE> PrestacionPenPorClaveAsync(decimal codPrestacion)
        {
            PrestacionOTPen_MPE prestacion = await _contexto.PrestacionOTPen_MPE
                .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            return prestacion;
        }


        public async Task<List<ProcesoPrestacionOT_MPE>> ListaProcesoPorClavePrestacionAsync(decimal codPrestacion)
        {
            List<ProcesoPrestacionOT_MPE> lista = await _contexto.ProcesoPrestacionOT_MPE
                                    .Where(x => x.CODPRESTACION == codPrestacion)
                                    .ToListAsync();
            return lista;
        }

        public async Task<ProcesoPrestacionOT_MPE> ProcesoPrestacionPorClaveAsync(decimal codProcesoPrestacion)
        {
            // Matches on CODPROCESOPRESTACION, the process row's own key, not the prestacion code
            // used by the list method above.
            ProcesoPrestacionOT_MPE proceso = await _contexto.ProcesoPrestacionOT_MPE
                                .FirstOrDefaultAsync(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
            return proceso;
        }

        public async Task<string> UltimaBaremacionPorPrestacion(decimal codPrestacion)
        {
            // Only rows with VIGENTE equal to 1 count. Sorting CODPRESOTASIGNACIONDET descending
            // makes "last" mean the largest detail key, not the newest date.
            var ultimaAsignacionDet = await _contexto.PresOTAsignacionDet_MPE
                .Where(x => x.CODPRESTACION == codPrestacion && x.VIGENTE == 1)
                .OrderByDescending(x => x.CODPRESOTASIGNACIONDET)
                .FirstOrDefaultAsync();

            if (ultimaAsignacionDet != null)
            {
                var codigoBaremacion = ultimaAsignacionDet.CODTABAREMOPROGRAMA;
                var comentarioBaremacion = ultimaAsignacionDet.COMENTARIO;

                // For example, code 12 with comment "x" gives "12 | x", and a null comment still
                // yields "12 | ".
                return  $"{codigoBaremacion} | {comentarioBaremacion}";

            }
            else
            {
                Console.WriteLine("No se encontró ningún registro");

                // An empty string, not null, means no current assignment, so callers test for ""
                // rather than null.
                return "";
            }
        }
    }
}
