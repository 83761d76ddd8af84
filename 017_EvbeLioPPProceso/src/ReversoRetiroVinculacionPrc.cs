/*
 * Reverses an employee's retirement from a vinculación and records the change as a novelty.
 * ReversarRetiro loads the employee, resolves the entity for the current certificate and queries
 * the external affiliate service through InteroperabilidadNovedadConsulta. Only after that does it
 * insert a Novedad_MFM and apply the reversal, confirming or cancelling both BD objects together.
 * CargarDatos is a pass-through that loads the data to be reversed. The BD objects held in fields
 * are created once per instance on the inherited Motor and reused by every call.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.FM.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using Afiliado_MFM = FendaNo.Modelo.FM.Afiliado_MFM;

namespace EvbeLio.PP.Proceso
{
    public class ReversoRetiroVinculacionPrc : EVROLIN.HG.Proceso.BasePrc
    {
        private ReversoRetiroVinculacionBD _reversoRetiroVinculacionBD;
        private      NovedadBD              _novedadBD;
        private AfiliadoBD _afiliadoBD;
        /// <summary>
        /// Passed to ConsultaDatosAfiliado when the affiliate query request is built.
        /// </summary>
        private AliasNumeroDetPrc _aliasNumeroDetPrc;

        public ReversoRetiroVinculacionPrc(Motor MotorBD) : base(MotorBD)
        {
            _reversoRetiroVinculacionBD = new ReversoRetiroVinculacionBD(Motor);
            _novedadBD = new NovedadBD(Motor);
            _afiliadoBD = new AfiliadoBD(Motor);
            _aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);
        }

        public ReversoVinculacion_MPP CargarDatos(decimal numVinculacion)
        {
            return _reversoRetiroVinculacionBD.CargarDatos(numVinculacion);
        }

        public void ReversarRetiro(ReversoVinculacion_MPP modelo)
        {
            Empleado_MPP empleado;
            // These process objects are disposed at the end of the block. Only the employee is
            // carried out of it, and every later step depends on it.
            using (var empleadoPrc = new EmpleadoPrc(Motor))
            using (var vinculacionPrc = new VinculacionPrc(Motor))
            using (var vinculacionDetPrc = new VinculacionDetPrc(Motor))
            {
                empleado = empleadoPrc.SeleccionarModelo(modelo.CODEMPLEADO);
                var vincul = vinculacionPrc.SeleccionarModelo(modelo.NUMVINCULACION);
                var docente = vinculacionPrc.SeleccionarInfoDocente(modelo.NUMVINCULACION);
                var vinculacionDet = vinculacionDetPrc.SeleccionarUltimaVincDetExistente(modelo.NUMVINCULACION);
            }


            // Existing affiliate for the employee's document, read only to choose the affiliate
            // type below; 1 is used when none is found.
            var afiliado= _afiliadoBD.Seleccionar(empleado.CODTIPODOCUMENTO, empleado.NUMDOCUMENTO);
            // Maps the certificate's Entidad to CODENTIDAD. Single quotes are doubled so the value
            // can sit inside the SQL literal, e.g. a'b becomes a''b. A result of 0 counts as no
            // entity and stops the reversal before any write.
            var entidad = Convert.ToDecimal(Motor.LeerEscalar("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = '" + Convert.ToString(Motor.Certificado.Entidad).Replace("'", "''") + "'", 0));

            if (entidad == 0)
            {
                throw new ApplicationException("No se encuentra la entidad. Consulte con su proveedor");
            }

            EvbeLio.FM.Modelo.RespuestaConsultaAfiliado respuestaConsulta = null;
            // The asynchronous query runs on the thread pool and is waited for synchronously.
            // GetAwaiter().GetResult() rethrows the original exception rather than an
            // AggregateException, so any failure of the service or its configuration aborts the
            // reversal before the transaction starts.
            System.Threading.Tasks.Task.Run(async () =>

            {
                respuestaConsulta = await InteroperabilidadNovedadConsulta(empleado.NUMDOCUMENTO, empleado.CODTIPODOCUMENTO);
            }).GetAwaiter().GetResult();

            // The novelty copies the employee's personal data. CODSOLICITANTE uses decimal.Parse,
            // so a non-numeric document number throws FormatException here, still before any
            // write. SOLICITANTE joins trimmed names, e.g. NOMBRE1 "Ana ", NOMBRE2 "", APELLIDO1
            // "Ruiz", APELLIDO2 "Gil": ("Ana" + " " + "").Trim() gives "Ana" and the surnames give
            // "Ruiz Gil", so the result is "Ana Ruiz Gil" with no doubled spaces.
            var novedad = new Novedad_MFM
            {
                CODTIPONOVEDAD = 6,
                CODENTIDAD = entidad,
                FECHASOLICITUD = DateTime.Now,
                CODESTADONOVEDAD = 99,
                CODSOLICITANTE = decimal.Parse(empleado.NUMDOCUMENTO),
                SOLICITANTE = ((empleado.NOMBRE1.Trim() + " " + empleado.NOMBRE2).Trim() + " " + (empleado.APELLIDO1.Trim() + " " + empleado.APELLIDO2).Trim()).Trim(),
                CODESTADOTRAMITE = 1,
                CODTIPOSOLICITANTE = 1,
                CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = empleado.NUMDOCUMENTO,
                CODTIPODOCUMENTOREF = empleado.CODTIPODOCUMENTO,
                NUMERODOCUMENTOREF = empleado.NUMDOCUMENTO,
                FECHANACIMIENTO = empleado.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = empleado.CODCIUDADNACIMIENTO,
                CODPARENTESCO = null,
                TELEFONO = empleado.TELEFONO,
                CELULAR = empleado.MOVIL,
                DIRECCION = empleado.DIRECCION,
                GRUPOSANGUINEO = empleado.GRUPOSANGUINEO,
                CODCIUDADRESIDENCIA = empleado.CODCIUDADRESIDENCIA,
                EMAIL = empleado.EMAIL,
                NOMBRE1 = empleado.NOMBRE1,
                NOMBRE2 = empleado.NOMBRE2,
                APELLIDO1 = empleado.APELLIDO1,
                APELLIDO2 = empleado.APELLIDO2,
                CODESTADOCIVIL = empleado.CODESTADOCIVIL,
                CODSEXO = empleado.SEXO,
                CODTIPODISCAPACIDAD = empleado.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = null,
                FALLOJUDICIAL ="N",                                       
                CODEMPLEADO = modelo.CODEMPLEADO,
                FECHAFALLO = null
            };

            // Affiliate fields mirror the novelty just built. The type falls back to 1 when no
            // affiliate was found.
            var afi = new Afiliado_MFM
            {
                CODTIPOAFILIADO = afiliado != null ? afiliado.CODTIPOAFILIADO : 1,
                CODTIPODOCUMENTO = novedad.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = novedad.NUMERODOCUMENTO,
                ACTIVO = "1",
                FECHANACIMIENTO = novedad.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = novedad.CODCIUDADNACIMIENTO,
                CODPARENTESCO = novedad.CODPARENTESCO,
                TELEFONO = novedad.TELEFONO,
                CELULAR = novedad.CELULAR,
                DIRECCION = novedad.DIRECCION,
                GRUPOSANGUINEO = novedad.GRUPOSANGUINEO,
                CODCIUDADRESIDENCIA = novedad.CODCIUDADRESIDENCIA,
                EMAIL = novedad.EMAIL,
                NOMBRE1 = novedad.NOMBRE1,
                NOMBRE2 = novedad.NOMBRE2,
                APELLIDO1 = novedad.APELLIDO1,
                APELLIDO2 = novedad.APELLIDO2,
                CODESTADOCIVIL = novedad.CODESTADOCIVIL,
                CODSEXO = novedad.CODSEXO,
                CODTIPODISCAPACIDAD = novedad.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = novedad.CODGRADODISCAPACIDAD,
                FECHAAFILIACION = novedad.FECHAAFILIACION,
                FECHADESAFILIACION = novedad.FECHADESAFILIACION,
                CODENTIDAD = entidad
            };

            // The novelty insert and the reversal form one unit. The transaction is begun on
            // _novedadBD, and both BD objects are confirmed only after both writes succeed, the
            // reversal's first.
            try
            {
                _novedadBD.IniciarTransaccion();
                _novedadBD.Insertar(novedad);

                _reversoRetiroVinculacionBD.ReversarRetiro(modelo);
                _reversoRetiroVinculacionBD.ConfirmarTransaccion();
                _novedadBD.ConfirmarTransaccion();
                
            }
            catch (ApplicationException ae)
            {
                // Both are cancelled before rethrowing. The new exception carries the original's
                // full ToString text (message and stack) in its message, not as InnerException,
                // and an ApplicationException stays an ApplicationException.
                _reversoRetiroVinculacionBD.CancelarTransaccion();
                _novedadBD.CancelarTransaccion();
                throw new ApplicationException($"Error datos: {ae}");
            }
            catch (Exception e)
            {
                // Any other exception is cancelled the same way and rethrown as a plain Exception
                // with the same text.
                _reversoRetiroVinculacionBD.CancelarTransaccion();
                _novedadBD.CancelarTransaccion();
                throw new Exception($"Error datos: {e}");
            }
        }

        /// <summary>
        /// Método encargado de consultar los datos de un afiliado
        /// </summary>
        /// <param name="numeroDoc">Número de documento del afiliado</param>
        /// <param name="tipoDoc">Tipo de documento del afiliado</param>
        /// <returns>Modelo de respuesta de la consulta</returns>
        public async System.Threading.Tasks.Task<EvbeLio.FM.Modelo.RespuestaConsultaAfiliado> InteroperabilidadNovedadConsulta(string numeroDoc, decimal tipoDoc)
        {
            // These are declared outside the try so the configuration read there stays usable
            // after it. Any error while reading it, such as a non-numeric IntentosMaximos, is
            // rethrown as ApplicationException.
            string hosvitalUrlLoginConsulta;
            string hosvitalUriLoginConsulta;
            string hosvitalUriConsultaDatosAfiliado;
            string hosvitalgrant_type;
            EVROLIN.HG.Proceso.ClienteHttp.CredencialesHosvitalConsulta credencialesHosvitalConsulta;
            EVROLIN.HG.Proceso.ClienteHttp.PollyConfig pollyConfig;
            try
            {
                hosvitalUrlLoginConsulta = System.Configuration.ConfigurationManager.AppSettings["HosvitalUrlLoginConsulta"];
                hosvitalUriLoginConsulta = System.Configuration.ConfigurationManager.AppSettings["HosvitalUriLoginConsulta"];
                hosvitalgrant_type = System.Configuration.ConfigurationManager.AppSettings["Hosvitalgrant_type"];
                hosvitalUriConsultaDatosAfiliado = System.Configuration.ConfigurationManager.AppSettings["HosvitalUriConsultaDatosAfiliado"];
                credencialesHosvitalConsulta = new EVROLIN.HG.Proceso.ClienteHttp.CredencialesHosvitalConsulta()
                {
                    client_id = System.Configuration.ConfigurationManager.AppSettings["Hosvitalclient_id"],
                    client_secret = System.Configuration.ConfigurationManager.AppSettings["Hosvitalclient_secret"],
                    grant_type = System.Configuration.ConfigurationManager.AppSettings["Hosvitalgrant_type"],
                };
                // Convert.ToInt32 turns a missing key (null) into 0, so absent retry settings give
                // IntentosMaximos and TiempoEspera of 0 instead of an error.
                pollyConfig = new EVROLIN.HG.Proceso.ClienteHttp.PollyConfig()
                {
                    IntentosMaximos = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["IntentosMaximos"]),
                    TiempoEspera = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["TiempoEsperaPolly"]),
                };
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error configurando el llamado a servicios GALBEDEX. " + ex.Message);
            }
            var respuestaSolicitud = new RespuestaCliente<object>();
            //Inicializa el cliente
            EVROLIN.HG.Proceso.ClienteHttp.ClienteHttpAutenticacion clienteAutenticacion = new EVROLIN.HG.Proceso.ClienteHttp.ClienteHttpAutenticacion(hosvitalUrlLoginConsulta, pollyConfig);
            //Inicia sesion OAuth 2.0
            var iniciarSesion = await clienteAutenticacion.IniciarSesionConsultaDatos(credencialesHosvitalConsulta, hosvitalUriLoginConsulta);
            // The OAuth login above runs outside any try, so its failures propagate unwrapped. The
            // token it returns is sent both in this map under "AuthToken" and as a separate
            // argument to the query.
            Dictionary<string, string> parametros = new Dictionary<string, string>()
            {
                {"AuthToken" , iniciarSesion.access_token}
            };
            try
            {
                //Inicializa el cliente de consulta de datos del afiliado.
                ClienteHosvitalConsultaDatosAfiliado clienteConsultaDatos = new ClienteHosvitalConsultaDatosAfiliado(hosvitalUrlLoginConsulta, pollyConfig, "");
                var consultaDatos = ConsultaDatosAfiliado.AgregarConsultaDatosAfiliado(numeroDoc, tipoDoc, _aliasNumeroDetPrc);
                // Llamado al servicio.
                respuestaSolicitud = await clienteConsultaDatos.NovedadConsultaDatosAfiliado(consultaDatos, hosvitalUriConsultaDatosAfiliado, parametros, iniciarSesion.access_token);
            }
            catch (Exception e)
            {
                // A failure while building the request or calling the service is rewrapped as
                // ApplicationException carrying only the inner message.
                throw new ApplicationException("Error servicio: " + e.Message);
            }
            FM.Modelo.RespuestaConsultaAfiliado resultado = new FM.Modelo.RespuestaConsultaAfiliado();
            // There are three outcomes. Success without an error flag deserializes Result's string
            // form as JSON. An error flag throws with ErrorMessage. Anything else returns null.
            if (respuestaSolicitud.IsSucessfull && !respuestaSolicitud.IsError)
            {
                resultado = Newtonsoft.Json.JsonConvert.DeserializeObject<EvbeLio.FM.Modelo.RespuestaConsultaAfiliado>(respuestaSolicitud.Result.ToString());
            }
            else
            {
                if (respuestaSolicitud.IsError)
                    throw new ApplicationException("Error servicio: " + respuestaSolicitud.ErrorMessage);
                else
                    resultado = null;
            }
            return resultado;
        }
    }
}
