/*
 * Manages the document records and files attached to a novedad: listing and selecting them,
 * marking them valid, recording observations, streaming a stored file through an HTTP service, and
 * writing or deleting files on a network share. Each method ending in Api picks one of three back
 * ends: the remote API when the entity's USARAPI flag is "S"; a separate database when the entity
 * code equals the "ENTPEN" setting; otherwise the default database. Methods with an optional
 * NovedadDocumentoBD parameter fall back to the shared default instance when given null. File
 * operations run inside a ConnectToSharedFolder scope, using the server path and credentials read
 * once in the constructor.
 */
using FendaNo.Modelo.FM;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Proceso.Particular;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;



namespace FendaNo.Proceso.FM
{
    public class NovedadDocumentoPrc : BasePrc
    {
        /// <summary>
        /// Data access bound to the default connection, used whenever a method receives no
        /// NovedadDocumentoBD of its own.
        /// </summary>
        NovedadDocumentoBD _novedadDocumentoBD;
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        private readonly PadreCotizanteBD _padrecotizanteBD;
        /// <summary>
        /// Only UsarApi uses this, to read the entity's USARAPI flag.
        /// </summary>
        private readonly NovedadBD _novedadBD;

        public NovedadDocumentoPrc(Motor motor) : base(motor)
        {
            _novedadDocumentoBD = new NovedadDocumentoBD(motor);

            // The NAS user, password and server are read once per instance, so later changes to
            // the settings do not reach an existing instance.
            var usuario = motor.Settings.NASUsuario;
            var clave = motor.Settings.NASClave;
            _servidor = motor.Settings.NASServidor;
            _credenciales = new NetworkCredential(usuario, clave);

            _padrecotizanteBD = new PadreCotizanteBD(motor);
            _novedadBD = new NovedadBD(motor);
        }


        #region FORMULARIO ESCRITORIO PERMISOS

        public async Task<List<NovedadDocumento_MFM>> SeleccionarNovedadDocumentoListaAsync(decimal codNovedad, NovedadDocumentoBD novedadDocumentoBD = null)
        {
            // A null argument means the default database; the Api variants pass an instance bound
            // to the ENTPEN connection instead.
            if (novedadDocumentoBD == null) novedadDocumentoBD = _novedadDocumentoBD;
            return await novedadDocumentoBD.SeleccionarNovedadDocumentoListaAsync(codNovedad);
        }

        public async Task<List<NovedadDocumento_MFM>> SeleccionarNovedadDocumentoListaApiAsync(decimal codNovedad, decimal codEntidad)
        {
            var config = Motor.Settings.ClienteHttpConfig;
            // The API check runs before the ENTPEN comparison, so an ENTPEN entity whose USARAPI
            // flag is "S" still goes to the API.
            bool usarApi = await UsarApi(codEntidad, true);


            // The ENTPEN setting is read as text; if it is not blank but is not a valid decimal,
            // the decimal.Parse calls below throw FormatException.
            var codEntidadPens = Motor.LeerConfiguracion2("ENTPEN");
            if (usarApi)
            {
                // Unlike the other lookups, which POST a request body, this one sends codNovedad
                // as a GET query string.
                var modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<List<NovedadDocumento_MFM>, string>(MetodosHttpEnum.Get, "", Motor, config.ApiDorlenexUrl, "APIBEN_SELDOCNOV", null,
                                                                            $"codNovedad={codNovedad}");
                return modelo;
            }
            else if(!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == codEntidad)
            {
                // A new NovedadDocumentoBD is built per call on the ENTPEN entity's connection
                // string and then passed to the overload that takes an explicit instance.
                var cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));

