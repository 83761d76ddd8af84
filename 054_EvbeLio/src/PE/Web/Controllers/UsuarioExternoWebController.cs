/*
 * Builds the external-user registration screen and handles its two JSON actions. The GET action
 * loads three dropdown lists into the ViewBag through CargarLista and returns the partial view.
 * The POST RegistrarUsuario creates the user and returns the password it gets back.
 * AsociarEmpleado runs in two rounds chosen by Modo: "B" checks the employee and returns the name,
 * and "A" checks again and stores the link. Every JSON reply uses Code "1" for success and Code
 * "0" with Message and Description for failure.
 */
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ConfiguracionEntrada = FendaNo.Modelo.PE.TO.ConfiguracionEntrada_TO;

namespace EvbeLio.PE.Web.Controllers
{
    public class UsuarioExternoWebController : HGBaseController
    {
        [HttpGet]
        public ActionResult RegistrarUsuario()
        {
            // Both messages start empty, so the view has no message text to show when the form
            // first opens.
            ViewBag.MensajeError = string.Empty;
            ViewBag.MensajeInfo = string.Empty;

            ViewBag.ListaTipoDocumento = CargarLista("TIPODOCUMENTO");
            ViewBag.ListaTipoUsuarioExterno = CargarLista("TIPOUSUARIOEXTERNO");
            ViewBag.ListaMotivoAcceso = CargarLista("MOTIVOACCESO");

            // Each dropdown is built by CargarLista with "(seleccionar)" as its first entry.
            return PartialView("RegistrarUsuario");
        }

        [HttpPost]
        public JsonResult RegistrarUsuario(UsuarioExternoViewModel usuarioExterno)
        {
            Tuple<string, string> error = null;
            string contraseña = "";
            try
            {
                using (UsuarioExternoPrc usuarioExternoPrc = new UsuarioExternoPrc(Motor))
                {
                    decimal entidad = new PrestacionBD(Motor).ObtenerEntidadActual().CODENTIDAD;
                    // Insertar returns the password, which the success reply shows to the user.
                    contraseña = usuarioExternoPrc.Insertar(usuarioExterno);
                }
            }
            catch (Exception ex)
            {
                // Any failure becomes a Code "0" reply: the fixed text goes in Message and the
                // exception text goes in Description.
                error = new Tuple<string, string>("Error registrando al solicitante.", ex.Message);
            }
            if (error == null)
                return Json(new { Code = "1", Description = $"El usuario se ha registraro con éxito. Su clave para ingresar es: {contraseña}" });
            else
                return Json(new { Code = "0", Message = error.Item1, Description = error.Item2 });
        }

        [HttpPost]
        public JsonResult AsociarEmpleado(UsuarioExternoEmpleadoViewModel usuarioExternoEmpleado)
        {
            Tuple<string, string> error = null;
            string EmpleadoNombre = "";
            try
            {
                decimal entidad = new PrestacionBD(Motor).ObtenerEntidadActual().CODENTIDAD;
                // The entity code is stored on the view model before the mode is checked, so both
                // "B" and "A" pass it on to the process calls.
                usuarioExternoEmpleado.Entidad = entidad.ToString();

                using (UsuarioExternoPrc usuarioExternoPrc = new UsuarioExternoPrc(Motor))
                {
                    // Mode "B" only looks the employee up and saves nothing.
                    if (usuarioExternoEmpleado.Modo == "B")
                    {
                        // Throws ApplicationException when the employee fails validation, which
                        // sends control to the catch below.
                        ValidarEmpleadoExistente(usuarioExternoPrc, usuarioExternoEmpleado);

                        using (var empleadoBD = new EmpleadoBD(Motor))
                        using (var vinculacionBD = new VinculacionBD(Motor))
                        {
                            var empleado = empleadoBD.SeleccionarModelo(usuarioExternoEmpleado.CodEmpleado);
                            // Joins the names and skips blank middle parts, then converts to upper
                            // case. For example, "ana", blank, "ruiz", "diaz" gives "ANA RUIZ
                            // DIAZ".
                            EmpleadoNombre = (empleado.NOMBRE1 + (!string.IsNullOrWhiteSpace(empleado.NOMBRE2) ? " " + empleado.NOMBRE2 : string.Empty) + " "
                                + empleado.APELLIDO1 + (!string.IsNullOrWhiteSpace(empleado.APELLIDO2) ? " " + empleado.APELLIDO2 : string.Empty)).ToUpperInvariant();
                        }
                        return Json(new { Code = "1", CodEmpleado = usuarioExternoEmpleado.CodEmpleado, Nombre = EmpleadoNombre, Description = $"El docente se encuentra adscrito a la Secretaría, por favor de clic en asociar para continuar con el registro." });
                    }
                    else if (usuarioExternoEmpleado.Modo == "A")
                    {
                        // The check runs again because the "A" call comes in as a request of its
                        // own.
                        ValidarEmpleadoExistente(usuarioExternoPrc, usuarioExternoEmpleado);
                        usuarioExternoPrc.InsertarEmpleado(usuarioExternoEmpleado);

                        // EmpleadoNombre is only set in the "B" branch, so Nombre is empty here.
                        return Json(new { Code = "1", CodEmpleado = usuarioExternoEmpleado.CodEmpleado, Nombre = EmpleadoNombre, Description = $"El docente se asocio al usuario de manera satisfactoria, ya puede ingresar al sistema a nombre de este docente." });
                    }
                    else
                        throw new ApplicationException("Operación desconocida. Consulte con su proveedor.");
                }
            }
            catch (Exception ex)
            {
                // Nothing in the try block sets error, so this branch always builds the pair from
                // LeerMensaje. The catch passes each key together with a text: a fixed sentence
                // for the first and the exception message for the second.
                if (error == null)
                {
                    var errorMessage = Motor.LeerMensaje("UEASOEMP1", "Error al identificar al empleado.");
                    var errorText = Motor.LeerMensaje("UEASOEMP2", ex.Message);
                    error = new Tuple<string, string>(errorMessage, errorText);
                }

                return Json(new { Code = "0", Message = error.Item1, Description = error.Item2 });
            }
        }

