/*
 * Serves the pages and JSON endpoints for parent-contributor novelties. A filter lists existing
 * novelties, and Crear opens a new process. ReportarNovedad and ConsultarNovedad read a novelty's
 * type code and redirect either to a type-specific edit action or to the read-only Consultar view.
 * Each type has a GET that loads the process, an "Afiliado" GET that loads one member into the
 * same view, and a POST that saves and returns to ProcesoNovedad. An encrypted OP token in the
 * query string decides whether the page is editable. Private Cargar* helpers fill ViewBag
 * dropdowns, so every render path, including a failed POST, must call them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EvbeLio.HG.Modelo;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.FM.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using ClasesGeneralesPrc = EvbeLio.PP.Proceso.ClasesGeneralesPrc;
using MensualidadPago_M = FendaNo.Modelo.FM.MensualidadPago_M;
using PadreCotizanteViewModel = FendaNo.Modelo.FM.PadreCotizanteViewModel;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;
using RespuestaPadreCotizante_M = FendaNo.Modelo.FM.RespuestaPadreCotizante_M;

namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// MVC controller for the parent-contributor module, built on NovedadBaseController. The base
    /// class supplies Motor, Mensajes, MostrarMensajes, DataSourceASelectList and the identity
    /// properties (CodTipoDocumento, NumeroDocumento, CodEntidad, CodEmpleado, CodAfiliado) used
    /// below. Each action opens its own short-lived process object inside a using block, and no
    /// state is kept between requests.
    /// </summary>
    public class PadreCotizanteController : NovedadBaseController
    {
        #region Filtro
        /// <summary>
        /// Vista Inicial del módulo de Padres Cotizantes y filtro inicial
        /// </summary>
        /// <returns>Vista del Filtro de Padres Cotizantes</returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            // The model is created before the try, so the view always gets an instance. If a step
            // below throws, the fields assigned up to that point are still shown.
            ProcesoNovedadFiltroViewModel procesoNovedadFiltro = new ProcesoNovedadFiltroViewModel();

            try
            {
                // Fills ViewBag.ListaTipoNovedad with an "all" entry and only the
                // parent-contributor novelty types, which the filter view needs to render its
                // dropdown.
                CargarListaTipoNovedad(agregarItemTodo: true, EsNovedadPadreCotizante:true);
                procesoNovedadFiltro.CodTipoDocumento = CodTipoDocumento;
                procesoNovedadFiltro.NumeroDocumento = NumeroDocumento;
                procesoNovedadFiltro.CodEntidad = CodEntidad;
                // The certificate's user text must be numeric. Otherwise Convert.ToDecimal throws
                // a FormatException, which is not an ApplicationException, so it reaches the
                // generic catch and the page still renders with the fields set above.
                procesoNovedadFiltro.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
            }
            catch (ApplicationException ex)
            {
                // ApplicationException carries a message meant for the user, so only its text is
                // queued in Mensajes. Any other exception is passed whole to MostrarMensajes. The
                // specific catch must stay before the general one, or the compiler rejects it as
                // unreachable.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(procesoNovedadFiltro);
        }

        /// <summary>
        /// Vista Inicial del módulo de Padres Cotizantes
        /// </summary>
        /// <param name="procesoNovedadFiltro">Filtro de los procesos de novedad de Padres Cotizantes</param>
        /// <returns>Vista del Filtro de Padres Cotizantes</returns>
        [HttpPost]
        public ActionResult Filtro(ProcesoNovedadFiltroViewModel procesoNovedadFiltro)
        {
        	try
        	{
                // ViewBag does not survive between requests, so the POST reloads the list before
                // re-rendering the same view.
                CargarListaTipoNovedad(agregarItemTodo: true, EsNovedadPadreCotizante: true);
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    // The process layer returns the filter filled in with its results. If it
                    // throws, the posted filter is rendered back exactly as the user entered it.
                    procesoNovedadFiltro = prc.CargarProcesoNovedadFiltro(procesoNovedadFiltro);
                }
            }
        	catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(procesoNovedadFiltro);
        }

        /// <summary>
        /// Realiza las acciones de consutlar o editar segun la opción del sistema que seleccione
        /// </summary>
        /// <param name="codNovedad">Codigo de la Novedad del Padre Cotizante</param>
        /// <returns>acciones de consutlar o editar</returns>
        public ActionResult ConsultarNovedad(decimal codNovedad)
        {
            // Read-only entry point keyed by the novelty code, not the process code. It looks up
            // the novelty's type and redirects to Consultar with the view name for that type.
            using (ProcesoNovedadPrc ProcesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            using (NovedadPrc Prc = new NovedadPrc(Motor))
            {
                Novedad_MFM entidad = Prc.Seleccionar(codNovedad);
                // Casting to the enum does not check the value. A code with no matching member
                // falls through to the default branch below.
                EnumFMPadreCotizanteTipoNovedad codTipoNovedad = (EnumFMPadreCotizanteTipoNovedad)entidad.CODTIPONOVEDAD;
                // The CONSULTAR token makes Consultar compute ESEDITAR as false, so the redirected
                // page opens read-only.
                string OP = Motor.Seguridad.Encriptar("CONSULTAR");


                // Each case sends the view template name as the vista route value. Most names
                // match the enum member, but CambioDePadreBeneficiariosAPadreCotizantes renders
                // the CambioTipoAfiliacion template.
                switch (codTipoNovedad)
                {
                    case EnumFMPadreCotizanteTipoNovedad.Afiliacion:


                        return RedirectToAction("Consultar", new { codNovedad, OP, vista = "Afiliacion" });
                    case EnumFMPadreCotizanteTipoNovedad.Actualizar:

                        return RedirectToAction("Consultar", new { codNovedad, OP, vista = "Actualizar" });

                    case EnumFMPadreCotizanteTipoNovedad.TrasladoIPS:


                        return RedirectToAction("Consultar", new { codNovedad, OP, vista = "TrasladoIPS" });

                    case EnumFMPadreCotizanteTipoNovedad.Retiro:


                        return RedirectToAction("Consultar", new { codNovedad, OP, vista = "Retiro" });
                    case EnumFMPadreCotizanteTipoNovedad.Reintegro:


                        return RedirectToAction("Consultar", new { codNovedad, OP, vista = "Reintegro" });
                    case EnumFMPadreCotizanteTipoNovedad.CambioPadresCotizantes:


                        return RedirectToAction("Consultar", new { codNovedad, OP, vista = "CambioPadresCotizantes" });

                    case EnumFMPadreCotizanteTipoNovedad.CambioDePadreBeneficiariosAPadreCotizantes:


                        return RedirectToAction("Consultar", new { codNovedad, OP, vista = "CambioTipoAfiliacion" });
                    default:
                        // This action has no try block, so an unmapped type escapes as an
                        // unhandled NotSupportedException rather than a page message.
                        throw new NotSupportedException();
                }
            }

        }



        [HttpGet]
        public ActionResult Consultar(decimal codNovedad, string OP,string vista)
        {
            PadreCotizanteViewModel model = new PadreCotizanteViewModel();
            // A missing OP defaults to the CONSULTAR token, so a bare link opens the record
            // read-only.
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("CONSULTAR");
                OP = opc;
            }
            try
            {
                // The general lists and the affiliate list are loaded before the data, so the
                // dropdowns exist even if the lookup fails.
                CargarListas();
                CargarListaAfiliado();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    model = prc.ConsultarAfiliacionPadreCotizante(codNovedad);
                    model.MOSTRARDATOS = true;
                    // ESEDITAR is true only when OP equals the encrypted text of EDITAR produced
                    // here. The comparison therefore relies on Encriptar returning the same text
                    // for the same input on both requests.
                    model.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                    // Consultation always turns phases off and forces the data section visible.
                    model.APLICAFASES=false;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            
            // With a null vista, MVC falls back to the view named after the action, "Consultar".
            return View(vista, model);
        }

        [HttpGet]
        public ActionResult Crear()
        {
            // Prefills the creation form with the current session's identity fields, the same way
            // the GET Filtro does.
            CrearViewModel model = new CrearViewModel();

            try
            {
                CargarListaTipoNovedad(agregarItemTodo: true, EsNovedadPadreCotizante: true);
                model.CodTipoDocumento = CodTipoDocumento;
                model.NumeroDocumento = NumeroDocumento;
                model.CodEntidad = CodEntidad;
                model.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(model);
        }

        [HttpPost]
        public ActionResult Crear(CrearViewModel crearViewModel)
        {
            
            try
            {
                CargarListaTipoNovedad(agregarItemTodo: true, EsNovedadPadreCotizante: true);
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    // The process layer returns the new process key as an object. It is passed on
                    // unchanged as the codNovedad route value of ProcesoNovedad.
                    object codProcesoNovedad = prc.CrearProcesoNovedad(crearViewModel);

                    // RedirectToActionPermanent answers the POST with a 301 status, so the browser
                    // then issues a GET for the process page.
                    return RedirectToActionPermanent("ProcesoNovedad", new { codNovedad = codProcesoNovedad });
                }
                    
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Only reached after an exception. The posted model is redisplayed, with the list
            // reloaded at the top of the try.
            return View(crearViewModel);
        }

        [HttpGet]
        public ActionResult ProcesoNovedad(decimal codNovedad)
        {
            // The key is placed in the model before the call because CargarProcesoNovedad reads it
            // from the model. The call then returns the filled-in replacement.
            ProcesoNovedadViewModel procesoNovedadFiltro = new ProcesoNovedadViewModel();

            try
            {
                
                procesoNovedadFiltro.CodNovedad = codNovedad;
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    procesoNovedadFiltro = prc.CargarProcesoNovedad(procesoNovedadFiltro);
                    
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(procesoNovedadFiltro);
        }

        /// <summary>
        /// Edit entry point keyed by the process code. It loads the process to find its novelty,
        /// reads the novelty type, and redirects to the matching edit action with an EDITAR token.
        /// </summary>
        public ActionResult ReportarNovedad(decimal codProcesoNovedad)
        {
            using (PadreCotizantePrc Prc = new PadreCotizantePrc(Motor))
            {
                ProcesoNovedad_MFM proceso = Prc.SeleccionarProceso(codProcesoNovedad);
                Novedad_MFM entidad = Prc.SeleccionarNovedad(proceso.CODNOVEDAD);
                EnumFMPadreCotizanteTipoNovedad codTipoNovedad = (EnumFMPadreCotizanteTipoNovedad)entidad.CODTIPONOVEDAD;
                // The EDITAR token makes each target action's ESEDITAR comparison true where that
                // action computes it.
                string OP = Motor.Seguridad.Encriptar("EDITAR");


                // Each case targets the GET action of the same name, except
                // CambioDePadreBeneficiariosAPadreCotizantes, which goes to CambioTipoAfiliacion.
                // These mappings must stay in line with the ones in ConsultarNovedad.
                switch (codTipoNovedad)
                {
                    case EnumFMPadreCotizanteTipoNovedad.Afiliacion:

                        return RedirectToAction("Afiliacion", new { codProcesoNovedad, OP });
                    case EnumFMPadreCotizanteTipoNovedad.Actualizar:

                        return RedirectToAction("Actualizar", new { codProcesoNovedad, OP });
                    case EnumFMPadreCotizanteTipoNovedad.Retiro:

                        return RedirectToAction("Retiro", new { codProcesoNovedad, OP });

                    case EnumFMPadreCotizanteTipoNovedad.TrasladoIPS:

                        return RedirectToAction("TrasladoIPS", new { codProcesoNovedad, OP });

                    case EnumFMPadreCotizanteTipoNovedad.Reintegro:

                        return RedirectToAction("Reintegro", new { codProcesoNovedad, OP });
                    case EnumFMPadreCotizanteTipoNovedad.CambioPadresCotizantes:


                        return RedirectToAction("CambioPadresCotizantes", new { codProcesoNovedad, OP });
                    case EnumFMPadreCotizanteTipoNovedad.CambioDePadreBeneficiariosAPadreCotizantes:

                        return RedirectToAction("CambioTipoAfiliacion", new { codProcesoNovedad, OP });
                    default:
                        // As in ConsultarNovedad, no try surrounds this, so an unmapped type
                        // surfaces as an unhandled exception.
                        throw new NotSupportedException();
                }

            }
        }

        [HttpGet]
        public ActionResult Afiliacion(decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            // A bare link with no OP is treated as an edit request. All the type-specific GET
            // actions below use this same default.
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    // The OP token is handed on to the process layer, which builds the model.
                    // Every property assigned after this line overwrites what the process layer
                    // returned.
                    beneficiarioViewModel = prc.CargarBeneficiarioPadreCotizante(codProcesoNovedad, OP);
                    // The disability type and grade are forced to the fixed codes 4 and 1 each
                    // time this page loads, whatever the stored record holds.
                    beneficiarioViewModel.CODTIPODISCAPACIDAD = 4;
                    beneficiarioViewModel.CODGRADODISCAPACIDAD = 1;
                    // The employee code comes from the base controller's session state, not from
                    // the stored record.
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    // Affiliation uses phases. Actualizar sets this flag to false, and the other
                    // type actions set it to true.
                    beneficiarioViewModel.APLICAFASES=true;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return View(beneficiarioViewModel);
        }

        [HttpPost]
        public ActionResult Afiliacion(PadreCotizanteViewModel beneficiarioViewModel)
        {
            
            try
            {
                // MOSTRARDATOS is set first so that, if saving fails, the re-rendered view still
                // shows the data section with the user's input.
                beneficiarioViewModel.MOSTRARDATOS = true;
                // The lists are loaded before saving so that the failure path, which returns the
                // same view, has its dropdowns.
                CargarListas();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    // Any posted CODEMPLEADO is replaced by the session's employee code before
                    // saving.
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    prc.AfiliacionBeneficiarioPadreCotizante(beneficiarioViewModel);
                    // The success message is queued before the redirect. The redirect goes to
                    // ProcesoNovedad using the novelty code carried in the posted model.
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    return RedirectToActionPermanent("ProcesoNovedad", "PadreCotizante", new { codNovedad = beneficiarioViewModel.CODNOVEDAD });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached only when saving failed. The posted model is shown again with the error
            // messages.
            return View(beneficiarioViewModel);
        }

        [HttpGet]
        public ActionResult Actualizar(decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                // Unlike Afiliacion, the update page also needs the affiliate dropdown and runs
                // without phases.
                CargarListaAfiliado();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel = prc.CargarBeneficiarioPadreCotizante(codProcesoNovedad, OP);
                    beneficiarioViewModel.CODTIPODISCAPACIDAD= 4;
                    beneficiarioViewModel.CODGRADODISCAPACIDAD = 1;
                    beneficiarioViewModel.CODEMPLEADO = CodEmpleado;
                    beneficiarioViewModel.APLICAFASES=false;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            

            return View(beneficiarioViewModel);
        }

        [HttpGet]
        public ActionResult ActualizarPadre(decimal codAfiliado, decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                CargarListaAfiliado();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    // The affiliate is located by process, session employee and the chosen
                    // affiliate code.
                    beneficiarioViewModel = prc.CargarAfiliado(codProcesoNovedad, CodEmpleado, codAfiliado);
                    // Edit mode here depends on the token only, with the same comparison used in
                    // Consultar.
                    beneficiarioViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                    // The age is computed from the stored birth date against today's date, so a
                    // reload on a later day can show a higher age.
                    beneficiarioViewModel.EDAD = CalcularEdad(beneficiarioViewModel.FECHANACIMIENTO, DateTime.Today);
                    beneficiarioViewModel.FASE = 1;
                    // Each per-member action sets its own fixed novelty type code and phase 1.
                    // This one uses 102, and the TrasladoIPS, Retiro, Reintegro,
                    // CambioTipoAfiliacion and CambioPadresCotizantes variants use 103 to 107 in
                    // that order.
                    beneficiarioViewModel.CODTIPONOVEDAD = 102;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            

            // The Actualizar template is reused. nameof keeps the view name in step if the action
            // is renamed.
            return View(nameof(Actualizar), beneficiarioViewModel);
        }

        [HttpPost]
        public ActionResult Actualizar(PadreCotizanteViewModel beneficiarioViewModel)
        {
            try
            {
                // As in Afiliacion, the data section stays visible on failure, and every list the
                // update view and its member variant use is loaded before saving.
                beneficiarioViewModel.MOSTRARDATOS = true;
                CargarListas();
                CargarListaAfiliado();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    // The session's employee code replaces the posted one before the process layer
                    // receives the model.
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    prc.NovedadesBeneficiarioPadreCotizante(beneficiarioViewModel);
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    return RedirectToActionPermanent("ProcesoNovedad", "PadreCotizante", new { codNovedad = beneficiarioViewModel.CODNOVEDAD });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(beneficiarioViewModel);
        }

        #region TrasladoIPS
        [HttpGet]
        public ActionResult TrasladoIPS(decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                CargarListaAfiliado();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel = prc.CargarBeneficiarioPadreCotizante(codProcesoNovedad, OP);
                    beneficiarioViewModel.CODTIPODISCAPACIDAD = 4;
                    beneficiarioViewModel.CODGRADODISCAPACIDAD = 1;
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    beneficiarioViewModel.APLICAFASES=true;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return View(beneficiarioViewModel);
        }

        [HttpGet]
        public ActionResult TrasladoIPSAfiliado(decimal codAfiliado, decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                CargarListaAfiliado();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel = prc.CargarAfiliado(codProcesoNovedad, CodEmpleado, codAfiliado);
                    beneficiarioViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                    beneficiarioViewModel.EDAD = CalcularEdad(beneficiarioViewModel.FECHANACIMIENTO, DateTime.Today);
                    beneficiarioViewModel.FASE = 1;
                    beneficiarioViewModel.CODTIPONOVEDAD = 103;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            

            return View(nameof(TrasladoIPS), beneficiarioViewModel);
        }

        [HttpPost]
        public ActionResult TrasladoIPS(PadreCotizanteViewModel beneficiarioViewModel)
        {
            
            try
            {
                beneficiarioViewModel.MOSTRARDATOS = true;
                CargarListas();
                CargarListaAfiliado();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    prc.AfiliacionBeneficiarioPadreCotizante(beneficiarioViewModel);
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    return RedirectToActionPermanent("ProcesoNovedad", "PadreCotizante", new { codNovedad = beneficiarioViewModel.CODNOVEDAD });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(beneficiarioViewModel);
        }
        #endregion

        #region Retiro
        [HttpGet]
        public ActionResult Retiro(decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                CargarListaAfiliado();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel = prc.CargarBeneficiarioPadreCotizante(codProcesoNovedad, OP);
                    beneficiarioViewModel.CODTIPODISCAPACIDAD = 4;
                    beneficiarioViewModel.CODGRADODISCAPACIDAD = 1;
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    beneficiarioViewModel.APLICAFASES=true;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return View(beneficiarioViewModel);
        }

        [HttpGet]
        public ActionResult RetiroAfiliado(decimal codAfiliado, decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                CargarListaAfiliado();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel = prc.CargarAfiliado(codProcesoNovedad, CodEmpleado, codAfiliado);
                    beneficiarioViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                    beneficiarioViewModel.EDAD = CalcularEdad(beneficiarioViewModel.FECHANACIMIENTO, DateTime.Today);
                    beneficiarioViewModel.FASE = 1;
                    beneficiarioViewModel.CODTIPONOVEDAD = 104;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return View(nameof(Retiro), beneficiarioViewModel);
        }

        [HttpPost]
        public ActionResult Retiro(PadreCotizanteViewModel beneficiarioViewModel)
        {
            
            try
            {
                beneficiarioViewModel.MOSTRARDATOS = true;
                CargarListas();
                CargarListaAfiliado();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    prc.AfiliacionBeneficiarioPadreCotizante(beneficiarioViewModel);
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    return RedirectToActionPermanent("ProcesoNovedad", "PadreCotizante", new { codNovedad = beneficiarioViewModel.CODNOVEDAD });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(beneficiarioViewModel);
        }
        #endregion

        /// <summary>
        /// AJAX cancellation of a novelty. It answers in JSON with EsValido 1 on success, or
        /// EsValido 0 with the exception text for any failure, so no page error is rendered.
        /// </summary>
        public JsonResult Cancelar(decimal codNovedad)
        {
            try
            {
                using (PadreCotizantePrc ctrPadreCotizante = new PadreCotizantePrc(Motor))
                {
                    ctrPadreCotizante.Cancelar(codNovedad);
                }

                // AllowGet is required because MVC refuses to return JSON to a GET request without
                // it.
                return Json(new { EsValido = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { EsValido = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #region Reintegro
        [HttpGet]
        public ActionResult Reintegro(decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                CargarListaAfiliado(false);
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel = prc.CargarBeneficiarioPadreCotizante(codProcesoNovedad, OP);
                    beneficiarioViewModel.CODTIPODISCAPACIDAD = 4;
                    beneficiarioViewModel.CODGRADODISCAPACIDAD = 1;
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    beneficiarioViewModel.APLICAFASES=true;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return View(beneficiarioViewModel);
        }

        [HttpGet]
        public ActionResult ReintegroAfiliado(decimal codAfiliado, decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                CargarListaAfiliado(false);
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel = prc.CargarAfiliado(codProcesoNovedad, CodEmpleado, codAfiliado);
                    beneficiarioViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                    beneficiarioViewModel.EDAD = CalcularEdad(beneficiarioViewModel.FECHANACIMIENTO, DateTime.Today);
                    beneficiarioViewModel.FASE = 1;
                    beneficiarioViewModel.CODTIPONOVEDAD = 105;
                    beneficiarioViewModel.APLICAFASES=true;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return View(nameof(Reintegro), beneficiarioViewModel);
        }

        [HttpPost]
        public ActionResult Reintegro(PadreCotizanteViewModel beneficiarioViewModel)
        {
            
            try
            {
                beneficiarioViewModel.MOSTRARDATOS = true;
                CargarListas();
                CargarListaAfiliado(false);
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel.CODEMPLEADO = CodEmpleado;
                    prc.AfiliacionBeneficiarioPadreCotizante(beneficiarioViewModel);
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    return RedirectToActionPermanent("ProcesoNovedad", "PadreCotizante", new { codNovedad = beneficiarioViewModel.CODNOVEDAD });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(beneficiarioViewModel);
        }
        #endregion

        #region CambioTipoAfiliacion

        [HttpGet]
        public ActionResult CambioTipoAfiliacion(decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                CargarListaAfiliado();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel = prc.CargarBeneficiarioPadreCotizante(codProcesoNovedad, OP);
                    beneficiarioViewModel.CODTIPODISCAPACIDAD = 4;
                    beneficiarioViewModel.CODGRADODISCAPACIDAD = 1;
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    beneficiarioViewModel.APLICAFASES=true;
                    beneficiarioViewModel.MOSTRARDATOS=true;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return View(beneficiarioViewModel);
        }

        [HttpGet]
        public ActionResult CambioTipoAfiliacionAfiliado(string numeroDocumento, decimal codProcesoNovedad, decimal codTipoDoc, decimal codNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                CargarListaAfiliado();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel = prc.CargarAfiliadoPC(codProcesoNovedad, numeroDocumento, codTipoDoc, CodEmpleado, CodAfiliado);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // These assignments run after the try/catch, so they also apply when loading failed.
            // In that case they fill the empty default model, and the view still receives the
            // novelty code, phase 1, type 106 and the flags.
            beneficiarioViewModel.CODNOVEDAD = codNovedad;
            // The age calculation reads FECHANACIMIENTO from whichever model survived the load.
            beneficiarioViewModel.EDAD = CalcularEdad(beneficiarioViewModel.FECHANACIMIENTO, DateTime.Today);
            beneficiarioViewModel.FASE = 1;
            beneficiarioViewModel.CODTIPONOVEDAD = 106;
            beneficiarioViewModel.APLICAFASES=true;
            beneficiarioViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
            beneficiarioViewModel.MOSTRARDATOS = true;

            return View(nameof(CambioTipoAfiliacion), beneficiarioViewModel);
        }

        [HttpPost]
        public ActionResult CambioTipoAfiliacion(PadreCotizanteViewModel beneficiarioViewModel)
        {
            
            try
            {
                beneficiarioViewModel.MOSTRARDATOS = true;
                CargarListas();
                CargarListaAfiliado();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    prc.AfiliacionBeneficiarioPadreCotizante(beneficiarioViewModel);
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    return RedirectToActionPermanent("ProcesoNovedad", "PadreCotizante", new { codNovedad = beneficiarioViewModel.CODNOVEDAD });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(beneficiarioViewModel);
        }

        #endregion

        #region CambioPadresCotizantes
        [HttpGet]
        public ActionResult CambioPadresCotizantes(decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                CargarListaAfiliado(todosPadres:false);
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel = prc.CargarBeneficiarioPadreCotizante(codProcesoNovedad, OP);
                    beneficiarioViewModel.CODTIPODISCAPACIDAD = 4;
                    beneficiarioViewModel.CODGRADODISCAPACIDAD = 1;
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    beneficiarioViewModel.APLICAFASES=true;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return View(beneficiarioViewModel);
        }

        [HttpGet]
        public ActionResult CambioPadresCotizantesAfiliado(decimal codAfiliado, decimal codProcesoNovedad, string OP)
        {
            PadreCotizanteViewModel beneficiarioViewModel = new PadreCotizanteViewModel();
            if (String.IsNullOrEmpty(OP))
            {
                string opc = Motor.Seguridad.Encriptar("EDITAR");
                OP = opc;
            }
            try
            {
                CargarListas();
                CargarListaAfiliado(todosPadres: false);
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel = prc.CargarAfiliado(codProcesoNovedad, CodEmpleado, codAfiliado);
                    beneficiarioViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                    beneficiarioViewModel.EDAD = CalcularEdad(beneficiarioViewModel.FECHANACIMIENTO, DateTime.Today);
                    beneficiarioViewModel.FASE = 1;
                    beneficiarioViewModel.CODTIPONOVEDAD = 107;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return View(nameof(CambioPadresCotizantes), beneficiarioViewModel);
        }

        [HttpPost]
        public ActionResult CambioPadresCotizantes(PadreCotizanteViewModel beneficiarioViewModel)
        {
            
            try
            {
                beneficiarioViewModel.MOSTRARDATOS = true;
                CargarListas();
                CargarListaAfiliado(todosPadres: false);
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    beneficiarioViewModel.CODEMPLEADO=CodEmpleado;
                    prc.AfiliacionBeneficiarioPadreCotizante(beneficiarioViewModel);
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    return RedirectToActionPermanent("ProcesoNovedad", "PadreCotizante", new { codNovedad = beneficiarioViewModel.CODNOVEDAD });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(beneficiarioViewModel);
        }

        #endregion

        #region Historial y Mensualidades pagos
        [HttpGet]
        public ActionResult FiltroHistorialPago()
        {
            HistoriaPagoFiltroViewModel historiaFiltro = new HistoriaPagoFiltroViewModel();

            try
            {
                CargarListaAfiliado(todosPadres: false);
                historiaFiltro.CodTipoDocumento = CodTipoDocumento;
                historiaFiltro.NumeroDocumento = NumeroDocumento;
                historiaFiltro.CodEntidad = CodEntidad;
                historiaFiltro.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(historiaFiltro);
        }

        [HttpPost]
        public ActionResult FiltroHistorialPago(HistoriaPagoFiltroViewModel historiaFiltro)
        {
            try
            {
                CargarListaAfiliado(todosPadres: false);
                // The identity fields are reassigned from the session on every POST, so posted
                // values for them are ignored.
                historiaFiltro.CodTipoDocumento = CodTipoDocumento;
                historiaFiltro.NumeroDocumento = NumeroDocumento;
                historiaFiltro.CodEntidad = CodEntidad;
                historiaFiltro.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);

                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    // The history is queried only by the parent document number chosen in the
                    // filter. The other filter fields are not passed.
                    historiaFiltro.Historial = prc.ConsultaHistorialPadreCotizante(historiaFiltro.NumDocPC);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(historiaFiltro);
        }

        [HttpGet]
        public ActionResult CrearDetalleMensualidad(string numDoc)
        {
            MensualidadPago_M model = new MensualidadPago_M();
            try
            {
                CargarListaMedioPago();
                CargarListaAfiliado();
                CargarListaTipoDocumento();
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    model = prc.CargarInformacionMensualidadPago(numDoc);
                    // The phase is fixed at 4 after loading, overriding whatever the process layer
                    // returned.
                    model.Fase = 4;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return View(model);
        }

        [HttpPost]
        public ActionResult CrearDetalleMensualidad(MensualidadPago_M modelo)
        {
            // The lists are loaded outside the try so that the view re-rendered after a failed
            // save always has its dropdowns.
            CargarListaMedioPago();
            CargarListaAfiliado();
            CargarListaTipoDocumento();
            try
            {
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    prc.GuardarMensualidadPago(modelo);
                    // After a successful save the user returns to the history filter with a 301
                    // redirect, and the filter starts empty on its GET.
                    return RedirectToActionPermanent("FiltroHistorialPago", "PadreCotizante");
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // The view is named explicitly so that this re-render uses the creation template.
            return View(nameof(CrearDetalleMensualidad), modelo);
        }

        [HttpGet]
        public ActionResult DetallePago(string numDoc, decimal codNovedad, string tipoPAgo, string periodoPago)
        {
            MensualidadPago_M model = new MensualidadPago_M();
            try
            {
                CargarListaMedioPago();
                CargarListaAfiliado();
                CargarListaTipoDocumento();
                
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    model = prc.CargarInformacionPago(numDoc,codNovedad,tipoPAgo,periodoPago);
                    model.Fase = 4;
                    
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return View(model);
        }

        [HttpPost]
        public ActionResult DetallePago(MensualidadPago_M modelo)
        {
            CargarListaMedioPago();
            CargarListaAfiliado();
            CargarListaTipoDocumento();
            try
            {
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    // Editing calls EditarMensualidadPago, where creation calls
                    // GuardarMensualidadPago, and it also returns to the history filter on
                    // success.
                    prc.EditarMensualidadPago(modelo);
                    return RedirectToActionPermanent("FiltroHistorialPago", "PadreCotizante");
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // A failed edit re-renders the CrearDetalleMensualidad template with the posted model.
            return View(nameof(CrearDetalleMensualidad), modelo);
        }
        #endregion

        #region Validar y cargar campos
        /// <summary>
        /// Valida que el tipo de documento y la edad sea la adecuada para ser Padre Cotizante
        /// </summary>
        /// <param name="codEmpleado">Codigo del Empleado</param>
        /// <param name="codNovedad">Codigo de la Novedad</param>
        /// <param name="tipoDocumento">Tipo de documento</param>
        /// <param name="numeroDocumento">Numero de documento</param>
        /// <param name="fechaNacimiento">Fecha de Nacimiento de Padre Cotizante</param>
        /// <param name="codParentesco">Codigo del parentesco</param>
        /// <returns>indicador de si es válido o no</returns>
        public JsonResult ValidarTipoDocumentoEdad(decimal codEmpleado,decimal codNovedad, decimal tipoDocumento,string numeroDocumento, string fechaNacimiento, decimal codParentesco)
        {
            try
            {
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {

                    // The date format is checked before parsing. A bad date becomes an
                    // ApplicationException that the catch below turns into EsValido 0 with this
                    // message.
                    if (!Validar.EsFecha(fechaNacimiento)) throw new ApplicationException("La fecha no es correcta");

                    DateTime dFechaNacimiento = Fecha.ParseFecha(fechaNacimiento);
                    // The process method takes the employee code last, unlike this action's
                    // parameter order.
                    RespuestaPadreCotizante_M result = prc.ValidarTipoDocumentoEdad(codNovedad, tipoDocumento, numeroDocumento,dFechaNacimiento, codParentesco, codEmpleado);

                    // The process result's validity flag and message are copied into the JSON
                    // unchanged.
                    return Json(new { EsValido = result.EsValido, Mensaje = result.Mensaje }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { EsValido = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Calcula el valor de UPC segun la ciudad de expedición de documento
        /// </summary>
        /// <param name="codEmpleado">Codigo del Empleado para calcular la UPC</param>
        /// <param name="codCiudad">Codigo de ciudad de expedición</param>
        /// <param name="fechaNacimiento">Fecha de Nacimiento de Padre Cotizante</param>
        /// <param name="edad">Edad de Padre Cotizante</param>
        /// <returns>Indicador si es valido o no, zona de la ciudad, valor de la UPC calcula</returns>
        public JsonResult ObtenerValoresXCiudad(decimal codEmpleado, decimal codCiudad, string fechaNacimiento, decimal edad)
        {
            try
            {
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {

                    // Same date check and parse as ValidarTipoDocumentoEdad, with the same error
                    // answer when it fails.
                    if (!Validar.EsFecha(fechaNacimiento)) throw new ApplicationException("La fecha no es correcta");

                    DateTime dFechaNacimiento = Fecha.ParseFecha(fechaNacimiento);

                    var result = prc.ObtenerValoresXCiudad(codEmpleado, codCiudad, dFechaNacimiento, edad);
                    // With no ZonaCiudad, the null-conditional operators send an empty zone name
                    // and a zone code of 0. The capacity flag becomes 1 or 0.
                    // TieneCapacidadEndeudamiento is read without a null check, so a missing value
                    // throws, and the catch answers EsValido 0 with the exception text.
                    return Json(new { EsValido = result.EsValido, Mensaje = result.Mensaje, CodZonaCiudad = result.ZonaCiudad?.ZONACIUDAD??string.Empty, CodZonaValorUpc = result.ZonaCiudad?.CODZONACIUDAD??0, ValorUPC = result.ValorUPC, TieneCapacidad = result.TieneCapacidadEndeudamiento.TieneCapacidad?1:0, ValorDispo= result.TieneCapacidadEndeudamiento.ValorDispo }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { EsValido = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Trae el nombre completo del Titular
        /// </summary>
        /// <param name="numDoc">Numero Documento</param>
        /// <param name="codTipoDoc">Codigo Tipo Doc</param>
        /// <returns>Nombre Afiliado</returns>
        [HttpPost]
        public JsonResult TraerNombreAfiliado(string numDoc, decimal codTipoDoc)
        {
            try
            {
                using (AfiliadoPrc prc = new AfiliadoPrc(Motor))
                {
                    string _NombreAfiliado = prc.TraerNombreAfiliado(codTipoDoc, numDoc);
                    // A null, empty or whitespace name is reported as not found, using the fixed
                    // message, rather than as an error.
                    if (!string.IsNullOrWhiteSpace(_NombreAfiliado))
                    {
                        return Json(new { EsValido = 1, NombreAfiliado = _NombreAfiliado });
                    }
                    else
                    {
                        return Json(new { EsValido = 0, Mensaje = "No se encuentra el cotizante con la información ingresada" });
                    }
                }
            }
            catch (Exception ex)
            {
                return Json(new { EsValido = 0, Mensaje = ex.Message });
            }
        }

        [HttpPost]
        public JsonResult TraerCantidadAfiliado(decimal codEmpleado)
        {
            try
            {
                using (AfiliadoPrc prc = new AfiliadoPrc(Motor))
                {
                    var _cantidadAfiliadosPC = prc.CargarAfiliadosActivos(codEmpleado);
                    if (_cantidadAfiliadosPC == null || _cantidadAfiliadosPC.Count == 0)
                    {
                        return Json(new { EsValido = 0, Mensaje = "Este Cambio Tipo de Afiliación de Padre/Madre Beneficiario a Padres Cotizantes pagando una Cuota UPC por cada uno de sus Padres, solo aplica si necesita afiliar a otros Beneficiarios diferentes a Padre/Madre." });
                    }
                    else
                    {
                        return Json(new { EsValido = 1 });
                    }
                }
            }
            catch (Exception ex)
            {
                return Json(new { EsValido = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Crear el componente de búsqueda de ciudad externa
        /// </summary>
        /// <param name="CampoCodigo">Nombre del campo código</param>
        /// <param name="CampoDescripcion">Nombre del campo descripción</param>
        /// <param name="CodCiudad">Valor del campo código</param>
        /// <param name="Ciudad">Valor del campo descripción</param>
        /// <param name="CampoEtiqueta">Etiqueta del componente</param>
        /// <param name="EsRequerido">Es requerido</param>
        /// <param name="CampoDescripcionHabilitado">Habilitar Campo Descripcion</param>
        /// <param name="SoloLetras">Solo letras</param>
        /// <param name="SoloNumeros">Solo números</param>
        /// <param name="TextoSoloLetras">Mensaje de validación si ingresan algo diferente a letras</param>
        /// <param name="TextoSoloNumeros">Mensaje de validación si ingresan algo diferente a números</param>
        /// <param name="TextoDescripcionRequerida">Mensaje de validación si no se ha ingresado información</param>
        /// <returns>Componente</returns>
        public PartialViewResult BuscarCiudadExt(string CampoCodigo = "CodCiudad", string CampoDescripcion = "Ciudad", string CodCiudad = "", string Ciudad = "", string CampoEtiqueta = "Ciudad", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, bool SoloLetras = false, bool SoloNumeros = false, string TextoSoloLetras = "Texto no válido", string TextoSoloNumeros = "Número no válido", string TextoDescripcionRequerida = "Campo requerido")
        {
            // The search component's script is built from the two field names. The remaining
            // ViewBag entries pass the labels, initial values and validation switches straight
            // through to the shared partial.
            ViewBag.JsBuscar = BuscarPPJs.BuscarCiudadExt(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.Codigo = CodCiudad;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Descripcion = Ciudad;
            ViewBag.CampoEtiqueta = CampoEtiqueta;

            ViewBag.EsRequerido = EsRequerido;
            ViewBag.SoloLetras = SoloLetras;
            ViewBag.SoloNumeros = SoloNumeros;
            ViewBag.TextoSoloLetras = TextoSoloLetras;
            ViewBag.TextoSoloNumeros = TextoSoloNumeros;

            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.TextoDescripcionRequerida = TextoDescripcionRequerida;

            // The partial receives the URL of BuscarCiudadExtDescripcion as its lookup action.
            ViewBag.NombreAccion = Url.Action("BuscarCiudadExtDescripcion");

            // The same partial serves both the city and the court component. Only the ViewBag
            // contents differ.
            return PartialView("BuscarValidaciones");
        }


        [HttpPost]
        public ContentResult BuscarCiudadExtDescripcion(string Codigo)
        {
            string Descripcion = string.Empty;

            try
            {
                ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor);


                if (!string.IsNullOrWhiteSpace(Codigo))
                    Descripcion = Prc.ValidarCiudadExt(Codigo);
            }
            catch
            {
                Descripcion = string.Empty;
            }

            return Content(Descripcion);
        }

        /// <summary>
        /// Crear el componente de búsqueda de juzgado
        /// </summary>
        /// <param name="CampoCodigo">Nombre del campo del código</param>
        /// <param name="CampoDescripcion">Nombre del campo descripción</param>
        /// <param name="CodTercero">Valor del campo código</param>
        /// <param name="Juzgado">Valor del campo descripción</param>
        /// <param name="CampoEtiqueta">Etiqueta del componente</param>
        /// <param name="EsRequerido">Es requerido</param>
        /// <param name="CampoDescripcionHabilitado">Habilitar Campo Descripcion</param>
        /// <param name="Condicion">Condición para realizar la búsqueda</param>
        /// <param name="SoloLetras">Solo letras</param>
        /// <param name="SoloNumeros">Solo números</param>
        /// <param name="TextoSoloLetras">Mensaje si no se ingresan letras y es requerido</param>
        /// <param name="TextoSoloNumeros">Mensaje si no se ingresan números y es requerido</param>
        /// <param name="TextoDescripcionRequerida">Mensaje si no se ha ingresado ningún dato</param>
        /// <returns>Componente</returns>
        public PartialViewResult BuscarJuzgado(string CampoCodigo = "CodTercero", string CampoDescripcion = "Tercero", string CodTercero = "", string Juzgado = "",  string CampoEtiqueta = "Juzgado", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Condicion = "", bool SoloLetras = false, bool SoloNumeros = false, string TextoSoloLetras = "Texto no válido", string TextoSoloNumeros = "Número no válido", string TextoDescripcionRequerida = "Campo requerido")
        {
            // Single quotes are doubled so the value stays inside the quoted literal. For example,
            // Condicion S gives ESJUZGADO = 'S', and O'X gives ESJUZGADO = 'O''X'. A blank
            // Condicion adds no condition.
            string _Condicion = !string.IsNullOrWhiteSpace(Condicion) ? string.Format("ESJUZGADO = '{0}'", Condicion.Replace("'", "''")) : string.Empty;

            ViewBag.JsBuscar = BuscarPPJs.BuscarJuzgado(CampoCodigo, CampoDescripcion, _Condicion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.Codigo = CodTercero;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Descripcion = Juzgado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;

            ViewBag.EsRequerido = EsRequerido;
            ViewBag.SoloLetras = SoloLetras;
            ViewBag.SoloNumeros = SoloNumeros;
            ViewBag.TextoSoloLetras = TextoSoloLetras;
            ViewBag.TextoSoloNumeros = TextoSoloNumeros;

            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.TextoDescripcionRequerida = TextoDescripcionRequerida;

            // This points the shared partial at the court description lookup instead of the city
            // one.
            ViewBag.NombreAccion = Url.Action("BuscarJuzgadoDescripcion");

            return PartialView("BuscarValidaciones");
        }


        [HttpPost]
        public ContentResult BuscarJuzgadoDescripcion(string Codigo)
        {
            string Descripcion = string.Empty;

            try
            {
                ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor);

                if (!string.IsNullOrWhiteSpace(Codigo))
                    Descripcion = Prc.ValidarJuzgado(Codigo);
            }
            catch
            {
                Descripcion = string.Empty;
            }

            return Content(Descripcion);
        }
        #endregion

        #region Cargar Listas
        /// <summary>
        /// Cargar la lista de tipos de novedad
        /// </summary>
        private void CargarListaTipoNovedad(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool EsNovedadBeneficiario = false, bool EsNovedadCotizante = false, bool EsNovedadPadreCotizante = false)
        {
            // Uses the FM ClasesGeneralesPrc explicitly, because the bare name means the PP class.
            // The three novelty-kind switches pick which group of types is listed.
            using (EvbeLio.FM.Proceso.ClasesGeneralesPrc Prc = new EvbeLio.FM.Proceso.ClasesGeneralesPrc(Motor))
            {
                LsSel lstODUE = Prc.CargarListaTipoNovedad(1, agregarItemTodo, agregarItemSeleccionar, false, EsNovedadBeneficiario, EsNovedadCotizante, EsNovedadPadreCotizante, false);
                ViewBag.ListaTipoNovedad = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Carga de listas generales
        /// </summary>
        private void CargarListas()
        {
            // Loads every dropdown the beneficiary views share, each through its own process
            // object. CargarListaLiteral also loads the prefix, suffix and orientation lists.
            CargarListaTipoDocumento();
            CargarListaGrupoSanguineo();
            CargarListaSexo();
            CargarListaParentescoFM();
            CargarListaParaDireccion();
            CargarListaLiteral();
            CargarListaEstadoCivil();
            CargarListaTipoDiscapacidad();
            CargarListaGradoDiscapacidad();
            CargarListaTipoFallo();
            CargarMotivoRetiroLista();
            CargarListaTipoAfiliado();
        }
        /// <summary>
        /// Cargar lista del parentesco del cotizante
        /// </summary>
        /// <param name="codEmpleado">codigo del empleado</param>
        private void CargarListaFamiliar(decimal codEmpleado)
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {


                // The resulting list goes to ViewBag.ListaFamiliar, the only helper here that
                // passes true as the second argument of DataSourceASelectList.
                LsSel lstODUE = Prc.CargarListaFamiliar(codEmpleado, false, false, false);
                ViewBag.ListaFamiliar = DataSourceASelectList(lstODUE.DataSource, true);
            }
        }

        
        /// <summary>
        /// Cargar lista de Tipos de Documento
        /// </summary>
        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {
                string Condicion = "";

                using (PadreCotizantePrc _prc = new PadreCotizantePrc(Motor))
                {
                    // The allowed document types are read from the TIPDOCOBLPC alias. When the
                    // value is blank, Condicion stays empty and the type list is not restricted.
                    var _tiposDocsPermitidos = _prc.CargarDatosAlias("TIPDOCOBLPC", "0");
                    if (!string.IsNullOrWhiteSpace(_tiposDocsPermitidos))
                        Condicion = string.Format(" CODTIPODOCUMENTO IN ({0})", _tiposDocsPermitidos);
                }

                LsSel lstODUE = Prc.CargarListaTipoDocumento(Condicion, false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lstODUE.DataSource);
            }
        }
        /// <summary>
        /// Cargar lista de Grupo Sanguineo
        /// </summary>
        private void CargarListaGrupoSanguineo()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {
                // Every blood group except the entry with code ND is listed.
                string Condicion = " CODGRUPOSANGUINEO  <> 'ND'";

                LsSel lstODUE = Prc.CargarListaGrupoSanguineo(Condicion, false, true, false);
                ViewBag.ListaGrupoSanguineo = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        

        /// <summary>
        /// Cargar lista de Sexo
        /// </summary>
        private void CargarListaSexo()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {


                LsSel lstODUE = Prc.CargarListaSexo(false, true, false);
                ViewBag.ListaSexo = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de Parentesco con todos los registros
        /// </summary>
        private void CargarListaParentescoFM()
        {
            using (EvbeLio.FM.Proceso.ClasesGeneralesPrc Prc = new EvbeLio.FM.Proceso.ClasesGeneralesPrc(Motor))
            {


                LsSel lstODUE = Prc.CargarListaParentesco(false, true, false, true);
                ViewBag.ListaParentesco = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Cargar lista de datos Via Principal, Numero Via principal y Cruce
        /// </summary>
        private void CargarListaParaDireccion()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {


                // Only active entries of the TIPOVIA nomenclature group are listed. The prefix,
                // suffix, orientation and letter helpers use the same filter with their own group
                // names.
                string Condicion = " GrupoNomenclatura='TIPOVIA' and Activo='S'";
                LsSel lstODUE = Prc.CargarListaDireccionNomenclatura(Condicion, false, true, false);
                ViewBag.ListaDirecionNomenclatura = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de literales
        /// </summary>
        private void CargarListaLiteral()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {


                string Condicion = " GrupoNomenclatura='LETRA' and Activo='S'";
                LsSel lstODUE = Prc.CargarListaDireccionNomenclatura(Condicion, false, true, false);
                // One letter list is shared by three ViewBag keys, because the main road,
                // secondary road and prefix letters offer the same choices.
                var listaValoresLetras = DataSourceASelectList(lstODUE.DataSource);
                ViewBag.ListaLetraViaPrincipal = listaValoresLetras;
                ViewBag.ListaLetraViaSecundaria = listaValoresLetras;
                ViewBag.ListaLetraPrefijo = listaValoresLetras;
            }

            // Chained here so that CargarListas gets every address list through this single call.
            CargarListaPrefijo();
            CargarListaSufijo();
            CargarListaOrientacion();
        }

        /// <summary>
        /// Cargar la lista de Prefijo
        /// </summary>
        private void CargarListaPrefijo()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {


                string Condicion = " GrupoNomenclatura='PREFIJO' and Activo='S'";
                LsSel lstODUE = Prc.CargarListaDireccionNomenclatura(Condicion, false, true, false);
                ViewBag.ListaPrefijo = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Cargar la Lista de Sufijo
        /// </summary>
        private void CargarListaSufijo()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {


                string Condicion = " GrupoNomenclatura='SUFIJO' and Activo='S'";
                LsSel lstODUE = Prc.CargarListaDireccionNomenclatura(Condicion, false, true, false);
                ViewBag.ListaLetraSufijo = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de orientacion
        /// </summary>
        private void CargarListaOrientacion()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {


                string Condicion = " GrupoNomenclatura='ORIENTACION' and Activo='S'";
                LsSel lstODUE = Prc.CargarListaDireccionNomenclatura(Condicion, false, true, false);
                ViewBag.ListaOrientacion = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de Estado Civil
        /// </summary>
        private void CargarListaEstadoCivil()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {


                LsSel lstODUE = Prc.CargarListaEstadoCivil(false, true, false);
                ViewBag.ListaEstadoCivil = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// cargar la lista de tipo de discapacidad
        /// </summary>
        private void CargarListaTipoDiscapacidad()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lstODUE = Prc.CargarListaTipoDiscapacidad(false, false, false);

                ViewBag.ListaTipoDiscapacidad = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de grado de discapacidad
        /// </summary>
        private void CargarListaGradoDiscapacidad()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lstODUE = Prc.CargarListaGradoDiscapacidad(false, false, false);

                ViewBag.ListaGradoDiscapacidad = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de tipo de fallo
        /// </summary>
        private void CargarListaTipoFallo()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {


                LsSel lstODUE = Prc.CargarListaTipoFallo(false, true, false);
                ViewBag.ListaTipoFallo = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de afiliados del cotizante
        /// </summary>
        
        private void CargarListaAfiliado(bool activo = true,bool todosPadres = true)
        {
            using (EvbeLio.FM.Proceso.ClasesGeneralesPrc Prc = new EvbeLio.FM.Proceso.ClasesGeneralesPrc(Motor))
            {

                var lstODUE = Prc.CargarListaAfiliadosPadreCotizante(CodAfiliado,activo:activo,agregarItemSeleccionar:false, agregarItemTodo:true,todosPadres: todosPadres);

                List<SelectListItem> ListaAfiliados = new List<SelectListItem>();
                
                // A null or empty result leaves an empty list, so ViewBag.ListaAfiliado is always
                // set and the view never finds it missing.
                if (lstODUE != null && lstODUE.Any())
                {
                    foreach (var d in lstODUE)
                    {
                        SelectListItem TMP = new SelectListItem();
                        // The option value is the document number, not an internal code, so posted
                        // selections carry document numbers.
                        TMP.Value = d.NumeroDocumento;
                        TMP.Text = d.NombreCompleto;

                        ListaAfiliados.Add(TMP);
                    }
                }
                ViewBag.ListaAfiliado = ListaAfiliados;
            }
        }

        /// <summary>
        /// Cargar la lista de motivos de retiro
        /// </summary>
        private void CargarMotivoRetiroLista()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {


                // The first call fills the withdrawal reason dropdown. The second call, with its
                // extra true argument, lists only the reasons whose codes are exposed for
                // client-side checks.
                var Ds = Prc.CargarMotivoRetiroPCLista(false, true, false);
                ViewBag.MotivoRetiroLista = DataSourceASelectList(Ds.DataSource);
                
                Ds = Prc.CargarMotivoRetiroPCLista(false, false, false, true);
                var EsRetiroActual = DataSourceASelectList(Ds.DataSource);

                // The codes are joined with commas, for example "3,7". An empty or null second
                // list leaves the empty string.
                ViewBag.MotivoRetiroEsFechaEfectivaRetiroActual = "";
                // Today's date is passed as short-date text in the server's current culture, for
                // comparison on the page.
                ViewBag.FechaActual = DateTime.Now.ToShortDateString();
                if (EsRetiroActual != null && EsRetiroActual.Any())
                    ViewBag.MotivoRetiroEsFechaEfectivaRetiroActual = string.Join(",", EsRetiroActual.Select(x => x.Value));
            }
        }

        /// <summary>
        /// Cargar la lista del Tipo de afiliado
        /// </summary>
        private void CargarListaTipoAfiliado()
        {
            using (ClasesGeneralesPrc Prc = new ClasesGeneralesPrc(Motor))
            {


                LsSel lstODUE = Prc.CargarListaTipoAfiliado(false, true, false, true);
                ViewBag.ListaTipoAfiliado = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Cargar lista de medios de pago
        /// </summary>
        private void CargarListaMedioPago()
        {
            using (EvbeLio.FM.Proceso.ClasesGeneralesPrc Prc = new EvbeLio.FM.Proceso.ClasesGeneralesPrc(Motor))
            {

                

                LsSel lstODUE = Prc.CargarListaMedioPago(false, true, false);
                ViewBag.ListaMedioPago = DataSourceASelectList(lstODUE.DataSource);
            }
        }

        /// <summary>
        /// Método que calcula la edad.
        /// </summary>
        /// <param name="fechaNacimiento">Fecha de nacimiento.</param>
        /// <param name="hoy">Fecha a partir de la cuál se calcula la edad.</param>
        /// <returns>Retorna la edad</returns>
        private int CalcularEdad(DateTime fechaNacimiento, DateTime hoy)
        {
            // Subtracts the years, then removes one if this year's birthday has not come yet. For
            // example, a year difference of 44 with both dates in month 6, today on day 14 and
            // birth on day 15, gives 43. Someone born on 29 February is not counted a year older
            // on 28 February of a non-leap year, only on 1 March.
            int edad = hoy.Year - fechaNacimiento.Year;
            if (hoy.Month < fechaNacimiento.Month ||
                (hoy.Month == fechaNacimiento.Month && hoy.Day < fechaNacimiento.Day))
                edad--;

            return edad;
        }

        /// <summary>
        /// Obtiene la cantidad de meses sucesivos
        /// </summary>
        /// <param name="codMotivoRetiro">Codigo del motivo de retiro</param>
        /// <param name="codTipoDoc">Codigo de Tipo de documento</param>
        /// <param name="numDoc">Numero de documento del Padre Cotizante</param>
        /// <returns>Cantidad de meses</returns>
        public JsonResult ObtenerCantidadMeses(decimal codMotivoRetiro,decimal codTipoDoc, string numDoc ) 
        {
            try
            {
                using (PadreCotizantePrc prc = new PadreCotizantePrc(Motor))
                {
                    int cantidaMeses = prc.ObtenerCantidadMeses(codMotivoRetiro, codTipoDoc, numDoc);

                    // The month count from the process layer is placed in the EsValido field, and
                    // Cantidad is always 1, so clients read the count from EsValido.
                    return Json(new { EsValido = cantidaMeses, Mensaje = "", Cantidad = 1 }, JsonRequestBehavior.AllowGet);
                }

            }
            catch (Exception ex)
            {

                return Json(new { EsValido = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);

            }
        }

        
        #endregion
    }
    #endregion
}
