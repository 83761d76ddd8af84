/*
 * Certification-validation steps that sit on the shared fields _procesoCertificacionPrc,
 * _certificacionPrc, _validacionInformacionBD and Motor: the salary and labour history is loaded
 * and trimmed, mandatory documents are checked, and mass external approvals are requested for the
 * current entity. A PDF report request is queued, and its state is later polled. CETIL labour
 * history and salary advances are also read. GenerarArchivo must run before DescargarArchivo can
 * succeed, because the request code it stores on the certification is what DescargarArchivo reads
 * back. Most database helpers are created per call and disposed by using blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.IO;
using Anticipo = FendaNo.Modelo.PE.Anticipo;
using ValidacionInformacionBD = EvbeLio.PP.BD.ValidacionInformacionBD;
using Peticion_MPE = FendaNo.Modelo.PE.Peticion_MPE;

namespace EvbeLio.PP.Proceso
{
    public partial class ValidacionInformacionCertificacionPrc : BasePrc
    {
        /// <summary>
        /// Keeps only the most recent stretch of history that covers the configured number of
        /// years, counting 12 months of 30 days per year. Every row needs FECHAFIN, because the
        /// final filter reads it for all rows and not just the DIASL rows.
        /// </summary>
        public List<HistoriaSalarial_MPP> AcotarHistoriaSalarial(List<HistoriaSalarial_MPP> historiaSalarialLista)
        {
            var meses = historiaSalarialLista.Where(x => x.TIPO == "L" && x.CODCONCEPTO == "DIASL");
            if (meses == null || !meses.Any())
                return historiaSalarialLista;


            // The alias value is in years and defaults to "10". With the default this gives
            // 10*12*30 = 3600 days.
            var mesesReportar = int.Parse(_procesoCertificacionPrc.SeleccionarAliasSalida("CERCONF", "CERTIEMATRAS", "10")) * 12 * 30;
            var actual = 0;

            // If the newest-first loop never reaches the target, the last row it visits is the
            // oldest one, so the whole list is kept.
            var fechaDesde = meses.Min(x => x.FECHAFIN.Value);

            // Days (VALOR) are summed from the newest row backwards. With 30-day rows, the 120th
            // row brings the total to 3600, and that row's FECHAFIN becomes the start date.
            foreach (var i in meses.OrderByDescending(x => x.FECHAFIN.Value))
            {
                actual += (int)i.VALOR;
                fechaDesde = i.FECHAFIN.Value;
                if (actual >= mesesReportar)
                    break;
            }

            // The cut starts on the first day of that row's month and applies to every row type,
            // not only the DIASL rows used for counting.
            return historiaSalarialLista.Where(x => x.FECHAFIN.Value >= new DateTime(fechaDesde.Year, fechaDesde.Month, 1)).ToList();
        }

        /// <summary>
        /// Returns null, not an empty list, when the employee has no DIASL history date. Callers
        /// must check for that.
        /// </summary>
        public List<HistoriaSalarial_MPP> CargarHistoriaSalarial(EVROLIN.HG.BD.Motor motor, decimal codEmpleado, decimal codEntidad)
        {
            using (var validacionInformacionDataRepositorio = new ValidacionInformacionBD(motor))
            {
                var fechaDesde = validacionInformacionDataRepositorio.HistoriaSalarialFechaMinima(codEmpleado, "DIASL");
                if (!fechaDesde.HasValue)
                    return null;

                var fechaHasta = validacionInformacionDataRepositorio.HistoriaSalarialFechaCorte(codEmpleado, "DIASL");
                // Moves the cut-off to the last day of its month, so a date in February ends up on
                // day 28 or 29. This way the whole final month is included.
                fechaHasta = new DateTime(fechaHasta.Year, fechaHasta.Month, DateTime.DaysInMonth(fechaHasta.Year, fechaHasta.Month));

                var historiaSalarialLista = validacionInformacionDataRepositorio.CargarHistoriaSalarial(codEmpleado, codEntidad, fechaDesde.Value, fechaHasta);
                return historiaSalarialLista;
            }
        }

        public List<HistoriaLaboral_MPP> CargarHistoriaLaboral(EVROLIN.HG.BD.Motor motor, decimal codEmpleado, decimal codEntidad)
        {
            return _validacionInformacionBD.CargarHistoriaLaboral(motor, codEmpleado, codEntidad);
        }

        /// <summary>
        /// Checks documents only when the HABCARDOC alias is "S" (the default is "N"). A failed
        /// check throws, which stops the caller.
        /// </summary>
        public void ValidarSolicitud(decimal codCertificacion)
        {
            if (this.Motor.LeerAliasNumero("CERCONF", "HABCARDOC", "N") == "S")
            {
                var valido = _validacionInformacionBD.ValidarDocumentosObligatorios(codCertificacion);
                if (!valido)
                    throw new ApplicationException("No ha cargado todos los documentos obligatorios");
            }
        }

        /// <summary>
        /// The current entity is the first one whose CODCONEXION equals the certificate's Entidad.
        /// If none matches, the method throws before any approval is requested.
        /// </summary>
        public void SolicitarAprobacionExternaMasivaHistoriaSalarial(decimal codEmpleado)
        {
            var entidades = _procesoCertificacionPrc.CargarEntidades();
            var entidad = entidades.Where(x => x.CODCONEXION == this.Motor.Certificado.Entidad).FirstOrDefault();
            if (entidad == null)
                throw new ApplicationException("No fue posible cargar la entidad actual");


            using (var historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(this.Motor))
            {
                historiaSalConsolidadaPrc.SolicitarAprobacionExternaMasiva(codEmpleado, entidad.CODENTIDAD);
            }
        }

        /// <summary>
        /// Uses the same entity lookup as the salary variant, but hands the request to the
        /// labour-history helper.
        /// </summary>
        public void SolicitarAprobacionExternaMasivaHistoriaLaboral(decimal codEmpleado)
        {
            var entidades = _procesoCertificacionPrc.CargarEntidades();
            var entidad = entidades.Where(x => x.CODCONEXION == this.Motor.Certificado.Entidad).FirstOrDefault();
            if (entidad == null)
                throw new ApplicationException("No fue posible cargar la entidad actual");


            using (var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(this.Motor))
            {
                historiaLabConsolidadaPrc.SolicitarAprobacionExternaMasiva(codEmpleado, entidad.CODENTIDAD);
            }
        }

        /// <summary>
        /// Queues an asynchronous PDF request for report 12102 and links the new request code to
        /// the certification. DescargarArchivo later reads that code to fetch the result.
        /// </summary>
        public void GenerarArchivo(decimal codCertificacion)
        {
            var certificacion = _certificacionPrc.Seleccionar(codCertificacion);
            var codReporte = new decimal(12102);

            using (var reporteBD = new ReporteBD(this.Motor))
            {
                var reporte = reporteBD.Seleccionar(codReporte);

                if (reporte == null)
                    throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReporte));

                var parametros = reporteBD.SeleccionarParametroConTipo(reporte.CODREPORTE);
                // Only the parameter with code 1 receives a value: the certification code
                // formatted with "#0", which drops the decimals (45.0 becomes "45"). Every other
                // parameter is sent empty.
                var parametrosLista = parametros.Select(a => new
                {
                    CodParametro = a.Parametro.CODPARAMETRO,
                    TipoDato = a.ParametroTipo.TIPODATO,
                    Valor = (a.Parametro.CODPARAMETRO == decimal.One ? codCertificacion.ToString("#0") : string.Empty)
                });

                var doc = new XDocument(new XDeclaration("1.0", "utf-16", null),
                    new XElement("PeticionReporte",
                        new XElement("CodReporte", reporte.CODREPORTE),
                        new XElement("Formato", "PDF"),
                        new XElement("Params", parametrosLista.OrderBy(o => o.CodParametro).Select(o => new XElement("Param",
                                                                                    new XElement("Cod", o.CodParametro),
                                                                                    new XElement("Valor", o.Valor),
                                                                                    new XElement("TipoDato", o.TipoDato))))));
                // The XML is written through a StringWriter, so the declaration says utf-16. The
                // text is then relabelled as ISO-8859-1, and double quotes are swapped for single
                // quotes before it is stored.
                var SW = new StringWriter();
                var XTW = new XmlTextWriter(SW);
                doc.WriteTo(XTW);
                var paramsXml = SW.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");


                // Values are taken in parameter-code order. For three parameters this builds "NAME
                // (45,,)".
                var valores = parametrosLista.OrderBy(a => a.CodParametro).Select(a => a.Valor);
                var valoresString = string.Join(",", valores.ToArray());
                var peticion = reporte.REPORTE + " (" + valoresString + ")";

                var informacionPeticion = new Peticion_MPE()
                {
                    PETICION = peticion,
                    USUARIO = this.Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = paramsXml,
                    ESTADO = "I", //INICIADO
                    ESTADODESCRIPCION = "Iniciado", //INICIADO
                    PROPIETARIO = "ND",
                    CODCONEXION = this.Motor.Certificado.Entidad,
                    PESO = reporte.PESO,
                    CODREPORTE = reporte.CODREPORTE,
                    USUARIOIP = this.Motor.Certificado.UsuarioIP,
                    FECHA = DateTime.Now
                };

                // The inserted request code must be written back onto the certification. Without
                // it, DescargarArchivo reports that nothing exists.
                decimal codPeticion = 0;
                using (var pensionRespuestaBD = new PensionRespuestaBD(this.Motor))
                {
                    codPeticion = pensionRespuestaBD.InsertarPeticion(informacionPeticion);
                }

                using (var certificacionBd = new CertificacionBD(this.Motor))
                {
                    certificacionBd.ActualizarPeticion(codCertificacion, codPeticion);
                }
            }
        }

        /// <summary>
        /// Returns (true, ARCHIVO) only when the request state is "T". A missing request gives
        /// (false, ""), the state "E" gives an error message, and any other state is reported as
        /// still in progress.
        /// </summary>
        public Tuple<bool, string> DescargarArchivo(decimal codProcesoCertificacion)
        {
            var procesoCertificacion = _procesoCertificacionPrc.Seleccionar(codProcesoCertificacion);
            var certificacion = _certificacionPrc.Seleccionar(procesoCertificacion.CODCERTIFICACION);

            //si es la primera que crea o no tiene ningun registro nuevo
            if (!certificacion.CODPETICION.HasValue)
                return new Tuple<bool, string>(false, "");

            using (var repBD = new ReporteBD(Motor))
            {
                var peticionArchivo = repBD.SeleccionarPeticionArchivo(certificacion.CODPETICION.Value);

                if (peticionArchivo.ESTADO == "E")
                    return new Tuple<bool, string>(false, string.Format("Petición {0} con error. Por favor consulte con su proveedor",
                                                                          certificacion.CODPETICION.Value));
                else if (peticionArchivo.ESTADO != "T")
                    return new Tuple<bool, string>(false, string.Format("Petición {0} en curso", certificacion.CODPETICION.Value));

                return new Tuple<bool, string>(true, peticionArchivo.ARCHIVO);
            }
        }

        /// <summary>
        /// Builds a second Motor for the connection named by the CONEXION_GEN setting. The stored
        /// password is decrypted, and the user of the calling Motor is copied onto the new one.
        /// </summary>
        private EVROLIN.HG.BD.Motor ObtenerMotorGeneral(EVROLIN.HG.BD.Motor motor)
        {
            try
            {
                var conexionGen = motor.LeerConfiguracion2("CONEXION_GEN", "");
                if (string.IsNullOrWhiteSpace(conexionGen))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                using (var conexionDataRepositorio = new FM.BD.ConexionBD(motor))
                {
                    var conexion = conexionDataRepositorio.Seleccionar(conexionGen);
                    if (conexion == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                    var encriptarClave = "CLAVE_ENCRIPTACION_PLACEHOLDER";
                    var usuarioBd = conexion.USUARIOBD;
                    var claveBd = conexion.CLAVEBD;
                    // The stored password is decrypted with the fixed key above before the
                    // certificate is built.
                    claveBd = EVROLIN.HG.BD.SeguridadBD.Desencriptar(claveBd, encriptarClave);
                    var cadenaConexion = conexion.CADENACONEXION;
                    var tipoBd = Convert.ToInt32(conexion.TIPOBD);
                    var proveedorBd = Convert.ToInt32(conexion.PROVEEDORBD);

                    var certificadoEntidad = new EVROLIN.HG.BD.Certificado(usuarioBd, claveBd, cadenaConexion,
                        (EVROLIN.HG.BD.EnumProveedorBD)proveedorBd, (EVROLIN.HG.BD.EnumTipoBD)tipoBd, conexionGen, string.Empty,
                        string.Empty, string.Empty, 1);

                    var motorEntidad = new EVROLIN.HG.BD.Motor(certificadoEntidad);
                    motorEntidad.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorEntidad;
                }
            }
            catch (Exception ex)
            {
                // Every failure is rewrapped with this prefix, including the ApplicationExceptions
                // thrown inside the try. Those messages therefore carry the prefix once more.
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }

        public void DefinirPeriodosAValidar(decimal codCertificacion, decimal cantidadPeriodosValidar)
        {
            _validacionInformacionBD.ActualizarCantidadPeriodosValidar(codCertificacion, cantidadPeriodosValidar);
        }

        /// <summary>
        /// Runs only when HAB_CETIL_CERT is "S". Failures are not thrown: their message is saved as
        /// the certification's last CETIL error.
        /// </summary>
        public void CargarHistoriaLaboralCetil(decimal codCertificacion, decimal codEmpleado, decimal codTipoDocumento, string numeroDocumento)
        {
            var habCetCert = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N") == "S";
            if (habCetCert)
            {
                try
                {
                    using (var certificacionCetilPrc = new CertificacionCetilPrc(Motor))
                    {
                        //Controlar para configuración de entidades sólo por empleado, no por cedula (ingreso manual EO) »
                        var usaEmpleado = Motor.LeerConfiguracion2("CETIL_USAEMPEJE", "N") == "S";
                        if (usaEmpleado)
                        {
                            #region [Registros manuales]
                            // In employee mode, the step stops as soon as the history under this
                            // fixed code already has entries. This keeps the service from being
                            // queried again.
                            var historias = certificacionCetilPrc.ConsultarHistoriaCetil(21015442);
                            if (historias.HistorialLaboral != null && historias.HistorialLaboral.Any())
                                return;
                            // The service is queried with a fixed document type and number, and
                            // the result is stored under the given employee.
                            var historiaLaboralCetil = certificacionCetilPrc.ConsultarHistoriaLaboralService(1, "10000001");
                            certificacionCetilPrc.ActualizarHistoriaCetil(codEmpleado, historiaLaboralCetil);
                            #endregion
                        }
                        else
                        {
                            #region [Registros normales]
                            // In normal mode, the caller's document type and number are used, and
                            // the result is stored for codEmpleado.
                            var historiaLaboralCetil = certificacionCetilPrc.ConsultarHistoriaLaboralService(codTipoDocumento, numeroDocumento);
                            certificacionCetilPrc.ActualizarHistoriaCetil(codEmpleado, historiaLaboralCetil); 
                            #endregion
                        }
                    }
                }
                catch (Exception e)
                {
                    _certificacionPrc.ActualizarUltimoErrorCetil(codCertificacion, e.Message);
                }
            }
        }

        /// <summary>
        /// When CETIL is disabled, an empty model is returned instead of null. In employee mode,
        /// the query uses code 0 rather than codEmpleado.
        /// </summary>
        public CetilHistorias_M ConsultarHistoriaCetil(decimal codEmpleado)
        {
            var habCetCert = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N") == "S";
            if (habCetCert)
            {
                using (var certificacionCetilPrc = new CertificacionCetilPrc(Motor))
                {
                    var usaEmpleado = Motor.LeerConfiguracion2("CETIL_USAEMPEJE", "N") == "S";
                    if (usaEmpleado)
                    {
                        return certificacionCetilPrc.ConsultarHistoriaCetil(0);
                    }
                    return certificacionCetilPrc.ConsultarHistoriaCetil(codEmpleado);
                }
            }
            else return new CetilHistorias_M();
        }

        public DateTime? ObtenerFechaGestionPorEstado(decimal codHistoriaSalarialConsolidada, decimal codMotivoGestionHistoria)
        {
            using (var histSalCon = new HistoriaSalConsolidadaBD(Motor))
            {
                return histSalCon.ObtenerFechaGestionHistoriaSalarialPorEstado(codHistoriaSalarialConsolidada, codMotivoGestionHistoria);
            }
        }

        public List<string> LeerColeccionConcepto(string codColeccion)
        {
            return _validacionInformacionBD.LeerColeccionConcepto(codColeccion);
        }

        public List<ConceptoTpeModel> FiltrarConceptos(string conceptos)
        {
            return _validacionInformacionBD.FiltrarConceptos(conceptos);
        }

        /// <summary>
        /// Loan types and transaction types come from comma-separated settings. An entry that
        /// cannot be parsed, such as an empty item left by a trailing comma, makes
        /// Convert.ToDecimal throw.
        /// </summary>
        public List<Anticipo> CargarAnticipos2(decimal codEmpleado)
        {
            var CERT_TIPPRE = Motor.LeerConfiguracion2("CERT_TIPPRE", "5,7,30,31,32,33,34");
            var tipoPrestamo = CERT_TIPPRE.Split(',').Select(x => Convert.ToDecimal(x)).ToList();
            var CERT_TIPTRA = Motor.LeerConfiguracion2("CERT_TIPTRA", "1");
            var tipoTransaccion = CERT_TIPTRA.Split(',').Select(x => Convert.ToDecimal(x)).ToList();
            var anticipos = new List<Anticipo>();

            // Internal and external advances are appended in that order. A null result from either
            // query is skipped, so the method returns an empty list rather than null.
            var data = _validacionInformacionBD.SeleccionarAnticipos(codEmpleado, tipoPrestamo, tipoTransaccion);
            if (data != null)
                anticipos.AddRange(data);

            data = _validacionInformacionBD.SeleccionarAnticiposExternos(codEmpleado, tipoPrestamo, tipoTransaccion);
            if (data != null)
                anticipos.AddRange(data);

            return anticipos;
        }
    }
}
