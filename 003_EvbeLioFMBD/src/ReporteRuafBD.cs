/*
 * Builds the RUAF report data for this entity and exchanges it with the Prestaciones API. Report
 * rows come from two contexts: contributors from the FM context, and the company and document
 * types from the PE context. ObtenerAfiliadosAPI reuses the annex 1 load to answer another
 * entity's list of pensioners. The HTTP helpers call the API in a fixed order: read the base URL
 * and retry settings from app settings, log in for a bearer token, then post the payload under the
 * same retry policy. GuardarArchivoAnexo keeps one annex record per process.
 */
using EvbeLio.CL.Modelo;
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System.Data;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data.SqlClient;
using System.Data.Common;
using Polly;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using Newtonsoft.Json;
using EVROLIN.HG.Proceso.ClienteHttp;
using System.Threading.Tasks;
using System.Globalization;
using System.Data.Entity;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using GenerarTokenEntrada = EVROLIN.HG.Proceso.ClienteHttp.GenerarTokenEntradaFM;
using PrestacionLoginRespuesta_M = EVROLIN.HG.Proceso.ClienteHttp.LoginRespuestaFM;
using ProcesoAnexoDoc_MFM = FendaNo.Modelo.FM.ProcesoAnexoDoc_MFM;

namespace EvbeLio.FM.BD
{
    public class ReporteRuafBD : EVROLIN.HG.BD.BaseBD
    {
        public readonly PEPrestacionContexto _contextoPePrestacion;
        public readonly FMContexto _contextoFM;

        public ReporteRuafBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            // The PE context is built from the inherited Motor, while the FM context is built from
            // the constructor argument.
            _contextoPePrestacion = new PEPrestacionContexto(Motor);
            _contextoFM = new FMContexto(MotorBD);
        }
        /// <summary>
        /// Guardar Trazabilidad del proceso
        /// </summary>
        /// <param name="codProceso"></param>
        /// <param name="ruta"></param>
        /// <param name="nombre"></param>
        /// <param name="tipoAnexo"></param>
        public void GuardarArchivoAnexo(decimal codProceso, string ruta, string nombre, string tipoAnexo)
        {
            // Only the first annex found for the process is read, so each process keeps a single
            // record, and later calls overwrite it.
            ProcesoAnexoDoc_MFM anexoDoc = _contextoFM.ProcesoAnexoDoc_MFM.Where(x => x.CODPROCESO == codProceso).FirstOrDefault();
            if (anexoDoc == null)
            {
                ProcesoAnexoDoc_MFM procesonAnexo = new ProcesoAnexoDoc_MFM()
                {
                    CODPROCESO = codProceso,
                    NOMBREARCHIVO = nombre,
                    RUTA = ruta,
                    TIPOANEXO = tipoAnexo,
                    FECHACREACION = DateTime.Now
                };
                _contextoFM.ProcesoAnexoDoc_MFM.Add(procesonAnexo);

            }
            else
            {
                // On update only the file name and the date change; ruta and tipoAnexo keep their
                // stored values.
                anexoDoc.NOMBREARCHIVO = nombre;
                anexoDoc.FECHACREACION = DateTime.Now;
            }
            // A single save covers both the insert and the update branch.
            _contextoFM.SaveChangesGALBEDEX();
        }

