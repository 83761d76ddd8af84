/*
 * Reads and advances transfer records through Entity Framework. The two list queries each open
 * their own context from the connection string they receive. The single-record lookups and all
 * writes use the shared _contexto field instead. InsertarGestionTrasladoActo closes the current
 * step of an act, adds the next step and points the act at it, all in one transaction.
 * MoverProcesoTraslado runs four private helpers in a fixed order inside one async transaction.
 * Each helper calls SaveChanges on its own, so it is the transaction that holds their writes
 * together until the commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Comun;
using System.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System.Threading.Tasks;
using System.Text.Json;
using System.Web;

namespace FendaNo.BD.PE
{
    public partial class TrasladoAporteBD : BaseBD
    {
        #region Consultas


        #region TrasladoActoDet
        /// <summary>
        /// Joins each detail row to its flow step on CODTRASLADOACTOFLUJO. A detail whose step has
        /// no matching flow row is dropped from the result. Each remaining item then gets a display
        /// label in Estado, built from the detail ESTADO and the step flags.
        /// </summary>
        public List<TrasladoActoDet_M> SeleccionarTrasladoActoDetLista(decimal codActo, string cadenaConexion)
        {
            // ToList runs the query before the using block disposes this private context. The
            // returned items therefore no longer belong to a live context.
            using (Contexto.PEParticularContexto contexto = new Contexto.PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var lista = contexto.TrasladoActoDet_MPE.Join(contexto.TrasladoActoFlujo_MPE, 
                    pad => pad.CODTRASLADOACTOFLUJO, paf => paf.CODTRASLADOACTOFLUJO,
                    (pad, paf) => new { pad, paf }).Where(c => c.pad.CODTRASLADOACTO == codActo).Select(c => new TrasladoActoDet_M() { TrasladoActoDet = c.pad, TrasladoActoFlujo = c.paf }).ToList();

                // The labels are computed in memory after the query, so Estado is never read from
                // or written to the database here.
                foreach(TrasladoActoDet_M item in lista)
                {
                    // Order matters: a step flagged both PASOFOMAG and PASOFIRMA with ESTADO "A"
                    // shows "Aceptado por GALBEDEX", never "En proceso de firmas". "D" is
                    // "Devuelto" whatever the flags, and any unlisted code gets an empty label.
                    if(item.TrasladoActoDet.ESTADO == "I" && item.TrasladoActoFlujo.PASOFOMAG == "N")
                        item.Estado = "Iniciado";
                    else if (item.TrasladoActoDet.ESTADO == "I" && item.TrasladoActoFlujo.PASOFOMAG == "S")
                        item.Estado = "Esperando respuesta del GALBEDEX";
                    else if (item.TrasladoActoDet.ESTADO == "D")
                        item.Estado = "Devuelto";
                    else if (item.TrasladoActoDet.ESTADO == "A" && item.TrasladoActoFlujo.PASOFOMAG == "S")
                        item.Estado = "Aceptado por GALBEDEX";
                    else if (item.TrasladoActoDet.ESTADO == "A" && item.TrasladoActoFlujo.PASOFIRMA == "S")
                        item.Estado = "En proceso de firmas";
                    else if (item.TrasladoActoDet.ESTADO == "A")
                        item.Estado = "Aceptado";
                    else
                        item.Estado = "";
                }

                return lista;
            }
        }
        #endregion

        #region TrasladoActoFlujo
        /// <summary>
        /// Returns every flow step with no filter, read through a fresh context.
        /// </summary>
        public List<TrasladoActoFlujo_MPE> SeleccionarTrasladoActoFlujoLista(string cadenaConexion)
        {
            using (Contexto.PEParticularContexto contexto = new Contexto.PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.TrasladoActoFlujo_MPE.ToList();
            }
        }
        #endregion

        #region TrasladoAsignacion
        /// <summary>
        /// Returns null when no row matches both codes. The row comes from the shared context, so
        /// changes to it are saved by that context's next SaveChanges.
        /// </summary>
        public TrasladoAsignacionDet_MPE SeleccionarTrasladoAsignacionDet(decimal codPrestacion, decimal codTrasladoAsignacion)
        {
            return _contexto.TrasladoAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTRASLADOASIGNACION == codTrasladoAsignacion);
        }
        #endregion


        /// <summary>
        /// Commit happens only at the end. If any step throws first, the transaction is disposed
        /// uncommitted and all writes made inside it are rolled back.
        /// </summary>
        public void InsertarGestionTrasladoActo(TrasladoActoDet_MPE modelo, TrasladoActoFlujo_MPE pasoSiguiente, string usuarioAsignado)
        {
            using(IDbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                TrasladoActoDet_MPE actoDet = _contexto.TrasladoActoDet_MPE.FirstOrDefault(x => x.CODTRASLADOACTODET == modelo.CODTRASLADOACTODET);
                // If no detail matches modelo.CODTRASLADOACTODET, nothing is updated, but a
                // non-null pasoSiguiente still creates the next step.
                if (actoDet != null)
                {
                    actoDet.ESTADO = modelo.ESTADO;
                    actoDet.FECHA = DateTime.Now;
                    actoDet.USUARIO = Motor.Usuario;
                    actoDet.OBSERVACIONES = modelo.OBSERVACIONES;
                    _contexto.SaveChanges();                    
                }
                // With a null pasoSiguiente, the method only closes the current detail and leaves
                // the act pointing at its current step.
                if(pasoSiguiente != null)
                {
                    decimal consecutivo = 0;
                    // The new key is the highest existing CODTRASLADOACTODET plus one. An empty
                    // table gives 1, and a maximum of 57 gives 58.
                    if(_contexto.TrasladoActoDet_MPE.Any()) consecutivo = _contexto.TrasladoActoDet_MPE.Max(x => x.CODTRASLADOACTODET);
                    TrasladoActoDet_MPE actoDetNuevo = new TrasladoActoDet_MPE
                    {
                        CODTRASLADOACTODET = ++consecutivo,
                        CODTRASLADOACTO = modelo.CODTRASLADOACTO,
                        CODTRASLADOACTOFLUJO = pasoSiguiente.CODTRASLADOACTOFLUJO,
                        ESTADO = "I",
                        USUARIOASIGNADO = usuarioAsignado
                    };
                    _contexto.TrasladoActoDet_MPE.Add(actoDetNuevo);
                    _contexto.SaveChanges();

                    // Moves the act's current-step pointer to the new step. If the act is missing,
                    // the new detail row is still kept.
                    TrasladoActo_MPE acto = _contexto.TrasladoActo_MPE.FirstOrDefault(x => x.CODTRASLADOACTO == modelo.CODTRASLADOACTO);
                    if(acto != null)
                    {
                        acto.CODTRASLADOACTOFLUJO = pasoSiguiente.CODTRASLADOACTOFLUJO;
                        _contexto.SaveChanges();
                    }
                }

                transaccion.Commit();
            }
        }

        public async Task<PrestacionTraslado_MPE> SeleccionarPrestacionTraslado(decimal codPrestacion)
        {
            PrestacionTraslado_MPE prestacion = await _contexto.PrestacionTraslado_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            return prestacion;
        }

        public async Task<List<ProcesoPrestacionTraslado_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            List<ProcesoPrestacionTraslado_MPE> listado = await _contexto.ProcesoPrestacionTraslado_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderBy(x => x.FECHA).ToListAsync();
            return listado;
        }

        /// <summary>
        /// Runs in order: set the prestacion state, set the state of the old process row, insert
        /// the new process row, then add the observation. Only codes are read from traslado and
        /// procesoPrestacion, and the rows to update are reloaded by key. If anything throws before
        /// CommitAsync, disposing the transaction rolls back all four writes.
        /// </summary>
        public async Task MoverProcesoTraslado(PrestacionTraslado_MPE traslado, decimal codProcesoPrestacion, ProcesoPrestacionTraslado_MPE procesoPrestacion, string obs)
        {
            await using IDbContextTransaction transaccion = await _contexto.Database.BeginTransactionAsync();
            await ActualizarTraslado(traslado.CODPRESTACION, traslado.CODESTADOPRESTACIONTRASLADO);
            // Here procesoPrestacion supplies the new state for the old row, identified by
            // codProcesoPrestacion. On the next line it also supplies the step and prestacion
            // state for the new row.
            await ActualizarProcesoPrestacion(codProcesoPrestacion, procesoPrestacion.CODESTADOPASO);
            await CrearNuevoProcesoPrestacion(traslado.CODPRESTACION, procesoPrestacion.CODPROCESOPASOTRASLADO, procesoPrestacion.CODESTADOPRESTACIONTRASLADO);
            await AgregarObservacion(traslado.CODPRESTACION, obs);
            await transaccion.CommitAsync();
        }

        /// <summary>
        /// Reloads the prestacion by code and copies only its state. It does nothing when no row
        /// matches.
        /// </summary>
        private async Task ActualizarTraslado(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            PrestacionTraslado_MPE traslado = await _contexto.PrestacionTraslado_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            if (traslado != null)
            {
                traslado.CODESTADOPRESTACIONTRASLADO = codEstadoPrestacion;
                _contexto.PrestacionTraslado_MPE.Update(traslado);
                await _contexto.SaveChangesAsync();
            }
        }

        private async Task ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            // When no row has this code, nothing is changed or saved.
            ProcesoPrestacionTraslado_MPE procesoPrestacion = await _contexto.ProcesoPrestacionTraslado_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACIONTRASLADO == codProcesoPrestacion);
            if(procesoPrestacion != null)
            {
                procesoPrestacion.CODESTADOPASO = codEstadoPaso;
                // Marks when the old step was closed, while FECHA keeps the time the row was
                // created.
                procesoPrestacion.FECHAMODIFICACION = DateTime.Now;
                _contexto.ProcesoPrestacionTraslado_MPE.Update(procesoPrestacion);
                await _contexto.SaveChangesAsync();
            }
        }

        private async Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // Every new process row starts with CODESTADOPASO 34 and the current time, whatever
            // state the caller passed for the old row.
            ProcesoPrestacionTraslado_MPE nuevoProceso = new ProcesoPrestacionTraslado_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOTRASLADO = codProcesoPaso,
                CODESTADOPRESTACIONTRASLADO = codEstadoPrestacion,
                CODESTADOPASO = 34,
                FECHA = DateTime.Now
            };
            _contexto.ProcesoPrestacionTraslado_MPE.Add(nuevoProceso);
            await _contexto.SaveChangesAsync();
        }

        private async Task AgregarObservacion(decimal codPrestacion, string obs)
        {
            // A null or empty obs adds no row, but a whitespace-only text is still stored.
            if (!String.IsNullOrEmpty(obs))
            {
                PrestacionObs_MPE observacion = new PrestacionObs_MPE()
                {
                    CODPRESTACION = codPrestacion,
                    FECHA = DateTime.Now,
                    OBSERVACION = obs
                };
                _contexto.PrestacionObs_MPE.Add(observacion);
                await _contexto.SaveChangesAsync();
            }
        }
        #endregion
    }
}
