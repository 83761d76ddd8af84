/*
 * Serves the PE-area dialog that registers an external user for an entity, plus JSON endpoints
 * that save that user or link an employee to one. The GET action sets ViewBag messages and three
 * SelectLists in ViewData, then renders the _RegistrarUsuario partial view. The POST actions hand
 * persistence to UsuarioExternoPrc and answer with an anonymous object: Consulta "1" on success,
 * or "0" with MensajeError and MensajeErrorDetallado on failure. Both process objects are built in
 * the constructor from the injected Motor.
 */
#region

using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Comun;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Threading.Tasks;
using FendaNo.Modelo.PE;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using FendaNo.Proceso;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Hosting;
using FendaNo.Proceso.PE.TO;
using FendaNo.Proceso.HG.TO;
using FendaNo.Modelo.HG.TO;
using FendaNo.Web.Controllers;

#endregion

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class UsuarioExternoController : BaseController
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;
        private readonly UsuarioExternoPrc _usuarioExternoPrc;

        public UsuarioExternoController(Motor motor, IHttpContextAccessor httpContextAccessor) : base(motor)
        {
            _httpContextAccessor = httpContextAccessor;
            // Both process objects get the same Motor instance that is passed to the base
            // constructor.
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
            _usuarioExternoPrc = new UsuarioExternoPrc(motor);
        }
        [HttpGet]
        public async Task<ActionResult> RegistrarUsuario(decimal codEntidad)
        {
            // Both message keys are set to empty strings, so the partial view finds them on a
            // fresh load.
            ViewBag.MensajeError = string.Empty;
            ViewBag.MensajeInfo = string.Empty;
            ViewBag.CodEntidad = codEntidad;
            await CargarListaTipoDocumento();
            // Unlike the document-type list, this list depends on codEntidad, because the entity
            // decides which connection string the types are read through.
            await CargarListaTipoUsuarioExterno(codEntidad);
            CargarListaMotivoAcceso();
            return PartialView("_RegistrarUsuario");
        }
        [HttpPost]
        public JsonResult RegistrarUsuario(UsuarioExternoViewModel_TO usuarioExterno)
        {
            // Stays null unless the catch runs; a null value after the try is what selects the
            // success response below.
            Tuple<string, string> mensajeResultado = null;
            string ClaveUsuario = "";
            try
            {
                PrestacionBD_TO _prestacionTOBD = new PrestacionBD_TO(Motor);
                // Insertar's return value is the key that the success message shows to the user.
                ClaveUsuario= _usuarioExternoPrc.Insertar(usuarioExterno);

            }
            catch (Exception ex)
            {
                // The exception is recorded through AgregarMensaje and also returned to the
                // caller, with a fixed summary in Item1 and the exception text in Item2.
                AgregarMensaje(ex);
                mensajeResultado = new Tuple<string, string>("Error registrando al solicitante.", ex.Message);
            }
            if (mensajeResultado == null)
                return Json(new
                {
                    Consulta = "1",
                    MensajeInfo = "El usuario se ha registraro con éxito. Su clave para ingresar es: " + ClaveUsuario
                });
            return Json(new
            {
                Consulta = "0",
                MensajeError = mensajeResultado.Item1,
                MensajeErrorDetallado = mensajeResultado.Item2
            });
        }

        [HttpPost]
        public JsonResult AsociarEmpleado(UsuarioExternoEmpleadoViewModel_TO usuarioExternoEmpleado)
        {
            Tuple<string, string> mensajeResultado = null;
            string ClaveUsuario = "";
            try
            {
                PrestacionBD_TO _prestacionTOBD = new PrestacionBD_TO(Motor);
                // Entidad is filled with the string form of CodEntidad before the insert, so
                // CodEntidad 15 becomes "15".
                usuarioExternoEmpleado.Entidad = usuarioExternoEmpleado.CodEntidad.ToString();
                // Only mode "A" is handled. Any other value, null included, throws and ends in the
                // Consulta "0" response built in the catch.
                if (usuarioExternoEmpleado.Modo == "A")
                {
                    _usuarioExternoPrc.InsertarEmpleado(usuarioExternoEmpleado);
                    // CodEmpleado is read after InsertarEmpleado, so it carries whatever value the
                    // insert left on the model.
                    return Json(new
                    {
                        Consulta = "1",
                        CodEmpleado= usuarioExternoEmpleado.CodEmpleado,
                        ClaveUsuario = ClaveUsuario,
                        MensajeInfo = "El docente se asocio al usuario de manera satisfactoria, ya puede ingresar al sistema a nombre de este docente."
                    });
                }
                else 
                    throw new System.ApplicationException("Operación desconocida. Consulte con su proveedor.");
                  

            }
            catch (Exception ex)
            {
                if (mensajeResultado == null)
                {
                    // Both texts come from Motor.LeerMensaje with a key and a fallback text; the
                    // detailed message falls back to the exception text itself.
                    var msj1 = Motor.LeerMensaje("UEASOEMP1", "Error al identificar al empleado.").ToString();
                    var msj2 = Motor.LeerMensaje("UEASOEMP2", ex.Message).ToString();
                    mensajeResultado = new Tuple<string, string>(msj1, msj2);
                }
                return Json(new
                {
                    Consulta = "0",
                    MensajeError = mensajeResultado.Item1,
                    MensajeErrorDetallado = mensajeResultado.Item2
                });
            }
        }

        #region métodos privados

        private async Task CargarListaTipoDocumento()
        {
            var listaTipoDocumento = await _clasesGeneralesPrc.CargarListaTipoDocumento();

            // The strings CODTIPODOCUMENTO and TIPODOCUMENTO must match property names on the
            // returned items, because SelectList reads value and text by those names.
            ViewData["ListaTipoDocumento"] = new SelectList(listaTipoDocumento, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }

        private async Task CargarListaTipoUsuarioExterno(decimal codEntidad)
        {
            // The connection string is resolved for the given entity first, so the user types are
            // read through that entity's connection.
            var cadenaConexion = _usuarioExternoPrc.ObtenerCadenaConexion(Motor, codEntidad);
            var listaTipoDocumento = await _clasesGeneralesPrc.CargarListaTipoUsuarioExterno(cadenaConexion);

            ViewData["ListaTipoUsuarioExterno"] = new SelectList(listaTipoDocumento, "CODTIPOUSUARIOEXTERNO", "TIPOUSUARIOEXTERNO");
        }
        private void CargarListaMotivoAcceso()
        {
            // Synchronous, unlike the other two loaders, and needs no entity or connection
            // argument.
            var listaMotivoAcceso = _usuarioExternoPrc.CargarListaMotivoAcceso();

            ViewData["ListaMotivoAcceso"] = new SelectList(listaMotivoAcceso, "CODMOTIVOACCESO", "MOTIVOACCESO");
        }
        #endregion
    }
}