                var bdDocumentos = new NovedadDocumentoBD(Motor, cadenaConexionPensionados);
                return await SeleccionarNovedadDocumentoListaAsync(codNovedad, bdDocumentos);
            }
            else
            {
                return await _novedadDocumentoBD.SeleccionarNovedadDocumentoListaAsync(codNovedad);
            }
        }

        #endregion

        #region FORMULARIO CUPON NOVEDAD

        public async Task<DocumentoNovMensPago_MFM> SeleccionarNovedadDocumentoCuponAsync(PadreCotizantePagoMensualDetalle modelo, NovedadDocumentoBD novedadDocumentoBD = null)
        {
            if (novedadDocumentoBD == null) novedadDocumentoBD = _novedadDocumentoBD;
            DocumentoNovMensPago_MFM documento;

            // The consecutive number decides which query runs first, and the other query is the
            // fallback. With Consecutivo 2 the "Nuevo" query runs first; with 1 or 0 the older
            // query runs first. If both return null, the method returns null.
            if (modelo.Consecutivo > 1)
            {
                documento = await novedadDocumentoBD.SeleccionarNovedadDocumentoCuponNuevoListaAsync(modelo);
                documento = documento ?? await novedadDocumentoBD.SeleccionarNovedadDocumentoCuponListaAsync(modelo);
            }
            else
            {
                documento = await novedadDocumentoBD.SeleccionarNovedadDocumentoCuponListaAsync(modelo);
                documento = documento ?? await novedadDocumentoBD.SeleccionarNovedadDocumentoCuponNuevoListaAsync(modelo);
            }

            return documento;
        }

        public async Task<DocumentoNovMensPago_MFM> SeleccionarNovDocuCuponApi(PadreCotizantePagoMensualDetalle modelo, decimal codEntidad)
        {
            var config = Motor.Settings.ClienteHttpConfig;
            var datos = new RequestPC { DetallePagoMensual = modelo };
            // The API decision reads modelo.CodEntidad, while the ENTPEN comparison below uses the
            // codEntidad parameter. Callers should pass matching values, or the two checks may
            // refer to different entities.
            var usarApi = await UsarApi(modelo.CodEntidad, true);
            var codEntidadPens = Motor.LeerConfiguracion2("ENTPEN");
            if (usarApi)
            {
                // The detail model is posted directly as the request body.
                var response = await ClienteApiDorlenex.ConsumirApiConfigurada<DocumentoNovMensPago_MFM, PadreCotizantePagoMensualDetalle>(MetodosHttpEnum.Post, modelo, Motor, config.ApiDorlenexUrl, "APINOV_SELDOCNOVCUPONPC", null);
                return response;
            }
            else if (!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == codEntidad)
            {
                var cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));

                var bd = new NovedadDocumentoBD(Motor, cadenaConexionPensionados);
                return await SeleccionarNovedadDocumentoCuponAsync(modelo, bd);
            }
            else
            {
                return await SeleccionarNovedadDocumentoCuponAsync(modelo);
            }
        }

        #endregion

        #region FORMULARIO DOCUMENTO

        /// <summary>
        /// Looks up one document by novedad and document type. Returns whatever the data layer
        /// gives for a missing row; CargarDocumentoSP treats that as null.
        /// </summary>
        public async Task<NovedadDocumento_MFM> SeleccionarAsync(decimal codNovedad, decimal codTipoDocumento, NovedadDocumentoBD novedadDocumentoBD = null)
        {
            if (novedadDocumentoBD == null) novedadDocumentoBD = _novedadDocumentoBD;
            return await novedadDocumentoBD.SeleccionarAsync(codNovedad, codTipoDocumento);
        }

        public async Task<NovedadDocumento_MFM> SeleccionarApiAsync(decimal codNovedad, decimal codTipoDocumento, decimal codEntidad)
        {
            var config = Motor.Settings.ClienteHttpConfig;
            var datos = new NovBenApiRequest { CodNovedad = codNovedad, CodTipodocumento = codTipoDocumento };
            var usarApi = await UsarApi(codEntidad, true);
            var codEntidadPens = Motor.LeerConfiguracion2("ENTPEN");
            if (usarApi)
            {
                var modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<NovedadDocumento_MFM, NovBenApiRequest>(MetodosHttpEnum.Post, datos, Motor, config.ApiDorlenexUrl, "APIBEN_SELDOCUMENTONOVEDAD", null);
                return modelo;
            }
            else if (!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == codEntidad)
            {
                var cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));

                var bd = new NovedadDocumentoBD(Motor, cadenaConexionPensionados);
                return await SeleccionarAsync(codNovedad, codTipoDocumento, bd);
            }
            else
            {
                return await SeleccionarAsync(codNovedad, codTipoDocumento);
            }
        }

        public async Task<DocumentoNovMensPago_MFM> SeleccionarMensPagAsync(decimal codNovedad, decimal codTipoDocumento, string periodoPago, NovedadDocumentoBD novedadDocumentoBD = null)
        {
            if (novedadDocumentoBD == null) novedadDocumentoBD = _novedadDocumentoBD;
            return await novedadDocumentoBD.SeleccionarMensPagAsync(codNovedad, codTipoDocumento, periodoPago);
        }

        public async Task<DocumentoNovMensPago_MFM> SeleccionarMensPagApi(decimal codNovedad, decimal codTipoDocumento, string periodoPago,decimal codEntidad)
        {
            var config = Motor.Settings.ClienteHttpConfig;
            // The entity code is sent in the request body as well, so the API receives it along
            // with the payment period.
            var datos = new RequestPC { CodNovedad = codNovedad, CodTipoDocumento = codTipoDocumento, PeriodoPago = periodoPago, CodEntidad = codEntidad };
             var usarApi = await UsarApi(codEntidad, true);
            var codEntidadPens = Motor.LeerConfiguracion2("ENTPEN");
            if (usarApi)
            {
                var modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<DocumentoNovMensPago_MFM, RequestPC>(MetodosHttpEnum.Post, datos, Motor, config.ApiDorlenexUrl, "APINOV_SELDOCMENSPAGO", null);
                return modelo;
            }
            else if (!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == codEntidad)
            {
                var cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));

                var bd = new NovedadDocumentoBD(Motor, cadenaConexionPensionados);
                return await SeleccionarMensPagAsync(codNovedad, codTipoDocumento, periodoPago, bd);
            }
            else
            {
                return await SeleccionarMensPagAsync(codNovedad, codTipoDocumento, periodoPago);
            }
        }

        public async Task<List<NovedadDocumentoObs_MFM>> SeleccionarObservacionListaAsync(decimal codNovedad, decimal codTipoDocumento, NovedadDocumentoBD novedadDocumentoBD = null)
        {
            if (novedadDocumentoBD == null) novedadDocumentoBD = _novedadDocumentoBD;
            return await novedadDocumentoBD.SeleccionarObservacionListaAsync(codNovedad, codTipoDocumento);
        }

        public async Task<List<NovedadDocumentoObs_MFM>> SeleccionarObservacionListaApiAsync(decimal codNovedad, decimal codTipoDocumento, decimal codEntidad)
        {
            var config = Motor.Settings.ClienteHttpConfig;
            var datos = new NovBenApiRequest { CodNovedad = codNovedad, CodTipodocumento = codTipoDocumento };
            // The empty list is replaced in every branch by the result of the chosen back end.
            var modelo = new List<NovedadDocumentoObs_MFM>();
            var usarApi = await UsarApi(codEntidad, true);
            var codEntidadPens = Motor.LeerConfiguracion2("ENTPEN");
            if (usarApi)
            {
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<List<NovedadDocumentoObs_MFM>, NovBenApiRequest>(MetodosHttpEnum.Post, datos, Motor, config.ApiDorlenexUrl, "APIBEN_SELOBSDOCSNOV", null);
                return modelo;
            }
            else if (!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == codEntidad)
            {
                var cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));

                var bd = new NovedadDocumentoBD(Motor, cadenaConexionPensionados);
                return await SeleccionarObservacionListaAsync(codNovedad, codTipoDocumento, bd);
            }
            else
            {
                return await SeleccionarObservacionListaAsync(codNovedad, codTipoDocumento);
            }
        }

        public async Task ActualizarEsValido(decimal codNovedad, decimal codTipoDocumento, string esValido, NovedadDocumentoBD novedadDocumentoBD = null)
        {
            if (novedadDocumentoBD == null) novedadDocumentoBD = _novedadDocumentoBD;
            await novedadDocumentoBD.ActualizarEsValido(codNovedad, codTipoDocumento, esValido);
        }
        public async Task ActualizarEsValidoApi(decimal codNovedad, decimal codTipoDocumento, string esValido, decimal codEntidad)
        {
            var config = Motor.Settings.ClienteHttpConfig;
            // The validity flag is passed through as a string with no checking here.
            var datos = new NovBenApiRequest { CodNovedad = codNovedad, EsValido = esValido, CodTipodocumento = codTipoDocumento, CodEntidad = codEntidad };
            var usarApi = await UsarApi(codEntidad, true);
            var codEntidadPens = Motor.LeerConfiguracion2("ENTPEN");

            if (usarApi)
            {
                // The API response is discarded; only the call's success or failure matters.
                await ClienteApiDorlenex.ConsumirApiConfigurada<NovedadDocumento_MFM, NovBenApiRequest>(MetodosHttpEnum.Post, datos, Motor, config.ApiDorlenexUrl, "APIBEN_ASIGESVALIDO", null);
            }
            else if (!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == codEntidad)
            {
                var cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
                var bdDocumentos = new NovedadDocumentoBD(Motor, cadenaConexionPensionados);

                // Updates the ENTPEN database through the same overload used for the default
                // database, with the instance passed explicitly.
                await ActualizarEsValido(codNovedad, codTipoDocumento, esValido, bdDocumentos);
            }
            else
            {
                await ActualizarEsValido(codNovedad, codTipoDocumento, esValido);
            }
        }

        public async Task InsertarObservacionesAsync(DocumentoObservacionNovedad documentoObservacion, NovedadDocumentoBD novedadDocumentoBD = null)
        {
            if (novedadDocumentoBD == null) novedadDocumentoBD = _novedadDocumentoBD;
            // Only the novedad, document type and text are mapped; the user is passed separately
            // below.
            var modelo = new NovedadDocumentoObs_MFM
            {
                CODNOVEDAD = documentoObservacion.CodNovedad,
                CODTIPODOCUMENTO = documentoObservacion.CodTipoDocumento,
                OBSERVACIONES = documentoObservacion.Observaciones
            };
            // The observation is stored under the user of the current Motor.
            await novedadDocumentoBD.InsertarObservacionesAsync(modelo, Motor.Usuario);
        }

        public async Task InsertarObservacionesApiAsync(DocumentoObservacionNovedad documentoObservacion)
        {
            var config = Motor.Settings.ClienteHttpConfig;
            // CodEntidad is nullable here; .Value throws InvalidOperationException when it has no
            // value, before any back end is chosen.
            var usarApi = await UsarApi(documentoObservacion.CodEntidad.Value, true);
            var codEntidadPens = Motor.LeerConfiguracion2("ENTPEN");
            if (usarApi)
            {
                await ClienteApiDorlenex.ConsumirApiConfigurada<DocumentoObservacionNovedad, DocumentoObservacionNovedad>(MetodosHttpEnum.Post, documentoObservacion, Motor, config.ApiDorlenexUrl, "APIBEN_INSERTOBS", null);
            }
            else if (!string.IsNullOrWhiteSpace(codEntidadPens) && decimal.Parse(codEntidadPens) == documentoObservacion.CodEntidad)
            {
                var cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
                var bdDocumentos = new NovedadDocumentoBD(Motor, cadenaConexionPensionados);

                await InsertarObservacionesAsync(documentoObservacion, bdDocumentos);
            }
            else
            {
                await InsertarObservacionesAsync(documentoObservacion);
            }
        }

        public async Task<NovedadDocumentoObservaciones> CargarDocumentoAsync(decimal codNovedad, decimal codTipoDocumento, decimal codEntidad)
        {
            // The document and its observations come from two separate routed calls, so each call
            // makes its own back-end decision. The document must exist: a null result fails when
            // its fields are read below.
            var documento = await SeleccionarApiAsync(codNovedad, codTipoDocumento, codEntidad);
            var observaciones = await SeleccionarObservacionListaApiAsync(codNovedad, codTipoDocumento, codEntidad);

            var procesoDocumentoObservaciones = new NovedadDocumentoObservaciones
            {
                NovedadDocumento = new NovedadDocumento
                {
                    CodNovedad = documento.CODNOVEDAD,
                    CodTipoDocumento = documento.CODTIPODOCUMENTO,
                    Ruta = documento.RUTA
                },
                Observaciones = observaciones.Select(x => new NovedadDocumentoObservacion
                {
                    CodNovedad = x.CODNOVEDAD,
                    CodTipoDocumento = x.CODTIPODOCUMENTO,
                    Observaciones = x.OBSERVACIONES,
                    Fecha = x.FECHA,
                    Usuario = x.USUARIO
                }).ToList()
            };

            return procesoDocumentoObservaciones;
        }

        #endregion

        #region STREAM DOCUMENTO

        public async Task<Stream> CargarDocumentoSP(decimal codNovedad, decimal codTipoDocumento)
        {
            // This lookup always uses the default database, with no API or ENTPEN routing.
            var novedadDocumento = await SeleccionarAsync(codNovedad, codTipoDocumento);

            if (novedadDocumento == null) throw new ApplicationException("No se encontró el documento");
            // ServicePointManager is process-wide. Unless it is left at SystemDefault, it is
            // forced to TLS 1.2 for every later connection in the process, not only this request.
            if (System.Net.ServicePointManager.SecurityProtocol != System.Net.SecurityProtocolType.SystemDefault)
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            }

            using var httpClient = new System.Net.Http.HttpClient();
            var urlBase = Motor.Settings.ClienteHttpConfig.HumanoELUrl;
            // Route and file name are URL-escaped, and a null value becomes an empty parameter.
            // tipoDocumento is fixed to N for novedad documents. The base URL must end with a
            // slash, because "api/" is appended directly.
            var urlApi = $"{urlBase}api/DocumentoSP?codigo={codNovedad}&ruta={Uri.EscapeDataString(novedadDocumento.RUTA ?? string.Empty)}&archivoNombre={Uri.EscapeDataString(novedadDocumento.NOMBRE ?? string.Empty)}&tipoDocumento=N";
            // GetAsync buffers the response content by default, so the content is fully read
            // before the stream is handed back.
            var result = await httpClient.GetAsync(urlApi);

            if (result.IsSuccessStatusCode)
            {
                // The caller receives the content stream and is responsible for disposing it.
                var stream = await result.Content.ReadAsStreamAsync();
                return stream;
            }
            else
            {
                // Any non-success status becomes an ApplicationException carrying only the reason
                // phrase, with no status code.
                throw new ApplicationException(result.ReasonPhrase);
            }
        }

        #endregion

        #region BINARIOS

        /// <summary>
        /// Writes the stream into the novedad folder for the given category, creating the folder
        /// first if needed. The incoming stream is read from its current position and is not
        /// disposed here.
        /// </summary>
        public async Task AlmacenarDocumentoAsync(decimal codNovedad, EnumNovedadCarpeta carpeta, Stream stream, string nombreArchivo)
        {
            // ValidarCarpetaAsync opens and closes its own share connection, so a second one is
            // opened below for the write.
            var path = await ValidarCarpetaAsync(codNovedad, carpeta);

            using (new Comun.ConnectToSharedFolder(_servidor, _credenciales))
            {
                // The name is resolved against the folder before any file is opened, so a name
                // that points outside the folder throws ArgumentException and nothing is written.
                path = CombinarEnCarpeta(path, nombreArchivo);
                // FileMode.Create replaces an existing file with the same name.
                using (var outputStream = new FileStream(path, FileMode.Create))
                {
                    await stream.CopyToAsync(outputStream);
                }
            }
        }

        /// <summary>
        /// Returns the folder path for a novedad and category, creating the folder if it does not
        /// exist. The decimal is written with its scale: codNovedad 15 gives "15", but 15.0m gives
        /// "15.0", which is a different folder. The enum is written by its member name.
        /// </summary>
        private async Task<string> ValidarCarpetaAsync(decimal codNovedad, EnumNovedadCarpeta carpeta)
        {
            using (new Comun.ConnectToSharedFolder(_servidor, _credenciales))
            {
                // Directory.CreateDirectory does nothing when the folder already exists, so this
                // check only skips a redundant call.
                bool existe = await Task.Run(() => Directory.Exists($@"{_servidor}\Novedades\{codNovedad}\{carpeta}"));
                if (!existe) {
                    await Task.Run(() => Directory.CreateDirectory($@"{_servidor}\Novedades\{codNovedad}\{carpeta}"));
                }
            }
            // The path is rebuilt from the same pieces and returned after the share connection is
            // closed; callers open their own connection to use it.
            return $@"{_servidor}\Novedades\{codNovedad}\{carpeta}";
        }

        private static string CombinarEnCarpeta(string carpeta, string nombreArchivo)
        {
            // GetFullPath collapses ".." segments, so the comparison below checks where the
            // combined path really resolves.
            var baseCompleta = Path.GetFullPath(carpeta);
            // If nombreArchivo is rooted, Path.Combine returns it unchanged, and the prefix check
            // below then rejects it unless it lies inside the folder.
            var ruta = Path.GetFullPath(Path.Combine(baseCompleta, nombreArchivo));
            // The trailing separator keeps a sibling such as "...\15\XY" from matching the folder
            // "...\15\X". For example, "..\otro.pdf" resolves to the parent folder and is
            // rejected.
            var prefijo = Path.EndsInDirectorySeparator(baseCompleta) ? baseCompleta : baseCompleta + Path.DirectorySeparatorChar;
            // The comparison ignores case, matching how Windows file shares treat paths.
            if (!ruta.StartsWith(prefijo, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Nombre de archivo no válido", nameof(nombreArchivo));
            return ruta;
        }

        #endregion

        #region BASE DE DATOS

        /// <summary>
        /// Records a document row through the default database only. nombreActual is kept as
        /// NOMBREORIGINAL and nuevoNombre becomes NOMBRE.
        /// </summary>
        public async Task InsertarDocumentoAsync(decimal codNovedad, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            var modelo = new NovedadDocumento_MFM
            {
                CODNOVEDAD = codNovedad,
                CODTIPODOCUMENTO = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            await _novedadDocumentoBD.InsertarDocumentoAsync(modelo);
        }

        public async Task<string> ObtenerNuevoNombreArchivoAsync(string nombreActual, decimal codNovedad, decimal codTipoDocumento)
        {
            // Only the text after the last dot is kept. "acta.final.PDF" with novedad 15 and type
            // 3 gives "NOV-CN15-TD3.PDF". A name with no dot, such as "acta", gives
            // "NOV-CN15-TD3.acta". A null name throws inside the task.
            var partes = await Task.Run(() => nombreActual.Split('.'));
            var ext = await Task.Run(() => partes[partes.Length - 1]);
            return $"NOV-CN{codNovedad}-TD{codTipoDocumento}.{ext}";
        }

        public async Task<string> EliminarDocumentoAsync(decimal codNovedad, decimal codTipoDocumento)
        {
            // The record is read before deletion because its route cannot be read once the row is
            // gone. If no record exists, reading RUTA throws after the delete has already run.
            var modelo = await SeleccionarAsync(codNovedad, codTipoDocumento);
            // Removes only the database row; the stored file stays until EliminarArchivoAsync is
            // called for it.
            await _novedadDocumentoBD.EliminarDocumentoAsync(codNovedad, codTipoDocumento);

            return modelo.RUTA;
        }

        public async Task EliminarArchivoAsync(decimal codNovedad, EnumNovedadCarpeta carpeta, string nombreArchivo)
        {
            // Deleting also goes through ValidarCarpetaAsync, so the folder is created even if it
            // did not exist.
            var path = await ValidarCarpetaAsync(codNovedad, carpeta);

            using (new Comun.ConnectToSharedFolder(_servidor, _credenciales))
            {
                // A name that resolves outside the folder throws ArgumentException here, before
                // any file check.
                path = await Task.Run(() => CombinarEnCarpeta(path, nombreArchivo));

                // A missing file is ignored, so repeated deletes do not fail.
                if (File.Exists(path))
                {
                    await Task.Run(() => File.Delete(path));
                }
            }
        }

    #endregion


    /// <summary>
    /// Decides whether a call goes to the remote API. With usar left at false it returns false
    /// without querying anything; every caller in this class passes true.
    /// </summary>
    public async Task<bool> UsarApi(decimal codEntidad, bool usar = false)
	{
		if (usar == false) return false;
		var entidad = await this._novedadBD.SeleccionarEntidadAsync(codEntidad);
		// A missing entity or any value other than an exact, upper-case "S" returns false, which
		// sends the call to a database.
		return entidad?.USARAPI == "S";
	}
	}
}
