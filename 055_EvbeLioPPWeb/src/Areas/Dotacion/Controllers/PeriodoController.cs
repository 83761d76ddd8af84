/*
 * Handles the delivery periods for dotación (DotacionEntrega_MPP records): creating, editing,
 * deleting, filtering with export, and adding employees to a period. Each data action opens a
 * DotacionPrc on the shared Motor inside a using block. Most actions call CargarListas first, so
 * the state dropdown is in ViewBag before any view renders. Create and edit save the period record
 * first, then send the checked elements (ElementoDotacionE with EsSeleccionado) to prc.Actualizar
 * as rows tied to the period code. Errors are caught and shown through MostrarMensajes, or
 * returned as JSON to the AJAX callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using ClosedXML.Excel;

namespace EvbeLio.PP.Web.Areas.Dotacion.Controllers
{
    public class PeriodoController : HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);            
            // Runs before every action; Filtro (GET) calls ConfigurarBotones again with its own
            // flags, which replaces these.
            base.ConfigurarBotones(true, true, true, true, true);
        }

        /// <summary>
        /// Blank insert form: mode "I", empty state, and the full element catalog with nothing
        /// checked.
        /// </summary>
        public ActionResult Crear()
        {  
            ViewBag.Modo = "I";
            ViewBag.Estado = "";

            try
            {
                CargarListas();

                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    // Only code and name are copied, so EsSeleccionado keeps its default and every
                    // checkbox starts unchecked.
                    ViewBag.Elementos = prc.Filtrar(new ElementoDotacion_MPP())
                        .Select(x => new ElementoDotacionE()
                        {
                            CODELEMENTODOTACION = x.CODELEMENTODOTACION
                            , ELEMENTODOTACION = x.ELEMENTODOTACION
                        }).ToList();
                }                
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View();
        }

        [HttpPost]
        public ActionResult Crear(DotacionEntrega_MPP Modelo, List<ElementoDotacionE> Elementos)
        {
            ViewBag.Modo = "I";

            try
            {
                CargarListas();

                using (DotacionPrc prc = new DotacionPrc(Motor))
                {                    
                    prc.Insertar(Modelo);

                    // Elementos is null when the form posts no element fields; in that case no
                    // link rows are sent.
                    if(Elementos != null)
                        prc.Actualizar(Elementos
                                .Where(x => x.EsSeleccionado == true)
                                .Select(x => new ElementoDotacionEntrega_MPP()
                                {
                                    CODDOTACIONENTREGA = Modelo.CODDOTACIONENTREGA,
                                    CODELEMENTODOTACION = x.CODELEMENTODOTACION,

                                })
                                .ToList(), "");

                    if (Elementos == null || Elementos.Count == 0)
                    {
                        ViewBag.Elementos = prc.Filtrar(new ElementoDotacion_MPP())
                            .Select(x => new ElementoDotacionE()
                            {
                                CODELEMENTODOTACION = x.CODELEMENTODOTACION,
                                ELEMENTODOTACION = x.ELEMENTODOTACION
                            }).ToList();
                    }
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                ViewBag.Estado = Modelo.ESTADO;

                // On success the browser is redirected to a fresh Crear form, carrying the IDMM
                // request value and insert mode.
                return RedirectToAction("Crear", new
                {
                    IDMM = Request.Params["IDMM"],
                    Modo = "I"
                });
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached only after an exception, so the posted values are shown again in the Crear
            // view.
            return View(Modelo);
        }

        /// <summary>
        /// Loads a period by id into the Crear view in update mode "U", with its linked elements
        /// already checked.
        /// </summary>
        public ActionResult Editar(string id)
        {
            ViewBag.Modo = "U";

            DotacionEntrega_MPP Modelo = null;
            List<ElementoDotacionE> listaElementos;

            try
            {
                CargarListas();

                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    Modelo = prc.Seleccionar(id);

                    // With a blank code the element list and the finalize check are skipped; if
                    // Seleccionar returned null, the exception is caught and the view gets a null
                    // model.
                    if (!string.IsNullOrWhiteSpace(Modelo.CODDOTACIONENTREGA))
                    {
                        listaElementos = prc.Filtrar(new ElementoDotacion_MPP())
                            .Select(x => new ElementoDotacionE()
                            {
                                CODELEMENTODOTACION = x.CODELEMENTODOTACION
                                , ELEMENTODOTACION = x.ELEMENTODOTACION
                            }).ToList();

                        // The rows already linked to this period, used only to mark checkboxes.
                        List<ElementoDotacionEntrega_MPP> lstElementosSele = prc.Filtrar(new ElementoDotacionEntrega_MPP() { CODDOTACIONENTREGA = id });

                        // Each catalog item is checked if any linked row has the same element
                        // code; for catalog A, B, C and linked rows B, only B comes back with
                        // EsSeleccionado true.
                        listaElementos = listaElementos.Select(x => new ElementoDotacionE
                        {
                            EsSeleccionado = lstElementosSele.Any(y => y.CODELEMENTODOTACION == x.CODELEMENTODOTACION),
                            CODELEMENTODOTACION = x.CODELEMENTODOTACION,
                            ELEMENTODOTACION = x.ELEMENTODOTACION
                        }).ToList();

                        ViewBag.Elementos = listaElementos;

                        if (string.Compare(Modelo.ESTADO, "I", true) != 0 && string.Compare(Modelo.ESTADO, "P", true) != 0
                            && prc.ValidaFinalizar(new DotacionEntregaEmpleado_MPP() { CODDOTACIONENTREGA = Modelo.CODDOTACIONENTREGA }))
                            ViewBag.ValidaFinalizar = true;
                    }

                    ViewBag.Estado = Modelo.ESTADO;
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Editing reuses the Crear view, which reads ViewBag.Modo to tell the two modes apart.
            return View("Crear", Modelo);
        }

        [HttpPost]
        public ActionResult Editar(DotacionEntrega_MPP Modelo, List<ElementoDotacionE> Elementos)
        {
            ViewBag.Modo = "U";
            ModelState.Clear();

            try
            {
                CargarListas();

                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    prc.Actualizar(Modelo);

                    if (Elementos == null || Elementos.Count == 0)
                    {
                        ViewBag.Elementos = prc.Filtrar(new ElementoDotacion_MPP())
                            .Select(x => new ElementoDotacionE()
                            {
                                CODELEMENTODOTACION = x.CODELEMENTODOTACION,
                                ELEMENTODOTACION = x.ELEMENTODOTACION
                            }).ToList();
                    }
                    else
                    {
                        // Unlike Crear, the period code is passed as the second argument together
                        // with the checked elements.
                        prc.Actualizar(Elementos
                            .Where(x => x.EsSeleccionado == true)
                            .Select(x => new ElementoDotacionEntrega_MPP()
                            {
                                CODDOTACIONENTREGA = Modelo.CODDOTACIONENTREGA,
                                CODELEMENTODOTACION = x.CODELEMENTODOTACION,

                            }).ToList(), Modelo.CODDOTACIONENTREGA);

                        ViewBag.Elementos = Elementos;

                        return RedirectToAction("Crear", new
                        {
                            IDMM = Request.Params["IDMM"],
                            Modo = "I"
                        });
                    }
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                ViewBag.Estado = Modelo.ESTADO;
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                // On failure the user is sent back to the edit page of the same period.
                return RedirectToAction("Editar", new
                {
                    id = Modelo.CODDOTACIONENTREGA
                });
            }

            return RedirectToAction("Crear", new
            {
                IDMM = Request.Params["IDMM"],
                Modo = "I"
            });
        }

        /// <summary>
        /// Dropdown of period states; "0" is the placeholder, which the export filter in Filtro
        /// treats as "no state".
        /// </summary>
        void CargarListas()
        {
            List<SelectListItem> ListaEstados = new List<SelectListItem>();
            ListaEstados.Add(new SelectListItem { Value = "0", Text = "Seleccione..." });
            ListaEstados.Add(new SelectListItem { Value = "I", Text = "Iniciado" });
            ListaEstados.Add(new SelectListItem { Value = "P", Text = "Proceso" });
            ListaEstados.Add(new SelectListItem { Value = "E", Text = "En entrega" });
            ListaEstados.Add(new SelectListItem { Value = "F", Text = "Finalizado" });
            ViewBag.ListaEstados = ListaEstados;
        }

        [HttpPost]
        public JsonResult ProcesoIncluir(string CodDotacionEntrega)
        {
            string[] resultado = { string.Empty, string.Empty };
            int indicador = 0;

            try
            {
                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    // IncluirEmpleados returns a message at index 0 and a numeric count as text at
                    // index 1.
                    resultado = prc.IncluirEmpleados(CodDotacionEntrega);

                    // indicador becomes 1 only when the count is above zero: "3" gives 1, "0"
                    // gives 0; a non-numeric value throws and falls into the catch, where
                    // indicador stays 0.
                    if (Decimal.Parse(resultado[1].ToString()) > 0) indicador = 1;
                }

                return Json(new
                {
                    indicador = indicador,
                    mensaje = resultado[0]
                });
            }
            catch (Exception exception)
            {
                // The text from EventoCatch replaces the message sent to the client.
                resultado[0] = UtilHGPrc.EventoCatch(Motor, exception, "PP", "Dotacion/Editar");

                return Json(new
                {
                    indicador = indicador,
                    mensaje = resultado[0]
                });
            }
        }

        [HttpPost]
        public ActionResult Eliminar(string id)
        {
            // The comparison ignores case, so "c" also selects classic mode.
            bool esClásica = string.Compare(Request.QueryString["HGA"], "C", true) == 0;

            try
            {
                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    if (prc.Eliminar(id))
                    {
                        if (esClásica)
                        {
                            Mensajes.AgregarExitoso("D");
                            MostrarMensajes(Mensajes);
                            RedirectToAction("Crear", new
                            {
                                IDMM = Request.Params["IDMM"],
                                Modo = "I"
                            });
                            // Builds the target by putting "Crear" in place of every occurrence of
                            // the current action name in the absolute URL and dropping "&HGA=C";
                            // for example …/Eliminar/5?IDMM=1&HGA=C becomes …/Crear/5?IDMM=1.
                            return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Crear").Replace("&HGA=C", ""));
                        }

                        RedirectToAction("Crear", new
                        {
                            IDMM = Request.Params["IDMM"],
                            Modo = "I"
                        });
                        // AJAX success reply; the client reads exito "1".
                        return Json(new { exito = "1" });
                    }

                    if (esClásica)
                    {
                        Mensajes.Agregar("No fue posible eliminar el Periodo de Dotación.");
                        MostrarMensajes(Mensajes);
                        RedirectToAction("Crear", new
                        {
                            IDMM = Request.Params["IDMM"],
                            Modo = "I"
                        });
                        // When Eliminar returns false, the classic caller goes back to the edit
                        // page of the same id.
                        return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar").Replace("&HGA=C", ""));
                    }

                    RedirectToAction("Crear", new
                    {
                        IDMM = Request.Params["IDMM"],
                        Modo = "I"
                    });
                    // AJAX failure reply, with a fixed message about related records.
                    return Json(new { exito = "0", mensaje = "No fue posible eliminar el periodo, existen registros relacionados." });
                }
            }
            catch (Exception exception)
            {
                if (esClásica)
                {
                    Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, exception, "PP", "Dotacion/Periodo"));
                    MostrarMensajes(Mensajes);
                    // Unlike the paths above, this redirect keeps the HGA=C parameter in the URL.
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }

                // AJAX callers get the EventoCatch text as the failure message.
                return Json(new { exito = "0", mensaje = UtilHGPrc.EventoCatch(Motor, exception, "PP", "Dotacion/Eliminar") });
            }
        }

        public ActionResult Filtro()
        {
            try
            {
                // Sets the button flags for the search page, replacing the ones set in
                // OnActionExecuting.
                ConfigurarBotones(true, true, false, false, true);
                CargarListas();
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View();
        }

        [HttpPost]
        public ActionResult Filtro(DotacionEntrega_MPP modelo, string Mes, bool HG_Exportar = false)
        {
            List<DotacionEntrega_MPP> Lista = null;

            try
            {
                CargarListas();

                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    Lista = prc.Filtrar(modelo);
                }

                ViewBag.Filtro = Lista;

                if (HG_Exportar)
                {
                    // Every clause starts with " AND ", so the string can be appended to an
                    // existing condition.
                    string condiciones = string.Empty;

                    // The column is wrapped with Motor.Sql.Upper and the value is upper-cased, so
                    // the code match ignores case.
                    if (!string.IsNullOrWhiteSpace(modelo.CODDOTACIONENTREGA))
                        condiciones += " AND " + Motor.Sql.Upper("CODDOTACIONENTREGA") + " = " + Motor.Sql.Cadena(modelo.CODDOTACIONENTREGA.ToUpper()) + " ";

                    if (!string.IsNullOrWhiteSpace(modelo.ESTADO))
                        if (!modelo.ESTADO.Equals("0", StringComparison.OrdinalIgnoreCase))
                            condiciones += " AND ESTADO = " + Motor.Sql.Cadena(modelo.ESTADO) + " ";

                    if (modelo.CODEMPLEADORESPONSABLE != null)
                        condiciones += " AND CODEMPLEADORESPONSABLE = " + modelo.CODEMPLEADORESPONSABLE.Value + " ";

                    // Exports from DOTACIONENTREGA_VUPP under module "PP", titled "Dotación",
                    // using the conditions built above.
                    Exportar("DOTACIONENTREGA_VUPP", "PP", condiciones, "Dotación");
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Partial list of the employees in a period; if the query fails, the partial is given a
        /// null list.
        /// </summary>
        public PartialViewResult EmpleadosIncluidos(string CodDotacionEntrega)
        {
            List<DotacionEntregaDetE> Lista = null;

            try
            {
                using (DotacionPrc prc = new DotacionPrc(Motor))
                {
                    // Only the period code is given; the other filter arguments are null or 0.
                    Lista = prc.Filtrar(CodDotacionEntrega, null, null, 0, null);
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            
            return PartialView(Lista);
        }
    }
}
