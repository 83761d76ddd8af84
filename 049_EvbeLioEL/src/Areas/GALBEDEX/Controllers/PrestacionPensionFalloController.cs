using AjaxControlToolkit;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.VT.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

using EvbeLio.PE.Web.Controllers;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using TipoOTXTipoTramite_MPE = FendaNo.Modelo.PE.TipoOTXTipoTramite_MPE;
using TipoTramiteOT_MPE = FendaNo.Modelo.PE.TipoTramiteOT_MPE;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// Controller for pension fallo requests. It handles creating and filtering them, the process
    /// page, desisting, viewing or editing the request, beneficiaries, and contributed times. Views
    /// get their dropdowns through ViewBag, so each action loads its lists before rendering.
    /// </summary>
    public class PrestacionPensionFalloController : PrestacionPensionBaseController
    {
        /// <summary>
        /// Accion Get que invoca la vista Crear
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Crear()
        {
            // Created before the try so the view always gets a model, even when loading the lists
            // fails.
            var crearViewModel = new CrearFalloViewModel();
            try
            {
                CargarListaTipoPrestacionPadre();

                crearViewModel.CodEmpleado = CodEmpleado;
                crearViewModel.CodEntidad = CodEntidad;
            }
            catch (System.ApplicationException appEx)
            {
                // Business rule failures arrive as ApplicationException and are shown through
                // Mensajes. Any other exception is passed to MostrarMensajes as it is.
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(crearViewModel);
        }

        /// <summary>
        /// Accion Post que invoca la vista Crear
        /// </summary>
        /// <param name="crearViewModel"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Crear(CrearFalloViewModel crearViewModel)
        {
            decimal codPrestacion;
            try
            {
                // Lists are loaded before any check, so the form that is shown again after a
                // failed check still has its dropdowns.
                CargarListaTipoPrestacionPadre();

                // Parent type 17 skips the certificate check. Every other parent type needs
                // ValidarCertificado to return a code, otherwise the request is stopped before
                // anything is created.
                if (crearViewModel.CodTipoPrestacionPadre != 17)
                {
                    using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                    {
                        //Los tramites Invalidez deberán tener en cuenta la anterior
                        //historia laboral y salarial de pensiones 
                        decimal? codHl = prestacionOTPrc.ValidarCertificado(crearViewModel.CodEmpleado, crearViewModel.CodTipoPrestacion, crearViewModel.CodTipoTramite);

                        if (codHl == null)
                        {
                            // Thrown as ApplicationException so the catch below adds the text to
                            // Mensajes and shows it on the same form.
                            throw new System.ApplicationException(string.Format("Para realizar la solicitud de fallo en pensión, debe contar con el certificado de historia laboral y salarial de pensiones."));
                        }
                    }
                }

                using (PrestacionPensionFalloPrc prestacionPensionFalloPrc = new PrestacionPensionFalloPrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = ObtenerUsuarioExterno();
                    codPrestacion = prestacionPensionFalloPrc.CrearProcesoPrestacion(crearViewModel, usuarioExterno);

                    // Redirecting after the save means a page refresh does not post the form
                    // again. This one is a permanent (301) redirect carrying the new code.
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion });
                }

            }
            catch (System.ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Reached only after an exception was caught. The posted model is shown again next to
            // the messages.
            return View(crearViewModel);
        }

        /// <summary>
        /// Accion Get que invoca la vista Filtro
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            var filtroViewModel = new FiltroFalloViewModel();
            try
            {
                CargarListaTipoPrestacionPadre();

                filtroViewModel.CodEmpleado = CodEmpleado;
            }
            catch (System.ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(filtroViewModel);
        }

        /// <summary>
        /// Accion Post que invoca la vista Filtro, se obtienen los resultados del filtrado
        /// </summary>
        /// <param name="procesoPrestacionFiltro"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Filtro(FiltroFalloViewModel procesoPrestacionFiltro)
        {
            try
            {
                CargarListaTipoPrestacionPadre();
                using (PrestacionPensionFalloPrc prestacionPensionFalloPrc = new PrestacionPensionFalloPrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = ObtenerUsuarioExterno();

                    procesoPrestacionFiltro = prestacionPensionFalloPrc.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro, usuarioExterno);
                }
            }
            catch (System.ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoPrestacionFiltro);
        }

        /// <summary>
        /// Accion Json que se invoca vi Jquery para retorna la lista de TipoPrestacion asociado a al TipoPrestacionPadre
        /// </summary>
        /// <param name="codTipoPrestacionPadre"></param>
        /// <returns></returns>
        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            CargarListaTipoPrestacion(codTipoPrestacionPadre);
            // AllowGet is needed because the script asks for the list by GET. The list is read
            // from the ViewBag that the line above fills.
            return Json(ViewBag.ListaTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Accion Json que se invoca vi Jquery para retorna la lista de TipoTramite asociado a al TipoPrestacion
        /// </summary>
        /// <param name="codTipoPrestacion"></param>
        /// <returns></returns>
        public ActionResult FiltrarTipoTramite(decimal codTipoPrestacion)
        {
            CargarListaTipoTramite(codTipoPrestacion);
            return Json(ViewBag.ListaTipoTramite, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Accion Get que invoca la vista ProcesoPrestacion, esta es una vista maestro de las demas vistas del proceso de la prestacion economica
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacion)
        {
            //Quitamos esta Id de los Mensajes para que se puedan ver en la consulta
            TempData.Remove("VALIDACION_MENSAJES");

            //Variable que permite guardar un Objeto
            var procesoPesionFalloViewModel = new ProcesoFalloViewModel();
            try
            {
                procesoPesionFalloViewModel.CodPrestacion = codPrestacion;
                using (PrestacionPensionFalloPrc prestacionPensionFalloPrc = new PrestacionPensionFalloPrc(Motor))
                {
                    // CodPrestacion is set first as the input, and the model is replaced by what
                    // CargarProcesoFallo returns. On failure the view gets a model holding only
                    // CodPrestacion.
                    procesoPesionFalloViewModel = prestacionPensionFalloPrc.CargarProcesoFallo(procesoPesionFalloViewModel);
                }
            }
            catch (System.ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoPesionFalloViewModel);
        }

        /// <summary>
        /// Accion Get que invoca la vista Desistir
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Desistir(decimal codPrestacion)
        {
            //Variable que guarda el objeto del ViewModel
            DesistirFalloViewModel desistirFalloViewModel = new DesistirFalloViewModel();
            try
            {
                CargarListaMotivoDesistimiento(true);

                //Terminamos el llenado de el objeto de la Desistencia
                using (PrestacionPensionFalloPrc prestacionPensionFalloPrc = new PrestacionPensionFalloPrc(Motor))
                {
                    // If loading fails, the view gets the empty model created above.
                    desistirFalloViewModel = prestacionPensionFalloPrc.CargarDesistir(codPrestacion);
                }
            }
            catch (System.ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            //Retornanos a la vista con la informacion cargada
            return View(desistirFalloViewModel);
        }

        /// <summary>
        /// Accion Post que invoca la vista Desistir, esta guarda los datos de desistencia en la BD
        /// </summary>
        /// <param name="desistirModelo"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Desistir(DesistirFalloViewModel desistirModelo)
        {
            try
            {
                CargarListaMotivoDesistimiento(true);

                using (PrestacionPensionFalloPrc prestacionPensionFalloPrc = new PrestacionPensionFalloPrc(Motor))
                {
                    prestacionPensionFalloPrc.Desistir(desistirModelo, "");

                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = desistirModelo.CodPrestacion });
                }
            }
            catch (System.ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(desistirModelo);
        }

        /// <summary>
        /// Accion Get que invoca la vista Solicitud en modo Editar
        /// </summary>
        /// <param name="codProceso"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult SolicitudFallo(decimal codProceso)
        {
            // OP carries the encrypted text "EDITAR". Solicitud re-encrypts the same text and
            // compares, so edit mode only works while Encriptar returns the same output for the
            // same input.
            var OP = Motor.Seguridad.Encriptar("EDITAR");
            return RedirectToAction("Solicitud", new { codProceso, OP });
        }

        /// <summary>
        /// Accion Get que invoca la vista Solicitud
        /// </summary>
        /// <param name="codProceso"></param>
        /// <param name="OP"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Solicitud(decimal codProceso, string OP)
        {
            //Variable que contiene la instancia del modelo ViewModel
            SolicitudFalloViewModel pensionSolicitud = new SolicitudFalloViewModel();
            try
            {
                using (PrestacionPensionFalloPrc prestacionPenFallo = new PrestacionPensionFalloPrc(Motor))
                {
                    //Cargamos las Listas del Formulario
                    CargarListas();

                    //AQUI DEBEMOS RECARGAR EL ENCABEZADO A ACTUALIZAR
                    var usuarioExterno = ObtenerUsuarioExterno();
                    using (PrestacionInfoPrc prestacionInfoPrc = new PrestacionInfoPrc(Motor))
                    {
                        // Runs before CargarSolicitud so the header shown with the request
                        // reflects the current process.
                        prestacionInfoPrc.RecargarPrestacionInfoXCodProcesoOT(codProceso);
                    }

                    //Cargamos los Datos en el Formulario
                    pensionSolicitud = prestacionPenFallo.CargarSolicitud(codProceso, usuarioExterno);
                    // Motives depend on the three codes of the loaded request, so this must run
                    // after CargarSolicitud.
                    CargarListaMotivo(pensionSolicitud.CodTipoPrestacionPadre, pensionSolicitud.CodTipoPrestacion, pensionSolicitud.CodTipoTramite);

                    //Validamos la variable OP para determinar si es 
                    //en modo Edicion o Solo consultar la solicitud
                    pensionSolicitud.EsEditar = (Motor.Seguridad.Encriptar("EDITAR") == OP);
                }
            }
            catch (System.ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            //Retornamos a la Vista Solicitud con el Objeto del ViewModel
            return View(pensionSolicitud);
        }

        /// <summary>
        /// Accion Post que invoca la vista Solicitud, esta guarda la informacion modificada de la Solicitud 
        /// </summary>
        /// <param name="solicitud"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Solicitud(SolicitudFalloViewModel solicitud)
        {
            try
            {
                CargarListas();
                // Motives are rebuilt from the posted codes, so a form shown again after a failed
                // save offers the same options.
                CargarListaMotivo(solicitud.CodTipoPrestacionPadre, solicitud.CodTipoPrestacion, solicitud.CodTipoTramite);
                using (PrestacionPensionFalloPrc prestacionPenFallo = new PrestacionPensionFalloPrc(Motor))
                {
                    prestacionPenFallo.GuardarSolicitud(solicitud);

                    // This save uses an ordinary redirect, not the permanent one used after Crear
                    // and Desistir.
                    return RedirectToAction("ProcesoPrestacion", new { codPrestacion = solicitud.CodPrestacion });
                }
            }
            catch (System.ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(solicitud);
        }

        /// <summary>
        /// Esta acción consulta la última solicitud registrada en la bandeja
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacion)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                var listaProcesoPrestacion = prestacionOTPrc.SeleccionarProcesoPrestacion(codPrestacion);
                // Takes the highest CODPROCESOPRESTACION, so codes 5, 12 and 9 give 12. With an
                // empty list LastOrDefault returns null and reading its code throws, and this
                // action has no catch.
                decimal codProceso = listaProcesoPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;
                var OP = Motor.Seguridad.Encriptar("CONSULTAR");
                return RedirectToAction("Solicitud", new { codProceso, OP });
            }
        }

        #region Validacion

        /// <summary>
        /// Accion Json que valida si se cumplen los requisitos para terminar la solicitud
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public JsonResult ValidarSolicitud(decimal codPrestacion)
        {
            try
            {
                using (PrestacionPensionFalloPrc prestacionPenFallo = new PrestacionPensionFalloPrc(Motor))
                {
                    prestacionPenFallo.ValidarSolicitud(codPrestacion);
                }

                // In these JSON replies error = 1 means success and error = 0 means failure with
                // Mensaje. The client script must read the flags this way.
                return Json(new { error = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Every exception type is caught here, so the message of any failure, not only
                // business rules, is sent to the client.
                return Json(new { error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion Validacion

        #region Listas

        /// <summary>
        /// Metodo que carga las listas del Formulario de la Solicitud
        /// </summary>
        private void CargarListas()
        {
            //Quitamos esta Id de los Mensajes para que se puedan ver en la consulta
            TempData.Remove("VALIDACION_MENSAJES");

            CargarListaParentesco();
            CargarListaTipoCuenta(true);
            CargarListaBanco(true);

            CargarListaTipoFallo(true);
            CargarListaTipoDocumento(true);
            CargarListaInstancia(true);
        }

        /// <summary>
        /// Este método carga la lista de TipoPrestacionPadre filtrados por los tipos configurados para los fallos
        /// </summary>
        private void CargarListaTipoPrestacionPadre()
        {
            // TIPTRAPADFAL is read as a comma-separated list of codes. An empty entry, such as
            // from a trailing comma in "2,", makes decimal.Parse throw FormatException, and the
            // calling action then shows it as a general error.
            decimal[] tipoTram = Motor.LeerConfiguracion2("TIPTRAPADFAL", "2").Split(new char[] { ',' }).Select(decimal.Parse).ToArray();

            IEnumerable<TipoPrestacionOT_MPE> datasource = Enumerable.Empty<TipoPrestacionOT_MPE>();

            //Obtenemos el filtro de la pantalla de cada rol.
            if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
            {
                // The session value must be stored as EnumMotivoAcceso, because unboxing any other
                // type throws InvalidCastException. A missing value also throws, since it cannot
                // be unboxed to an enum.
                var motivoAccesoUE = (decimal)(EnumMotivoAcceso)Session["MovitoAcceso"];
                // Access reason 8 is filtered as if it were 1, so users with either reason see the
                // same parent types. Other values are matched as they are.
                motivoAccesoUE = motivoAccesoUE == 8 ? 1 : motivoAccesoUE;
                // External users match the configured codes against the row's parent code, with a
                // null parent compared as 0. They see only rows for their access reason, sorted by
                // name.
                datasource = CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2 && x.CODMOTIVOACCESOUE == motivoAccesoUE && tipoTram.Contains(x.CODTIPOPRESTACIONPADRE ?? 0)).OrderBy(o => o.TIPOPRESTACION);
            }
            else
            {
                // All other users match the configured codes against the row's own
                // CODTIPOPRESTACION, with no access reason filter.
                datasource = CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2 && tipoTram.Contains(x.CODTIPOPRESTACION)).OrderBy(o => o.TIPOPRESTACION);
            }

            ViewBag.ListaTipoPrestacionPadre = CargarSelectList(datasource, "CODTIPOPRESTACION", "TIPOPRESTACION", true);
        }

        /// <summary>
        /// Carga el listado solicitado para el campo CodTipoPrestacion
        /// </summary>
        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            IEnumerable<TipoPrestacionOT_MPE> datasource = Enumerable.Empty<TipoPrestacionOT_MPE>();
            var esUsuarioExterno = Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"];

            // Prestacion codes listed in TIPOPRESTOT are excluded from the child list whatever the
            // parent.
            var filtroTipoPrestacion = Motor.LeerConfiguracion2("TIPOPRESTOT", "0").Split(new char[] { ',' }).Select(decimal.Parse).ToList();

            datasource = CargarListaPE<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre && !filtroTipoPrestacion.Contains(x.CODTIPOPRESTACION));

            ViewBag.ListaTipoPrestacion = CargarSelectList(datasource, "CODTIPOPRESTACION", "TIPOPRESTACION", true);
        }

        /// <summary>
        /// Carga el listado solicitado para el campo CodTipoTramite.
        /// </summary>
        private void CargarListaTipoTramite(decimal codTipoPrestacion)
        {
            var filtroInvalidez = new { codTipoPrestacion };
            var tipoTram = Motor.LeerConfiguracion2("TIPOTRAMFAL", "1").Split(new char[] { ',' }).Select(decimal.Parse).ToArray();

            //Filtramos de la tabla TipoOTXTipoTramite el que coincida con el CodTipoTramite
            //Luego se carga el tipo tramite para validar si se permite o no HL
            var listTipoTramite = CargarListaPE<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == filtroInvalidez.codTipoPrestacion && x.HABILITARHL != "N" && tipoTram.Contains(x.CODTIPOTRAMITE));

            var listId = listTipoTramite.Select(c => c.CODTIPOTRAMITE).ToList();

            //Filtramos por ID de tipo tramite 
            var listTramite = CargarListaPE<TipoTramiteOT_MPE>(x => listId.Contains(x.CODTIPOTRAMITE));

            ViewBag.ListaTipoTramite = CargarSelectList(listTramite, "CODTIPOTRAMITE", "TIPOTRAMITE", true);
        }

        /// <summary>
        /// Carga el listado solicitado para el campo CodMotivo
        /// </summary>
        private void CargarListaMotivoDesistimiento(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsListaDesistimiento = clasesGeneralesPrc.CargarListaMotivoDesistimiento(false, agregarItemSeleccionar);
                ViewBag.ListaMotivoDesistimiento = DataSourceASelectList(lsListaDesistimiento.DataSource);
            }
        }

        /// <summary>
        /// Carga el listado solicitado para el campo CodMotivo
        /// </summary>
        private void CargarListaMotivo(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var filtroCuentaPensionados = new { codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite };

            var datasource = CargarListaPE<PrestacionOTMotivo_VPE>(
                x => x.CODTIPOPRESTACIONPADRE == filtroCuentaPensionados.codTipoPrestacionPadre &&
                    x.CODTIPOPRESTACION == filtroCuentaPensionados.codTipoPrestacion &&
                    x.CODTIPOTRAMITE == filtroCuentaPensionados.codTipoTramite);

            ViewBag.ListaMotivo = CargarSelectList(datasource, "CODMOTIVO", "MOTIVO", true);
        }

        /// <summary>
        /// Carga el listado solicitado para el campo CodParentesco
        /// </summary>
        private void CargarListaParentesco()
        {
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                //Filtro para quitar los parentescos que no se contemplen en fallos de pensiones.
                var listaNo = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PREOT_NOPARENTESCO", "13,14");
                var pre = CargarListaPE<ParentescoRepresentante_MPE>().ToList();
                ViewBag.ListaParentesco = CargarSelectList(pre, "CODPARENTESCO", "PARENTESCO", true);

                // Applied after ListaParentesco is built, so that list keeps every parentesco.
                // Only the beneficiary list drops the codes from PREOT_NOPARENTESCO, which are 13
                // and 14 when passed in as shown.
                pre = pre.FindAll(x => !listaNo.Contains(x.CODPARENTESCO));
                ViewBag.ListaParentescoBen = CargarSelectList(pre, "CODPARENTESCO", "PARENTESCO", true);
            }
        }

        /// <summary>
        /// Carga el listado solicitado para el campo CodTipoCuenta.
        /// </summary>
        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsListaTipoCuenta = clasesGeneralesPrc.CargarListaTipoCuenta(false, agregarItemSeleccionar);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(lsListaTipoCuenta.DataSource);
            }
        }

        /// <summary>
        /// Carga el listado solicitado para el campo CodBanco
        /// </summary>
        private void CargarListaBanco(bool agregarItemSeleccionar = false)
        {
            // Code 0 is left out of the bank list.
            var lsListaBanco = CargarListaPE<Banco_MPE>(x => x.CODBANCO != 0);
            ViewBag.ListaBanco = CargarSelectList(lsListaBanco, "CODBANCO", "BANCO", true);
        }

        /// <summary>
        /// Carga el listado de Causa de Vinculación (TipoFallo) para la viewbag
        /// </summary>
        private void CargarListaTipoFallo(bool agregarItemSeleccionar = false)
        {
            // Code 0 is left out, and the list is sorted by code, not by name.
            var lsListaTipoFallo = CargarListaPE<TipoOTFallo_MPE>(x => x.CODTIPOFALLO != 0).OrderBy(x => x.CODTIPOFALLO);
            ViewBag.ListaTipoFallo = CargarSelectList(lsListaTipoFallo, "CODTIPOFALLO", "TIPOFALLO", true);
        }

        /// <summary>
        /// Carga el listado de TipoInstancia
        /// </summary>
        private void CargarListaInstancia(bool agregarItemSeleccionar = false)
        {
            // Code 0 is left out, and the list is sorted by code.
            var lsListaInstancia = CargarListaPE<TipoInstanciaOT_MPE>(x => x.CODTIPOINSTANCIA != 0).OrderBy(x => x.CODTIPOINSTANCIA);
            ViewBag.ListaInstancia = CargarSelectList(lsListaInstancia, "CODTIPOINSTANCIA", "TIPOINSTANCIA", true);
        }

        /// <summary>
        /// Carga el listado solicitado para el campo CodTipoDocumento filtrados por el codigo en la configurancion
        /// de la llave PREPENTIPDOC
        /// </summary>
        private void CargarListaTipoDocumento(bool agregarItemSeleccionar = false)
        {
            //Cargamos la llave para ver cuales TipoDocumento se cargaran en esta lista.
            var filtroBeneficiario = EvbeLio.PE.Proceso.PrestacionPensionPrc.ConfiguracionPrestacionPension(Motor,
                "PREPENTIPDOC",
                "1");

            //Cargamos la lista con el filtro configurado
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // Only the document types allowed by PREPENTIPDOC are offered in the request form.
                var lsListaTipoDocumento = clasesGeneralesPrc.CargarListaTipoDocumento(filtroBeneficiario, false, agregarItemSeleccionar);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsListaTipoDocumento.DataSource);
            }
        }

        /// <summary>
        /// Carga el listado solicitado para el campo CodTipoDocumento
        /// </summary>
        private void CargarListaTipoDocumentoTodos(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsListaTipoDocumento = clasesGeneralesPrc.CargarListaTipoDocumento(false, agregarItemSeleccionar);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsListaTipoDocumento.DataSource);
            }
        }

        /// <summary>
        /// Carga el listado solicitado para la Ciudad de Nacimiento del Beneficiario
        /// </summary>
        private void CargarListaCiudad()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsListaCiudad = clasesGeneralesPrc.CargarListaCiudadColombia(false, true);
                ViewBag.ListaCiudad = DataSourceASelectList(lsListaCiudad.DataSource);
            }
        }

        #endregion Listas

        #region Calculo Edad

        /// <summary>
        /// Calcula la edad y la fecha probable de muerte a partir de la fecha de nacimiento
        /// </summary>
        /// <param name="fechaNacimiento"></param>
        /// <returns></returns>
        public JsonResult CalcularEdad(string fechaNacimiento)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    string fecMuerteBeneficiario;
                    var edadBeneficiario = prestacionEconomicaPrc.CalcularEdad(fechaNacimiento, out fecMuerteBeneficiario);

                    // Returns the age and the probable death date as computed by the process,
                    // using the same error flag rules as the other JSON actions.
                    return Json(new { error = 1, Edad = edadBeneficiario, FechaMuerteProbable = fecMuerteBeneficiario }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion Calculo Edad

        #region Beneficiarios

        /// <summary>
        /// Accion que carga el modal para agregar un benefciario.
        /// </summary>
        /// <returns></returns>
        public ActionResult AdicionarBeneficiario()
        {
            var pensionBeneficiario = new PrestacionOTBeneficiario();

            // The beneficiary form uses the full document type list, not the one filtered by
            // PREPENTIPDOC.
            CargarListaTipoDocumentoTodos(true);
            CargarListaParentesco();
            CargarListaBanco(true);
            CargarListaTipoCuenta(true);
            CargarListaCiudad();
            return PartialView("_Beneficiario", pensionBeneficiario);
        }

        /// <summary>
        /// Accion que carga la sección Beneficiario de ProcesoPrestacion.
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public ActionResult CargarBeneficiarios(decimal codPrestacion)
        {
            List<PrestacionOTBeneficiario_M> lsListaBeneficiario = new List<PrestacionOTBeneficiario_M>();
            try
            {
                using (PrestacionPensionFalloPrc prestacionPensionFalloPrc = new PrestacionPensionFalloPrc(Motor))
                {
                    //Necesitamos Cargar estas listas para activar las consultas del lambda y presentar la informacion registrada
                    CargarListaTipoDocumentoTodos(true);
                    CargarListaParentesco();
                    CargarListaBanco(true);
                    CargarListaTipoCuenta(true);
                    CargarListaCiudad();

                    lsListaBeneficiario = prestacionPensionFalloPrc.CargarBeneficiarios(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                // Errors are not rethrown. The partial renders an empty list with this message.
                ViewBag.MensajeError = string.Format("Error cargando los beneficiarios: {0}", ex.Message);
            }
            return PartialView("_ListaBeneficiario", lsListaBeneficiario);
        }

        /// <summary>
        /// Accion Post que invoca  la vista ProcesoPrestacion  Beneficiarios, este guarda
        /// </summary>
        /// <param name="pensionBeneficiario"></param>
        /// <param name="strPorcentajeInavlidez"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult GuardarBeneficiario(PrestacionOTBeneficiario pensionBeneficiario, string strPorcentajeInavlidez)
        {
            try
            {
                using (PrestacionPensionFalloPrc prestacionPensionFalloPrc = new PrestacionPensionFalloPrc(Motor))
                {
                    if (!String.IsNullOrEmpty(strPorcentajeInavlidez))
                        pensionBeneficiario.PORCENTAJEINVALIDEZ = Decimal.Parse(strPorcentajeInavlidez, System.Globalization.CultureInfo.InvariantCulture);
                    prestacionPensionFalloPrc.GuardarBeneficiario(pensionBeneficiario);
                }
                // No AllowGet here because the action only accepts POST.
                return Json(new { error = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { error = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Accion Json que se invoca vi Jquery, este elimina el beneficiario por el codigo ingresado
        /// </summary>
        /// <param name="codBeneficiario"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult EliminarBeneficiario(decimal codBeneficiario)
        {
            try
            {
                using (PrestacionPensionFalloPrc prestacionPensionFalloPrc = new PrestacionPensionFalloPrc(Motor))
                {
                    var beneficiarioEliminar = prestacionPensionFalloPrc.SeleccionarBeneficiario(codBeneficiario);
                    // Looked up first so that an unknown code is reported with its number in the
                    // error message.
                    if (beneficiarioEliminar == null)
                        throw new System.ApplicationException(string.Format("No se encontró el beneficiario con código {0}", codBeneficiario));

                    prestacionPensionFalloPrc.EliminarBeneficiario(codBeneficiario);
                }
                return Json(new { error = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion Beneficiarios

        #region Semanas Cotizadas

        /// <summary>
        /// Accion que carga el modal para agregar un tiempo cotizado.
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PartialViewResult AdicionarTiempoCotizado(decimal codPrestacion)
        {
            var adicionarTiempoCotizado = new AdicionarTiempoCotizadoViewModel { CodPrestacion = codPrestacion };
            CargarListaFondos();
            return PartialView("_AdicionarTiempoCotizado", adicionarTiempoCotizado);
        }

        /// <summary>
        /// Accion que carga la sección GuardarTiempoCotizado de ProcesoPrestacion.
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public ActionResult CargarTiemposCotizados(decimal codPrestacion)
        {
            List<PresOTFondoPrivado_MPE> lsListaTiemposCotizado = new List<PresOTFondoPrivado_MPE>();
            // Declared outside the try so the partial always gets a number. It is 0 when loading
            // fails, and the list is then empty.
            decimal totalSemanas = 0;
            try
            {
                using (PrestacionPensionFalloPrc prestacionPensionFalloPrc = new PrestacionPensionFalloPrc(Motor))
                {
                    lsListaTiemposCotizado = prestacionPensionFalloPrc.CargarTiemposCotizados(codPrestacion);

                    totalSemanas = prestacionPensionFalloPrc.ObtenerTotalSemanasCotizadas(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = string.Format("Error cargando tiempos cotizados: {0}", ex.Message);
            }
            ViewBag.TotalSemanas = totalSemanas;

            return PartialView("_ListaTiemposCotizados", lsListaTiemposCotizado);
        }

        /// <summary>
        /// Accion Json que guarda un tiempo cotizado.
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult GuardarTiempoCotizado(AdicionarTiempoCotizadoViewModel modelo)
        {
            try
            {
                var pensionTiempoCotizado = new PresOTFondoPrivado_MPE
                {
                    CODPRESTACION = modelo.CodPrestacion,
                    CODFONDOPRIVADO = modelo.CodFondo,
                    FECHAINI = modelo.FechaInicio ?? DateTime.MinValue,
                    FECHAFIN = modelo.FechaFin ?? DateTime.MinValue,
                    SEMANAS = modelo.Semanas == null ? (decimal?)null : (decimal)modelo.Semanas
                };

                using (PrestacionPensionFalloPrc prestacionPensionFalloPrc = new PrestacionPensionFalloPrc(Motor))
                {
                    prestacionPensionFalloPrc.GuardarTiempoCotizado(pensionTiempoCotizado);
                }
                return Json(new { error = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { error = 0, Mensaje = ex.Message });
            }
        }


        /// <summary>
        /// Accion Json que se invoca vi Jquery, este elimina el tiempo cotizado
        /// </summary>
        /// <param name="codTiempoCotizado"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult EliminarTiempoCotizado(decimal codTiempoCotizado)
        {
            try
            {
                using (PrestacionPensionFalloPrc prestacionPensionFalloPrc = new PrestacionPensionFalloPrc(Motor))
                {
                    prestacionPensionFalloPrc.EliminarTiempoCotizado(codTiempoCotizado);
                }
                return Json(new { error = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Lista los fondos privados para el tiempo colizado.
        /// </summary>
        private void CargarListaFondos()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsListaFondos = clasesGeneralesPrc.CargarListaFondoPrivado(true, false);
                ViewBag.ListaFondo = DataSourceASelectList(lsListaFondos.DataSource);
            }
        }

        #endregion Semanas Cotizadas

        /// <summary>
        /// Accion Json que busca la ciudad, invoca a un metodo que carga la lista de Ciudad 
        /// </summary>
        /// <param name="CampoCodigo"></param>
        /// <param name="CampoDescripcion"></param>
        /// <param name="CodCiudad"></param>
        /// <param name="Ciudad"></param>
        /// <param name="CampoEtiqueta"></param>
        /// <param name="EsRequerido"></param>
        /// <param name="CampoDescripcionHabilitado"></param>
        /// <returns></returns>
        public PartialViewResult BuscarCiudadExt(string CampoCodigo = "CodCiudad", string CampoDescripcion = "Ciudad", string CodCiudad = "",
                                            string Ciudad = "", string CampoEtiqueta = "Ciudad", bool EsRequerido = false, bool CampoDescripcionHabilitado = false)
        {
            // Sets up the shared "Buscar" partial. NombreAccion points its lookup at
            // BuscarCiudadExtDescripcion.
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarPPJs.BuscarCiudadColombiaExt(CampoCodigo, CampoDescripcion);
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
        /// Carga la informacion de la ciudad
        /// </summary>
        /// <param name="Codigo"></param>
        /// <returns></returns>
        [HttpPost]
        public ContentResult BuscarCiudadExtDescripcion(string Codigo)
        {
            string lstRetorno = string.Empty;
            try
            {
                EvbeLio.PP.Proceso.ClasesGeneralesPrc cgPrc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor);
                // A blank code skips the lookup. Blank codes and exceptions both return empty
                // content, so the client cannot tell them apart.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    lstRetorno = cgPrc.ValidarCiudadColombiaExt(Codigo);
            }
            catch
            {
                lstRetorno = string.Empty;
            }
            return Content(lstRetorno);
        }

        /// <summary>
        /// Metodo privado para retornar el usuario externo y la informacion adicional
        /// </summary>
        /// <returns></returns>
        private UsuarioExterno_M ObtenerUsuarioExterno()
        {
            //Retornamos la informacion basica del usuario externo
            if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
            {
                // External users get their session data wrapped in UsuarioExterno_M.
                return new UsuarioExterno_M()
                {
                    UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                    UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                };
            }

            //Retornamos vacio es que es funcionario
            return null;
        }
    }
}
