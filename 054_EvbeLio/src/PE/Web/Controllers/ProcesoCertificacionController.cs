/*
 * Drives an MVC screen flow for employee certifications: choosing an employee by document type,
 * showing a filter screen, creating a certification, viewing one, and cancelling one through a
 * JSON call. Most actions write the employee code to Session["codEmpleadoCertificacion"]. They
 * then fill view models from inherited employee properties (CodTipoDocumento, NumeroDocumento,
 * NombreCompletoEmpleado, NombreEntidad) and pass them to ProcesoCertificacionPrc or
 * CertificacionPrc, each created per call inside a using block. Each action checks a permission
 * through Motor.Seguridad.Permiso and loads dropdown lists into ViewBag. ApplicationException is
 * shown as a warning and any other exception as an error, and the view is still returned with
 * whatever the model holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Ajax;
using System.Data;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using CrearViewModel = FendaNo.Modelo.PP.TO.CrearViewModel_TO;
using ProcesoCertificacionFiltroViewModel = FendaNo.Modelo.PP.TO.ProcesoCertificacionFiltroViewModel_TO;
using MotivoCertificacion_MPP = FendaNo.Modelo.PP.TO.MotivoCertificacion_MPP_TO;
using ProcesoCertificacionViewModel = FendaNo.Modelo.PP.TO.ProcesoCertificacionViewModel_TO;

namespace EvbeLio.PE.Web.Controllers
{
    public class ProcesoCertificacionController : CertificacionBaseController
    {
        /// <summary>
        /// Cache behind CodEntidad; zero means the value has not been loaded yet for this
        /// controller instance.
        /// </summary>
        private decimal _codEntidad;        

        /// <summary>
        /// Metodo GET FiltroEmpleado
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult FiltroEmpleado()
        {
            // The document-type list is loaded before the permission check, so ViewBag already
            // holds it if the check throws and the view is rendered anyway.
            try
            {
                CargarListaTipoDocumentoIdentificacion();

                //Verificar permisos
                Motor.Seguridad.Permiso("ConsultarTO", "S");
            }
            catch (ApplicationException ex)
            {
                // ApplicationException is treated as a business warning added to Mensajes;
                // anything else goes to the error overload of MostrarMensajes. Neither path stops
                // the view from being returned.
                Mensajes.Agregar(ex.Message, (String)null, ExcepcionTipo.Advertencia, (String)null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                //Mostrar error
                MostrarMensajes(ex);
            }

            //Vista
            return View();
        }

        /// <summary>
        /// Metodo GET Filtro
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Filtro(decimal CodEmpleado)
        {
            // Created outside the try so the view always gets a model; fields set before an
            // exception stay filled.
            ProcesoCertificacionFiltroViewModel procesoCertificacionFiltro = new ProcesoCertificacionFiltroViewModel();
            try
            {
                //Session
                Session["codEmpleadoCertificacion"]=CodEmpleado;

                // Motive list comes from CertificacionPrc and is keyed by code string; see
                // CargarListaMotivoCertificacion.
                CargarListaMotivoCertificacion();

                // The session key is written before these inherited properties are read; the codes
                // come from the server side, not from the request, apart from CodEmpleado.
                procesoCertificacionFiltro.CodTipoDocumento = CodTipoDocumento;
                procesoCertificacionFiltro.NumeroDocumento = NumeroDocumento;
                procesoCertificacionFiltro.CodEntidad = CodEntidad;
                procesoCertificacionFiltro.CodEmpleado = CodEmpleado;
                procesoCertificacionFiltro.NombreEmpleado = NombreCompletoEmpleado;       
                // The identification number shown is the same value as NumeroDocumento, and
                // SecretariaEmpleado shows the entity name.
                procesoCertificacionFiltro.IdentificacionEmpleado = NumeroDocumento;       
                procesoCertificacionFiltro.SecretariaEmpleado = NombreEntidad;       
                // Reloads the full document-type list to turn the code into its display text; see
                // ObtenerTipoDocumentoIdentificacion for the no-match case.
                procesoCertificacionFiltro.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);

                //Verificar permisos
                Motor.Seguridad.Permiso("ConsultarTO", "S");

                //Lista Modelo
                using (ProcesoCertificacionPrc procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
                {
                    // The processor returns the model that is rendered; if it throws, the locally
                    // filled model above is rendered instead.
                    procesoCertificacionFiltro = procesoCertificacionPrc.CargarProcesoCertificacionFiltro(procesoCertificacionFiltro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, (String)null, ExcepcionTipo.Advertencia, (String)null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                //Mostrar error
                MostrarMensajes(ex);
            }

            //Vista
            return View(procesoCertificacionFiltro);
        }



        /// <summary>
        /// Metodo POST Filtro
        /// </summary>
        /// <param name="procesoCertificacionFiltro"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Filtro(ProcesoCertificacionFiltroViewModel procesoCertificacionFiltro)
        {
            // Here the permission check runs first, before any session write or list load.
            try
            {
                //Verificar permisos
                Motor.Seguridad.Permiso("ConsultarTO", "S");

                //Session
                Session["codEmpleadoCertificacion"]=CodEmpleado;

                // The list must be reloaded on POST because ViewBag does not survive between
                // requests.
                CargarListaMotivoCertificacion();

                // The posted model keeps its bound codes, while the display fields are overwritten
                // from server-side properties rather than taken from the form.
                procesoCertificacionFiltro.NombreEmpleado = NombreCompletoEmpleado;
                procesoCertificacionFiltro.IdentificacionEmpleado = NumeroDocumento;
                procesoCertificacionFiltro.SecretariaEmpleado = NombreEntidad;
                procesoCertificacionFiltro.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);


                //Lista Modelo
                using (ProcesoCertificacionPrc procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
                {
                    // Reloads the filter data for the posted criteria and replaces the bound model
                    // with the processor's result.
                    procesoCertificacionFiltro = procesoCertificacionPrc.CargarProcesoCertificacionFiltro(procesoCertificacionFiltro);
                }

            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, (String)null, ExcepcionTipo.Advertencia, (String)null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                //Mostrar error
                MostrarMensajes(ex);
            }

            //Vista
            return View(procesoCertificacionFiltro);
        }        

        /// <summary>
        /// Metodo GET CrearCertificacion
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CrearCertificacion()
        {
            // Created outside the try so the form still renders if the permission check or a
            // lookup throws.
            CrearViewModel crearViewModel = new CrearViewModel();
            try
            {
                //Verificar permisos
                Motor.Seguridad.Permiso("GestionarTO", "U"); // Usuario

                //Session
                Session["codEmpleadoCertificacion"]=CodEmpleado;

                CargarListaMotivoCertificacion();

                // The HAB_CETIL_CERT setting reaches the view through ViewBag, with "N" given as
                // the second argument to LeerConfiguracion2.
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N"); 	

                // Prefills the form's hidden codes and read-only employee data from the inherited
                // properties; nothing is saved on GET.
                crearViewModel.CodTipoDocumento = CodTipoDocumento;
                crearViewModel.NumeroDocumento = NumeroDocumento;
                crearViewModel.CodEntidad = CodEntidad;
                crearViewModel.CodEmpleado = CodEmpleado;
                crearViewModel.NombreEmpleado = NombreCompletoEmpleado;       
                crearViewModel.IdentificacionEmpleado = NumeroDocumento;       
                crearViewModel.SecretariaEmpleado = NombreEntidad;       
                crearViewModel.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, (String)null, ExcepcionTipo.Advertencia, (String)null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                //Mostrar error
                MostrarMensajes(ex);
            }

            //Vista
            return View(crearViewModel);
        }

        /// <summary>
        /// Metodo POST CrearCertificacion
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult CrearCertificacion(CrearViewModel crearViewModel)
        {
            try
            {
                //Verificar permisos
                Motor.Seguridad.Permiso("GestionarTO", "U"); // Usuario

                //Session
                Session["codEmpleadoCertificacion"]=CodEmpleado;

                // Lists and the CETIL flag are set again so that a failed POST can redisplay the
                // same form.
                CargarListaMotivoCertificacion();

                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N"); 	


                // Only the display fields are refreshed; the values the user entered stay as
                // bound.
                crearViewModel.NombreEmpleado = NombreCompletoEmpleado;       
                crearViewModel.IdentificacionEmpleado = NumeroDocumento;       
                crearViewModel.SecretariaEmpleado = NombreEntidad;       
                crearViewModel.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);

                //Lista Modelo
                using (ProcesoCertificacionPrc procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
                {
                    // The filing reference is built from the certificate's user and entity; for
                    // user U1 and entity E1 it becomes "SE-U1-E1".
                    crearViewModel.RadicadoPorOficio = "SE-" + Motor.Certificado.Usuario + "-" + Motor.Certificado.Entidad;
                    // Whatever object the processor returns becomes the codCertificacion route
                    // value for the view screen.
                    object result = procesoCertificacionPrc.CrearProcesoCertificacion(crearViewModel);
                    // The return inside the using disposes the processor before the redirect runs;
                    // RedirectToActionPermanent sends HTTP 301 to the GET ProcesoCertificacion
                    // action.
                    return RedirectToActionPermanent("ProcesoCertificacion", new { codCertificacion = result });
                }
            }
            catch (ApplicationException ex)
            {
                // Reached only when creation or setup throws; the form is redisplayed with the
                // posted data and the message.
                Mensajes.Agregar(ex.Message, (String)null, ExcepcionTipo.Advertencia, (String)null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                //Mostrar error
                MostrarMensajes(ex);
            }

            //Vista
            return View(crearViewModel);
        }

        /// <summary>
        /// Metodo GET ProcesoCertificacion
        /// </summary>
        /// <param name="codCertificacion"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ProcesoCertificacion(decimal codCertificacion)
        {
            // Created outside the try so the view always receives a model, even an empty one.
            ProcesoCertificacionViewModel procesoCertificacion = new ProcesoCertificacionViewModel();
            try
            {
                //Verificar permisos
                Motor.Seguridad.Permiso("ConsultarTO", "S");

                //Session
                Session["codEmpleadoCertificacion"]=CodEmpleado;

                CargarListaMotivoCertificacion();

                // Same CETIL flag as on the creation screen, read again for this view.
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N"); 	

                // The requested code is stored in the model before loading, so the processor
                // receives it together with the employee display fields.
                procesoCertificacion.CodCertificacion = codCertificacion;
                procesoCertificacion.NombreEmpleado = NombreCompletoEmpleado;       
                procesoCertificacion.IdentificacionEmpleado = NumeroDocumento;       
                procesoCertificacion.SecretariaEmpleado = NombreEntidad;       
                               
                //Lista Modelo
                using (ProcesoCertificacionPrc procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
                {
                    // The processor returns the loaded certification, which replaces the partly
                    // filled local model.
                    procesoCertificacion = procesoCertificacionPrc.CargarProcesoCertificacion(procesoCertificacion);
                }

            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, (String)null, ExcepcionTipo.Advertencia, (String)null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                //Mostrar error
                MostrarMensajes(ex);
            }

            //Vista
            return View(procesoCertificacion);
        }

        /// <summary>
        /// Metodo CargarListaMotivoCertificacion
        /// </summary>
        private void CargarListaMotivoCertificacion()
        {
            // Shared by all screens that show the motive dropdown, and called once per request.
            using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
            {
                List<MotivoCertificacion_MPP> datos = certificacionPrc.CargarListaMotivoCertificacion();
                // Keys are the codes as strings so they match posted select values; ToDictionary
                // throws ArgumentException if two motives share a code.
                var dictionary = datos.ToDictionary(x => x.CODMOTIVOCERTIFICACION.ToString(), x => x.MOTIVOCERTIFICACION);
                // "(Seleccionar)" is passed along to DataSourceASelectList together with the
                // dictionary.
                ViewBag.ListaMotivoCertificacion = DataSourceASelectList(dictionary, "(Seleccionar)");
            }
        }

        /// <summary>
        /// Metodo Cancelar
        /// </summary>
        /// <param name="codCertificacion"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Cancelar(decimal codCertificacion)
        {
            // Errors are never raised to the caller here: success returns resultado = 1, and any
            // exception, including a failed permission check, returns resultado = 0 with the
            // message.
            try
            {
                //Verificar permisos
                Motor.Seguridad.Permiso("GestionarTO", "U"); // Usuario

                // Anular SP
                using (CertificacionPrc procesoGenerarCertificacionPrc = new CertificacionPrc(Motor))
                {
                    // The anti-forgery attribute means the request must carry a valid token before
                    // this cancellation runs.
                    procesoGenerarCertificacionPrc.Cancelar(codCertificacion);
                }
                // Retornar
                return Json(new { resultado = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // AllowGet is set although the action accepts only POST.
                return Json(new { resultado = 0, errorDescripcion = ex.Message }, JsonRequestBehavior.AllowGet);
            }


        }

        /// <summary>
        /// Metodo CodEntidad
        /// </summary>
        public decimal CodEntidad
        {
            // Lazily resolves the numeric entity code once per controller instance from the
            // connection code in the user's certificate.
            get
            {
                // Zero doubles as the "not loaded" marker, so an entity whose real code is 0 would
                // be looked up again and rejected.
                if (_codEntidad == 0)
                {
                    // The connection code is quoted through Motor.Sql.Cadena before being joined
                    // into the SQL text; 0 is passed to LeerEscalar as the second argument.
                    _codEntidad = Convert.ToDecimal(Motor.LeerEscalar("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = "+Motor.Sql.Cadena(Motor.Certificado.Entidad), 0));
                    // Thrown as ApplicationException so the calling actions show it as a warning
                    // rather than an error.
                    if (_codEntidad == 0) throw new ApplicationException("No se ha parametrizado la entidad. Consulte con su proveedor");
                }
                return _codEntidad;
            }
        }

        /// <summary>
        /// Metodo CargarListaTipoDocumentoIdentificacion
        /// </summary>
        private void CargarListaTipoDocumentoIdentificacion()
        {
            // Tipo Documento de Identificación
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // The arguments "", false, true, false are the same ones
                // ObtenerTipoDocumentoIdentificacion uses, so both lists contain the same entries.
                LsSel DataSource = clasesGeneralesPrc.CargarListaTipoDocumento("", false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(DataSource.DataSource);
            }
        }

        /// <summary>
        /// Metodo ObtenerTipoDocumentoIdentificacion
        /// </summary>
        private string ObtenerTipoDocumentoIdentificacion(decimal codTipoIdentificacion)
        {
            // Empty only until the lookup below runs; the method never returns it unchanged.
            String result = String.Empty;
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // The list is loaded again on every call, which means one extra query per action
                // that shows the type name.
                LsSel LsTipoDocumento = clasesGeneralesPrc.CargarListaTipoDocumento("", false, true, false);
                var TipoDocumento = DataSourceASelectList(LsTipoDocumento.DataSource);
        
                // Matches the list value as text against the decimal's ToString; for example code
                // 1 gives "1", but 1.0m would give "1.0" and not match. With no match,
                // FirstOrDefault yields null and reading Text throws NullReferenceException, which
                // the callers' general catch reports as an error.
                result = TipoDocumento.Where(w => w.Value.CompareTo(codTipoIdentificacion.ToString()) == 0).FirstOrDefault().Text;
            }
            return result;         
        }        

        /// <summary>
        /// AJAX lookup used by the employee-selection screen to check a chosen employee and return
        /// its name.
        /// </summary>
        [HttpGet]
        public JsonResult ConsultarEmpleado(decimal CodEmpleadoFiltro, decimal CodTipoDocumentoFiltro)
        {
            try
            {
                //Verificar permisos
                Motor.Seguridad.Permiso("ConsultarTO", "S");

                // The requested employee is stored in session before the inherited properties
                // below are read.
                Session["codEmpleadoCertificacion"]=CodEmpleadoFiltro;

                // Rejects the lookup when the submitted document type differs from the inherited
                // CodTipoDocumento.
                if (CodTipoDocumentoFiltro != CodTipoDocumento) throw new Exception("El tipo de identificación no corresponde");
                
                // Returns the inherited employee code and full name as JSON for the caller.
                var result = new
                {
                    CodEmpleado = CodEmpleado,
                    NombreEmpleado = NombreCompletoEmpleado
                };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // Any failure, including the type mismatch or a denied permission, returns empty
                // strings instead of an error, so the client cannot tell the causes apart.
                var result = new
                {
                    CodEmpleado = "",
                    NombreEmpleado = ""
                };
                return Json(result, JsonRequestBehavior.AllowGet);

            }
        }        
    }
}
