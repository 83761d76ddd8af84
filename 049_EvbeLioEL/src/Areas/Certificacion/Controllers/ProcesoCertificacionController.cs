/*
 * Serves the certification pages and AJAX endpoints for the signed-in employee: a search filter, a
 * creation form, a process view and cancellation, plus a parallel set for severance (cesantías)
 * certificates. Most page actions first fill ViewBag with a certification reason list. They then
 * build or receive a view model and hand it to a Prc process class that is created and disposed
 * around Motor on each call. A successful creation redirects permanently to the matching process
 * page with the new code. ApplicationException is shown as an alert and any other exception goes
 * through MostrarMensajes, and the view is still rendered with whatever model exists at that
 * point.
 */
namespace EvbeLio.EL.Areas.Certificacion.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using EvbeLio.HG.Modelo;
    using EvbeLio.PE.Modelo;
    using EvbeLio.PE.Proceso;
    using EvbeLio.PP.Modelo;
    using EvbeLio.PP.Proceso;
    using EVROLIN.HG.Comun;
    using CrearViewModel = FendaNo.Modelo.PP.TO.CrearViewModel_TO;
    using ProcesoCertificacionViewModel = FendaNo.Modelo.PP.TO.ProcesoCertificacionViewModel_TO;
    using ProcesoCertificacionFiltroViewModel = FendaNo.Modelo.PP.TO.ProcesoCertificacionFiltroViewModel_TO;

    #region [ Controlador: Certificacion ]

    public class ProcesoCertificacionController : CertificacionBaseController
    {
        #region Variables

        /// <summary>
        /// Cache for CodEntidad, where 0 means not yet loaded. It lives only as long as this
        /// controller instance, which MVC by default creates per request.
        /// </summary>
        private decimal _codEntidad;

        #endregion
                
        [HttpGet]
        public ActionResult Filtro()
        {            
            // Created before the try so the view always gets a model. If the reason list or
            // CodEntidad throws part way, the fields already set stay and the rest keep their
            // defaults.
            ProcesoCertificacionFiltroViewModel procesoCertificacionFiltro = new ProcesoCertificacionFiltroViewModel();
            try
            {                
                CargarListaMotivoCertificacion();
                
                procesoCertificacionFiltro.CodTipoDocumento = CodTipoDocumento;
                procesoCertificacionFiltro.NumeroDocumento = NumeroDocumento;
                procesoCertificacionFiltro.CodEntidad = CodEntidad; 
                // Motor.Certificado.Usuario is converted as the numeric employee code; a
                // non-numeric value makes Convert.ToDecimal throw and lands in the general catch.
                procesoCertificacionFiltro.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
                
                using (var procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
                {
                    // The process class returns the model to render, so the reference is replaced
                    // rather than filled in place.
                    procesoCertificacionFiltro = procesoCertificacionPrc.CargarProcesoCertificacionFiltro(procesoCertificacionFiltro);
                }
            }
            catch (ApplicationException ex)
            {
                // The exception text is shown to the user as is, so ApplicationException messages,
                // such as the one from CodEntidad, are worded for users.
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoCertificacionFiltro);
        }

        [HttpPost]
        public ActionResult Filtro(ProcesoCertificacionFiltroViewModel procesoCertificacionFiltro)
        {
            try
            {                
                // Reloaded on every post because ViewBag does not survive between requests and the
                // re-rendered view needs the list again.
                CargarListaMotivoCertificacion();

                // Unlike the GET, the posted model is used as sent, with no document, entity or
                // employee values reapplied from the session.
                using (var procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
                {
                    procesoCertificacionFiltro = procesoCertificacionPrc.CargarProcesoCertificacionFiltro(procesoCertificacionFiltro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoCertificacionFiltro);
        }

        [HttpGet]
        public ActionResult Crear()
        {
            CrearViewModel crearViewModel = new CrearViewModel();            
            try
            {
                CargarListaMotivoCertificacion();                

                // HAB_CETIL_CERT defaults to "N" when the setting is absent; the view gets the raw
                // string through ViewBag.HabilitarAplicaCetil.
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");

                crearViewModel.CodTipoDocumento = CodTipoDocumento;
                crearViewModel.NumeroDocumento = NumeroDocumento;
                crearViewModel.CodEntidad = CodEntidad;
                crearViewModel.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(crearViewModel);
        }

        [HttpPost]
        public ActionResult Crear(CrearViewModel crearViewModel)
        {
            try
            {
                CargarListaMotivoCertificacion();

                // ViewBag values are set before creating, so if CrearProcesoCertificacion throws,
                // the form re-rendered below still has its list and flag.
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");
                using (var procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
                {
                    var codCertificacion = procesoCertificacionPrc.CrearProcesoCertificacion(crearViewModel);

                    // Issues a 301 permanent redirect to the process page with the new code as
                    // codCertificacion. Returning inside the using still disposes the process
                    // object first.
                    return RedirectToActionPermanent("ProcesoCertificacion", new { codCertificacion });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Reached only when creation failed; the posted values go back to the form for
            // correction.
            return View(crearViewModel);
        }

        [HttpGet]
        public ActionResult ProcesoCertificacion(decimal codCertificacion)
        {
            ProcesoCertificacionViewModel procesoCertificacion = new ProcesoCertificacionViewModel();
            try
            {
                CargarListaMotivoCertificacion();

                // The code goes on a fresh model because CargarProcesoCertificacion takes a model,
                // not the bare code, and returns the loaded one.
                procesoCertificacion.CodCertificacion = codCertificacion;

                using (var procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
                {
                    procesoCertificacion = procesoCertificacionPrc.CargarProcesoCertificacion(procesoCertificacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoCertificacion);
        }

        /// <summary>
        /// Builds the reason drop-down used by the certification pages. It loads all reasons, drops
        /// those whose codes are listed in the FILMOTCERT setting, and stores a SelectList with a
        /// "(Seleccionar)" placeholder in ViewBag.ListaMotivoCertificacion.
        /// </summary>
        private void CargarListaMotivoCertificacion()
        {
            using (var certificacionPrc = new CertificacionPrc(Motor))
            {
                var ListaMotivoCertificacion = certificacionPrc.CargarListaMotivoCertificacion();

                // FILMOTCERT holds comma-separated codes to exclude, with a default of "0"; for
                // "3,5", reasons 3 and 5 are hidden. An entry decimal.Parse cannot read, such as
                // an empty one, throws FormatException, which the calling action reports as a
                // general error.
                var filtroMotivoCertificacion = Motor.LeerConfiguracion2("FILMOTCERT", "0").Split(',').Select(decimal.Parse).ToList();                
                ListaMotivoCertificacion = ListaMotivoCertificacion.Where(x => !filtroMotivoCertificacion.Contains(x.CODMOTIVOCERTIFICACION)).ToList();

                // Keys are the codes as strings, so two reasons with the same code make
                // ToDictionary throw.
                var dicListaMotivoCertificacion = ListaMotivoCertificacion.ToDictionary(x => x.CODMOTIVOCERTIFICACION.ToString(), x => x.MOTIVOCERTIFICACION);
                ViewBag.ListaMotivoCertificacion = DataSourceASelectList(dicListaMotivoCertificacion, "(Seleccionar)");
            }
        }

        /// <summary>
        /// Replies with response 1 on success, or response 0 plus the exception message on any
        /// failure. The client must therefore check the response value rather than the HTTP status.
        /// </summary>
        [HttpPost]
        public JsonResult Cancelar(decimal codCertificacion)
        {
            try
            {
                using (var certificacionPrc = new CertificacionPrc(Motor))
                {
                    certificacionPrc.Cancelar(codCertificacion);
                }
                return Json(new { response = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { response = 0, error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Loaded lazily from ENTIDAD_TH by matching CODCONEXION against the certificate's entity,
        /// quoted through Motor.Sql.Cadena. A missing row yields 0, which is turned into an
        /// ApplicationException. Only a nonzero code is cached, so an unmatched entity is queried
        /// again on every access.
        /// </summary>
        public decimal CodEntidad
        {
            get
            {
                if (_codEntidad == 0)
                {
                    _codEntidad = Convert.ToDecimal(Motor.LeerEscalar(string.Format("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = {0}", Motor.Sql.Cadena(Motor.Certificado.Entidad)), 0));
                    if (_codEntidad == 0) throw new ApplicationException("No se ha parametrizado la entidad. Consulte con su proveedor");
                }
                return _codEntidad;
            }
        }


        #region Cesantias

        [HttpGet]
        public ActionResult FiltroCertificacionCesantias()
        {
            // Built before the try, so a non-numeric Motor.Certificado.Usuario throws out of the
            // action instead of becoming a page message.
            CertificacionCesantiasFiltro_M modelo = new CertificacionCesantiasFiltro_M()
            {
                CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario)
            };

            try
            {
                // Fills ViewBag.ListaMotivoCertificacion with the general FILMOTCERT-filtered
                // reason list, not the severance list used by the create pages.
                CargarListaMotivoCertificacion();
                using (var certificacionCesantiasPrc = new CertificacionCesantiasPrc(Motor))
                {
                    // No return value is taken; the same modelo instance is what gets rendered.
                    certificacionCesantiasPrc.CargarFiltro(modelo);
                }

            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult CrearCertificacionCesantias()
        {
            CertificacionCesantiasCrear_M modelo = new CertificacionCesantiasCrear_M();
            try
            {
                CargarListaMotivoCertificacionCesantias();

                // The form's informational text is looked up by the message key CERCES_INIPRO.
                modelo.MensajeInfo = ObtenerMensaje("CERCES_INIPRO");
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult CrearCertificacionCesantias(CertificacionCesantiasCrear_M modelo)
        {
            try
            {
                CargarListaMotivoCertificacionCesantias();
                using (var certificacionCesantiasPrc = new CertificacionCesantiasPrc(Motor))
                {
                    UsuarioExterno_MH UsuarioExterno = null;
                    // An external user is read from the session only when EsUsuarioExterno holds
                    // true; otherwise null is passed to Crear. The flag is unboxed directly, so it
                    // must be stored as a bool.
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"];
                    }
                    var codSolicitud = certificacionCesantiasPrc.Crear(modelo, UsuarioExterno);

                    // Permanent redirect to the severance process page, carrying the new request
                    // code.
                    return RedirectToActionPermanent("ProcesoCertificacionCesantias", new { codSolicitud = codSolicitud });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult ProcesoCertificacionCesantias(decimal codSolicitud)
        {
            var modelo = new ProcesoCertificacionCesantias_M();
            decimal idsolicitud = codSolicitud;


            try
            {
                using (var certificacionCesantiasPrc = new CertificacionCesantiasPrc(Motor))
                {
                    // If loading fails, the empty model created above is rendered instead.
                    modelo = certificacionCesantiasPrc.CargarProcesoCertificacionCesantias(idsolicitud);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public JsonResult CancelarCertificacionCesantias(decimal codSolicitud)
        {
            var _codSolicitud = codSolicitud;
            try
            {
                using (var certificacionCesantiasPrc = new CertificacionCesantiasPrc(Motor))
                {
                    certificacionCesantiasPrc.CancelarCertificacionCesantias(_codSolicitud);
                    // Uses the same response/error shape as Cancelar.
                    return Json(new { response = 1 });
                }

            }
            catch (Exception ex)
            {
                return Json(new { response = 0, error = ex.Message });
            }
        }


        /// <summary>
        /// Loads the severance reasons through the generic PE loader and maps
        /// CODCERTIFICACIONCESMOTIVO as value and CERTIFICACIONCESMOTIVO as text. It writes to the
        /// same ViewBag key as the general list but skips the FILMOTCERT filter.
        /// </summary>
        private void CargarListaMotivoCertificacionCesantias()
        {
            IEnumerable<CertificacionCesMotivo_MPE> resultados = CargarListaPE<CertificacionCesMotivo_MPE>();
            ViewBag.ListaMotivoCertificacion = CargarSelectList(resultados, "CODCERTIFICACIONCESMOTIVO", "CERTIFICACIONCESMOTIVO");
        }
        #endregion

    }
    #endregion      
}
