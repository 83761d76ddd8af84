/*
 * Runs the life cycle of a pension benefit request: it decides the pension type, validates and
 * creates the request, builds the step-by-step view of its progress, and handles withdrawal. Most
 * public methods first resolve a database connection string from the employee's latest entity and
 * pass it to the data and message calls that need it. The create path runs in order: type
 * selection, ValidarCrearProcesoPrestacion, then the first flow step from SeleccionarProcesoPasos,
 * and finally PrestacionPrc.CrearPrestacionPension. SeleccionarProcesoAccion is a fixed table that
 * maps the current step and its outcome to the next step and the new benefit state, without saving
 * anything.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP;
using FendaNo.Modelo.PP.TO;
using FendaNo.Proceso.HG;
using FendaNo.Proceso.PP.TO;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Proceso.HG.TO;
namespace FendaNo.Proceso.PE.TO
{
    /// <summary>
    /// Coordinates the data-access and process classes below. Every collaborator is built on the
    /// same Motor that was given to the base class.
    /// </summary>
    public class ProcesoPrestacionPensionPrc : BasePrc
    {
        /// <summary>
        /// Data access for process steps, flow definitions, state names, open requests and the
        /// entity lookup by document number.
        /// </summary>
        private readonly ProcesoPrestacionPensionBD_TO _procesoPrestacionPensionBD;
        private readonly ProcesoPrestacionBD_TO _procesoPrestacionBD;
        /// <summary>
        /// Gives the entity and connection-string lookup, pension type and procedure lookups,
        /// validations, day counting and withdrawal updates.
        /// </summary>
        private readonly PrestacionPensionPrc _prestacionPensionPrc;
        private readonly CertificacionPrc _certificacionPrc;
        /// <summary>
        /// Used only to load the act detail list for steps whose state matches the configured act
        /// state.
        /// </summary>
        private readonly PensionActoPrc _pensionActoPrc;

        /// <summary>
        /// All collaborators are created eagerly here. PrestacionPrc is not kept as a field; each
        /// method that needs it builds a new instance.
        /// </summary>
        public ProcesoPrestacionPensionPrc(Motor motor) : base(motor)
        {
            _procesoPrestacionPensionBD = new ProcesoPrestacionPensionBD_TO(Motor);
            _procesoPrestacionBD = new ProcesoPrestacionBD_TO(Motor);
            _prestacionPensionPrc = new PrestacionPensionPrc(Motor);
            _certificacionPrc = new CertificacionPrc(Motor);
            _pensionActoPrc = new PensionActoPrc(Motor);
        }


        /// <summary>
        /// Crear proceso de prestación
        /// </summary>
        public object CrearProcesoPrestacion(CrearPensionViewModel_TO crearViewModel, UsuarioExterno_M_TO usuarioExterno = null)
        {
            /*
             * 1. Validar 
             * 2. Flujo de pasos.
             * 3. Crear.
             * 
             */
            var filtro = new List<decimal> { crearViewModel.CodEmpleado.Value };
            // Uses the entity the employee last belonged to, so the connection string matches that
            // entity's database.
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(filtro);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);
            // The incoming CodTipoPension is always overwritten here. For an internal user "I"
            // gives 92 and any other value, null included, gives 91. For an external user only "I"
            // (92) and "F" (93) are accepted, and any other value stops creation.
            if(usuarioExterno == null)
            {
                if (crearViewModel.MotivoUsuarioExterno == "I")
                    crearViewModel.CodTipoPension = 92; // INVALIDEZ
                else
                    crearViewModel.CodTipoPension = 91;//SUSTITUCION.
            }
            else
            {
                if (crearViewModel.MotivoUsuarioExterno == "I")
                    crearViewModel.CodTipoPension = 92; // INVALIDEZ
                else if (crearViewModel.MotivoUsuarioExterno == "F")
                    crearViewModel.CodTipoPension = 93; // SOBREVIVENCIA
                else
                    throw new ApplicationException("No fue posible identificar la categoria de la pensión");
            }
            // Must run after the type is chosen, because validation looks up the pension type from
            // CodTipoPension.
            ValidarCrearProcesoPrestacion(crearViewModel, usuarioExterno != null);
           
            // SeleccionarProcesoPasos throws when no flow exists, so the list here is never empty
            // and FirstOrDefault after ordering by ORDEN always finds the starting step.
            var procesoPasosFlujo = SeleccionarProcesoPasos();
            var codProcesoPasoPensionInicial = procesoPasosFlujo.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASOPENSION;

            decimal codEntidadVinculacion;
            decimal codTipoSolicitante;
            string nombreSolicitante;
            string emailSolicitante = null;

            // The requester data comes from the external account when there is one; otherwise the
            // employee is the requester and no email is sent.
            if (usuarioExterno != null)
            {
                // A null UsuarioExternoEmpleado makes the comparison false, so such a user is
                // treated as requester type 4, the same as any non-affiliate.
                if (usuarioExterno.UsuarioExternoEmpleado?.CODTIPOUSUARIOEXTERNO == 1) //Afiliado
                    codTipoSolicitante = 2;
                else
                    codTipoSolicitante = 4;

                var data = usuarioExterno.UsuarioExterno;
                // A document number that is not numeric gives 0 as the link code. For example
                // "80123456" gives 80123456, while "AB12" gives 0.
                codEntidadVinculacion = (Validar_TO.EsNumero(data.NUMERODOCUMENTO)) ? Convert.ToDecimal(data.NUMERODOCUMENTO) : 0;
                // Missing middle parts leave doubled spaces that the Replace collapses. For
                // example NOMBRE2 empty gives "Ana  Ruiz Paz", which becomes "Ana Ruiz Paz".
                nombreSolicitante = $"{data.NOMBRE1} {data.NOMBRE2} {data.APELLIDO1} {data.APELLIDO2}".Trim().Replace("  "," ");
                emailSolicitante = data.EMAIL;
            }
            else
            {
                codTipoSolicitante = 1; //empleado.
                codEntidadVinculacion = crearViewModel.CodEmpleado.Value;
                // For internal requests the name is read from the employee's own entity database
                // through cadenaConexion.
                nombreSolicitante = _procesoPrestacionBD.ObtenerSolicitante(crearViewModel.CodEmpleado, cadenaConexion);
            }
            PrestacionPrc prestacionPrc = new PrestacionPrc(Motor);
            // The result is passed straight back as object, so callers get whatever PrestacionPrc
            // returns for the new benefit.
            var resultado = prestacionPrc.CrearPrestacionPension(crearViewModel.CodTipoPension, crearViewModel.CodTipoTramitePension, crearViewModel.CodEntidad, crearViewModel.CodEmpleado, codProcesoPasoPensionInicial, codEntidadVinculacion, nombreSolicitante, codTipoSolicitante, emailSolicitante, crearViewModel.Edad, crearViewModel.SemanasCotizadas, crearViewModel.DiasCotizados, crearViewModel.DiasAus, crearViewModel.EsSolicitudSustitucion, cadenaConexion);
            return resultado;

        }

        /// <summary>
        /// Throws ApplicationException on the first rule that fails, in this order: creation
        /// enabled, no open request of the same procedure, allowed pension type, external-user
        /// scope, and certification. It recomputes the connection string from the employee instead
        /// of receiving it.
        /// </summary>
        private void ValidarCrearProcesoPrestacion(CrearPensionViewModel_TO crearViewModel, bool esUsuarioExterno)
        {
            PrestacionPrc prestacionPrc = new PrestacionPrc(Motor);

            var filtro = new List<decimal> { crearViewModel.CodEmpleado.Value };
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(filtro);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);
            // HabilitadoCrear
            var habilitarCrear = Motor.LeerConfiguracion_TO(6444, "N", cadenaConexion);

            // Only the exact value "S" enables creation. The default "N" and any other value block
            // it.
            if (habilitarCrear != "S") throw new ApplicationException("Esta deshabilitada la opción de crear un nuevo proceso");

            // HabilitadoNuevoProceso
            var existeSolicitudPrestacionEnCurso = _procesoPrestacionPensionBD.ExisteSolicitudPrestacionEnCurso(crearViewModel.CodEmpleado.Value, crearViewModel.CodTipoTramitePension);
            // The check is per employee and procedure type, so an open request of another
            // procedure does not block this one.
            if (existeSolicitudPrestacionEnCurso) throw new ApplicationException("El empleado ya tiene en curso una solicitud de este tipo de pension");


            // HabilitarTipoPension - Valida que la pension este permitida para el tipo de tramite
            var tipoPension = _prestacionPensionPrc.SeleccionarTipoPension(crearViewModel.CodTipoPension);

            // The allowed-type check applies only when this setting is "S".
            if(Motor.LeerConfiguracion2("PREPEN_VALTIPOPENINV", "N") == "S")
            {
                // The setting is a comma-separated list of numeric codes with no spaces expected.
                // An entry that is not numeric makes decimal.Parse throw.
                var tiposValidosGALBEDEX = Motor.LeerConfiguracion2("PREPEN_TIPOPENINV_GALBEDEX", "92,10,11").Split(',').Select(decimal.Parse).ToList();
                // A request whose motive is "I" passes even if its type is not in the list. Any
                // other motive needs the type code to appear in the list.
                if(!tiposValidosGALBEDEX.Contains(tipoPension.CODTIPOPENSION) && crearViewModel.MotivoUsuarioExterno != "I")
                {
                    
                    throw new ApplicationException(prestacionPrc.ObtenerMensaje("VALTIPOPENINV", cadenaConexion, ""));
                }
            }

            // Preguntas para invalidez
            var esInvalidez = tipoPension.CODCATEGORIAPENSION == 2 || tipoPension.CODCATEGORIAPENSION == 3;
            // External users may only create requests for employees with an inactive link, unless
            // the pension category is 2 or 3.
            var tieneVinculacionInactiva = _procesoPrestacionBD.TieneVinculacionInactiva(crearViewModel.CodEmpleado.Value, cadenaConexion);
            if (esUsuarioExterno && !tieneVinculacionInactiva && !esInvalidez)
                throw new ApplicationException("Un usuario externo solo puede gestionar procesos de docentes inactivos");


            // Substitution requests skip the certificate rule. All others need at least one
            // certification in state 2, and an empty list fails with the configured PECERFIN
            // message.
            var requiereCertificado = !crearViewModel.EsSolicitudSustitucion;
            if(requiereCertificado)
            {
                var lstCertificacion = _certificacionPrc.SeleccionarXEmpleado(crearViewModel.CodEmpleado.Value);
                if (!lstCertificacion.Any(x => x.CODESTADOCERTIFICACION == 2)) throw new ApplicationException(prestacionPrc.ObtenerMensaje("PECERFIN", cadenaConexion, ""));
            }
        }



        /// <summary>
        /// Returns the configured flow steps and never returns null or an empty list. Callers such
        /// as CrearProcesoPrestacion and CargarProcesoPension depend on that.
        /// </summary>
        public List<ProcesoPasoPension_MPE> SeleccionarProcesoPasos()
        {
            var resultado =  _procesoPrestacionPensionBD.SeleccionarProcesoPasos();

            if (resultado == null || resultado.Count == 0) throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");

            return resultado;
        }

        /// <summary>
        /// Fills Procesos on the same filter object it receives and returns that object. The
        /// external user, if any, is passed on to the query.
        /// </summary>
        public ProcesoPrestacionPensionFiltroViewModel_TO CargarProcesoPrestacionFiltro(ProcesoPrestacionPensionFiltroViewModel_TO procesoPrestacionFiltro, UsuarioExterno_M_TO usuarioExterno = null)
        {
            procesoPrestacionFiltro.Procesos = _procesoPrestacionPensionBD.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro.CodTipoTramite, procesoPrestacionFiltro.CodTipoDocumento, procesoPrestacionFiltro.NumeroDocumento,usuarioExterno);
            return procesoPrestacionFiltro;
        }

        /// <summary>
        /// Delegates without resolving a connection string.
        /// </summary>
        public void ValidarPrestacionPension(CrearPensionViewModel_TO crearViewModel)
        {
            _prestacionPensionPrc.ValidarPrestacionPension(crearViewModel);
        }

        /// <summary>
        /// Builds the progress table for one benefit. Steps already recorded are listed first with
        /// their date and state name. The flow steps with a higher step code than the last recorded
        /// one are then added as not yet reached. It also sets whether withdrawal is still allowed.
        /// </summary>
        public ProcesoPrestacionPensionViewModel_TO CargarProcesoPension(ProcesoPrestacionPensionViewModel_TO procesoprestacion)
        {
            // Para efectos del pase de estado necesitamos de saber el CodProcesoPrestacion
            var prestacionPension = new Modelo.PE.Prestacion_MPE();
            PrestacionPrc prestacionPrc = new PrestacionPrc(Motor);
            // The benefit record gives CODEMPLEADO, which is needed to resolve the entity
            // connection string.
            prestacionPension = prestacionPrc.Seleccionar(procesoprestacion.CodPrestacion);
            procesoprestacion.InformacionGeneral = prestacionPrc.CargarInformacionGeneral(procesoprestacion.CodPrestacion);
            var filtro = new List<decimal> { prestacionPension.CODEMPLEADO };
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(filtro);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);
            // Se construye la tabla resultado con los datos del procesoPasoPrestacion si existe o no el dato.
            // Como es un proceso difuso no se sabe con exactitud cuales pasos se realiza por diferentes cosas, asi que toca validar pasos.

            var procesoPasosFlujo = SeleccionarProcesoPasos();
            var procesoPasoPensionPrestaciones = SeleccionarProcesoPrestacion(prestacionPension.CODPRESTACION);
            var procesoPrestacionPensionMD = new List<ProcesoPasoPensionMD_TO>();
            ProcesoPasoPensionMD_TO procesoPasoPensionMD;
            // The state code that marks the act stage is configurable and defaults to 15.
            var codEstadoProcesoActo = Convert.ToDecimal(Motor.LeerConfiguracion2("PEN_ESTPROACT", "15"));
            // Records are listed in the order of their own record code, not the flow ORDEN, so
            // repeated or returned steps appear in the order they happened.
            foreach (var tbl in procesoPasoPensionPrestaciones.OrderBy(x=>x.CODPROCESOPRESTACIONPENSION))
            {
                // Each recorded step is matched to its flow definition by step code for the name,
                // description and responsible party.
                var paso = procesoPasosFlujo.FirstOrDefault(x => x.CODPROCESOPASOPENSION == tbl.CODPROCESOPASOPENSION);
                // Runs one state lookup per record.
                var estadoPrestacionPension = _procesoPrestacionPensionBD.SeleccionarEstadoPension(tbl.CODESTADOPRESTACIONPENSION).ESTADOPRESTACIONPENSION;

                procesoPasoPensionMD = new ProcesoPasoPensionMD_TO
                {
                    CodProcesoPaso = tbl.CODPROCESOPASOPENSION,
                    ProcesoPaso = paso.PROCESOPASOPENSION,
                    Descripcion = paso.DESCRIPCION,
                    CodResponsable = paso.CODRESPONSABLE,
                    Existe = true,
                    Fecha = tbl.FECHA.ToShortDateString(),
                    CodProcesoPrestacion = tbl.CODPROCESOPRESTACIONPENSION,
                    CodEstadoPaso = tbl.CODESTADOPASO,
                    EstadoPrestacion = estadoPrestacionPension
                };
                procesoPasoPensionMD.EsEstadoProcesoActo = false;
                // Only records in the act state carry the act detail list. Every other record
                // keeps EsEstadoProcesoActo false.
                if (tbl.CODESTADOPRESTACIONPENSION == codEstadoProcesoActo)
                {
                    procesoPasoPensionMD.EsEstadoProcesoActo = true;
                    procesoPasoPensionMD.PensionActoDetLista = _pensionActoPrc.SeleccionarPensionActoDetListaXProceso(prestacionPension.CODPRESTACION, tbl.CODPROCESOPRESTACIONPENSION, tbl.CODESTADOPRESTACIONPENSION, cadenaConexion);
                }


                procesoPrestacionPensionMD.Add(procesoPasoPensionMD);
            }

            // Validar si persiten pasos que existen en el flujo y que no hayan llegado. esto es para las prestaciones que no han terminado de forzar el siguiente paso
            var ultimoPasoExistente = procesoPasoPensionPrestaciones.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault();
            if (procesoPasosFlujo.Any(x => x.CODPROCESOPASOPENSION > ultimoPasoExistente.CODPROCESOPASOPENSION))
            {
                // Pending steps are ordered by ORDEN and have no record code or step state. For
                // example, if the last record is at step 3 and the flow has steps 1 to 7, then
                // steps 4, 5, 6 and 7 are added with Existe false.
                foreach (var paso in procesoPasosFlujo.Where(x => x.CODPROCESOPASOPENSION > ultimoPasoExistente.CODPROCESOPASOPENSION).OrderBy(x=>x.ORDEN))
                {
                    procesoPrestacionPensionMD.Add(new ProcesoPasoPensionMD_TO
                    {
                        CodProcesoPaso = paso.CODPROCESOPASOPENSION,
                        ProcesoPaso = paso.PROCESOPASOPENSION,
                        Descripcion = paso.DESCRIPCION,
                        CodResponsable = paso.CODRESPONSABLE,
                        Existe = false,
                        CodProcesoPrestacion = null,
                        CodEstadoPaso = null
                    });
                }
            }
            procesoprestacion.ProcesoPasos = procesoPrestacionPensionMD;

            // Cuando el proceso ya termino alguno de los estados finales no se permite desistir
            procesoprestacion.PuedeDesistir = _prestacionPensionPrc.ValidarEstadoEfecto(procesoprestacion.CodPrestacion, "DESISTIR");

            return procesoprestacion;
        }

        public List<ProcesoPrestacionPension_MPE> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            return _procesoPrestacionPensionBD.SeleccionarProcesoPrestacion(codPrestacion);
        }
        /// <summary>
        /// Prepares the withdrawal confirmation text from the configured DESISPEN message. When
        /// that message is missing, the fallback text "Configurar mensaje" is used.
        /// </summary>
        public DesistirPensionViewModel_TO CargarDesistir(decimal codPrestacion)
        {
            PrestacionPrc prestacionPrc = new PrestacionPrc(Motor);
            var desistirViewModel = new DesistirPensionViewModel_TO();
            desistirViewModel.CodPrestacion = codPrestacion;
            var prestacionPension = _prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
            var prestacionInfo = _prestacionPensionPrc.SeleccionarPrestacionInfo(codPrestacion);
            var filtro = new List<decimal> { prestacionInfo.CODEMPLEADO };
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(filtro);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);

            // The pension type name replaces the {TIPOPENSION} placeholder.
            var tipoPension = _prestacionPensionPrc.SeleccionarTipoPension(prestacionPension.CODTIPOPENSION).TIPOPENSION.ToString();
            var mensaje = prestacionPrc.ObtenerMensaje("DESISPEN", cadenaConexion, "Configurar mensaje");
            // An empty or blank filing number falls back to the benefit code. For example, with no
            // filing number and code 501, both {NUMERORADICADO} and {CODPRESTACION} become "501".
            desistirViewModel.DesistirParte1 = mensaje.Replace("{TIPOPENSION}", tipoPension).Replace("{NUMERORADICADO}", !string.IsNullOrWhiteSpace(prestacionPension.NUMERORADICADO) ?
                                                                prestacionPension.NUMERORADICADO : prestacionPension.CODPRESTACION.ToString()).Replace("{CODPRESTACION}", prestacionPension.CODPRESTACION.ToString());
            return desistirViewModel;
        }

        /// <summary>
        /// Writes the withdrawal reason and observation after checking the current state.
        /// </summary>
        public void Desistir(DesistirPensionViewModel_TO desistirModelo)
        {
            // Validaciones antes de desistir
            var prestacionPension = _prestacionPensionPrc.SeleccionarPrestacionPension(desistirModelo.CodPrestacion);
            // States 98 and 99 are refused with a message saying the benefit was already rejected
            // or withdrawn. Every other state can be withdrawn here.
            if (prestacionPension.CODESTADOPRESTACIONPENSION == 98 || prestacionPension.CODESTADOPRESTACIONPENSION == 99) throw new ApplicationException("No puede desistir una prestación que ya ha sido rechazada o desistida");
            _prestacionPensionPrc.ActualizarDesistimiento(desistirModelo.CodPrestacion, desistirModelo.CodMotivoDesistimiento, desistirModelo.ObsDesistimiento);
        }

        /// <summary>
        /// Prepares the creation form. It validates the input, replaces the pension regime and
        /// procedure codes with the stored records' codes and names, and fills contribution totals
        /// and prompt texts. It saves nothing.
        /// </summary>
        public void IdentificarPrestacion(CrearPensionViewModel_TO crearViewModel, UsuarioExterno_M_TO usuarioExterno = null)
        {
            var filtro = new List<decimal> { crearViewModel.CodEmpleado.Value };
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(filtro);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);
            PrestacionPrc prestacionPrc = new PrestacionPrc(Motor);

            _prestacionPensionPrc.ValidarPrestacionPension(crearViewModel);
            // Obtener el regimen de pension del empleado
            var regimenPension = prestacionPrc.SeleccionarRegimenPension(crearViewModel.CodRegimenPension, cadenaConexion);
            // The regime code is reassigned from the record that was found, so the model holds the
            // stored code and its name.
            crearViewModel.CodRegimenPension = regimenPension.CODREGIMENPENSIONES;
            crearViewModel.RegimenPension = regimenPension.REGIMENPENSIONES;
            var tramitePension = _prestacionPensionPrc.SeleccionarTipoTramite(crearViewModel.CodTipoTramitePension);
            crearViewModel.TipoTramitePension = tramitePension.TIPOTRAMITEPENSION;

            var lstCertificacion = _certificacionPrc.SeleccionarXEmpleado(crearViewModel.CodEmpleado.Value);
            // Days and weeks are calculated only when the employee has at least one certification
            // of any state. Otherwise they keep the values already in the model.
            if (lstCertificacion != null && lstCertificacion.Any())
            {
                // Obtener cantidad de semanas y dias cotizados con las fechas predeterminadas en el método.
                crearViewModel.DiasCotizados = _prestacionPensionPrc.CalcularDiasCotizados(crearViewModel.CodEmpleado.Value);
                // The days are divided by 7 and rounded to two decimals, so 100 days give 14.29
                // weeks.
                crearViewModel.SemanasCotizadas = decimal.Round(((decimal)crearViewModel.DiasCotizados / 7),2);
            }
            crearViewModel.EsUsuarioExterno = usuarioExterno != null;
            // The form always starts as a non-substitution request, whatever value came in.
            crearViewModel.EsSolicitudSustitucion = false;
            // These three messages default to an empty string when not configured.
            crearViewModel.ESSOLICITUDSUSTITUCIONTEXTO = prestacionPrc.ObtenerMensaje("PEN_ESSOSU", cadenaConexion, "");
            crearViewModel.PreguntaInvalidezMensaje = prestacionPrc.ObtenerMensaje("PREPEN_PREINV", cadenaConexion, "");
            crearViewModel.PreguntaFallecidoMensaje = prestacionPrc.ObtenerMensaje("PREPEN_PREFAL", cadenaConexion, "");
        }

        public ProcesoPrestacionPension_MPE Seleccionar(decimal codProcesoPrestacionPension)
        {
            return _procesoPrestacionPensionBD.Seleccionar(codProcesoPrestacionPension);
        }

        /// <summary>
        /// Returns 0 when no entity matches the document number, so 0 means not found to callers.
        /// </summary>
        public decimal ObtenerCodEntidad(string numeroDocumento)
        {
            var resultado = _procesoPrestacionPensionBD.ObtenerCodEntidad(numeroDocumento);
            if (resultado == null) return 0;
            return resultado.CODENTIDAD;
        }

        /// <summary>
        /// Maps the step just handled and its outcome to the next step and the benefit state to
        /// set. The current benefit state is read but only used for step 1 and step 4 when the
        /// outcome is Realizado. Any pair without a rule below ends in the exception at the end.
        /// </summary>
        public ProcesoAccionPension_M_TO SeleccionarProcesoAccion(decimal codPrestacion, decimal codProcesoPasoPension, EnumEstadoPaso_TO estadoPaso)
        {
            PrestacionPension_MPE prestacionPension = new PrestacionPension_MPE();
            prestacionPension = _prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
            // Determina el proceso paso pension que debe realizarse de acuerdo al proceso paso actual y el estado paso
            // No se debe guardar el paso porque eso sera otra accion. 
            // 1 - Datos de Beneficiario, Reinico Proceso.
            if (codProcesoPasoPension == 1 && estadoPaso == EnumEstadoPaso_TO.Realizado)
            {
                if (prestacionPension.CODESTADOPRESTACIONPENSION == 1 || prestacionPension.CODESTADOPRESTACIONPENSION == 4) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 2, CODESTADOPRESTACIONPENSION = 2 };
                if (prestacionPension.CODESTADOPRESTACIONPENSION == 5) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACIONPENSION = 3 };
            }
            else
            {
                //2
                if (codProcesoPasoPension == 2 && estadoPaso == EnumEstadoPaso_TO.Realizado) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACIONPENSION = 3 };
                // A failed step 2 returns to step 1 in state 4, which the step 1 rule then sends
                // back to step 2.
                if (codProcesoPasoPension == 2 && estadoPaso == EnumEstadoPaso_TO.Insatisfactorio) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 1, CODESTADOPRESTACIONPENSION = 4 };

                //3
                if (codProcesoPasoPension == 3 && estadoPaso == EnumEstadoPaso_TO.Realizado) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 4, CODESTADOPRESTACIONPENSION = 7 };
                // A failed step 3 returns to step 1 in state 5, which the step 1 rule sends
                // straight to step 3, skipping step 2.
                if (codProcesoPasoPension == 3 && estadoPaso == EnumEstadoPaso_TO.Insatisfactorio) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 1, CODESTADOPRESTACIONPENSION = 5 };
                if (codProcesoPasoPension == 3 && estadoPaso == EnumEstadoPaso_TO.Rechazado) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 5, CODESTADOPRESTACIONPENSION = 98 };

                //4
                if (codProcesoPasoPension == 4 && estadoPaso == EnumEstadoPaso_TO.Realizado)
                {
                    // State 11 takes priority over the cuota parte flag and goes directly to step
                    // 5 in state 13.
                    if (prestacionPension.CODESTADOPRESTACIONPENSION == 11) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 5, CODESTADOPRESTACIONPENSION = 13 };

                    // Only the exact value "S" counts as cuota parte and leads to step 8. Any
                    // other value, null included, leads to step 9.
                    bool esCuotaParte = prestacionPension.ESCUOTAPARTE == "S";
                    if (esCuotaParte) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 8, CODESTADOPRESTACIONPENSION = 8 };
                    return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 9, CODESTADOPRESTACIONPENSION = 9 };
                }

                //8
                if (codProcesoPasoPension == 8 && estadoPaso == EnumEstadoPaso_TO.Realizado) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 9, CODESTADOPRESTACIONPENSION = 9 };
                // A failed step 8 goes back to step 4 in state 14.
                if (codProcesoPasoPension == 8 && estadoPaso == EnumEstadoPaso_TO.Insatisfactorio) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 4, CODESTADOPRESTACIONPENSION = 14 };
                // Next step 99 is used here and in the step 7 rules as the step code after which
                // the flow has ended.
                if (codProcesoPasoPension == 8 && estadoPaso == EnumEstadoPaso_TO.Rechazado) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 99, CODESTADOPRESTACIONPENSION = 98 };

                //5
                if (codProcesoPasoPension == 5 && estadoPaso == EnumEstadoPaso_TO.Realizado) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 6, CODESTADOPRESTACIONPENSION = 15 };

                //6
                if (codProcesoPasoPension == 6 && estadoPaso == EnumEstadoPaso_TO.Realizado) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 7, CODESTADOPRESTACIONPENSION = 16 }; //NO NOTIFICADO
                // A returned step 6 goes back to step 3 with state 17.
                if (codProcesoPasoPension == 6 && estadoPaso == EnumEstadoPaso_TO.Insatisfactorio) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACIONPENSION = 17 }; //DEVUELTO

                //7
                if (codProcesoPasoPension == 7 && estadoPaso == EnumEstadoPaso_TO.Realizado) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 99, CODESTADOPRESTACIONPENSION = 20 }; //NOTIFICADO SATISFACTORIO
                // Step 7 has three endings. Satisfactory notification sets state 20, an expired
                // appeal sets state 21, and a returned notice goes back to step 3 with state 19.
                if (codProcesoPasoPension == 7 && estadoPaso == EnumEstadoPaso_TO.RecursoVencido) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 99, CODESTADOPRESTACIONPENSION = 21 }; //NOTIFICADO CON RECURSO VENCIDO
                if (codProcesoPasoPension == 7 && estadoPaso == EnumEstadoPaso_TO.Insatisfactorio) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACIONPENSION = 19 }; //NOTIFICADO CON DEVUELTO

                // These step 4 rules are placed after step 7, but each condition matches a
                // distinct pair, so their position does not change the result.
                if (codProcesoPasoPension == 4 && estadoPaso == EnumEstadoPaso_TO.Rechazado) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 5, CODESTADOPRESTACIONPENSION = 98 }; //RECHAZADO
                // Por si acaso
                if (codProcesoPasoPension == 4 && estadoPaso == EnumEstadoPaso_TO.Insatisfactorio) return new ProcesoAccionPension_M_TO { CODPROCESOPASOSIGUIENTE = 3, CODESTADOPRESTACIONPENSION = 3 };
            }

            // The message shows the step as its enum name and its number, and the outcome the same
            // way. For example, step 9 with Realizado reaches this exception.
            throw new ApplicationException($"El escenario de la prestación {codPrestacion} para el paso {(EnumProcesoPasoPension_TO)codProcesoPasoPension} ({codProcesoPasoPension}) y el estado de paso {estadoPaso} ({(int)estadoPaso}) no esta contemplado en el flujo de la prestación");
        }



    }
}
