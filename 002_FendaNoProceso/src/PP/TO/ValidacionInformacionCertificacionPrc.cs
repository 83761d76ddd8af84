/*
 * Builds and saves the data behind a certification's information-validation step for one employee.
 * `CargarModeloCertificacion` is the main entry point. It finds the certification and the
 * employee's latest entity connection, and it rebuilds the stored employee snapshot if it is
 * missing. When the certification's `CARGARHISTORIA` flag is "S", it collects labor and salary
 * history from every entity database reachable by direct connection and merges it into the
 * consolidated tables, then reads those tables back as view rows. Configuration keys read through
 * `Motor` choose the merge method, the schema to write to and the CETIL lookup.
 * `GuardarRespuestaCertificacion`, `DescargarArchivo` and `ValidarSolicitud` handle saving the
 * answer, fetching the request file and checking documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FendaNo.BD;
using FendaNo.Modelo.PP.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.PE.TO;
using FendaNo.Proceso.HG.TO;
using FendaNo.Modelo.PP;
using FendaNo.Modelo.Particular.PE;
using Microsoft.AspNetCore.Http;
using FendaNo.Proceso.HG;
using FendaNo.BD.HG.TO;
using InformacionEscalafon_TO = FendaNo.Modelo.PP.TO.InformacionEscalafon_TO;

namespace FendaNo.Proceso.PP.TO
{
    public class ValidacionInformacionCertificacionPrc : BasePrc
    {
        private FendaNo.BD.PP.TO.ValidacionInformacionBD_TO _validacionInformacionBD;
        private FendaNo.BD.PP.TO.CertificacionBD_TO _certificacionBd;
        private ProcesoCertificacionPrc _procesoCertificacionPrc;
        private FendaNo.BD.PP.TO.EmpleadoBD_TO _empleadoBD;
        private FendaNo.Proceso.PE.TO.ProcesoPrestacionPrc _procesoPrestacionPrc;

        /// <summary>
        /// Every helper receives the same motor, so all of them act on the connection and user of
        /// the caller's session.
        /// </summary>
        public ValidacionInformacionCertificacionPrc(FendaNo.BD.Motor motor) : base(motor)
        {
            _validacionInformacionBD = new FendaNo.BD.PP.TO.ValidacionInformacionBD_TO(motor);
            _certificacionBd = new FendaNo.BD.PP.TO.CertificacionBD_TO(motor);
            _procesoCertificacionPrc = new ProcesoCertificacionPrc(motor);
            _empleadoBD = new FendaNo.BD.PP.TO.EmpleadoBD_TO(motor);
            _procesoPrestacionPrc = new FendaNo.Proceso.PE.TO.ProcesoPrestacionPrc(motor);
        }
        public CetilHistorias_M_TO ConsultarHistoriaCetil(decimal codEmpleado)
        {
            // When "HAB_CETIL_CERT" is anything but "S", an empty `CetilHistorias_M_TO` is
            // returned, so callers always get a non-null object.
            if (MotorExtension.LeerConfiguracion2(Motor, "HAB_CETIL_CERT", "N") == "S")
            {
                #region Cetil - Servicio Web
                {
                    var procCetil = new CertificacionCetilPrc(Motor);
                    // With "CETIL_USAEMPEJE" set to "S", the query runs with a fixed employee code
                    // and `codEmpleado` is ignored.
                    if (MotorExtension.LeerConfiguracion2(Motor, "CETIL_USAEMPEJE", "N") == "S") //Temporal para temas de prueba
                    {
                        return procCetil.ConsultarHistoriaCetil(21015442);
                    }
                    else
                    {
                        return procCetil.ConsultarHistoriaCetil(codEmpleado);
                    }
                }
                #endregion
            }
            return new CetilHistorias_M_TO();
        }
        public ValidacionInformacionViewModel_TO CargarModeloCertificacion(decimal codProcesoCertificacion)
        {
            // Each part of the model is filled in a fixed order: the entity connection string
            // comes first because the escalafón, employee-reload and situación-laboral queries all
            // run against it.
            var modelo = new ValidacionInformacionViewModel_TO();
            modelo.CodProcesoCertificacion = codProcesoCertificacion;
            var procesoCertificacion = _procesoCertificacionPrc.Seleccionar(codProcesoCertificacion);
            var certificacion = _certificacionBd.Seleccionar(procesoCertificacion.CODCERTIFICACION);

            // This local variable is a `PrestacionPensionPrc` and hides the field of the same name
            // inside this method only. It is used to find the employee's most recent entity and
            // that entity's connection string.
            var _procesoPrestacionPrc = new PrestacionPensionPrc(Motor);
            var codigos = new List<decimal>();
            codigos.Add(certificacion.CODEMPLEADO);

            var codEntidadEmpleado = _procesoPrestacionPrc.ObtenerUltimaEntidad(codigos);
            var cadenaConexion = _procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codEntidadEmpleado);

            modelo.CodCertificacion = certificacion.CODCERTIFICACION;
            modelo.CodEstadoCertificacion = certificacion.CODESTADOCERTIFICACION;
            modelo.Observaciones = certificacion.OBSERVACIONES ?? "";
            modelo.CodEmpleado = certificacion.CODEMPLEADO;
            modelo.InformacionEscalafon = CargarInformacionEscalafon(certificacion.CODEMPLEADO, cadenaConexion);

            // If no employee snapshot is stored for the certification, it is rebuilt from the
            // entity database and read again, so `modelo.Empleado` reflects the stored copy.
            var empleado = _certificacionBd.ObtenerEmpleadoCertificacion(certificacion.CODCERTIFICACION);
            if (empleado == null)
            {
                RecargarEmpleadoCertificacion(certificacion.CODEMPLEADO, certificacion.CODCERTIFICACION, cadenaConexion);
                empleado = _certificacionBd.ObtenerEmpleadoCertificacion(certificacion.CODCERTIFICACION);
            }

            // The histories are consolidated once per certification. Setting the flag to "N"
            // afterwards makes later loads only read the consolidated tables. If a load throws,
            // for example when no labor rows exist, the flag is not reset and the next call tries
            // again.
            if (certificacion.CARGARHISTORIA == "S")
            {
                //Historia Laboral ===============================================================
                CargarHistoriaLaboralConsolidada(certificacion.CODEMPLEADO, certificacion.CODCERTIFICACION);
                CargarHistoriaSalarialConsolidada(certificacion.CODEMPLEADO, certificacion.CODCERTIFICACION);
                _certificacionBd.ActualizarCargarHistoria(certificacion.CODCERTIFICACION, "N");
            }

            // The end date is recomputed and written back to the certification on every load, as
            // December 31 of the year before the creation date.
            certificacion.FECHAFIN = CargarFechaFinCertificacion(certificacion.CODCERTIFICACION, Motor);
            modelo.FechaFin = certificacion.FECHAFIN ?? CargarFechaFinCertificacion(certificacion.CODCERTIFICACION, Motor);
            // These three reads come from the consolidated tables for the employee, not from the
            // entity lists just loaded. Labor rows are split by `ESNOVEDADVINCULACION`: "N" goes
            // to the history list and "S" goes to the administrative situations. The salary view
            // gets no period limit.
            modelo.HistoriaLabConsolidada = ObtenerModeloHistoriaLaboralConsolidadaViewModel(modelo.CodEmpleado);
            modelo.SituacionesAdministrativas = ObtenerModeloVinculacionesViewModel(modelo.CodEmpleado);
            modelo.HistoriaSalConsolidadaViewModel = ObtenerModeloHistoriaSalConsolidadaViewModel(modelo.CodEmpleado, null);
            modelo.CetilHistorias = ConsultarHistoriaCetil(modelo.CodEmpleado);
            modelo.Empleado = empleado;
            modelo.SituacionLaboral = ObtenerSituacionLaboralInfo(certificacion.CODEMPLEADO, cadenaConexion);
            // The same "HABCARDOC" switch also decides in `ValidarSolicitud` whether mandatory
            // documents are enforced.
            modelo.TieneDocumentoSoporte = Motor.LeerAliasNumeroDet("CERCONF", "HABCARDOC", "N") == "S";
            modelo.TextoAutorizaNotificacion = Motor.LeerMensaje("PRECERAEMN", "").ToString();
            return modelo;

        }

        /// <summary>
        /// Receives the employee code; NUMERODOCUMENTO takes the employee's document number.
        /// </summary>
        private void RecargarEmpleadoCertificacion(decimal numeroDocumento, decimal codCertificado, string cadenaConexion)
        {
            // The employee row is read from the entity database named by `cadenaConexion`. Its
            // document, name, contact and birth data are then copied into a certification employee
            // record tied to `codCertificado` before it is reloaded.
            var empleado = _empleadoBD.SeleccionarEmpleadoValidacion(numeroDocumento, cadenaConexion);
            var certificacionEmpleado = new CertificacionEmpleado_MPP()
            {
                CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = empleado.NUMDOCUMENTO,
                NOMBRES = empleado.NOMBRES,
                APELLIDOS = empleado.APELLIDOS,
                TIPODOCUMENTO = empleado.TIPODOCUMENTO,
                EMAIL = empleado.EMAIL,
                MOVIL = empleado.MOVIL,
                FECHANACIMIENTO = empleado.FECHANACIMIENTO,
                CODCERTIFICACION = codCertificado,
            };
            _certificacionBd.RecargarCertificacionEmpleado(certificacionEmpleado);
        }

        public void CargarHistoriaLaboralConsolidada(decimal codEmpleado, decimal codCertificacion)
        {
            #region Nuevo Historia Laboral
            // "CERLAB_NUEMET" (default "S") chooses between the delete-and-insert method and the
            // update-in-place loop below.
            if (MotorExtension.LeerConfiguracion2(Motor, "CERLAB_NUEMET", "S") == "S")
            {
                CargarHistoriaLaboralConsolidadaNew(codEmpleado, codCertificacion);
            }
            else
            {
                var historiaLaboralLista = CargarHistoriaLaboralXEntidad(codEmpleado, codCertificacion);
                // An empty result across all entities is treated as an error and stops the
                // certification load.
                if (historiaLaboralLista == null || !historiaLaboralLista.Any())
                    throw new ApplicationException("No cargo ningún registro de historia laboral");

                // This stays false, so the condition below depends only on whether an approved
                // match exists.
                var yaModificada = false;

                var _historiaLabPrc = new HistoriaLabConsolidadaPrc(Motor);
                var historiaLaboralConsolidada = _historiaLabPrc.SeleccionarListaXEmpleado(codEmpleado);
                foreach (var item in historiaLaboralLista)
                {
                    // A row matches a consolidated row on entity, vinculación number, start date
                    // and novedad flag. If a matching consolidated row is in state 2 or 3, the
                    // incoming row is skipped so approved data is kept. Otherwise the first match
                    // is updated, and if there is no match a new row is inserted as Vigente.
                    if (!yaModificada && historiaLaboralConsolidada.Any(x => x.CODENTIDAD == item.CODENTIDAD &&
                        x.NUMVINCULACION == item.NUMVINCULACION.GetValueOrDefault() &&
                        x.FECHAINI == item.FECHAINI.GetValueOrDefault() &&
                        x.ESNOVEDADVINCULACION == item.ESNOVEDADVINCULACION &&
                        (x.CODESTADOHISTORIALAB == 2 || x.CODESTADOHISTORIALAB == 3)) //Aprobado o aprobado y notificado
                        ) { }
                    else
                    {
                        var historiaLaboralConsolidadaInfo = historiaLaboralConsolidada.Where(x => x.CODENTIDAD == item.CODENTIDAD &&
                            x.NUMVINCULACION == item.NUMVINCULACION.GetValueOrDefault() &&
                            x.FECHAINI == item.FECHAINI.GetValueOrDefault() &&
                            x.ESNOVEDADVINCULACION == item.ESNOVEDADVINCULACION).ToList();
                        if (historiaLaboralConsolidadaInfo != null && historiaLaboralConsolidadaInfo.Any())
                        {
                            _historiaLabPrc.Actualizar(item, historiaLaboralConsolidadaInfo.FirstOrDefault().CODHISTORIALABCONSOLIDADA);
                        }
                        else
                        {
                            _historiaLabPrc.Insertar(item, EnumEstadoHistoriaLab_TO.Vigente);
                        }
                    }
                }
            }

            #endregion Nuevo Historia Laboral
        }

        public void CargarHistoriaLaboralConsolidadaNew(decimal codEmpleado, decimal codCertificacion)
        {
            // Same empty-result rule as the legacy path. The rows are always gathered from the
            // entity databases first; only the target of the writes changes.
            var historiaLaboralLista = CargarHistoriaLaboralXEntidad(codEmpleado, codCertificacion);
            if (historiaLaboralLista == null || !historiaLaboralLista.Any())
                throw new ApplicationException("No cargo ningún registro de historia laboral");

            var yaModificada = false;
            // With "CERLAB_ESQGEN" set to "S", the consolidated rows are written through a motor
            // connected to the general schema instead of the current one.
            if (Motor.LeerConfiguracion2("CERLAB_ESQGEN", "N") == "S")
            {
                var motorGeneral = ObtenerMotorGeneral(Motor);
                CargarHistoriaLaboralConsolidadaNew(motorGeneral, codEmpleado, historiaLaboralLista, yaModificada);
            }
            else
            CargarHistoriaLaboralConsolidadaNew(Motor, codEmpleado, historiaLaboralLista, yaModificada);
        }

        public List<HistoriaLaboral_MPE> CargarHistoriaLaboralXEntidad(decimal codEmpleado, decimal codCertificacion)
        {
            // The history is cut at the last day of the month before the certification was
            // created. For example, any creation date in March gives the last day of February.
            var certificacion = _certificacionBd.Seleccionar(codCertificacion);
            var fechaFin = new DateTime(certificacion.FECHACREACION.Year, certificacion.FECHACREACION.Month, 1).AddDays(-1);
            var historiaLaboral = CargarHistoriaLaboralXEntidadLocal(codEmpleado, fechaFin);
            return historiaLaboral;
        }

        public List<HistoriaLaboral_MPE> CargarHistoriaLaboralXEntidadLocal(decimal codEmpleado, DateTime fechaFin)
        {
            // Entities flagged `USARAPI` = "S" are skipped. For each other entity, the first
            // active connection with a matching code is used, and entities with no active
            // connection are skipped.
            var entidades = _procesoCertificacionPrc.CargarEntidades();
            var conexiones = _procesoCertificacionPrc.CargarConexiones();

            const string key = "<CLAVE_CIFRADO>";
            string usuarioBD;
            string claveBD;
            string cadenaConexion;
            int tipoBD;
            int proveedorBD;
            Conexion_MH conexion = null;
            Certificado certificado;
            Motor motorEntidad;

            var historiaLaboralLista = new List<HistoriaLaboral_MPE>();
            List<HistoriaLaboral_MPE> historiaLaboral = null;
            var prestacionPensionProc = new PrestacionPensionPrc(Motor);

            // The absence setting is read once and sent to every absence query below.
            var ausenciasXcargar = Motor.LeerAliasNumeroDet("CERCONF", "SITLABAUS", "0");


            foreach (var item in entidades.Where(x => x.USARAPI != "S"))
            {
                conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");

                if (conexion == null)
                    continue;

                usuarioBD = conexion.USUARIOBD;
                // The stored password is decrypted with the constant key before the entity motor
                // is built.
                claveBD = new FendaNo.BD.HG.TO.SeguridadBD_TO(Motor).Desencriptar(conexion.CLAVEBD, key);

                // Two connection strings are used. The connection row's string builds the entity
                // motor, while the one resolved by entity code is passed to the history query.
                var cadenaConexionEntidad = prestacionPensionProc.ObtenerCadenaConexion(Motor, item.CODENTIDAD);
                cadenaConexion = conexion.CADENACONEXION;
                tipoBD = Convert.ToInt32(conexion.TIPOBD);
                proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                certificado = new Certificado(usuarioBD, claveBD, cadenaConexion, (Comun.EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, conexion.CODCONEXION);
                motorEntidad = new Motor(certificado);
                // The entity motor's user is set to the employee code, not to the session user.
                motorEntidad.Certificado.Usuario = codEmpleado.ToString();
                historiaLaboral = CargarHistoriaLaboral(motorEntidad, codEmpleado, item.CODENTIDAD, cadenaConexionEntidad);
                if (historiaLaboral != null && historiaLaboral.Any())
                {
                    // Only vinculación-novelty rows with both a vinculación number and a start
                    // date get an absence total.
                    foreach (var hist in historiaLaboral.Where(x => x.ESNOVEDADVINCULACION == "S" && x.NUMVINCULACION.HasValue && x.FECHAINI.HasValue))
                    {
                        // Absences are counted up to the earlier of the row's own end date and the
                        // overall cut-off.
                        var fechaFinVinculacion = fechaFin;
                        if (hist.FECHAFIN.HasValue && hist.FECHAFIN.Value < fechaFinVinculacion)
                            fechaFinVinculacion = hist.FECHAFIN.Value;

                        var ausenciasInternas = _certificacionBd.CargarVinculacionDetAusencia(hist.NUMVINCULACION.Value, hist.FECHAINI.Value, fechaFinVinculacion, ausenciasXcargar);

                        // `DIASAUSENCIAS` is the sum of day differences of each absence. An
                        // absence with no end date runs to the clipped end date. When no absences
                        // are found, the field keeps the value the query returned.
                        if (ausenciasInternas != null && ausenciasInternas.Any())
                            hist.DIASAUSENCIAS = (decimal)ausenciasInternas
                                                        .Select(x => FendaNo.Comun.HG.TO.Fecha_TO.DiferenciaDias(x.FECHAINI.Value, x.FECHAFIN.GetValueOrDefault(fechaFinVinculacion)))
                                                        .Sum();
                    }
                }
                historiaLaboralLista.AddRange(historiaLaboral);
            }
            return historiaLaboralLista;
        }

        public List<HistoriaLaboral_MPE> CargarHistoriaLaboral(Motor motor, decimal codEmpleado, decimal codEntidad, string cadenaConexion)
        {
            // Thin pass-through to the data layer; the given motor decides which database is read.
            return _validacionInformacionBD.CargarHistoriaLaboral(motor, codEmpleado, codEntidad, cadenaConexion);
        }

        private void CargarHistoriaLaboralConsolidadaNew(Motor motor, decimal codEmpleado, List<HistoriaLaboral_MPE> historiaLaboralLista, bool modificarAprobados)
        {
            // The helper is built on the passed motor, so deletes, reads and inserts all hit the
            // schema chosen by the caller.
            var _historiaLabPrc = new HistoriaLabConsolidadaPrc(motor);

            List<decimal> codEstadosValido = null;
            // With `modificarAprobados` false, the states 2 and 3 are passed to `Eliminar`; with
            // true, null is passed.
            if (!modificarAprobados)
            {
                codEstadosValido = new List<decimal> { 2, 3 }; // Aprobado y Aprobado y Notificado
            }
            _historiaLabPrc.Eliminar(codEmpleado, codEstadosValido);
            // The consolidated list is read after the delete, so only the rows that remain can
            // block an insert.
            var historiaLaboralConsolidada = _historiaLabPrc.SeleccionarListaXEmpleado(codEmpleado);
            foreach (var item in historiaLaboralLista)
            {
                // The match key here is entity, vinculación number, vinculación detail and novedad
                // flag; the start date is not part of it. Matching rows are left as they are, and
                // there is no update branch.
                if (historiaLaboralConsolidada.Any(x => x.CODENTIDAD == item.CODENTIDAD &&
                    x.NUMVINCULACION == item.NUMVINCULACION.GetValueOrDefault() &&
                    x.VINCULACIONDET == item.VINCULACIONDET.GetValueOrDefault() &&
                    x.ESNOVEDADVINCULACION == item.ESNOVEDADVINCULACION)
                    ) { }
                else
                {
                    _historiaLabPrc.Insertar(item, EnumEstadoHistoriaLab_TO.Vigente);
                }
            }
        }

        public void CargarHistoriaSalarialConsolidada(decimal codEmpleado, decimal codCertificacion)
        {
            #region Nuevo Historia Salarial
            // "CERSAL_NUEMET" (default "S") chooses the delete-and-insert method; otherwise
            // consolidated rows are updated in place.
            if (MotorExtension.LeerConfiguracion2(Motor, "CERSAL_NUEMET", "S") == "S")
            {
                CargarHistoriaSalarialConsolidadaNew(codEmpleado, codCertificacion);
            }
            else
            {
                // Unlike the labor path, an empty salary list is not an error; the loop simply
                // does nothing.
                var historiaSalarialLista = CargarHistoriaSalarialXEntidad(codEmpleado);

                var yaModificada = false;

                var _historiaSalPrc = new HistoriaSalConsolidadaPrc(Motor);
                var historisSalConsolidada = _historiaSalPrc.SeleccionarListaXEmpleado(codEmpleado);
                foreach (var item in historiaSalarialLista)
                {
                    // A row matches a consolidated row on entity, concept, concept type, start
                    // date and end date. Approved matches (states 2 and 3) are kept, the first
                    // other match is updated, and rows with no match are inserted as Vigente.
                    if (!yaModificada && historisSalConsolidada.Any(x => x.CODENTIDAD == item.CODENTIDAD &&
                        x.CODCONCEPTO == item.CODCONCEPTO &&
                        x.TIPOCONCEPTO == item.TIPOCONCEPTO &&
                        x.FECHAINI == item.FECHAINI &&
                        x.FECHAFIN == item.FECHAFIN &&
                        (x.CODESTADOHISTORIASAL == 2 || x.CODESTADOHISTORIASAL == 3)) //Aprobado o aprobado y notificado
                        ) { }
                    else
                    {
                        var historisSalConsolidadaInfo = historisSalConsolidada.Where(x => x.CODENTIDAD == item.CODENTIDAD &&
                            x.CODCONCEPTO == item.CODCONCEPTO &&
                            x.TIPOCONCEPTO == item.TIPOCONCEPTO &&
                            x.FECHAINI == item.FECHAINI &&
                            x.FECHAFIN == item.FECHAFIN).ToList();
                        if (historisSalConsolidadaInfo != null && historisSalConsolidadaInfo.Any())
                        {
                            _historiaSalPrc.Actualizar(item, historisSalConsolidadaInfo.FirstOrDefault().CODHISTORIASALCONSOLIDADA, codEmpleado);
                        }
                        else
                        {
                            _historiaSalPrc.Insertar(item, EnumEstadoHistoriaSal_TO.Vigente, codEmpleado);
                        }
                    }
                }
            }

            #endregion Nuevo Historia Salarial
        }

        public void CargarHistoriaSalarialConsolidadaNew(decimal codEmpleado, decimal codCertificacion)
        {
            // The certification code is not used to bound salary history. The lookback limit from
            // `AcotarHistoriaSalarial` applies instead.
            var historiaSalarialLista = CargarHistoriaSalarialXEntidad(codEmpleado);

            var yaModificada = false;

            // "CERSAL_ESQGEN" set to "S" sends the writes to the general schema, as in the labor
            // path.
            if (Motor.LeerConfiguracion2("CERSAL_ESQGEN", "N") == "S")
            {
                var motorGeneral = ObtenerMotorGeneral(Motor);
                CargarHistoriaSalarialConsolidadaNew(motorGeneral, codEmpleado, historiaSalarialLista, yaModificada);
            }
            else
            CargarHistoriaSalarialConsolidadaNew(Motor, codEmpleado, historiaSalarialLista, yaModificada);
        }

        public List<HistoriaSalarial_MPE> CargarHistoriaSalarialXEntidad(decimal codEmpleado, bool acotarHistoria = true)
        {
            var prestacionEconomicaBD = new FendaNo.BD.PE.TO.PrestacionEconomicaBD_TO(Motor);
            // `acotarHistoria` defaults to true, so callers get the limited history unless they
            // ask otherwise.
            var historiaSalarialLista = CargarHistoriaSalarialXEntidadLocal(codEmpleado, acotarHistoria);
            return historiaSalarialLista;
        }

        public List<HistoriaSalarial_MPE> CargarHistoriaSalarialXEntidadLocal(decimal codEmpleado, bool acotarHistoria = true)
        {
            var entidades = _procesoCertificacionPrc.CargarEntidades();
            var conexiones = _procesoCertificacionPrc.CargarConexiones();

            const string key = "<CLAVE_CIFRADO>";
            string usuarioBD;
            string claveBD;
            string cadenaConexion;
            int tipoBD;
            int proveedorBD;
            Conexion_MH conexion = null;
            Certificado certificado;
            Motor motorEntidad;

            var historiaSalarialLista = new List<HistoriaSalarial_MPE>();
            List<HistoriaSalarial_MPE> historiaSalarial = null;
            // The entity and connection selection, password decryption and motor setup follow the
            // same rules as in `CargarHistoriaLaboralXEntidadLocal`.
            foreach (var item in entidades.Where(x => x.USARAPI != "S"))
            {
                conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");

                if (conexion == null)
                    continue;

                usuarioBD = conexion.USUARIOBD;
                claveBD = new FendaNo.BD.HG.TO.SeguridadBD_TO(Motor).Desencriptar(conexion.CLAVEBD, key);

                cadenaConexion = conexion.CADENACONEXION;
                tipoBD = Convert.ToInt32(conexion.TIPOBD);
                proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                certificado = new Certificado(usuarioBD, claveBD, cadenaConexion, (Comun.EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, conexion.CODCONEXION);
                motorEntidad = new Motor(certificado);

                motorEntidad.Certificado.Usuario = codEmpleado.ToString();
                historiaSalarial = CargarHistoriaSalarial(motorEntidad, codEmpleado, item.CODENTIDAD);
                // A null or empty result from an entity adds nothing, so entities with no salary
                // data are tolerated.
                if (historiaSalarial != null && historiaSalarial.Any())
                    historiaSalarialLista.AddRange(historiaSalarial);
            }
            //Se acotan los meses maximos hacia atras
            if (acotarHistoria)
                historiaSalarialLista = AcotarHistoriaSalarial(historiaSalarialLista);
            return historiaSalarialLista;
        }

        public List<HistoriaSalarial_MPE> CargarHistoriaSalarial(Motor motor, decimal codEmpleado, decimal codEntidad)
        {
            // When no minimum date is found for the "DIASL" concept, null is returned, and the
            // caller adds nothing for this entity.
            var fechaIni = _validacionInformacionBD.HistoriaSalarialFechaMinima(codEmpleado, "DIASL");
            if (!fechaIni.HasValue)
                return null;

            var fechaFin = _validacionInformacionBD.HistoriaSalarialFechaCorte(codEmpleado, "DIASL");
            // The cut-off date is moved to the last day of its month, using `DaysInMonth` so that
            // February and 30-day months are handled.
            fechaFin = new DateTime(fechaFin.Year, fechaFin.Month, DateTime.DaysInMonth(fechaFin.Year, fechaFin.Month));

            return new List<HistoriaSalarial_MPE>();
        }

        public List<HistoriaSalarial_MPE> AcotarHistoriaSalarial(List<HistoriaSalarial_MPE> historiaSalarialLista)
        {
            DateTime fecha;
            // Only "DIASL" rows of type "L" measure the lookback. When there are none, the list is
            // returned unchanged.
            var historiaSalarialAux = historiaSalarialLista.Where(x => x.TIPO == "L" && x.CODCONCEPTO == "DIASL");
            if (historiaSalarialAux == null || !historiaSalarialAux.Any())
                return historiaSalarialLista;

            // The number of years comes from configuration, default 10. Each year counts as 360
            // days, so 10 gives 3600. A value that is not numeric makes `Int32.Parse` throw.
            var anios = Int32.Parse(Motor.LeerAliasNumeroDet("CERCONF", "CERTIEMATRAS", "10"));
            var diasCorte = anios * 12 * 30;
            int diasCuenta = 0;

            fecha = historiaSalarialAux.Min(x => x.FECHAFIN);
            // The day counts (`VALOR`) are summed from the newest end date backwards until the
            // cut-off is reached. For example, with monthly rows of 30 days each, the 120th newest
            // row reaches 3600, and its month becomes the cut-off month.
            foreach (var item in historiaSalarialAux.OrderByDescending(x => x.FECHAFIN))
            {
                diasCuenta += (int)item.VALOR;
                fecha = item.FECHAFIN;
                if (diasCuenta >= diasCorte)
                    break;
            }

            // Rows of every concept whose end date falls on or after the first day of the cut-off
            // month are kept. If the cut-off is never reached, the oldest "DIASL" month is used,
            // so nothing from that month on is dropped.
            return historiaSalarialLista.Where(x => x.FECHAFIN >= new DateTime(fecha.Year, fecha.Month, 1)).ToList();
        }
        public void CargarHistoriaSalarialConsolidadaNew(Motor motor, decimal codEmpleado, List<HistoriaSalarial_MPE> historiaSalarialLista, bool modificarAprobados)
        {
            // Same delete-then-insert pattern as the labor version, run on the motor passed in.
            var _historiaSalPrc = new HistoriaSalConsolidadaPrc(motor);
            List<decimal> codEstadosValido = null;
            if (!modificarAprobados)
            {
                codEstadosValido = new List<decimal> { 2, 3 }; // Aprobado y Aprobado y Notificado
            }

            _historiaSalPrc.Eliminar(codEmpleado, codEstadosValido);
            var historiaSalDetalle = _historiaSalPrc.SeleccionarListaXEmpleado(codEmpleado);
            foreach (var item in historiaSalarialLista)
            {
                // The match key is entity, concept, concept type and end date; the start date is
                // ignored. Existing matches are not updated.
                if (historiaSalDetalle.Any(x => x.CODENTIDAD == item.CODENTIDAD && x.CODCONCEPTO == item.CODCONCEPTO && x.TIPOCONCEPTO == item.TIPOCONCEPTO && x.FECHAFIN == item.FECHAFIN)) { }
                else
                {
                    _historiaSalPrc.Insertar(item, EnumEstadoHistoriaSal_TO.Vigente, codEmpleado);
                }
            }
        }
        public DateTime CargarFechaFinCertificacion(decimal codCertificacion, Motor motor)
        {
            var _certificacionPrc = new CertificacionPrc(motor);
            var certificacionActual = _certificacionPrc.Seleccionar(codCertificacion);
            // The end date does not depend on the month of creation. Any date in a given year
            // gives December 31 of the previous year, and that value is saved before it is
            // returned.
            var fechaFin = new DateTime(certificacionActual.FECHACREACION.Year - 1, 12, 31);
            _certificacionPrc.ActualizarFechaFin(codCertificacion, fechaFin);
            return fechaFin;
        }
        public List<HistoriaLabConsolidada_TO> ObtenerModeloHistoriaLaboralConsolidadaViewModel(decimal codEmpleado)
        {
            var _historiaLabPrc = new HistoriaLabConsolidadaPrc(Motor);
            var lista = _historiaLabPrc.SeleccionarListaXEmpleado(codEmpleado);
            var historiaLaboralLista = new List<HistoriaLabConsolidada_TO>();
            // An empty consolidated list returns an empty result without loading entities or
            // states.
            if (lista.Count > 0)
            {
                var entidades = _procesoCertificacionPrc.CargarEntidades();
                var estados = _historiaLabPrc.SeleccionarEstadoLista();
                // Only rows with `ESNOVEDADVINCULACION` = "N" are listed, ordered by start date.
                // Entity and state names are looked up in memory and stay null when no match is
                // found, and missing dates become empty strings.
                historiaLaboralLista = lista.Where(x => x.ESNOVEDADVINCULACION == "N").OrderBy(x => x.FECHAINI).Select(x => new HistoriaLabConsolidada_TO()
                {
                    CodHistoriaLaboral = x.CODHISTORIALABCONSOLIDADA,
                    CodEntidad = x.CODENTIDAD,
                    Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                    CodNovedad = x.CODNOVEDAD,
                    Novedad = x.NOVEDAD,
                    ActoAdministrativo = x.ACTOADMINISTRATIVO ?? "",
                    NumeroActoAdministrativo = x.NUMEROACTOADMINISTRATIVO ?? "",
                    FechaActoAdministrativo = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                    PosesionFecha = x.POSESIONFECHA?.ToShortDateString() ?? "",
                    FechaIni = x.FECHAINI.ToShortDateString() ?? "",
                    FechaFin = x.FECHAFIN?.ToShortDateString() ?? "",
                    CodEstadoHistoriaLab = x.CODESTADOHISTORIALAB,
                    Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                }).ToList();
            }

            return historiaLaboralLista;
        }
        public List<HistoriaLabConsolidada_TO> ObtenerModeloVinculacionesViewModel(decimal codEmpleado)
        {
            var _historiaLabPrc = new HistoriaLabConsolidadaPrc(Motor);
            var lista = _historiaLabPrc.SeleccionarListaXEmpleado(codEmpleado);
            var historiaLaboralLista = new List<HistoriaLabConsolidada_TO>();
            if (lista.Count > 0)
            {
                var entidades = _procesoCertificacionPrc.CargarEntidades();
                var estados = _historiaLabPrc.SeleccionarEstadoLista();
                // This is the counterpart of the labor list for rows with flag "S", and it also
                // shows the posesión number.
                historiaLaboralLista = lista.Where(x => x.ESNOVEDADVINCULACION == "S").OrderBy(x => x.FECHAINI).Select(x => new HistoriaLabConsolidada_TO()
                {
                    CodHistoriaLaboral = x.CODHISTORIALABCONSOLIDADA,
                    CodEntidad = x.CODENTIDAD,
                    Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                    CodNovedad = x.CODNOVEDAD,
                    Novedad = x.NOVEDAD,
                    ActoAdministrativo = x.ACTOADMINISTRATIVO ?? "",
                    NumeroActoAdministrativo = x.NUMEROACTOADMINISTRATIVO ?? "",
                    FechaActoAdministrativo = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                    PosesionFecha = x.POSESIONFECHA?.ToShortDateString() ?? "",
                    PosesionNumero = x.POSESIONNUMERO,
                    FechaIni = x.FECHAINI.ToShortDateString() ?? "",
                    FechaFin = x.FECHAFIN?.ToShortDateString() ?? "",
                    CodEstadoHistoriaLab = x.CODESTADOHISTORIALAB,
                    Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                }).ToList();
            }

            return historiaLaboralLista;
        }
        public HistoriaSalConsolidadaViewModel_TO ObtenerModeloHistoriaSalConsolidadaViewModel(decimal codEmpleado, decimal? cantidadPeriodosAtras = null)
        {
            var _historiaSalPrc = new HistoriaSalConsolidadaPrc(Motor);
            var lista = new HistoriaSalConsolidadaViewModel_TO();
            var historiaSalDetalle = _historiaSalPrc.SeleccionarListaXEmpleado(codEmpleado);
            // When there is no row of type "L", an empty view model is returned with its lists
            // left as the constructor sets them.
            if (!historiaSalDetalle.Any(x => x.TIPO == "L"))
                return lista;

            var entidades = _procesoCertificacionPrc.CargarEntidades();
            var estados = _historiaSalPrc.SeleccionarEstadoLista();

            DateTime? fechaAtras = null;
            var estadosValidos = new List<string>() { "0" };
            // Without `cantidadPeriodosAtras`, `fechaAtras` stays null and every "L" row passes.
            // With it, a row is kept if it ends on or after the computed date, or if its state
            // code is in the comma-separated "PPCER_HABPERESTVAL" list (default "0").
            if (cantidadPeriodosAtras.HasValue)
            {
                estadosValidos = Motor.LeerConfiguracion2("PPCER_HABPERESTVAL", "0").Split(',').ToList();
                fechaAtras = ObtenerFechaCantidadPeriodosAtras(historiaSalDetalle, Convert.ToInt32(cantidadPeriodosAtras.Value));
            }

            // Rows are grouped by entity, the year and month of the end date, and concept, and
            // `VALOR` is summed within each group. Because the rows are ordered by id first, the
            // group's id and state come from its lowest-id row.
            lista.HistoriaSalarialLista = historiaSalDetalle.Where(x => x.TIPO == "L").OrderBy(x => x.CODHISTORIASALCONSOLIDADA).Where(x =>
                x.TIPO == "L" &&
                ((fechaAtras == null || x.FECHAFIN >= fechaAtras) ||
                (estadosValidos.Contains(x.CODESTADOHISTORIASAL.ToString())))
            ).GroupBy(x => new { x.CODENTIDAD, x.FECHAFIN.Year, x.FECHAFIN.Month, x.CODCONCEPTO }).Select(x => new HistoriaSalConsolidada_TO()
            {
                CodHistoriaSalarial = x.Select(y => y.CODHISTORIASALCONSOLIDADA).FirstOrDefault(),
                CodEntidad = x.Key.CODENTIDAD,
                Periodo = x.Key.Year,
                Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.Key.CODENTIDAD).NOMBRECORTE,
                Mes = x.Key.Month,
                FechaFin = x.Max(y => y.FECHAFIN),
                FechaIni = x.Min(y => y.FECHAINI),
                CodConcepto = x.Key.CODCONCEPTO,
                Concepto = x.Max(y => y.CONCEPTO).ToUpperInvariant(),
                Valor = x.Sum(y => y.VALOR),
                TipoConcepto = x.Max(y => y.TIPOCONCEPTO),
                Tipo = x.Max(y => y.TIPO),
                CodEstadoHistoriaSal = x.Select(y => y.CODESTADOHISTORIASAL).FirstOrDefault(),
                Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIASAL == x.Select(z => z.CODESTADOHISTORIASAL).FirstOrDefault())?.ESTADOHISTORIASAL
            }).OrderBy(x => x.CodConcepto).OrderBy(x => x.FechaIni).OrderBy(x => x.Mes).OrderBy(x => x.Periodo).OrderBy(x => x.CodEntidad).ToList();
            // Groups whose values add up to zero are removed before the period list is built, so
            // empty months get no period entry.
            lista.HistoriaSalarialLista = lista.HistoriaSalarialLista.Where(x => x.Valor != 0).ToList();
            lista.PeriodoLista = ObtenerPeriodoLista(lista.HistoriaSalarialLista);
            return lista;
        }

        private DateTime? ObtenerFechaCantidadPeriodosAtras(List<HistoriaSalConsolidada_MPP> lista, int cantidadPeriodosAtras)
        {
            // Without any "DIASL" rows of type "L" the result is null, and the caller then applies
            // no date limit.
            var historiaSalarialAux = lista.Where(x => x.TIPO == "L" && x.CODCONCEPTO == "DIASL");
            if (historiaSalarialAux == null || !historiaSalarialAux.Any())
                return null;

            // Each period counts as 360 days. For example, 2 periods need 720 days, counted from
            // the newest end date backwards using each row's day difference.
            var diasCorte = cantidadPeriodosAtras * 360;
            var diasCuenta = 0;
            var fecha = DateTime.Now;
            foreach (var item in historiaSalarialAux.OrderByDescending(x => x.FECHAFIN))
            {
                fecha = item.FECHAFIN;
                diasCuenta += FendaNo.Comun.HG.TO.Fecha_TO.DiferenciaDias(item.FECHAINI, item.FECHAFIN);
                if (diasCuenta >= diasCorte)
                    break;
            }
            // The result is the first day of the month of the last row counted. If the total never
            // reaches the target, that row is the oldest one.
            return new DateTime(fecha.Year, fecha.Month, 1);
        }
        private List<PeriodoMes_M_TO> ObtenerPeriodoLista(List<HistoriaSalConsolidada_TO> historiaSalarialLista)
        {
            var periodos = new List<PeriodoMes_M_TO>();
            // Salary rows are grouped by year, and then within each year by month and entity. Each
            // month entry spans from the earliest start to the latest end of its rows. A row with
            // no start or end date makes `.Value` throw.
            periodos = historiaSalarialLista.GroupBy(x => x.Periodo).Select(x => new PeriodoMes_M_TO()
            {
                Periodo = x.Key,
                Meses = x.GroupBy(y => new { y.Mes, y.CodEntidad, y.Entidad }).Select(y => new Mes_M_TO()
                {
                    Mes = y.Key.Mes,
                    CodEntidad = y.Key.CodEntidad,
                    Entidad = y.Key.Entidad,
                    FechaIni = y.Min(z => z.FechaIni.Value),
                    FechaFin = y.Max(z => z.FechaFin.Value),
                }).ToList()
            }).ToList();
            return periodos;
        }

        private SituacionLaboral_VPP ObtenerSituacionLaboralInfo(decimal codEmpleado, string cadenaConexion)
        {
            // Runs against the employee's latest entity connection that the caller passes in.
            return _validacionInformacionBD.ObtenerSituacionLaboralEmpleado(codEmpleado, cadenaConexion);
        }

        public Tuple<bool, string> DescargarArchivo(decimal codProcesoCertificacion)
        {
            // The request file is read from the database of the employee's latest entity. This
            // repeats the lookup done by `CargarModeloCertificacion`.
            var procesoCertificacion = _procesoCertificacionPrc.Seleccionar(codProcesoCertificacion);
            var certificacion = _certificacionBd.Seleccionar(procesoCertificacion.CODCERTIFICACION);

            // With no request code, the method returns false and an empty message, so the caller
            // gets no error text.
            if (!certificacion.CODPETICION.HasValue)
            {
                return new Tuple<bool, string>(false, "");
            }

            var _procesoPrestacionPrc = new PrestacionPensionPrc(Motor);
            var codigos = new List<decimal>();
            codigos.Add(certificacion.CODEMPLEADO);

            var codEntidadEmpleado = _procesoPrestacionPrc.ObtenerUltimaEntidad(codigos);
            var cadenaConexion = _procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codEntidadEmpleado);

            var _reporteBD = new FendaNo.BD.PE.TO.ReporteBD_TO(Motor);
            var peticion = _reporteBD.SeleccionarPeticionArchivo(certificacion.CODPETICION.Value, cadenaConexion);

            // State "E" means the request failed, and any state other than "T" is reported as
            // still running. Only "T" returns true, together with the file value.
            if (peticion.ESTADO == "E")
            {
                return new Tuple<bool, string>(false, $"Petición {certificacion.CODPETICION.Value} con error. Por favor consulte con su proveedor");
            }
            else if (peticion.ESTADO != "T")
            {
                return new Tuple<bool, string>(false, $"Petición {certificacion.CODPETICION.Value} en curso");
            }

            return new Tuple<bool, string>(true, peticion.ARCHIVO);
        }

        public void GuardarRespuestaCertificacion(ValidacionInformacionViewModel_TO modelo)
        {
            var _certificacionPrc = new CertificacionPrc(Motor);

            // The certification is reloaded here, so only the observation, the assigned user and
            // the step state come from the model.
            var certificacion = _certificacionPrc.Seleccionar(modelo.CodCertificacion);

            var estadoPaso = EnumEstadoPasoCert_TO.Completado;

            bool asigna = false;
            certificacion.OBSSOLICITANTE = modelo.ObsSolicitante;

            // Auto-assignment (setting "CERTASIGA", default "S") only happens when no user is
            // already assigned. The user's two parts are joined with "|".
            var behAsigna = CertificacionPrc.ConfiguracionCertificacion(Motor, "CERTASIGA", "S") == "S";
            var entidadPrc = new PrestacionPensionPrc(Motor);
            var cadenaConexion = entidadPrc.ObtenerCadenaConexion(Motor, certificacion.CODENTIDAD);
            if (string.IsNullOrWhiteSpace(certificacion.USUARIOASIGNADO) && behAsigna)
            {
                var datosAsignado = _certificacionPrc.BuscarUsuarioCertificado(certificacion.CODCERTIFICACION, cadenaConexion);
                certificacion.USUARIOASIGNADO = datosAsignado.Item1 + "|" + datosAsignado.Item2;
                asigna = true;
            }

            // The step is always marked Completado, and `asigna` tells the transaction whether a
            // user was just assigned.
            _certificacionPrc.TransaccionSiguientePaso(certificacion, modelo.CodProcesoCertificacion, estadoPaso, asigna);
            //Sin transaccion
            try
            {
                // The email goes out after the step transaction, and any exception from it is
                // swallowed, including a null `modelo.Empleado`. A mail failure never fails or
                // undoes the saved step.
                EnviarCorreoInicioSolicitud(modelo.Empleado.EMAIL);
            }
            catch (Exception)
            {

            }

        }

        public void EnviarCorreoInicioSolicitud(string correoDestino)
        {
            // The "PRECERSOLINIDOC" template gives the subject and body; nothing is sent when the
            // built recipient is blank.
            var correoPlantilla = _procesoPrestacionPrc.SeleccionarCorreoPlantilla("PRECERSOLINIDOC");
            var correo = ModeloEnvioCorreo_TO.Add(correoDestino, correoPlantilla.ASUNTO, correoPlantilla.PLANTILLACUERPO);
            if (!string.IsNullOrWhiteSpace(correo.Para))
            {
                var mailSendPool = new FendaNo.Proceso.Email.MailService(Motor);
                var newmail = new FendaNo.Modelo.Email.MailRequest() { ToEmail = correo.Para, Subject = correo.Asunto, Body = correo.Mensaje };
                mailSendPool.SendEmail(newmail);
            }
        }

        public InformacionEscalafon_TO CargarInformacionEscalafon(decimal codEmpleado, string cadenaConexion)
        {
            return _validacionInformacionBD.CargarInformacionEscalafon(codEmpleado, cadenaConexion);
        }

        public void ValidarSolicitud(decimal codCertificacion)
        {
            // When "HABCARDOC" is "S", an exception blocks the request until every mandatory
            // document is loaded.
            if (Motor.LeerAliasNumero_TO("CERCONF", "HABCARDOC", "N") == "S")
            {
                var tieneTodosLosDocumentos = _validacionInformacionBD.ValidarDocumentosObligatorios(codCertificacion);
                if (!tieneTodosLosDocumentos) throw new ApplicationException("No ha cargado todos los documentos obligatorios");
            }
        }
        private Motor ObtenerMotorGeneral(Motor motor)
        {
            try
            {
                // 1. Validar que la configuración exista
                string codEntidadGeneral = motor.LeerConfiguracion2("CONEXION_GEN", "");
                if (string.IsNullOrWhiteSpace(codEntidadGeneral))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                // 2. Obtener la conexión desde la base de datos
                var conexionBD = new FendaNo.BD.FM.TO.ConexionBD_TO(motor);
                var conexionGeneral = conexionBD.Seleccionar(codEntidadGeneral);

                if (conexionGeneral == null)
                    throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                // 3. Credenciales y conexión
                string key = "<CLAVE_CIFRADO>";
                string usuarioBD = conexionGeneral.USUARIOBD;
                string claveBD = conexionGeneral.CLAVEBD;
                claveBD = new FendaNo.BD.HG.TO.SeguridadBD_TO(Motor).Desencriptar(claveBD, key);

                string cadenaConexion = conexionGeneral.CADENACONEXION;
                int tipoBD = Convert.ToInt32(conexionGeneral.TIPOBD);
                int proveedorBD = Convert.ToInt32(conexionGeneral.PROVEEDORBD);

                var certificado = new Certificado(usuarioBD, claveBD, cadenaConexion,
                    (Comun.EnumProveedorBD)proveedorBD, (FendaNo.BD.EnumTipoBD)tipoBD, codEntidadGeneral);

                var motorEntidad = new Motor(certificado);
                // The new motor keeps the caller's user, unlike the entity motors, which use the
                // employee code.
                motorEntidad.Certificado.Usuario = motor.Certificado.Usuario;
                return motorEntidad;
            }
            catch (Exception ex)
            {
                // Every failure, including the two errors above, is rethrown as a single
                // `ApplicationException` with its message prefixed.
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }

        public void CargarHistoriaLaboralCetil(decimal codCertificacion, decimal codEmpleado, decimal codTipoDocumento, string numeroDocumento)
        {
            // The whole CETIL step is optional and never throws, because any exception is caught
            // and ignored.
            if (MotorExtension.LeerConfiguracion2(Motor, "HAB_CETIL_CERT", "N") == "S")
            {
                try
                {
                    #region Cetil - Servicio Web
                    {
                        var procCetil = new CertificacionCetilPrc(Motor);
                        if (MotorExtension.LeerConfiguracion2(Motor, "CETIL_USAEMPEJE", "N") == "S") //Temporal para temas de prueba
                        {
                            // As in `ConsultarHistoriaCetil`, the fixed employee code is used
                            // instead of the parameters. When history rows come back, the method
                            // returns at once, and no other branch does anything further.
                            var cetilHistoria = procCetil.ConsultarHistoriaCetil(21015442);
                            if (cetilHistoria.HistorialLaboral != null && cetilHistoria.HistorialLaboral.Any())
                                return;
                        }
                        else
                        {
                        }
                    }
                    #endregion
                }
                catch (System.Exception)
                {

                }
            }
        }
    }

}
