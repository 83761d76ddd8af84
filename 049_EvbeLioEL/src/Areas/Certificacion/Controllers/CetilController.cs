/*
 * Manages a labor-certification request through an MVC controller, keeping the in-progress
 * Solicitud in the session under a single key. CrearSolicitud seeds that session model.
 * AgregarEmpleador and EliminarEmpleador edit its Entidades dictionary, and RadicarSolicitud or
 * ActualizarEstadoSolicitud pass the session copy, never the posted one, to the service.
 * ConsultarSolicitud clears the session and reloads it from the service. The certifier search
 * stores its input id in TempData, and the employer search then reads it to build a filter.
 * Service calls go through one CertificacionCetilPrc that is created lazily from Motor.
 */
using EVROLIN.HG.Web;
using EvbeLio.PP.Modelo.Cetil.Dto;
using EvbeLio.PP.Modelo.Cetil.ViewModel;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using static EvbeLio.PP.Modelo.Cetil.ViewModel.Filtro;

namespace EvbeLio.EL.Areas.Certificacion.Controllers
{
    public class CetilController : CertificacionBaseController
    {
        /// <summary>
        /// Backing field for Service. It stays null until the first read, so a controller instance
        /// that never calls the service never builds one.
        /// </summary>
        private CertificacionCetilPrc _service = null;
        private CertificacionCetilPrc Service
        {
            get
            {
                // Built once per controller instance and reused by every later call on that
                // instance. The setter can replace it.
                if (_service == null)
                {
                    _service = new CertificacionCetilPrc(Motor);
                }
                return _service;
            }
            set => _service = value;

        }

