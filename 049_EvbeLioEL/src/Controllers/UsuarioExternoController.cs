/*
 * Answers anonymous JSON requests to register an external user, link it to an employee or
 * pensioner, fill drop-down lists, find an AFP by document number and read filter codes. Each
 * action first calls CrearConexion with the request's entity code, which rebuilds the Certificado
 * and Motor fields for that entity. Every later database call in the action goes through that
 * Motor, so CrearConexion must run first. Most failures come back as JSON with Resultado "0" (or
 * "N" in CargarLista) and a message/detail pair instead of an exception reaching the client.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data;
using EvbeLio.EO.Modelo;

using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using ConfiguracionEntrada = FendaNo.Modelo.PE.TO.ConfiguracionEntrada_TO;
namespace EvbeLio.EL.Controllers
{
    public class UsuarioExternoController : Controller
    {
        /// <summary>
        /// Both stay null until CrearConexion succeeds; actions touch Motor only after it returns a
        /// null error.
        /// </summary>
        Certificado Certificado = null;
        Motor Motor = null;

        /// <summary>
        /// Filled from appSettings by CrearConexion, then overwritten through ref parameters by
        /// Motor.Seguridad.Conexion with the entity's own connection values.
        /// </summary>
        private string sCadenaConexion;
        private string sUsuarioBD;
        private string cl;
        private string sClaveBD;
        private int iTipoBD;
        private int iProveedorBD;

        /// <summary>
        /// On success returns Resultado "1" with the password that UsuarioExternoPrc.Insertar
        /// produced. If CrearConexion reports an error, Insertar is skipped and that error's
        /// message pair is returned with Resultado "0".
        /// </summary>
        [HttpPost, AllowAnonymous]
        public JsonResult RegistrarUsuario(UsuarioExternoViewModel usuarioExterno)
        {
            Tuple<string, string> error = null;
            string contrasena = "";
            try
            {
                error = CrearConexion(usuarioExterno.Entidad);
                if (error == null)
                {
                    using (UsuarioExternoPrc prc = new UsuarioExternoPrc(Motor))
                    {
                        contrasena = prc.Insertar(usuarioExterno);

                    }
                }
            }
            catch (Exception ex)
            {
                // Covers failures inside Insertar as well; the exception text becomes
                // DetalleError.
                error = new Tuple<string, string>("Error registrando al solicitante.", ex.Message);
            }

            if (error != null)
                return Json(new { Resultado = "0", Mensaje = error.Item1, DetalleError = error.Item2 });

            return Json(new { Resultado = "1", Mensaje = string.Format("El usuario se ha registraro con éxito. Su clave para ingresar es: {0}", contrasena) });
        }

        /// <summary>
        /// Asociar Usuario Empleado
        /// </summary>
        /// <param name="usuarioExternoEmpleado"></param>
        /// <returns></returns>
        [HttpPost, AllowAnonymous]
        public JsonResult AsociarEmpleado(UsuarioExternoEmpleadoViewModel usuarioExternoEmpleado)
        {
            // Set when CrearConexion fails; the catch block keeps this pair instead of building
            // its own message.
            Tuple<string, string> error = null;
            string nombreEmpleado = "";
            try
            {
                // Modo "B" checks the employee and returns its name without saving anything. Modo
                // "A" saves the link. Any other Modo throws.
                error = CrearConexion(usuarioExternoEmpleado.Entidad);
                // The empty exception only jumps to the catch, where the non-null error from
                // CrearConexion is what gets returned.
                if (error != null) throw new ApplicationException();
                // Configuration 6425 equal to "S" switches the whole action to pensioner lookups
                // and messages; the default "N" means employee.
                EnumTipoEntidadUsuarioExterno pensionado = Motor.LeerConfiguracion(6425, "N") == "S" ? EnumTipoEntidadUsuarioExterno.Pensionado : EnumTipoEntidadUsuarioExterno.Empleado;
                using (UsuarioExternoPrc prc = new UsuarioExternoPrc(Motor))
                {
                    //Se valida el empleado seleccionado.
                    if (usuarioExternoEmpleado.Modo == "B")
                    {
                        bool validarEmpleado = prc.ValidarEmpleado(usuarioExternoEmpleado);
                        if (validarEmpleado == false)
                        {
                            // LeerMensaje returns the text stored under the code, falling back to
                            // the literal given here.
                            string mensaje = Motor.LeerMensaje("UENOEXEM", "El docente no existe en la base de datos, verifique el código o comuníquese con la Secretaría de Educación.");
                            throw new ApplicationException(mensaje);
                        }

                        //Se consultan los datos del empleado.
                        using (EmpleadoBD empleadoBD = new EmpleadoBD(Motor))
                        using (VinculacionBD vinculacionBD = new VinculacionBD(Motor))
                        {
                            // The pensioner lookup takes the code as a string, while the employee
                            // lookup takes it as the model's own value.
                            Empleado_MPP empleado = pensionado == EnumTipoEntidadUsuarioExterno.Pensionado ? empleadoBD.SeleccionarModeloPensionado(usuarioExternoEmpleado.CodEmpleado.ToString()) : empleadoBD.SeleccionarModelo(usuarioExternoEmpleado.CodEmpleado);
                            // Blank optional parts are skipped so no double spaces appear; NOMBRE1
                            // "a", NOMBRE2 blank, APELLIDO1 "b", APELLIDO2 "c" gives "A B C".
                            nombreEmpleado = (empleado.NOMBRE1 + (!string.IsNullOrWhiteSpace(empleado.NOMBRE2) ? " " + empleado.NOMBRE2 : string.Empty) + " " + empleado.APELLIDO1 + (!string.IsNullOrWhiteSpace(empleado.APELLIDO2) ? " " + empleado.APELLIDO2 : string.Empty)).ToUpperInvariant();
                        }
                        if (pensionado == EnumTipoEntidadUsuarioExterno.Pensionado)
                        {
                            return Json(new { Resultado = "1", CodEmpleado = usuarioExternoEmpleado.CodEmpleado, NombreEmpleado = nombreEmpleado, Mensaje = "El pensionado se encuentra registrado en la nómina de pensionados. Por favor, haga clic en asociar para continuar con el registro." });
                        }
                        else
                            return Json(new { Resultado = "1", CodEmpleado = usuarioExternoEmpleado.CodEmpleado, NombreEmpleado = nombreEmpleado, Mensaje = "El docente se encuentra adscrito a la Secretaría, por favor de clic en asociar para continuar con el registro." });

                    }
                    else if (usuarioExternoEmpleado.Modo == "A")
                    {
                        //Se inserta la asociación del usuario con el empleado.
                        prc.InsertarEmpleado(usuarioExternoEmpleado);
                        // nombreEmpleado is only filled in mode "B", so in this reply it is the
                        // empty string it started as.
                        if (pensionado == EnumTipoEntidadUsuarioExterno.Pensionado)
                        {
                            return Json(new { Resultado = "1", CodEmpleado = usuarioExternoEmpleado.CodEmpleado, NombreEmpleado = nombreEmpleado, Mensaje = "El pensionado se asocio al usuario de manera satisfactoria, ya puede ingresar al sistema a nombre de este pensionado/beneficiario." });
                        }
                        else
                            return Json(new { Resultado = "1", CodEmpleado = usuarioExternoEmpleado.CodEmpleado, NombreEmpleado = nombreEmpleado, Mensaje = "El docente se asocio al usuario de manera satisfactoria, ya puede ingresar al sistema a nombre de este docente." });
                    }
                    // Reached only when Modo is neither "B" nor "A"; the catch then reports it
                    // under the UEASOEMP1 message.
                    throw new ApplicationException("Operación desconocida. Consulte con su proveedor.");
                }
            }
            catch (Exception ex)
            {
                // error is null here for any failure after the connection step, so the message and
                // detail come from Motor, and the exception text is the fallback detail.
                if (error == null)
                {
                    string mensaje = Motor.LeerMensaje("UEASOEMP1", "Error al identificar al empleado.");
                    string detalle = Motor.LeerMensaje("UEASOEMP2", ex.Message);
                    error = new Tuple<string, string>(mensaje, detalle);
                }

                return Json(new { Resultado = "0", Mensaje = error.Item1, DetalleError = error.Item2 });
            }
        }

        /// <summary>
        /// Cargar lita 
        /// </summary>
        [AllowAnonymous]
        public JsonResult CargarLista(string Entidad, string TipoLista)
        {
            // Exceptions are not caught in this action; a failed connection returns Resultado "N".
            Tuple<string, string> error = null;
            error = CrearConexion(Entidad);
            if (error == null)
            {
                // Unless configuration 6281 is "S", the reply is Resultado "N", the same answer a
                // failed connection gives.
                bool afp = Motor.LeerConfiguracion(6281, "N") == "S";
                if (afp == false)
                    return Json(new { Resultado = "N" }, JsonRequestBehavior.AllowGet);

                using (ClasesGeneralesPrc clasesGeneralPrc = new ClasesGeneralesPrc(Motor))
                {
                    LsSel lsSel = null;
                    Dictionary<string, string> diccionario = new Dictionary<string, string>();
                    List<SelectListItem> dataSource = new List<SelectListItem>();
                    // Caption for the first entry; each list type below replaces it with its own.
                    string valorInicial = "(Seleccionar)";
                    
                    using (var usuarioExternoPrc = new UsuarioExternoPrc(Motor))
                    {
                        switch(TipoLista)
                        {
                            // The allowed document types come from the prestación configuration
                            // for external-user document types, with "1" as its fallback.
                            case "TIPODOCUMENTO":
                                //Se cargar la configuración de tipos de documento permitidos para validar.
                                string configTipodocumento = PrestacionEconomicaPrc.ConfiguracionPrestacion(Motor, ConfiguracionEntrada.UsuarioExternoTipoDocumento, "1");
                                lsSel = clasesGeneralPrc.CargarListaTipoDocumento(configTipodocumento, false, true, false);
                                valorInicial = "(Seleccionar Tipo de Documento)";
                                break;
                            case "TIPOUSUARIOEXTERNO":
                                lsSel = clasesGeneralPrc.CargarListaTipoUsuarioExterno(false, true, false);
                                valorInicial = "(Seleccionar Tipo de Usuario)";
                                break;
                            case "MOTIVOACCESO":
                                // Keys are the codes as strings; ToDictionary throws if two
                                // motives share a code.
                                diccionario = usuarioExternoPrc.CargarListaMotivoAcceso().ToDictionary(x => x.CODMOTIVOACCESO.ToString(), x => x.MOTIVOACCESO);
                                valorInicial = "(Seleccionar Motivo de Acceso)";
                                break;
                        }
                    }

                    // Only MOTIVOACCESO fills the dictionary, and its path adds a separate caption
                    // entry with an empty Value.
                    if (diccionario.Any())
                        dataSource = DataSourceASelectList(diccionario, valorInicial);
                    else
                    {
                        // The DataTable lists get no extra entry; instead the caption replaces the
                        // first row's text, whose Value keeps that row's Codigo.
                        dataSource = this.DataSourceASelectList(lsSel.DataSource);
                        dataSource.FirstOrDefault().Text = valorInicial;
                    }

                    return Json(new { Resultado = "S", DataSource = dataSource }, JsonRequestBehavior.AllowGet);
                }
            }
            else
                return Json(new { Resultado = "N" }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Buscar AFP en el registro único del pensionado.
        /// </summary>
        [HttpGet, AllowAnonymous]
        public JsonResult BuscarAFP(string Entidad, string numeroDocumento)
        {
            // On a match returns Resultado "1" with the AFP name and document number; otherwise
            // Resultado "0" with a not-found message.
            Tuple<string, string> error = null;
            try
            {
                error = CrearConexion(Entidad);
                if (error != null) throw new ApplicationException();
                using(UsuarioExternoPrc prc = new UsuarioExternoPrc(Motor))
                {
                    AFP_MH afp = prc.BuscarAFP(numeroDocumento);
                    if(afp != null)
                    {
                        return Json(new { Resultado = "1", NombreAFP = afp.NOMBREAFP, NumeroDocumento = afp.NUMERODOCUMENTO, Mensaje = "Este es el nombre de la AFP relacionada con el NIT que suministro, si es correcto, continúe con el registro, si no es así, revise el NIT y realice nuevamente la búsqueda." }, JsonRequestBehavior.AllowGet);
                    }
                    return Json(new { Resultado = "0", Mensaje = "No se encontró ninguna AFP relacionada con el número de NIT proporcionado." }, JsonRequestBehavior.AllowGet);
                    
                }
            }
            catch (Exception ex)
            {
                // A failed connection keeps its own message pair; any other exception gets the
                // generic message with its text as detail.
                if (error == null)
                    error = new Tuple<string, string>("Error al identificar al empleado.", ex.Message);

                return Json(new { Resultado = "0", Mensaje = error.Item1, DetalleError = error.Item2 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns null on success, or a message/detail pair. It works in two phases: first a
        /// Certificado and Motor are built from appSettings so that Seguridad.Conexion can check
        /// the entity. Then the values that call returned rebuild both, and the caller uses that
        /// second Motor.
        /// </summary>
        private Tuple<string, string> CrearConexion(string Entidad)
        {
            try
            {
                AppSettingsReader reader = new AppSettingsReader();
                sCadenaConexion = reader.GetValue("CadenaConexion", typeof(string)).ToString();
                sUsuarioBD = reader.GetValue("UsuarioBD", typeof(string)).ToString();
                cl = "CLAVE_DESENCRIPTACION_PLACEHOLDER";
                sClaveBD = SeguridadBD.Desencriptar(reader.GetValue("ClaveBD", typeof(string)).ToString(), this.cl);
                // GetValue converts to int, and the value is then turned back into text and
                // parsed, so a missing or non-numeric setting throws and lands in the catch below.
                iTipoBD = int.Parse(reader.GetValue("TipoBD", typeof(int)).ToString());
                iProveedorBD = int.Parse(reader.GetValue("ProveedorBD", typeof(int)).ToString());
                Certificado = new Certificado(sUsuarioBD, sClaveBD, sCadenaConexion, 
                    (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, Entidad, Request.UserHostAddress, GetIPAddress(), GetIPClient(), 1M);
                Motor = new Motor(Certificado);                

                //Consulta si la entidad esta disponible para usar.
                string estado = Motor.Seguridad.Conexion(Entidad, ref sCadenaConexion, ref sUsuarioBD, ref sClaveBD, ref iTipoBD, ref iProveedorBD);
                // A non-empty estado means the entity cannot be used; it becomes the message, with
                // a null detail.
                if (!string.IsNullOrWhiteSpace(estado))
                {
                    return new Tuple<string, string>(estado, null);
                }
                //Reconfigura las opciones del objeto certificado
                sClaveBD = SeguridadBD.Desencriptar(sClaveBD, this.cl);
                Certificado.Reconfigurar(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, 1M);
                // A new Motor is needed because the first one was built before Reconfigurar
                // changed the certificate.
                Motor = new Motor(Certificado);
                return null;
            }
            catch (Exception ex)
            {
                // Any failure here, such as a missing setting or a failed decryption, yields this
                // generic message with the exception text as detail.
                return new Tuple<string, string>("Ha ocurrido un error.", ex.Message);
            }
        }

        /// <summary>
        /// Prefers the first entry of X-Forwarded-For, so a header "x, y" yields "x". Without the
        /// header it uses REMOTE_ADDR.
        /// </summary>
        protected string GetIPAddress()
        {
            HttpContext context = System.Web.HttpContext.Current;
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

        /// <summary>
        /// Returns the same value as the Request.UserHostAddress passed to Certificado.
        /// </summary>
        protected string GetIPClient()
        {
            return HttpContext.Request.UserHostAddress.ToString();
        }

        #region Dropdown list
        /// <summary>
        /// Convertir a DropDownList
        /// </summary>
        private List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            // Reads the Codigo and Descripcion columns of each row; a null or empty table gives an
            // empty list.
            List<SelectListItem> dataSourceLst = new List<SelectListItem>();

            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    dataSourceLst.Add(item);
                }
            }

            return dataSourceLst;
        }

        /// <summary>
        /// Convertir a DropDownList
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            // The caption entry, with an empty Value, goes first only when valorInicial is not
            // blank. The other entries follow the dictionary's enumeration order.
            List<SelectListItem> dataSource = new List<SelectListItem>();
            if (!string.IsNullOrWhiteSpace(valorInicial))
                dataSource.Add(new SelectListItem { Value = "", Text = valorInicial });
            foreach (var item in diccionario)
            {
                dataSource.Add(new SelectListItem { Value = item.Key, Text = item.Value });
            }
            return dataSource;
        }

        #endregion


        /// <summary>
        /// Este metodo se utiliza para consultar los valores de configuración para filter "Tipo usuario externo" and "Motivos de acceso".
        /// </summary>
        [HttpPost, AllowAnonymous]
        public JsonResult FiltroTipoUEXMotivoUE(string entidad, int tipoUE)
        {
            // The setting key is built from tipoUE, so tipoUE 3 reads FILTRO_TUE_MUE_3, with "0"
            // as the fallback text. The text is split on commas into decimal codes, so "1,4" gives
            // [1, 4].
            try
            {
                Tuple<string, string> error = CrearConexion(entidad);
                // The pair from CrearConexion is not passed on here; the catch answers with its
                // own fixed message.
                if (error != null) throw new ApplicationException();

                string text = Motor.LeerConfiguracion2EF($"FILTRO_TUE_MUE_{tipoUE}", "0");
                List<decimal> codigosRelacionados = UtilHG.TextoXListaDecimal(text, ',');

                return Json(new { Resultado = "1", Filtros = codigosRelacionados });
            }
            catch (Exception ex) 
            {
                return Json(new { Resultado = "0", Mensaje = "Error al cargar la configuración.", DetalleError = ex.Message });
            }
        }
    }
}
