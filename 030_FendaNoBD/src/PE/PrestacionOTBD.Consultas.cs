/*
 * Reads and writes a claim's OT records through Entity Framework Core. The act list comes from a
 * context opened on a connection string passed in by the caller. Process steps and observations go
 * through the PEContexto taken from the Motor. MoverProcesoOT is the write path: it closes the
 * current step, inserts the next one and then adds an observation. Each of those three helpers
 * commits with its own SaveChangesAsync call. New step and observation rows get their key as the
 * table's current maximum plus one, or 1 on an empty table.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Members of PrestacionOTBD that the kept PrestacionSXMPrc calls, over the kept model (PEContexto and the client's
    /// PEParticularContexto). PrestacionOTBD.cs-.16 are of another version (other filter model, RespuestaOT family with
    /// upper-case members, PE_PROCESOPRESTACION_OT/MP_ESTADOPASO tables) and stay out of the build; each member here follows
    /// the logic of its namesake there.
    /// </summary>
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// Shared by every member of both parts of the class; it is set once by the constructor and
        /// never replaced.
        /// </summary>
        private readonly PEContexto _contexto;

        public PrestacionOTBD(Motor motor) : base(motor)
        {
            // The context is taken from the Motor rather than built here, and nothing in this
            // class disposes it.
            _contexto = motor.PEContexto;
        }

        /// <summary>
        /// The acts of the claim, newest first, each with its notice, its appeal and its detail rows (with their flow step);
        /// read on the client's connection.
        /// </summary>
        public List<PresOTActo_M> SeleccionarOTActoLista(decimal codPrestacion, string cadenaConexion)
        {
            // A separate context on the given connection, disposed at the end of the block, so
            // every query below is materialised with ToList before the block closes.
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var actos = contexto.PresOTActo_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                    .OrderByDescending(x => x.CODPRESOTACTO).ToList();
                // The act keys are collected first so appeals and detail rows can be filtered to
                // these acts; notices are filtered by claim instead.
                var codActos = actos.Select(x => x.CODPRESOTACTO).ToList();
                var notificaciones = contexto.ActoNotificaPresOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
                var recursos = contexto.PresOTRecurso_MPE.Where(x => codActos.Contains(x.CODPRESOTACTO)).ToList();
                var detalles = contexto.PresOTActoDet_MPE.Where(x => codActos.Contains(x.CODPRESOTACTO)).ToList();
                // The whole flow table is loaded with no filter, so each detail row's step can be
                // matched in memory.
                var flujo = contexto.PresOTActoFlujo_MPE.ToList();

                // Grouping happens in memory. An act with several notices or appeals keeps only
                // the first one found, and an act with no detail rows gets an empty list. A detail
                // row whose step is not in the flow table gets a null PresOTActoFlujo. Example:
                // acts 7 and 5, with details only for act 7, give act 7 first with its rows, then
                // act 5 with an empty list.
                return actos.Select(acto => new PresOTActo_M
                {
                    PresOTActo = acto,
                    ActoNotificacion = notificaciones.FirstOrDefault(x => x.CODPRESOTACTO == acto.CODPRESOTACTO),
                    OTRecurso = recursos.FirstOrDefault(x => x.CODPRESOTACTO == acto.CODPRESOTACTO),
                    OTActoDetLista = detalles.Where(x => x.CODPRESOTACTO == acto.CODPRESOTACTO)
                        .Select(det => new PresOTActoDet_M
                        {
                            PresOTActoDet = det,
                            PresOTActoFlujo = flujo.FirstOrDefault(f => f.CODPRESOTACTOFLUJO == det.CODPRESOTACTOFLUJO)
                        }).ToList()
                }).ToList();
            }
        }

        /// <summary>
        /// Every step row of the claim in the order the database returns them; an unknown claim
        /// gives an empty list.
        /// </summary>
        public async Task<List<ProcesoPrestacionOT_MPE>> SeleccionarProcesoPaso(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionOT_MPE
                .Where(x => x.CODPRESTACION.Equals(codPrestacion))
                .ToListAsync();
        }

        /// <summary>
        /// Closes the current step with codEstadoPasoActual, opens the new step in the new claim state and records the
        /// observation (when there is one).
        /// </summary>
        public async Task MoverProcesoOT(decimal codPrestacion, decimal codProcesoPrestacionActual, decimal codEstadoPasoActual, decimal codProcesoPasoNuevo, decimal codPrestacionEstadoNuevo, string obs)
        {
            // The three calls run in this order and save separately. If the insert fails, the
            // earlier close has already been committed.
            await ActualizarProcesoPrestacion(codProcesoPrestacionActual, codEstadoPasoActual);
            await CrearNuevoProcesoPrestacion(codPrestacion, codProcesoPasoNuevo, codPrestacionEstadoNuevo);
            await AgregarObservacion(codPrestacion, obs);
        }

        /// <summary>
        /// Stamps the chosen step state with the modification date and session user; an unknown key
        /// is ignored without error.
        /// </summary>
        private async Task ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            var model = await _contexto.ProcesoPrestacionOT_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
            if (model != null)
            {
                model.CODESTADOPASO = codEstadoPaso;
                model.FECHAMODIFICACION = DateTime.Now;
                model.USUARIOMODIFICACION = Motor.Usuario;
                await _contexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// The new step always starts with CODESTADOPASO 1, dated now and stamped with the session
        /// user.
        /// </summary>
        private async Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            decimal codProcesoPrestacion = 0;
            // The key is the maximum over the whole table, not just this claim, plus one. Example:
            // a maximum of 41 gives 42, and an empty table gives 1.
            if (await _contexto.ProcesoPrestacionOT_MPE.AnyAsync())
                codProcesoPrestacion = await _contexto.ProcesoPrestacionOT_MPE.MaxAsync(x => x.CODPROCESOPRESTACION);
            var procesoPrestacion = new ProcesoPrestacionOT_MPE
            {
                CODPROCESOPRESTACION = ++codProcesoPrestacion,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASO = codProcesoPaso,
                CODESTADOPASO = 1M,
                CODESTADOPRESTACION = codEstadoPrestacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };
            await _contexto.ProcesoPrestacionOT_MPE.AddAsync(procesoPrestacion);
            await _contexto.SaveChangesAsync();
        }

        private async Task AgregarObservacion(decimal codPrestacion, string obs)
        {
            // A null, empty or blank observation adds no row.
            if (string.IsNullOrWhiteSpace(obs)) return;

            // Same maximum-plus-one key rule as the steps, so the first observation ever gets key
            // 1.
            decimal cod = 0;
            if (await _contexto.PrestacionObs_MPE.AnyAsync())
                cod = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
            var model = new PrestacionObs_MPE
            {
                CODPRESTACIONOBS = ++cod,
                CODPRESTACION = codPrestacion,
                OBSERVACION = obs,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };
            await _contexto.PrestacionObs_MPE.AddAsync(model);
            await _contexto.SaveChangesAsync();
        }
    }
}