        #region Acciones_Controlador
        [HttpPost]
        public JsonResult AgregarEmpleador(Solicitud modelo, DtoAgregarEmpleador data)
        {
            // The session model wins over the posted one, so posted data is used only when no
            // session model exists yet.
            Solicitud modelSession = ObtenerModeloDesdeSession();
            modelo = modelSession != null ? modelSession : modelo;

            bool esValidoFiltro = false;
            // Preset to the duplicate error and cleared only on success. The same text is
            // therefore returned when no employer matched and the key is empty.
            var message = $"El empleador seleccionado no puede ser agregado más de una vez. Verifique el listado de empleadores e intente nuevamente";

            // A Solicitud created by CrearSolicitud starts without a dictionary, so the first
            // added employer creates it.
            if (modelo.Entidades == null)
            {
                modelo.Entidades = new Dictionary<string, Entidad>();
            }

            var empleador = ObtenerEmpleador(data);
            // An empty key means ObtenerEmpleador found no employer with that name. An existing
            // key means the same NIT and seccional pair was already added.
            if (!string.IsNullOrEmpty(empleador.Item2) && !modelo.Entidades.ContainsKey(empleador.Item2))
            {
                modelo.Entidades.Add(empleador.Item2, empleador.Item1);
                esValidoFiltro = true;
                message = string.Empty;
            }

            modelo.MostrarResumen = false;
            // When there was no session model, this stores the posted model as the new session
            // model.
            ActualizarModeloSession(modelo);
            return Json(new { status = esValidoFiltro, msg = message });
        }
        [HttpPost]
        public JsonResult EliminarEmpleador(string key)
        {
            var modelSession = ObtenerModeloDesdeSession();
            // A missing session, a null dictionary or an unknown key is silently ignored, and the
            // response still reports status true.
            if (modelSession != null && modelSession.Entidades != null && modelSession.Entidades.ContainsKey(key))
            {
                modelSession.Entidades.Remove(key);
            }
            // Writes back the same reference. With no session model this stores null under the
            // key.
            ActualizarModeloSession(modelSession);
            return Json(new { status = true });
        }
        public ActionResult CargarListaEntidades()
        {
            var modelSession = ObtenerModeloDesdeSession();
            // With no session model the partial gets an empty dictionary. With a session model
            // whose Entidades is null, it gets null.
            var entidades = modelSession != null ? modelSession.Entidades : new Dictionary<string, Entidad>();
            return PartialView("_ListaEntidades", entidades);
        }
        [HttpPost]
        public ActionResult DescargarPdf(string numSolicitud)
        {
            try
            {
                // Any exception, from the service or from building the file result, sends the user
                // to the Error action.
                byte[] pdfContent = Service.DescargarPdf(numSolicitud);
                return File(pdfContent, "application/pdf", $"{numSolicitud}.pdf");
            }
            catch (Exception)
            {
                return RedirectToAction("Error");
            }
        }
        [HttpPost]
        public ViewResult CrearSolicitud(int CodTipoDestinoCertificacion, int CodTipoCertificacionLaboral)
        {
            // Both codes are kept under fixed keys in Parametros and travel with the session model
            // to the later service calls.
            var parametros = new Dictionary<string, object>();
            parametros.Add("tipoDestCertificacion", CodTipoDestinoCertificacion);
            parametros.Add("tipoCertLaboral", CodTipoCertificacionLaboral);
            Solicitud solicitud = new Solicitud()
            {
                Persona = AsignarDatosPersona(),
                Parametros = parametros
            };
            // Replaces any earlier session model, discarding employers added to it.
            ActualizarModeloSession(solicitud);
            return View(solicitud);
        }
        public ViewResult Filtro()
        {
            return View();
        }
        public ViewResult NuevaSolicitud()
        {
            CargarListaTipoDestinoCertificacion();
            return View();
        }
        [HttpPost]
        public ActionResult RadicarSolicitud(Solicitud modelo)
        {
            // The posted model is discarded. If the session has expired, null is passed to the
            // service.
            modelo = ObtenerModeloDesdeSession();
            modelo = Service.RadicarSolicitud(modelo);
            // Set after filing, before CrearSolicitud is re-rendered with the filed model.
            modelo.MostrarResumen = true;
            ActualizarModeloSession(modelo);
            return View("CrearSolicitud", modelo);
        }
        [HttpPost]
        public ActionResult ConsultarSolicitud(string numSolicitud)
        {
            // Drops any request in progress so the loaded request becomes the only session model.
            EliminarModeloSession();
            Solicitud modelo = Service.ConsultarSolicitud(numSolicitud);
            ActualizarModeloSession(modelo);
            ViewBag.modoLectura = true;
            return View(modelo);
        }
        [HttpPost]
        public ActionResult ActualizarEstadoSolicitud(Solicitud modelo)
        {
            // Same pattern as RadicarSolicitud: the session copy is what gets updated, not the
            // posted model.
            modelo = ObtenerModeloDesdeSession();
            modelo = Service.ActualizarEstadoSolicitud(modelo);
            modelo.MostrarResumen = true;
            ActualizarModeloSession(modelo);
            return View("ConsultarSolicitud", modelo);
        }
        [HttpPost]
        public ViewResult Filtro(Filtro modelo)
        {
            // Overwrites any Solicitudes on the posted filter with the list for the current user's
            // CODEMPLEADO.
            modelo.Solicitudes = Service.ListadoSolicitudes(Usuario.CODEMPLEADO.ToString()); 
            return View(modelo);
        }
        [HttpPost]
        public JsonResult CargarTipoCertificacionLaboral(int tipoDestinoCertificacion)
        {
            var arregloDestino = new List<DtoClaveValor>();
            // Zero or negative codes return an empty JSON array without calling the service.
            if (tipoDestinoCertificacion > 0)
            {
                arregloDestino = Service.ObtenerTipoCertLaboralPorDestinoCertificacion(tipoDestinoCertificacion);               
            }
            return Json(arregloDestino);
        }
        #endregion

        #region Error
        public ActionResult Error()
        {
            return View();
        }
        #endregion

