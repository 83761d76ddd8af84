/*
 * Authenticates employees and resets passwords for employees and external users. Each JSON call
 * answers res "1" on success, or res "0" with a message in msg and exception text in exp. Every
 * public flow first runs Validacion or ValidacionUE. Both call CrearConexion, which reads database
 * settings from configuration, builds a Certificado and Motor, and then switches them to the
 * entity's own connection. The Motor and Certificado fields are set only by CrearConexion, so the
 * data calls made later in a request depend on a validation having run first.
 */
#region
using EVROLIN.HG.BD;
using EvbeLio.EL.BD;
using System;
using System.Web;
using System.Web.Mvc;
using System.Configuration;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;
#endregion

namespace EvbeLio.EL.Controllers
{
    /// <summary>
    /// Keeps its own Certificado and Motor, built per posted entity by CrearConexion, instead of
    /// deriving from HGBaseController.
    /// </summary>
    public class SeguridadController : Controller
    {
        Certificado Certificado = null;
        Motor Motor = null;
        /// <summary>
        /// Connection settings are first read from configuration, then replaced by the values
        /// Motor.Seguridad.Conexion returns for the entity.
        /// </summary>
        private string sCadenaConexion;
        private string sUsuarioBD;
        /// <summary>
        /// Decryption key applied both to the configured database password and to the password
        /// returned for the entity.
        /// </summary>
        private string cl;
        private string sClaveBD;

        /// <summary>
        /// Returned when IdentificarEmpleado gives a value that is not a number.
        /// </summary>
        private const string MENSAJE_ERROR_AUTH = "Usuario o Clave incorrectos";



        private int iTipoBD;
        private int iProveedorBD;

        /// <summary>
        /// Valida el usuario para el acceso a la aplicación
        /// </summary>
        /// <param name="Entidad">Código de la caja</param>
        /// <param name="Usuario">Usuario</param>
        /// <param name="Clave">Clave</param>
        [HttpPost]
        [AllowAnonymous]
        public JsonResult ValidarUsuario(string Entidad, string Usuario, string Clave, int Proceso)
        {
            Tuple<string, string> validacion = null;
            string _Mensaje = string.Empty;
            decimal iCodEmpleado = 0;
            string _MensajeRespuesta = string.Empty;


            // Proceso chooses the flow in Validacion: 2 identifies the employee and checks the
            // password, while 1 only identifies the employee.
            validacion = Validacion(Entidad, Usuario, Clave, Proceso, out iCodEmpleado);

            if (validacion == null)
            {
                // On success msg is empty, and the employee code that was found is not included in
                // the response.
                return Json(new { res = "1", msg = _MensajeRespuesta });
            }
            else
            {
                // Item1 is the message for the user. Item2 is the exception text, or null when the
                // failure came from a check rather than an exception.
                return Json(new { res = "0", msg = validacion.Item1, exp = validacion.Item2 });
            }
        }

