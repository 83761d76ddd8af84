/*
 * Manages an employee's place in a work-team hierarchy: who their boss is, who reports to them,
 * and who stands in for a boss between two dates. The two GET actions build view models for the
 * team page and for one employee's details. Each POST action writes team or replacement rows
 * through EquipoTrabajoPrc, records a notification through NotificacionPrc, and answers with JSON
 * carrying a "0"/"1" flag and a message. Each action opens its own EquipoTrabajoPrc in a using
 * block, and the current user's employee code comes from parsing Motor.Certificado.Usuario as a
 * decimal. A notification is sent only after the row write before it returns without throwing.
 */
using EvbeLio.EL.BD;
using EvbeLio.EL.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.UI;
using System.Net.Http.Headers;
using EvbeLio.EO.Proceso;
using EvbeLio.EO.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.FM.Modelo;

using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
namespace EvbeLio.EL.Areas.Tramite.Controllers
{
    /// <summary>
    /// Motor and MostrarMensajes are used here but not declared in this class, so they come from
    /// HGBaseController.
    /// </summary>
    public class EquipoTrabajoController : HGBaseController
    {
        #region ConsultarPlanificacion

        /// <summary>
        /// Builds the team page from five lookups keyed on the signed-in user's code, then adds the
        /// parts that depend on their results. Any exception goes to MostrarMensajes, and the view
        /// is still rendered with whatever parts of datSalida were filled before the failure.
        /// </summary>
        public ActionResult Consultar()
        {
            var datSalida = new EquipoTrabajoGeneral ();
            try
            {
                ViewBag.Title = "Consultar Equipo de Trabajo";
                ViewBag.UsuarioAutenticado = decimal.Parse(Motor.Certificado.Usuario);
                // The flag is true only when LeerConfiguracion for key 9112 returns exactly "S";
                // "N" is passed as its second argument.
                ViewBag.HabilitarVerInformacion = Motor.LeerConfiguracion(9112, "N") == "S";
                using (var prcGenerales = new EquipoTrabajoPrc(Motor, true))
                {
                    datSalida.EquipoTrabajoEmpleado = prcGenerales.CargarEquipoTrabajo(decimal.Parse(Motor.Certificado.Usuario));
                    datSalida.EquipoTrabajoReemplazo = prcGenerales.CargarEquipoReemplazo(decimal.Parse(Motor.Certificado.Usuario));
                    datSalida.PersonasACargo = prcGenerales.CargarPersonasACargo(decimal.Parse(Motor.Certificado.Usuario));
                    // The two checks differ only in their last string argument, "A" versus "A,I",
                    // which is passed unchanged to the process layer.
                    datSalida.SoyJefe = prcGenerales.SoyJefe(decimal.Parse(Motor.Certificado.Usuario),"A","A");
                    datSalida.SoyJefeReemplazo = prcGenerales.SoyJefeReemplazo(decimal.Parse(Motor.Certificado.Usuario),"A","A,I");

                    // The group and boss lookups need CODEMPLEADOPADRE from the user's own team
                    // row, so they run only when that row exists. A user without one gets null
                    // GrupoTrabajo and Jefe.
                    if (datSalida.EquipoTrabajoEmpleado != null)
                    {
                        datSalida.GrupoTrabajo = prcGenerales.CargarGrupoTrabajo(decimal.Parse(Motor.Certificado.Usuario), datSalida.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADOPADRE);
                        datSalida.Jefe = prcGenerales.Seleccionarjefe(decimal.Parse(Motor.Certificado.Usuario), datSalida.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADOPADRE);
                    }
                    if (datSalida.EquipoTrabajoReemplazo != null && datSalida.SoyJefe)
                    {
                        datSalida.JefeReemplazo = prcGenerales.SeleccionarjefeReemplazo(decimal.Parse(Motor.Certificado.Usuario));
                    }
                    // Both branches write JefeReemplazo. When both conditions hold, this later
                    // lookup replaces the value set just above.
                    if (datSalida.SoyJefeReemplazo)
                    {
                        datSalida.JefeReemplazo = prcGenerales.SeleccionarReemplazo(decimal.Parse(Motor.Certificado.Usuario));
                    }
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View("Consultar", datSalida);
        }

        /// <summary>
        /// Returns the detail page for one employee. Sections are filled only when that employee
        /// passes the team check below; for anyone else the page gets an empty
        /// VerInformacionEmpleadoVM.
        /// </summary>
        [HttpGet]
        public ActionResult VerInformacion(decimal CodEmpleado)
        {
            var datSalida = new VerInformacionEmpleadoVM();

            try
            {
                // Each section flag is true only when its configuration key reads "S". These flags
                // only set ViewBag values and do not change which data is loaded.
                ViewBag.HabilitarInformacionBasica= Motor.LeerConfiguracion(9113, "N") == "S";
                ViewBag.HabilitarInformacionAcademica = Motor.LeerConfiguracion(9114, "N") == "S";
                ViewBag.HabilitarInformacionIdiomas = Motor.LeerConfiguracion(9115, "N") == "S";
                ViewBag.HabilitarInformacionFamiliar = Motor.LeerConfiguracion(9116, "N") == "S";
                ViewBag.HabilitarInformacionVacaciones = Motor.LeerConfiguracion(9117, "N") == "S";
                using (var prcGenerales = new EquipoTrabajoPrc(Motor, true))
                {
                    // The loaded employee is only tested against null below, to confirm the code
                    // exists.
                    var datosEmpleado = prcGenerales.SeleccionarEmpleado(CodEmpleado);
                    // Only the team shown in Consultar: the user's boss, those under that boss and the user's own people.
                    var equipo = prcGenerales.CargarEquipoTrabajo(decimal.Parse(Motor.Certificado.Usuario));
                    var miembros = prcGenerales.CargarPersonasACargo(decimal.Parse(Motor.Certificado.Usuario));
                    // Without a team row there is no boss code to look up, so only the user's
                    // direct reports are considered.
                    if (equipo != null)
                        miembros.AddRange(prcGenerales.CargarGrupoTrabajo(decimal.Parse(Motor.Certificado.Usuario), equipo.EquipoTrabajo.CODEMPLEADOPADRE));
                    // A code passes if it equals the boss's CODEMPLEADOPADRE or any member's
                    // CODEMPLEADO. The ?. makes the boss comparison false when equipo is null.
                    // Example: user 200 with boss 100 and direct report 300. Codes 100, 300 and
                    // any employee in 100's group load data; an unrelated 400 gets the empty
                    // model.
                    if (datosEmpleado != null && (CodEmpleado == equipo?.EquipoTrabajo.CODEMPLEADOPADRE || miembros.Exists(m => m.EquipoTrabajo.CODEMPLEADO == CodEmpleado)))
                    {
                            // Each null result is replaced by an empty instance, so once access is
                            // granted the view receives no null sections.
                            datSalida.InformacionBasica = prcGenerales.ObtenerInformacionBasica(CodEmpleado) ?? new InformacionBasicaVM();
                            datSalida.InformacionAcademica = prcGenerales.ObtenerInformacionAcademica(CodEmpleado) ?? new List<InformacionAcademicaVM>();
                            datSalida.InformacionIdiomas = prcGenerales.ObtenerInformacionIdiomas(CodEmpleado) ?? new List<InformacionIdiomasVM>();
                            datSalida.InformacionFamiliar = prcGenerales.ObtenerInformacionFamiliar(CodEmpleado) ?? new List<InformacionFamiliarVM>();
                            datSalida.InformacionVacaciones = prcGenerales.ObtenerInformacionVacaciones(CodEmpleado) ?? new List<InformacionVacacionesVM>();
                    }
                    ViewBag.Title = "Ver Información del Empleado";
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("VerInformacion", datSalida);
        }
        #endregion
        #region Jefatura
        public class ResultadoT
        {
            public int Estado { get; set; }
            public string Mensaje { get; set; }
        }
        /// <summary>
        /// The current user adds CodEmpleado directly as a subordinate. The row is written with the
        /// user as CODEMPLEADOPADRE, ESTADO "A" and the caller's Confirmado, and then CodEmpleado
        /// is notified. Only ExcepcionGeneral is turned into a "0" response; other exception types,
        /// including a FormatException from decimal.Parse, propagate out of the action.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> Crear(decimal CodEmpleado, string Confirmado)
        {
            var resultado = new ResultadoT();
            try
            {
                using (var prcOrganigrama = new EquipoTrabajoPrc(Motor, true))
                {
                    var Modelo = new EquipoTrabajo_MEOE();
               
                    Modelo.EquipoTrabajo.FECHAINICIAL = DateTime.Now;
                    Modelo.EquipoTrabajo.CODEMPLEADO = CodEmpleado;
                    Modelo.EquipoTrabajo.CODEMPLEADOPADRE = decimal.Parse(Motor.Certificado.Usuario);
                    Modelo.EquipoTrabajo.ESTADO = "A";
                    Modelo.EquipoTrabajo.CONFIRMADO = Confirmado;
                    prcOrganigrama.Insertar(Modelo.EquipoTrabajo);

                    using (var prcNotificacion = new NotificacionPrc(Motor))
                    {
                        string Descripcion = "lo agregó como subalterno al equipo de trabajo.";
                        var url = "/Tramite/EquipoTrabajo/Consultar";
                        // CodEmpleado is passed first and the current user second. The values 8m,
                        // 1m and "EQAGRSA" go to NotificacionInsertar as given.
                        await prcNotificacion.NotificacionInsertar(CodEmpleado, decimal.Parse(Motor.Certificado.Usuario),
                            8m, 1m, Descripcion,
                            "EQAGRSA", url, null);
                    }

                    return Json(new { respuesta = "1", Mensaje = "El registro se creó correctamente." });
                }
            }
            catch (ExcepcionGeneral ex)
            {
                resultado.Estado = 0;
                resultado.Mensaje = ex.Message;
                return Json(new { respuesta = "0", Mensaje = ex.ObtenerMensajesTexto() });

            }
        }
        /// <summary>
        /// Confirms that CodEmpleado exists in EmpleadoBD before touching the team. It then loads
        /// that employee's team row with Seleccionar, marks it ESTADO "I" and CONFIRMADO "E", and
        /// hands it to Eliminar. An unknown employee gets a "0" response with no write and no
        /// notification.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> Eliminar(decimal CodEmpleado)
        {
            var resultado = new ResultadoT();

            try
            {
                Empleado_MPP datosEmpleado;
                // The EmpleadoBD is disposed before the team process is opened, so the two are
                // never open together.
                using (var bdEmpleado = new EmpleadoBD(Motor))
                {
                    datosEmpleado = bdEmpleado.SeleccionarModelo(CodEmpleado);

                }

                if (datosEmpleado != null)
                {
                    using (var prcOrganigrama = new EquipoTrabajoPrc(Motor, true))
                    {
                        EquipoTrabajo_MEO Organigrama = new EquipoTrabajo_MEO();
                        Organigrama = prcOrganigrama.Seleccionar(CodEmpleado);


                        var Modelo = new EquipoTrabajo_MEOE();
                        // Modelo.EquipoTrabajo is the row returned by Seleccionar. Only the two
                        // status columns are changed; all its other columns reach Eliminar as they
                        // were loaded.
                        Modelo.EquipoTrabajo = Organigrama;
                        Modelo.EquipoTrabajo.ESTADO = "I";
                        Modelo.EquipoTrabajo.CONFIRMADO = "E";

                        prcOrganigrama.Eliminar(Modelo.EquipoTrabajo);

                        using (var prcNotificacion = new NotificacionPrc(Motor))
                        {
                            string Descripcion = "lo eliminó como subalterno del equipo de trabajo.";
                            var url = "/Tramite/EquipoTrabajo/Consultar";
                            await prcNotificacion.NotificacionInsertar(CodEmpleado, decimal.Parse(Motor.Certificado.Usuario),
                                9m, 1m, Descripcion,
                                "EQELISA", url, null);
                        }
                        return Json(new { Respuesta = "1", Mensaje = "El registro se creó correctamente" });
                    }
                }
                else
                {
                    return Json(new { respuesta = "0", Mensaje = "El empleado no se encuentra registrado en datos basicos." });
                }
            }
            catch (ExcepcionGeneral ex)
            {
                return Json(new { respuesta = "0", Mensaje = ex.ObtenerMensajesTexto() });
            }
        }

        #endregion
        #region Reemplazo Jefatura
        /// <summary>
        /// Runs the same existence check as Eliminar, but loads the replacement row with
        /// SeleccionarR. It then overwrites the parent, both dates and ESREEMPLAZANTE with the
        /// posted values, so for those fields EliminarReemplazo receives what the client sent, not
        /// what was loaded.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> EliminarReemplazo(decimal CodEmpleado,decimal CodEmpleadoPadre,DateTime FechaInicial,DateTime FechaFin,string EsReemplazante)
        {
            var resultado = new ResultadoT();

            try
            {
                Empleado_MPP datosEmpleado;
                using (var bdEmpleado = new EmpleadoBD(Motor))
                {
                    datosEmpleado = bdEmpleado.SeleccionarModelo(CodEmpleado);

                }

                if (datosEmpleado != null)
                {
                    using (var prcOrganigrama = new EquipoTrabajoPrc(Motor, true))
                    {
                        EquipoTrabajo_MEO Organigrama = new EquipoTrabajo_MEO();
                        Organigrama = prcOrganigrama.SeleccionarR(CodEmpleado);


                        var Modelo = new EquipoTrabajo_MEOE();
                        Modelo.EquipoReemplazo = Organigrama;
                        Modelo.EquipoReemplazo.ESTADO = "I";
                        Modelo.EquipoReemplazo.CONFIRMADO = "E";
                        Modelo.EquipoReemplazo.CODEMPLEADOPADRE = CodEmpleadoPadre;
                        Modelo.EquipoReemplazo.FECHAINICIAL = FechaInicial;
                        Modelo.EquipoReemplazo.FECHAFIN = FechaFin;
                        Modelo.EquipoReemplazo.FECHAFIN = FechaFin;
                        Modelo.EquipoReemplazo.CONFIRMADO = "E";
                        Modelo.EquipoReemplazo.ESREEMPLAZANTE = EsReemplazante;

                        prcOrganigrama.EliminarReemplazo(Modelo.EquipoReemplazo);
                        using (var prcNotificacion = new NotificacionPrc(Motor))
                        {
                            string Descripcion = "lo eliminó como reemplazo del jefe directo.";
                            var url = "/Tramite/EquipoTrabajo/Consultar";
                            // Reuses the notification values 9m and "EQELISA" from Eliminar, with
                            // a description specific to replacements.
                            await prcNotificacion.NotificacionInsertar(CodEmpleado, decimal.Parse(Motor.Certificado.Usuario),
                                9m, 1m, Descripcion,
                                "EQELISA", url, null);
                        }
                        return Json(new { Respuesta = "1", Mensaje = "El registro se creó correctamente" });
                    }
                }
                else
                {
                    return Json(new { respuesta = "0", Mensaje = "El empleado no se encuentra registrado en datos basicos." });
                }
            }
            catch (ExcepcionGeneral ex)
            {
                return Json(new { respuesta = "0", Mensaje = ex.ObtenerMensajesTexto() });
            }
        }
        #endregion
        #region RegistrarJefatura
        /// <summary>
        /// The reverse of Crear: the current user asks to join CodEmpleado's team. The user becomes
        /// CODEMPLEADO and CodEmpleado becomes CODEMPLEADOPADRE. The row starts with CONFIRMADO
        /// "I", and ActualizarEstadoPC, run by that boss, writes the answer for this same pair.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> InsertarJefe(decimal CodEmpleado)
        {
            var resultado = new ResultadoT();
            try
            {
                using (var prcOrganigrama = new EquipoTrabajoPrc(Motor, true))
                {
                    var Modelo = new EquipoTrabajo_MEOE();
                    Modelo.EquipoTrabajo.FECHAINICIAL = DateTime.Now;
                    Modelo.EquipoTrabajo.CODEMPLEADO = decimal.Parse(Motor.Certificado.Usuario);
                    Modelo.EquipoTrabajo.CODEMPLEADOPADRE = CodEmpleado;
                    Modelo.EquipoTrabajo.ESTADO = "A";
                    Modelo.EquipoTrabajo.CONFIRMADO = "I";
                    prcOrganigrama.Insertar(Modelo.EquipoTrabajo);
                    using (var prcNotificacion = new NotificacionPrc(Motor))
                    {
                        string Descripcion = "solicitó ser parte de su equipo de trabajo";
                        var url = "/Tramite/EquipoTrabajo/Consultar";
                        await prcNotificacion.NotificacionInsertar(CodEmpleado, decimal.Parse(Motor.Certificado.Usuario),
                            5m, 1m, Descripcion,
                            "EQAGRJF", url, null);
                    }

                    return Json(new { Respuesta = "1", Mensaje = "El registro se creó correctamente" });
                }
            }
            catch (ExcepcionGeneral ex)
            {
                resultado.Estado = 0;
                resultado.Mensaje = ex.ObtenerMensajesTexto();
                return Json(new { respuesta = "0", Mensaje = ex.ObtenerMensajesTexto() });

            }

        }
        #endregion
        #region Reemplazo Jefatura
        [HttpPost]
        public async Task<JsonResult> InsertarJefeReemplazo(decimal CodEmpleado,DateTime FechaInicial,DateTime FechaFin)
        {
            var resultado = new ResultadoT();
            try
            {
                using (var prcOrganigrama = new EquipoTrabajoPrc(Motor, true))
                {
                    var Modelo = new EquipoTrabajo_MEOE();
                    Modelo.EquipoReemplazo.FECHAINICIAL = FechaInicial;
                    Modelo.EquipoReemplazo.FECHAFIN = FechaFin;
                    Modelo.EquipoReemplazo.CODEMPLEADO = CodEmpleado;
                    Modelo.EquipoReemplazo.CODEMPLEADOPADRE = decimal.Parse(Motor.Certificado.Usuario);
                    Modelo.EquipoReemplazo.ESTADO = "A";
                    Modelo.EquipoReemplazo.CONFIRMADO = "I";
                    Modelo.EquipoReemplazo.ESREEMPLAZANTE = "S";
                    prcOrganigrama.Insertar(Modelo.EquipoReemplazo);
                    using (var prcNotificacion = new NotificacionPrc(Motor))
                    {
                        // Each date is written as day, the literal "de", the full month name and a
                        // four-digit year. The month name comes from the thread's current culture,
                        // so the text follows the server's culture settings.
                        string Descripcion = $"Lo ha elegido para reemplazarlo como jefe directo en las fechas del {FechaInicial:dd 'de' MMMM 'de' yyyy} al {FechaFin:dd 'de' MMMM 'de' yyyy}.";
                        var url = "/Tramite/EquipoTrabajo/Consultar";
                        await prcNotificacion.NotificacionInsertar(CodEmpleado, decimal.Parse(Motor.Certificado.Usuario),
                            5m, 1m, Descripcion,
                            "EQAGRJF", url, null);
                    }

                    return Json(new { Respuesta = "1", Mensaje = "El registro se creó correctamente" });
                }
            }
            catch (ExcepcionGeneral ex)
            {
                resultado.Estado = 0;
                resultado.Mensaje = ex.ObtenerMensajesTexto();
                return Json(new { respuesta = "0", Mensaje = ex.ObtenerMensajesTexto() });

            }

        }
        #endregion
        #region ConfirmarJefatura
        /// <summary>
        /// Run by the boss to answer a join request from CodEmpleado. It first calls Actualizar for
        /// the pair of CodEmpleado and the current user with ESTADO "I". It then inserts a new row
        /// for the same pair that carries the answer.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> ActualizarEstadoPC(decimal CodEmpleado, string Confirmado)
        {
            var resultado = new ResultadoT();
            try
            {
                using (var prcOrganigrama = new EquipoTrabajoPrc(Motor, true))
                {
                    var Modelo = new EquipoTrabajo_MEOE();
                    Modelo.EquipoTrabajo.CODEMPLEADO = CodEmpleado;
                    Modelo.EquipoTrabajo.CODEMPLEADOPADRE = decimal.Parse(Motor.Certificado.Usuario);
                    Modelo.EquipoTrabajo.ESTADO = "I";
                    Modelo.EquipoTrabajo.CONFIRMADO = Confirmado;
                    prcOrganigrama.Actualizar(Modelo.EquipoTrabajo);

                    // The same model instance is reused for the insert. FECHAINICIAL is reset to
                    // now, and ESTADO and CONFIRMADO are set again in each branch below.
                    Modelo.EquipoTrabajo.FECHAINICIAL = DateTime.Now;
                    Modelo.EquipoTrabajo.CODEMPLEADO = CodEmpleado;
                    Modelo.EquipoTrabajo.CODEMPLEADOPADRE = decimal.Parse(Motor.Certificado.Usuario);
                    // Any value other than "R" counts as acceptance and writes an active row with
                    // that value as CONFIRMADO. "R" writes an inactive row whose FECHAFIN is also
                    // now. Example: Confirmado "S" gives ESTADO "A" and CONFIRMADO "S", while "R"
                    // gives ESTADO "I" and CONFIRMADO "R" with both dates set at nearly the same
                    // moment.
                    if (Confirmado != "R")
                    {

                        Modelo.EquipoTrabajo.ESTADO = "A";
                        Modelo.EquipoTrabajo.CONFIRMADO = Confirmado;
                        prcOrganigrama.Insertar(Modelo.EquipoTrabajo);

                        using (var prcNotificacion = new NotificacionPrc(Motor))
                        {
                            string Descripcion = "Aceptó la solicitud de Jefe.";
                            var url = "/Tramite/EquipoTrabajo/Consultar";
                            await prcNotificacion.NotificacionInsertar(CodEmpleado, decimal.Parse(Motor.Certificado.Usuario),
                                6m, 1m, Descripcion,
                                "EQACESA", url, null);
                        }

                        return Json(new { respuesta = "1", Mensaje = "El registro se creó correctamente." });
                    }
                    else
                    {
                        Modelo.EquipoTrabajo.FECHAFIN = DateTime.Now;
                        Modelo.EquipoTrabajo.ESTADO = "I";
                        Modelo.EquipoTrabajo.CONFIRMADO = Confirmado;
                        prcOrganigrama.Insertar(Modelo.EquipoTrabajo);
                        using (var prcNotificacion = new NotificacionPrc(Motor))
                        {
                            string Descripcion = "Rechazó la solicitud de Jefe.";
                            var url = "/Tramite/EquipoTrabajo/Consultar";
                            await prcNotificacion.NotificacionInsertar(CodEmpleado, decimal.Parse(Motor.Certificado.Usuario),
                                7m, 1m, Descripcion,
                                "EQRECSA", url, null);
                        }

                        return Json(new { Respuesta = "1", Mensaje = "El registro se creó correctamente" });
                    }

                }


            }
            catch (ExcepcionGeneral ex)
            {
                resultado.Estado = 0;
                resultado.Mensaje = ex.ObtenerMensajesTexto();
                return Json(new { respuesta = "0", Mensaje = ex.ObtenerMensajesTexto() });

            }

        }

        #endregion
        #region Reemplazo Jefatura
        [HttpPost]
        public async Task<JsonResult> ActualizarEstadoReemplazoPC(decimal CodEmpleado, decimal CodEmpleadoPadre, DateTime FechaInicial, DateTime FechaFin, string Confirmado)
        {
            var resultado = new ResultadoT();
            if (CodEmpleado != decimal.Parse(Motor.Certificado.Usuario))
            {
                return Json(new { respuesta = "0", Mensaje = "No está autorizado para confirmar esta solicitud." });
            }
            try
            {
                using (var prcOrganigrama = new EquipoTrabajoPrc(Motor, true))
                {
                    var Modelo = new EquipoTrabajo_MEOE();
                    Modelo.EquipoReemplazo.CODEMPLEADO = CodEmpleado;
                    Modelo.EquipoReemplazo.CODEMPLEADOPADRE = CodEmpleadoPadre;
                    Modelo.EquipoReemplazo.ESTADO = "I";
                    Modelo.EquipoReemplazo.CONFIRMADO = Confirmado;
                    Modelo.EquipoReemplazo.FECHAINICIAL = FechaInicial;
                    Modelo.EquipoReemplazo.FECHAFIN = FechaFin;
                    Modelo.EquipoReemplazo.ESREEMPLAZANTE = "S";
                    // ActualizarReemplazante receives the employee, the boss, both posted dates
                    // and ESREEMPLAZANTE "S" with ESTADO "I". A new row with the answer is then
                    // inserted from the same model, as in ActualizarEstadoPC.
                    prcOrganigrama.ActualizarReemplazante(Modelo.EquipoReemplazo);
                    if (Confirmado != "R")
                    {

                        Modelo.EquipoReemplazo.ESTADO = "A";
                        Modelo.EquipoReemplazo.CONFIRMADO = Confirmado;
                        prcOrganigrama.Insertar(Modelo.EquipoReemplazo);

                        using (var prcNotificacion = new NotificacionPrc(Motor))
                        {
                            string Descripcion = "aceptó la solicitud de Jefe Reemplazante.";
                            var url = "/Tramite/EquipoReemplazo/Consultar";
                            // The argument order is reversed compared with the other actions: the
                            // nominating boss CodEmpleadoPadre comes first and the answering user
                            // second.
                            await prcNotificacion.NotificacionInsertar(CodEmpleadoPadre,CodEmpleado,
                                6m, 1m, Descripcion,
                                "EQACESA", url, null);
                        }

                        return Json(new { respuesta = "1", Mensaje = "El registro se creó correctamente." });
                    }
                    else
                    {
                        // On rejection the row is inserted inactive with CONFIRMADO "R". Unlike
                        // ActualizarEstadoPC, FECHAFIN keeps the posted end date instead of being
                        // set to now.
                        Modelo.EquipoReemplazo.ESTADO = "I";
                        Modelo.EquipoReemplazo.CONFIRMADO = Confirmado;
                        prcOrganigrama.Insertar(Modelo.EquipoReemplazo);
                        using (var prcNotificacion = new NotificacionPrc(Motor))
                        {
                            string Descripcion = "rechazó la solicitud de Jefe Reemplazante.";
                            var url = "/Tramite/EquipoTrabajo/Consultar";
                            await prcNotificacion.NotificacionInsertar(CodEmpleadoPadre, CodEmpleado,
                                7m, 1m, Descripcion,
                                "EQRECSA", url, null);
                        }

                        return Json(new { Respuesta = "1", Mensaje = "El registro se creó correctamente" });
                    }

                }


            }
            catch (ExcepcionGeneral ex)
            {
                resultado.Estado = 0;
                resultado.Mensaje = ex.ObtenerMensajesTexto();
                return Json(new { respuesta = "0", Mensaje = ex.ObtenerMensajesTexto() });

            }

        }

        #endregion
    }
}
