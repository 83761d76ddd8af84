/*
 * Wraps two HTTP services configured under RNEC_ settings, plus the RegistraduriaBD table access.
 * The constructor reads both URLs, resolves the service credentials, forces TLS 1.2 and creates
 * one HttpClient for every request. The individual query posts credentials and a document number,
 * validates the first returned record against configured state codes and audits the raw response.
 * The bulk query pages through GET requests until it gets an empty page. The other methods forward
 * to RegistraduriaBD, in one case against a Motor for another schema.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace EVROLIN.HG.Proceso
{
    public class RegistraduriaServicioPrc : BasePrc
    {
        private readonly string apiUrlIndividual;
        private readonly string apiUrlMasivo;
        private string usuario;
        private string password;
        private readonly HttpClient httpClient;
        private readonly RegistraduriaBD _registraduriaBD;

        public RegistraduriaServicioPrc(Motor MotorBD) : base(MotorBD)
        {
            this.apiUrlIndividual = Motor.LeerConfiguracion2("RNEC_API_I", "https://ws-consulta.example/api/registraduria/individual");
            this.apiUrlMasivo = Motor.LeerConfiguracion2("RNEC_API_M", "https://consulta-masiva-dev.example/solictudMasiva");

            // Must run before any query, because the request body sends usuario and password.
            DesencriptarDatosServicioRegistraduria();

            // ServicePointManager is process-wide, so this applies to every connection made
            // afterwards, not only to this instance's.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            this.httpClient = new HttpClient();

            // Inicializa BD de  Registraduria
            _registraduriaBD = new RegistraduriaBD(MotorBD);
        }

        /// <summary>
        /// Blocks on the async calls with .Result. An error status makes EnsureSuccessStatusCode
        /// throw HttpRequestException. That exception is replaced by one carrying the RNEC_ERRMSJ
        /// message, with the original message as the default, as an ApplicationException, or as an
        /// HttpRequestException when errorBase is true.
        /// </summary>
        public RespuestaRegistraduria_M ConsultaRegistraduriaIndividual(string numeroDocumento, bool validarFallecido = true, bool errorBase = false)
        {
            try
            {
                string jsonRequest = JsonConvert.SerializeObject(new { usuario, clave = password, cedula = numeroDocumento });
                HttpResponseMessage response = httpClient.PostAsync(apiUrlIndividual, new StringContent(jsonRequest, Encoding.UTF8, "application/json")).Result;
                response.EnsureSuccessStatusCode();
                string responseBody = response.Content.ReadAsStringAsync().Result;

                var datos = JsonConvert.DeserializeObject<RespuestaRegistraduria_M[]>(responseBody);
                // Only the first element is used; an empty array makes the index throw an
                // exception that neither catch handles.
                RespuestaRegistraduria_M data = datos[0];

                ValidacionRespuesta(data, validarFallecido);

                // The audit entry is written only after validation passes.
                Motor.Auditoria.Pista("HG", "Registraduria", "S", responseBody);

                return data;
            }
            catch (ApplicationException ex)
            {
                // The message is kept, and the original exception, with its own inner marker such
                // as NoExiste, is placed under an inner exception whose message is Adv.
                throw new ApplicationException(ex.Message, new Exception("Adv", ex));
            }
            catch (HttpRequestException ex)
            {
                // Si el mensaje de error es interno no se puede mostrar sino solo el general.
                string mensaje = Motor.LeerConfiguracion2("RNEC_ERRMSJ", ex.Message);
                if (errorBase) throw new HttpRequestException(mensaje);
                throw new ApplicationException(mensaje);
            }
        }

        public List<Registraduria_MH> ConsultaRegistraduriaMasiva()
        {
            try
            {
                // Requests pages 1, 2, 3 and so on, stopping at the first empty JSON array. All
                // pages are held in memory, and any failing page aborts the run without a partial
                // result.
                var pagina = 1;
                var listaRegistros = new List<Registraduria_MH>();
                while (true)
                {
                    string url = apiUrlMasivo + "?pagina=" + pagina.ToString();
                    HttpResponseMessage response = httpClient.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();
                    string responseBody = response.Content.ReadAsStringAsync().Result;
                    var datos = JsonConvert.DeserializeObject<List<List<string>>>(responseBody);

                    if (datos.Count() == 0)
                    {
                        break;
                    }

                    // Each row is a positional list that needs at least 24 entries, from index 0
                    // (document number) to index 23 (blood group). Empty values can arrive as JSON
                    // null or as the text "null", and each field is checked against one form or
                    // the other. Dates that fail TransformarFecha become null, except the birth
                    // date, which becomes DateTime.MinValue.
                    var modelo = datos.Select(lista => new Registraduria_MH
                    {
                        NUMDOCUMENTO = lista[0],
                        PRIMERNOMBRE = lista[1],
                        SEGUNDONOMBRE = lista[2] ?? string.Empty,
                        PRIMERAPELLIDO = lista[3],
                        SEGUNDOAPELLIDO = lista[4],
                        PARTICULA = lista[5],
                        FECHANACIMIENTO = (TransformarFecha(lista[6]) ?? DateTime.MinValue),
                        LUGARNACIMIENTO = lista[7] == "null" ? string.Empty : lista[7],
                        GENERO = lista[8],
                        FECHADEFUNCION = lista[9] != null ? TransformarFecha(lista[9]) : null,
                        SERIAL = lista[10],
                        FECHAEXPEDICION = lista[11] != "null" ? TransformarFecha(lista[11]) : null,
                        ESTADOCEDULA = lista[12],
                        DEPARTAMENTO = lista[13],
                        MUNICIPIO = lista[14],
                        ANORESOLUCION = lista[15],
                        INFORMANTE = lista[16] == "null" ? string.Empty : lista[16],
                        LUGARNOVEDAD = lista[17] == "null" ? string.Empty : lista[17],
                        LUGARPREPARACION = lista[18] == "null" ? string.Empty : lista[18],
                        NUMERO = lista[19],
                        ESTATURA = lista[20],
                        FECHAAFECTACION = lista[21] != null ? TransformarFecha(lista[21]) : null,
                        FECHAREFERENCIA = lista[22] != null ? TransformarFecha(lista[22]) : null,
                        GRUPOSANGUINEO = lista[23] == "null" ? string.Empty : lista[23],
                        FECHACONSULTA = DateTime.Now
                    }).ToList();

                    listaRegistros.AddRange(modelo);
                    pagina++;
                }

                return listaRegistros;
            }
            catch (ApplicationException ex)
            {
                throw new ApplicationException(ex.Message);
            }
            catch (HttpRequestException ex)
            {
                throw new ApplicationException("Error: No se pudo conectar con el servicio de la Registraduria. " + ex.Message);
            }
        }

        public void InsertarRegistrosRegistraduria(List<Registraduria_MH> registros)
        {
            _registraduriaBD.InsertarRegistrosRegistraduria(registros);
        }

        /// <summary>
        /// Each code list is comma separated; for example, RNEC_COD_FALLECIDO "21,23" becomes {21,
        /// 23}, and a non-numeric entry makes decimal.Parse throw.
        /// </summary>
        public void ValidacionRespuesta(RespuestaRegistraduria_M data, bool validarFallecido)
        {
            string messageNoExiste = Motor.LeerMensaje("RNECEXISTE", "Configurar mensaje con el código RNECEXISTE");
            string messageFallecido = Motor.LeerMensaje("RNECFALL", "Configurar mensaje con el código: RNECFALL");
            string messageCancelado = Motor.LeerMensaje("RNECCAN", "Configurar mensaje con el código: RNECCAN");

            decimal[] cedulaFallecida = Motor.LeerConfiguracion2("RNEC_COD_FALLECIDO", "21").Split(',').Select(decimal.Parse).ToArray();
            decimal[] cedulaVigente = Motor.LeerConfiguracion2("RNEC_COD_VIGENTE", "0").Split(',').Select(decimal.Parse).ToArray();
            decimal[] cedulaCancelada = Motor.LeerConfiguracion2("RNEC_COD_CANCELADO", "22").Split(',').Select(decimal.Parse).ToArray();

            // The text "null" in EstadoCedula marks an unknown document; the inner message
            // NoExiste lets callers tell this case apart.
            if (data.EstadoCedula == "null") throw new ApplicationException(messageNoExiste, new Exception("NoExiste"));

            if (validarFallecido)
            {
                // A record counts as deceased when FechaDefuncion is anything but the empty string
                // or the state code is in the deceased list. This check runs before cancellation,
                // so a record matching both gets the deceased message. With validarFallecido
                // false, only the unknown-document check applies.
                if (data.FechaDefuncion != "" || cedulaFallecida.Contains(Decimal.Parse(data.EstadoCedula))) throw new ApplicationException(messageFallecido);
                if (cedulaCancelada.Contains(decimal.Parse(data.EstadoCedula))) throw new ApplicationException(messageCancelado);
            }
        }

        public Registraduria_MH SeleccionarRegistro(string numDocumento)
        {
            return _registraduriaBD.SeleccionarRegistro(numDocumento);
        }

        public Registraduria_MH SeleccionarRegistroPensionado(string numDocumento)
        {
            // Only the value S reads through the schema named by CONEXION_PEN; any other value, or
            // a missing key, uses this instance's RegistraduriaBD.
            string usaBD = System.Configuration.ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (usaBD == "S")
            {
                var motorPensionados = ObtenerMotorPensionados(Motor);
                RegistraduriaBD bd = new RegistraduriaBD(motorPensionados);
                return bd.SeleccionarRegistro(numDocumento);
            }
            else
            {
                return _registraduriaBD.SeleccionarRegistro(numDocumento);
            }
        }

        public static Motor ObtenerMotorPensionados(Motor motor)
        {
            // Builds the Motor with the same steps as ObtenerMotorGeneral in ProcesoContinuoPrc,
            // driven by the CONEXION_PEN setting, and rewraps every failure with the same prefix.
            try
            {
                string conexion = motor.LeerConfiguracion2("CONEXION_PEN", "");
                if (string.IsNullOrWhiteSpace(conexion)) throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

                using (ConexionBD oCn = new ConexionBD(motor))
                {
                    // Conexión destino: OPERACION
                    Conexion_MH ConexionBP = oCn.SeleccionarConexion(conexion);
                    if (ConexionBP == null) throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

                    string llave = "<llave-cifrado>";
                    string usuario = ConexionBP.USUARIOBD;
                    string clave = ConexionBP.CLAVEBD;
                    clave = SeguridadBD.Desencriptar(clave, llave);

                    string cadena = ConexionBP.CADENACONEXION;
                    int iPrtBD = Convert.ToInt32(ConexionBP.TIPOBD);
                    int iPvrBD = Convert.ToInt32(ConexionBP.PROVEEDORBD);

                    Certificado oCertificadoBD = new Certificado(usuario, clave, cadena, (EnumProveedorBD)iPvrBD, (EnumTipoBD)iPrtBD, conexion, string.Empty, string.Empty, string.Empty, 1m);

                    var motorPensionados = new Motor(oCertificadoBD);
                    motorPensionados.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorPensionados;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }

        public DocumentoRegistraduria_MH InsertarYActualizarArchivoEmpleado(decimal codEmpleado, string nombreArchivo, byte[] archivoDato, string formato, string usuario, decimal kbytes)
        {
            return _registraduriaBD.InsertarYActualizarArchivoEmpleado(codEmpleado, nombreArchivo, archivoDato, formato, usuario, kbytes);
        }

        public DocumentoRegistraduria_MH BuscarDocumentoRegistraduriaParaDescargar(decimal codEmpleado)
        {
            return _registraduriaBD.BuscarDocumentoRegistraduria(codEmpleado);
        }

        public void EliminarDocumento(decimal codEmpleado)
        {
            _registraduriaBD.EliminarDocuementoRegistraduria(codEmpleado);
        }

        private static DateTime? TransformarFecha(string fecha)
        {
            // Only the exact pattern with milliseconds and a trailing Z matches; for example,
            // 1990-05-17T00:00:00.000Z gives midnight with Kind Utc, while 1990-05-17 or null
            // gives null.
            if (DateTime.TryParseExact(fecha, "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime parsedDate)) return parsedDate;
            return null;
        }

        public void DesencriptarDatosServicioRegistraduria()
        {
            // The local usuario hides the field, so the fields are assigned through this. When
            // RNEC_ENCR is S, which is the default, both values are decrypted; otherwise they are
            // used as read.
            string usuario = Motor.LeerConfiguracion2("RNEC_USUARIO", "registraduria");
            string encrPassword = Motor.LeerConfiguracion2("RNEC_CONTRASENA", "<contrasena>");
            bool encriptacion = Motor.LeerConfiguracion2("RNEC_ENCR", "S") == "S" ? true: false;

            if (encriptacion)
            {
                string llave = "<llave-cifrado>";
                this.usuario = SeguridadBD.Desencriptar(usuario, llave);
                this.password = SeguridadBD.Desencriptar(encrPassword, llave);
            }
            else
            {
                this.usuario = usuario;
                this.password = encrPassword;
            }
        }


    }
}
