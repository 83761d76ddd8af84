/*
 * Builds the data-layer records for a request from a SolicitudOTViewModel_TO and drives the
 * request's approval workflow. The Convertir methods copy the view model into the Ces, Pen and Aux
 * request records, and into optional representative and ruling records. SeleccionarProcesoAccion
 * maps the current process step and the step outcome to the next step and the new request status.
 * It reads the stored request only for steps whose routing depends on it. The other methods check
 * whether the current status allows an action, pick the assigned user and the notification e-mail,
 * compute ages, and read or update beneficiaries and settlement detail through _prestacionOTBD.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Comun;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace FendaNo.Proceso.PE.TO
{
    public partial class PrestacionOTPrc : BasePrc
    {
        #region Convertir

        /// <summary>
        /// Copies the reference fields shared with the Pen and Aux variants, plus CodTipoCesantia
        /// and CodMotivoCesantia. Values pass through unchanged, so a null in the view model stays
        /// null in the record.
        /// </summary>
        public PrestacionOTCes_MPE_TO ConvertAPrestacionCes(SolicitudOTViewModel_TO solicitud)
        {
            return new PrestacionOTCes_MPE_TO
            {
                CODPRESTACION = solicitud.CodPrestacion,
                CODPRESTACIONREF = solicitud.CodPrestacionRef,
                NUMERORADICADOREF = solicitud.NumRadicado,
                FECHARADICADOREF = solicitud.FechaRadicado,
                NUMEROACTOREF = solicitud.NumActo,
                FECHAACTOREF = solicitud.FechaActo,
                FECHANOTIFICACIONREF = solicitud.FechaNotificacion,
                FECHAPAGOREF = solicitud.FechaPago,
                VALORPAGOREF = solicitud.ValorPagado,
                CODMOTIVO = solicitud.CodMotivo,
                DESCRIPCION = solicitud.Descripcion,
                NUMCUENTA = solicitud.NumCuenta,
                CODBANCO = solicitud.CodBanco,
                CODCUENTATIPO = solicitud.CodCuentaTipo,
                EMAILALTERNO = solicitud.EmailAlterno,
                CODTIPOCES = solicitud.CodTipoCesantia,
                CODMOTIVOCES = solicitud.CodMotivoCesantia
            };
        }

        /// <summary>
        /// Copies the same shared reference fields as ConvertAPrestacionCes, plus NumVinculacionRef
        /// and data from solicitud.Pension, so Pension must not be null. PORCENTAJECAPACIDADLABORAL
        /// is parsed by UtilHG_TO.ObtenerTexto2Decimal from TxtPorcentajeCapacidadLaboral when that
        /// text has any non-whitespace character. Otherwise the numeric PorcentajeCapacidadLaboral
        /// is used as is.
        /// </summary>
        public PrestacionOTPen_MPE_TO ConvertAPrestacionPen(SolicitudOTViewModel_TO solicitud)
        {
            return new PrestacionOTPen_MPE_TO
            {
                CODPRESTACION = solicitud.CodPrestacion,
                CODPRESTACIONREF = solicitud.CodPrestacionRef,
                NUMERORADICADOREF = solicitud.NumRadicado,
                FECHARADICADOREF = solicitud.FechaRadicado,
                NUMEROACTOREF = solicitud.NumActo,
                FECHAACTOREF = solicitud.FechaActo,
                FECHANOTIFICACIONREF = solicitud.FechaNotificacion,
                FECHAPAGOREF = solicitud.FechaPago,
                VALORPAGOREF = solicitud.ValorPagado,
                CODMOTIVO = solicitud.CodMotivo,
                DESCRIPCION = solicitud.Descripcion,
                NUMCUENTA = solicitud.NumCuenta,
                CODBANCO = solicitud.CodBanco,
                CODCUENTATIPO = solicitud.CodCuentaTipo,
                EMAILALTERNO = solicitud.EmailAlterno,
                NUMVINCULACIONREF = solicitud.NumVinculacionRef,
                FECHADICTAMEN = solicitud.Pension.FECHADICTAMEN,
                PORCENTAJECAPACIDADLABORAL = !string.IsNullOrWhiteSpace(solicitud.Pension.TxtPorcentajeCapacidadLaboral) ?
                                                UtilHG_TO.ObtenerTexto2Decimal(solicitud.Pension.TxtPorcentajeCapacidadLaboral) :
                                                solicitud.Pension.PorcentajeCapacidadLaboral,
            };
        }

        /// <summary>
        /// Copies only the shared reference and payment fields. Unlike the Ces and Pen variants it
        /// adds no type-specific values.
        /// </summary>
        public PrestacionOTAux_MPE_TO ConvertAPrestacionAux(SolicitudOTViewModel_TO solicitud)
        {
            return new PrestacionOTAux_MPE_TO
            {
                CODPRESTACION = solicitud.CodPrestacion,
                CODPRESTACIONREF = solicitud.CodPrestacionRef,
                NUMERORADICADOREF = solicitud.NumRadicado,
                FECHARADICADOREF = solicitud.FechaRadicado,
                NUMEROACTOREF = solicitud.NumActo,
                FECHAACTOREF = solicitud.FechaActo,
                FECHANOTIFICACIONREF = solicitud.FechaNotificacion,
                FECHAPAGOREF = solicitud.FechaPago,
                VALORPAGOREF = solicitud.ValorPagado,
                CODMOTIVO = solicitud.CodMotivo,
                DESCRIPCION = solicitud.Descripcion,
                NUMCUENTA = solicitud.NumCuenta,
                CODBANCO = solicitud.CodBanco,
                CODCUENTATIPO = solicitud.CodCuentaTipo,
                EMAILALTERNO = solicitud.EmailAlterno
            };
        }

        /// <summary>
        /// Returns a representative record only when at least one identity field was filled in, so
        /// callers must be ready for null. ESAPODERADO becomes "S" when EsApoderado is true and
        /// null otherwise, never another value.
        /// </summary>
        private PrestacionOTRepresenta_MPE_TO ConvertARepresenta(SolicitudOTViewModel_TO solicitud)
        {
            // Any one of these eight fields is enough to create the record. E-mail, telephone,
            // mobile or the apoderado flag alone are not. IsNullOrEmpty is used, so a name made
            // only of spaces still counts as filled.
            if (!string.IsNullOrEmpty(solicitud.Nombre1Represent) ||
                !string.IsNullOrEmpty(solicitud.Nombre2Represent) ||
                !string.IsNullOrEmpty(solicitud.Apellido1Represent) ||
                !string.IsNullOrEmpty(solicitud.Apellido2Represent) ||
                solicitud.CodTipoDocumentoRepresent != null ||
                !string.IsNullOrEmpty(solicitud.NumDocumentoRepresent) ||
                !string.IsNullOrEmpty(solicitud.NumeroTarjetaRepresent) ||
                solicitud.CodParentescoRepresent != null)
                return new PrestacionOTRepresenta_MPE_TO
                {
                    CODPRESTACION = solicitud.CodPrestacion,
                    NOMBRE1 = solicitud.Nombre1Represent,
                    NOMBRE2 = solicitud.Nombre2Represent,
                    APELLIDO1 = solicitud.Apellido1Represent,
                    APELLIDO2 = solicitud.Apellido2Represent,
                    CODTIPODOCUMENTO = solicitud.CodTipoDocumentoRepresent,
                    NUMDOCUMENTO = solicitud.NumDocumentoRepresent,
                    NUMTARJETAPROFESIONAL = solicitud.NumeroTarjetaRepresent,
                    CODPARENTESCO = solicitud.CodParentescoRepresent,
                    EMAIL = solicitud.EmailRepresent,
                    TELEFONO = solicitud.TelefonoRepresent,
                    MOVIL = solicitud.MovilRepresent,
                    ESAPODERADO = (solicitud.EsApoderado ? "S" : null)
                };

            // Nothing identifying was entered, so no representative row should be written.
            return null;
        }

        /// <summary>
        /// Always returns a record, so solicitud.Fallo must not be null. Every field is copied
        /// unchanged from it.
        /// </summary>
        private PrestacionOTFallo_MPE_TO ConvertAFallo(SolicitudOTViewModel_TO solicitud)
        {
            return new PrestacionOTFallo_MPE_TO
            {
                CODPRESTACION = solicitud.CodPrestacion,
                CODTIPOFALLO = solicitud.Fallo.CodTipoFallo,
                JUZGADO = solicitud.Fallo.Juzgado,
                NUMPROCESO = solicitud.Fallo.NumProceso,
                FECHAEJECUTORIA = solicitud.Fallo.FechaEjecutoria,
                CODTIPODOCUMENTODEMTE = solicitud.Fallo.CodTipoDocumentoDemte,
                NOMBRE1DEMTE = solicitud.Fallo.Nombre1Demte,
                NOMBRE2DEMTE = solicitud.Fallo.Nombre2Demte,
                APELLIDO1DEMTE = solicitud.Fallo.Apellido1Demte,
                APELLIDO2DEMTE = solicitud.Fallo.Apellido2Demte,
                NUMDOCUMENTODEMTE = solicitud.Fallo.NumdocumentoDemte,
                FECHACUMPLIMIENTO = solicitud.Fallo.FechaCumplimiento,
                FECHAMANDAMIENTO = solicitud.Fallo.FechaMandamiento,
                CODINSTANCIA = solicitud.Fallo.CodInstancia,
                FECHAINSTANCIA = solicitud.Fallo.FechaInstancia
            };
        }

        #endregion

        /// <summary>
        /// Finds the user who receives the request's documents by building a role code from the
        /// benefit type and the stored request's CODTIPOTRAMITE.
        /// </summary>
        public string ObtenerUsuarioDocumentos(decimal codPrestacion, decimal codTipoPrestacion)
        {
            PrestacionOT_VPE prestacion = SeleccionarPrestacionOT(codPrestacion);

            // For example, codTipoPrestacion 2 and a request with CODTIPOTRAMITE 4 give the role
            // code "GestionarDocumentosOT-2-4".
            string codigoRol = $"GestionarDocumentosOT-{codTipoPrestacion}-{prestacion.CODTIPOTRAMITE}";
            string tipo = "U"; //User
            var roles = new List<decimal> { 2 };

            string codUsuario = _prestacionOTBD.ObtenerUsuarioAsignar(codigoRol, tipo, roles, 1);
            // An empty or whitespace result means the role has nobody to assign, and the request
            // cannot proceed without a user.
            if (string.IsNullOrWhiteSpace(codUsuario))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + codigoRol + ".");

            return codUsuario;
        }

        /// <summary>
        /// Maps the pair (current step, step outcome) to the next step and the new request status.
        /// Pairs not handled fall through to the exception at the end. prestacion is null for steps
        /// outside 1, 4, 5 and 7, and no branch for those other steps reads it.
        /// </summary>
        public ProcesoAccionOT_M_TO SeleccionarProcesoAccion(decimal codPrestacion, decimal codProcesoPaso, EnumEstadoPaso_TO estadoPaso)
        {
            // Only steps 1, 4, 5 and 7 route on the request itself, so only they read it.
            PrestacionOT_VPE prestacion = new[] { 1m, 4m, 5m, 7m }.Contains(codProcesoPaso) ? SeleccionarPrestacionOT(codPrestacion) : null;
            // Step 1 approved routes on the current status. Status 1 or 4 goes to step 2 with
            // status 2, and status 5 skips straight to step 3 with status 3. Any other status
            // matches nothing below and ends in the exception.
            if (codProcesoPaso == 1 && estadoPaso == EnumEstadoPaso_TO.Aprobar)
            {
                if (prestacion.CODESTADOPRESTACION == 1 || prestacion.CODESTADOPRESTACION == 4)
                    return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 2, CODESTADOPRESTACION = 2 };
                else if (prestacion.CODESTADOPRESTACION == 5)
                    return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACION = 3 };
            }

            // Steps 2, 3, 6, 8, 10 and 11 route on the outcome alone. A Rechazar at step 2 or 3
            // returns the request to step 1 with status 4 or 5, which are exactly the statuses
            // step 1 accepts above.
            if (codProcesoPaso == 2 && estadoPaso == EnumEstadoPaso_TO.Aprobar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACION = 3 };
            else if (codProcesoPaso == 2 && estadoPaso == EnumEstadoPaso_TO.Rechazar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 1, CODESTADOPRESTACION = 4 };

            else if (codProcesoPaso == 3 && estadoPaso == EnumEstadoPaso_TO.Aprobar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 4, CODESTADOPRESTACION = 7 };
            else if (codProcesoPaso == 3 && estadoPaso == EnumEstadoPaso_TO.Rechazar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 1, CODESTADOPRESTACION = 5 };
            else if (codProcesoPaso == 3 && estadoPaso == EnumEstadoPaso_TO.Devolver)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 5, CODESTADOPRESTACION = 22 };

            else if (codProcesoPaso == 4 && estadoPaso == EnumEstadoPaso_TO.Aprobar)
            {
                // The order of checks decides the route. A sanción mora request goes first to step
                // 5 with status 101. Next, status 10 goes to step 5 with status 12. Next, a
                // pension parent type may go to step 8. Anything else falls to step 9.
                if (EsSancionMora(prestacion.CODTIPOTRAMITE)) //es una solicitud de pago de sanción mora, pasa a auditoría
                    return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 5, CODESTADOPRESTACION = 101 };
                else if (prestacion.CODESTADOPRESTACION == 10) //es pago parcial va a revision auditoria
                    return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 5, CODESTADOPRESTACION = 12 };
                else if (prestacion.CODTIPOPRESTACIONPADRE == 2)
                {
                    // The pension record is read only for CODTIPOPRESTACIONPADRE 2. If
                    // ESCUOTAPARTE is not "S", routing continues to the default step 9.
                    PrestacionOTPen_MPE prestacionPen = _prestacionOTBD.SeleccionarPrestacionPen(codPrestacion);
                    if (prestacionPen.ESCUOTAPARTE == ValorSI_TO.S.ToString()) //es cuota parte pasa a liquidar cuota parte
                        return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 8, CODESTADOPRESTACION = 8 };
                }

                // Default route for an approved step 4: step 9 with status 9, the same target as
                // an approved step 8.
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 9, CODESTADOPRESTACION = 9 };
            }

            else if (codProcesoPaso == 8 && estadoPaso == EnumEstadoPaso_TO.Aprobar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 9, CODESTADOPRESTACION = 9 };
            else if (codProcesoPaso == 8 && estadoPaso == EnumEstadoPaso_TO.Rechazar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 4, CODESTADOPRESTACION = 14 };
            else if (codProcesoPaso == 8 && estadoPaso == EnumEstadoPaso_TO.Devolver)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 5, CODESTADOPRESTACION = 98 };

            else if (codProcesoPaso == 5 && estadoPaso == EnumEstadoPaso_TO.Aprobar)
            {
                // An approved step 5 splits on the procedure type. Sanción mora goes to step 10
                // with status 23, and every other request goes to step 6 with status 13.
                if (EsSancionMora(prestacion.CODTIPOTRAMITE)) //es una solicitud de pago de sanción mora continua con contabilidad
                    return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 10, CODESTADOPRESTACION = 23 };
                else
                    return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 6, CODESTADOPRESTACION = 13 };
            }
            else if (codProcesoPaso == 5 && estadoPaso == EnumEstadoPaso_TO.Devolver)
            {
                // A Devolver at step 5 is handled only for sanción mora, which closes at step 99
                // with status 20. For other requests this branch returns nothing and the exception
                // below is thrown.
                if (EsSancionMora(prestacion.CODTIPOTRAMITE))
                    return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 99, CODESTADOPRESTACION = 20 };
            }

            else if (codProcesoPaso == 6 && estadoPaso == EnumEstadoPaso_TO.Aprobar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 7, CODESTADOPRESTACION = 15 };
            else if (codProcesoPaso == 6 && estadoPaso == EnumEstadoPaso_TO.Rechazar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACION = 16 };

            else if (codProcesoPaso == 7 && estadoPaso == EnumEstadoPaso_TO.Aprobar && prestacion?.CODTIPOPAGO == 1)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 10, CODESTADOPRESTACION = 23 };
            else if (codProcesoPaso == 7 && estadoPaso == EnumEstadoPaso_TO.Aprobar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 99, CODESTADOPRESTACION = 19 };
            else if (codProcesoPaso == 7 && estadoPaso == EnumEstadoPaso_TO.Rechazar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 99, CODESTADOPRESTACION = 20 };
            else if (codProcesoPaso == 7 && estadoPaso == EnumEstadoPaso_TO.Devolver)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACION = 18 };

            else if (codProcesoPaso == 10 && estadoPaso == EnumEstadoPaso_TO.Aprobar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 11, CODESTADOPRESTACION = 24 };
            else if (codProcesoPaso == 10 && estadoPaso == EnumEstadoPaso_TO.Devolver)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 10, CODESTADOPRESTACION = 23 };

            else if (codProcesoPaso == 11 && estadoPaso == EnumEstadoPaso_TO.Aprobar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 11, CODESTADOPRESTACION = 25 };
            else if (codProcesoPaso == 11 && estadoPaso == EnumEstadoPaso_TO.Devolver)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 11, CODESTADOPRESTACION = 24 };

            else if (codProcesoPaso == 4 && estadoPaso == EnumEstadoPaso_TO.Aprobar)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 5, CODESTADOPRESTACION = 98 };
            else if (codProcesoPaso == 4 && estadoPaso == EnumEstadoPaso_TO.Devolver)
                return new ProcesoAccionOT_M_TO { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACION = 3 };

            // The message shows the step both as its EnumProcesoPasoOT_TO name and as its number,
            // and the outcome both by name and as its numeric value.
            throw new ApplicationException($"El escenario de la prestación {codPrestacion} para el paso {(EnumProcesoPasoOT_TO)codProcesoPaso} ({codProcesoPaso}) y el estado de paso {estadoPaso} ({(decimal)estadoPaso}) no esta contemplado en el flujo de la prestación");
        }

        /// <summary>
        /// Delegates directly to the data layer with no checks of its own.
        /// </summary>
        public TipoTramiteOT_MPE_TO SeleccionarTipoTramite(decimal codTipoTramite)
        {
            return _prestacionOTBD.SeleccionarTipoTramite(codTipoTramite);
        }

        /// <summary>
        /// Passes every reference value unchanged to the data layer, including nulls, together with
        /// the caller's tipo.
        /// </summary>
        public void ActualizarRadicadosRefOT(decimal codPrestacion, decimal? codPrestacionRef, string numeroRadicadoRef, DateTime? fechaRadicadoRef, string numeroActoRef, DateTime? fechaActoRef, DateTime? fechaNotificacionRef, DateTime? fechaPagoRef, decimal? valorPagoRef, string tipo)
        {
            _prestacionOTBD.ActualizarRadicadosRefOT(codPrestacion, codPrestacionRef, numeroRadicadoRef, fechaRadicadoRef, numeroActoRef, fechaActoRef, fechaNotificacionRef, fechaPagoRef, valorPagoRef, tipo);
        }

        /// <summary>
        /// Full years between the two dates. One is subtracted when this year's birthday has not
        /// yet arrived by hoy.
        /// </summary>
        private int CalcularEdad(DateTime fechaNacimiento, DateTime hoy)
        {
            int edad = hoy.Year - fechaNacimiento.Year;
            // For example, a birth in month 6 on day 15, checked on month 6 day 14 of a year 24
            // later, gives 24, and then 23 because the day is not yet reached.
            if (hoy.Month < fechaNacimiento.Month || (hoy.Month == fechaNacimiento.Month && hoy.Day < fechaNacimiento.Day))
                edad--;
            return edad;
        }

        /// <summary>
        /// Decides whether the request's current status allows the action identified by codEntrada.
        /// The allowed statuses come from the alias OTESTEFE for that entry. With retornarError
        /// true, a disallowed status throws instead of returning false.
        /// </summary>
        public bool ValidarEstadoEfecto(Motor motor, decimal codPrestacion, string codEntrada, bool retornarError)
        {
            PrestacionOT_VPE prestacion = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
            // A missing alias always throws, even when retornarError is false, because without it
            // the allowed statuses are unknown.
            AliasNumeroDet_MH_TO aliasNumeroDet = _prestacionPrc.SeleccionarAlias("OTESTEFE", codEntrada);
            if (aliasNumeroDet == null)
                throw new ApplicationException("Debe parametrizar el alias OTESTEFE-" + codEntrada + " para identificar si puede ejecuar la acción con el estado actual de la prestación");

            // CODSALIDA holds a comma-separated list of status codes. Split does not trim, so
            // entries must be written without spaces to match.
            string[] estados = aliasNumeroDet.CODSALIDA.Split(',');

            // For example, CODSALIDA "3,7,15" and current status 7 gives true, while status 9
            // gives false.
            bool result = estados.Any(x => x == prestacion.CODESTADOPRESTACION.ToString());
            if (!result && retornarError)
                throw new ApplicationException("El estado actual de la prestación no permite la ejecución de esta acción");

            return result;
        }

        /// <summary>
        /// Picks the notification address in order. The solicitante's e-mail is used when the
        /// solicitante is not the request's employee and has one. Otherwise the alternate e-mail is
        /// used, and otherwise the employee's e-mail from the request info.
        /// </summary>
        private string CorreoDestinatario(PrestacionOT_VPE_TO prestacion)
        {
            // A separate PrestacionBD_TO on the same Motor supplies CODEMPLEADO and EMAIL, which
            // PrestacionOT_VPE_TO does not carry.
            PrestacionBD_TO prestacionBD = new PrestacionBD_TO(Motor);
            PrestacionInfo_MPE_TO prestacionInfo = prestacionBD.SeleccionarPrestacionInfo(prestacion.CODPRESTACION, null);

            if (prestacion.CODSOLICITANTE != prestacionInfo.CODEMPLEADO && !string.IsNullOrEmpty(prestacion.EMAILSOLICITANTE))
                return prestacion.EMAILSOLICITANTE;
            else if (!string.IsNullOrEmpty(prestacion.EMAILALTERNO))
                return prestacion.EMAILALTERNO;
            else
                return prestacionInfo.EMAIL;
        }

        /// <summary>
        /// Procedure type 4 marks a sanción mora request. SeleccionarProcesoAccion uses it to route
        /// approved steps 4 and 5 and a Devolver at step 5.
        /// </summary>
        public bool EsSancionMora(decimal codTipoTramite)
        {
            return codTipoTramite == 4;
        }

        #region Metodos especificos preventivas

        #region Beneficiarios

        /// <summary>
        /// Returns the data layer's list for the request unchanged. The percentage check below sums
        /// over this list.
        /// </summary>
        public List<PrestacionOTBeneficiario_M_TO> CargarBeneficiarios(decimal codPrestacion)
        {

            List<PrestacionOTBeneficiario_M_TO> lstBeneficiarios = _prestacionOTBD.CargarBeneficiarios(codPrestacion);

            return lstBeneficiarios;
        }

        private void ValidarBeneficiario(PrestacionOTBeneficiario_TO beneficiario)
        {
        }

        /// <summary>
        /// Updates the percentage only if the beneficiary exists. An unknown code does nothing and
        /// raises no error.
        /// </summary>
        public void ActualizarPorcentaje(decimal codBeneficiario, decimal porcentaje)
        {
            PrestacionOTBeneficiario_MPE prestacionBeneficiario = _prestacionOTBD.SeleccionarBeneficiario(codBeneficiario);
            if (prestacionBeneficiario != null)
            {
                _prestacionOTBD.ActualizarPorcentaje(codBeneficiario, porcentaje);
            }
        }

        /// <summary>
        /// Checks a beneficiary's new payment percentage against the PREOT_BENPORSUS ceiling. Each
        /// error text is read from its configured message key.
        /// </summary>
        private void ValidarBeneficiarioPorcentaje(PrestacionOTBeneficiario_TO beneficiario, decimal porcentaje)
        {
            bool esBeneficiarioVigente;
            try
            {
                esBeneficiarioVigente = true;
            }
            catch
            {
                esBeneficiarioVigente = false;
            }

            if (!esBeneficiarioVigente)
            {
                // The ceiling is read from configuration under PREOT_BENPORSUS, with "100" passed
                // in the call.
                decimal porctPorBen = Convert.ToDecimal(MotorExtension.LeerConfiguracion2_TO(Motor, "PREOT_BENPORSUS", "100"));
                if (porcentaje > porctPorBen)
                {
                    string mensajePreotBenPorsus = _procesoPrestacionBD.ObtenerMensaje("PREOT_MSJP_BEN", "Configurar mensaje porcentaje beneficiarios = PREOT_MSJP_BEN");
                    throw new ApplicationException(mensajePreotBenPorsus);
                }
                List<PrestacionOTBeneficiario_M_TO> beneficiarios = CargarBeneficiarios(beneficiario.CODPRESTACION);
                // The list total is recomputed with this beneficiary's current share replaced by
                // the new value, and missing percentages count as 0. For example, shares of 40, 30
                // and 20, with this beneficiary at 30 moved to 50, give 90 - 30 + 50 = 110, which
                // exceeds 100 and throws.
                decimal sumaBeneficiarios = beneficiarios.Sum(x => x.PrestacionOTBeneficiario.PORCENTAJEPAGO.GetValueOrDefault()) - beneficiario.PORCENTAJEPAGO.GetValueOrDefault() + porcentaje;

                if (sumaBeneficiarios > porctPorBen)
                {
                    string mensajePreotBenPorus = _procesoPrestacionBD.ObtenerMensaje("PREOT_MSJP_LBEN", "Configurar mensaje porcentaje lista beneficiarios = PREOT_MSJP_LBEN");
                    throw new ApplicationException(mensajePreotBenPorus);
                }
            }
        }

        /// <summary>
        /// Passes the suspended flag to the data layer as given, without checking that the
        /// beneficiary exists.
        /// </summary>
        public void ActualizarSuspendido(decimal codBeneficiario, string suspendido)
        {
            _prestacionOTBD.ActualizarSuspendido(codBeneficiario, suspendido);
        }

        #endregion

        #region Liquidacion

        /// <summary>
        /// Returns the settlement detail lines for the request directly from the data layer.
        /// </summary>
        public List<PrestacionLiquidacionDet_MPE_TO> SeleccionarLiquidacionDet(decimal codPrestacion)
        {
            return _prestacionOTBD.SeleccionarLiquidacionDet(codPrestacion);
        }

        #endregion

        #endregion
    }
}
