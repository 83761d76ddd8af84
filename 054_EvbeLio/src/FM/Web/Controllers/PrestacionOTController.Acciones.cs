/*
 * Prepares and processes a benefit request (Solicitud) and its related AJAX updates. The Solicitud
 * post reloads every dropdown into ViewBag first. It then checks the request's state against an
 * action code ("ACCHWSOL" or "ACCHWAPR") chosen from the button that was pressed. Next it either
 * saves the edits or runs the approval step, and it always ends in a redirect. The JSON actions
 * share one shape, id 1 on success or id 0 with the exception message. Those that change data run
 * the same "ACCHWAPR" state check before updating. The private Cargar* helpers each fill one or
 * more ViewBag lists, drawing on filtered views or on ClasesGeneralesPrc sources.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace EvbeLio.FM.Web.Controllers
{
    public partial class PrestacionOTController : PEBaseController
    {
        # region Acciones

        /// <summary>
        /// Each submit button posts its own named field, so exactly which of aceptar, devolver,
        /// editar, aprobar and rechazar is non-empty decides the path; devolver carries a value
        /// whose digit tells which state it returns from.
        /// </summary>
        [HttpPost]
        public ActionResult Solicitud(SolicitudOTViewModel solicitud, string aceptar, string devolver, string editar, string aprobar, string rechazar)
        {
            // The lists are loaded before any state check, so a failure while loading them also
            // ends in the catch blocks and their redirect rather than surfacing unhandled.
            try
            {
                /*Cargar combos*/
                CargarListas();
                CargarListaMotivo(solicitud.CodTipoPrestacionPadre, solicitud.CodTipoPrestacion, solicitud.CodTipoTramite);
                // solicitud.DatosEmpleado is dereferenced here and below; a null one raises an
                // exception that the general catch turns into a message and redirect.
                CargarListaRadicacionPrevia(solicitud.DatosEmpleado.CodEmpleado, solicitud.CodTipoPrestacion);
                CargarListaPensionReconocida(solicitud.DatosEmpleado.NumeroDocumento, solicitud.DatosEmpleado.CodTipoDocumento, solicitud.CodTipoPrestacionHomologoPensionado);
                CargarListaTipoCesantia();
                // A null CodTipoCesantia is passed as 0, so the dependent lists are still loaded
                // with the 0 code instead of being skipped.
                CargarListaMotivoCesantia(solicitud.CodTipoCesantia ?? 0);
                CargarListaMotivoCambioRegimen(solicitud.CodTipoCesantia ?? 0);
                CargarListaRegimenParcial(solicitud.CodMotivoCambioRegimen ?? 0);

                // The previous-pension list is loaded only when the control flag REQPENSUS is
                // exactly "S" and the benefit type code is 17; otherwise that ViewBag entry is
                // never set.
                if (solicitud.CtrlOT.REQPENSUS == "S" && solicitud.CodTipoPrestacion == 17)
                {
                    CargarListaPensionPrevia(solicitud.DatosEmpleado.CodEmpleado, solicitud.DatosEmpleado.NumeroDocumento, solicitud.DatosEmpleado.CodTipoDocumento);
                }


                // The first branch wins when several values are present, e.g. aceptar "x" with
                // rechazar "x" checks only "ACCHWSOL"; devolver "2" with the rest empty checks
                // "ACCHWAPR"; with no button value at all neither check runs and flow continues to
                // AprobarSolicitud.
                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    /* Validar que efecto haya sido el indicado */
                    if (!string.IsNullOrEmpty(aceptar) || (!string.IsNullOrEmpty(devolver) && devolver.Contains("1")))
                    {
                        /* En estado Solicitada */
                        PrestacionOTPrc.ValidarEstadoEfecto(Motor, solicitud.CodPrestacion, "ACCHWSOL", true);
                    }
                    else if (!string.IsNullOrEmpty(editar) || !string.IsNullOrEmpty(aprobar) || !string.IsNullOrEmpty(rechazar) || (!string.IsNullOrEmpty(devolver) && devolver.Contains("2")))
                    {
                        /* En estado Aprobada */
                        PrestacionOTPrc.ValidarEstadoEfecto(Motor, solicitud.CodPrestacion, "ACCHWAPR", true);
                    }

                    // Editing saves and returns to the edit page immediately, so AprobarSolicitud
                    // is never reached when editar is set.
                    if (!string.IsNullOrEmpty(editar))
                    {
                        // Guardar cambios
                        prestacionOTPrc.GuardarSolicitud(solicitud, true);

                        /* Mensaje */
                        Mensajes.AgregarExitoso("U");
                        // MostrarMensajes runs before the redirect so the success message is
                        // handed to the next request.
                        MostrarMensajes(Mensajes);

                        return RedirectToAction("SolicitudOT", new { codPrestacion = solicitud.CodPrestacion });
                    }

                    /* Aprobar solicitud*/
                    prestacionOTPrc.AprobarSolicitud(solicitud, aceptar, devolver, aprobar, rechazar);

                    /* Mensaje */
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);

                    // idMM is read from TempData, so it depends on an earlier request having
                    // stored "IDMM"; key is the fixed "I".
                    return RedirectToAction("Filtro", new { idMM = TempData["IDMM"], key = "I" });
                }
            }
            catch (ApplicationException excepcionControlada)
            {
                // An ApplicationException is shown with its own message as an error; this catch
                // must precede the general one, which handles everything else.
                Mensajes.Agregar(excepcionControlada.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);

                // EsEditar picks the return page: the edit view when editing, otherwise the
                // read-only Consultar view for the same request.
                if (solicitud.EsEditar)
                    return RedirectToAction("SolicitudOT", new { codPrestacion = solicitud.CodPrestacion });
                return RedirectToAction("Consultar", new { codPrestacion = solicitud.CodPrestacion });
            }
            catch (Exception ex)
            {
                // Other exceptions are passed whole to MostrarMensajes instead of being added as a
                // text message.
                MostrarMensajes(ex);
                
                if (solicitud.EsEditar)
                    return RedirectToAction("SolicitudOT", new { codPrestacion = solicitud.CodPrestacion });
                return RedirectToAction("Consultar", new { codPrestacion = solicitud.CodPrestacion });
            }

        }

        /// <summary>
        /// Answers the AJAX validation call with id 1; the error branch below returns id 0 and the
        /// message, matching the other JSON actions.
        /// </summary>
        public JsonResult ValidarSolicitud(decimal codPrestacion, decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            try
            {
                return Json(new { id = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { id = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Actualiza la pensión con PCL.
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación.</param>
        /// <param name="porcentaje">Porcentaje de la pensión sobre PCL.</param>
        /// <returns>Json con estado del proceso.</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarPensionPCL(decimal codPrestacion, decimal porcentaje)
        {
            // Any failure in the update, including one from the constructor, is returned as id 0
            // with the exception message instead of an HTTP error.
            try
            {
                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    prestacionOTPrc.ActualizarPensionPCL(codPrestacion, porcentaje);

                    return Json(new { id = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { id = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarPorcentaje(decimal codPrestacionOTBeneficiario, string porcentaje)
        {
            try
            {
                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    // Only the beneficiary code is posted, so the beneficiary is looked up first
                    // to obtain the CODPRESTACION needed for the state check.
                    PrestacionOTBeneficiario beneficiario = prestacionOTPrc.SeleccionarBeneficiario(codPrestacionOTBeneficiario);
                    // A missing beneficiary becomes an ApplicationException, which the catch below
                    // returns as id 0 with this message.
                    if (beneficiario == null)
                        throw new ApplicationException($"No se encontró el beneficiario con código {codPrestacionOTBeneficiario}");

                    //Validar que sea estado Aprobada
                    PrestacionOTPrc.ValidarEstadoEfecto(Motor, beneficiario.CODPRESTACION, "ACCHWAPR", true);

                    // The percentage is forwarded as the posted string, unparsed, and the update
                    // happens only after the state check has passed.
                    prestacionOTPrc.ActualizarPorcentaje(codPrestacionOTBeneficiario, porcentaje);
                    return Json(new { id = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { id = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarLiquidar(decimal codPrestacion, decimal codTipoPrestacion, string liquidar)
        {
            try
            {
                // The state check runs before ActualizarLiquidar so a request outside the approved
                // state is rejected before it is changed.
                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    //Validar que sea estado Aprobada
                    PrestacionOTPrc.ValidarEstadoEfecto(Motor, codPrestacion, "ACCHWAPR", true);

                    prestacionOTPrc.ActualizarLiquidar(codPrestacion, codTipoPrestacion, liquidar);
                    return Json(new { id = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { id = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion Acciones

        #region Metodos Generales

        /// <summary>
        /// Métodos que llaman a los métodos propios de cargar listas.
        /// </summary>
        private void CargarListas()
        {
            // Each call sets its own ViewBag entry; all but the parentesco loader receive true for
            // the "select" item.
            CargarListaParentesco();
            CargarListaTipoCuenta(true);
            CargarListaBanco(true);
            CargarListaTipoFallo(true);
            CargarListaTipoDocumento(true);
            CargarListaInstancia(true);
        }

        /// <summary>
        /// Carga la lista de motivos válidos para el tipo de prestación seleccionado, según la configuración
        /// de la tabla ControlSolicitudOT
        /// </summary>
        /// <param name="codTipoPrestacion"></param>
        private void CargarListaMotivo(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // Only motives matching all three codes at once, parent type, type and procedure, are
            // offered.
            var lista = CargarListaPE<PrestacionOTMotivo_VPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre &&
                                                                   x.CODTIPOPRESTACION == codTipoPrestacion &&
                                                                   x.CODTIPOTRAMITE == codTipoTramite);
            ViewBag.ListaMotivo = CargarSelectList(lista, "CODMOTIVO", "MOTIVO", true);
        }

        /// <summary>
        /// Carga la lista de radicados que serán mostrados en la vista.
        /// </summary>
        /// <param name="codEmpleado">Código del empleado.</param>
        /// <param name="codTipoPrestacion">Código del tipo de prestación.</param>
        private void CargarListaRadicacionPrevia(decimal codEmpleado, decimal codTipoPrestacion)
        {
            var lista = CargarListaPE<PrestacionPrevias_VPE>(x => x.CODEMPLEADO == codEmpleado && x.CODTIPOPRESTACION == codTipoPrestacion);
            // The option value is the economic benefit code and the visible text is RADICADOXAA.
            ViewBag.ListaRadicacionPrevia = CargarSelectList(lista, "CODPRESTACIONECONOMICA", "RADICADOXAA", true);
        }

        /// <summary>
        /// Carga la lista de pensiones que ya ha sido reconocidas.
        /// </summary>
        /// <param name="numDocumento">Número de documento.</param>
        /// <param name="codTipoDocumento">Código del tipo de documento.</param>
        /// <param name="codTipoPrestacion">Código del tipo de prestación.</param>
        private void CargarListaPensionReconocida(string numDocumento, decimal codTipoDocumento, decimal codTipoPrestacion)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                // Pensions are looked up by the employee's document number and type plus the
                // homologated pensioner type code.
                var lista = prestacionOTPrc.ObtenerListaPensionReconocida(numDocumento, codTipoDocumento, codTipoPrestacion);

                if (lista != null && lista.Any())
                {
                    // Each option's value is NumVinculacionRef and its text joins both numbers,
                    // e.g. radicado 123 and acto 45 give "Radicado: 123 / Acto: 45".
                    var listaPensionReconocida = lista.Select(x => new { key = x.NumVinculacionRef, value = $"Radicado: {x.NumeroRadicado} / Acto: {x.NumeroActo}" }).ToList();
                    ViewBag.ListaPensionReconocida = CargarSelectList(listaPensionReconocida, "key", "value", true);
                }
                else
                {
                    // A null or empty result yields an empty list, so the view gets no "select"
                    // item in that case.
                    ViewBag.ListaPensionReconocida = new List<SelectListItem>();
                }
            }
        }

        /// <summary>
        /// Carga la lista de parentescos que se van a poder seleccionar en la vista.
        /// </summary>
        private void CargarListaParentesco()
        {
            using (new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                // listaNo holds the parentesco codes that are excluded from the beneficiary list,
                // read from the PREOT_NOPARENTESCO setting.
                List<decimal> listaNo = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PREOT_NOPARENTESCO", "13,14");

                var lista = CargarListaPE<ParentescoRepresentante_MPE>().ToList();
                // The full list is bound first; FindAll below returns a new list, so this
                // SelectList keeps every parentesco.
                ViewBag.ListaParentesco = CargarSelectList(lista, "CODPARENTESCO", "PARENTESCO", true);

                lista = lista.FindAll(x => !listaNo.Contains(x.CODPARENTESCO));
                // ListaParentescoBen is the same list without the excluded codes.
                ViewBag.ListaParentescoBen = CargarSelectList(lista, "CODPARENTESCO", "PARENTESCO", true);
            }

            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsTipoParentesco = clasesGeneralesPrc.CargarListaTipoParentescoPension(false, true, false);
                // The grid list comes from a different source, the pension parentesco types,
                // converted from its DataSource instead of from a view.
                ViewBag.ListaParentescoGrid = DataSourceASelectList(lsTipoParentesco.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de tipos de cuenta que serán mostrados en la vista para un registro de beneficiario.
        /// </summary>
        /// <param name="agregarItemSeleccionar">Indica si se le agrega el item de selecciona o no.</param>
        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // agregarItemSeleccionar is forwarded as the second argument; CargarListas passes
                // true.
                LsSel lsTipoCuenta = clasesGeneralesPrc.CargarListaTipoCuenta(false, agregarItemSeleccionar, false);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(lsTipoCuenta.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de los bancos existentes.
        /// </summary>
        /// <param name="agregarItemSeleccionar">Indica si se le agrega el item de selecciona o no.</param>
        private void CargarListaBanco(bool agregarItemSeleccionar = false)
        {
            // Banks with code 0 are filtered out, and the select item is always added.
            var lista = CargarListaPE<Banco_MPE>(x => x.CODBANCO != 0);
            ViewBag.ListaBanco = CargarSelectList(lista, "CODBANCO", "BANCO", true);
        }

        #endregion Metodos Generales
    }
}
