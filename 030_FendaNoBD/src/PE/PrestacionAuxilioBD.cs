/*
 * Reads and updates benefit ("prestación") and auxilio records in the PE context supplied by the
 * Motor, and also reads act details and flow steps from a separate PEParticularContexto opened
 * from a connection string. MoverProcesoAuxilio runs four writes inside one transaction.
 * InsertarGestionAuxilioActo updates the current act detail, adds a detail for the next step and
 * points the act at that step. New keys are computed in code as the current maximum plus one.
 */
using FendaNo.Modelo.PE;
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using FendaNo.BD.Contexto;
using Dapper;
using Microsoft.EntityFrameworkCore.Storage;

namespace FendaNo.BD.PE
{
    public partial class PrestacionAuxilioBD : BaseBD
    {
        /// <summary>
        /// Taken from the Motor at construction. Every method that does not receive a connection
        /// string works on this one context, so a transaction begun on it covers each SaveChanges
        /// call made inside the same method.
        /// </summary>
        private readonly PEContexto _contexto;
        public PrestacionAuxilioBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        public async Task<List<ProcesoPrestacionAuxilio_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }

        /// <summary>
        /// The order is: set the auxilio's step and state, set the old process row's step state,
        /// insert the new process row, then add the observation. Each helper saves on its own, but
        /// nothing is committed until CommitAsync runs, so an exception in any helper undoes all of
        /// them.
        /// </summary>
        public async Task MoverProcesoAuxilio(Auxilio_MPE auxilio, decimal codProcesoPrestacion, ProcesoPrestacionAuxilio_MPE procesoPrestacion, string obs)
        {
            // With await using, the transaction is disposed without a commit if a helper throws,
            // and that disposal rolls back the earlier saves.
            await using var transaccion = await _contexto.Database.BeginTransactionAsync();

            await ActualizarAuxilio(auxilio.CODPRESTACION, auxilio.CODPROCESOPASO, auxilio.CODESTADOPRESTACION);
            await ActualizarProcesoPrestacion(codProcesoPrestacion, procesoPrestacion.CODESTADOPASO);
            await CrearNuevoProcesoPrestacion(auxilio.CODPRESTACION, procesoPrestacion.CODPROCESOPASO, procesoPrestacion.CODESTADOPRESTACION);
            await AgregarObservacion(auxilio.CODPRESTACION, obs);

            await transaccion.CommitAsync();
        }
        private async Task ActualizarAuxilio(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // When no auxilio matches, model is null and the assignment below throws, so the move
            // stops before the commit.
            var model = await _contexto.Auxilio_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            model.CODPROCESOPASO = codProcesoPaso;
            model.CODESTADOPRESTACION = codEstadoPrestacion;
            // Uses local server time, like every other date stamp in this class.
            model.FECHAESTADO = DateTime.Now;
            await _contexto.SaveChangesAsync();
        }
        /// <summary>
        /// Unlike ActualizarAuxilio, a missing row is skipped quietly and the move goes on.
        /// </summary>
        private async Task ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            var model = await _contexto.ProcesoPrestacionAuxilio_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
            if (model != null)
            { 
                model.CODESTADOPASO = codEstadoPaso;
                model.FECHAMODIFICA = DateTime.Now;
                model.USUARIOMODIFICA = Motor.Usuario;
                await _contexto.SaveChangesAsync();
            }
        }
        private async Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // The new key is the table's current maximum plus one; for example, a maximum of 57
            // gives 58.
            decimal codProcesoPrestacion = await _contexto.ProcesoPrestacionAuxilio_MPE.MaxAsync(x => x.CODPROCESOPRESTACION);
            ProcesoPrestacionAuxilio_MPE procesoPrestacion = new ProcesoPrestacionAuxilio_MPE();
            procesoPrestacion.CODPROCESOPRESTACION = ++codProcesoPrestacion;
            procesoPrestacion.CODPRESTACION = codPrestacion;
            procesoPrestacion.CODPROCESOPASO = codProcesoPaso;
            // Every new process row starts with step state 1, whatever state the caller passed in.
            procesoPrestacion.CODESTADOPASO = 1M;
            procesoPrestacion.CODESTADOPRESTACION = codEstadoPrestacion;
            procesoPrestacion.FECHACREA = DateTime.Now;
            procesoPrestacion.USUARIOCREA = Motor.Usuario;
            await _contexto.ProcesoPrestacionAuxilio_MPE.AddAsync(procesoPrestacion);
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Opens a context only for this call and disposes it afterwards. The list is fully loaded
        /// by ToList inside the overload, so the returned objects no longer depend on that context.
        /// </summary>
        public List<AuxilioActoDet_M> SeleccionarAuxilioActoDetLista(decimal codActo, string cadenaConexion)
        {
            using (PEParticularContexto contextoPractica = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return SeleccionarAuxilioActoDetLista(codActo, contextoPractica);
            }
        }

        public List<AuxilioActoDet_M> SeleccionarAuxilioActoDetLista(decimal codActo, PEParticularContexto contexto)
        {
            // The inner join leaves out details that have no matching flow step, and the results
            // follow the flow's ORDENPASO order.
            var detalles =
                (from aad in contexto.AuxilioActoDet_MPE
                 join aaf in contexto.AuxilioActoFlujo_MPE on aad.CODAUXILIOACTOFLUJO equals aaf.CODAUXILIOACTOFLUJO
                 where aad.CODAUXILIOACTO == codActo
                 orderby aaf.ORDENPASO
                 select new AuxilioActoDet_M
                 {
                     AuxilioActoDet = aad,
                     AuxilioActoFlujo = aaf
                 }).ToList();

            // Estado is worked out in memory after the query and is not saved. For example, ESTADO
            // "I" with PASOFOMAG "N" gives "Iniciado", and "D" gives "Devuelto" whatever the flow
            // flags are.
            foreach (AuxilioActoDet_M detalle in detalles)
            {
                // The order of the checks decides the label. An "A" detail whose flow step has
                // PASOFOMAG "S" is labelled as accepted by GALBEDEX even if PASOFIRMA is also "S".
                // Any other combination, such as "I" with a PASOFOMAG that is neither "N" nor "S",
                // gives an empty string.
                detalle.Estado =
                    detalle.AuxilioActoDet.ESTADO == "I" &&
                    detalle.AuxilioActoFlujo.PASOFOMAG == "N" ? "Iniciado" :
                    detalle.AuxilioActoDet.ESTADO == "I" &&
                    detalle.AuxilioActoFlujo.PASOFOMAG == "S" ? "Esperando respuesta del GALBEDEX" :
                    detalle.AuxilioActoDet.ESTADO == "D" ? "Devuelto" :
                    detalle.AuxilioActoDet.ESTADO == "A" &&
                    detalle.AuxilioActoFlujo.PASOFOMAG == "S" ? "Aceptado por GALBEDEX" :
                    detalle.AuxilioActoDet.ESTADO == "A" &&
                    detalle.AuxilioActoFlujo.PASOFIRMA == "S" ? "En proceso de firmas" :
                    detalle.AuxilioActoDet.ESTADO == "A" ? "Aceptado" : "";
            }

            return detalles;
        }

        /// <summary>
        /// Synchronous. Both keys must match, and the result is null when no row does.
        /// </summary>
        public AuxilioAsignacionDet_MPE SeleccionarAuxilioAsignacionDet(decimal codPrestacion, decimal codAuxilioAsignacion)
        {
            return _contexto.AuxilioAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion &&
                                                                           x.CODAUXILIOASIGNACION == codAuxilioAsignacion);
        }

        /// <summary>
        /// Loads every flow step into memory through a context that is disposed on return.
        /// </summary>
        public List<AuxilioActoFlujo_MPE> SeleccionarAuxilioActoFlujoLista(string cadenaConexion)
        {
            using (PEParticularContexto contextoPractica = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contextoPractica.AuxilioActoFlujo_MPE.ToList();
            }
        }

        /// <summary>
        /// If pasoSiguiente is null, only the update of the existing detail happens. If the detail
        /// is not found, the update is skipped but a detail for the next step is still created.
        /// </summary>
        public void InsertarGestionAuxilioActo(AuxilioActoDet_MPE modelo, AuxilioActoFlujo_MPE pasoSiguiente, string usuarioAsignado)
        {
            // If any SaveChanges throws, the using block disposes the uncommitted transaction,
            // which rolls back the writes made before it.
            using (IDbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                var detalle = _contexto.AuxilioActoDet_MPE.FirstOrDefault(x => x.CODAUXILIOACTODET == modelo.CODAUXILIOACTODET);
                if (detalle != null)
                {
                    detalle.ESTADO = modelo.ESTADO;
                    detalle.FECHA = DateTime.Now;
                    detalle.USUARIO = Motor.Usuario;
                    detalle.OBSERVACIONES = modelo.OBSERVACIONES;
                    _contexto.SaveChanges();
                }

                if (pasoSiguiente != null)
                {
                    //Creación del nuevo detalle
                    decimal codAuxilioActoDet =
                        _contexto.AuxilioActoDet_MPE.Any() ? _contexto.AuxilioActoDet_MPE.Max(x => x.CODAUXILIOACTODET) : 0;

                    // Uses the maximum plus one, or 1 when the table is empty. For example, a
                    // maximum of 120 gives 121. The new detail always starts in state "I".
                    AuxilioActoDet_MPE auxilioActoDet = new AuxilioActoDet_MPE()
                    {
                        CODAUXILIOACTODET = ++codAuxilioActoDet,
                        CODAUXILIOACTO = modelo.CODAUXILIOACTO,
                        CODAUXILIOACTOFLUJO = pasoSiguiente.CODAUXILIOACTOFLUJO,
                        ESTADO = "I",
                        USUARIOASIGNADO = usuarioAsignado
                    };

                    _contexto.AuxilioActoDet_MPE.Add(auxilioActoDet);
                    _contexto.SaveChanges();

                    // Moves the act itself to the new flow step. If no act matches, only the new
                    // detail is kept.
                    var auxilioActo = _contexto.AuxilioActo_MPE.FirstOrDefault(x => x.CODAUXILIOACTO == modelo.CODAUXILIOACTO);
                    if (auxilioActo != null)
                    {
                        auxilioActo.CODAUXILIOACTOFLUJO = pasoSiguiente.CODAUXILIOACTOFLUJO;
                        _contexto.SaveChanges();
                    }
                }

                // Reached only after every save has succeeded, and it makes all of them permanent
                // together.
                transaccion.Commit();
            }
        }

        public AuxilioActo_MPE SeleccionarAuxilioActo(decimal codAuxilioActo)
        {
            return _contexto.AuxilioActo_MPE.FirstOrDefault(x => x.CODAUXILIOACTO == codAuxilioActo);
        }

        /// <summary>
        /// Returns null when no benefit has that code. The three lookups after it behave the same
        /// way.
        /// </summary>
        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {
            return await _contexto.Prestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }
        public async Task<PrestacionInfo_MPE> SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return await _contexto.PrestacionInfo_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarPrestacionLiquidacionDetLista(decimal codPrestacion)
        {
            return await _contexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }
        public async Task<List<HistoriaSalarialAuxilio_MPE>> SeleccionarHistoriaSalarialAuxilio(decimal codPrestacion)
        {
            // Only salary-history rows with TIPO "L" are returned.
            return await _contexto.HistoriaSalarialAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.TIPO == "L").ToListAsync();
        }
        public async Task<AuxilioRecurso_MPE> SeleccionarAuxilioRecurso(decimal codRecurso)
        {
            return await _contexto.AuxilioRecurso_MPE.FirstOrDefaultAsync(x => x.CODAUXILIORECURSO == codRecurso);
        }
        /// <summary>
        /// Called last by MoverProcesoAuxilio. A null, empty or whitespace-only observation adds no
        /// row.
        /// </summary>
        private async Task AgregarObservacion(decimal codPrestacion, string obs)
        {
            if(string.IsNullOrWhiteSpace(obs)){return;}

            // Starts at 0 so that the first observation in an empty table gets key 1.
            decimal cod = 0;
            if (await _contexto.PrestacionObs_MPE.AnyAsync())
            {
                cod = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
            }
            PrestacionObs_MPE model = new PrestacionObs_MPE();
            model.CODPRESTACIONOBS = ++cod;
            model.CODPRESTACION = codPrestacion;
            model.OBSERVACION = obs;
            model.FECHA = DateTime.Now;
            model.USUARIO = Motor.Usuario;
            await _contexto.PrestacionObs_MPE.AddAsync(model);
            await _contexto.SaveChangesAsync();
        }
    }
}
