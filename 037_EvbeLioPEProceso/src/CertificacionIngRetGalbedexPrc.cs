/*
 * Builds the income and withholding certificate for a teacher or a pensioner and, on one path,
 * queues a PDF report request for it. A public entry point picks the data source: teacher data
 * (SED) is gathered from every active local entity connection plus a remote API, with pension
 * payments added from the pensions schema. Pensioner data comes from the local pension records,
 * plus SED data from the entity that paid the person's benefit. Whichever path runs, the combined
 * rows are stored through the data-access object under one key and vigencia. Nested instances of
 * this class are created on other connections (Motor) so the same loaders can run against other
 * databases.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso.HttpClientes;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FendaNo.Modelo.Pensionado;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using Peticion_MPE = FendaNo.Modelo.PE.Peticion_MPE;
using Prestacion_MPE = FendaNo.Modelo.PE.Prestacion_MPE;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Process layer over CertificacionIngRetGalbedexBD; each instance is bound to the Motor passed
    /// to its constructor, and cross-database work is done by new instances built on other Motors.
    /// </summary>
    public class CertificacionIngRetGalbedexPrc : BasePrc
    {
        #region ATRIBUTOS

        /// <summary>
        /// Data-access object created on this instance's Motor; every query and insert here runs
        /// against that one connection.
        /// </summary>
        private CertificacionIngRetGalbedexBD _certificacionIngRetGalbedexBD;

        #endregion

        #region CONSTRUCTOR

        public CertificacionIngRetGalbedexPrc(Motor MotorBD) : base(MotorBD)
        {
            _certificacionIngRetGalbedexBD = new CertificacionIngRetGalbedexBD(MotorBD);
        }

        #endregion

        #region PUBLICO

        /// <summary>
        /// Consolidates the certificate rows, stores them and inserts a report request; it throws
        /// ApplicationException when nothing is found, so no empty consolidation or request is
        /// written.
        /// </summary>
        public void IniciarProcesoConsolidacionCertificado(CertificadoIngRetFiltroViewModel filtro, UsuarioExterno_M usuarioExterno = null)
        {
            // Configuration 6425 set to "S" switches the whole call to pensioner mode; any other
            // value, or the "N" default, uses the teacher (Ministerio) path.
            bool esPensionado = Motor.LeerConfiguracion(6425, "N") == "S";
            // The beneficiary fields are always overwritten, so they become null when no external
            // user is given and the loaders then fall back to the employee's own document.
            filtro.CodTipoDocumentoBeneficiario = usuarioExterno?.UsuarioExterno.CODTIPODOCUMENTO;
            filtro.NumDocumentoBeneficiario = usuarioExterno?.UsuarioExterno.NUMERODOCUMENTO;
            List<CertificadoIRGalbedex_MFM> consolidado = esPensionado
                                                        ? CargarConsolidacionCertificadoIRPensionado(filtro)
                                                        : CargarConsolidacionCertificadoIRMinisterio(filtro);
            // The empty-result message can be configured under CIR_MSGSINNOV; otherwise the
            // built-in Spanish text is used.
            if (consolidado.Count == 0)
            {
                string mensaje = Motor.LeerConfiguracion2("CIR_MSGSINNOV", "No se encontraron novedades para la vigencia seleccionada.");
                throw new ApplicationException(mensaje);
            }
            // In pensioner mode the key is filtro.NumDocumento, which
            // CargarConsolidacionCertificadoIRPensionado fills in during the load above, so the
            // load must come before this insert.
            _certificacionIngRetGalbedexBD.InsertarConsolidacionCertificadoIR(consolidado, esPensionado ? filtro.NumDocumento : filtro.CodEmpleado, filtro.Vigencia);
            // decimal.Parse throws if CIR_CODREP holds non-numeric text; when the setting is
            // absent the default code 111131 is used.
            decimal codReporte = decimal.Parse(Motor.LeerConfiguracion2("CIR_CODREP", "111131"));
            if (string.IsNullOrWhiteSpace(codReporte.ToString())) throw new ApplicationException("Debe configurar el código de reporte para el reporte de certificados CONFIGURACION2_TH: 'CIR_CODREP'");
            PeticionReporte_M peticionReporte = ObtenerPeticionReporte(codReporte, esPensionado
                                                                                        ? filtro.NumDocumento
                                                                                        : filtro.CodEmpleado, filtro.Vigencia, usuarioExterno, "EL");
            // The request's user becomes the external user's document when one exists, replacing
            // the session user set by ObtenerPeticionReporte.
            peticionReporte.Peticion.USUARIO = usuarioExterno?.UsuarioExterno.NUMERODOCUMENTO ?? Motor.Certificado.Usuario;
            InsertarPeticion(peticionReporte);
        }

        /// <summary>
        /// Variant driven by an explicit person type; it only consolidates and stores rows and does
        /// not create a report request.
        /// </summary>
        public void IniciarProcesoConsolidacionCertificado(CertificadoIngRetPeticionViewModel filtro)
        {
            // CodEmpleado is required, because the copied filter below needs a non-null value.
            if (filtro.CodEmpleado is null) throw new ApplicationException("No se encontro un empleado para el filtro de certificados");
            // A fresh filter is built so the loaders can change it, for example by overwriting
            // CodEmpleado in CargarConsolidadoEntidadPrestacion, without touching the caller's
            // object.
            CertificadoIngRetFiltroViewModel filtroConsolidado = new()
            {
                Vigencia = filtro.Vigencia,
                CodEmpleado = filtro.CodEmpleado.Value,
                CodTipoDocumentoBeneficiario = filtro.UsuarioExterno?.UsuarioExterno.CODTIPODOCUMENTO,
                NumDocumentoBeneficiario = filtro.UsuarioExterno?.UsuarioExterno.NUMERODOCUMENTO
            };
            List<CertificadoIRGalbedex_MFM> consolidado;
            // Both teacher types use the Ministerio loader, while retired teachers and legal
            // representatives use the pensioner loader; any other type throws.
            switch (filtro.TipoPersona)
            {
                case EnumTipoPersonaFiltroCertIngRet.DocenteNombramiento:
                case EnumTipoPersonaFiltroCertIngRet.DocenteProvisional:
                    consolidado = CargarConsolidacionCertificadoIRMinisterio(filtroConsolidado);
                    break;
                case EnumTipoPersonaFiltroCertIngRet.JubiladoDocente:
                case EnumTipoPersonaFiltroCertIngRet.RepresentanteLegalDocente:
                    consolidado = CargarConsolidacionCertificadoIRPensionado(filtroConsolidado);
                    break;
                default:
                    throw new ApplicationException("Tipo de persona no reconocido");
            }

            if (consolidado == null
                || consolidado.Count == 0)
            {
                string mensaje = Motor.LeerConfiguracion2("CIR_MSGSINNOV", "No se encontraron novedades para la vigencia seleccionada.");
                throw new ApplicationException(mensaje);
            }
            // This repeats the switch's pensioner grouping. Pensioner rows are keyed by the parsed
            // NumeroDocumento, which throws if that text is not numeric, and teacher rows are
            // keyed by CodEmpleado.
            bool esPensionado = filtro.TipoPersona == EnumTipoPersonaFiltroCertIngRet.RepresentanteLegalDocente || filtro.TipoPersona == EnumTipoPersonaFiltroCertIngRet.JubiladoDocente;
            _certificacionIngRetGalbedexBD.InsertarConsolidacionCertificadoIR(consolidado, esPensionado ? decimal.Parse(filtro.NumeroDocumento) : filtro.CodEmpleado.Value, filtro.Vigencia);
        }

        /// <summary>
        /// Resolves the employee or pensioner record for the filter according to the person type.
        /// </summary>
        public Empleado_MPP ObtenerCodEmpleadoPorTipoPersona(CertificadoIngRetPeticionViewModel filtro)
        {
            switch (filtro.TipoPersona)
            {
                case EnumTipoPersonaFiltroCertIngRet.DocenteNombramiento:
                    // No lookup is done for appointed teachers; the code itself is returned as
                    // both CODEMPLEADO and NUMDOCUMENTO text.
                    return new Empleado_MPP { CODEMPLEADO = filtro.CodEmpleado.Value, NUMDOCUMENTO = filtro.CodEmpleado.ToString() };
                case EnumTipoPersonaFiltroCertIngRet.JubiladoDocente:
                    return _certificacionIngRetGalbedexBD.ObtenerPensionado(filtro.NumeroDocumento, filtro.CodTipoDocumento);
                case EnumTipoPersonaFiltroCertIngRet.RepresentanteLegalDocente:
                    // With no external user this breaks out of the switch and reaches the final
                    // "not recognized" exception.
                    if (filtro.UsuarioExterno is null) break;
                    return _certificacionIngRetGalbedexBD.ObtenerPensionadoPorRepresentante(filtro.UsuarioExterno.UsuarioExterno.NUMERODOCUMENTO, filtro.UsuarioExterno.UsuarioExterno.CODTIPODOCUMENTO);
                case EnumTipoPersonaFiltroCertIngRet.DocenteProvisional:
                    if (filtro.UsuarioExterno is null) throw new ApplicationException("No se encontró un usuario externo para el filtro de certificados");
                    // For provisional teachers the record is found through the external user's
                    // beneficiary document.
                    return _certificacionIngRetGalbedexBD.ObtenerPensionadoPorBeneficiario(filtro.UsuarioExterno.UsuarioExterno.CODTIPODOCUMENTO, filtro.UsuarioExterno?.UsuarioExterno.NUMERODOCUMENTO);
            }
            throw new ApplicationException("Tipo de persona no reconocido");
        }

        /// <summary>
        /// Builds, but does not insert, a report request. Report parameters are filled by code: 1
        /// gets the employee or document, 2 the vigencia, 3 the external user's document type, 4
        /// the external user's document number, and any other code gets an empty string. Codes 3
        /// and 4 become "0" when there is no external user.
        /// </summary>
        public PeticionReporte_M ObtenerPeticionReporte(decimal codReporte, decimal codEmpleado, string vigencia, UsuarioExterno_M usuarioExterno = null, string modulo = "")
        {
            using (ReportePrc reportePrc = new ReportePrc(Motor))
            {
                Reporte_MPE reporte = reportePrc.Seleccionar(codReporte);
                // A missing report code stops the request before any parameters are read.
                if (reporte == null) throw new ApplicationException($"No existe el reporte con código {codReporte}");
                var parametros = reportePrc.SeleccionarParametroConTipo(reporte.CODREPORTE);
                // This is a deferred LINQ query, so the value mapping is evaluated again each time
                // it is enumerated below.
                var values = parametros.Select(o => new
                {
                    CodParametro = o.Parametro.CODPARAMETRO,
                    TipoDato = o.ParametroTipo.TIPODATO,
                    Valor = o.Parametro.CODPARAMETRO == new decimal(1)
                        ? codEmpleado.ToString()
                        : (o.Parametro.CODPARAMETRO == new decimal(2)
                            ? vigencia
                            : (o.Parametro.CODPARAMETRO == new decimal(3)
                                ? (usuarioExterno == null ? "0" : usuarioExterno?.UsuarioExterno.CODTIPODOCUMENTO.ToString())
                                : (o.Parametro.CODPARAMETRO == new decimal(4) ? (usuarioExterno == null ? "0" : usuarioExterno?.UsuarioExterno.NUMERODOCUMENTO) : string.Empty)))
                });
                // The parameters are sorted by code into a PeticionReporte XML element with
                // Formato PDF; each Param holds Cod, Valor and TipoDato.
                XDocument document = new XDocument(new XDeclaration("1.0", "utf-16", null), new XElement("PeticionReporte", new XElement("CodReporte", reporte.CODREPORTE), new XElement("Formato", "PDF"), new XElement("Params", values.OrderBy(o => o.CodParametro).Select(o => new XElement("Param", new XElement("Cod", o.CodParametro), new XElement("Valor", o.Valor), new XElement("TipoDato", o.TipoDato))))));
                // StringWriter is UTF-16, so the written declaration names utf-16; the
                // replacements then relabel it ISO-8859-1 and turn every double quote in the whole
                // text into a single quote.
                var stringwriter = new System.IO.StringWriter();
                var writer = new XmlTextWriter(stringwriter);
                document.WriteTo(writer);
                string paramXML = stringwriter.ToString().
                    Replace("utf-16", "ISO-8859-1").
                    Replace("\"", "'");

                // The plain-text request lists the values in the same code order. For example,
                // employee 45 with no external user and parameters 1 to 4 gives "REPORT
                // (45,<vigencia>,0,0)", where REPORT is the report's name.
                var paramValues = values.OrderBy(o => o.CodParametro).Select(a => a.Valor);
                var strValues = String.Join(",", paramValues.ToArray());
                string strPeticion = $"{reporte.REPORTE} ({strValues})";
                // The request starts in state "I" (Iniciado) with type "JR". It carries the
                // report's weight and code, and takes the connection and IP from this instance's
                // Motor certificate.
                var peticion = new Peticion_MPE { PETICION = strPeticion, USUARIO = Motor.Certificado.Usuario, PETICIONTIPO = "JR", PARAMXML = paramXML, ESTADO = "I", ESTADODESCRIPCION = "Iniciado", PROPIETARIO = "ND", CODCONEXION = Motor.Certificado.Entidad, CODMODULO = modulo, PESO = reporte.PESO, CODREPORTE = reporte.CODREPORTE, USUARIOIP = Motor.Certificado.UsuarioIP, FECHA = DateTime.Now };
                return new PeticionReporte_M { Peticion = peticion, Reporte = reporte };
            }
        }

        /// <summary>
        /// Inserts only the Peticion part of the pair and returns the value produced by the
        /// data-access insert.
        /// </summary>
        public decimal InsertarPeticion(PeticionReporte_M peticionReporte)
        {
            return _certificacionIngRetGalbedexBD.InsertarPeticion(peticionReporte.Peticion);
        }

        #endregion
        #region PRIVADO

        /// <summary>
        /// Teacher path: SED rows from the local entities and the API, followed by pension-schema
        /// rows for the same person. The cast throws if CodEmpleado is null.
        /// </summary>
        private List<CertificadoIRGalbedex_MFM> CargarConsolidacionCertificadoIRMinisterio(CertificadoIngRetFiltroViewModel filtro)
        {
            decimal? codEmpleado = filtro.CodEmpleado;
            string vigencia = filtro.Vigencia;
            Empleado_MPP empleado = _certificacionIngRetGalbedexBD.ObtenerEmpleadoInfo((decimal)codEmpleado);
            var consolidado = CargarConsolidadoSED(filtro);
            consolidado.AddRange(CargarConsolidadoPrestacion(filtro, empleado, vigencia));
            return consolidado;
        }

        /// <summary>
        /// Asks the pension scheme API, through PrestacionPrc action 11, for pensioners with the
        /// given document. Any exception is swallowed and returned as null, and callers treat null
        /// the same as an empty list.
        /// </summary>
        private List<PensionadoInfo_M> CargarListaPensionado(decimal codTipoDocumento, string numDocumento)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                {
                    AccionEsquemaPensionadosResult result = prestacionPrc.AccionEsquemaPensionadosApi(11,
                    new AccionEsquemaPensionados_M
                    {
                        CodTipoDocumento = codTipoDocumento,
                        NumeroDocumento = numDocumento
                    });
                    return !result.PensionadoInfoLista.Any()
                                                    ? new List<PensionadoInfo_M>()
                                                    : result.PensionadoInfoLista;
                }
            }
            catch
            {

                return null;
            }
        }

        /// <summary>
        /// Rows from each local entity come first, then rows from the remote API configured under
        /// CIR_API_CONSULTA; a null API result adds nothing.
        /// </summary>
        private List<CertificadoIRGalbedex_MFM> CargarConsolidadoSED(CertificadoIngRetFiltroViewModel filtro)
        {
            var prestaciones = CargarConsolidadoSEDLista(filtro);
            var prestacionesApi = ClienteCertificacionIngRetGalbedex.ConexionApi<List<CertificadoIRGalbedex_MFM>, CertificadoIngRetFiltroViewModel>(Motor, filtro, EnumConfiguracionCIRDorlenex.CIR_API_CONSULTA);
            prestaciones.AddRange(prestacionesApi ?? new List<CertificadoIRGalbedex_MFM>());
            return prestaciones;
        }

        /// <summary>
        /// Runs CargarConsolidadoSEDApi once per local entity that has an active connection ("S");
        /// entities without one are skipped silently.
        /// </summary>
        public List<CertificadoIRGalbedex_MFM> CargarConsolidadoSEDLista(CertificadoIngRetFiltroViewModel filtro)
        {
            var listaEntidades = _certificacionIngRetGalbedexBD.SeleccionarEntidadesLocales();
            var listaConexiones = _certificacionIngRetGalbedexBD.SeleccionarConexiones();
            List<CertificadoIRGalbedex_MFM> prestaciones = new List<CertificadoIRGalbedex_MFM>();
            // With CIR_ERRMULTENT = "S" a failing entity aborts the whole load. Otherwise that
            // entity's error is ignored and the other entities still contribute.
            bool mostrarErrorConexion = Motor.LeerConfiguracion2("CIR_ERRMULTENT", "N") == "S";
            foreach (var entidad in listaEntidades)
            {
                Conexion_MH conexion = listaConexiones.FirstOrDefault(x => x.CODCONEXION == entidad.CODCONEXION && x.ACTIVA == "S");
                if (conexion == null) continue;
                string clave = "<clave-desencriptacion>";
                string usuarioBd = conexion.USUARIOBD;
                // The stored database password is decrypted before the connection certificate is
                // built.
                string claveBd = SeguridadBD.Desencriptar(conexion.CLAVEBD, clave);
                string cadenaConexion = conexion.CADENACONEXION;
                int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                Certificado certificado = new Certificado(usuarioBd, claveBd, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, entidad.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
                var motorExterno = new Motor(certificado);
                // The external Motor keeps the current session user, so work on other databases is
                // attributed to the same user.
                motorExterno.Certificado.Usuario = Motor.Certificado.Usuario;
                try
                {
                    // A nested instance makes every query run on the entity's database instead of
                    // this one.
                    using (CertificacionIngRetGalbedexPrc prc = new CertificacionIngRetGalbedexPrc(motorExterno))
                    {
                        prestaciones.AddRange(prc.CargarConsolidadoSEDApi(filtro));
                    }
                }
                catch (Exception)
                {
                    if (mostrarErrorConexion) throw;
                }
            }
            return prestaciones;
        }

        /// <summary>
        /// Loads one entity's rows: severance (cesantias), interest, late-payment penalty and aid,
        /// in that order. An employee code unknown in this database yields an empty list rather
        /// than an error.
        /// </summary>
        public List<CertificadoIRGalbedex_MFM> CargarConsolidadoSEDApi(CertificadoIngRetFiltroViewModel filtro)
        {
            decimal codEmpleado = filtro.CodEmpleado;
            string vigencia = filtro.Vigencia;
            var codTipoDocumento = filtro.CodTipoDocumentoBeneficiario;
            var numDocumento = filtro.NumDocumentoBeneficiario;
            if (!_certificacionIngRetGalbedexBD.ValidarExistenciaEmpleado(filtro.CodEmpleado)) return new List<CertificadoIRGalbedex_MFM>();
            // Only severance and aid are filtered by the beneficiary's document; interest and
            // penalty use only the employee and vigencia.
            List<CertificadoIRGalbedex_MFM> prestaciones = _certificacionIngRetGalbedexBD.CargarConsolidadoCesantias(codEmpleado, vigencia, codTipoDocumento, numDocumento);
            prestaciones.AddRange(_certificacionIngRetGalbedexBD.CargarConsolidadoIntereses(codEmpleado, vigencia));
            prestaciones.AddRange(_certificacionIngRetGalbedexBD.CargarConsolidadoSancionPorMora(codEmpleado, vigencia));
            prestaciones.AddRange(_certificacionIngRetGalbedexBD.CargarConsolidadoAuxilio(codEmpleado, vigencia, codTipoDocumento, numDocumento));
            return prestaciones;
        }

        /// <summary>
        /// Pension-payment rows from whatever database this instance's Motor points to.
        /// </summary>
        private List<CertificadoIRGalbedex_MFM> CargarConsolidadoPensionado(decimal codEmpleado, string vigencia)
        {
            return _certificacionIngRetGalbedexBD.CargarConsolidadoPensionado(codEmpleado, vigencia);
        }

        /// <summary>
        /// Pensioner path: it requires the pension record and throws when none exists. It copies
        /// the record's document into filtro.NumDocumento, where the caller uses it as the storage
        /// key, then adds local pension rows and the paying entity's SED rows.
        /// </summary>
        private List<CertificadoIRGalbedex_MFM> CargarConsolidacionCertificadoIRPensionado(CertificadoIngRetFiltroViewModel filtro)
        {
            decimal codEmpleado = filtro.CodEmpleado;
            string vigencia = filtro.Vigencia;
            Empleado_MPP empleado = ObtenerPensionadoXCodEmpleado(filtro.CodEmpleado);
            if (empleado == null) throw new ApplicationException("No se encontró información de empleado");
            // Convert.ToDecimal throws if NUMDOCUMENTO is not numeric text.
            filtro.NumDocumento = Convert.ToDecimal(empleado.NUMDOCUMENTO);
            var consolidado = new List<CertificadoIRGalbedex_MFM>();
            consolidado.AddRange(CargarConsolidadoPensionado(codEmpleado, vigencia));
            consolidado.AddRange(CargarConsolidadoEntidadPrestacion(filtro, codEmpleado));
            return consolidado;
        }

        private Empleado_MPP ObtenerPensionadoXCodEmpleado(decimal codEmpleado)
        {
            return _certificacionIngRetGalbedexBD.ObtenerPensionado(codEmpleado);
        }

        /// <summary>
        /// Opens a Motor on the general external schema named by CONEXION_GENEXT. A blank setting,
        /// a missing connection or any other failure is rethrown as ApplicationException with the
        /// flattened original message.
        /// </summary>
        private static Motor ObtenerMotorGeneralExterno(Motor motor)
        {
            try
            {
                string codConexion = motor.LeerConfiguracion2("CONEXION_GENEXT", "");
                if (string.IsNullOrWhiteSpace(codConexion)) throw new ApplicationException("No fue posible cargar la configuración del esquema general externo");
                using (ConexionBD conexionBD = new ConexionBD(motor))
                {
                    var conexion = conexionBD.Seleccionar(codConexion);
                    if (conexion == null) throw new ApplicationException("No fue posible cargar la conexión del esquema general externo");
                    string clave = "<clave-desencriptacion>";
                    string usuarioBd = conexion.USUARIOBD;
                    string claveBd = conexion.CLAVEBD;
                    claveBd = SeguridadBD.Desencriptar(claveBd, clave);
                    string cadenaConexion = conexion.CADENACONEXION;
                    int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                    int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                    Certificado certificado = new Certificado(usuarioBd, claveBd, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, codConexion, string.Empty, string.Empty, string.Empty, 1);
                    var motorPensionados = new Motor(certificado);
                    motorPensionados.Certificado.Usuario = motor.Certificado.Usuario;
                    return motorPensionados;
                }
            }
            catch (Exception ex)
            {
                string mensajeException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException($"Error estableciendo la conexión: {mensajeException}");
            }
        }

        /// <summary>
        /// Same construction for the pensions schema named by CONEXION_PEN, wrapped with its own
        /// error text.
        /// </summary>
        public static Motor ObtenerMotorPensionados(Motor motor)
        {
            try
            {
                string codConexion = motor.LeerConfiguracion2("CONEXION_PEN", "");
                if (string.IsNullOrWhiteSpace(codConexion)) throw new ApplicationException("No fue posible cargar la configuración del esquema de pensionados");
                using (ConexionBD conexionBD = new ConexionBD(motor))
                {
                    var conexion = conexionBD.Seleccionar(codConexion);
                    if (conexion == null) throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");
                    string cadenaConexion = conexion.CADENACONEXION;
                    // With CONPEN_FORCON = "2" the report connection string is used, after its
                    // JDBC Oracle thin prefix is swapped for an ADO-style "Data Source=". The
                    // default "1" keeps CADENACONEXION.
                    if (motor.LeerConfiguracion2EF("CONPEN_FORCON", "1") == "2") cadenaConexion = conexion.CADENACONEXIONRPT.Replace("jdbc:oracle:thin:@", "Data Source=");
                    string clave = "<clave-desencriptacion>";
                    string usuarioBd = conexion.USUARIOBD;
                    string claveBd = conexion.CLAVEBD;
                    claveBd = SeguridadBD.Desencriptar(claveBd, clave);
                    int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                    int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                    Certificado certificado = new Certificado(usuarioBd, claveBd, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, codConexion, string.Empty, string.Empty, string.Empty, 1);
                    var motorPensionados = new Motor(certificado);
                    motorPensionados.Certificado.Usuario = motor.Certificado.Usuario;
                    return motorPensionados;

                }
            }
            catch (Exception ex)
            {
                string mensajeException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException($"Error estableciendo la conexión de la prestación: {mensajeException}");
            }
        }

        /// <summary>
        /// Lists certificate requests by the external user's document, or by the employee code when
        /// there is none; decimal.Parse throws if that document is not numeric.
        /// </summary>
        public List<PeticionArchivoCert_M> CargarPeticiones(decimal codEmpleado, UsuarioExterno_M usuarioExterno)
        {
            string numDocumento = usuarioExterno?.UsuarioExterno?.NUMERODOCUMENTO ?? codEmpleado.ToString();
            var peticiones = _certificacionIngRetGalbedexBD.CargarPeticionesCertificadoIR(decimal.Parse(numDocumento));
            return peticiones;
        }

        /// <summary>
        /// The beneficiary's document, when present, takes priority over the employee's own. No
        /// pension match returns an empty list without opening the pensions connection.
        /// </summary>
        private List<CertificadoIRGalbedex_MFM> CargarConsolidadoPrestacion(CertificadoIngRetFiltroViewModel filtro, Empleado_MPP empleado, string vigencia)
        {
            List<CertificadoIRGalbedex_MFM> consolidado = new List<CertificadoIRGalbedex_MFM>();
            var listaPensionado = CargarListaPensionado(filtro.CodTipoDocumentoBeneficiario ?? empleado.CODTIPODOCUMENTO, filtro.NumDocumentoBeneficiario ?? empleado.NUMDOCUMENTO);
            if (listaPensionado == null || !listaPensionado.Any()) return consolidado;

            var motorPrestacion = ObtenerMotorPensionados(Motor);
            using (CertificacionIngRetGalbedexPrc prc = new CertificacionIngRetGalbedexPrc(motorPrestacion))
            {
                // Only the first pensioner returned is used, and its CodEmpleado in the pensions
                // schema replaces the teacher's code.
                consolidado.AddRange(prc.CargarConsolidadoPensionado(listaPensionado.First().CodEmpleado, vigencia));
            }
            return consolidado;
        }

        /// <summary>
        /// Follows the pensioner's vinculacion reference into the general external schema to find
        /// the entity that paid the benefit, then loads SED rows on that entity's connection. A
        /// missing reference, benefit or entity Motor each give an empty list.
        /// </summary>
        private List<CertificadoIRGalbedex_MFM> CargarConsolidadoEntidadPrestacion(CertificadoIngRetFiltroViewModel filtro, decimal codEmpleado)
        {
            Motor motorEntidad;
            // The general external Motor is opened before the reference is checked, so a bad
            // CONEXION_GENEXT setting throws even for pensioners without a reference.
            Motor motorGenEx = ObtenerMotorGeneralExterno(Motor);
            decimal? vinculacionRef = _certificacionIngRetGalbedexBD.ObtenerVinculacionRef(codEmpleado);
            if (!vinculacionRef.HasValue) return new List<CertificadoIRGalbedex_MFM>();
            using (CertificacionIngRetGalbedexBD certificacionBD = new CertificacionIngRetGalbedexBD(motorGenEx))
            {
                Prestacion_MPE prestacion = certificacionBD.SeleccionarEntidadPrestacion(vinculacionRef.Value);
                if (prestacion == null) return new List<CertificadoIRGalbedex_MFM>();
                // The filter's CodEmpleado is replaced by the employee code the benefit holds in
                // the paying entity, because the SED queries there are keyed by that code.
                filtro.CodEmpleado = prestacion.CODEMPLEADO;
                motorEntidad = UtilHGPrc.ObtenerMotor(motorGenEx, prestacion.CODENTIDAD, true, "");
            }
            if (motorEntidad == null) return new List<CertificadoIRGalbedex_MFM>();
            using (CertificacionIngRetGalbedexPrc prc = new CertificacionIngRetGalbedexPrc(motorEntidad))
            {
                // CargarConsolidadoSED on the entity Motor fans out again over that database's own
                // local entities and the API.
                return prc.CargarConsolidadoSED(filtro);
            }
        }

        #endregion
    }
}
