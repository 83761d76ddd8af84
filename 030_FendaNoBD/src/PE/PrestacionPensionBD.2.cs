/*
 * Data-access methods for pension benefits, all working on the shared _contexto. They record
 * workflow steps of a pension act, move a pension to a new process step, find the fund affiliation
 * date, and read related records by benefit code. Write operations that touch several tables open
 * a transaction first and commit only after every save, so the intermediate SaveChanges calls
 * become durable together. New keys are taken as the current maximum key plus one.
 * SeleccionarMensaje is the one reader that opens its own short-lived context from a given
 * connection string.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionPensionBD : BaseBD
    {

        #region GESTION PENSION

        /// <summary>
        /// Inserta la gestión de un determinado acto de la pensión
        /// </summary>
        public void InsertarGestionPensionActo(PensionActoDet_MPE modelo, PensionActoFlujo_MPE pasoSiguiente, string usuarioAsignado)
        {
            // The transaction covers three writes: the update of the current detail, the insert of
            // the next one and the move of the act. If any SaveChanges throws, the transaction is
            // disposed without Commit and all three roll back.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                var pensionActo = _contexto.PensionActoDet_MPE.FirstOrDefault(x => x.CODPENSIONACTODET == modelo.CODPENSIONACTODET);
                // If no detail row has the code, its update is skipped, but the next step below is
                // still created.
                if (pensionActo != null)
                {
                    // Only the state and the observations come from modelo; the date and the user
                    // are always set here from the clock and Motor.Usuario.
                    pensionActo.ESTADO = modelo.ESTADO;
                    pensionActo.FECHA = DateTime.Now;
                    pensionActo.USUARIO = Motor.Usuario;
                    pensionActo.OBSERVACIONES = modelo.OBSERVACIONES;
                    _contexto.SaveChanges();
                }

                // With no next step, the call only closes the current detail, and the act keeps
                // its current flow step.
                if (pasoSiguiente != null)
                {
                    decimal codPensionActoDet = 0;
                    // The key is the maximum plus one: with detail keys up to 57 the new row gets
                    // 58, and an empty table gives 1.
                    if (_contexto.PensionActoDet_MPE.Any()) codPensionActoDet = _contexto.PensionActoDet_MPE.Max(x => x.CODPENSIONACTODET);

                    var actoDet = new PensionActoDet_MPE()
                    {
                        CODPENSIONACTODET = codPensionActoDet + 1,
                        CODPENSIONACTO = modelo.CODPENSIONACTO,
                        CODPENSIONACTOFLUJO = pasoSiguiente.CODPENSIONACTOFLUJO,
                        ESTADO = ESTADO_GESTION.INICIADO.GetStringValue(),
                        USUARIOASIGNADO = usuarioAsignado
                    };

                    _contexto.PensionActoDet_MPE.Add(actoDet);
                    _contexto.SaveChanges();

                    // cambiar de paso al acto
                    var actoPen = _contexto.PensionActo_MPE.FirstOrDefault(x => x.CODPENSIONACTO == modelo.CODPENSIONACTO);
                    // Points the parent act at the same flow step as the new detail row, so the
                    // act and its latest detail agree; if the act is missing, only the detail rows
                    // change.
                    if (actoPen != null)
                    {
                        actoPen.CODPENSIONACTOFLUJO = pasoSiguiente.CODPENSIONACTOFLUJO;
                        _contexto.SaveChanges();
                    }
                }

                transaccion.Commit();
            }
        }

        /// <summary>
        /// Moves a pension to the next process step in one transaction. The pension takes the state
        /// from pension, and the current process row codProcesoPrestacion is closed with
        /// procesoPrestacion's step state. A new active process row then opens with
        /// procesoPrestacion's step and benefit state, and obs is stored as an observation. Each
        /// helper saves on its own, but only CommitAsync makes the changes permanent; an exception
        /// leaves the transaction uncommitted.
        /// </summary>
        public async Task MoverProcesoPension(PrestacionPension_MPE pension, decimal codProcesoPrestacion, ProcesoPrestacionPension_MPE procesoPrestacion, string obs)
        {
            await using var transaccion = await _contexto.Database.BeginTransactionAsync();
            await ActualizarPension(pension.CODPRESTACION, pension.CODESTADOPRESTACIONPENSION);
            await ActualizarProcesoPrestacion(codProcesoPrestacion, procesoPrestacion.CODESTADOPASO);
            await CrearNuevoProcesoPrestacion(pension.CODPRESTACION, procesoPrestacion.CODPROCESOPASOPENSION, procesoPrestacion.CODESTADOPRESTACIONPENSION);
            await AgregarObservacion(pension.CODPRESTACION, obs);
            await transaccion.CommitAsync();
        }

        /// <summary>
        /// Does nothing if no pension has the code.
        /// </summary>
        private async Task ActualizarPension(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            var pension = await _contexto.PrestacionPension_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            if (pension is not null)
            {
                pension.CODESTADOPRESTACIONPENSION = codEstadoPrestacion;
                await _contexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Closes the step: sets its final state, an end date of now, the current user, and ACTIVO
        /// to Xsi.NO as an integer string. A missing row is skipped silently.
        /// </summary>
        private async Task ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            var procesoPrestacion = await _contexto.ProcesoPrestacionPension_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
            if (procesoPrestacion is not null)
            {
                procesoPrestacion.CODESTADOPASO = codEstadoPaso;
                procesoPrestacion.FECHAFINPRESTACION = DateTime.Now;
                procesoPrestacion.CODUSUARIO = Motor.Usuario;
                procesoPrestacion.ACTIVO = ((int)Xsi.NO).ToString();
                await _contexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Opens the new active step for the benefit, starting now and ending one day later,
        /// recorded under the current user.
        /// </summary>
        private async Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // With a maximum of 120, the new key is 121; an empty table starts at 0.
            var upcp = await _contexto.ProcesoPrestacionPension_MPE.MaxAsync(x => (decimal?)x.CODPROCESOPRESTACION) ?? 0;

            await _contexto.ProcesoPrestacionPension_MPE.AddAsync(new ProcesoPrestacionPension_MPE()
            {
                CODPROCESOPRESTACION = upcp + 1,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOPENSION = codProcesoPaso,
                FECHAINICIOPRESTACION = DateTime.Now,
                FECHAFINPRESTACION = DateTime.Now.AddDays(1),
                CODESTADOPRESTACIONPENSION = codEstadoPrestacion,
                ACTIVO = ((int)Xsi.SI).ToString(),
                CODUSUARIO = Motor.Usuario
            });
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Stores obs as an active observation for the benefit, keyed as the maximum over all
        /// observations plus one.
        /// </summary>
        private async Task AgregarObservacion(decimal codPrestacion, string obs)
        {
            var upcp = await _contexto.ObservacionPension_MPE.MaxAsync(x => x.CODOBSERVACION);

            await _contexto.ObservacionPension_MPE.AddAsync(new ObservacionPension_MPE()
            {
                CODOBSERVACION = upcp + 1,
                CODPRESTACION = codPrestacion,
                OBSERVACION = obs,
                FECHA = DateTime.Now,
                ACTIVO = ((int)Xsi.SI).ToString(),
                CODUSUARIO = Motor.Usuario
            });
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Mira la fecha de afiliación de la pensión
        /// </summary>
        public async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            // The fund type decides where the date comes from; an entity with no fund row yields
            // null.
            var fpEntidad = await _contexto.FondoPensional_MPE.FirstOrDefaultAsync(x => x.CODENTIDAD == codEntidad);
            if (fpEntidad is null) return null;

            // For FONPETRECOL, the recognized pension linked by numVinculacion supplies the date.
            // If there is none, the code falls past the PORVENIR check into the else branch and
            // uses the employee's latest affiliation row.
            if (fpEntidad.TIPO == TipoFondoPensional.FONPETRECOL.GetStringValue())
            {
                var pensionReconocida = await _contexto.PensionReconocidaPensionado.FirstOrDefaultAsync(y => y.NUMVINCULACIONREF == numVinculacion);
                if (pensionReconocida is not null) return pensionReconocida.FECHAAFILIACION;                
            }

            if (fpEntidad.TIPO == TipoFondoPensional.PORVENIR.GetStringValue())
            {
                var afiliacion = await _contexto.AfiliacionEmpleadoPorvenir_MPE.FirstOrDefaultAsync(x => x.CODEMPLEADO == codEmpleado);
                if(afiliacion is null) return null;
                // For PORVENIR, a status of a single space returns the causation date instead of
                // the affiliation date.
                if (afiliacion.ESTADO_AFILIACION == " ") return afiliacion.FECHA_CAUSACION.GetValueOrDefault();
                else return afiliacion.FECHA_AFILIACION;
            }

            else
            {
                // Other fund types use the most recent affiliation date of codEmpleado, matched on
                // CODEMPLEADONOMINA; with no rows, the default value is returned.
                return await _contexto.AfiliacionEmpleadoFondo_MPE
                    .Where(x => x.CODEMPLEADONOMINA ==codEmpleado)
                    .OrderByDescending(x => x.FECHAAFILIACION)
                    .Select(x => x.FECHAAFILIACION)
                    .FirstOrDefaultAsync();
            }
        }

        public async Task<PensionSustitucion_MPE?> SeleccionarPensionSustitucion(decimal codPrestacion)
        {
            return await _contexto.PensionSustitucion_MPE
                .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public async Task<PensionMesada_MPE?> SeleccionarPensionMesadaHerederos(decimal codPrestacion)
        {
            return await _contexto.PensionMesada_MPE
                .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public string SeleccionarMensaje(string cadenaConexionParticular, string codMensaje)
        {
            // Uses a separate context built from cadenaConexionParticular and Motor.Settings and
            // disposed on return, so it shares neither _contexto's tracking nor its transaction.
            using (PEParticularContexto _contextoParticular = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                var mensaje = _contextoParticular.Mensaje_MPE.Where(x => x.CODMENSAJE == codMensaje).FirstOrDefault();

                // A missing message yields a reminder text: code X1 gives "Configurar mensaje X1".
                string mensajeExp = mensaje?.MENSAJE ?? "Configurar mensaje " + codMensaje;
                return mensajeExp;
            }
        }

        public async Task<PensionRecurso_MPE?> SeleccionarPensionRecurso(decimal codRecurso)
        {
            return await _contexto.PensionRecurso_MPE
                .FirstOrDefaultAsync(x => x.CODRECURSO == codRecurso);
        }

        public async Task<List<CuotasPartes_M>> ObtenerListaFondosCuotaparte(decimal codPrestacion)
        {
            // Returns all quota-share rows for the benefit, unordered, or an empty list if there
            // are none.
            return await _contexto.CuotasPartesPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }

        public async Task<PensionSilencioAdmin_MPE?> ObtenerSilencioAdmonCuotaparte(decimal codPrestacion)
        {
            return await _contexto.PensionSilencioAdmin_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
        }

        public async Task<string> SelecionarUsuarioAsignado(decimal codPrestacion)
        {
            var usuarioAsignado = await _contexto.ResponsablePrestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            // Returns null when no responsible person is recorded for the benefit.
            return usuarioAsignado?.USUARIOASIGNADO;
        }

        public async Task<PensionRespuestaVM?> SeleccionarRespuestaPension(decimal codPrestacion)
        {
            var respPen = await _contexto.PensionRespuesta_M.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
            // A benefit with no response row gives null rather than a view model with every flag
            // unset.
            if(respPen is null) return null;

            // Copies the response flags into the view model one to one; only the entity's CODIGO
            // is renamed, becoming codRespuesta.
            var resp = new PensionRespuestaVM
            {
                codPrestacion = respPen.CODPRESTACION,
                codRespuesta = respPen.CODIGO,
                esPensionDefinitiva = respPen.ESPENSIONDEFINITIVA,
                esPensionTemporal= respPen.ESPENSIONTEMPORAL,
                esSustitucion = respPen.ESPENSIONSUSTITUCION,
                esReliquidacion = respPen.ESPENSIONRELIQUIDACION,
                esIgnorada = respPen.ESPENSIONIGNORADA,
                necesitaMasTiempo = respPen.PENSIONNECESITATIEMPO,
                tieneDerecho = respPen.PENSIONTIENEDERECHO,
                seNiegaPension = respPen.PENSIONSENIEGA
            };
            return resp;
        }

        public async Task<PensionReconocidaPensionado> ObtenerDatosPensionReconocida(decimal numVinculacionRef)
        {
            return await _contexto.PensionReconocidaPensionado.FirstOrDefaultAsync(x => x.NUMVINCULACIONREF == numVinculacionRef);
        }

        public async Task<Fondos_M?> ObtenerFondoCesantias(decimal codFondo)
        {
            var fondo = await _contexto.Fondos_M.Where(x => x.CODFONDO == codFondo).FirstOrDefaultAsync();
            return fondo;
        }

        public async Task<List<PrestacionReverso_MPE>> SeleccionarPrestacionObservacion(decimal codPrestacion)
        {
            // Newest reversal first, ordered by FECHAREVERSION.
            var observaciones = await _contexto.PrestacionReverso_MPE
                            .Where(x => x.CODPRESTACION == codPrestacion)
                            .OrderByDescending(x => x.FECHAREVERSION).ToListAsync();
            return observaciones;
        }

        public async Task<ReversarNomina_MPP?> ObtenerInfoRevesoNomina(decimal codReversoNomina)
        {
            var infoReverso = await _contexto.ReversarNomina_MPP.FirstOrDefaultAsync(x => x.CODREVERSONOMINA == codReversoNomina);
            return infoReverso;
        }   

        /// <summary>
        /// Synchronous lookup by code, null if absent.
        /// </summary>
        public TipoTramitePension_MPE? SeleccionarTipoTramite(decimal codTipoTramitePension)
        {
            return _contexto.TipoTramitePension_MPE.FirstOrDefault(x => x.CODTIPOTRAMITEPENSION == codTipoTramitePension);
        }

        public async Task<List<ObservacionReversarNomina>> CargarListaObservacionPrestacion(decimal codPrestacion)
        {
            // Returned in the order the query yields, with no sorting.
            var observaciones = await _contexto.ObservacionReversarNomina
               .Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
            return observaciones;
        }

        public async Task<ReversarNominaDoc_MPP?> ObtenerDocReversoNomina(decimal codReversoNomina)
        {
            var infoReverso = await _contexto.ReversarNominaDoc_MPP.FirstOrDefaultAsync(x => x.CODREVERSONOMINA == codReversoNomina);
            return infoReverso;
        }

        /// <summary>
        /// Creates a new payroll reversal record from an existing one. The benefit, pensioner code,
        /// link number and employee are copied from the record codReversoNomina. The observation,
        /// module, current time and user come from this call, and ESTADOREVISION starts at 1 with a
        /// fixed IDMM code.
        /// </summary>
        public (decimal, decimal) DevolverNominaReverso(decimal codReversoNomina, string observacion, string modulo)
        {
            var nominaReverso = _contexto.ReversarNomina_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();
            

            decimal consecutivo = 1;
            // A consecutive key: a maximum of 40 gives 41, and an empty table gives 1.
            if (_contexto.ReversarNomina_MPP.Any()) consecutivo = _contexto.ReversarNomina_MPP.Max(x => x.CODREVERSONOMINA) + 1;

            var reversarNomina = new ReversarNomina_MPP()
            {
                CODREVERSONOMINA = consecutivo,
                CODPRESTACION = nominaReverso.CODPRESTACION,
                OBSERVACION = observacion,
                CODIGOPENSIONADO = nominaReverso.CODIGOPENSIONADO,
                NUMVINCULACION = nominaReverso.NUMVINCULACION,
                FECHAREVERSION = DateTime.Now,
                USUARIOREVERSO = Motor.Usuario,
                MODULO = modulo,
                ESTADOREVISION = 1,
                IDMM = "PPNPCP",
                CODEMPLEADO = nominaReverso.CODEMPLEADO,
            };

            _contexto.ReversarNomina_MPP.Add(reversarNomina);
            // The insert is saved right away, outside any transaction, so the new key is taken by
            // the time the caller gets it.
            _contexto.SaveChanges();

            // The tuple holds the new reversal key first, then the benefit code of the copied
            // record.
            return (consecutivo, nominaReverso.CODPRESTACION);
        }

        #endregion 
    }
}
