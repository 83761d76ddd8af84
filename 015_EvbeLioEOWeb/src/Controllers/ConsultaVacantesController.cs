/*
 * Serves a vacancy query screen. The GET Filtro action fills the dropdown lists, labels and panel
 * flags through CargueInicial. The POST Filtro action validates the typed codes and reads the
 * column list, reserved columns and sort order for the chosen group from the filter configuration
 * tables keyed by CodFiltro. It then passes those settings, with the joined multi-select values,
 * to OcurrenciaHistoriaPrc.CargarFiltroMVC and either puts the resulting DataTable in
 * ViewBag.Filtro or returns it as an Excel file. The smaller actions answer page requests: they
 * validate an occurrence, reload the grade or sort lists, configure lookup widgets and return a
 * position description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.IO;
using ClosedXML.Excel;
using System.Data;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.EO.BD;
using EvbeLio.EO.Proceso;
using EvbeLio.EO.Modelo;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EO.Web.Controllers
{
    public class ConsultaVacantesController : HGBaseController
    {
        /// <summary>
        /// Configuration key shared by the column, reserved-column and order lookups in Filtro, by
        /// the FiltroSeleccionar and FiltroOrdenar lists, and by ValidarOrdenar, so changing it
        /// changes every configuration row this controller reads.
        /// </summary>
        private string CodFiltro = "CONSULTAVACANTEMVC";

        /// <summary>
        /// Runs before every action and sets the default toolbar; actions that call
        /// ConfigurarBotones themselves run afterwards, so their setting is the one that stays.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, false, false, false, true);
        }

        public ActionResult Filtro()
        {
            // CargueInicial gets no model here, so no list item starts selected.
            ConfigurarBotones(true, false, true, false, true);
            CargueInicial();
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Filtro(OcurrenciaHistoriaFiltro Modelo)
        {
            
            ConfigurarBotones(true, false,false,true, true);
            string campos = "";
            string camposReservados = string.Empty;
            string ordenes = string.Empty;
            try 
            {
                // Each validator is called only for a filled-in code; anything it throws stops the
                // query and lands in the catch blocks below.
                using (ClasesGeneralesPrc Clases = new ClasesGeneralesPrc(Motor)) 
                {
                    if (!string.IsNullOrEmpty(Modelo.CodOcurrencia))
                        Clases.ValidarOcurrencia(Modelo.CodOcurrencia, "ocurrencia");
                    if (!string.IsNullOrEmpty(Modelo.CodCargoEmpresa))
                        Clases.ValidarCargoEmpresa(Modelo.CodCargoEmpresa);
                    if (!string.IsNullOrEmpty(Modelo.CodDependencia))
                        Clases.ValidarDependencia(Modelo.CodDependencia);
                    if (!string.IsNullOrEmpty(Modelo.CodDependenciaNivel2))
                        Clases.ValidarDependenciaXOpciones(Modelo.CodDependenciaNivel2, Convert.ToInt32(Clases.ObtenerCodSalidaAliasNumero("OCUHISFILVACOPC", "2")));
                }
                // Reserved columns for the selected group, or an empty string when no row matches.
                // They are put first with a trailing comma: reserved "A,B" and group columns "C"
                // give "A,B,C".
                camposReservados = Motor.LeerEscalar("CAMPOSRESERVADOS", "FILTROCOLUMNA_TH", "Codfiltro = " + Motor.Sql.Cadena(CodFiltro) + " and CodGrupo = " + Motor.Sql.Cadena(Modelo.FiltroSeleccionar), "").ToString();
                if (!string.IsNullOrWhiteSpace(camposReservados))
                    campos = campos + camposReservados + ",";

                // Defaults to "*" when the group has no configured columns, so the query still
                // gets a column list.
                campos += Motor.LeerEscalar("ColumnasGrupo", "FILTROCOLUMNA_TH", "Codfiltro = " + Motor.Sql.Cadena(CodFiltro) + " and CodGrupo = " + Motor.Sql.Cadena(Modelo.FiltroSeleccionar), "*").ToString();
                // An empty string here means no configured ordering for the group.
                ordenes = Motor.LeerEscalar("ColumnasOrden", "FiltroOrden_TH", "Codfiltro = " + Motor.Sql.Cadena(CodFiltro) + " and CodGrupo = " + Motor.Sql.Cadena(Modelo.FiltroSeleccionar), "").ToString();
                using (OcurrenciaHistoriaPrc proceso = new OcurrenciaHistoriaPrc(Motor))
                {
                    // Convertir las listas a string separadas por comas
                    string nivel1 = string.Join(",", Modelo.CodDependenciaTipoNivel1 ?? new List<string>());
                    // A null list becomes an empty string, so a multi-select left untouched sends
                    // "" rather than failing on null.
                    string nivel4 = string.Join(",", Modelo.CodDependenciaTipoNivel4 ?? new List<string>());
                    string turno = string.Join(",", Modelo.CodTurno ?? new List<string>());
                    string proyecto = string.Join(",", Modelo.CodProyecto ?? new List<string>());
                    string nivelDictaCargo = string.Join(",", Modelo.CodNivelDicta ?? new List<string>());
                    string cargoNivel = string.Join(",", Modelo.CodCargoNivel ?? new List<string>());
                    string funcion = string.Join(",", Modelo.CodFuncion ?? new List<string>());
                    string estadoOcurrencia = string.Join(",", Modelo.EstadosVacante ?? new List<String>());

                    // Arguments are positional and must stay in the order CargarFiltroMVC declares
                    // them.
                    DataTable dtDatos = proceso.CargarFiltroMVC(campos, ordenes, Modelo.CodCargoTipo, estadoOcurrencia, Modelo.CodOcurrencia,Modelo.CodCargoEmpresa,Modelo.CodDependencia, nivel1, Modelo.CodDependenciaNivel2, Modelo.CodDependenciaNivel3, nivel4, proyecto, turno, cargoNivel, Modelo.Grado, nivelDictaCargo, funcion,
                        Modelo.Reservada, Modelo.OcupacionFutura, Modelo.VacTempProrroga, Modelo.VacDefContinuidad,Modelo.FiltroSeleccionar);

                    // Export happens only when there are rows; with zero rows the request falls
                    // through and the page shows the empty result instead.
                    if (Modelo.chkExportar)
                    {
                        if(dtDatos.Rows.Count > 0)
                            return ExportarArchivoExcel(dtDatos);
                    }
                    // The view reads the result table from ViewBag.Filtro.
                    ViewBag.Filtro = dtDatos;
                }
                // Reloading with the posted model keeps the user's multi-select choices marked
                // after the postback.
                CargueInicial(Modelo);
            }
            catch (ApplicationException ex)
            {
                CargueInicial(Modelo);
                // Business errors are shown by their message text alone; other exceptions go
                // through MostrarMensajes(ex).
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                CargueInicial(Modelo);
                MostrarMensajes(ex);
            }
            return View(Modelo);
        }

        /// <summary>
        /// Modelo is null on the first GET, so every list is built without selections. Errors are
        /// caught here and shown, which means ViewBag may hold only the lists built before the
        /// failure.
        /// </summary>
        private void CargueInicial(OcurrenciaHistoriaFiltro Modelo =null)
        {
            try
            {
                using (ClasesGeneralesPrc LCargos = new ClasesGeneralesPrc(Motor))
	            {
    	            using (OcurrenciaHistoriaPrc procesos = new OcurrenciaHistoriaPrc(Motor))
    	            {
                        DataTable dtCargoT = procesos.CargarCargoTipo();
                        // Built straight from the rows, using the CODCARGOTIPO and CARGOTIPO
                        // columns, instead of through LsSelASelectList, and with no preselection.
                        ViewBag.CargoTipo = dtCargoT.AsEnumerable().Select(r => new SelectListItem
                        {
                            Value = r["CODCARGOTIPO"].ToString(),
                            Text = r["CARGOTIPO"].ToString()
                        }).ToList();
                    }
                    ViewBag.EstadoOcurrencia = LsSelASelectList(LCargos.CargarListaEstadoVacantes());
                    ViewBag.Proyecto = LsSelASelectList(new ProyectoLsSel(Motor), Modelo?.CodProyecto);
                    ViewBag.Turno = LsSelASelectList(new TurnoLsSel(Motor), Modelo?.CodTurno);
                    ViewBag.CargoNivel = LsSelASelectList(LCargos.CargarListaCargoNivel(), Modelo?.CodCargoNivel);
                    // Loaded with an empty position code; ValidarCargoEmpresa replaces this list
                    // once a position is chosen.
                    ViewBag.Grado = LsSelASelectList(new GradoLsSel("", DateTime.Now, string.Empty, Motor));
                    ViewBag.NivelDicta = LsSelASelectList(new NivelDictaLsSel(Motor), Modelo?.CodNivelDicta);
                    ViewBag.Funcion = LsSelASelectList(LCargos.CargarListaFuncion(), Modelo?.CodFuncion);
                    // The four yes/no filters each get their own fresh list, where the empty value
                    // means no restriction.
                    ViewBag.Reservada = ListaSiNo();
                    ViewBag.OcupacionFutura = ListaSiNo();
                    ViewBag.VacTempProrroga = ListaSiNo();
                    ViewBag.VacDefContinuidad = ListaSiNo();
                    ViewBag.FiltroSeleccionar = LsSelASelectList(new CampoSeleccionLsSel(Motor, false, CodFiltro));
                    // The order list starts with group "1"; ValidarOrdenar reloads it for
                    // whichever group the user then picks.
                    ViewBag.FiltroOrdenar = LsSelASelectList(new FiltroOrdenLsSel(Motor, false, CodFiltro, "1"));
                    // The ETI entries supply the level labels and the OPC entries supply the
                    // option counts used to filter each level's dependency types.
                    ViewBag.lblDependenciaNivel1 = LCargos.ObtenerCodSalidaAliasNumero("OCUHISFILVACETI", "1");
                    ViewBag.lblDependenciaNivel2 = LCargos.ObtenerCodSalidaAliasNumero("OCUHISFILVACETI", "2");
                    ViewBag.lblDependenciaNivel3 = LCargos.ObtenerCodSalidaAliasNumero("OCUHISFILVACETI", "3");
                    ViewBag.lblDependenciaNivel4 = LCargos.ObtenerCodSalidaAliasNumero("OCUHISFILVACETI", "4");
                    ViewBag.OpcionesDependenciaNivel1 = LCargos.ObtenerCodSalidaAliasNumero("OCUHISFILVACOPC", "1");
                    ViewBag.OpcionesDependenciaNivel2 = LCargos.ObtenerCodSalidaAliasNumero("OCUHISFILVACOPC", "2");
                    ViewBag.OpcionesDependenciaNivel3 = LCargos.ObtenerCodSalidaAliasNumero("OCUHISFILVACOPC", "3");
                    ViewBag.OpcionesDependenciaNivel4 = LCargos.ObtenerCodSalidaAliasNumero("OCUHISFILVACOPC", "4");
                    // The level 1 option count must be numeric before Convert.ToInt32 uses it. The
                    // resulting ApplicationException is caught by this method's own catch, so the
                    // page still renders with the lists built so far.
                    if(!Validar.EsNumero(ViewBag.OpcionesDependenciaNivel1))
                        throw new ApplicationException("El valor de opciones no es numerico. Revise la configuración de alias numero");
                    ViewBag.DependenciaTipoNivel1 = LsSelASelectList(LCargos.CargarListaDependenciaTipo(Convert.ToInt32(ViewBag.OpcionesDependenciaNivel1)), Modelo != null ? Modelo.CodDependenciaTipoNivel1 : null);
                    // Checked even when configuration 6909 later selects the area list, which does
                    // not use this value.
                    if(!Validar.EsNumero(ViewBag.OpcionesDependenciaNivel4))
                        throw new ApplicationException("El valor de opciones no es numerico. Revise la configuración de alias numero");
                    // When configuration 6909 is "S", level 4 is filled from the specific-area
                    // query, using its CODIGO and DESCRIPCION columns and with no preselection.
                    // Otherwise it is filled from the dependency types with the level 4 option
                    // count.
                    if (Motor.LeerConfiguracion(6909, "N")=="S") 
                    {
                        using (OcurrenciaHistoriaPrc Areas = new OcurrenciaHistoriaPrc(Motor))
	                    {
	                        DataTable dtAreas = Areas.CargarAreasEspecificas();
                            ViewBag.DependenciaTipoNivel4 = dtAreas.AsEnumerable().Select(r => new SelectListItem
                            {
                                Value = r["CODIGO"].ToString(),
                                Text = r["DESCRIPCION"].ToString()
                            }).ToList();
	                    }
	                }
                    else
	                {
	                    ViewBag.DependenciaTipoNivel4 = LsSelASelectList(LCargos.CargarListaDependenciaTipo(Convert.ToInt32(ViewBag.OpcionesDependenciaNivel4)), Modelo != null ? Modelo.CodDependenciaTipoNivel4 : null);
	                }
                    // Configuration 8119 decides whether the panel gets an empty class string,
                    // which shows it, or "hidden".
                    if(Motor.LeerConfiguracion(8119, "N")=="S")
                        ViewBag.pnlEstadoVaciones = ""; 
                    else
                        ViewBag.pnlEstadoVaciones = "hidden";
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
        }

        /// <summary>
        /// Calls CargarDatos and then reads DataSource, so the LsSel must expose "Codigo" and
        /// "Descripcion" columns. An item is selected when its code appears exactly in
        /// seleccionados. With agregarNuevo an empty-valued "&lt;Nuevo&gt;" item comes first. A
        /// null or empty table yields only that optional item. For example, codes "1","2" with
        /// seleccionados ["2"] give two items, with only the second selected.
        /// </summary>
        protected List<SelectListItem> LsSelASelectList(LsSel lsSel, List<string> seleccionados = null, bool agregarNuevo = false)
        {
            DataTable sel;
            var lsret = new List<SelectListItem>();

            lsSel.CargarDatos();
            sel = lsSel.DataSource;

            if (agregarNuevo)
                lsret.Add(new SelectListItem { Value = "", Text = "<Nuevo>" });


            if (sel != null && sel.Rows.Count > 0)
            {
                for (int i = 0; i < sel.Rows.Count; i++)
                {
                    string id = sel.Rows[i]["Codigo"].ToString();
                    string descripcion = sel.Rows[i]["Descripcion"].ToString();

                    lsret.Add(new SelectListItem
                    {
                        Value = id,
                        Text = descripcion,
                        Selected = seleccionados != null && seleccionados.Contains(id)
                    });
                }
            }
            return lsret;
        }

        protected List<SelectListItem> ListaSiNo()
        {
            var lista = new List<SelectListItem>
                    {
                        new SelectListItem { Text = "(todo)", Value = "" },
                        new SelectListItem { Text = "Sí", Value = "S" },
                        new SelectListItem { Text = "No", Value = "N" }
                    };
            return lista;
        }

        /// <summary>
        /// Answers "1" both when the code is empty and when it validates, and "0" with a message
        /// otherwise. Unexpected errors are passed to UtilHGPrc.EventoCatch, and the text it
        /// returns becomes the message.
        /// </summary>
        [HttpPost]
        public ActionResult ValidarOcurrencia(OcurrenciaHistoriaFiltro Modelo)
        {
            try
            {
                if(!string.IsNullOrEmpty(Modelo.CodOcurrencia)) {
                    using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
                    {
                        procesos.ValidarOcurrencia(Modelo.CodOcurrencia, "ocurrencia");
                    }
                }
                return Json(new { respuesta = "1" }, JsonRequestBehavior.AllowGet);
            }
            catch (ApplicationException ex)
            {
                return Json(new { respuesta = "0", msg = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { respuesta = "0", msg = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ConsultaVacantes/ValidarOcurrencia") }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the grade list for the given position, or an empty list when no code was sent.
        /// On any error it sets status 500 and returns the exception message.
        /// </summary>
        [HttpPost]
        public JsonResult ValidarCargoEmpresa(OcurrenciaHistoriaFiltro Modelo)
        {
            try
            {
                List<SelectListItem> lista = new List<SelectListItem>();
                if (!string.IsNullOrWhiteSpace(Modelo.CodCargoEmpresa))
                    lista = LsSelASelectList(new GradoLsSel(Modelo.CodCargoEmpresa,DateTime.Now, string.Empty, Motor));
                return Json(lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                Response.StatusCode = 500;
                return Json(new { msg = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Rebuilds the sort options for the chosen column group under the same CodFiltro; a blank
        /// group gives an empty list.
        /// </summary>
        [HttpPost]
        public JsonResult ValidarOrdenar(OcurrenciaHistoriaFiltro Modelo)
        {
            try
            {
                List<SelectListItem> lista = new List<SelectListItem>();
                if (!string.IsNullOrWhiteSpace(Modelo.FiltroSeleccionar))
                    lista = LsSelASelectList(new FiltroOrdenLsSel(Motor, false, CodFiltro, Modelo.FiltroSeleccionar));
                return Json(lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                Response.StatusCode = 500;
                return Json(new { msg = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        
        #region Métodos de apoyo

        /// <summary>
        /// The DataTable is changed in place: the internal state column is removed before export,
        /// so callers should not reuse it expecting that column. An empty or null table throws
        /// instead of producing an empty file.
        /// </summary>
        public FileResult ExportarArchivoExcel(DataTable dtFuenteDatos)
        {
            if (dtFuenteDatos == null || dtFuenteDatos.Rows.Count == 0)
            {
                throw new ApplicationException("No hay datos para exportar.");
            }

            // Remover columnas que no se deben exportar
            if (dtFuenteDatos.Columns.Contains("CODESTADOOCURRENCIAFRM"))
            {
                dtFuenteDatos.Columns.Remove("CODESTADOOCURRENCIAFRM");
            }

            using (var wb = new XLWorkbook())
            {
                // The same name is used for the sheet and for the inserted table.
                var ws = wb.Worksheets.Add("Gestionar Vacantes");
                
                ws.Cell(1, 1).InsertTable(dtFuenteDatos, "Gestionar Vacantes", false);
                ws.Columns().AdjustToContents();
                // Keeps the header row visible while scrolling.
                ws.SheetView.FreezeRows(1);

                // Estilo de encabezado
                var headerRow = ws.RangeUsed().FirstRowUsed();
                headerRow.Style.Font.Bold = true;
                headerRow.Style.Fill.BackgroundColor = XLColor.LightGray;
                headerRow.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;

                // The name has minute precision, so two exports in the same minute get the same
                // file name.
                string filename = $"GestionarVacantes_{DateTime.Now:yyyyMMddHHmm}.xlsx";

                using (var stream = new System.IO.MemoryStream())
                {
                    wb.SaveAs(stream);
                    stream.Position = 0;
                    return File(stream.ToArray(),
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                        filename);
                }
            }
        }

        #endregion

        /// <summary>
        /// With Opciones 0 the filter stays "1 = 1" and every dependency is offered. A positive
        /// value limits the list to active dependencies whose type has that option count, for
        /// example Opciones 3 adds "AND D.ACTIVA = 'S' AND DT.OPCIONES = 3".
        /// </summary>
        public PartialViewResult BuscarDependenciaConsultaVacante(string CampoCodigo = "CODDEPENDENCIA", string CampoDescripcion = "DEPENDENCIA",
            string CodDependencia = "", string Dependencia = "", string CampoEtiqueta = "Dependencia", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, int Opciones = 0)
        {
            string filtro = "1 = 1";
            
            if(Opciones > 0)
                filtro += string.Format(" AND D.ACTIVA = 'S' AND DT.OPCIONES = {0}", Opciones);
            ViewBag.JsBuscar = BuscarEOJs.BuscarDependenciaXOpciones_TEOIl(filtro, CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodDependencia;
            ViewBag.Descripcion = Dependencia;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Url.Action with only an action name resolves against the current controller's route.
            ViewBag.NombreAccion = Url.Action("BuscarDependenciaDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            return PartialView("Buscar");
        }

        /// <summary>
        /// A blank CodCargoTipo leaves all positions searchable; otherwise only active positions of
        /// that position type are offered.
        /// </summary>
        public PartialViewResult BuscarCargoEmpresaConsultaVacante(string CampoCodigo = "CodCargoEmpresa", string CampoDescripcion = "CargoEmpresa",
            string CodCargoEmpresa = "", string CargoEmpresa = "", string CampoEtiqueta = "Cargo", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string CodCargoTipo = "")
        {
            string filtro = "1 = 1";
            
            if(!string.IsNullOrWhiteSpace(CodCargoTipo))
                filtro += " AND CODCARGOTIPO = " + Motor.Sql.Cadena(CodCargoTipo) + " AND ACTIVO = 'S'";

            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarJs.BuscarCargoEmpresaCargoTipo
                (filtro,
                CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCargoEmpresa;
            ViewBag.Descripcion = CargoEmpresa;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarCargoEmpresaConsultaVacanteDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            return PartialView("Buscar");
        }

        /// <summary>
        /// Returns the description of an active position with that code, or an empty string when
        /// none matches, as plain text for the lookup widget.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarCargoEmpresaConsultaVacanteDescripcion(string Codigo)
        {
            string r = string.Empty;

            r = Motor.LeerEscalar("CARGOEMPRESA", "CARGOEMPRESACARGOTIPO_VPP", " ACTIVO = 'S' AND CODCARGOEMPRESA = " + Motor.Sql.Cadena(Codigo), "").ToString();
            
            return Content(r);
        }
    }
}
