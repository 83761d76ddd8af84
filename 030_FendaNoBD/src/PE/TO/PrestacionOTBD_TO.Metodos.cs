/*
 * Moves work items for benefit claims through their processing steps. It also updates and removes
 * records tied to a claim through two data contexts: _peContexto for the pension-side claim tables
 * and _contexto for the process, catalog and claim tables. TransaccionSiguientePaso is the central
 * operation. In one transaction on _contexto it takes the claim that was passed in, updates its
 * state, radicado and detail, and then writes user assignments, criteria cleanup, the process
 * step, an observation, the representative and the ruling. GuardarAsignacionDte and
 * ActualizarCriterioXCodPrestacion are the public helpers it relies on. The remaining methods are
 * single-row lookups by key, or updates and deletes that persist at once with SaveChanges.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FendaNo.BD.PE.TO

{
    public partial class PrestacionOTBD_TO : BaseBD
    {
        #region Métodos

        /// <summary>
        /// Sets the private-fund day total on the first pension claim row whose CODPRESTACION
        /// matches. A null total is stored as given. When no row matches, nothing is changed and
        /// SaveChanges is not called.
        /// </summary>
        public void ActualizarDiasFondosPrivados(decimal codPrestacion, decimal? totalDiasPrivados)
        {
            var select = _peContexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION.Equals(codPrestacion));
            if (select != null)
            {
                select.TOTALDIASPRIVADOS = totalDiasPrivados;
                _peContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Deletes the first private-fund history row with this key, but only when ESPREVIO is not
        /// "S". Rows flagged "S" are never removed by this method, and a call for such a key does
        /// nothing.
        /// </summary>
        public void EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            var select = _peContexto.PresOTFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO.Equals(codPensionFondoPrivado) && x.ESPREVIO != "S");
            if (select != null)
            {
                _peContexto.PresOTFondoPrivado_MPE.Remove(select);            
                _peContexto.SaveChanges();
            }
        }


        /// <summary>
        /// Returns null when no beneficiary row has this key.
        /// </summary>
        public PrestacionOTBeneficiario_MPE SeleccionarBeneficiario(decimal codBeneficiario)
        {
            return _peContexto.PrestacionOTBeneficiario_MPE.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codBeneficiario);
        }

        /// <summary>
        /// Stamps the process step with the new state code, the current local time and
        /// Motor.Usuario, then persists the change with SaveChanges on _contexto.
        /// </summary>
        public void ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            var select = _contexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);

            select.CODESTADOPASO = codEstadoPaso;
            select.FECHAMODIFICACION = DateTime.Now;
            select.USUARIOMODIFICACION = Motor.Usuario;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Runs the same query as Seleccionar, so both return the same row, or null when the key
        /// does not exist.
        /// </summary>
        public ProcesoPrestacionOT_MPE_TO ProcesoPrestacion(decimal codProcesoPrestacion)
        {
            return _contexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
        }

        public ProcesoPrestacionOT_MPE_TO Seleccionar(decimal codProcesoPrestacion)
        {
            return _contexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
        }
        public Entidad_MH_TO SeleccionarEntidad(decimal codEntidad)
        {
            return _contexto.Entidad_MH.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
        }
        public TipoTramiteOT_MPE_TO SeleccionarTipoTramite(decimal codTipoTramite)
        {
            return _contexto.TipoTramiteOT_MPE.FirstOrDefault(x => x.CODTIPOTRAMITE == codTipoTramite);
        }
        public PrestacionInfo_MPE_TO SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
        /// <summary>
        /// Returns every settlement detail row for the claim. The list is empty, not null, when the
        /// claim has none.
        /// </summary>
        public List<PrestacionLiquidacionDet_MPE_TO> SeleccionarLiquidacionDet(decimal codPrestacion)
        {
            return _contexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        /// <summary>
        /// Only one claim variant is handled per call: Ces is checked first, then Pen, then Aux, so
        /// a non-null Ces causes Pen and Aux to be ignored. Each actualizar* flag turns on one
        /// update for the selected variant. The trailing optional arguments are applied only when
        /// they are non-blank or non-null.
        /// </summary>
        public void TransaccionSiguientePaso(
            PrestacionOTCes_MPE_TO prestacionCes,
            PrestacionOTPen_MPE_TO prestacionPen,
            PrestacionOTAux_MPE_TO prestacionAux,
            decimal codProcesoPrestacion,
            decimal codEstadoPaso,
            ProcesoPrestacionOT_MPE_TO procesoPrestacionNuevo,
            bool actualizarCes = false,
            bool actualizarPen = false,
            bool actualizarAux = false,
            bool actualizarEstadoPrestacion = true,
            bool actualizarRadicado = false,
            bool esFallo = false,
            bool actualizarCronograma = false,
            bool actualizarMensajePago = false,
            string usuarioDocumentos = default(string),
            string usuarioSustanciacion = default(string),
            string usuarioGALBEDEX = default(string),
            string observacion = default(string),
            string cronograma = default(string),
            string mensajePago = default(string),
            PrestacionOTRepresenta_MPE_TO representante = default(PrestacionOTRepresenta_MPE_TO),
            PrestacionOTFallo_MPE_TO fallo = default(PrestacionOTFallo_MPE_TO),
            decimal? valorPago = default(decimal?),
            string usuarioPagoGALBEDEX = default(string)
            )
        {
            // Nothing is committed until the final Commit call. If any step throws first, the
            // using block disposes of the uncommitted transaction, and EF Core rolls back the work
            // done on _contexto.
            using (var transaction = _contexto.Database.BeginTransaction())
            {
                // These stay 0 when all three claim objects are null. The assignment, criteria and
                // observation steps below then run with claim code 0.
                decimal codPrestacion = 0;
                decimal estado = 0;

                // estado is the state carried on the incoming object, not the stored one. It is
                // later handed to ActualizarCriterioXCodPrestacion as the target state.
                if (prestacionCes != null)
                {
                    codPrestacion = prestacionCes.CODPRESTACION;
                    estado = prestacionCes.CODESTADOPRESTACION;

                    // A state of 0 or less skips the state update even when
                    // actualizarEstadoPrestacion is true. The payment message and schedule are
                    // passed along with this call only.
                    if (actualizarEstadoPrestacion && prestacionCes.CODESTADOPRESTACION > 0)
                    {
                        ActualizarEstadoCes(prestacionCes, actualizarMensajePago, actualizarCronograma, mensajePago, cronograma);
                    }
                    if (actualizarCes)
                    {
                        ActualizarPrestacionCes(prestacionCes, valorPago);
                    }
                    // Even when actualizarRadicado is true, a blank or whitespace NUMERORADICADO
                    // on the object skips the radicado update.
                    if (actualizarRadicado && !string.IsNullOrWhiteSpace(prestacionCes.NUMERORADICADO))
                    {
                        ActualizarRadicadoCes(prestacionCes);
                    }
                }
                else if (prestacionPen != null)
                {
                    codPrestacion = prestacionPen.CODPRESTACION;
                    estado = prestacionPen.CODESTADOPRESTACION;

                    if (actualizarEstadoPrestacion && prestacionPen.CODESTADOPRESTACION > 0)
                    {
                        ActualizarEstadoPen(prestacionPen, actualizarMensajePago, actualizarCronograma, mensajePago, cronograma);
                    }
                    if (actualizarPen)
                    {
                        // The Pen update also receives esFallo, unlike the Ces and Aux updates.
                        ActualizarPrestacionPen(prestacionPen, esFallo, valorPago);
                    }
                    if (actualizarRadicado && !string.IsNullOrWhiteSpace(prestacionPen.NUMERORADICADO))
                    {
                        ActualizarRadicadoPen(prestacionPen);
                    }
                }
                else if (prestacionAux != null)
                {
                    codPrestacion = prestacionAux.CODPRESTACION;
                    estado = prestacionAux.CODESTADOPRESTACION;

                    if (actualizarEstadoPrestacion && prestacionAux.CODESTADOPRESTACION > 0)
                    {
                        ActualizarEstadoAux(prestacionAux, actualizarMensajePago, actualizarCronograma, mensajePago, cronograma);
                    }
                    if (actualizarAux)
                    {
                        ActualizarPrestacionAux(prestacionAux, valorPago);
                    }
                    if (actualizarRadicado && !string.IsNullOrWhiteSpace(prestacionAux.NUMERORADICADO))
                    {
                        ActualizarRadicadoAux(prestacionAux);
                    }
                }

                // Assignment codes 1, 2 and 3 hold the documents, sustanciación and GALBEDEX users.
                // A blank name leaves that assignment unchanged.
                if (!string.IsNullOrWhiteSpace(usuarioDocumentos))
                    GuardarAsignacionDte(codPrestacion, 1, usuarioDocumentos, Motor.Usuario);

                if (!string.IsNullOrWhiteSpace(usuarioSustanciacion))
                    GuardarAsignacionDte(codPrestacion, 2, usuarioSustanciacion, Motor.Usuario);

                if (!string.IsNullOrWhiteSpace(usuarioGALBEDEX))
                    GuardarAsignacionDte(codPrestacion, 3, usuarioGALBEDEX, Motor.Usuario);

                // Example: when estado is 3 and the stored claim state is 2, the phase-2 criteria
                // rows are deleted. When estado is 3 and the stored state is 5, nothing is
                // removed.
                ActualizarCriterioXCodPrestacion(codPrestacion, estado);

                // This always runs, regardless of which claim branch was taken. It receives
                // usuarioPagoGALBEDEX along with the step and state codes.
                ActualizarEstadoProcesoPrestacion(codProcesoPrestacion, codEstadoPaso, usuarioPagoGALBEDEX);

                // An observation is written only when procesoPrestacionNuevo is non-null and the
                // text is not blank. procesoPrestacionNuevo is used for nothing else in this
                // method.
                if (procesoPrestacionNuevo != null && !string.IsNullOrWhiteSpace(observacion))
                    InsertarObservacion(codPrestacion, observacion);

                if (representante != null)
                    GuardarRepresentante(representante);

                // A ruling object is ignored unless esFallo is also true.
                if (fallo != null && esFallo)
                    GuardarFalloOT(fallo);

                transaction.Commit();
            }
        }
        /// <summary>
        /// Upserts the assignment keyed by claim code plus assignment code. An existing pair is
        /// updated and a missing pair is inserted, so repeated calls keep a single row per pair.
        /// </summary>
        public void GuardarAsignacionDte(decimal codPrestacion, decimal codAsignacion, string usuario, string usuarioAsigna)
        {
            var select = _contexto.PresOTAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);

            if (select != null)
                ActualizarAsignacionDte(codPrestacion, codAsignacion, usuario, usuarioAsigna);
            else
                InsertarAsignacionDte(codPrestacion, codAsignacion, usuario, usuarioAsigna);
        }
        #endregion

        /// <summary>
        /// Cuando la prestación pasa de validación de documentos (estados 1, 2 y 4, fase 1) a sustanciación
        /// (estado 3), se borran las evaluaciones de criterios de la fase de sustanciación (2), que se evalúa de nuevo.
        /// Se llama antes de guardar el nuevo estado, mientras la prestación guarda aún el anterior (la misma regla que
        /// EvbeLio.PE.BD.PrestacionBD/PrestacionOTBD aplican del lado EvbeLio).
        /// </summary>
        public void ActualizarCriterioXCodPrestacion(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            // The stored state is read from the PrestacionOT_VPE view. A claim missing from the
            // view causes an early return.
            var prestacion = _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacion == null || codEstadoPrestacion != 3m) return;
            decimal anterior = prestacion.CODESTADOPRESTACION;
            if (anterior != 1m && anterior != 2m && anterior != 4m) return;
            // Only phase-2 criteria rows for this claim are removed. Rows from other phases stay,
            // and SaveChanges runs only on this path.
            _contexto.PresDocOTCriterio_MPE.RemoveRange(_contexto.PresDocOTCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.FASE == 2m));
            _contexto.SaveChanges();
        }
    }
}