        #region Buscar
        public PartialViewResult BuscarEntidadesCertificadoras(string idinputCodigo, string idinputDescripcion, string caption, bool isRequired, string nitSeleccionado)
        {
            // Only the first value is stored. A later call with a different idinputCodigo does not
            // replace an entry that is still in TempData.
            if (!TempData.ContainsKey("codigoPadre"))
            {
                TempData.Add("codigoPadre", idinputCodigo);
            }
            ViewBag.JsBuscar = BuscarPPJs.BuscarCertificadoras(idinputCodigo, idinputDescripcion);
            ViewBag.CampoCodigo = idinputCodigo;
            ViewBag.CampoDescripcion = idinputDescripcion;
            ViewBag.Codigo = "";
            ViewBag.Descripcion = "";
            ViewBag.CampoEtiqueta = caption;
            ViewBag.EsRequerido = isRequired;
            // URL posted back by the search popup, handled by CallbackBuscarCertficadoras.
            ViewBag.NombreAccion = Url.Action("CallbackBuscarCertficadoras");

            return PartialView("Buscar");
        }

        public PartialViewResult BuscarEmpleadores(string idinputCodigo, string idinputDescripcion, string caption, bool isRequired)
        {
            // Reading TempData marks the entry for removal at the end of the request, so only one
            // employer search sees it. If it is absent, no filter is built.
            var codigoPadre = TempData["codigoPadre"]?.ToString() ?? string.Empty;
            var filtro = string.Empty;
            if (!string.IsNullOrEmpty(codigoPadre))
            {
                // The filter literal and codigoPadre are both handed to
                // BuscarPPJs.BuscarEmpleadores. Without a parent code, an empty filter is passed.
                filtro = "NITCERTIFICADORA = '?p1'";
            }
            ViewBag.JsBuscar = BuscarPPJs.BuscarEmpleadores(idinputCodigo, idinputDescripcion, filtro, codigoPadre);
            ViewBag.CampoCodigo = idinputCodigo;
            ViewBag.CampoDescripcion = idinputDescripcion;
            ViewBag.Codigo = "";
            ViewBag.Descripcion = "";
            ViewBag.CampoEtiqueta = caption;
            ViewBag.EsRequerido = isRequired;
            ViewBag.NombreAccion = Url.Action("CallbackBuscarEmpleadores");

            return PartialView("Buscar");
        }

        public PartialViewResult MostrarEmpleador()
        {
            return PartialView("_SeleccionarEmpleadorCetil");
        }
        [HttpPost]
        public ContentResult CallbackBuscarCertficadoras(string Codigo)
        {
            String jsonresult = "";

            try
            {
                // A new ClasesGeneralesPrc is built on each callback. A blank Codigo returns empty
                // content without calling it.
                var servicioClases = new ClasesGeneralesPrc(Motor);
                                
                if (!string.IsNullOrWhiteSpace(Codigo))
                    jsonresult = servicioClases.ValidarCertificadoraCetil(Codigo);
            }
            catch
            {
                // Any exception is swallowed and turned into empty content, the same response as a
                // blank code.
                jsonresult = "";
            }
            return Content(jsonresult);
        }
        [HttpPost]
        public ContentResult CallbackBuscarEmpleadores(string Codigo)
        {
            // Mirrors CallbackBuscarCertficadoras but validates an employer code instead.
            String jsonresult = "";

            try
            {
                var servicioClases = new ClasesGeneralesPrc(Motor);

                if (!string.IsNullOrWhiteSpace(Codigo))
                    jsonresult = servicioClases.ValidarEmpleadorCetil(Codigo);
            }
            catch
            {
                jsonresult = "";
            }
            return Content(jsonresult);
        }
        #endregion
        #region ModeloSession
        private Solicitud ObtenerModeloDesdeSession()
        {
            // The as cast yields null both when the key is absent and when it holds another type.
            return Session["model_solicitud_cetil"] as Solicitud;
        }