        /// <summary>
        /// Payroll side of the RUAF annexes, compared by ReporteRuafPrc with the extract: for annexes 1 and 2 the
        /// contributors (CODTIPOAFILIADO 1) of AFILIADO_TFM, for annex 4 the pensions of PENSIONADORUAF_VTPP under the
        /// causante's document. ACTIVO is "1" or "0"; the department is the first two digits of the five-digit city
        /// code; the contributor (APORTANTE) is company 1.
        /// </summary>
        /// <param name="anexo">1, 2 or 4</param>
        public List<ReporteRuaf_M> CargarDetalleAfiliados(decimal anexo)
        {
            // All document types are loaded once so each contributor's type name can be looked up
            // in memory instead of querying per row.
            var tiposDocumento = _contextoPePrestacion.TipoDocumento_MPP.ToList();
            var empresa = _contextoPePrestacion.Empresa_MPP.FirstOrDefault(x => x.CODEMPRESA == 1);
            // Company 1 is copied into a new SS Empresa_MPP, and every row shares that one
            // instance; if company 1 is missing, APORTANTE is null on every row.
            var aportante = empresa == null ? null : new EvbeLio.SS.Modelo.Empresa_MPP() { CODEMPRESA = empresa.CODEMPRESA, EMPRESA = empresa.EMPRESA, NITEMPRESA = empresa.NITEMPRESA };

            // Any value other than 4, not only 1 or 2, falls through to the contributor query.
            if (anexo == 4)
            {
                // ToList pulls every pensioner before mapping, so the projection runs in memory
                // rather than in SQL.
                return _contextoPePrestacion.PensionadoRUAF_MPE.ToList().Select(p => new ReporteRuaf_M()
                {
                    TIPODOCUMENTO = p.TIPODOCUMENTO_CAUSANTE,
                    NUMERODOCUMENTO = p.DOCUMENTO_CAUSANTE,
                    APELLIDO1 = p.APELLIDO1_CAUSANTE,
                    APELLIDO2 = p.APELLIDO2_CAUSANTE,
                    NOMBRE1 = p.NOMBRE1_CAUSANTE,
                    NOMBRE2 = p.NOMBRE2_CAUSANTE,
                    FECHANACIMIENTO = p.FECHANACIMIENTO_CAUSANTE,
                    CODSEXO = p.SEXO_CAUSANTE,
                    ACTIVO = p.RETIROFECHA == null ? "1" : "0",
                    RETIROFECHA = p.RETIROFECHA,
                    POSESIONFECHA = p.POSESIONFECHA,
                    APORTANTE = aportante,
                    PENSIONADO = p
                }).ToList();
            }

            // Only CODTIPOAFILIADO 1 is filtered in the database; the type-name lookup and
            // department arithmetic run on the materialized list. TIPODOCUMENTO becomes an empty
            // string when no type matches.
            return _contextoFM.Afiliado_MFM.Where(x => x.CODTIPOAFILIADO == 1).ToList().Select(a => new ReporteRuaf_M()
            {
                CODAFILIADO = a.CODAFILIADO,
                CODTIPODOCUMENTO = a.CODTIPODOCUMENTO,
                TIPODOCUMENTO = tiposDocumento.FirstOrDefault(x => x.CODTIPODOCUMENTO == a.CODTIPODOCUMENTO)?.TIPODOCUMENTO ?? string.Empty,
                NUMERODOCUMENTO = a.NUMERODOCUMENTO,
                APELLIDO1 = a.APELLIDO1,
                APELLIDO2 = a.APELLIDO2,
                NOMBRE1 = a.NOMBRE1,
                NOMBRE2 = a.NOMBRE2,
                CODSEXO = a.CODSEXO,
                FECHANACIMIENTO = a.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = a.CODCIUDADNACIMIENTO,
                CODDEPARTAMENTONACIMIENTO = Math.Truncate(a.CODCIUDADNACIMIENTO.GetValueOrDefault() / 1000),
                CODCIUDADRESIDENCIA = a.CODCIUDADRESIDENCIA,
                CODDEPARTAMENTORESIDENCIA = Math.Truncate(a.CODCIUDADRESIDENCIA.GetValueOrDefault() / 1000),
                FECHAAFILIACION = a.FECHAAFILIACION,
                ACTIVO = a.ACTIVO,
                RETIROFECHA = a.FECHADESAFILIACION,
                APORTANTE = aportante
            }).ToList();
        }

        /// <summary>
        /// API side of annex 4 (PE API Prestacion/V1/CargarInfoReporteRuaf): the requesting entity sends its pensioners;
        /// this entity answers with its contributors (those of CargarDetalleAfiliados) whose document is the causante's
        /// document of one of them, each carrying that pension.
        /// </summary>
        public List<ReporteRuaf_M> ObtenerAfiliadosAPI(EVROLIN.HG.BD.Motor motor, ReporteRuafRequest request)
        {
            // A null ListaPensionados is treated as empty, which makes the result empty.
            var pensionados = request.ListaPensionados ?? new List<FendaNo.Modelo.Particular.PE.PensionadoRUAF_MPE>();
            // Matching is by causante document against contributor document, checking every
            // pensioner for every contributor.
            var afiliados = CargarDetalleAfiliados(1).Where(a => pensionados.Any(p => p.DOCUMENTO_CAUSANTE == a.NUMERODOCUMENTO)).ToList();
            // When several pensioners share a causante document, each matched contributor carries
            // the first of them. First cannot fail here, because the previous filter kept only
            // contributors with a match.
            afiliados.ForEach(a => a.PENSIONADO = pensionados.First(p => p.DOCUMENTO_CAUSANTE == a.NUMERODOCUMENTO));
            return afiliados;
        }

