/*
 * Base MVC controller that supplies helpers for building drop-down item lists, plus a pair of
 * actions for each lookup entity: department, bank, branch, user, health entity and diagnosis.
 * Each Buscar* action loads ViewBag with the form field names, the initial code and description,
 * the label, the required and enabled flags, a CSS class and the URL of its companion *Descripcion
 * action, then renders the shared "Buscar" partial view. The companion POST action receives a code
 * and returns the description text that ClasesGeneralesPrc or ClasesGeneralesBD produces for it.
 * Each data object is opened with Motor and disposed after a single lookup. A blank code skips the
 * lookup and returns empty content.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.PP.Web.Controllers
{
    /// <summary>
    /// Motor, ViewBag, Url, PartialView and Content come from the HGBaseController hierarchy. Every
    /// public action here is inherited by controllers that derive from this class.
    /// </summary>
    public class PensionadoNominaBase : EVROLIN.HG.Web.Controllers.HGBaseController
    {
        #region Metodos

        #region Controles 

        #region Generales

        /// <summary>
        /// Convierte un DataTable en una Lista de SelectListItems (Id, Descripcion)
        /// </summary>
        /// <param name="dataSource">Source</param>
        /// <returns>Lista de Select List item</returns>
        protected List<SelectListItem> DataSourceASelectList(System.Data.DataTable dataSource)
        {
            // The result is never null. It stays empty when dataSource is null or has no rows.
            List<SelectListItem> selectListItems = new List<SelectListItem>();

            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                // Rows are copied in table order, one item per row, so the option order is the
                // order of the query result.
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem selectListItem = new SelectListItem();

                    // The row must have columns named "Codigo" and "Descripcion". A DBNull value
                    // becomes an empty string through ToString.
                    selectListItem.Value = dataSource.Rows[i]["Codigo"].ToString();
                    selectListItem.Text = dataSource.Rows[i]["Descripcion"].ToString();

                    selectListItems.Add(selectListItem);
                }
            }

            return selectListItems;
        }

        /// <summary>
        /// Convierte una Lista en un select list
        /// </summary>
        /// <typeparam name="T">Entidad</typeparam>
        /// <param name="lista">Lista de la Entidad T</param>
        /// <param name="valueField">Columna que se debe agregar como value</param>
        /// <param name="textField">Columna que se debe agregar como texto</param>
        /// <param name="agregarItemSeleccionar">Indica si desea agregar el elemento seleccionar</param>
        /// <param name="agregarItemTodo">Indica si desea agregar el elemento todo</param>
        /// <param name="agregarItemNinguno">Indica si desea agregar el elemento ninguno</param>
        /// <returns>Lista que se carga en el lsitbox</returns>
        protected IEnumerable<SelectListItem> CargarSelectList<T>(IEnumerable<T> lista, string valueField, string textField, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false)
            where T : class
        {
            // valueField and textField are property names that SelectList resolves on each item of
            // lista. lista is then wrapped with an optional placeholder by the private overload.
            SelectList selectList = new SelectList(lista, valueField, textField);
            return CargarSelectList(selectList, agregarItemSeleccionar, agregarItemTodo, agregarItemNinguno);
        }

        private IEnumerable<SelectListItem> CargarSelectList(IEnumerable<SelectListItem> selectList, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false)
        {
            var itemSeleccionar = agregarItemSeleccionar ? "(seleccionar)" : (agregarItemTodo ? "(todo)" : (agregarItemNinguno ? "(ninguno)" : ""));

            // With no flag set the text is "", so this branch is skipped and no placeholder
            // appears.
            if (!string.IsNullOrWhiteSpace(itemSeleccionar))
            {
                // The placeholder has an empty Value, so a form that posts it sends an empty code.
                List<SelectListItem> selectListItemSeleccionar = new List<SelectListItem>() { new SelectListItem() { Value = "", Text = itemSeleccionar } };
                // Union is lazy LINQ, so nothing is combined until the view enumerates the result.
                // The placeholder comes first, followed by the SelectList items.
                return selectListItemSeleccionar.Union(selectList);
            }
            else
            {
                // The SelectList is returned as is, with no placeholder.
                return selectList;
            }
        }

        /// <summary>
        /// Convierte un Diccionario en una Lista de SelectListItems (Id, Descripcion)
        /// </summary>
        /// <param name="diccionario">Diccionario</param>
        /// <param name="valorInicial">Valor por inicar por defecto el select list</param>
        /// <returns>Lista de Select List item</returns>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();

            // The empty-valued first option is added only when valorInicial has visible text. Its
            // text is valorInicial itself.
            if (!String.IsNullOrWhiteSpace(valorInicial))
                selectListItems.Add(new SelectListItem() { Value = "", Text = valorInicial });

            // A null diccionario makes this foreach throw NullReferenceException. Items follow the
            // dictionary's enumeration order, with Key as value and Value as text.
            foreach (KeyValuePair<string, string> item in diccionario)
            {
                selectListItems.Add(new SelectListItem() { Value = item.Key, Text = item.Value });
            }

            return selectListItems;
        }

        #endregion Generales

        #region ClasesGenerales

        #region Departamento
        /// <summary>
        /// Busqueda la entidad p_TH_Departamento
        /// </summary>
        public PartialViewResult BuscarDepartamento(string CampoCodigo = "CodDepartamento", string CampoDescripcion = "Departamento", string CodDepartamento = "", string Departamento = "", string CampoEtiqueta = "Departamento", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            // BuscarJs builds the client search script from the code and description field names.
            // The first argument is empty here, unlike in BuscarSucursal.
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarJs.BuscarDepartamento("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            // Codigo and Descripcion hold the initial values shown in the control. CampoCodigo and
            // CampoDescripcion are the field names they are rendered under.
            ViewBag.Codigo = CodDepartamento;
            ViewBag.Descripcion = Departamento;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Url.Action with only an action name targets the current controller. A derived
            // controller that renders this partial therefore points at its own inherited
            // BuscarDepartamentoDescripcion.
            ViewBag.NombreAccion = Url.Action("BuscarDepartamentoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            // Every lookup action renders this one "Buscar" partial and differs only in the
            // ViewBag values set above.
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarDepartamentoDescripcion(string Codigo)
        {
            string valor = string.Empty;

            // The process object is created and disposed even when Codigo is blank, so one is
            // opened per request.
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                // A null, empty or whitespace code leaves valor empty, and the response body is
                // then empty.
                if (!String.IsNullOrWhiteSpace(Codigo))
                    valor = prc.ValidarDepartamento(Codigo, false);
            }
            return Content(valor);
        }
        #endregion Departamento

        #region Banco
        /// <summary>
        /// Busqueda la entidad p_TH_Banco
        /// </summary>
        public PartialViewResult BuscarBanco(string CampoCodigo = "CodBanco", string CampoDescripcion = "Banco", string CodBanco = "", string Banco = "", string CampoEtiqueta = "Banco", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            // Same ViewBag layout as the department lookup. Only the script builder and the
            // companion action differ.
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarJs.BuscarBanco("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodBanco;
            ViewBag.Descripcion = Banco;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarBancoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarBancoDescripcion(string Codigo)
        {
            string valor = string.Empty;

            // The description comes from ValidarBanco. Whatever string it returns is sent
            // unchanged as the response body.
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                if (!String.IsNullOrWhiteSpace(Codigo))
                    valor = prc.ValidarBanco(Codigo, false);
            }
            return Content(valor);
        }
        #endregion Banco   

        #region Sucursal
        /// <summary>
        /// Busqueda la entidad gf_TH_BancoSucursal
        /// </summary>
        public PartialViewResult BuscarSucursal(string CampoCodigo = "CodBancoSucursal", string CampoDescripcion = "BancoSucursal", string CodBanco = "", string CodBancoSucursal = "", string BancoSucursal = "", string CampoEtiqueta = "Sucursal", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            // CodBanco is passed to the script builder as its first argument, while the other
            // lookups pass "".
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarJs.BuscarSucursal(CodBanco, CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            // The initial code comes from CodBancoSucursal, not CodBanco. CodBanco is used only
            // for the script.
            ViewBag.Codigo = CodBancoSucursal;
            ViewBag.Descripcion = BancoSucursal;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarSucursalDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarSucursalDescripcion(string Codigo)
        {
            string valor = string.Empty;

            // This lookup goes straight to the data layer, ClasesGeneralesBD, rather than the Prc
            // process class used by the others.
            using (ClasesGeneralesBD db = new ClasesGeneralesBD(Motor))
            {
                if (!String.IsNullOrWhiteSpace(Codigo))
                    valor = db.ValidarBancoSucursal(decimal.Parse(Codigo));
            }
            return Content(valor);
        }
        #endregion Sucursal

        #region Usuario
        /// <summary>
        /// Busqueda la entidad p_TH_Usuario
        /// </summary>
        public PartialViewResult BuscarUsuario(string CampoCodigo = "Usuario", string CampoDescripcion = "DescripcionUsuario", string Usuario = "", string DescripcionUsuario = "", string CampoEtiqueta = "Usuario", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            // The user search uses the BuscaUsuario_TH script builder. The initial code comes from
            // the Usuario parameter.
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarJs.BuscaUsuario_TH("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Usuario;
            ViewBag.Descripcion = DescripcionUsuario;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarUsuarioDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarUsuarioDescripcion(string Codigo)
        {
            string valor = string.Empty;

            // The user description comes from ValidarUsuario and is returned unchanged.
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                if (!String.IsNullOrWhiteSpace(Codigo))
                    valor = prc.ValidarUsuario(Codigo, false);
            }
            return Content(valor);
        }
        #endregion Usuario

        #endregion ClasesGenerales

        #region Pensionado
        /// <summary>
        /// Busqueda la entidad pp_TH_EntidadSaludPensionado
        /// </summary>
        public PartialViewResult BuscarEntidadSaludPensionado(string CampoCodigo = "CodEntidadSaludPensionado", string CampoDescripcion = "EntidadSaludPensionado", string CodEntidadSaludPensionado = "", string EntidadSaludPensionado = "", string CampoEtiqueta = "Entidad Salud", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            // Same pattern as the other lookups, with default field names for the health entity
            // and the label "Entidad Salud".
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarJs.BuscarEntidadSaludPensionado("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEntidadSaludPensionado;
            ViewBag.Descripcion = EntidadSaludPensionado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarEntidadSaludPensionadoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarEntidadSaludPensionadoDescripcion(string Codigo)
        {
            string valor = string.Empty;

            // The description comes from ValidarEntidadSaludPensionado and is returned unchanged.
            // A blank code skips the call.
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                if (!String.IsNullOrWhiteSpace(Codigo))
                    valor = prc.ValidarEntidadSaludPensionado(Codigo, false);
            }
            return Content(valor);
        }


        /// <summary>
        /// Busqueda la entidad pp_TH_DiagnosticoPensionado
        /// </summary>
        public PartialViewResult BuscarDiagnosticoPensionado(string CampoCodigo = "CodDiagnosticoPensionado", string CampoDescripcion = "DiagnosticoPensionado", string CodDiagnosticoPensionado = "", string DiagnosticoPensionado = "", string CampoEtiqueta = "Diagnostico", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            // Same pattern as the other lookups, with default field names for the diagnosis and
            // the label "Diagnostico".
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarJs.BuscarDiagnosticoPensionado("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodDiagnosticoPensionado;
            ViewBag.Descripcion = DiagnosticoPensionado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarDiagnosticoPensionadoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarDiagnosticoPensionadoDescripcion(string Codigo)
        {
            string valor = string.Empty;

            // The description comes from ValidarDiagnosticoPensionado, opened with Motor and
            // disposed after the single call.
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                if (!String.IsNullOrWhiteSpace(Codigo))
                    valor = prc.ValidarDiagnosticoPensionado(Codigo, false);
            }
            return Content(valor);
        }

        #endregion Pensionado

        #endregion Controles

        #endregion Metodos
    }
}
