/*
 * Handles beneficiary "novedades" (change requests) in the GALBEDEX area. ReportarNovedad and
 * ConsultarNovedad read a novedad's numeric type and redirect to a per-type action. Each type has
 * a GET form loader, a GET loader for one specific affiliate, and a POST that saves through
 * BeneficiarioNovedadPrc.NovedadBeneficiario and then redirects to ProcesoNovedad. Before touching
 * data, every form action fills the ViewBag select lists through one of the CargarListas-family
 * helpers, so a form re-rendered after a failure still has its dropdowns. Edit or read-only mode
 * travels as an OP token that is checked against Motor.Seguridad.Encriptar("EDITAR"). The
 * controller also serves search-control partials, code-to-description lookups and registraduría
 * JSON endpoints.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.HG.Modelo;
using ClasesGeneralesPrc = EvbeLio.PP.Proceso.ClasesGeneralesPrc;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// Motor, Mensajes, MostrarMensajes, CodEmpleado, CodAfiliado and DataSourceASelectList are not
    /// declared in this class, which is not partial, so they are inherited from
    /// NovedadBaseController or its own bases. Motor is the handle that every Prc object in this
    /// file is built from.
    /// </summary>
    public class BeneficiarioNovedadController : NovedadBaseController
    {

        #region PROCESO NOVEDAD 

        /// <summary>
        /// Redirecciona al formulario de la novedad de beneficiario segun su tipo
        /// </summary>
        /// <returns></returns>
        public ActionResult ReportarNovedad(decimal codProcesoNovedad)
        {
            // Both Prc objects take Motor and are disposed when the using block ends. That still
            // happens when a redirect is returned from inside the switch, because return leaves
            // the block through its finally.
            using (ProcesoNovedadPrc procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                // The process record is read first only because it carries CODNOVEDAD, the key
                // that the next line uses to load the novedad itself.
                ProcesoNovedad_MFM procesoNovedad = procesoNovedadPrc.Seleccionar(codProcesoNovedad);
                Novedad_MFM novedad = novedadPrc.Seleccionar(procesoNovedad.CODNOVEDAD);
                // CODTIPONOVEDAD is cast straight to the enum with no range check. A number with
                // no named member is still a valid enum value, and it falls through to the default
                // branch.
                FM.Modelo.EnumFMTipoNovedad enumFMTipoNovedad = (FM.Modelo.EnumFMTipoNovedad)novedad.CODTIPONOVEDAD;
                // The op token is the encrypted form of "EDITAR". Each target GET action
                // re-encrypts "EDITAR" and compares the result with this token, so the form opens
                // in edit mode only when the two strings are equal.
                var op = Motor.Seguridad.Encriptar("EDITAR");
                switch (enumFMTipoNovedad)
                {
                    case FM.Modelo.EnumFMTipoNovedad.BNA: // AFILIACION Y REACTIVACION DE AFILIADOS
                        // Only BNA leaves this controller: it goes to the Beneficiario action of
                        // BeneficiarioAfiliacion. Every other case targets an action defined below
                        // in this class.
                        return RedirectToAction("Beneficiario", "BeneficiarioAfiliacion", new { codProcesoNovedad, op });
                    case FM.Modelo.EnumFMTipoNovedad.BNR:
                        // The anonymous object becomes route values named codProcesoNovedad and
                        // op. MVC binds op to the target's OP parameter because value-provider
                        // lookups ignore case.
                        return RedirectToAction("Retiro", new { codProcesoNovedad, op });
                    case FM.Modelo.EnumFMTipoNovedad.BNC:
                        return RedirectToAction("Actualizar", new { codProcesoNovedad, op });
                    case FM.Modelo.EnumFMTipoNovedad.BNE:
                        return RedirectToAction("Escolaridad", new { codProcesoNovedad, op });
                    case FM.Modelo.EnumFMTipoNovedad.BNT:
                        return RedirectToAction("TrasladoIPS", new { codProcesoNovedad, op });
                    case FM.Modelo.EnumFMTipoNovedad.BNI:
                        return RedirectToAction("Reintegro", new { codProcesoNovedad, op });
                    case FM.Modelo.EnumFMTipoNovedad.BND:
                        return RedirectToAction("CambioBeneficiarios", new { codProcesoNovedad, op });
                    case FM.Modelo.EnumFMTipoNovedad.BNM:
                        return RedirectToAction("CambioTipoAfiliacion", new { codProcesoNovedad, op });
                    case FM.Modelo.EnumFMTipoNovedad.BNP:
                        return RedirectToAction("TerminacionProteccionLaboral", new { codProcesoNovedad, op });
                    default:
                        // Any type with no case here throws NotImplementedException. Nothing in
                        // this method catches it, so it reaches the framework's error handling.
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Consultar la novedad del beneficiario
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <returns></returns>
        public ActionResult ConsultarNovedad(decimal codNovedad)
        {
            using (ProcesoNovedadPrc procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                // Unlike ReportarNovedad, this starts from the novedad code itself, so the type
                // comes straight from the novedad record without a process lookup.
                Novedad_MFM novedad = novedadPrc.Seleccionar(codNovedad);
                EnumFMTipoNovedad enumFMTipoNovedad = (EnumFMTipoNovedad)novedad.CODTIPONOVEDAD;
                // The token encrypts "CONSULTAR". Consultar sets ESEDITAR by comparing OP with the
                // "EDITAR" token, so a request sent from here always opens read-only.
                var op = Motor.Seguridad.Encriptar("CONSULTAR");
                switch (enumFMTipoNovedad)
                {
                    case FM.Modelo.EnumFMTipoNovedad.BNA:
                        // BNA again goes to the other controller. The route key is spelled
                        // codnovedad and still binds to a codNovedad parameter, because binding
                        // ignores case.
                        return RedirectToAction("Consultar", "BeneficiarioAfiliacion", new { codnovedad = codNovedad, op });
                    case FM.Modelo.EnumFMTipoNovedad.BNR:
                        // All non-BNA types share the single Consultar action, and vista names the
                        // view to render. For example, BNR becomes Consultar(codNovedad, op,
                        // "Retiro"), which renders the same "Retiro" view the edit flow uses.
                        return RedirectToAction("Consultar", new { codnovedad = codNovedad, op, vista = "Retiro" });
                    case FM.Modelo.EnumFMTipoNovedad.BNC:
                        return RedirectToAction("Consultar", new { codnovedad = codNovedad, op, vista = "Actualizar" });
                    case FM.Modelo.EnumFMTipoNovedad.BNE:
                        return RedirectToAction("Consultar", new { codnovedad = codNovedad, op, vista = "Escolaridad" });
                    case FM.Modelo.EnumFMTipoNovedad.BNT:
                        return RedirectToAction("Consultar", new { codnovedad = codNovedad, op, vista = "TrasladoIPS" });
                    case FM.Modelo.EnumFMTipoNovedad.BNI:
                        return RedirectToAction("Consultar", new { codnovedad = codNovedad, op, vista = "Reintegro" });
                    case FM.Modelo.EnumFMTipoNovedad.BND:
                        return RedirectToAction("Consultar", new { codnovedad = codNovedad, op, vista = "CambioBeneficiarios" });
                    case FM.Modelo.EnumFMTipoNovedad.BNM:
                        return RedirectToAction("Consultar", new { codnovedad = codNovedad, op, vista = "CambioTipoAfiliacion" });
                    case FM.Modelo.EnumFMTipoNovedad.BNP:
                        return RedirectToAction("Consultar", new { codnovedad = codNovedad, op, vista = "TerminacionProteccionLaboral" });
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        #region Retiro

        /// <summary>
        /// Carga el formulario de retiro de beneficiario
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Retiro(decimal codProcesoNovedad, string OP)
        {
            // A fresh model is assigned first so the view gets a non-null model even when a later
            // step throws and the catch blocks run.
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                // Lists go into ViewBag before any data load. If one list query throws, the data
                // load is skipped and the view renders the empty model with whatever lists were
                // already set.
                CargarListas();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad);
                    // ESEDITAR is true only when OP is exactly the freshly encrypted "EDITAR"
                    // string; any other token, including the CONSULTAR one, gives false.
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);

                    // This reads whatever has already been saved for the novedad, so a reopened
                    // form can show earlier input in place of the process defaults.
                    var novedad = beneficiarioNovedadPrc.ConsultarNovedad(NovedadViewModel.CODNOVEDAD);
                    // A non-empty APELLIDO1 is the test for "a saved novedad exists". When it
                    // passes, the saved record replaces the model, but the three text fields and
                    // ESEDITAR are first copied onto it from the CargarAfiliado model so they
                    // survive the swap.
                    if (!string.IsNullOrEmpty(novedad.APELLIDO1))
                    {
                        novedad.ESCERTIFICADODISCAPACIDADTEXTO = NovedadViewModel.ESCERTIFICADODISCAPACIDADTEXTO;
                        novedad.AUTORIZATEXTO = NovedadViewModel.AUTORIZATEXTO;
                        novedad.DECLAROTEXTO = NovedadViewModel.DECLAROTEXTO;
                        novedad.ESEDITAR = NovedadViewModel.ESEDITAR;
                        NovedadViewModel = novedad;
                    }

                    // CODTIPOAFILIADO is always taken from the saved novedad, even when APELLIDO1
                    // was empty and the CargarAfiliado model was kept. Only Retiro and
                    // TerminacionProteccionLaboral do this.
                    NovedadViewModel.CODTIPOAFILIADO = novedad.CODTIPOAFILIADO;
                }
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is shown as an information message; every other
                // exception goes through MostrarMensajes(ex). In both cases the view below still
                // renders.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Whatever model was reached is rendered: the merged one on success, otherwise the
            // fresh or CargarAfiliado model.
            return View("Retiro", NovedadViewModel);
        }

        /// <summary>
        /// Carga el formulario de retiro de un afiliado especifico
        /// </summary>
        /// <param name="codAfiliado"></param>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="OP"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult RetiroAfiliado(decimal codAfiliado, decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                CargarListas();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // This overload takes CodEmpleado from the base and an explicit codAfiliado to
                    // load one affiliate. No ConsultarNovedad merge follows, so the form starts
                    // from that affiliate's data only.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad, CodEmpleado, codAfiliado);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // The single-affiliate loader shares the "Retiro" view with the process-based loader.
            return View("Retiro", NovedadViewModel);
        }

        /// <summary>
        /// Transaccion para guardar la novedad de retiro de un beneficiario
        /// </summary>
        /// <param name="novedadViewModel"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Retiro(NovedadViewModel novedadViewModel)
        {
            try
            {
                // Lists are reloaded on POST because a failed save falls through to return View
                // with the posted model, and that view needs its dropdowns again.
                CargarListas();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // Retiro passes false as the first flag. Every other POST here passes true,
                    // and only TerminacionProteccionLaboral passes true as the second flag.
                    beneficiarioNovedadPrc.NovedadBeneficiario(novedadViewModel, false, false);
                }

                // The success message is queued before the redirect. It is keyed by "I", as in
                // every POST of this controller.
                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                // RedirectToActionPermanent issues an HTTP 301 to ProcesoNovedad.ProcesoNovedad,
                // carrying the novedad code taken from the posted model.
                return RedirectToActionPermanent("ProcesoNovedad", "ProcesoNovedad", new { codNovedad = novedadViewModel.CODNOVEDAD });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // When saving throws, the same posted model is re-rendered, so the user's input stays
            // on the form next to the message.
            return View("Retiro", novedadViewModel);
        }

        #endregion Retiro

        #region Actualizar

        /// <summary>
        /// Carga el formulario de informacion personal de un beneficiario
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Actualizar(decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                // Actualizar adds the sex, marital-status, disability-type and disability-grade
                // lists to the general set. Its own two GET loaders and its POST load the same
                // five.
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The sequence matches Retiro (process model, then the saved-novedad merge),
                    // except that CODTIPOAFILIADO is not overwritten afterwards.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);

                    var novedad = beneficiarioNovedadPrc.ConsultarNovedad(NovedadViewModel.CODNOVEDAD);
                    if (!string.IsNullOrEmpty(novedad.APELLIDO1))
                    {
                        novedad.ESCERTIFICADODISCAPACIDADTEXTO = NovedadViewModel.ESCERTIFICADODISCAPACIDADTEXTO;
                        novedad.AUTORIZATEXTO = NovedadViewModel.AUTORIZATEXTO;
                        novedad.DECLAROTEXTO = NovedadViewModel.DECLAROTEXTO;
                        novedad.ESEDITAR = NovedadViewModel.ESEDITAR;
                        NovedadViewModel = novedad;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // The process-based and single-affiliate loaders both render the "Actualizar" view.
            return View("Actualizar", NovedadViewModel);
        }


        /// <summary>
        /// Carga el formulario de actualizar de un afiliado especifico
        /// </summary>
        /// <param name="codAfiliado"></param>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="OP"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ActualizarAfiliado(decimal codAfiliado, decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The affiliate-specific load goes by CodEmpleado and codAfiliado, with no
                    // merge of previously saved novedad data.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad, CodEmpleado, codAfiliado);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Actualizar", NovedadViewModel);
        }

        /// <summary>
        /// Transaccion para guardar la novedad de informacion personal de un beneficiario
        /// </summary>
        /// <param name="novedadViewModel"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Actualizar(NovedadViewModel novedadViewModel)
        {
            try
            {
                // The lists are reloaded so a failed save can re-render "Actualizar" with every
                // dropdown populated.
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The flags are true, false, the same as Escolaridad, TrasladoIPS, Reintegro,
                    // CambioBeneficiarios and CambioTipoAfiliacion.
                    beneficiarioNovedadPrc.NovedadBeneficiario(novedadViewModel, true, false);
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                // On success control leaves through the 301 redirect; the return View below runs
                // only after a caught exception.
                return RedirectToActionPermanent("ProcesoNovedad", "ProcesoNovedad", new { codNovedad = novedadViewModel.CODNOVEDAD });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Actualizar", novedadViewModel);
        }

        #endregion Actualizar


        #region Escolaridad

        /// <summary>
        /// Carga el formulario de Escolaridad de un beneficiario
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Escolaridad(decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                // Escolaridad loads the same five lists as Actualizar, and its POST reloads them
                // for the error path.
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The load-then-merge steps repeat the Actualizar flow: CargarAfiliado, the
                    // ESEDITAR token check, then a swap to the saved novedad when APELLIDO1 is
                    // present.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);

                    var novedad = beneficiarioNovedadPrc.ConsultarNovedad(NovedadViewModel.CODNOVEDAD);
                    if (!string.IsNullOrEmpty(novedad.APELLIDO1))
                    {
                        novedad.ESCERTIFICADODISCAPACIDADTEXTO = NovedadViewModel.ESCERTIFICADODISCAPACIDADTEXTO;
                        novedad.AUTORIZATEXTO = NovedadViewModel.AUTORIZATEXTO;
                        novedad.DECLAROTEXTO = NovedadViewModel.DECLAROTEXTO;
                        novedad.ESEDITAR = NovedadViewModel.ESEDITAR;
                        NovedadViewModel = novedad;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Everything, including a partially loaded model after an exception, renders in the
            // "Escolaridad" view.
            return View("Escolaridad", NovedadViewModel);
        }

        /// <summary>
        /// Carga el formulario de escolaridad de un afiliado especifico
        /// </summary>
        /// <param name="codAfiliado"></param>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="OP"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult EscolaridadAfiliado(decimal codAfiliado, decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // This affiliate-specific variant skips the saved-novedad merge, so previously
                    // stored escolaridad data is not shown here.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad, CodEmpleado, codAfiliado);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Escolaridad", NovedadViewModel);
        }

        /// <summary>
        /// Transaccion para guardar la novedad de escolaridad de un beneficiario
        /// </summary>
        /// <param name="novedadViewModel"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Escolaridad(NovedadViewModel novedadViewModel)
        {
            try
            {
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // NovedadBeneficiario does the save; any exception it raises skips the success
                    // message and redirect and lands in the catch blocks.
                    beneficiarioNovedadPrc.NovedadBeneficiario(novedadViewModel, true, false);
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                return RedirectToActionPermanent("ProcesoNovedad", "ProcesoNovedad", new { codNovedad = novedadViewModel.CODNOVEDAD });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Escolaridad", novedadViewModel);
        }

        #endregion Escolaridad

        #region TrasladoIPS

        /// <summary>
        /// Carga el formulario de traslado de IPS de un beneficiario
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult TrasladoIPS(decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                // TrasladoIPS uses the general list set plus the four personal-data lists, in the
                // same order as Actualizar.
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The process model is loaded, its edit flag is set from OP, and a saved
                    // novedad replaces it only when APELLIDO1 is not empty.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);

                    var novedad = beneficiarioNovedadPrc.ConsultarNovedad(NovedadViewModel.CODNOVEDAD);
                    if (!string.IsNullOrEmpty(novedad.APELLIDO1))
                    {
                        novedad.ESCERTIFICADODISCAPACIDADTEXTO = NovedadViewModel.ESCERTIFICADODISCAPACIDADTEXTO;
                        novedad.AUTORIZATEXTO = NovedadViewModel.AUTORIZATEXTO;
                        novedad.DECLAROTEXTO = NovedadViewModel.DECLAROTEXTO;
                        novedad.ESEDITAR = NovedadViewModel.ESEDITAR;
                        NovedadViewModel = novedad;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("TrasladoIPS", NovedadViewModel);
        }

        /// <summary>
        /// Carga el formulario de trasladoipsAfiliado de un afiliado especifico
        /// </summary>
        /// <param name="codAfiliado"></param>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="OP"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult TrasladoIPSAfiliado(decimal codAfiliado, decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The affiliate-specific load uses CodEmpleado from the base, the same as the
                    // other *Afiliado loaders that take codAfiliado.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad, CodEmpleado, codAfiliado);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);
                    // VERIFICAEMAIL starts as a copy of EMAIL, so the two fields hold the same
                    // value when the form opens. Only this loader and ReintegroAfiliado set it.
                    NovedadViewModel.VERIFICAEMAIL = NovedadViewModel.EMAIL;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("TrasladoIPS", NovedadViewModel);
        }

        /// <summary>
        /// Transaccion para guardar la novedad de traslado de IPS de un beneficiario
        /// </summary>
        /// <param name="novedadViewModel"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult TrasladoIPS(NovedadViewModel novedadViewModel)
        {
            try
            {
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The traslado save uses the flags true, false and, on success, redirects
                    // permanently to the process screen.
                    beneficiarioNovedadPrc.NovedadBeneficiario(novedadViewModel, true, false);
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                return RedirectToActionPermanent("ProcesoNovedad", "ProcesoNovedad", new { codNovedad = novedadViewModel.CODNOVEDAD });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("TrasladoIPS", novedadViewModel);
        }

        #endregion TrasladoIPS

        #region Reintegro


        /// <summary>
        /// Carga el formulario de reintegro
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Reintegro(decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                // Reintegro uses CargarListasReintegro, which loads the affiliate list with activo
                // set to false and leaves out the retirement-reason list and the configuration
                // value.
                CargarListasReintegro();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The load-and-merge flow matches Actualizar: the process model first, then
                    // the saved novedad if APELLIDO1 has a value.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);

                    var novedad = beneficiarioNovedadPrc.ConsultarNovedad(NovedadViewModel.CODNOVEDAD);
                    if (!string.IsNullOrEmpty(novedad.APELLIDO1))
                    {
                        novedad.ESCERTIFICADODISCAPACIDADTEXTO = NovedadViewModel.ESCERTIFICADODISCAPACIDADTEXTO;
                        novedad.AUTORIZATEXTO = NovedadViewModel.AUTORIZATEXTO;
                        novedad.DECLAROTEXTO = NovedadViewModel.DECLAROTEXTO;
                        novedad.ESEDITAR = NovedadViewModel.ESEDITAR;
                        NovedadViewModel = novedad;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Reintegro", NovedadViewModel);
        }

        /// <summary>
        /// Carga el formulario de reintegroAfiliado de un afiliado especifico
        /// </summary>
        /// <param name="codAfiliado"></param>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="OP"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ReintegroAfiliado(decimal codAfiliado, decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                CargarListasReintegro();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The specific affiliate is loaded by employee and affiliate code, with no
                    // merge step.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad, CodEmpleado, codAfiliado);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);
                    // The email confirmation field is pre-filled the same way as in
                    // TrasladoIPSAfiliado.
                    NovedadViewModel.VERIFICAEMAIL = NovedadViewModel.EMAIL;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Reintegro", NovedadViewModel);
        }


        /// <summary>
        /// Transaccion para guardar la novedad de reintegro
        /// </summary>
        /// <param name="novedadViewModel"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Reintegro(NovedadViewModel novedadViewModel)
        {
            try
            {
                // The POST reloads the same reintegro-specific lists so the error re-render
                // matches the GET form.
                CargarListasReintegro();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // Only Reintegro validates before saving. If ValidarContieneBeneficiario
                    // throws, NovedadBeneficiario never runs and the exception goes to the catch
                    // blocks, which re-render the form.
                    beneficiarioNovedadPrc.ValidarContieneBeneficiario(novedadViewModel);

                    beneficiarioNovedadPrc.NovedadBeneficiario(novedadViewModel, true, false);
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                return RedirectToActionPermanent("ProcesoNovedad", "ProcesoNovedad", new { codNovedad = novedadViewModel.CODNOVEDAD });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Reintegro", novedadViewModel);
        }

        #endregion Reintegro

        #region CambioBeneficiarios


        /// <summary>
        /// Carga el formulario de CambioBeneficiarios
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CambioBeneficiarios(decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                // CargarListaCambioBenef swaps the usual affiliate list for a combined list and
                // also fills ListaNuevoTipoDocumento.
                CargarListaCambioBenef();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The flow matches the other edit loaders: CargarAfiliado, the OP comparison,
                    // then the saved-novedad swap when APELLIDO1 is set.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);

                    var novedad = beneficiarioNovedadPrc.ConsultarNovedad(NovedadViewModel.CODNOVEDAD);
                    if (!string.IsNullOrEmpty(novedad.APELLIDO1))
                    {
                        novedad.ESCERTIFICADODISCAPACIDADTEXTO = NovedadViewModel.ESCERTIFICADODISCAPACIDADTEXTO;
                        novedad.AUTORIZATEXTO = NovedadViewModel.AUTORIZATEXTO;
                        novedad.DECLAROTEXTO = NovedadViewModel.DECLAROTEXTO;
                        novedad.ESEDITAR = NovedadViewModel.ESEDITAR;
                        NovedadViewModel = novedad;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("CambioBeneficiarios", NovedadViewModel);
        }

        /// <summary>
        /// Carga el formulario de CambioBeneficiariosAfiliado de un afiliado especifico
        /// </summary>
        /// <param name="codAfiliado"></param>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="OP"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CambioBeneficiariosAfiliado(decimal codAfiliado, decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                CargarListaCambioBenef();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // This loads the affiliate picked by code; the saved-novedad merge is not
                    // applied on this path.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad, CodEmpleado, codAfiliado);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("CambioBeneficiarios", NovedadViewModel);
        }


        /// <summary>
        /// Transaccion para guardar la novedad de CambioBeneficiarios
        /// </summary>
        /// <param name="novedadViewModel"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult CambioBeneficiarios(NovedadViewModel novedadViewModel)
        {
            try
            {
                CargarListaCambioBenef();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // Saving the beneficiary change follows the common POST shape: lists, save
                    // with flags true, false, message, then a 301 redirect.
                    beneficiarioNovedadPrc.NovedadBeneficiario(novedadViewModel, true, false);
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                return RedirectToActionPermanent("ProcesoNovedad", "ProcesoNovedad", new { codNovedad = novedadViewModel.CODNOVEDAD });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("CambioBeneficiarios", novedadViewModel);
        }

        #endregion CambioBeneficiarios

        /// <summary>
        /// Carga el formulario de cambio de tipo de afiliacion de un beneficiario
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CambioTipoAfiliacion(decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                // CambioTipoAfiliacion is the only edit form whose GET and POST both add the
                // affiliate-type list on top of the general and personal-data lists.
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();
                CargarListaTipoAfiliado();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The model is built from the process record and replaced by the saved novedad
                    // when APELLIDO1 is not empty, keeping the copied text fields and the edit
                    // flag.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);

                    var novedad = beneficiarioNovedadPrc.ConsultarNovedad(NovedadViewModel.CODNOVEDAD);
                    if (!string.IsNullOrEmpty(novedad.APELLIDO1))
                    {
                        novedad.ESCERTIFICADODISCAPACIDADTEXTO = NovedadViewModel.ESCERTIFICADODISCAPACIDADTEXTO;
                        novedad.AUTORIZATEXTO = NovedadViewModel.AUTORIZATEXTO;
                        novedad.DECLAROTEXTO = NovedadViewModel.DECLAROTEXTO;
                        novedad.ESEDITAR = NovedadViewModel.ESEDITAR;
                        NovedadViewModel = novedad;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("CambioTipoAfiliacion", NovedadViewModel);
        }

        /// <summary>
        /// Carga el formulario de CambioTipoAfiliacionAfiliado de un afiliado especifico
        /// </summary>
        /// <param name="numeroDocumento"></param>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="codTipoDoc"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CambioTipoAfiliacionAfiliado(string numeroDocumento, decimal codProcesoNovedad, decimal codTipoDoc)
        {
            // Unlike the other *Afiliado loaders, this one takes a document number and document
            // type instead of an affiliate code, and it has no OP parameter.
            var NovedadViewModel = new NovedadViewModel();

            try
            {
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();
                CargarListaTipoAfiliado();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad);
                    NovedadViewModel.ESEDITAR = true;

                    // The three-argument overload keyed by numeroDocumento and codTipoDoc produces
                    // the model that is finally rendered.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad, numeroDocumento, codTipoDoc);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("CambioTipoAfiliacion", NovedadViewModel);
        }


        /// <summary>
        /// Transaccion para guardar la novedad de cambio de tipo de afiliacion de un beneficiario
        /// </summary>
        /// <param name="novedadViewModel"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult CambioTipoAfiliacion(NovedadViewModel novedadViewModel)
        {
            try
            {
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();
                CargarListaTipoAfiliado();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The save uses the flags true, false; after a failure, the same posted model
                    // and the affiliate-type list are rendered again.
                    beneficiarioNovedadPrc.NovedadBeneficiario(novedadViewModel, true, false);
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                return RedirectToActionPermanent("ProcesoNovedad", "ProcesoNovedad", new { codNovedad = novedadViewModel.CODNOVEDAD });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("CambioTipoAfiliacion", novedadViewModel);
        }



        #region TerminacionProteccionLaboral

        /// <summary>
        /// Carga el formulario de TerminacionProteccionLaboral
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult TerminacionProteccionLaboral(decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                // Termination forms use CargarListasTerminacion, whose affiliate list starts with
                // a "(Seleccionar)" entry. It does not load the personal-data lists.
                CargarListasTerminacion();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // Like Retiro, this merges the saved novedad when APELLIDO1 is set and then
                    // always copies CODTIPOAFILIADO from the saved novedad.
                    NovedadViewModel = beneficiarioNovedadPrc.CargarAfiliado(codProcesoNovedad);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR")
                        .Equals(OP);

                    var novedad = beneficiarioNovedadPrc.ConsultarNovedad(NovedadViewModel.CODNOVEDAD);
                    if (!string.IsNullOrEmpty(novedad.APELLIDO1))
                    {
                        novedad.ESCERTIFICADODISCAPACIDADTEXTO = NovedadViewModel
                            .ESCERTIFICADODISCAPACIDADTEXTO;
                        novedad.AUTORIZATEXTO = NovedadViewModel.AUTORIZATEXTO;
                        novedad.DECLAROTEXTO = NovedadViewModel.DECLAROTEXTO;
                        novedad.ESEDITAR = NovedadViewModel.ESEDITAR;
                        NovedadViewModel = novedad;
                    }

                    NovedadViewModel.CODTIPOAFILIADO = novedad.CODTIPOAFILIADO;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("TerminacionProteccionLaboral", NovedadViewModel);
        }

        /// <summary>
        /// Carga el formulario de TerminacionProteccionLaboralAfiliado de un afiliado especifico
        /// </summary>
        /// <param name="codAfiliado"></param>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="OP"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult TerminacionProteccionLaboralAfiliado(decimal codAfiliado,
            decimal codProcesoNovedad, string OP)
        {
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("EDITAR");
                OP = noveA;
            }

            try
            {
                CargarListasTerminacion();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // This is the only single-affiliate loader that uses
                    // CargarAfiliadoTerminacionLab, keyed by process and affiliate code without
                    // CodEmpleado.
                    NovedadViewModel = beneficiarioNovedadPrc
                        .CargarAfiliadoTerminacionLab(codProcesoNovedad, codAfiliado);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR")
                        .Equals(OP);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("TerminacionProteccionLaboral", NovedadViewModel);
        }

        /// <summary>
        /// Transaccion para guardar la novedad de TerminacionProteccionLaboral
        /// </summary>
        /// <param name="novedadViewModel"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult TerminacionProteccionLaboral(
            NovedadViewModel novedadViewModel)
        {
            try
            {
                CargarListasTerminacion();

                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // This is the only save that passes true as the second flag of
                    // NovedadBeneficiario.
                    beneficiarioNovedadPrc.NovedadBeneficiario(novedadViewModel, true, true);
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                return RedirectToActionPermanent("ProcesoNovedad", "ProcesoNovedad",
                    new
                    {
                        codNovedad = novedadViewModel
                        .CODNOVEDAD
                    });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("TerminacionProteccionLaboral", novedadViewModel);
        }

        #endregion TerminacionProteccionLaboral

        /// <summary>
        /// Consulta una novedad
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <param name="OP"></param>
        /// <param name="vista"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Consultar(decimal codNovedad, string OP, string vista)
        {
            // Read-only display for every non-BNA type, reached from ConsultarNovedad. The view to
            // render arrives in vista.
            var NovedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                string noveA = Motor.Seguridad.Encriptar("CONSULTAR");
                OP = noveA;
            }

            try
            {
                // This loads the union of lists the different views need, including the
                // affiliate-type list, because one action serves every view.
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();
                CargarListaTipoAfiliado();

                // Only the CambioBeneficiarios view gets the combined affiliate list. It runs
                // after CargarListas and overwrites the ListaAfiliado that CargarListaAfiliado
                // set.
                if ("CambioBeneficiarios".Equals(vista))
                {
                    CArgarlistaAfiliadosCambioBene();
                }
                using (var beneficiarioNovedadPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    // The model comes straight from the saved novedad by code; there is no
                    // CargarAfiliado step and no field copy.
                    NovedadViewModel = beneficiarioNovedadPrc.ConsultarNovedad(codNovedad);
                    NovedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR").Equals(OP);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // The view is chosen by vista. A null or empty vista makes MVC fall back to the action
            // name, "Consultar".
            return View(vista, NovedadViewModel);
        }

        /// <summary>
        /// Lists the beneficiaries of the affiliate in the base's CodAfiliado. The list stays empty
        /// when the lookup throws, and it is rendered in this action's default view.
        /// </summary>
        [HttpGet]
        public ActionResult TraerBeneficiarios()
        {
            var beneficiarios = new List<FM.Modelo.Afiliado_M>();
            try
            {
                using (var benefPrc = new BeneficiarioNovedadPrc(Motor))
                {
                    beneficiarios = benefPrc.TraerBeneficiarios(CodAfiliado);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Información);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(beneficiarios);
        }
        #region Control BuscarCiudadExt

        /// <summary>
        /// Renders the shared "Buscar" partial configured for city search. Every setting goes
        /// through ViewBag, and NombreAccion holds the URL of BuscarCiudadExtDescripcion, the POST
        /// action that turns a typed code into its description.
        /// </summary>
        public PartialViewResult BuscarCiudadExt(
            string CampoCodigo = "CodCiudad",
            string CampoDescripcion = "Ciudad",
            string CodCiudad = "",
            string Ciudad = "",
            string CampoEtiqueta = "Ciudad",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false)
        {
            // BuscarPPJs builds the search script from the code and description field names.
            // Unlike the affiliate and court searches, no filter is passed.
            ViewBag.JsBuscar = BuscarPPJs.BuscarCiudadExt(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCiudad;
            ViewBag.Descripcion = Ciudad;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.NombreAccion = Url.Action("BuscarCiudadExtDescripcion");
            return PartialView("Buscar");
        }

        /// <summary>
        /// Muestra la descripcion al obtener el foco de un codigo digitado manualmente 
        /// </summary>
        /// <param name="Codigo">Codigo a verificar</param>
        /// <returns></returns>
        [HttpPost]
        public ContentResult BuscarCiudadExtDescripcion(string Codigo)
        {
            // The description starts empty. A blank or whitespace code skips the lookup, and any
            // exception is swallowed, so both "not found" and a failure return empty content.
            string descripcion = "";
            try
            {
                ClasesGeneralesPrc claGenPp = new ClasesGeneralesPrc(Motor);
                if (!string.IsNullOrWhiteSpace(Codigo))
                    descripcion = claGenPp.ValidarCiudadExt(Codigo);
            }
            catch
            {
                descripcion = "";
            }
            return Content(descripcion);
        }

        #endregion

        #region Control BuscarAfiliado

        /// <summary>
        /// Renders the affiliate search partial. Condicion can restrict the results to one
        /// affiliate type.
        /// </summary>
        public PartialViewResult BuscarAfiliado(
            string CampoCodigo = "NumDocumento",
            string CampoDescripcion = "Afiliado",
            string NumDocumento = "",
            string Afiliado = "",
            string CampoEtiqueta = "Afiliado",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false,
            string Condicion = "")
        {
            // tipoAfiliado receives the parsed value only when TryParse succeeds, and it is read
            // only in the true branch.
            long tipoAfiliado;
            // A filter is built only when Condicion parses as a long. For example, "3" gives
            // "CODTIPOAFILIADO = 3", while "", "  " or "3a" give an empty filter.
            var filtro = !string.IsNullOrWhiteSpace(Condicion) && long.TryParse(Condicion, out tipoAfiliado)
                ? $"CODTIPOAFILIADO = {tipoAfiliado}"
                : string.Empty;

            ViewBag.JsBuscar = BuscarPPJs.BuscarAfiliado(CampoCodigo, CampoDescripcion, filtro);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = NumDocumento;
            ViewBag.Descripcion = Afiliado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.NombreAccion = Url.Action("BuscarAfiliadoDescripcion");
            return PartialView("Buscar");
        }

        /// <summary>
        /// Muestra la descripcion al obtener el foco de un codigo digitado manualmente 
        /// </summary>
        /// <param name="Codigo">Codigo a verificar</param>
        /// <returns></returns>
        [HttpPost]
        public ContentResult BuscarAfiliadoDescripcion(string Codigo)
        {
            // Like the city lookup, a blank code returns empty content without a query, and any
            // exception also yields empty content.
            string descripcion = "";
            try
            {
                ClasesGeneralesPrc claGenPp = new ClasesGeneralesPrc(Motor);
                if (!string.IsNullOrWhiteSpace(Codigo))
                    descripcion = claGenPp.ValidarAfiliado(Codigo);
            }
            catch
            {
                descripcion = "";
            }

            return Content(descripcion);
        }

        #endregion

        #region Control BuscarJuzgado

        /// <summary>
        /// Renders the court search partial. This variant filters on ESJUZGADO with a quoted text
        /// value instead of a number.
        /// </summary>
        public PartialViewResult BuscarJuzgado(
            string CampoCodigo = "CodTercero",
            string CampoDescripcion = "Tercero",
            string CodTercero = "",
            string Juzgado = "",
            string CampoEtiqueta = "Juzgado",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false,
            string Condicion = "")
        {
            // Any non-blank Condicion is wrapped in single quotes, with each embedded quote
            // doubled so the value stays inside the literal. For example, "S" gives ESJUZGADO =
            // 'S', and O'R becomes 'O''R'.
            var filtro = !string.IsNullOrWhiteSpace(Condicion)
                ? $"ESJUZGADO = '{Condicion.Replace("'", "''")}'"
                : string.Empty;

            ViewBag.JsBuscar = BuscarPPJs.BuscarJuzgado(CampoCodigo, CampoDescripcion, filtro);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodTercero;
            ViewBag.Descripcion = Juzgado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.NombreAccion = Url.Action("BuscarJuzgadoDescripcion");
            return PartialView("Buscar");
        }

        /// <summary>
        /// Muestra la descripcion al obtener el foco de un codigo digitado manualmente 
        /// </summary>
        /// <param name="Codigo">Codigo a verificar</param>
        /// <returns></returns>
        [HttpPost]
        public ContentResult BuscarJuzgadoDescripcion(string Codigo)
        {
            // A whitespace code returns empty content, and so does any exception raised by
            // ValidarJuzgado.
            string descripcion = "";
            try
            {
                ClasesGeneralesPrc claGenPrc = new ClasesGeneralesPrc(Motor);
                if (!string.IsNullOrWhiteSpace(Codigo))
                    descripcion = claGenPrc.ValidarJuzgado(Codigo);
            }
            catch
            {
                descripcion = "";
            }
            return Content(descripcion);
        }

        #endregion

        #region Cargar listas

        /// <summary>
        /// Cargar lista de direcciones
        /// </summary>
        private void CargarListaParaDireccion()
        {
            // Fills the five address-building lists in turn: prefix, suffix, orientation, road
            // type and letter. Each helper opens and disposes its own ClasesGeneralesPrc.
            CargarListaPrefijo();
            CargarListaSufijo();
            CargarListaOrientacion();
            CargarListaDirecionNomenclatura();
            CargarListaLiteral();
        }

        /// <summary>
        /// Carga la lista Dirección nomenclatura TIPOVIA
        /// </summary>
        private void CargarListaDirecionNomenclatura()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // The filter selects the TIPOVIA nomenclature group and only rows whose Activo
                // flag is 'S'. The other address lists use the same shape with a different group.
                string filtro = " GrupoNomenclatura='TIPOVIA' and Activo='S'";
                var result = clasesGeneralesPrc.CargarListaDireccionNomenclatura(filtro, false, true, false);
                // DataSourceASelectList turns the result's DataSource into select items for the
                // view.
                ViewBag.ListaDirecionNomenclatura = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista Literales principal y secundaria LETRA
        /// </summary>
        private void CargarListaLiteral()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='LETRA' and Activo='S'";
                var result = clasesGeneralesPrc.CargarListaDireccionNomenclatura(filtro, false, true, false);
                // A single list object is stored under three ViewBag keys, so the main-road,
                // secondary-road and prefix letter dropdowns share the same items.
                var listaLetra = DataSourceASelectList(result.DataSource);
                ViewBag.ListaLetraViaPrincipal = listaLetra;
                ViewBag.ListaLetraViaSecundaria = listaLetra;
                ViewBag.ListaLetraPrefijo = listaLetra;
            }
        }


        /// <summary>
        /// Carga la lista Prefijos PREFIJO
        /// </summary>
        private void CargarListaPrefijo()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='PREFIJO' and Activo='S'";
                var result = clasesGeneralesPrc.CargarListaDireccionNomenclatura(filtro, false, true, false);
                // The prefix group is stored under ListaPrefijo.
                ViewBag.ListaPrefijo = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista Sufijos SUFIJO
        /// </summary>
        private void CargarListaSufijo()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='SUFIJO' and Activo='S'";
                var result = clasesGeneralesPrc.CargarListaDireccionNomenclatura(filtro, false, true, false);
                // The SUFIJO group is stored under the key ListaLetraSufijo.
                ViewBag.ListaLetraSufijo = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista ubicación georeferenciada ORIENTACION
        /// </summary>
        private void CargarListaOrientacion()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='ORIENTACION' and Activo='S'";
                var result = clasesGeneralesPrc.CargarListaDireccionNomenclatura(filtro, false, true, false);
                // Orientation values come from the ORIENTACION group, filtered to active rows like
                // the others.
                ViewBag.ListaOrientacion = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de tipos de documentos de identidad
        /// </summary>
        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // The document-type query takes the same text and boolean arguments used for the
                // other general-class lists.
                var result = clasesGeneralesPrc.CargarListaTipoDocumento("", false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de nuevos tipos de documentos de identidad
        /// </summary>
        private void CargarListaNuevoTipoDocumento()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // This runs the same query as CargarListaTipoDocumento but stores it under
                // ListaNuevoTipoDocumento. Of the list groups, only CargarListaCambioBenef calls
                // it.
                var result = clasesGeneralesPrc.CargarListaTipoDocumento("", false, true, false);
                ViewBag.ListaNuevoTipoDocumento = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de Grupo sanguineo
        /// </summary>
        private void CargarListaGrupoSanguineo()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // Blood groups are loaded with the same flag pattern, (false, true, false), as the
                // document types.
                var result = clasesGeneralesPrc.CargarListaGrupoSanguineo("", false, true, false);
                ViewBag.ListaGrupoSanguineo = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de parentescos
        /// </summary>
        private void CargarListaParentesco()
        {
            using (var claGenPrc = new ClasesGeneralesPrc(Motor))
            {
                // This version uses the ClasesGeneralesPrc alias from EvbeLio.PP.Proceso. Both
                // parentesco helpers write ViewBag.ListaParentesco, so whichever runs last sets
                // the list.
                var result = claGenPrc.CargarListaParentesco(false, true, false);
                ViewBag.ListaParentesco = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de parentescos
        /// </summary>
        private void CargarListaParentescoFM()
        {
            using (var claGenPrc = new FM.Proceso.ClasesGeneralesPrc(Motor))
            {
                // The FM variant takes a fourth flag. The four list groups call this one, not the
                // PP version.
                var result = claGenPrc.CargarListaParentesco(false, true, false, false);
                ViewBag.ListaParentesco = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de afiliados del cotizante
        /// </summary>
        private void CargarListaAfiliado(bool activo = true, bool incluirCotizante = false)
        {
            using (var claGenPrc = new FM.Proceso.ClasesGeneralesPrc(Motor))
            {
                // activo and incluirCotizante are forwarded unchanged. CargarListas uses the
                // defaults (true, false), and CargarListasReintegro passes activo as false.
                var listaAfiliados = claGenPrc.CargarListaAfiliados(CodAfiliado, false, true, false, activo, true, incluirCotizante);
                List<SelectListItem> listaSelectAfi = new List<SelectListItem>();
                // A null or empty result leaves an empty list instead of null, so
                // ViewBag.ListaAfiliado is always set to a list.
                if (listaAfiliados != null && listaAfiliados.Any())
                {
                    foreach (var aff in listaAfiliados)
                    {
                        // Each item uses the affiliate's document number as its value, not an
                        // internal code, with the full name as the text.
                        var item = new SelectListItem
                        {
                            Value = aff.NumeroDocumento,
                            Text = aff.NombreCompleto,
                        };
                        listaSelectAfi.Add(item);
                    }
                }
                ViewBag.ListaAfiliado = listaSelectAfi;
            }
        }

        /// <summary>
        /// Cargar la lista de sexo
        /// </summary>
        private void CargarListaSexo()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // Sex options use the flags (false, true, false). The disability lists below pass
                // all three flags as false.
                var result = clasesGeneralesPrc.CargarListaSexo(false, true, false);
                ViewBag.ListaSexo = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de estados civiles
        /// </summary>
        private void CargarListaEstadoCivil()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var result = clasesGeneralesPrc.CargarListaEstadoCivil(false, true, false);
                ViewBag.ListaEstadoCivil = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de tipos de discapacidad
        /// </summary>
        private void CargarListaTipoDiscapacidad()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // The disability-type list passes false for all three flags, unlike the sex and
                // marital-status lists.
                var result = clasesGeneralesPrc.CargarListaTipoDiscapacidad(false, false, false);
                ViewBag.ListaTipoDiscapacidad = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de tipos de grados de discapacidad
        /// </summary>
        private void CargarListaGradoDiscapacidad()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // The disability-grade list uses the same all-false flags as the disability-type
                // list.
                var result = clasesGeneralesPrc.CargarListaGradoDiscapacidad(false, false, false);
                ViewBag.ListaGradoDiscapacidad = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de tipo de afiliado
        /// </summary>
        private void CargarListaTipoAfiliado()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // The affiliate-type list is loaded only by the CambioTipoAfiliacion actions and
                // by Consultar.
                var result = clasesGeneralesPrc.CargarListaTipoAfiliado(false, true, false, false);
                ViewBag.ListaTipoAfiliado = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Obtiene el valor de una configuración del sistema
        /// </summary>
        private void ObtenerConfig()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // Whatever GetConfig returns goes into ViewBag.ObtenerConfig. Of the list groups,
                // only CargarListas calls this helper.
                ViewBag.ObtenerConfig = clasesGeneralesPrc.GetConfig();
            }
        }

        /// <summary>
        /// Carga las listas generales usadas dentro de las novedades
        /// </summary>
        private void CargarListas()
        {
            // This is the general list set used by most forms. Each call opens its own Prc and
            // queries separately, so one form load runs about a dozen lookups before the novedad
            // data is read.
            CargarListaTipoDocumento();
            CargarListaGrupoSanguineo();
            CargarListaParentescoFM();
            CargarListaAfiliado();
            CargarListaParaDireccion();
            CargarListaTipoFallo();
            CargarMotivoRetiroLista();
            CargarListaMotivoRechazo();
            ObtenerConfig();
        }

        /// <summary>
        /// The reintegro set loads the affiliate list with activo false and leaves out the
        /// retirement reasons and the configuration value.
        /// </summary>
        private void CargarListasReintegro()
        {
            CargarListaTipoDocumento();
            CargarListaGrupoSanguineo();
            CargarListaParentescoFM();
            CargarListaAfiliado(false);
            CargarListaParaDireccion();
            CargarListaTipoFallo();
            CargarListaMotivoRechazo();
        }

        /// <summary>
        /// The beneficiary-change set replaces CargarListaAfiliado with the combined list and adds
        /// the new document-type list.
        /// </summary>
        private void CargarListaCambioBenef()
        {
            CargarListaTipoDocumento();
            CargarListaGrupoSanguineo();
            CargarListaParentescoFM();
            CArgarlistaAfiliadosCambioBene();
            CargarListaParaDireccion();
            CargarListaTipoFallo();
            CargarMotivoRetiroLista();
            CargarListaMotivoRechazo();
            CargarListaNuevoTipoDocumento();
        }

        /// <summary>
        /// The termination set uses the affiliate list that begins with a "(Seleccionar)" entry,
        /// and otherwise matches CargarListas without the configuration value.
        /// </summary>
        private void CargarListasTerminacion()
        {
            CargarListaTipoDocumento();
            CargarListaGrupoSanguineo();
            CargarListaParentescoFM();
            CargarListaAfiliadoTerminacion();
            CargarListaParaDireccion();
            CargarListaTipoFallo();
            CargarMotivoRetiroLista();
            CargarListaMotivoRechazo();
        }

        /// <summary>
        /// Builds ListaAfiliado from two queries on CodAfiliado. They differ in the third argument
        /// and in the fifth, which is the same position that CargarListaAfiliado fills with activo
        /// (true first, then false).
        /// </summary>
        private void CArgarlistaAfiliadosCambioBene()
        {
            using (var claGenPrc = new FM.Proceso.ClasesGeneralesPrc(Motor))
            {
                var listaAfiliados = claGenPrc.CargarListaAfiliados(CodAfiliado, false, true, false, true, true, false);
                var listaAfiliadosIn = claGenPrc.CargarListaAfiliados(CodAfiliado, false, false, false, false, true, false);
                // The second result is appended when it is not null. Entries are concatenated
                // without removing repeats, so the order is the first query's rows, then the
                // second's.
                if (listaAfiliadosIn != null)
                    listaAfiliados.AddRange(listaAfiliadosIn);
                List<SelectListItem> listaSelectAfi = new List<SelectListItem>();
                if (listaAfiliados != null && listaAfiliados.Any())
                {
                    foreach (var aff in listaAfiliados)
                    {
                        var item = new SelectListItem
                        {
                            Value = aff.NumeroDocumento,
                            Text = aff.NombreCompleto,
                        };
                        // Items are mapped the same way as in CargarListaAfiliado: document number
                        // as value, full name as text.
                        listaSelectAfi.Add(item);
                    }
                }
                ViewBag.ListaAfiliado = listaSelectAfi;
            }
        }

        #endregion Cargar listas

        #region Validar Nombres

        /// <summary>
        /// Returns JSON with resultado 1 and the name when one is found. A null, empty or
        /// whitespace name gives resultado 0 with a fixed message. Any exception also gives
        /// resultado 0, with the exception message. Because this is a POST action, no AllowGet is
        /// needed.
        /// </summary>
        [HttpPost]
        public JsonResult TraerNombreAfiliado(string numDoc, decimal codTipoDoc)
        {
            try
            {
                using (var afip = new FM.Proceso.AfiliadoPrc(Motor))
                {
                    // Note that the arguments go in as (codTipoDoc, numDoc), the reverse of this
                    // action's parameter order.
                    var result = afip.TraerNombreAfiliado(codTipoDoc, numDoc);

                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        return Json(new { resultado = 1, nombre = result });
                    }
                    else
                        return Json(new { resultado = 0, mensaje = "No se encuentra el cotizante con la información ingresada" });
                }
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, mensaje = ex.Message });
            }
        }

        #endregion Validar Nombres


        #region Cargar listas reutilizables
        /// <summary>
        /// carga listas tipo de fallo
        /// </summary>
        /// <returns></returns>
        private void CargarListaTipoFallo()
        {
            using (var claGenPrc = new ClasesGeneralesPrc(Motor))
            {
                // The tipo de fallo list is part of every list group.
                var result = claGenPrc.CargarListaTipoFallo(false, true, false);
                ViewBag.ListaTipoFallo = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// carga lista motivo de retiro
        /// </summary>
        /// <returns></returns>
        private void CargarMotivoRetiroLista()
        {
            using (var claGenPrc = new ClasesGeneralesPrc(Motor))
            {
                // The first query, with null as the last argument, fills the dropdown. The second,
                // with true, returns only the reasons whose values are collected below.
                var result = claGenPrc.CargarMotivoRetiroLista(false, true, false, null);
                ViewBag.MotivoRetiroLista = DataSourceASelectList(result.DataSource);

                var resultFecha = claGenPrc.CargarMotivoRetiroLista(false, false, false, true);
                var datosFecha = DataSourceASelectList(resultFecha.DataSource);
                //Asigna el tipo de fecha requerido FechaFinalizacion
                ViewBag.MotivoRetiroEsFechaEfectivaRetiroActual = "";
                //Asigna la fecha para etique de la fecha correspondiente
                ViewBag.FechaActual = DateTime.Now.ToShortDateString();
                //Asigna los motivos de retiro con tipo de fecha requerido por la configuración
                if (datosFecha != null && datosFecha.Any())
                {
                    // The values of the second query are joined with commas. For example, values
                    // "2" and "5" give "2,5"; with no rows, the ViewBag value stays the empty
                    // string set above.
                    ViewBag.MotivoRetiroEsFechaEfectivaRetiroActual = String.Join(",", datosFecha.Select(x => x.Value));
                }
            }
        }


        /// <summary>
        /// Carga la lista de los motivos de rechazo disponibles para los controles inconsistencias
        /// </summary>
        private void CargarListaMotivoRechazo()
        {
            using (var claGenPrc = new ClasesGeneralesPrc(Motor))
            {
                // Rejection reasons use the flags (false, false, true), a pattern used only here.
                var result = claGenPrc.CargarListaMotivoRechazo(false, false, true);
                ViewBag.ListaMotivoRechazo = DataSourceASelectList(result.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de afiliados de terminacion laboral
        /// </summary>
        private void CargarListaAfiliadoTerminacion()
        {
            using (var claGenPrc = new FM.Proceso.ClasesGeneralesPrc(Motor))
            {
                // The single-argument CargarListaAfiliados overload is used, with no activo or
                // cotizante options.
                var listaAfiliados = claGenPrc.CargarListaAfiliados(CodAfiliado);
                List<SelectListItem> listaSelectAfi = new List<SelectListItem>();
                // The "(Seleccionar)" placeholder with an empty value is added only when at least
                // one affiliate exists, so an empty result leaves a list with no placeholder.
                if (listaAfiliados != null && listaAfiliados.Any())
                {
                    var itemN = new SelectListItem
                    {
                        Value = "",
                        Text = "(Seleccionar)",
                    };
                    listaSelectAfi.Add(itemN);

                    foreach (var aff in listaAfiliados)
                    {
                        var item = new SelectListItem
                        {
                            Value = aff.NumeroDocumento,
                            Text = aff.NombreCompleto,
                        };
                        listaSelectAfi.Add(item);
                    }
                }
                ViewBag.ListaAfiliado = listaSelectAfi;
            }
        }

        #endregion

        #region validar en registraduria

        /// <summary>
        /// Reads the RNEC_AFILIACION setting with "N" as the default. resultado is 1 only when the
        /// value is exactly "S", and 0 for anything else. AllowGet is required for MVC to return
        /// JSON to a GET request.
        /// </summary>
        [HttpGet]
        public JsonResult ValidarConfiguracionRegistraduria()
        {
            bool activo = Motor.LeerConfiguracion2("RNEC_AFILIACION", "N") == "S";

            if (activo)
                return Json(new { resultado = 1 }, JsonRequestBehavior.AllowGet);
            else
                return Json(new { resultado = 0 }, JsonRequestBehavior.AllowGet);


        }

        /// <summary>
        /// Looks up a document number. Result codes: 1 means success with data; 0 means an
        /// HttpRequestException, an ApplicationException that has an inner exception, or any other
        /// error; 2 means an ApplicationException without an inner exception, sent together with
        /// the response object.
        /// </summary>
        [HttpGet]
        public JsonResult ConsultarCedulaRegistraduria(string numeroDocumento)
        {
            // response is created before the try so that the resultado 2 branch can return it. It
            // holds the lookup result when ValidacionRespuesta throws, or the initial empty object
            // when the lookup itself throws.
            HG.Modelo.RespuestaRegistraduria_M response = new HG.Modelo.RespuestaRegistraduria_M();

            try
            {
                using (EVROLIN.HG.Proceso.RegistraduriaServicioPrc registraduriaPrc = new EVROLIN.HG.Proceso.RegistraduriaServicioPrc(Motor))
                {
                    response = registraduriaPrc.ConsultaRegistraduriaIndividual(numeroDocumento, false, true);

                    // Validation runs after the lookup and can throw. Its exceptions are sorted
                    // into result codes by the catch clauses below.
                    registraduriaPrc.ValidacionRespuesta(response, true);

                    return Json(new { resultado = 1, data = response, mensaje = "" }, JsonRequestBehavior.AllowGet);

                }
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                return Json(new { resultado = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (ApplicationException ex)
            {
                // A non-null InnerException sends resultado 0 with no data. Without one, resultado
                // 2 is returned together with whatever response holds.
                if (ex.InnerException != null)
                    return Json(new { resultado = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
                else
                    return Json(new { resultado = 2, mensaje = ex.Message, data = response }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }

        }

        #endregion

        #endregion PROCESO NOVEDAD



    }
}
