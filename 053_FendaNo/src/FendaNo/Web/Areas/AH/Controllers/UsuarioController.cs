/*
 * Runs user administration in the AH area: searching users, creating, editing and deleting them,
 * changing passwords, and managing user roles and parent/child role links. Every action goes
 * through one UsuarioPrc built from the injected motor. Each change call returns a string: empty
 * or whitespace means full success, and any other text is added to a success notice about
 * replication to Bogotá, so the change still counts as done. Form actions report through
 * AgregarMensaje and render views. AJAX-style actions answer HTTP 200 with Validacion 1 or 0 and
 * an optional Mensaje.
 */
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.AH;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Linq.Expressions;

namespace FendaNo.Web.Areas.AH.Controllers
{
    /// <summary>
    /// The named policy applies to every action in this controller, including the JSON endpoints.
    /// </summary>
    [Area("AH")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class UsuarioController : BaseController
    {
        /// <summary>
        /// Created once per controller instance in the constructor and shared by every action
        /// below.
        /// </summary>
        private readonly UsuarioPrc _usuarioPrc;

        public UsuarioController(BD.Motor motor)
            : base(motor)
        {
            _usuarioPrc = new UsuarioPrc(motor);
        }

        #region Filtrar

        /// <summary>
        /// The GET renders an empty filter with no results; users are only loaded when the filter
        /// form is posted.
        /// </summary>
        public IActionResult Filtro()
        {
            UsuarioFiltroViewModel modelo = new UsuarioFiltroViewModel();
            return View(modelo);
        }


        [HttpPost]
        public async Task<IActionResult> Filtro(UsuarioFiltroViewModel filtro)
        {
            try
            {
                // On an exception ListaUsuarios keeps whatever the model binder set, and the view
                // is still rendered with the submitted filter values.
                filtro.ListaUsuarios = await _usuarioPrc.CargarFiltroAsync(filtro);  
            }

            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        #endregion

        #region Crear

        [HttpGet]
        public async Task<IActionResult> Crear()
        {
            Usuario_MH usuarioNuevo = new Usuario_MH()
            {
            };
            try
            {
                // The mode flag passed to the view: "C" here and in the Crear POST, "E" in both
                // Editar actions.
                ViewData["Editar"] = "C";
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(usuarioNuevo);
        }

        [HttpPost]
        public async Task<IActionResult> Crear(Usuario_MH usuarioNuevo)
        {
            // Set before the try so that the form re-rendered after a failure carries the same
            // mode as the GET.
            ViewData["Editar"] = "C";
            try
            {
                string mensajeAlReplicar = await _usuarioPrc.CrarRegistroAsync(usuarioNuevo);
                if (string.IsNullOrWhiteSpace(mensajeAlReplicar))
                {
                    AgregarMensaje(EnumModoMensaje.Insertar);
                }
                else
                {
                    // For example, a returned "timeout" produces the notice text ending in
                    // "...replicar en Bogotá: timeout" with the "warning" style, instead of the
                    // plain insert message.
                    AgregarMensaje("Bien!", "El usuario se creó correctamente. Sin embargo, hubo un inconveniente al replicar en Bogotá: " + mensajeAlReplicar, "warning");
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                // Only failure returns the Crear view with the posted model, so the user's input
                // is kept; success renders the Filtro view directly with a fresh, empty filter.
                return View(usuarioNuevo);
            }

            return View("Filtro", new UsuarioFiltroViewModel());
        }

        #endregion

        #region Editar

        /// <summary>
        /// Roles are loaded before the user. If that first call throws, the user is not fetched and
        /// the view gets the blank Usuario_MH created above.
        /// </summary>
        public async Task<IActionResult> Editar(string usuario)
        {
            Usuario_MH usuarioEditar = new Usuario_MH();
            ViewData["Editar"] = "E";
            try
            {
                ViewData["RolesUsuario"] = await _usuarioPrc.TraerRolesDescripcionAsync(usuario);
                usuarioEditar = await _usuarioPrc.TraerUsuario(usuario);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(usuarioEditar);
        }

        [HttpPost]
        public async Task<IActionResult> Editar(Usuario_MH usuarioEditar)
        {
            ViewData["Editar"] = "E";
            try
            {
                string mensajeAlReplicar = await _usuarioPrc.EditarUsuario(usuarioEditar);
                if (string.IsNullOrWhiteSpace(mensajeAlReplicar))
                {
                    AgregarMensaje(EnumModoMensaje.Actualizar);
                }
                else
                {
                    AgregarMensaje("Bien!", "El usuario se actualizó correctamente. Sin embargo, hubo un inconveniente al replicar en Bogotá: " + mensajeAlReplicar, "warning");
                }
            }
            catch (Exception ex)
            {
                // Unlike Crear, a failure here also falls through to the Filtro view, so the
                // posted values are not shown again.
                AgregarMensaje(ex);
            }

            return View("Filtro", new UsuarioFiltroViewModel());
        }

        #endregion


        [HttpPost]
        public async Task<IActionResult> EliminarUsuario(string usuario)
        {

            try
            {
                string mensajeAlReplicar = await _usuarioPrc.EliminarUsuario(usuario);
                if (string.IsNullOrWhiteSpace(mensajeAlReplicar))
                {
                    // The client sees Validacion 1 in both branches; only the presence of Mensaje
                    // distinguishes a replication problem.
                    return Ok(new { Validacion = 1 });
                }
                else
                {
                    return Ok(new { Validacion = 1, Mensaje = "Su registro se elimino correctamente. Sin embargo, hubo un inconveniente al replicar en Bogotá: " + mensajeAlReplicar });
                }
            }
            catch (Exception ex)
            {
                // Errors also come back with status 200, so callers must check Validacion rather
                // than the HTTP status.
                return Ok(new { Validacion = 0, Mensaje = ex.Message });
            }
        }


        [HttpPost]
        public async Task<IActionResult> CambiarClave(string usuario, string claveAntigua, string claveNueva)
        {

            try
            {
                Usuario_MH usuclaave = await _usuarioPrc.TraerUsuario(usuario);
                // Plain string equality between the stored CLAVE and the supplied old value; only
                // on a match is claveNueva saved. If TraerUsuario returns null, the property
                // access throws and the catch answers Validacion 0 with that exception's message.
                if (usuclaave.CLAVE == claveAntigua)
                {
                    await _usuarioPrc.CambiarClaveUsuario(usuario, claveNueva);
                }
                else
                {
                    return Ok(new { Validacion = 0, Mensaje = "Contraseña Incorrecta" });
                }
                // Reached only after the password change succeeded, because the mismatch branch
                // has already returned.
                return Ok(new { Validacion = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { Validacion = 0, Mensaje = ex.Message });
            }
        }

        #region Gestionar Roles

        [HttpPost]
        public async Task<IActionResult> AsignartRol(string usuario, string rol)
        {

            try
            {
                string mensajeAlReplicar = await _usuarioPrc.AsignarRolAsync(usuario, rol);
                if (string.IsNullOrWhiteSpace(mensajeAlReplicar))
                {
                    return Ok(new { Validacion = 1 });
                }
                else
                {
                    return Ok(new { Validacion = 1, Mensaje = "Se asignó el rol correctamente. Sin embargo, hubo un inconveniente al replicar en Bogotá: " + mensajeAlReplicar });
                }
            }
            catch (Exception ex)
            {
                return Ok(new { Validacion = 0, Mensaje = ex.Message });
            }
        }

        [HttpPost]
        public async Task<IActionResult> EliminarRol(string rol, string usuario)
        {

            try
            {
                // Arguments are passed in the same rol, usuario order the action receives them,
                // which is the reverse of AsignartRol.
                string mensajeAlReplicar = await _usuarioPrc.EliminarRol(rol, usuario);
                if (string.IsNullOrWhiteSpace(mensajeAlReplicar))
                {
                    return Ok(new { Validacion = 1 });
                }
                else
                {
                    return Ok(new { Validacion = 1, Mensaje = "Se eliminó el rol correctamente. Sin embargo, hubo un inconveniente al replicar en Bogotá: " + mensajeAlReplicar });
                }
            }
            catch (Exception ex)
            {
                return Ok(new { Validacion = 0, Mensaje = ex.Message });
            }
        }

        #endregion

        #region Gestionar Permisos

        /// <summary>
        /// Builds the permissions page: current user/role and parent/child pairs go into the model,
        /// and two dropdown sources go into ViewData. Any exception stops the remaining steps and
        /// renders whatever was filled so far.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> GestionarPermisos()
        {
            GestionarPermisoViewModel modelo = new GestionarPermisoViewModel();
            try
            {

                modelo.RolUsuarioLista = await _usuarioPrc.ObtenerRolUsuarioLista();
                modelo.RolPadreHijoLista = await _usuarioPrc.ObtenerRolPadreHijoLista();

                List<Rol_MH> rolLista = (await CargarListaFM<Rol_MH>())?.ToList();
                // Each role is projected to a new object carrying only ROL and a display text. For
                // example, ROL "ADM" with DESCRIPCIONROL "Administrador" becomes "Administrador
                // (ADM)"; the list is then ordered by that text.
                rolLista = rolLista?.Select(x => new Rol_MH()
                {
                    ROL = x.ROL,
                    DESCRIPCIONROL = x.DESCRIPCIONROL + " (" + x.ROL + ")"
                }).OrderBy(x => x.DESCRIPCIONROL).ToList();
                ViewData["RolLista"] = new SelectList(rolLista, "ROL", "DESCRIPCIONROL");

                // Keeps only roles not flagged as parent (ESPADRE blank or "N") and with no
                // ROLPADRE, which are the roles offered in the child-role dropdown.
                rolLista = (await CargarListaFM<Rol_MH>(x => (String.IsNullOrWhiteSpace(x.ESPADRE) || x.ESPADRE == "N") && String.IsNullOrWhiteSpace(x.ROLPADRE)))?.ToList();
                rolLista = rolLista?.Select(x => new Rol_MH()
                {
                    ROL = x.ROL,
                    DESCRIPCIONROL = x.DESCRIPCIONROL + " (" + x.ROL + ")"
                }).OrderBy(x => x.DESCRIPCIONROL).ToList();
                ViewData["RolHijoLista"] = new SelectList(rolLista, "ROL", "DESCRIPCIONROL");
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Returns JsonResult instead of Ok, but the payload has the same Validacion/Mensaje shape
        /// as the endpoints above.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> AgregarRolUsuario(string usuario, string rol)
        {
            try
            {
                string mensajeAlReplicar = await _usuarioPrc.AgregarRolUsuario(usuario, rol);
                if (string.IsNullOrWhiteSpace(mensajeAlReplicar))
                {
                    return Json(new { Validacion = 1 });
                }
                else
                {
                    return Json(new { Validacion = 1, Mensaje = "Se asignó el rol correctamente. Sin embargo, hubo un inconveniente al replicar en Bogotá: " + mensajeAlReplicar });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Validacion = 0, Mensaje = ex.Message });
            }
        }


        [HttpPost]
        public async Task<JsonResult> RemoverRolUsuario(string usuario, string rol)
        {
            try
            {
                string mensajeAlReplicar = await _usuarioPrc.RemoverRolUsuario(usuario, rol);
                if (string.IsNullOrWhiteSpace(mensajeAlReplicar))
                {
                    return Json(new { Validacion = 1 });
                }
                else
                {
                    return Json(new { Validacion = 1, Mensaje = "Se eliminó el rol correctamente. Sin embargo, hubo un inconveniente al replicar en Bogotá: " + mensajeAlReplicar });
                }
            }
            catch (Exception ex)
            {
                // As with the other JSON endpoints, failure is reported in the body with status
                // 200.
                return Json(new { Validacion = 0, Mensaje = ex.Message });
            }
        }


        /// <summary>
        /// Links rol under rolPadre; RemoverRolHijo below takes the same parameter pair to undo it.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> AgregarRolHijo(string rolPadre, string rol)
        {
            try
            {
                string mensajeAlReplicar = await _usuarioPrc.AgregarRolHijo(rolPadre, rol);
                if (string.IsNullOrWhiteSpace(mensajeAlReplicar))
                {
                    return Json(new { Validacion = 1 });
                }
                else
                {
                    return Json(new { Validacion = 1, Mensaje = "Se asignó el rol hijo correctamente. Sin embargo, hubo un inconveniente al replicar en Bogotá: " + mensajeAlReplicar });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Validacion = 0, Mensaje = ex.Message });
            }
        }


        [HttpPost]
        public async Task<JsonResult> RemoverRolHijo(string rolPadre, string rol)
        {
            try
            {
                string mensajeAlReplicar = await _usuarioPrc.RemoverRolHijo(rolPadre, rol);
                if (string.IsNullOrWhiteSpace(mensajeAlReplicar))
                {
                    return Json(new { Validacion = 1 });
                }
                else
                {
                    return Json(new { Validacion = 1, Mensaje = "Se eliminó el rol hijo correctamente. Sin embargo, hubo un inconveniente al replicar en Bogotá: " + mensajeAlReplicar });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Validacion = 0, Mensaje = ex.Message });
            }
        }

        #endregion


    }
}
