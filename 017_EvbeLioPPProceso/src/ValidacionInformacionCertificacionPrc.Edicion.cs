/*
 * Handles the editing step of a certification: loading the data for the edit screen, approving the
 * labor and salary histories, returning the certification to the employee and queuing notification
 * mail. CargarEditar and Cargar build an EditarViewModel from reads of the certification, its
 * process, the employee, the escalafón and the consolidated histories. Editar checks that the
 * labor and salary histories hold no records in pending states. It splits each new salary concept
 * into monthly rows, inserts them, and approves the certification only when both the labor and the
 * salary approval flags are set. Approval and return both end by sending a template mail through
 * EnviarCorreo; a mail failure is stored as the certification's last error instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo; 
using System.Reflection;
using CertificacionEmpleado_MPP = FendaNo.Modelo.PE.CertificacionEmpleado_MPP;
using HistoriaSalConsolidada = FendaNo.Modelo.PE.HistoriaSalConsolidada;
using SituacionLaboral_MPP = FendaNo.Modelo.PP.TO.SituacionLaboral_MPP_TO;
using HistoriaLabConsolidada = FendaNo.Modelo.PP.TO.HistoriaLabConsolidada_TO;
using Certificacion_MPP = FendaNo.Modelo.PE.Certificacion_MPP;
using CorreoPlantilla_MH = FendaNo.Modelo.PE.CorreoPlantilla_MH;
using ProcesoCertificacion_MPP = FendaNo.Modelo.PE.ProcesoCertificacion_MPP;
using EditarViewModel = EvbeLio.PP.Modelo.EditarViewModel;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Proceso para el asistente certificación
    /// </summary>
    public partial class ValidacionInformacionCertificacionPrc : BasePrc
    {
        /// <summary>
        /// Permite aprobar las novedades laborales y salariales en la certificación
        /// </summary>
        /// <param name="editar">Editar</param>
        public void Editar(EditarViewModel editar)
        {
            // The certification read here supplies CANTIDADPERIODOSVALIDAR, which limits how many
            // salary periods the consolidated salary model loads further down.
            using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
            {
                Certificacion_MPP certificacion = certificacionPrc.Seleccionar(editar.CodCertificacion);

                using (HistoriaLabConsolidadaPrc historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                {

                    // The assignment loaded here overwrites whatever the caller put in
                    // editar.CertificacionAsignacion. The approval decision at the end of the
                    // method reads the flags from this object.
                    editar.CertificacionAsignacion = certificacionPrc.SeleccionarCertificacionAsignacion(editar.CodCertificacion);

                    editar.InformacionEscalafon = CargarInformacionEscalafon(editar.CodEmpleado);

                    // Only labor records whose ESNOVEDADVINCULACION is "N" take part in the state
                    // checks. Vinculación novelties are removed from the list before any check
                    // runs.
                    List<HistoriaLabConsolidada_MPP> historiaLaboral = historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(editar.CodEmpleado);

                    historiaLaboral = historiaLaboral?.Where(x => x.ESNOVEDADVINCULACION == "N")?.ToList();

                    // States 4 and 5 are reported as pending external review, and an empty or null
                    // list falls into this message as well. Because this check runs first, a list
                    // that has both state 4 and state 7 records gets the external-review message.
                    if (historiaLaboral == null || !historiaLaboral.Any() || historiaLaboral.Any(x => x.CODESTADOHISTORIALAB == 4) || historiaLaboral.Any(x => x.CODESTADOHISTORIALAB == 5))
                        throw new ApplicationException("No se pudo cargar la información laboral consolidada o tiene registros pendientes de revisión externa");

                    // States 7, 1 and 6 are reported as pending review. The null and empty tests
                    // repeat the ones above, so the list is known to have rows once this line is
                    // reached.
                    if (historiaLaboral == null || !historiaLaboral.Any() || historiaLaboral.Any(x => x.CODESTADOHISTORIALAB == 7) || historiaLaboral.Any(x => x.CODESTADOHISTORIALAB == 1) || historiaLaboral.Any(x => x.CODESTADOHISTORIALAB == 6))
                        throw new ApplicationException("No se pudo cargar la información laboral consolidada o tiene registros pendientes de revisión");
                }

                using (HistoriaSalConsolidadaPrc historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    // The salary model is loaded with the certification's period limit and no
                    // certification code. The new rows inserted below take their entity from this
                    // list.
                    HistoriaSalConsolidadaViewModel historiaSalConsolidada = ObtenerModeloHistoriaSalConsolidadaViewModel(editar.CodEmpleado, certificacion.CANTIDADPERIODOSVALIDAR, null);

                    // An empty history gets the message of the check below before its entity is read.
                    if (historiaSalConsolidada.HistoriaSalarialLista == null || !historiaSalConsolidada.HistoriaSalarialLista.Any())
                        throw new ApplicationException("No se pudo cargar la información salarial consolidada o tiene registros pendientes de revisión externa");

                    // The entity of the salary record with the latest FechaFin becomes the entity
                    // of every row inserted for the new concepts.
                    decimal codEntidad = historiaSalConsolidada.HistoriaSalarialLista.OrderByDescending(x => x.FechaFin).FirstOrDefault().CodEntidad;

                    // The NUMVINCULACION of the first vinculación returned for the employee is
                    // stamped on every inserted row.
                    decimal numVinculacion = _validacionInformacionBD.SeleccionarVinculacionEmpleado(editar.CodEmpleado).FirstOrDefault().NUMVINCULACION;

                    // Grado and Basico come from this escalafón read and are copied unchanged into
                    // each monthly row.
                    InformacionEscalafon infEscalafon = _validacionInformacionBD.CargarInformacionEscalafon(editar.CodEmpleado);

                    // Each new concept is cut into one row per calendar month. For a concept
                    // running from the 15th of one month to the 10th of the month two later, three
                    // rows are inserted: 15th to month end, the whole middle month, and the 1st to
                    // the 10th of the last month.
                    foreach (ConceptoFull concepto in editar.NuevosConceptos)
                    {
                        DateTime fechaDesde = concepto.FechaDesde;

                        // Because fechaDesde moves to the first of the next month on each pass, a
                        // FechaHasta earlier than FechaDesde inserts nothing.
                        while (fechaDesde <= concepto.FechaHasta)
                        {
                            // fechaCorte is only used to compute the start of the next month, so
                            // later rows of the same concept start on the 1st.
                            DateTime fechaCorte = new DateTime(fechaDesde.Year, fechaDesde.Month, 1);

                            // By default a row ends on the last day of its month, which
                            // DaysInMonth gives, including 29 in a leap-year February.
                            DateTime fechaFin = new DateTime(fechaDesde.Year, fechaDesde.Month, DateTime.DaysInMonth(fechaDesde.Year, fechaDesde.Month));

                            // In the month that contains FechaHasta, the row is cut at FechaHasta
                            // instead of running to month end.
                            if (fechaDesde.Year == concepto.FechaHasta.Year && fechaDesde.Month == concepto.FechaHasta.Month)
                            {
                                fechaFin = concepto.FechaHasta;
                            }

                            HistoriaSalarial_MPP historiaSalarial = new HistoriaSalarial_MPP();

                            historiaSalarial.CODENTIDAD = codEntidad;
                            historiaSalarial.CODEMPLEADO = editar.CodEmpleado;
                            historiaSalarial.FECHAINI = fechaDesde;
                            historiaSalarial.FECHAFIN = fechaFin;
                            historiaSalarial.NUMVINCULACION = numVinculacion;
                            historiaSalarial.GRADO = infEscalafon.Grado;
                            historiaSalarial.CODCONCEPTO = concepto.CodConcepto;
                            historiaSalarial.CONCEPTO = concepto.Concepto;
                            // Valor is converted with Convert.ToDecimal, so a value that cannot be
                            // converted throws and stops the loop partway through.
                            historiaSalarial.VALOR = Convert.ToDecimal(concepto.Valor);
                            historiaSalarial.BASICO = infEscalafon.Basico;
                            historiaSalarial.TIPOCONCEPTO = concepto.TipoConcepto;
                            // TIPO is "V" when TipoConcepto is "v" or "V" in any case, and "L" for
                            // every other value. TIPOCONCEPTO keeps the text as given.
                            historiaSalarial.TIPO = concepto.TipoConcepto.ToUpper().Equals("V") ? "V" : "L";

                            // Every row is inserted with the Manual salary state.
                            historiaSalConsolidadaPrc.Insertar(historiaSalarial, EvbeLio.PP.Modelo.EnumEstadoHistoriaSal.Manual);

                            // Stepping from the first of the month avoids the day overflow that
                            // AddMonths on fechaDesde could cause, for example a 31st moving into
                            // a 30-day month.
                            fechaDesde = fechaCorte.AddMonths(1);
                        }
                    }

                    // These state checks run after the inserts of the loop above and read the list
                    // loaded at the start of this block. States 4 and 5 give the external-review
                    // message.
                    if (historiaSalConsolidada.HistoriaSalarialLista == null || !historiaSalConsolidada.HistoriaSalarialLista.Any() || historiaSalConsolidada.HistoriaSalarialLista.Any(x => x.CodEstadoHistoriaSal == 4) || historiaSalConsolidada.HistoriaSalarialLista.Any(x => x.CodEstadoHistoriaSal == 5))
                        throw new ApplicationException("No se pudo cargar la información salarial consolidada o tiene registros pendientes de revisión externa");

                    // States 7, 1 and 6 give the pending-review message, the same classification
                    // used for the labor history.
                    if (historiaSalConsolidada.HistoriaSalarialLista == null || !historiaSalConsolidada.HistoriaSalarialLista.Any() || historiaSalConsolidada.HistoriaSalarialLista.Any(x => x.CodEstadoHistoriaSal == 7) || historiaSalConsolidada.HistoriaSalarialLista.Any(x => x.CodEstadoHistoriaSal == 1) || historiaSalConsolidada.HistoriaSalarialLista.Any(x => x.CodEstadoHistoriaSal == 6))
                        throw new ApplicationException("No se pudo cargar la información salarial consolidada o tiene registros pendientes por revisión");
                }

                // Approval needs both flags of the assignment loaded at the start of the method.
                // The active-escalation check comes before AprobarCertificacion, so an open
                // escalation stops the approval from being recorded.
                if (editar.CertificacionAsignacion.ESAPROBADOCERLABORAL == true && editar.CertificacionAsignacion.ESAPROBADOCERSALARIAL == true)
                {
                    ValidarEscalamientoActivo(editar.CodCertificacion);
                    //actualizado estado de proceso a completo
                    certificacionPrc.AprobarCertificacion(editar.CodCertificacion, editar.CodProcesoCertificacion, EnumEstadoPasoCert.Completo, editar.MuestraPosecionAfiliacion);
                    //enviar correo
                    try
                    {
                        // The mail uses template PPCERAPR. Any exception from it is turned into a
                        // message and saved with ActualizarUltimoError, so the approval already
                        // recorded is kept.
                        EnviarCorreo(editar.CodCertificacion, "PPCERAPR");
                    }
                    catch (System.Exception ex)
                    {
                        string msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        certificacionPrc.ActualizarUltimoError(editar.CodCertificacion, msg);
                    }
                }
                else
                {
                    // When approval is not possible, the assignment is read again and its S/N text
                    // flags are set from the booleans. It is then saved before the exception is
                    // thrown, so the partial approval state persists even though the call fails.
                    CertificacionAsignacion_MPP certificacionAsignacion = certificacionPrc.SeleccionarCertificacionAsignacion(editar.CodCertificacion);
                    certificacionAsignacion.APROBADOCERLABORAL = editar.CertificacionAsignacion.ESAPROBADOCERLABORAL ? "S" : "N";
                    certificacionAsignacion.APROBADOCERSALARIAL = editar.CertificacionAsignacion.ESAPROBADOCERSALARIAL ? "S" : "N";
                    certificacionPrc.EditarCertificacionAsignacion(certificacionAsignacion);
                    throw new ApplicationException("No se puedo aprobar la certificacion, debe tener aprobada las historias laborales y salariales");
                }
            }
        }

        /// <summary>
        /// Blocking is active only when configuration BLOESC_CERT reads "S"; its default "N" lets
        /// approval go ahead without checking.
        /// </summary>
        private void ValidarEscalamientoActivo(decimal codCertificacion)
        {
            if(Motor.LeerConfiguracion2("BLOESC_CERT", "N") != "S")
                return;
            using (EscalamientoPrc escalamientoPrc = new EscalamientoPrc(Motor))
            {
                // The message text comes from alias BLOQMENSAJEESC. When that alias is not
                // configured, the fallback text asks for it to be set up.
                string infoMensaje = Motor.LeerAliasNumero("ESCALAMIENTOCONF", "BLOQMENSAJEESC", "Configurar mensaje [BLOQMENSAJEESC]");
                EscalamientoExiste_M escalamiento = escalamientoPrc.TieneProcesoEscalamientoCertificacion(codCertificacion);
                // Any escalation found for the certification blocks the approval, and the message
                // names its number and entity.
                if (escalamiento != null)
                    throw new ApplicationException(infoMensaje + $" Número escalamiento: {escalamiento.CodEscalamiento} en la entidad {escalamiento.Entidad}");
            }
        }

        /// <summary>
        /// The employee, escalafón and labor situation must all be present, and each missing one
        /// gets its own message. Their fields are then checked by reflection, with an ignore list
        /// that applies only to deceased employees.
        /// </summary>
        private void ValidarDatosCertificacion(CertificacionEmpleado_MPP empleado, InformacionEscalafon informacionEscalafon, SituacionLaboral_MPP situacionLaboral)
        {
            if (empleado == null)
                throw new ApplicationException("La información de empleado no puede estar vacia, por favor solicite una actualizacion de datos al docente o por medio de un escalamiento");

            if (informacionEscalafon == null)
                throw new ApplicationException("La información de escalafón no puede estar vacia, por favor solicite una actualizacion de datos al docente o por medio de un escalamiento");

            if (situacionLaboral == null)
                throw new ApplicationException("La información de situación laboral no puede estar vacia, por favor solicite una actualizacion de datos al docente o por medio de un escalamiento");


            bool esFallecido = _certificacionPrc.EsFallecido(situacionLaboral.CODEMPLEADO);
            // CER_CAMFALIGN is a comma-separated list of property names. Spaces are removed, so
            // "A, B" becomes A and B. The default "ND" yields a single entry that is compared
            // against property names like any other.
            string[] camposIgnorarConfiguracionFallecidos = Motor.LeerConfiguracion2("CER_CAMFALIGN", "ND").Replace(" ","").Split(',');
            // For an employee who is not deceased, the list is null, which makes
            // ValidarDatosNullableOVacios check every property.
            List<string> camposIgnorarLista = esFallecido ? camposIgnorarConfiguracionFallecidos.ToList() : null;

            ValidarDatosNullableOVacios(empleado, typeof(CertificacionEmpleado_MPP), camposIgnorarLista);
            ValidarDatosNullableOVacios(informacionEscalafon, typeof(InformacionEscalafon), camposIgnorarLista);
            // CODCARGOEMPRESA is always required, even for deceased employees, because this test
            // does not consult the ignore list.
            if (string.IsNullOrWhiteSpace(situacionLaboral.CODCARGOEMPRESA))
                throw new ApplicationException("El campo CODCARGOEMPRESA no puede estar vacio, por favor solicite una actualizacion de datos al docente o por medio de un escalamiento");

            // The full check of the labor situation runs only when alias R166AN3_HCARCLA has a
            // non-blank value for the employee's cargo code. For other cargos, only
            // CODCARGOEMPRESA is required.
            if(!string.IsNullOrWhiteSpace(Motor.LeerAliasNumero("R166AN3_HCARCLA", situacionLaboral.CODCARGOEMPRESA, ""))) 
                ValidarDatosNullableOVacios(situacionLaboral, typeof(SituacionLaboral_MPP), camposIgnorarLista);
        }

        private void ValidarDatosNullableOVacios(Object modelo, Type objetoTipo, List<string> camposIgnorarLista = null)
        { 
            // The properties are read from objetoTipo, not from modelo's runtime type, so the
            // caller decides which property set is validated.
            PropertyInfo[] propiedades = objetoTipo.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var propiedad in propiedades)
            {
                // Names are matched with List.Contains, so the ignore list must use the exact case
                // of the property name.
                if (camposIgnorarLista != null && camposIgnorarLista.Contains(propiedad.Name))
                {
                    continue;
                }
                var aceptable = true;
                // A string property fails when it is null or empty. A value made only of spaces
                // passes this test.
                if (propiedad.PropertyType == typeof(string))
                {
                    var valor = (string) propiedad.GetValue(modelo);
                    aceptable = !string.IsNullOrEmpty(valor);
                }
                if (propiedad.PropertyType == typeof(DateTime))
                    aceptable = propiedad.GetValue(modelo) != null;

                if (propiedad.PropertyType == typeof(decimal))
                    aceptable = propiedad.GetValue(modelo) != null;

                // The first failing property stops the check with an exception that names it.
                // Properties of other types leave aceptable as true.
                if (!aceptable)
                    throw new ApplicationException($"El campo {propiedad.Name} no puede estar vacio, por favor solicite una actualizacion de datos al docente o por medio de un escalamiento");
          }
        }

        /// <summary>
        /// Permite correo confirmando la aprobacion de la certificación
        /// </summary>
        /// <param name="codCertificacion"></param>
        private void EnviarCorreo(decimal codCertificacion, string plantilla)
        {
            // The certification is read through the _certificacionPrc field, not through an
            // instance created by the caller.
            Certificacion_MPP certificacion = _certificacionPrc.Seleccionar(codCertificacion);
            if (certificacion == null)
                throw new ApplicationException("No pudo cargar los datos del empleado para el envío de correo");

            string consultaEmail = string.Format("SELECT EMAIL FROM EMPLEADO_TPP WHERE CODEMPLEADO = {0}", certificacion.CODEMPLEADO);
            // The work email is tried first. When it is blank, EMAILPERSONAL is used, and the call
            // fails only when both are blank.
            string email = Motor.LeerEscalar(consultaEmail, "").ToString();
            if (string.IsNullOrWhiteSpace(email))
            {
                consultaEmail = string.Format("SELECT EMAILPERSONAL FROM EMPLEADO_TPP WHERE CODEMPLEADO = {0}", certificacion.CODEMPLEADO);
                email = Motor.LeerEscalar(consultaEmail, "").ToString();
                if (string.IsNullOrWhiteSpace(email))
                    throw new ApplicationException("No se pudo encontrar un email asociado al empleado");
            };

            using (CorreoPrc correoPrc = new CorreoPrc(Motor))
            {
                using (ProcesoPrestacionBD prestacionBD = new ProcesoPrestacionBD(Motor))
                {
                    // Templates are looked up by code; callers pass PPCERAPR on approval and
                    // PPCERDEV on return. The template body is sent as stored, with no values
                    // substituted.
                    CorreoPlantilla_MH correoPlantilla = prestacionBD.SeleccionarCorreoPlantilla(plantilla);
                    if (correoPlantilla == null)
                        throw new ApplicationException("No pudo cargar la plantilla " + plantilla + " para el envío de correo");

                    string cuerpo = correoPlantilla.PLANTILLACUERPO;

                    using (CorreoBD correoBD = new CorreoBD(Motor))
                    {

                        // A new value of the global sequence "Correo" is the key of the queued
                        // mail. The subject and format also come from the template.
                        correoBD.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), email, correoPlantilla.ASUNTO, cuerpo, correoPlantilla.FORMATO.ToString());

                        // The send targets the highest mail sequence recorded for this address,
                        // which is expected to be the row inserted just above.
                        correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(email));

                        // A non-blank MensajeError after sending is raised as an exception, which
                        // callers catch and record as the certification's last error.
                        if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                            throw new ApplicationException(correoPrc.MensajeError);
                    }
                }
            }
        }

        /// <summary>
        /// Permite devolver la certificación al funcionario
        /// </summary>
        /// <param name="editar">Editar</param>
        public void Devolver(EditarViewModel editar)
        {
            using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
            {
                // The return is recorded through the _certificacionPrc field with step state
                // Aprobado. The local certificacionPrc is used only to store a mail error.
                _certificacionPrc.DevolverCertificacion(editar.CodCertificacion, editar.Observaciones, editar.CodProcesoCertificacion, EnumEstadoPasoCert.Aprobado);
                try
                {
                    // A mail failure does not undo the return already recorded above.
                    EnviarCorreo(editar.CodCertificacion, "PPCERDEV");
                }
                catch (System.Exception ex)
                {
                    string msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    certificacionPrc.ActualizarUltimoError(editar.CodCertificacion, msg);
                }
            }
        }

        /// <summary>
        /// Permite cargar la situaciónn administrativa do certificación
        /// </summary>
        /// <param name="codEmpleado">Código de empleado</param>
        /// <returns>Devuelve la situación administrativa</returns>
        private SituacionLaboral_MPP ObtenerSituacionLaboralInfo(decimal codEmpleado)
        {
            // The labor situation comes straight from the data layer with no extra checks, so its
            // result may be null.
            return _validacionInformacionBD.ObtenerSituacionLaboralEmpleado(codEmpleado);
        }

        /// <summary>
        /// Permite obtener el nombre del docuemento para historia laboral o salarial
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codHistoria, decimal codGestion)
        {
            // The extension is the text after the last dot. For example, "acta.final.pdf" with
            // codHistoria 12 and codGestion 3 becomes GES-<local time as yyyyMMddHHmmss>-12-3.pdf.
            // A name without a dot is used whole as the extension.
            string[] archivo = nombreActual.Split('.');
            string extension = archivo[archivo.Length - 1];
            return string.Format("GES-{0:yyyyMMddHHmmss}-{1}-{2}.{3}", DateTime.Now, codHistoria, codGestion, extension);
        }


        /// <summary>
        /// Permite cargar las consultas laborales del funcionario
        /// </summary>
        /// <param name="modelo">Modelo de edición</param>
        public void Cargar(EditarViewModel modelo)
        {
            // Cargar fills an existing model and expects HistoriaLabConsolidadaViewModel to be
            // created already, since only its list is assigned.
            modelo.Empleado = SeleccionarEmpleado(modelo.CodCertificacion);

            modelo.SituacionLaboral = ObtenerSituacionLaboralEmpleado(modelo.CodEmpleado);

            modelo.HistoriaLabConsolidadaViewModel.HistoriaLaboralLista = ObtenerModeloHistoriaLaboralConsolidadaViewModel(modelo.CodEmpleado, false, 0);

            // Unlike CargarEditar, the salary history is loaded with no period limit and no
            // certification code.
            modelo.HistoriaSalConsolidadaViewModel = ObtenerModeloHistoriaSalConsolidadaViewModel(modelo.CodEmpleado, null, null);

            modelo.SituacionesAdministrativas = ObtenerModeloVinculacionesViewModel(modelo.CodEmpleado);

        }

        /// <summary>
        /// Permite cargar los datos para el la certificación
        /// </summary>
        /// <param name="codCertificacion">Código de la certificación</param>
        /// <returns>Devuelve el modelo de edición</returns>
        public EditarViewModel CargarEditar(decimal codCertificacion, bool esConsulta = false)
        {
            // CargarEditar builds a fresh model for one certification, including its
            // permission-based edit flags and, for the configured motive, advances and severance
            // data.
            EditarViewModel modelo = new EditarViewModel();

            using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
            {
                using (ProcesoCertificacionPrc procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
                {
                    List<Entidad_MH> entidades = procesoCertificacionPrc.CargarEntidades();

                    // The current entity is the one whose CODCONEXION matches the connection of
                    // the signed-in certificate. When none matches, FirstOrDefault gives 0, so
                    // every record counts as from another entity.
                    decimal codEntidadActual = entidades.Where(x => x.CODCONEXION == Motor.Certificado.Entidad).Select(x => x.CODENTIDAD).FirstOrDefault();

                    Certificacion_MPP certificacion = certificacionPrc.Seleccionar(codCertificacion);

                    // The last process row returned for the certification supplies
                    // CodProcesoCertificacion.
                    ProcesoCertificacion_MPP procesoCertificacion = procesoCertificacionPrc.SeleccionarProcesoCertificacion(codCertificacion).LastOrDefault();

                    modelo.CodCertificacion = codCertificacion;
                    modelo.CodProcesoCertificacion = procesoCertificacion.CODPROCESOCERTIFICACION;
                    modelo.CodEmpleado = certificacion.CODEMPLEADO;
                    modelo.CodMotivoCertificacion = certificacion.CODMOTIVOCERTIFICACION;
                    modelo.ObsSolicitante = certificacion.OBSSOLICITANTE;
                    modelo.CodEstadoInterno = certificacion.CODESTADOINTERNO;
                    modelo.Empleado = SeleccionarEmpleado(codCertificacion);

                    modelo.SituacionLaboral = ObtenerSituacionLaboralEmpleado(modelo.CodEmpleado);

                    modelo.InformacionEscalafon = CargarInformacionEscalafon(modelo.CodEmpleado);

                    if (certificacion.RADICADOPOROFICIO != null)
                    {
                        // Filings whose RADICADOPOROFICIO contains "SE" or "GALBEDEX" never show
                        // the support document option. All other filings, and those with no value,
                        // follow configuration HABCARDOC.
                        if (certificacion.RADICADOPOROFICIO.Contains("SE") || certificacion.RADICADOPOROFICIO.Contains("GALBEDEX"))
                        {
                            modelo.TieneDocumentoSoporte = false;
                        }
                        else
                        {
                             modelo.TieneDocumentoSoporte = Motor.LeerAliasNumero("CERCONF", "HABCARDOC", "N") == "S";
                        }
                    }
                    else
                    {
                        modelo.TieneDocumentoSoporte = Motor.LeerAliasNumero("CERCONF", "HABCARDOC", "N") == "S";
                    }

                    bool esObservador;
                    try
                    {
                        // The permission call is used as a test: if it throws for update on
                        // GestionarCertificado, the user is treated as an observer. Any exception
                        // counts, not only a denied permission.
                        Motor.Seguridad.Permiso("GestionarCertificado", "U");
                        esObservador = false;
                    }
                    catch
                    {
                        esObservador = true;
                    }

                    modelo.ValidarUsuario = esObservador;
                    

                    modelo.CertificacionAsignacion = certificacionPrc.SeleccionarCertificacionAsignacion(codCertificacion);

                    modelo.Usuario = Motor.Certificado.Usuario;

                    // The three order checks are joined with ||, so later checks run only when
                    // earlier ones return false.
                    modelo.EsOrdenValido = EsOrdenValido(codCertificacion) || EsOrdenValidoInterno(codCertificacion) || EsOrdenValidoInternoPendientes(codCertificacion);

                    modelo.EsConsulta = esConsulta;
                    // A null CANTIDADPERIODOSVALIDAR is taken as 0, which means the periods have
                    // not been set yet.
                    modelo.CantidadPeriodosValidar = certificacion.CANTIDADPERIODOSVALIDAR ?? 0;

                    bool habilitVal = Motor.LeerConfiguracion2("PPCER_HABPERATR", "N") == "S";

                    decimal codMotivoCertificacion = Convert.ToDecimal(Motor.LeerConfiguracion2("CODMOTIVOCERT", "0"));

                    // Setting the number of periods is enabled only when PPCER_HABPERATR is "S",
                    // an assignment exists, no periods are set, and the salary part is not
                    // approved yet. In addition, the user must be a non-observer or the assigned
                    // salary user. For example, a non-observer with 0 periods and the salary part
                    // unapproved gets the field enabled.
                    modelo.CantidadPeriodosValidarHabilitado = habilitVal
                        && modelo.CertificacionAsignacion != null
                        && modelo.CantidadPeriodosValidar <= 0
                        && modelo.CertificacionAsignacion.ESAPROBADOCERSALARIAL == false
                        && (!modelo.ValidarUsuario ||  modelo.CertificacionAsignacion.USUARIOCERSALARIAL == modelo.Usuario);
                        

                    // While the period field is enabled, the salary history is not loaded and an
                    // empty model is shown, so the user sets the periods first.
                    // TieneNovedadesSalExternas then keeps its default.
                    if (modelo.CantidadPeriodosValidarHabilitado == false)
                    {
                        modelo.HistoriaSalConsolidadaViewModel = ObtenerModeloHistoriaSalConsolidadaViewModel(modelo.CodEmpleado, certificacion.CANTIDADPERIODOSVALIDAR, certificacion.CODCERTIFICACION);
                        modelo.TieneNovedadesSalExternas = TieneNovedadesSalarialExternas(modelo.HistoriaSalConsolidadaViewModel.HistoriaSalarialLista, codEntidadActual);
                        modelo.HistoriaSalConsolidadaViewModel.CodEntidadActual = codEntidadActual;
                    }
                    else
                    {
                        modelo.HistoriaSalConsolidadaViewModel = new HistoriaSalConsolidadaViewModel();
                    }

                    modelo.HistoriaLabConsolidadaViewModel.HistoriaLaboralLista = ObtenerModeloHistoriaLaboralConsolidadaViewModel(modelo.CodEmpleado, false, 0);

                    modelo.SituacionesAdministrativas = ObtenerModeloVinculacionesViewModel(modelo.CodEmpleado);

                    modelo.TieneNovedadesLabExternas = TieneNovedadesLaboralExternas(modelo.HistoriaLabConsolidadaViewModel.HistoriaLaboralLista, codEntidadActual);

                    modelo.HistoriaLabConsolidadaViewModel.CodEntidadActual = codEntidadActual;

                    // CERTVERSION is parsed with decimal.Parse and defaults to "1". A non-numeric
                    // value makes the whole load fail.
                    modelo.HistoriaSalConsolidadaViewModel.Version = decimal.Parse(Motor.LeerConfiguracion2("CERTVERSION", "1"));

                    // Non-observers can always edit. Observers can edit only when they are the
                    // assigned labor or salary user and the certification is in state 1.
                    if (!esObservador || (modelo.CertificacionAsignacion != null && (modelo.CertificacionAsignacion.USUARIOCERLABORAL == Motor.Certificado.Usuario || modelo.CertificacionAsignacion.USUARIOCERSALARIAL == Motor.Certificado.Usuario) && certificacion.CODESTADOCERTIFICACION == 1))
                        modelo.Editar = true;

                    // Management of the labor and salary histories is granted separately, each to
                    // its own assigned user, under the same state 1 condition.
                    if (!esObservador || (modelo.CertificacionAsignacion != null && modelo.CertificacionAsignacion.USUARIOCERLABORAL == Motor.Certificado.Usuario  && certificacion.CODESTADOCERTIFICACION == 1))
                        modelo.HistoriaLabConsolidadaViewModel.PuedeGestionar = true;

                    if (!esObservador || (modelo.CertificacionAsignacion != null && modelo.CertificacionAsignacion.USUARIOCERSALARIAL == Motor.Certificado.Usuario && certificacion.CODESTADOCERTIFICACION == 1))
                        modelo.HistoriaSalConsolidadaViewModel.PuedeGestionar = true;

                    // Advances, severance payments and the FNA balance are loaded only for the
                    // motive configured in CODMOTIVOCERT. Its default "0" matches only a
                    // certification whose motive code is 0.
                    if (codMotivoCertificacion == modelo.CodMotivoCertificacion)
                    {
                        modelo.Anticipos2 = CargarAnticipos2(modelo.CodEmpleado);
                        modelo.PagosCesantias2 = CargarPagosCesantias2(modelo.CodEmpleado);
                        modelo.SaldoFNA = SaldoFNACes(modelo.Empleado.CODTIPODOCUMENTO, modelo.Empleado.NUMERODOCUMENTO);
                    }
                }
            }

            return modelo;
        }

        private bool TieneNovedadesSalarialExternas(List<HistoriaSalConsolidada> historiaSalarialLista, decimal entidadActual)
        {
            // A salary record counts as an external novelty when it belongs to another entity and
            // is in state 6 or 1, the same states that block approval in Editar.
            return historiaSalarialLista.Any(x => x.CodEntidad != entidadActual && (x.CodEstadoHistoriaSal == 6 || x.CodEstadoHistoriaSal == 1));
        }

        private bool TieneNovedadesLaboralExternas(List<HistoriaLabConsolidada> historiaLaboralLista, decimal entidadActual)
        {
            // The labor check uses the same rule: another entity and state 6 or 1. An empty list
            // returns false.
            return historiaLaboralLista.Any(x => x.CodEntidad != entidadActual && (x.CodEstadoHistoriaLab == 6 || x.CodEstadoHistoriaLab == 1));
        }

    }
}
