/*
 * Drives certificate requests against the CETIL SOAP service and keeps their local record in the
 * database. Public methods filing or refreshing a request call private helpers that open a fresh
 * service client, force TLS 1.2 where needed, send the request and map the transaction code to a
 * message. On success they persist the request, its state and a history row through the
 * certification data layer. The filed request model is stored as UTF-8 JSON, so ConsultarSolicitud
 * can rebuild it later. The labour and salary history is fetched from the service, then saved and
 * read back through a second data-layer object.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Modelo.Cetil.Dto;
using EvbeLio.PP.Modelo.Cetil.Entity;
using EvbeLio.PP.Modelo.Cetil.ViewModel;
using EvbeLio.PP.Proceso.CetilService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;


namespace EvbeLio.PP.Proceso
{
    public class CertificacionCetilPrc : BasePrc
    {
        #region propiedades    
        /// <summary>
        /// Both data-layer objects are built from the same Motor in the constructor and disposed
        /// together in Dispose.
        /// </summary>
        private CertificacionBD _certificacionBD;
        private CertificacionCetilBD _certificacionCetilBD;
        /// <summary>
        /// Member names are written with ToString into the TIPOEVENTO column of history rows, so
        /// renaming a member changes the text stored for new events.
        /// </summary>
        private enum TipoEvento { SolicitarCertificacion, ConsultarEstado, DescargarCertificacion }
        #endregion

        #region construtor
        public CertificacionCetilPrc(Motor MotorPrc) : base(MotorPrc)
        {
            _certificacionBD = new CertificacionBD(this.Motor);
            _certificacionCetilBD = new CertificacionCetilBD(this.Motor);
        }
        #endregion

        #region dispose
        /// <summary>
        /// Disposes the data-layer objects only on explicit disposal, but clears the fields in both
        /// paths before handing off to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _certificacionBD.Dispose();
                _certificacionCetilBD.Dispose();
            }

            _certificacionBD = null;
            _certificacionCetilBD = null;

            base.Dispose(disposing);
        }
        #endregion

        #region operaciones CRUD
        public void ListarEntidadesCertificadoras()
        {
        }
        #endregion

        #region Generales
        /// <summary>
        /// Files one CETIL request per entry in Entidades and writes each outcome onto that entry's
        /// Empleador.EstadoSolicitud. A null model, person or empty dictionary returns the input
        /// untouched. The cast of Parametros throws here, outside any handler, if it holds a
        /// non-null value that is not a Dictionary&lt;string, object&gt;.
        /// </summary>
        public Solicitud RadicarSolicitud(Solicitud modelo)
        {
            if (modelo != null && modelo.Persona != null && modelo.Entidades != null && modelo.Entidades.Count > 0)
            {
                foreach (var entidad in modelo.Entidades)
                {
                    entidad.Value.Empleador.EstadoSolicitud = SolicitarCertificacion(modelo.Persona, entidad.Value, (Dictionary<string, object>)modelo.Parametros);
                }
            }

            return modelo;
        }

        /// <summary>
        /// Rebuilds a request from the JSON blob saved by GuardarSolicitudEnBD. Because that blob
        /// holds a single Entidad, the result has exactly one dictionary entry keyed by the
        /// employer NIT, and KeyEntidad is set to the same NIT. Returns null when no blob exists or
        /// it deserializes to null.
        /// </summary>
        public Solicitud ConsultarSolicitud(string numSolicitud)
        {
            Solicitud data = null;
            byte[] blob = _certificacionBD.ObtenerModeloSolicitudCetil(numSolicitud);

            if (blob == null) return data;

            DtoModeloSolicitud dto = ClobModelo<DtoModeloSolicitud>(blob);

            if (dto != null)
            {
                data = new Solicitud();
                data.NumeroSolicitud = numSolicitud;
                data.Persona = dto.Persona;
                data.KeyEntidad = dto.Entidad.Empleador.Nit;
                data.Entidades = new Dictionary<string, Entidad>();
                data.Entidades.Add(dto.Entidad.Empleador.Nit, dto.Entidad);
            }

            return data;
        }

        /// <summary>
        /// Queries CETIL for the current state (recording it in the database on success) and stores
        /// the response on the entity named by KeyEntidad. If that key is absent from Entidades,
        /// the response is dropped and the request is returned unchanged.
        /// </summary>
        public Solicitud ActualizarEstadoSolicitud(Solicitud solicitud)
        {
            DtoServiceResponse result = ConsultarEstadoCertificacion(solicitud.NumeroSolicitud);
            string key = solicitud.KeyEntidad;

            if (solicitud.Entidades.ContainsKey(key))
            {
                solicitud.Entidades[key].Empleador.EstadoSolicitud = result;
            }

            return solicitud;
        }

        /// <summary>
        /// Returns null when the service gave no document, otherwise decodes the Base64 text.
        /// Convert.FromBase64String throws FormatException on malformed input.
        /// </summary>
        public byte[] DescargarPdf(string numSolicitud)
        {
            string documentoPdf = RecuperarPdfCertificacion(numSolicitud);

            if (documentoPdf == null)
            {
                return null;
            }

            byte[] pdfCertificacion = Convert.FromBase64String(documentoPdf);
            return pdfCertificacion;
        }

        /// <summary>
        /// A request counts as downloadable only when its CODESTADO is 110 or 115; every other code
        /// gets the in-progress label and EsDescargable false.
        /// </summary>
        public List<ResultadoSolicitud> ListadoSolicitudes(string numDocumento)
        {
            bool canDownload = false;
            List<CetilSolicitud_TPP> solicitudes = _certificacionBD.ObtenerSolicitudesCetil(numDocumento);
            var resultados = new List<ResultadoSolicitud>();

            foreach (var solicitud in solicitudes)
            {
                canDownload = (solicitud.CODESTADO == 110 || solicitud.CODESTADO == 115);
                resultados.Add(new ResultadoSolicitud()
                {
                    CodSolicitud = solicitud.CODSOLICITUD,
                    NumSolicitud = solicitud.NUMSOLICITUD,
                    FechaRadicado = solicitud.FECHARADICADO,
                    EsDescargable = canDownload,
                    EstadoSolicitud = canDownload ? "Cosificación Cetil" : "En proceso de certificación Cetil"
                });
            }

            return resultados;
        }

        public List<CetilTipoDestinoCertificacion_TPP> ListadoTipoDestionCertificacion()
        {
            // Only rows whose HABILITADA flag is exactly "S" are returned; any other value,
            // including lowercase, is filtered out.
            List<CetilTipoDestinoCertificacion_TPP> resultado = _certificacionBD.ObtenerTipoDestinoCertificacionCetil().Where(x => x.HABILITADA == "S").ToList();

            return resultado;
        }        

        public List<DtoEmpleadores> ObtenerEmpleadoresPorNit(string nit)
        {
            List<CetilEmpleadores_TPP> empleadores = _certificacionBD.ObtenerEmpleadoresPorNit(nit);
            List<DtoEmpleadores> resultado = new List<DtoEmpleadores>();

            foreach (var empleador in empleadores)
            {
                resultado.Add(new DtoEmpleadores()
                {
                    Nit = empleador.NITEMPLEADOR,
                    Nombre = empleador.NOMBRE,
                    CodSeccional = empleador.CODSECCIONAL,
                    NitCertificadora = empleador.NITCERTIFICADORA
                });
            }

            return resultado;
        }

        /// <summary>
        /// Builds a list for a selector: the first item is always a placeholder with an empty Id,
        /// followed by one item per labour certificate type tied to the destination code, with the
        /// numeric code turned into a string Id.
        /// </summary>
        public List<DtoClaveValor> ObtenerTipoCertLaboralPorDestinoCertificacion(int codTipoDestinoCertificacion)
        {
            List<DtoClaveValor> resultado = new List<DtoClaveValor>();

            resultado.Add(new DtoClaveValor()
            {
                Id = string.Empty,
                Valor = "(Seleccionar)"
            });

            List<CetilTipoCertificacionLaboral_TPP> tiposCertLaboral = _certificacionBD.ObtenerCertLaboralPorDestinoCertificacion(codTipoDestinoCertificacion);

            foreach (var item in tiposCertLaboral)
            {
                resultado.Add(new DtoClaveValor()
                {
                    Id = item.CODTIPOCERTLABORAL.ToString(),
                    Valor = item.DESCRIPCION
                });
            }

            return resultado;
        }

        public string ObtenerDescripcionTipoDocumento(decimal codTipoDocumento)
        {
            string descripcion = string.Empty;
            CetilTipoDocumento_TPP tipoDocumento = _certificacionBD.ObtenerTipoDocumentoPorCodHomologacion(codTipoDocumento);

            // Falls back to the empty string when no document type matches the homologation code.
            descripcion = tipoDocumento == null ? descripcion : tipoDocumento.DESCRIPCION;

            return descripcion;
        }




        #endregion

        #region Privados
        /// <summary>
        /// Asks CETIL for a request's state. When actualizarHistorial is true, the default, it also
        /// updates the stored request and history on success. A number that fails long.TryParse is
        /// sent as 0. Service and database errors inside the try become a message on the result.
        /// CodEstadoSolicitud is set to 0 on a non-success code and left as constructed on an
        /// exception. The client is created outside the try, so a credential failure in
        /// InstanciaServicioWeb propagates to the caller.
        /// </summary>
        private DtoServiceResponse ConsultarEstadoCertificacion(string numSolicitud, bool actualizarHistorial = true)
        {
            long cod;

            cod = long.TryParse(numSolicitud, out cod) ? cod : 0;

            DtoServiceResponse resultado = new DtoServiceResponse();

            using (ServicioCetilPortTypeClient client = InstanciaServicioWeb())
            {
                try
                {
                    EntradaConEstadoSol item = new EntradaConEstadoSol()
                    {
                        numeroSolicitud = cod
                    };
                    HabilitarTls12();
                    SalidaConEstadoSol salida = client.consultarEstadoCertificacion(item);                    
                    // The enum's XmlEnum text is used both as the code saved in history and as the
                    // key for looking up a readable reply message.
                    string codRespuesta = this.ObtenerValorDesdeEnum<CodTransaccionOficinaBonosCodTransaccionOficinaBonos>(salida.codTransaccionOficinaBonos.codTransaccionOficinaBonos);                    
                    string mensajeRespuesta = _certificacionBD.ObtenerTipoRespuestaCetil(codRespuesta);
                    

                    // Only the Item00 transaction code is treated as success; any other code keeps
                    // the stored request untouched and reports the looked-up reason.
                    if (salida.codTransaccionOficinaBonos.codTransaccionOficinaBonos == CodTransaccionOficinaBonosCodTransaccionOficinaBonos.Item00)
                    {
                        ActualizarSolicitudEnBD(numSolicitud, codRespuesta, salida.estadoSolicitud.estadoSolicitudCetil.Value, actualizarHistorial);
                        resultado.CodEstadoSolicitud = salida.estadoSolicitud.estadoSolicitudCetil.Value;
                        string estado = _certificacionBD.ObtenerEstadoSolicitudCetil(resultado.CodEstadoSolicitud);
                        resultado.Mensaje = "Solicitud Actualizada. Estado: " + estado;
                    }
                    else
                    {
                        resultado.CodEstadoSolicitud = 0;
                        resultado.Mensaje = "Solicitud no Actualizada. Motivo: " + mensajeRespuesta;
                    }
                }
                catch (Exception ex)
                {
                    resultado.Mensaje = "Ocurrió el siguiente error: " + ex.Message;
                }
                finally
                {
                    // A faulted WCF channel must be aborted, because Close on it would throw;
                    // channels still open are closed normally before the using block disposes
                    // them.
                    if (client.State == CommunicationState.Faulted)
                    {
                        client.Abort();
                    }
                    else if (client.State != CommunicationState.Closed)
                    {
                        client.Close();
                    }
                }
            }

            return resultado;
        }

        /// <summary>
        /// Fetches the certificate PDF as Base64 text, logging a DescargarCertificacion history
        /// event only when the transaction code is Item00. A non-success code returns null.
        /// Exceptions are rethrown unchanged, so callers such as DescargarPdf see them directly.
        /// </summary>
        private string RecuperarPdfCertificacion(string numSolicitud)
        {
            long cod;

            cod = long.TryParse(numSolicitud, out cod) ? cod : 0;

            string docuemntoCertificacion = null;

            using (ServicioCetilPortTypeClient client = InstanciaServicioWeb())
            {
                try
                {
                    EntradaConEstadoSol item = new EntradaConEstadoSol()
                    {
                        numeroSolicitud = cod
                    };
                    HabilitarTls12();
                    SalidaRecuperarPDFCertificacion salida = client.recuperarPDFCertificacion(item);
                    string codRespuesta = this.ObtenerValorDesdeEnum<CodTransaccionOficinaBonosCodTransaccionOficinaBonos>(salida.codTransaccionOficinaBonos.codTransaccionOficinaBonos);
                    string mensajeRespuesta = _certificacionBD.ObtenerTipoRespuestaCetil(codRespuesta);


                    if (salida.codTransaccionOficinaBonos.codTransaccionOficinaBonos == CodTransaccionOficinaBonosCodTransaccionOficinaBonos.Item00)
                    {
                        docuemntoCertificacion = salida.documentoCertificacion;

                        // The history row is written with a null BDContextoCertificacion argument,
                        // leaving the data layer to handle persistence without a caller-supplied
                        // context.
                        _certificacionBD.RegistrarHistorialCetil(numSolicitud, new CetilHistorialSolicitud_TPP()
                        {
                            TIPOEVENTO = CertificacionCetilPrc.TipoEvento.DescargarCertificacion.ToString(),
                            CODRESPUESTA = codRespuesta,
                            FECHAEVENTO = DateTime.Now,
                            NUMSOLICITUD = numSolicitud
                        }, (BDContextoCertificacion)null);

                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    if (client.State == CommunicationState.Faulted)
                    {
                        client.Abort();
                    }
                    else if (client.State != CommunicationState.Closed)
                    {
                        client.Close();
                    }
                }

            }

            return docuemntoCertificacion;
        }

        /// <summary>
        /// Sends a new certification request for one employer. On success it immediately queries
        /// the new request's state without writing history, then inserts the request record with
        /// that state and the serialized Persona/Entidad model. Failures inside the try, including
        /// homologation errors raised while building the request, become a message rather than an
        /// exception.
        /// </summary>
        private DtoServiceResponse SolicitarCertificacion(Persona persona, Entidad entidad, Dictionary<string, object> parametros)
        {
            DtoServiceResponse resultado = new DtoServiceResponse();

            using (ServicioCetilPortTypeClient client = InstanciaServicioWeb())
            {
                try
                {
                    EntradaSolicitarCertificacion item = RequestSolicitarCertificacion(persona, entidad.Empleador, parametros);
                    HabilitarTls12();
                    SalidaSolicitarCertificacion salida = client.solicitarCertificacion(item);
                    string codRespuesta = this.ObtenerValorDesdeEnum<CodTransaccionOficinaBonosCodTransaccionOficinaBonos>(salida.codTransaccionOficinaBonos.codTransaccionOficinaBonos);
                    string mensajeRespuesta = _certificacionBD.ObtenerTipoRespuestaCetil(codRespuesta);
                    

                    if (salida.codTransaccionOficinaBonos.codTransaccionOficinaBonos == CodTransaccionOficinaBonosCodTransaccionOficinaBonos.Item00)
                    {
                        // This nested status query opens its own service client while the outer
                        // one is still open; a failure there yields its own message, and
                        // CodEstadoSolicitud is then taken from that result.
                        int codEstado = ConsultarEstadoCertificacion(salida.numeroSolicitud.ToString(), false).CodEstadoSolicitud;
                        GuardarSolicitudEnBD(salida.numeroSolicitud.ToString(), codRespuesta, codEstado, item, new DtoModeloSolicitud()
                        {
                            Persona = persona,
                            Entidad = entidad
                        });
                        resultado.Mensaje = "Solicitud Generada. " + mensajeRespuesta;
                    }
                    else
                    {
                        resultado.Mensaje = "Solicitud no Generada. Motivo: " + mensajeRespuesta;
                    }
                }
                catch (Exception ex)
                {
                    resultado.Mensaje = "Ocurrió el siguiente error: " + ex.Message;
                }
                finally
                {
                    if (client.State == CommunicationState.Faulted)
                    {
                        client.Abort();
                    }
                    else if (client.State != CommunicationState.Closed)
                    {
                        client.Close();
                    }
                }
            }

            return resultado;
        }

        /// <summary>
        /// Stores the request row and its first history row in one call. The document type is the
        /// enum name of the homologated code, not the local code. The history date keeps only the
        /// calendar day (DateTime.Now.Date), while the request's FECHARADICADO keeps the full time.
        /// </summary>
        private void GuardarSolicitudEnBD(string numeroSolicitud, string codRespuesta, int codEstado, EntradaSolicitarCertificacion data, DtoModeloSolicitud modelo)
        {
            CetilSolicitud_TPP registro = new CetilSolicitud_TPP()
            {
                NUMSOLICITUD = numeroSolicitud,
                TIPODOCUMENTO = data.tipoIdentificacionPersona.codTipoIdNacionPersonaAlf2.ToString(),
                NUMDOCUMENTO = data.numeroIdentificacionPersona,
                FECHARADICADO = System.DateTime.Now,
                CODESTADO = codEstado,
                MODELO = BlobModelo<DtoModeloSolicitud>(modelo)
            };

            CetilHistorialSolicitud_TPP registroHistorial = new CetilHistorialSolicitud_TPP()
            {
                TIPOEVENTO = CertificacionCetilPrc.TipoEvento.SolicitarCertificacion.ToString(),
                CODRESPUESTA = codRespuesta,
                FECHAEVENTO = DateTime.Now.Date
            };

            _certificacionBD.InsertarSolicitudCetil(registro, registroHistorial);
        }

        /// <summary>
        /// Writes the new state and a ConsultarEstado history row with the full timestamp for an
        /// existing request number.
        /// </summary>
        private void ActualizarSolicitudEnBD(string numeroSolicitud, string codRespuesta, int estadoSolicitud, bool actualizarHistorial)
        {
            CetilHistorialSolicitud_TPP registroHistorial = new CetilHistorialSolicitud_TPP()
            {
                TIPOEVENTO = CertificacionCetilPrc.TipoEvento.ConsultarEstado.ToString(),
                CODRESPUESTA = codRespuesta,
                FECHAEVENTO = DateTime.Now
            };

            _certificacionBD.ActualizarSolicitudCetil(numeroSolicitud, estadoSolicitud, registroHistorial, true);
        }

        /// <summary>
        /// Returns the XmlEnumAttribute name of an enum value through reflection. Returns null if
        /// TEnum is not an enum, the value has no named member (an undefined value's ToString gives
        /// a number, so GetMember finds nothing), or the member carries no such attribute.
        /// </summary>
        private string ObtenerValorDesdeEnum<TEnum>(TEnum item) where TEnum : struct, IConvertible
        {
            Type typeT = typeof(TEnum);
            if (!typeT.IsEnum) return null;
            var memberInfo = typeT.GetMember(item.ToString()).FirstOrDefault();

            if (memberInfo == null) return null;

            var xmlAttr = memberInfo.GetCustomAttributes(false).OfType<System.Xml.Serialization.XmlEnumAttribute>().FirstOrDefault();

            if (xmlAttr == null) return null;

            return xmlAttr.Name;
        }

        /// <summary>
        /// Serializes any model to JSON and stores it as UTF-8 bytes; ClobModelo below reverses
        /// this, so both must keep the same encoding and serializer.
        /// </summary>
        private byte[] BlobModelo<T>(T data)
        {
            byte[] result = null;
            string json = JsonConvert.SerializeObject(data);
            result = json != null ? Encoding.UTF8.GetBytes(json) : null;
            return result;
        }

        /// <summary>
        /// Decodes the bytes as UTF-8 and deserializes with Json.NET; a null array is not guarded
        /// here and makes GetString throw.
        /// </summary>
        private T ClobModelo<T>(byte[] data) where T : class
        {
            string json = Encoding.UTF8.GetString(data);
            return JsonConvert.DeserializeObject<T>(json);
        }


        /// <summary>
        /// Maps the local person and employer to the CETIL request. long.Parse on the employer NIT
        /// throws FormatException for non-numeric text. Gender is upper-cased before sending. The
        /// destination and certificate type come from the "tipoDestCertificacion" and
        /// "tipoCertLaboral" parameters, each defaulting to 0 when missing.
        /// </summary>
        private EntradaSolicitarCertificacion RequestSolicitarCertificacion(Persona persona, Empleador empleador, Dictionary<string, object> parametros)
        {
            EntradaSolicitarCertificacion data = new EntradaSolicitarCertificacion();
            Tuple<TipoIdentificacionAfiliadoCodTipoIdNacionPersonaAlf2, string> tipoDocumentoCetil = HomologarTipoDocumento(persona.CodTipoIdentificacion);
            data.tipoIdentificacionPersona = new TipoIdentificacionAfiliado()
            {
                codTipoIdNacionPersonaAlf2 = tipoDocumentoCetil.Item1,
                nomTipoIdNacionPersona = tipoDocumentoCetil.Item2
            };
            data.numeroIdentificacionPersona = persona.NumeroIdentificacion;

            data.nombrePersona = new NombrePersona()
            {
                primerApellido = persona.PrimerApellido,
                primerNombre = persona.PrimerNombre,
                segundoApellido = persona.SegundoApellido,
                segundoNombre = persona.SegundoNombre
            };

            data.genero = persona.CodGenero.ToUpper();
            data.fechaNacimiento = persona.FechaNacimiento;

            data.informacionEmpleador = new InformacionEmpleador()
            {
                numNITEmpleador = long.Parse(empleador.Nit),
                numCodigoSeccional = empleador.CodigoSeccional,
                nomEmpleador = empleador.Nombre,
                destinoCertificacion = new TipoDestinoCertificacion()
                {
                    tipoDestinoCertificacion = this.ObtenerValorParametro<int>(parametros, "tipoDestCertificacion", 0)
                },
                tipoCertificacion = new TipoCertificacionLaboral() 
                {
                    tipoCertificacionLaboral = this.ObtenerValorParametro<int>(parametros, "tipoCertLaboral", 0)
                },
                fechaIngreso = empleador.FechaIngreso,
                fechaRetiro = empleador.FechaRetiro
            };

            return data;
        }

        /// <summary>
        /// Returns null when no CETIL configuration row exists, which InstanciaServicioWeb turns
        /// into an exception.
        /// </summary>
        private Tuple<string, string> ObtenerCredencialesServicio()
        {
            CetilConfig_TPP config = _certificacionBD.ObtenerConfigCetil();
            Tuple<string, string> credenciales = null;

            if (config != null)
            {
                credenciales = Tuple.Create(config.USERNAME, config.PASSWORD);
            }
            
            return credenciales;
        }

        /// <summary>
        /// Returns the default for a null dictionary or a missing key. Otherwise it unboxes
        /// directly with (T). For example, a boxed long 5 requested as int throws
        /// InvalidCastException rather than converting.
        /// </summary>
        private T ObtenerValorParametro<T>(Dictionary<string,object> parametros, string nombreParametro, T valorPorDefecto)
        {
            if (parametros == null)
            {
                return valorPorDefecto;
            }

            if (!parametros.ContainsKey(nombreParametro))
            {
                return valorPorDefecto;
            }

            return (T)parametros[nombreParametro];
        }        

        /// <summary>
        /// Each call builds a new client and reads credentials again from the database. The
        /// UserName credentials are set before any operation is invoked, since WCF does not accept
        /// credential changes once the channel is opened.
        /// </summary>
        private ServicioCetilPortTypeClient InstanciaServicioWeb()
        {
            ServicioCetilPortTypeClient cliente = new ServicioCetilPortTypeClient();
            Tuple<string, string> credenciales = ObtenerCredencialesServicio();

            if (credenciales == null)
                throw new ApplicationException("No fue posible cargar las credenciales para la comunicación con CETIL");

            cliente.ClientCredentials.UserName.UserName = credenciales.Item1;
            cliente.ClientCredentials.UserName.Password = credenciales.Item2;

            return cliente;
        }

        /// <summary>
        /// Leaves the process-wide setting alone when it is SystemDefault; any other value is
        /// replaced with TLS 1.2 only. ServicePointManager is static, so the change affects every
        /// later connection in the process.
        /// </summary>
        private void HabilitarTls12()
        {
            if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Enum.Parse matches names case-sensitively here and throws ArgumentException when the
        /// text names no member.
        /// </summary>
        private T ObtenerEnumDesdeString<T>(string item) where T : struct
        {
            return (T)Enum.Parse(typeof(T), item);
        }

        /// <summary>
        /// Translates a local document type code into the CETIL enum plus its description using the
        /// homologation table. An unknown code throws ApplicationException. A stored
        /// CODTIPODOCUMENTO that is not a member name of the enum makes the parse throw.
        /// </summary>
        private Tuple<TipoIdentificacionAfiliadoCodTipoIdNacionPersonaAlf2, string> HomologarTipoDocumento(decimal codTipoDocumento)
        {
            CetilTipoDocumento_TPP tipoDocumento = _certificacionBD.ObtenerTipoDocumentoPorCodHomologacion(codTipoDocumento);

            if (tipoDocumento == null) 
                throw new ApplicationException($"No fue posible cargar la homologación de CETIL para el tipo de documento {codTipoDocumento}");

            TipoIdentificacionAfiliadoCodTipoIdNacionPersonaAlf2 codTipoDocumentoHomologado =
                this.ObtenerEnumDesdeString<TipoIdentificacionAfiliadoCodTipoIdNacionPersonaAlf2>(tipoDocumento.CODTIPODOCUMENTO);

            string nombreTipoDocumento = tipoDocumento.DESCRIPCION;
            return Tuple.Create(codTipoDocumentoHomologado, nombreTipoDocumento);
        }

        /// <summary>
        /// Builds the labour history query with only the homologated document type and number;
        /// homologation errors propagate to the caller.
        /// </summary>
        private EntradaConHistoriaLaboral RequestConsultarHistoriaLaboral(Modelo.Cetil.ViewModel.RequestConsultarHistoriaLaboral  request)
        {
            EntradaConHistoriaLaboral data = new EntradaConHistoriaLaboral();
            Tuple<TipoIdentificacionAfiliadoCodTipoIdNacionPersonaAlf2, string> tipoDocumentoCetil = HomologarTipoDocumento(request.CodTipoDocumento);
            data.tipoIdentificacionPersona = new TipoIdentificacionAfiliado()
            {
                codTipoIdNacionPersonaAlf2 = tipoDocumentoCetil.Item1,
                nomTipoIdNacionPersona = tipoDocumentoCetil.Item2
            };
            data.numeroIdentificacionPersona = request.NumeroDocumento;
            return data;
        }




        #endregion

        #region Servicio CETIL
        /// <summary>
        /// Consultar Historia Laboral Actualizada desde Servicio WEB de CETIL
        /// </summary>
        public HistoriaCetil ConsultarHistoriaLaboralService (decimal codTipoDocumento, string numeroDocumento)
        {
            // Builds the client before the try, so a credential failure escapes as
            // ApplicationException. Any failure inside the try, including the non-success code, is
            // rewrapped below.
            using (ServicioCetilPortTypeClient client = InstanciaServicioWeb())
            {
                try
                {
                    Modelo.Cetil.ViewModel.RequestConsultarHistoriaLaboral request = new Modelo.Cetil.ViewModel.RequestConsultarHistoriaLaboral()
                    {
                        CodTipoDocumento = codTipoDocumento,
                        NumeroDocumento = numeroDocumento
                    };
                    EntradaConHistoriaLaboral item = RequestConsultarHistoriaLaboral(request);
                    HabilitarTls12();
                    SalidaConHistoriaLaboral salida = client.consultarHistoriaLaboral(item);
                    string codRespuesta = this.ObtenerValorDesdeEnum<CodTransaccionOficinaBonosCodTransaccionOficinaBonos>(salida.codTransaccionOficinaBonos.codTransaccionOficinaBonos);
                    string mensajeRespuesta = _certificacionBD.ObtenerTipoRespuestaCetil(codRespuesta);


                    if (salida.codTransaccionOficinaBonos.codTransaccionOficinaBonos == CodTransaccionOficinaBonosCodTransaccionOficinaBonos.Item00)
                    {
                        // Only the first historiaLaboral entry is read. If the response lacks it
                        // or its lists, the matching property ends up null instead of an empty
                        // list. Missing novelty or factor data become "ND", and a missing monetary
                        // value becomes 0.
                        HistoriaCetil result = new HistoriaCetil
                        {
                            HistorialLaboral = salida.historiaLaboral?.FirstOrDefault()?.vinculaciones?.Select(x => new HistoriaLaboralCetil
                            {
                                TipoNovedad = x.tipoNovedad?.tipoNovedadCertificacion.ToString() ?? "ND",
                                FechaIni = x.fechaInicial,
                                FechaFin = x.fechaFinal,
                                Nit = x.numNITEntidadResponsable,
                                Entidad = x.nomEntidadResponsable,
                                DiasInterrupcion = x.diasInterrupcion
                            }).ToList(),
                            HistorialSalarial = salida.historiaLaboral?.FirstOrDefault()?.factoresSalariales?.Select(x => new HistoriaSalarialCetil
                            {
                                Anio = x.periodo.anio,
                                Mes = x.periodo.mes,
                                CodFactor = x.factorSalarial?.codFactorSalarial ?? "ND",
                                Factor = x.factorSalarial?.nomFactorSalarial ?? "ND",
                                Valor = Convert.ToDecimal(x.valorDevengado?.valorMonetario ?? 0)
                            }).ToList(),
                        };

                        // Returning inside the try still runs the finally block, so the channel is
                        // closed or aborted before the result reaches the caller.
                        return result;
                    }
                    else
                    {
                        throw new ApplicationException($"Error en la solicitud a CETIL. Error: {mensajeRespuesta}");
                    }
                }
                catch (Exception e)
                {
                    // Every exception, including the ApplicationException above, is replaced by a
                    // plain Exception holding the composed message, so callers cannot catch by the
                    // original type.
                    string mensajeE = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(e);
                    throw new Exception(mensajeE);
                }
                finally
                {
                    if (client.State == CommunicationState.Faulted)
                        client.Abort();
                    else if (client.State != CommunicationState.Closed)
                        client.Close();
                }

                

            }
        }        
        #endregion

        #region Servicio BD
        /// <summary>
        /// Actualizar HIstoria Cetil en Base de Datos
        /// </summary>
        public void ActualizarHistoriaCetil(decimal codEmpleado, HistoriaCetil data)
        {
            // Persists the history fetched by ConsultarHistoriaLaboralService under the given
            // employee code through the second data-layer object.
            _certificacionCetilBD.ActualizarHistoriaCetil(codEmpleado, data);
        }        

        public List<CetilHistoriaLaboral_MPP> ConsultarHistoriaLaboralCetil(decimal codEmpleado)
        {
            return _certificacionCetilBD.ConsultarHistoriaLaboralCetil(codEmpleado);
        }

        public List<CetilHistoriaSalarial_MPP> ConsultarHistoriaSalarialCetil(decimal codEmpleado)
        {
            return _certificacionCetilBD.ConsultarHistoriaSalarialCetil(codEmpleado);
        }

        /// <summary>
        /// Consultar Historias Cetil Guardada en Base de Datos
        /// </summary>
        public CetilHistorias_M ConsultarHistoriaCetil(decimal codEmpleado)
        {
            // Combines two separate database reads into one result; the labour and salary lists
            // are loaded independently, not in one transaction.
            var result = new CetilHistorias_M();
            result.HistorialLaboral = ConsultarHistoriaLaboralCetil(codEmpleado);
            result.HistorialSalarial = ConsultarHistoriaSalarialCetil(codEmpleado);
            return result;
        }
        #endregion
    }
}
