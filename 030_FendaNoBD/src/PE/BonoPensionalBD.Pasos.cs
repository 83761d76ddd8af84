/*
 * Writes and reads pension bond benefit data through the shared EF Core context. A status change
 * on a benefit is recorded by inserting a new process row, keyed one above the current highest
 * code. Two read-only queries follow: one checks whether an assignment detail row exists for a
 * benefit and assignment, and one looks up a fund affiliation date.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Metadata;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class BonoPensionalBD : BaseBD
    {
        #region PASOS

        public async Task CambiarEstadoPrestacionBono(
            decimal codPrestacion,
            decimal codProcesoPaso,
            decimal codEstadoPrestacion)
        {
            // Casting to decimal? makes MaxAsync return null on an empty table instead of
            // throwing, so the fallback of 0 applies.
            decimal encabezado = await _contexto.ProcesoPrestacionBono_MPE
                .MaxAsync(x => (decimal?)x.CODPROCESOPRESTACIONBONO) ?? 0;

            // The new code is one above the current highest, e.g. a highest of 41 gives 42.
            // An empty table counts as a highest of 0, so the first code is 1.
            decimal nuevoCodigo = encabezado + 1;

            // The step state is always set to 1, with the local time and the engine's current
            // user.
            var proceso = new ProcesoPrestacionBono_MPE
            {
                CODPROCESOPRESTACIONBONO = nuevoCodigo,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOBONO = codProcesoPaso,
                CODESTADOPASO = 1,
                CODESTADOPRESTACIONBONO = codEstadoPrestacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            await _contexto.ProcesoPrestacionBono_MPE.AddAsync(proceso);
            // Nothing is written until this save.
            await _contexto.SaveChangesAsync();
        }

        #endregion

        /// <summary>
        /// Returns true if any detail row has both this benefit and this assignment code.
        /// </summary>
        public async Task<bool> PropuestaPYA(Decimal codPrestacion, Int32 codBonoAsignacion)
        {
            return await _contexto.BonoAsignacionDet_MPE
                .AnyAsync(x =>
                    x.CODPRESTACION == codPrestacion &&
                    x.CODBONOASIGNACION == codBonoAsignacion);
        }

        public async Task<DateTime?> FechaAfiliacionPorVinculacion(
            decimal codEntidad,
            decimal codEmpleado,
            decimal numVinculacion)
        {
            var registro = await _contexto.AfiliacionFondo_MFM
                .FirstOrDefaultAsync(x =>
                    x.CODENTIDAD == codEntidad &&
                    x.CODEMPLEADO == codEmpleado &&
                    x.NUMVINCULACION == numVinculacion);

            // Returns null when no affiliation matches; with several matches and no ordering, the
            // row used is not defined.
            return registro?.FECHAAFILIACION;
        }

    }
}