        /// <summary>
        /// Obtiene la radicación de un previlegio
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación económica</param>
        [HttpPost]
        public ActionResult ObtenerRadicacion(string codPrestacionEconomica)
        {
            try
            {
                return Json(new { rad = 9 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Restablecer clave para el acceso a la aplicación
        /// </summary>
        /// <param name="Entidad">Código de la caja</param>
        public JsonResult RestablecerClave(string Entidad, string Usuario, string Email)
        {
            Tuple<string, string> validacion = null;
            decimal _iCodEmpleado = 0;
            string _Mensaje;
            string _EmailLdap;

            try
            {
                // Proceso 1 identifies the employee without checking a password, so Clave is
                // passed as null.
                validacion = Validacion(Entidad, Usuario, null, 1, out _iCodEmpleado);

                if (validacion != null)
                {
                    return Json(new { res = "0", msg = validacion.Item1, exp = validacion.Item2 });
                }

                using (ValidaUsuarioLdapBD _DValidaLdap = new ValidaUsuarioLdapBD(Motor))
                {
                    // _EmailLdap is the mail on file for the employee. It is used only below, to
                    // choose the error text.
                    _EmailLdap = _DValidaLdap.ValidarEmails(_iCodEmpleado);

                    _Mensaje = _DValidaLdap.ValidarEmail(Email, _iCodEmpleado);

                    // A non-empty result from ValidarEmail is taken as a match. A reset key of
                    // type "R" is then requested and mailed to the address the user typed.
                    if (_Mensaje != "")
                    {
                        using (SolicitudClavePrc _dSolicitudClave = new SolicitudClavePrc(Motor))
                        {
                            using (CorreoPrc _pCorreo = new CorreoPrc(Motor))
                            {
                                // The returned key is used unchanged as both the link target and
                                // the link text in the mail body.
                                string _key = _dSolicitudClave.SolicitarCambioContrasena(_iCodEmpleado, Entidad, "R");
                                string _Mensaje_Email = @"<html><body><table><tr><td align=""center"" style=""font-family:'Segoe UI Semibold',sans-serif;font-size:17px;color:#707070"">Cambio de Contraseña</td></tr>" +
                                                        @"<tr><td style=""padding-top:25px;font-family:'Segoe UI',sans-serif;font-size:14px;color:#2a2a2a"">Ha solicitado cambiar su contraseña de acceso a Humano En Linea</td></tr>" +
                                                        @"<tr><td style=""padding-top:25px;font-family:'Segoe UI',sans-serif;font-size:14px;color:#2a2a2a"">Por favor, ingresar al siguiente enlace <a href=""" + _key + @""" target=""_blank"">" + _key + @"</a></td></tr>" +
                                                        @"<tr><td style=""padding-top:25px;font-family:'Segoe UI',sans-serif;font-size:14px;color:#2a2a2a"">Si usted no lo ha solicitado, comuniquese con el administrador.</td></tr></table></body></html>";
                                _pCorreo.EnviarCorreoEl("R", _Mensaje_Email, Email, _iCodEmpleado);
                            }
                        }
                    }
                    else
                    {
                        // Chooses the message by comparing the typed mail with the one on file,
                        // ignoring case. Example: no mail on file gives "sin correo"; a different
                        // mail on file gives "no es válido". A matching mail reaches the last
                        // branch, because _Mensaje is always empty here, and says the user has no
                        // password assigned.
                        if (_EmailLdap.ToUpper() != Email.ToUpper() && _EmailLdap.ToUpper() == "")
                            _Mensaje = "Usuario sin correo electrónico asignado, comuníquese con la entidad.";
                        else
                            if (_EmailLdap.ToUpper() != Email.ToUpper() && _EmailLdap.ToUpper() != "")
                            _Mensaje = "Correo ingresado no es válido, verifique la información.";
                        else if (_Mensaje == "")
                            _Mensaje = "Usuario sin clave asignada, comuníquese con la entidad.";

                        validacion = new Tuple<string, string>(_Mensaje, null);

                    }

                }




            }
            catch (Exception ex)
            {
                // Any exception from the data or mail calls becomes a generic message, with the
                // exception text in exp.
                validacion = new Tuple<string, string>("Ha ocurrido un error.", ex.Message);
            }

            if (validacion == null)
            {
                return Json(new { res = "1" });
            }
            else
            {
                return Json(new { res = "0", msg = validacion.Item1, exp = validacion.Item2 });
            }
        }


        /// <summary>
        /// Restablecer clave para el acceso a la aplicación para usuarios externos
        /// </summary>
        /// <param name="Entidad">Código de la caja</param>
        public JsonResult RestablecerClaveUE(string Entidad, decimal CodTipoDocumento, string NumeroDocumento, string Email)
        {
            Tuple<string, string> validacion;
            try
            {
                decimal _numero;
                // Checks the entity connection and that NumeroDocumento is numeric. Only then do
                // the mail and password steps run.
                validacion = ValidacionUE(Entidad, CodTipoDocumento, NumeroDocumento, out _numero);

                if (validacion == null)
                {
                    using (EVROLIN.HG.Proceso.CorreoPrc _pCorreo = new EVROLIN.HG.Proceso.CorreoPrc(Motor))
                    {
                        // The typed mail is checked against the external user's record. An empty
                        // result throws, and the error is reported with this text in exp.
                        string _EmailUe = _pCorreo.CargarEmailUE(Email, CodTipoDocumento, NumeroDocumento);
                        if (string.IsNullOrEmpty(_EmailUe))
                            throw new ApplicationException("El correo electrónico ingresado es incorrecto");

                        string mClave;
                        using (UsuarioExternoPrc _dUsuarioExterno = new EVROLIN.HG.Proceso.UsuarioExternoPrc(Motor))
                        {
                            // The value ActualizarClave returns is placed in the mail body as the
                            // new password.
                            mClave  = _dUsuarioExterno.ActualizarClave(CodTipoDocumento, NumeroDocumento);
                        }

                        string _Mensaje_Email = @"<html><body><table><tr><td align=""center"" style=""font-family:'Segoe UI Semibold',sans-serif;font-size:17px;color:#707070"">Cambio de Contraseña</td></tr>" +
                                         @"<tr><td style=""padding-top:25px;font-family:'Segoe UI',sans-serif;font-size:14px;color:#2a2a2a"">Ha solicitado cambiar su contraseña de acceso a Humano En Linea</td></tr>" +
                                         @"<tr><td style=""padding-top:25px;font-family:'Segoe UI',sans-serif;font-size:14px;color:#2a2a2a"">Su nueva contraseña es: " + mClave + @"</td></tr>" +
                                         @"<tr><td style=""padding-top:25px;font-family:'Segoe UI',sans-serif;font-size:14px;color:#2a2a2a"">Si usted no lo ha solicitado, comuniquese con el administrador.</td></tr></table></body></html>";

                        
                        // The mail goes to the address returned by CargarEmailUE.
                        _pCorreo.EnviarCorreoElUsuarioExt("R", _Mensaje_Email, _EmailUe);
                    }

                    
                }
            }
            catch (Exception ex)
            {
                validacion = new Tuple<string, string>("Ha ocurrido un error", ex.Message);
            }

            if (validacion == null)
            {
                return Json(new { res = "1" });
            }
            else
            {
                return Json(new { res = "0", msg = validacion.Item1, exp = validacion.Item2 });
            }


        }


        /// <summary>
        /// Ejecuta el proceso validación sobre la identidad del usuario.
        /// </summary>
        /// <param name="Entidad">Entidad o empresa</param>
        /// <param name="Usuario">Nombre del usuario</param>
        /// <param name="Clave">clave del usuario</param>
        /// <param name="Proceso">Prodeso de validación: 1) Restablecer clave, 2) autenticación de la cuenta </param>
        /// <param name="CodEmpleado">Código del empleado identificado</param>
        /// <returns>Tuple Item1: Mensaje, Item2: Divulgación</returns>
        private Tuple<string, string> Validacion(string Entidad, string Usuario, string Clave, int Proceso, out decimal CodEmpleado)
        {
            Tuple<string, string> validacion = null;
            string CATEGORIA = string.Empty;
            decimal iCodEmpleado = 0;
            // CodEmpleado is assigned first because an out parameter must be set on every path,
            // including the early return when the connection fails.
            CodEmpleado = iCodEmpleado;
            //Cargar atributos para crear la conexión.
            validacion = CrearConexion(Entidad);

            if (validacion != null)
            {
                return validacion;
            }
            else
            {
                using (SeguridadBD _DSeguridad = new SeguridadBD(Motor))
                {
                    // The security setting read here is passed as the category to
                    // IdentificarEmpleado in both flows.
                    CATEGORIA = _DSeguridad.LeerConfiguracionSeguridad(14, "C");
                }


                // Proceso values other than 1 and 2 match no case, so they return null with
                // CodEmpleado 0.
                switch (Proceso)
                {
                    case 1:
                        try
                        {
                            using (ValidaUsuarioLdapBD _DValidaLdap = new ValidaUsuarioLdapBD(Motor))
                            {
                                string _iCodEmpleado = _DValidaLdap.IdentificarEmpleado(Usuario, CATEGORIA);
                                // In the reset flow a non-numeric employee code is not a failure.
                                // iCodEmpleado stays 0, and the later lookups run with it.
                                decimal.TryParse(_iCodEmpleado, out iCodEmpleado);
                            }
                        }
                        catch (Exception ex)
                        {
                            validacion = new Tuple<string, string>("Error al identificar al Empleado.", ex.Message);
                            break;
                        }

                        break;
                    case 2:
                        try
                        {
                            using (ValidaUsuarioLdapBD _DValidaLdap = new ValidaUsuarioLdapBD(Motor))
                            {

                                string _iCodEmpleado = _DValidaLdap.IdentificarEmpleado(Usuario, CATEGORIA);

                                if (!decimal.TryParse(_iCodEmpleado, out iCodEmpleado))
                                {
                                    validacion = new Tuple<string, string>(MENSAJE_ERROR_AUTH, null);
                                    // This break leaves the switch, so the password check below is
                                    // skipped when the user is not found.
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            validacion = new Tuple<string, string>("Error al identificar al Empleado.", ex.Message);
                            break;

                        }

                        try
                        {


                            // The typed password is encrypted with Motor.Seguridad.Encriptar
                            // before ValidaEmpleado checks it. A non-blank returned message means
                            // the login is rejected, and that message is shown as it is.
                            string _Mensaje = Motor.Seguridad.ValidaEmpleado(iCodEmpleado, Motor.Seguridad.Encriptar(Clave), false,false);

                            if (!string.IsNullOrWhiteSpace(_Mensaje))
                            {
                                validacion = new Tuple<string, string>(_Mensaje, null);
                            }

                        }
                        catch (Exception ex)
                        {
                            validacion = new Tuple<string, string>("Error al identificar al Empleado.", ex.Message);
                        }

                        break;
                }

                // Set after the switch, so the caller receives the code that was found even when
                // validacion holds a password failure.
                CodEmpleado = iCodEmpleado;
                return validacion;
            }
        }


        /// <summary>
        /// Ejecuta el proceso validación sobre la identidad del usuario Externo.
        /// </summary>
        /// <param name="Entidad">Entidad o empresa</param>
        /// <param name="CodTipoDocumento">Codigo del tipo de documento</param>
        /// <param name="NumeroDocumento">NumeroDocumentoUe</param>
        /// <returns>Tuple Item1: Mensaje, Item2: Divulgación</returns>
        private Tuple<string, string> ValidacionUE(string Entidad, decimal CodTipoDocumento, string NumeroDocumento, out decimal Numero)
        {
            Tuple<string, string> validacion;
            decimal codigo = 0;
            Numero = codigo;
            //Cargar atributos para crear la conexión.
            validacion = CrearConexion(Entidad);

            if (validacion != null)
            {
                return validacion;
            }
            else
            {
                try
                {
                    using (ValidaUsuarioLdapBD _DValidaLdap = new ValidaUsuarioLdapBD(Motor))
                    {
                        // Any exception raised by ValidarUsuarioExterno becomes the error tuple in
                        // the catch below.
                        string _codigo = _DValidaLdap.ValidarUsuarioExterno(CodTipoDocumento, NumeroDocumento);

                        // Example: "1020304" parses to 1020304 and passes, while "AB-12" fails and
                        // gives the invalid-identification message.
                        if (!decimal.TryParse(NumeroDocumento, out codigo))
                        {
                            validacion = new Tuple<string, string>("Identificación de Usuario Externo no válida.", null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    validacion = new Tuple<string, string>("Error al identificar al Usuario Externo.", ex.Message);
                }

                // Numero is 0 when parsing failed or an exception was caught.
                Numero = codigo;

                return validacion;
            }
        }

        #region Metodos publicos y privados


        /// <summary>
        /// Builds the Motor for an entity in two passes: first from configuration settings, then
        /// from the connection data Motor.Seguridad.Conexion returns for that entity. Returns null
        /// on success and a message tuple on failure. After a failure, Motor may already hold the
        /// first-pass connection.
        /// </summary>
        private Tuple<string, string> CrearConexion(string Entidad)
        {
            try
            {
                //Instancia de la clase ApplicationsettingsReader
                AppSettingsReader oReader = new AppSettingsReader();

                //Obtener el valor de la propiedad
                sCadenaConexion = oReader.GetValue("CadenaConexion", typeof(string)).ToString();
                sUsuarioBD = oReader.GetValue("UsuarioBD", typeof(string)).ToString();
                cl = "CLAVE_DESENCRIPTACION_PLACEHOLDER";
                // The configured password is stored encrypted and is decrypted with the key in cl.
                sClaveBD = SeguridadBD.Desencriptar(oReader.GetValue("ClaveBD", typeof(string)).ToString(), cl);
                // TipoBD and ProveedorBD are read as numbers and cast to EnumTipoBD and
                // EnumProveedorBD below. A missing or non-numeric setting throws, and the catch
                // reports it.
                iTipoBD = int.Parse(oReader.GetValue("TipoBD", typeof(int)).ToString());
                iProveedorBD = int.Parse(oReader.GetValue("ProveedorBD", typeof(int)).ToString());

                // The certificate also records the request host address, the address from
                // GetIPAddress and the client address.
                Certificado = new Certificado(sUsuarioBD, sClaveBD, sCadenaConexion,
                    (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, Entidad,
                    Request.UserHostAddress, GetIPAddress(), GetIPClient(), 1);

                Motor = new Motor(Certificado);

                // Conexion rewrites the connection string, user, password, type and provider by
                // ref. A non-blank message it returns is passed back as the failure.
                string mensaje = Motor.Seguridad.Conexion(Entidad, ref sCadenaConexion, ref sUsuarioBD, ref sClaveBD, ref iTipoBD, ref iProveedorBD);

                if (!string.IsNullOrWhiteSpace(mensaje))
                {
                    return new Tuple<string, string>(mensaje, null);
                }

                // The password Conexion returns is encrypted too, so it needs the same key before
                // it can be used.
                sClaveBD = SeguridadBD.Desencriptar(sClaveBD, cl);
                Certificado.Reconfigurar(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD,
                    (EnumTipoBD)iTipoBD, 1);
                // A new Motor is created so that later calls use the reconfigured certificate.
                Motor = new Motor(Certificado);

                return null;
            }
            catch (Exception ex)
            {
                return new Tuple<string, string>("Ha ocurrido un error.", ex.Message);
            }
        }


        protected string GetIPAddress()
        {
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            // When X-Forwarded-For lists several comma-separated addresses, the first entry is
            // returned unchanged. Without the header, REMOTE_ADDR is used.
            string ipAddress = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

            if (!string.IsNullOrEmpty(ipAddress))
            {
                string[] addresses = ipAddress.Split(',');
                if (addresses.Length != 0)
                {
                    return addresses[0];
                }
            }

            return context.Request.ServerVariables["REMOTE_ADDR"];
        }


        protected string GetIPClient()
        {
            // Returns Request.UserHostAddress, the same value CrearConexion passes first to the
            // Certificado.
            return HttpContext.Request.UserHostAddress.ToString();
        }
        #endregion


    }
}
