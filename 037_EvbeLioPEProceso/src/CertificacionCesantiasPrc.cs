/*
 * Handles requests for a severance-fund certification: it creates them, reports their step
 * timeline, moves them between steps and states, and sends mail when one is approved, returned or
 * closed for inactivity. Each operation builds its records here and hands them to the
 * CertificacionCesantiasBD data layer, with PrestacionEconomicaPrc supplying the entity, benefit
 * data and assignment records. Every state change goes through AgregarProcesoPaso, which pairs the
 * current step's closing state with a new step, certification state and step state. Both helpers
 * are built on this instance's Motor and are disposed with it, so calls are only valid before
 * Dispose.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Builds on BasePrc, which supplies the Motor giving the current user, entity, configuration
    /// and security checks used throughout.
    /// </summary>
    public class CertificacionCesantiasPrc : BasePrc
    {
        /// <summary>
        /// Owned data layer for certification records, created in the constructor and released in
        /// Dispose.
        /// </summary>
        private CertificacionCesantiasBD _certificacionCesantiasBD;
        /// <summary>
        /// Owned helper for benefit-level data such as the entity list, benefit information and the
        /// process assignment.
        /// </summary>
        private PrestacionEconomicaPrc _prestacionEconomicaPrc;

        /// <summary>
        /// Both helpers share the same Motor as this instance, so they see the same session and
        /// configuration.
        /// </summary>
        public CertificacionCesantiasPrc(Motor motor) : base(motor)
        {
            _certificacionCesantiasBD = new CertificacionCesantiasBD(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
        }

        /// <summary>
        /// Owned helpers are disposed only on an explicit dispose; both references are cleared in
        /// either case before the base class finishes its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _certificacionCesantiasBD.Dispose();
                _prestacionEconomicaPrc.Dispose();
            }
            _certificacionCesantiasBD = null;
            _prestacionEconomicaPrc = null;
            base.Dispose(disposing);
        }

        public CertificacionCesantias_MPE Seleccionar(decimal codPrestacionEconomica)
        {
            return _certificacionCesantiasBD.Seleccionar(codPrestacionEconomica);
        }

        public List<CertificacionCesantias_MPE> SeleccionarLista(decimal codEmpleado)
        {
            return _certificacionCesantiasBD.SeleccionarLista(codEmpleado);
        }

        public List<CertificacionCesantias_MPE> SeleccionarListaLibre(decimal codEmpleado)
        {
            return _certificacionCesantiasBD.SeleccionarListaLibre(codEmpleado);
        }

        /// <summary>
        /// Fills the model's FiltroLista in place, using the model itself as the search criteria.
        /// </summary>
        public void CargarFiltro(CertificacionCesantiasFiltro_M modelo)
        {
            modelo.FiltroLista = _certificacionCesantiasBD.CargarFiltro(modelo);
        }

        /// <summary>
        /// Opens a request for the logged-in employee and returns the decimal given back by the
        /// data layer's Crear. The current user value must convert to a number, or
        /// Convert.ToDecimal throws. A null usuarioExterno leaves both external document fields
        /// null, which later makes ObtenerEmail use the employee's own address.
        /// </summary>
        public decimal Crear(CertificacionCesantiasCrear_M modelo, UsuarioExterno_MH usuarioExterno)
        {
            // One timestamp is shared by every creation, state and modification date across all
            // three records, so they match exactly.
            DateTime fechaActual = DateTime.Now;
            var usuarioActual = Motor.Certificado.Usuario;
            decimal codEmpleado = Convert.ToDecimal(usuarioActual);

            //cargar el código de la entidad.
            var listaEntidad = _prestacionEconomicaPrc.SeleccionarEntidadLista();
            // The entity is matched on CODCONEXION against the session's entity; the first match
            // wins and no match stops creation before anything is saved.
            Entidad_MH entidad = listaEntidad.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);
            if (entidad == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");

            PrestacionEconomica_MPE prestacionEconomica = new PrestacionEconomica_MPE()
            {
                CODEMPLEADO = codEmpleado,
                CODENTIDAD = entidad.CODENTIDAD,
                FECHACREACION = fechaActual,
                CODTIPOTRAMITE = 1, //directo
                CODTIPOPRESTACION = 999999, //ficticio
                CODESTADOPRESTACION = 120, //no aplica
                FECHAESTADO = fechaActual,
                CODTIPOSOLICITANTE = 1, //PROPIO
                SOLICITANTE = "ND",
                CARGARHISTORIA = "S"
            };

            // Benefit information is loaded for the same employee and saved together with the new
            // records.
            var prestacionInformacion = _prestacionEconomicaPrc.CargarPrestacionInformacion(prestacionEconomica.CODEMPLEADO);

            // The certification starts in state 1 at step 1, matching the first process step built
            // below.
            CertificacionCesantias_MPE certificacionCesantias = new CertificacionCesantias_MPE()
            {
                CODEMPLEADO = codEmpleado,
                CODTIPODOCUMENTOEXT = usuarioExterno?.CODTIPODOCUMENTO,
                NUMERODOCUMENTOEXT = usuarioExterno?.NUMERODOCUMENTO,
                CODCERTIFICACIONCESMOTIVO = modelo.CodMotivoCertificacion,
                CODCERTIFICACIONCESESTADO = 1,
                CODCERTIFICACIONCESPASO = 1,
                FECHAESTADO = fechaActual,
                FECHACREACION = fechaActual,
                USUARIOCREACION = usuarioActual,
                FECHAMODIFICACION = fechaActual,
                USUARIOMODIFICACION = usuarioActual
            };

            // First entry of the step history: CONSECUTIVO 1 orders it ahead of every later step
            // when the timeline is read back.
            CertificacionCesProceso_MPE procesoPaso = new CertificacionCesProceso_MPE()
            {
                CONSECUTIVO = 1,
                CODCERTIFICACIONCESPASO = 1,
                CODESTADOPASO = 1,
                CODCERTIFICACIONCESESTADO = 1,
                FECHA = fechaActual,
                USUARIO = usuarioActual,
            };

            // All four objects go to the data layer in a single call, so creating the benefit, the
            // certification and its first step is left to that method.
            return _certificacionCesantiasBD.Crear(prestacionEconomica, prestacionInformacion, certificacionCesantias, procesoPaso);
        }

        public List<CertificacionCesProceso_MPE> CertificacionCesProcesoLista(decimal codPrestacionEconomica)
        {
            return _certificacionCesantiasBD.CertificacionCesProcesoLista(codPrestacionEconomica);
        }

        /// <summary>
        /// Builds the timeline for one request: the header comes from the filter item, then the
        /// recorded steps, then the catalog steps still ahead.
        /// </summary>
        public ProcesoCertificacionCesantias_M CargarProcesoCertificacionCesantias(decimal codPrestacionEconomica)
        {
            ProcesoCertificacionCesantias_M modelo = new ProcesoCertificacionCesantias_M()
            {
                CodPrestacionEconomica = codPrestacionEconomica
            };

            var itemFiltro = _certificacionCesantiasBD.CargarFiltroItem(codPrestacionEconomica);
            modelo.Empleado = itemFiltro.Empleado;
            modelo.NumeroDocumento = itemFiltro.NumeroDocumento;
            modelo.Motivo = itemFiltro.Motivo;
            modelo.Estado = itemFiltro.Estado;
            modelo.FechaSolicitud = itemFiltro.FechaSolicitud;
            modelo.CodCertificacion = itemFiltro.CodCertificacion;

            // pasoLista is the full step catalog, used to look up names and descriptions for
            // recorded steps and to list pending ones.
            var pasoLista = _certificacionCesantiasBD.ProcesoPasoLista();
            var certificacionCesProcesoLista = CertificacionCesProcesoLista(codPrestacionEconomica);

            List<ProcesoPasoCesantias_M> procesoPasoLista = new List<ProcesoPasoCesantias_M>();
            // Recorded steps are listed in CONSECUTIVO order with Existe true. Each recorded step
            // code must exist in the catalog, because the catalog entry's fields are read without
            // a null check.
            foreach (var item in certificacionCesProcesoLista.OrderBy(x => x.CONSECUTIVO))
            {
                var paso = pasoLista.FirstOrDefault(x => x.CODCERTIFICACIONCESPASO == item.CODCERTIFICACIONCESPASO);
                procesoPasoLista.Add(new ProcesoPasoCesantias_M()
                {
                    CodProcesoPaso = item.CODCERTIFICACIONCESPASO,
                    ProcesoPaso = paso.CERTIFICACIONCESPASO,
                    Descripcion = paso.DESCRIPCION,
                    Existe = true,
                    CodEstadoPaso = item.CODESTADOPASO,
                    CodEstadoCertificacion = item.CODCERTIFICACIONCESESTADO
                });
            }

            // Pending steps are those whose catalog code is greater than the last recorded step's
            // code, compared by code and not by ORDEN, then sorted by ORDEN. For example, recorded
            // codes 1 and 2 with catalog codes 1 to 4 give 1 and 2 as existing and 3 and 4 as
            // pending. At least one recorded step is expected.
            var ultimoPasoExistente = certificacionCesProcesoLista.OrderBy(x => x.CONSECUTIVO).LastOrDefault();
            if (pasoLista.Exists(x => x.CODCERTIFICACIONCESPASO > ultimoPasoExistente.CODCERTIFICACIONCESPASO))
            {
                foreach (var item in pasoLista.Where(x => x.CODCERTIFICACIONCESPASO > ultimoPasoExistente.CODCERTIFICACIONCESPASO).OrderBy(x => x.ORDEN))
                {
                    // Pending steps have no step or certification state yet, so both are left null
                    // and Existe is false.
                    procesoPasoLista.Add(new ProcesoPasoCesantias_M()
                    {
                        CodProcesoPaso = item.CODCERTIFICACIONCESPASO,
                        ProcesoPaso = item.CERTIFICACIONCESPASO,
                        Descripcion = item.DESCRIPCION,
                        Existe = false,
                        CodEstadoPaso = null,
                        CodEstadoCertificacion = null
                    });
                }
            }

            modelo.ProcesoPasoLista = procesoPasoLista;

            return modelo;
        }

        /// <summary>
        /// Converts the enum arguments to decimal codes and passes them to the data layer, which
        /// records the transition. Unless given, the new step state is EJECUCION and neither the
        /// certified user nor the request or approval dates are updated.
        /// </summary>
        public void AgregarProcesoPaso(decimal codPrestacionEconomica, EnumEstadoPaso estadoPasoActual, CertificacionCesPasoEnum certificacionPasoNuevo, CertificacionCesEstadoEnum certificacionEstadoNuevo, EnumEstadoPaso estadoPasoNuevo = EnumEstadoPaso.EJECUCION, bool actualizarUsuarioCertificado = false, string usuarioCertificado = null,
            bool actualizarFechaSolicitud = false, bool actualizarFechaAprobacion = false)
        {
            _certificacionCesantiasBD.AgregarProcesoPaso(codPrestacionEconomica, (decimal)estadoPasoActual, (decimal)certificacionPasoNuevo, (decimal)certificacionEstadoNuevo, (decimal)estadoPasoNuevo, actualizarUsuarioCertificado, usuarioCertificado, actualizarFechaSolicitud, actualizarFechaAprobacion);
        }

        /// <summary>
        /// A request can be cancelled only while it is SOLICITADO, ACEPTADO, PENDIENTE or DEVUELTA;
        /// any other state, or a missing record, throws before anything changes.
        /// </summary>
        public void CancelarCertificacionCesantias(decimal codPrestacionEconomica)
        {
            var certificacionCesantias = _certificacionCesantiasBD.Seleccionar(codPrestacionEconomica);
            if (certificacionCesantias == null) throw new ApplicationException("No se encontró la certificación de cesantías para cancelar.");
            var estadoCancelable = new List<decimal>() { (decimal)CertificacionCesEstadoEnum.SOLICITADO, (decimal)CertificacionCesEstadoEnum.ACEPTADO, (decimal)CertificacionCesEstadoEnum.PENDIENTE, (decimal)CertificacionCesEstadoEnum.DEVUELTA};
            if (!estadoCancelable.Contains(certificacionCesantias.CODCERTIFICACIONCESESTADO)) throw new ApplicationException("El estado actual de la certificación no permite la cancelación.");
            // Cancelling closes the current step as FINALIZADO and adds a FINALIZADO step with
            // state CANCELADO and step state INACTIVO.
            AgregarProcesoPaso(codPrestacionEconomica, EnumEstadoPaso.FINALIZADO, CertificacionCesPasoEnum.FINALIZADO, CertificacionCesEstadoEnum.CANCELADO, EnumEstadoPaso.INACTIVO);

        }

        /// <summary>
        /// Returns the pair of users to assign: the first item for the work certificate and the
        /// second for the salary certificate.
        /// </summary>
        public Tuple<string, string> BuscarUsuarioCertificado()
        {
            //se implementó para definir un funcionario de certificados laborales y otro de salariales sin impactar comportamiento actual y evitar cambios de permisos.
            bool multiplesUsuarios = PrestacionEconomicaPrc.ConfiguracionPrestacion(Motor, "CERMULASI", "N") == "S"; 
            // With CERMULASI set to "S", each certificate type is looked up through its own
            // security object and user field. With any other value, including the default "N", one
            // lookup fills both items with the same user.
            if (multiplesUsuarios)
            {
                string objetoLaboral = "GestionarCertificadoCesLaboral";
                string tipoLaboral = "U"; //por ahora lo dejamos fijo como permiso de cambio.
                string campoUsuarioLaboral = "USUARIOCERLABORAL";
                string usuarioLaboral = BuscarUsuarioCertificado(objetoLaboral, tipoLaboral, campoUsuarioLaboral);

                string objetoSalarial = "GestionarCertificadoCesSalarial";
                string tipoSalarial = "U"; //por ahora lo dejamos fijo como permiso de cambio.
                string campoUsuarioSalarial = "USUARIOCERSALARIAL";
                string usuarioSalrial = BuscarUsuarioCertificado(objetoSalarial, tipoSalarial, campoUsuarioSalarial);

                return new Tuple<string, string>(usuarioLaboral, usuarioSalrial);
            }
            else
            {
                string objeto = "GestionarCertificadoCes";
                string tipo = "U"; //por ahora lo dejamos fijo como permiso de cambio.
                string usuario = BuscarUsuarioCertificado(objeto, tipo, "USUARIOCERLABORAL");
                return new Tuple<string, string>(usuario, usuario);
            }
        }

        /// <summary>
        /// Passes the ACEPTADO and PENDIENTE state codes to the data layer's assignment lookup for
        /// the given security object, permission and user field. A blank result throws, naming the
        /// object with no users.
        /// </summary>
        private string BuscarUsuarioCertificado(string objeto, string permiso, string campoUsuario)
        {
            List<decimal> usuarioFiltroRol = new List<decimal>() { (decimal)CertificacionCesEstadoEnum.ACEPTADO, (decimal)CertificacionCesEstadoEnum.PENDIENTE };
            string usuario = _certificacionCesantiasBD.BuscarUsuarioAsignar(objeto, permiso, usuarioFiltroRol, campoUsuario);
            if (string.IsNullOrWhiteSpace(usuario)) throw new ApplicationException($"Error asignando usuario a la certificación. No existen usuarios asignados al rol objeto {objeto}.");

            return usuario;

        }

        /// <summary>
        /// Checks whether the request's current state allows the action keyed by codEntrada. The
        /// CERCESESTEFE alias for that key must exist, and its CODSALIDA holds a comma-separated
        /// list of allowed state codes.
        /// </summary>
        public static bool ValidarEstadoEfecto(Motor motor, decimal codPrestacionEconomica, string codEntrada, bool retornarError)
        {
            bool valida = false;

            using (var prestacionPrc = new PrestacionEconomicaPrc(motor))
            {
                using (var certificacionPrc = new CertificacionCesantiasPrc(motor))
                {
                    var certificacionCesantias = certificacionPrc.Seleccionar(codPrestacionEconomica);

                    var aliasNumeroSalida = prestacionPrc.SeleccionarAlias("CERCESESTEFE", codEntrada);
                    if (aliasNumeroSalida == null) throw new ApplicationException($"Debe parametrizar el alias CERCESESTEFE-{codEntrada} para identificar si puede ejecutar la acción con el estado actual de la certificación");

                    // Entries are compared as text with the state's ToString, with no trimming.
                    // For example, "1,3" allows state 3, while "1, 3" would not, because the
                    // second entry is " 3".
                    var permitidoEjecutar = aliasNumeroSalida.CODSALIDA.Split(',');
                    bool esPermitido = permitidoEjecutar.Any(x => x == certificacionCesantias.CODCERTIFICACIONCESESTADO.ToString());

                    // When the state is not allowed, this throws if retornarError is true and
                    // otherwise returns false.
                    if (!esPermitido & retornarError) throw new ApplicationException("El estado actual de la certificación no permite la ejecución de esta acción");
                    valida = esPermitido;
                }
            }

            return valida;
        }

        /// <summary>
        /// Static helper that opens and disposes its own data layer, so callers need no instance.
        /// </summary>
        public static bool EsCertificacionIndependiente(Motor motor, decimal codPrestacionEconomica)
        {
            using (var certificacionCesantiasBD = new CertificacionCesantiasBD(motor))
            {
                return certificacionCesantiasBD.EsCertificacionIndependiente(codPrestacionEconomica);
            }
        }

        #region Prestaciones Económicas

        /// <summary>
        /// CERCES_CERINADIA gives the number of days, defaulting to 5, and the data layer returns
        /// the request codes it selects with that value. A non-numeric setting makes
        /// Convert.ToInt32 throw.
        /// </summary>
        public List<decimal> CargarParaCerrarPorInactividad()
        {
            int dias = Convert.ToInt32(Motor.LeerConfiguracion2EF("CERCES_CERINADIA", "5"));
            return _certificacionCesantiasBD.CargarParaCerrarPorInactividad(dias);
        }

        /// <summary>
        /// Closes the request with state INACTIVIDAD and then mails the requester the
        /// CERCES_CERXINA template.
        /// </summary>
        public void CerrarPorInactividad(decimal codPrestacionEconomica)
        {
            AgregarProcesoPaso(codPrestacionEconomica, EnumEstadoPaso.FINALIZADO, CertificacionCesPasoEnum.FINALIZADO, CertificacionCesEstadoEnum.INACTIVIDAD, EnumEstadoPaso.INACTIVO);

            // The state change has already run before mailing. Any mail or address failure is
            // rethrown wrapped as "Error enviando correo", which differs from
            // AprobarDevolverCertificacion, where such a failure is only recorded.
            try
            {
                string email = ObtenerEmail(codPrestacionEconomica);

                using (var prestacionPrc = new PrestacionPrc(Motor))
                {
                    var plantilla = prestacionPrc.CargarPlantillaCorreo("CERCES_CERXINA");
                    EnvioCorreo_M envioCorreo = new EnvioCorreo_M()
                    {
                        Para = email,
                        Formato = plantilla.Formato,
                        Asunto = plantilla.Asunto,
                        Cuerpo = plantilla.Cuerpo
                    };

                    prestacionPrc.EnviarCorreo(envioCorreo);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error enviando correo", ex);
            }
        }

        /// <summary>
        /// The address comes from the employee when no external document type is stored, as for
        /// requests created without an external user, and otherwise from the external user matched
        /// by document type and number. The record must exist, and a blank address throws.
        /// </summary>
        public string ObtenerEmail(decimal codPrestacionEconomica)
        {
            var certificadoCesantias = _certificacionCesantiasBD.Seleccionar(codPrestacionEconomica);
            string email;
            if (certificadoCesantias.CODTIPODOCUMENTOEXT == null)
            {
                var empleado = _certificacionCesantiasBD.CargarEmpleado(certificadoCesantias.CODEMPLEADO);
                email = empleado.EMAIL;
            }
            else
            {
                var usuarioExterno = _certificacionCesantiasBD.CargarUsuarioExterno(certificadoCesantias.CODTIPODOCUMENTOEXT.Value, certificadoCesantias.NUMERODOCUMENTOEXT);
                email = usuarioExterno.EMAIL;
            }

            if (string.IsNullOrWhiteSpace(email)) throw new ApplicationException("No se ha encontrado un correo electrónico válido.");

            return email;
        }

        public void ActualizarUltimoError(decimal codPrestacionEconomica, string mensaje)
        {
            _certificacionCesantiasBD.ActualizarUltimoError(codPrestacionEconomica, mensaje);
        }

        /// <summary>
        /// Runs the ValidarInformacionPrestacion change-permission check before any data is
        /// changed.
        /// </summary>
        public void AprobarDevolverCertificacion(decimal codPrestacionEconomica, decimal codProcesoPrestacion, EnumEstadoPaso estadoPasoActual, bool actualizarAprobacion)
        {
            //validar rol
            this.Motor.Seguridad.Permiso("ValidarInformacionPrestacion", "U");

            // When requested, both the work and salary approval flags on the process assignment
            // are set to "S" before the step changes.
            if(actualizarAprobacion)
            {
                //actualizar aprobación del claim de información laboral asignación de proceso.
                var prestacionAsignacion = _prestacionEconomicaPrc.SeleccionarPrestacionAsignacion(codPrestacionEconomica, true);
                prestacionAsignacion.APROBADOCERLABORAL = "S";
                prestacionAsignacion.APROBADOCERSALARIAL = "S";
                _prestacionEconomicaPrc.EditarPrestacionAsignacion(prestacionAsignacion);
            }

            // Any current step but DEVOLUCION finishes the request: FINALIZADO, APROBADO, INACTIVO,
            // with the approval date stamped. DEVOLUCION sends it back to SOLIICTUD as
            // DEVUELTA and leaves it in EJECUCION.
            var certificacionPaso = estadoPasoActual != EnumEstadoPaso.DEVOLUCION ? CertificacionCesPasoEnum.FINALIZADO : CertificacionCesPasoEnum.SOLIICTUD;
            var certificacionEstado = estadoPasoActual != EnumEstadoPaso.DEVOLUCION ? CertificacionCesEstadoEnum.APROBADO : CertificacionCesEstadoEnum.DEVUELTA;
            var estadoPaso = estadoPasoActual != EnumEstadoPaso.DEVOLUCION ? EnumEstadoPaso.INACTIVO : EnumEstadoPaso.EJECUCION;
            var actualizarFechaAprobacion = estadoPasoActual != EnumEstadoPaso.DEVOLUCION;

            // Neither the certified user nor the request date is updated, and the approval date is
            // stamped only on the non-return path.
            AgregarProcesoPaso(codPrestacionEconomica, estadoPasoActual, certificacionPaso, certificacionEstado, estadoPaso, false, null, false, actualizarFechaAprobacion);

            //enviar correo
            try
            {
                string email = ObtenerEmail(codPrestacionEconomica);

                using (var prestacionPrc = new PrestacionPrc(Motor))
                {
                    var plantilla = prestacionPrc.CargarPlantillaCorreo("CERCES_CERAPR");
                    EnvioCorreo_M envioCorreo = new EnvioCorreo_M()
                    {
                        Para = email,
                        Formato = plantilla.Formato,
                        Asunto = plantilla.Asunto,
                        Cuerpo = plantilla.Cuerpo
                    };

                    prestacionPrc.EnviarCorreo(envioCorreo);
                }
            }
            catch (Exception ex)
            {
                var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                ActualizarUltimoError(codPrestacionEconomica, $"Error enviando correo: {mensaje}");
            }
        }

        #endregion

    }
}