        /// <summary>
        /// Obtener Conexión de la entidad en base de datos
        /// </summary>
        /// <param name="codConexion"></param>
        /// <returns></returns>
        private EVROLIN.HG.BD.Motor ObtenerMotorEntidad(string codConexion)
        {
            try
            {
                using (ConexionBD conexionBd = new ConexionBD(Motor))
                {
                    // An unknown connection code returns null rather than throwing.
                    Conexion_MH conexionBdPensiones = conexionBd.Seleccionar(codConexion); if (conexionBdPensiones == null) return null;
                    string claveSeguridad = "<CLAVE_SEGURIDAD>";
                    string usuario = conexionBdPensiones.USUARIOBD;
                    string clave = conexionBdPensiones.CLAVEBD;
                    // The stored database password is decrypted with claveSeguridad before it goes
                    // into the certificate.
                    clave = EVROLIN.HG.BD.SeguridadBD.Desencriptar(clave, claveSeguridad);
                    string cadena = conexionBdPensiones.CADENACONEXION;
                    // TIPOBD and PROVEEDORBD are converted to int and then cast to the library
                    // enums.
                    int tipoBd = Convert.ToInt32(conexionBdPensiones.TIPOBD);
                    int proveedorBD = Convert.ToInt32(conexionBdPensiones.PROVEEDORBD);
                    EVROLIN.HG.BD.Certificado c = new EVROLIN.HG.BD.Certificado(usuario, clave, cadena, (EVROLIN.HG.BD.EnumProveedorBD)proveedorBD, (EVROLIN.HG.BD.EnumTipoBD)tipoBd, codConexion, string.Empty, string.Empty, string.Empty, decimal.One);
                    // The new engine runs under the current engine's user name, not the
                    // connection's database user.
                    EVROLIN.HG.BD.Motor m = new EVROLIN.HG.BD.Motor(c); m.Certificado.Usuario = Motor.Certificado.Usuario;
                    return m;
                }
            }
            catch (Exception ex)
            {
                string mensaje = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                // Any failure, including a decryption or conversion error, is rethrown as an
                // ApplicationException that keeps the original message text.
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + mensaje);
            }
        }
        /// <summary>
        /// Cliente http gralizado para Prestaciones
        /// </summary>
        /// <typeparam name="TSalida"></typeparam>
        /// <typeparam name="TEntrada"></typeparam>
        /// <param name="urlSolicitud"></param>
        /// <param name="objeto"></param>
        /// <param name="conexion"></param>
        /// <returns></returns>
        public TSalida ClienteHttpPrestaciones<TSalida, TEntrada>(string urlSolicitud, TEntrada objeto, Conexion_MH conexion)
        {
            string endpoint = System.Configuration.ConfigurationManager.AppSettings["UrlEndpointBasePrestacion"];
            // The relative path is appended to the base URL by plain concatenation, so the
            // configured base must already end with any separator the path needs.
            Uri uriSolicitud = new Uri(endpoint + urlSolicitud);
            ClienteHttpGeneral clienteHttp = new ClienteHttpGeneral(string.Format(CultureInfo.InvariantCulture, endpoint), "");
            PollyConfig pollyConfig = new PollyConfig()
            {
                IntentosMaximos = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["IntentosMaximos"]),
                TiempoEspera = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["TiempoEsperaPolly"])
            };
            pollyConfig.PoliticaReintentos = pollyConfig.ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);

            // The token is requested before the main call; the two requests share one retry policy
            // and one client.
            string bearerToken = ObtenerToken(clienteHttp, pollyConfig, conexion);

            TSalida resultado = default;
            // Task.Run runs the async post on the thread pool and blocks until it ends, keeping
            // the method synchronous. GetAwaiter().GetResult() rethrows the original exception
            // rather than an AggregateException once the retries are exhausted.
            Task.Run(async () => { resultado = await pollyConfig.PoliticaReintentos.ExecuteAsync(async () => await clienteHttp.PostAsync<TSalida, TEntrada>(uriSolicitud, objeto, null, bearerToken)); }).GetAwaiter().GetResult();
            return resultado;
        }

        private string ObtenerToken(ClienteHttpGeneral clienteHttp, PollyConfig pollyConfig, Conexion_MH conexion)
        {
            string endpoint = System.Configuration.ConfigurationManager.AppSettings["UrlEndpointBasePrestacion"];
            string urlSolicitud = System.Configuration.ConfigurationManager.AppSettings["UriPrestacionLogin"];
            Uri uriSolicitud = new Uri(endpoint + urlSolicitud);

            string cadenaConexion = conexion.CADENACONEXION;
            // With APIPE_FORCON set to "2" (default "1"), the report connection string is sent
            // instead. Its prefix is rewritten, so "jdbc:oracle:thin:@X" becomes "Data Source=X".
            if (Motor.LeerConfiguracion2EF("APIPE_FORCON", "1") == "2")
                cadenaConexion = conexion.CADENACONEXIONRPT.Replace("jdbc:oracle:thin:@", "Data Source=");
            // ClaveBD is sent as stored, without the decryption ObtenerMotorEntidad applies.
            // Usuario is always the literal "humano", and Entidad is the connection code.
            GenerarTokenEntrada objeto = new GenerarTokenEntrada()
            {
                CadenaConexion = cadenaConexion, UsuarioBD = conexion.USUARIOBD, ClaveBD = conexion.CLAVEBD,
                ProveedorBD = conexion.PROVEEDORBD.ToString(), TipoBD = conexion.TIPOBD.ToString(), Usuario = "humano",
                Entidad = conexion.CODCONEXION
            };

            // Solicitud del token
            PrestacionLoginRespuesta_M respuesta = null;
            // The login post carries an empty bearer token and uses the same retry policy as the
            // main request.
            Task.Run(async () => { respuesta = await pollyConfig.PoliticaReintentos.ExecuteAsync(async () => await clienteHttp.PostAsync<PrestacionLoginRespuesta_M, GenerarTokenEntrada>(uriSolicitud, objeto, null, "")); }).GetAwaiter().GetResult();
            return respuesta.access_token;
        }
    }
}