        /// <summary>
        /// Turns a false result from ValidarEmpleado into an exception, so callers can go on only
        /// when the employee passes the check.
        /// </summary>
        private void ValidarEmpleadoExistente(UsuarioExternoPrc usuarioExternoPrc, UsuarioExternoEmpleadoViewModel usuarioExternoEmpleado)
        {
            bool cumple = usuarioExternoPrc.ValidarEmpleado(usuarioExternoEmpleado);
            if (!cumple)
            {
                string message = Motor.LeerMensaje("UENOEXEM", "El docente no existe en la base de datos, verifique el código o comuníquese con la Secretaría de Educación.");
                throw new ApplicationException(message);
            }
        }

        /// <summary>
        /// Builds one dropdown for the given list type. Access reasons come from a dictionary.
        /// Document types and user types come from a DataTable.
        /// </summary>
        public List<SelectListItem> CargarLista(string TipoLista)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = null;
                Dictionary<string, string> dictParamAdicional = new Dictionary<string, string>();
                List<SelectListItem> selectListItems = new List<SelectListItem>();
                // This text is used as the first visible entry in both paths.
                string valorInicial = "(seleccionar)";

                switch (TipoLista)
                {
                    case "TIPODOCUMENTO":
                        // Reads the configured document-type value, passing "1" along with the
                        // key, and hands it to the document-type list load.
                        string tipoDocumento = EvbeLio.PE.Proceso.PrestacionEconomicaPrc.ConfiguracionPrestacion(Motor, ConfiguracionEntrada.UsuarioExternoTipoDocumento, "1");
                        ls = clasesGeneralesPrc.CargarListaTipoDocumento(tipoDocumento, false, true, false);
                        break;
                    case "TIPOUSUARIOEXTERNO":
                        ls = clasesGeneralesPrc.CargarListaTipoUsuarioExterno(false, true, false);
                        break;
                    case "MOTIVOACCESO":
                        using (UsuarioExternoPrc usuarioExternoPrc = new UsuarioExternoPrc(Motor))
                            dictParamAdicional = usuarioExternoPrc.CargarListaMotivoAcceso().ToDictionary(x => x.CODMOTIVOACCESO.ToString(), x => x.MOTIVOACCESO);
                        break;
                }

                // A non-empty dictionary gets a new placeholder item with an empty Value added in
                // front of it.
                if (dictParamAdicional.Any())
                    selectListItems = DataSourceASelectList(dictParamAdicional, valorInicial);
                else
                {
                    selectListItems = DataSourceASelectList(ls.DataSource);
                    // In the DataTable path no item is added. Instead, the first row keeps its
                    // Value but its Text is replaced with the placeholder.
                    selectListItems.FirstOrDefault().Text = valorInicial;
                }
                return selectListItems;
            }
        }

        /// <summary>
        /// Reads the "Codigo" column as Value and "Descripcion" as Text, in row order. A null or
        /// empty table gives an empty list.
        /// </summary>
        private List<SelectListItem> DataSourceASelectList(System.Data.DataTable dataSource)
        {
            List<SelectListItem> list = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int fila = 0; fila < dataSource.Rows.Count; fila++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[fila]["Codigo"].ToString();
                    item.Text = dataSource.Rows[fila]["Descripcion"].ToString();
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Adds the placeholder only when valorInicial is not blank. The entries then follow in the
        /// order the dictionary enumerates them.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> list = new List<SelectListItem>();
            if (!string.IsNullOrWhiteSpace(valorInicial))
                list.Add(new SelectListItem { Value = "", Text = valorInicial });

            foreach (var item in diccionario)
            {
                list.Add(new SelectListItem { Value = item.Key, Text = item.Value });
            }

            return list;
        }
    }
}
