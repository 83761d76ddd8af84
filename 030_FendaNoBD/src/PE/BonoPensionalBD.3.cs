/*
 * Records workflow progress for pension bond acts and pension benefit bonds through the Entity
 * Framework Core context inherited from BaseBD. InsertarGestionBonoActo closes the current act
 * activity, adds the next one and points the act at it, all in one transaction. MoverProcesoBono
 * runs four private helpers in a fixed order inside one async transaction: bond state, current
 * process step, new process step, then an observation. New keys are taken as the table's current
 * maximum plus one. The read methods load a benefit bond with its related data and its process
 * history, newest first, with VISIBLE set on each process.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Clase de acceso a datos de Bono Pensional
    /// </summary>
    public partial class BonoPensionalBD : BaseBD
    {
        /// <summary>
        /// Updates the activity matched by CODBONOACTODET with the given state and observations,
        /// the current time and the engine user. When pasoSiguiente is given, it also adds a new
        /// activity in state "I" for the same act and moves the act to that flow step. A missing
        /// current activity skips only the update. A null pasoSiguiente skips the new step.
        /// </summary>
        public void InsertarGestionBonoActo(BonoActoDet_MPE modelo, BonoActoFlujo_MPE pasoSiguiente, string usuarioAsignado)
        {
            // The several SaveChanges calls below are committed together, and disposing the
            // transaction without reaching Commit rolls them back.
            using (IDbContextTransaction transaction = this._contexto.Database.BeginTransaction())
            {
                BonoActoDet_MPE item = this._contexto.BonoActoDet_MPE.FirstOrDefault(x => x.CODBONOACTODET == modelo.CODBONOACTODET);

                //Modificar la actividad actual
                if (item != null)
                {
                    item.ESTADO = modelo.ESTADO;
                    item.FECHA = DateTime.Now;
                    item.USUARIO = this.Motor.Usuario;
                    item.OBSERVACIONES = modelo.OBSERVACIONES;
                    this._contexto.SaveChanges();
                }

                //Inicializar la siguiente actvidad
                if (pasoSiguiente != null)
                {
                    // The key is the maximum plus one: an empty table yields 1, and a maximum of
                    // 41 yields 42. Any is checked first because Max over an empty sequence of
                    // non-nullable decimal throws.
                    decimal codBonoActoDet = 0;
                    if (this._contexto.BonoActoDet_MPE.Any()) codBonoActoDet = this._contexto.BonoActoDet_MPE.Max(x => x.CODBONOACTODET);

                    BonoActoDet_MPE nuevaActividad = new BonoActoDet_MPE
                    {
                        CODBONOACTODET = ++codBonoActoDet,
                        CODBONOACTO = modelo.CODBONOACTO,
                        CODBONOACTOFLUJO = pasoSiguiente.CODBONOACTOFLUJO,
                        ESTADO = "I",
                        USUARIOASIGNADO = usuarioAsignado
                    };

                    this._contexto.BonoActoDet_MPE.Add(nuevaActividad);
                    this._contexto.SaveChanges();

                    //Modificar la siguiente actividad del Acto
                    BonoActo_MPE acto = this._contexto.BonoActo_MPE.FirstOrDefault(x => x.CODBONOACTO == modelo.CODBONOACTO);
                    if (acto != null)
                    {
                        // The act now points at the same flow step as the activity just inserted.
                        acto.CODBONOACTOFLUJO = pasoSiguiente.CODBONOACTOFLUJO;
                        this._contexto.SaveChanges();
                    }

                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Obtener Informacion del Bono Pensional
        /// </summary>
        /// <param name="codPrestacion">codigo de la prestacion</param>
        /// <returns>Informe de Bono Pensional</returns>
        public async Task<PrestacionBono_MPE> SeleccionarPrestacionBono(decimal codPrestacion)
        {
            // Returns null when no bond has this benefit code; otherwise the state, quota backup,
            // documents and companies are loaded with it.
            return await this._contexto.PrestacionBono_MPE
                                      .Include(x => x.ESTADOPRESTACIONBONO)
                                      .Include(x => x.BACKUPCUOTA)
                                      .Include(x => x.PRESTACIONBONODOCUMENTO)
                                      .Include(x => x.BONOEMPRESA)
                                      .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Obtener Detalle del proceso de la prestacion del bono
        /// </summary>
        /// <param name="codPrestacion">codigo de la prestacion</param>
        /// <returns>Procesos de la prestacion del bono</returns>
        public async Task<List<ProcesoPrestacionBono_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            // The step, its responsible actor and the step state are loaded eagerly, and rows are
            // ordered by FECHACREACION with the newest first.
            List<ProcesoPrestacionBono_MPE> datos = await this._contexto.ProcesoPrestacionBono_MPE
                                                                        .Include(x => x.ESTADOPASO)
                                                                        .Include(x => x.PROCESOPASOBONO)
                                                                                        .ThenInclude(x => x.ACTORRESPONSABLE)
                                                                        .Where(x => x.CODPRESTACION == codPrestacion)
                                                                        .OrderByDescending(x => x.FECHACREACION)
                                                                        .ToListAsync();
            if (datos != null)
            {
                foreach (ProcesoPrestacionBono_MPE proceso in datos)
                {
                    // Each permission check is awaited in turn, so they run one after another on
                    // the same context.
                    proceso.VISIBLE = await this.VerificarPermisoSobreProceso(proceso);
                    if (proceso.PROCESOPASOBONO.PROCESOBONO != null)
                    {
                        // Clearing these two navigations on PROCESOBONO stops the returned graph
                        // from leading back into the step and process collections.
                        proceso.PROCESOPASOBONO.PROCESOBONO.PROCESOPASOBONO = null;
                        proceso.PROCESOPASOBONO.PROCESOBONO.PROCESOPRESTACIONBONO = null;
                    }
                }
            }
            return datos;
        }

        /// <summary>
        /// The steps run in the order listed, and each saves on its own. Because they share the
        /// transaction declared with await using, an exception before CommitAsync leaves none of
        /// them committed.
        /// </summary>
        public async Task MoverProcesoBono(
                        PrestacionBono_MPE bono,
                        decimal codProcesoPrestacion,
                        ProcesoPrestacionBono_MPE procesoPrestacion,
                        string obs)
        {
            /*
                1. ACTUALIZAR SOLICITUD BONO
                2. ACTULAIZAR PROCESO PRESTACION BONO ACTUAL
                3. CREAR NUEVO PROCESO PRESTACION BONO
                4. AGREGAR OBSERVACION
            */

            await using IDbContextTransaction transaccion = await this._contexto.Database.BeginTransactionAsync();

            // The bond takes the state carried in the bono argument. Its FECHAESTADO is reset to
            // now.
            await this.ActualizarBono(bono.CODPRESTACION, bono.CODESTADOPRESTACIONBONO);
            await this.ActualizarProcesoPrestacion(codProcesoPrestacion, procesoPrestacion.CODESTADOPASO);
            // The new process row takes its step and bond state from procesoPrestacion, not from
            // bono.
            await this.CrearNuevoProcesoPrestacion(bono.CODPRESTACION, procesoPrestacion.CODPROCESOPASOBONO, procesoPrestacion.CODESTADOPRESTACIONBONO);
            await this.AgregarObservacion(bono.CODPRESTACION, obs);

            await transaccion.CommitAsync();
        }

        /// <summary>
        /// Loads the bond by benefit code, writes the new state and the state date, then saves.
        /// </summary>
        private async Task ActualizarBono(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            PrestacionBono_MPE bono = await this._contexto.PrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            bono.CODESTADOPRESTACIONBONO = codEstadoPrestacion;
            bono.FECHAESTADO = DateTime.Now;

            await this._contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Sets the step state, modification date and user on the process row with this key. When
        /// no row matches, nothing is changed or saved.
        /// </summary>
        private async Task ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            ProcesoPrestacionBono_MPE procesoPrestacion = await this._contexto.ProcesoPrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACIONBONO == codProcesoPrestacion);
            if (procesoPrestacion != null)
            {
                procesoPrestacion.CODESTADOPASO = codEstadoPaso;
                procesoPrestacion.FECHAMODIFICACION = DateTime.Now;
                procesoPrestacion.USUARIOMODIFICACION = this.Motor.Usuario;

                await this._contexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Adds a process row for the benefit with key maximum plus one, the given step and bond
        /// state, step state 68, and the current time and user.
        /// </summary>
        private async Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            decimal codProcesoPrestacionBono = 0;

            // Any is checked before Max for the same reason as in InsertarGestionBonoActo. An
            // empty table gives the new row key 1.
            if (this._contexto.ProcesoPrestacionBono_MPE.Any())
                codProcesoPrestacionBono = this._contexto.ProcesoPrestacionBono_MPE.Max(x => x.CODPROCESOPRESTACIONBONO);

            ProcesoPrestacionBono_MPE procesoPrestacionBono = new ProcesoPrestacionBono_MPE
            {
                CODPROCESOPRESTACIONBONO = ++codProcesoPrestacionBono,
                CODESTADOPRESTACIONBONO = codEstadoPrestacion,
                CODPROCESOPASOBONO = codProcesoPaso,
                CODPRESTACION = codPrestacion,
                CODESTADOPASO = 68,
                FECHACREACION = DateTime.Now,
                USUARIOCREACION = Motor.Usuario
            };

            _contexto.ProcesoPrestacionBono_MPE.Add(procesoPrestacionBono);
            await this._contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Adds an observation row for the benefit with the given text and the current time and
        /// user. Its key is the maximum plus one, read with async queries.
        /// </summary>
        private async Task AgregarObservacion(decimal codPrestacion, string obs)
        {
            decimal codPrestacionObs = 0;

            // With no observations stored, the counter stays 0 and the first observation gets key
            // 1.
            if (await this._contexto.PrestacionObs_MPE.AnyAsync())
                codPrestacionObs = await this._contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);

            PrestacionObs_MPE prestacionObs = new PrestacionObs_MPE
            {
                CODPRESTACIONOBS = ++codPrestacionObs,
                CODPRESTACION = codPrestacion,
                OBSERVACION = obs,
                FECHACREACION = DateTime.Now,
                USUARIOCREACION = Motor.Usuario
            };

            await _contexto.PrestacionObs_MPE.AddAsync(prestacionObs);

            await this._contexto.SaveChangesAsync();
        }
    }
}