        private void ActualizarModeloSession(Solicitud modelo)
        {
            Session["model_solicitud_cetil"] = modelo;
        }

        private void EliminarModeloSession()
        {
            Session.Remove("model_solicitud_cetil");
        }
        #endregion
        #region Metodos
        private Persona AsignarDatosPersona()
        {
            // Returns null when there is no authenticated Usuario, so CrearSolicitud then stores a
            // Solicitud with no Persona.
            Persona persona = null;
            if (Usuario != null)
            {
                // SEXO is upper-cased for both fields. For example, "f" gives CodGenero "F" and
                // Genero "Femenino", and any other value gives "Masculino".
                persona = new Persona()
                {
                    PrimerNombre = Usuario.NOMBRE1,
                    SegundoNombre = Usuario.NOMBRE2,
                    PrimerApellido = Usuario.APELLIDO1,
                    SegundoApellido = Usuario.APELLIDO2,
                    CodTipoIdentificacion = Usuario.CODTIPODOCUMENTO,
                    TipoIdentificacion = Service.ObtenerDescripcionTipoDocumento(Usuario.CODTIPODOCUMENTO),
                    NumeroIdentificacion = Usuario.CODEMPLEADO.ToString(),
                    CodGenero = Usuario.SEXO.ToUpper(),
                    Genero = Usuario.SEXO.ToUpper().Equals("F") ? "Femenino" : "Masculino",
                    FechaNacimiento = Usuario.FECHANACIMIENTO
                };
            }
            return persona;
        }
        private void CargarListaTipoDestinoCertificacion()
        {
            var tipoDestinoCert = Service.ListadoTipoDestionCertificacion();
            // Keys are the codes as strings. A duplicate CODTIPODESTINOCERT would make
            // ToDictionary throw.
            var dictTipoDestinoCert = tipoDestinoCert.ToDictionary(x => x.CODTIPODESTINOCERT.ToString(), x => x.DESCRIPCION);
            // The dictionary and the "(Seleccionar)" text go to DataSourceASelectList, and the
            // result is what the NuevaSolicitud view reads from ViewBag.
            ViewBag.ListaDestinoCertificacion = DataSourceASelectList(dictTipoDestinoCert, "(Seleccionar)");
        }
        private Tuple<Entidad,string> ObtenerEmpleador(DtoAgregarEmpleador data)
        {
            var empleadoresNIT = Service.ObtenerEmpleadoresPorNit(data.NitEmpleador);
            // Among the employers sharing the NIT, the first one whose name matches
            // case-insensitively is taken. NIT and seccional come from that record, while the
            // dates and certifier come from the posted data.
            var empleador = empleadoresNIT.Where(x => x.Nombre.Equals(data.NombreEmpleador, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            var key = string.Empty;
            // When nothing matches, an empty Entidad with an empty key is returned, and
            // AgregarEmpleador rejects it on the key.
            var model = new Entidad();
            if (empleador != null)
            {
                model = new Entidad()
                        {
                            Certificadora = new Certificador()
                            {
                                Nit = data.NitCertificador,
                                Nombre = data.NombreCertificador,
                            },
                            Empleador = new Empleador()
                            {
                                Nit = empleador.Nit,
                                Nombre = empleador.Nombre,
                                FechaIngreso = data.FechaIngreso,
                                FechaRetiro = data.FechaRetiro,
                                CodigoSeccional = empleador.CodSeccional,
                                EstadoSolicitud = new DtoServiceResponse()
                                {
                                    Mensaje = "Pendiente por enviar"
                                }
                            }
                        };
                // The key joins NIT and seccional code with no separator. For example, NIT
                // "900123" with seccional "05" gives "90012305", which lets one NIT appear once
                // per seccional.
                key = $"{empleador.Nit}{empleador.CodSeccional}";
            }
            return Tuple.Create(model, key);
        }
        #endregion
    }
}
