using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Web;
using System.Web.Mvc;

using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.ED.Modelo;

using EvbeLio.ED.Proceso;
using EvbeLio.ED.Web;

using System.ComponentModel.Design;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Controllers
{
    public class GerentesBaseController : HGBaseController
    {
        /// <summary>
        /// Runs before every action in this controller, so messages stored in session by an earlier
        /// request are cleared and not shown again.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            //Limpiar mensajes desde sesión
            Mensajes.Limpiar();
        }

        #region Gerentes (Encabezado y Números Evaluados)

        [HttpGet]
        public ActionResult Encabezado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            GerenteEncabezado model = null;
            try
            {
                ED.Proceso.EvaluacionEmpleado3Prc ep3Prc;
                // The using block disposes the process object even when the load throws.
                using (ep3Prc = new ED.Proceso.EvaluacionEmpleado3Prc(Motor))
                {
                    model = ep3Prc.CargarGerentesEncabezado(codEvaluacion, codEmpleado, secuencia);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException is shown to the user as an informational message, and any
                // other exception goes through MostrarMensajes(ex). This catch must stay before
                // the general one, or it could never be reached.
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // If loading fails, the model stays null and the partial is still rendered, so
            // _GerentesEncabezado must accept a null model.
            return PartialView("_GerentesEncabezado", model);
        }

        /// <summary>
        /// This POST action shares the name Encabezado with the GET action and has the same body,
        /// so any change should be made to both.
        /// </summary>
        [ActionName("Encabezado"), HttpPost]
        public ActionResult EncabezadoPost(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            GerenteEncabezado model = null;
            try
            {
                ED.Proceso.EvaluacionEmpleado3Prc ep3Prc;
                using (ep3Prc = new ED.Proceso.EvaluacionEmpleado3Prc(Motor))
                {
                    model = ep3Prc.CargarGerentesEncabezado(codEvaluacion, codEmpleado, secuencia);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return PartialView("_GerentesEncabezado", model);
        }


        #endregion

        #region Buscador en Partial View (Empleado Par)
        /// <summary>
        /// Muestra el partial donde ejecutará el buscador de empleado par
        /// </summary>
        /// <param name="CodEmpleado">Empleado Votante, implica No poder votarse a si mismo</param>
        /// <param name="CampoCodigo">Nombre del Campo para el Código</param>
        /// <param name="CampoDescripcion">Nombre del Campo para la Descripción</param>
        /// <param name="CodEmpleadoPar">Par "Empleado que será votad" para validación de no autovoto</param>
        /// <param name="EmpleadoPar">Par "Empleado que será votado"</param>
        /// <param name="CampoEtiqueta">Nombre del Campo Etiqueta</param>
        /// <param name="EsRequerido">Validar si el campo debe ser obligatorio el Diligenciamiento</param>
        /// <param name="CampoDescripcionHabilitado">Para usar Autocomplete enviar esta propiedad en false</param>
        /// <param name="Clase">Para cambiar la clase por defecto</param>
        /// <returns></returns>
        public PartialViewResult BuscarEmpleadoPar(decimal CodEmpleado = 0, string CampoCodigo = "CodEmpleadoPar", string CampoDescripcion = "EmpleadoPar", string CodEmpleadoPar = "", string EmpleadoPar = "", string CampoEtiqueta = "Empleado Par", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            ViewBag.JsBuscar = BuscarEDJs.BuscarEmpleadoEquipoIl(CodEmpleado, CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEmpleadoPar;
            ViewBag.Descripcion = EmpleadoPar;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The view sends TAB and autocomplete lookups to this action, so renaming
            // BuscarEmpleadoParDescripcion breaks those lookups.
            ViewBag.NombreAccion = Url.Action("BuscarEmpleadoParDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        /// <summary>
        /// Carga los datos de empleado cuando presiona TAB y cuando utilizan la opción Autocomplete.
        /// retorna en un string los campos que utilizará el JS para mostrar descripción
        /// </summary>
        /// <param name="Codigo">Empleado que será Validado</param>
        /// <returns></returns>
        [HttpPost]
        public ContentResult BuscarEmpleadoParDescripcion(string Codigo)
        {
            string strEmpleado = string.Empty;
            ClasesGeneralesPrc clasPrc = new ClasesGeneralesPrc(Motor);
            // The blank check runs first, so EsNumero never gets null or whitespace. Non-numeric
            // codes skip the lookup, and the client gets empty content.
            if (!string.IsNullOrWhiteSpace(Codigo) && Validar.EsNumero(Codigo))
                strEmpleado = clasPrc.ValidarEmpleado(Codigo, true);
            return Content(strEmpleado);
        }

        #endregion

        #region Conversion de Tabla a listado
        /// <summary>
        /// Convierte un DTable a una lista de las clases de mvc.html
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> selecList = new List<SelectListItem>();
            // A null or empty table gives an empty list, never null.
            if ((dataSource != null) && (dataSource.Rows.Count > 0))
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem list = new SelectListItem();
                    // Each row needs "Codigo" and "Descripcion" columns, because a missing column
                    // makes the indexer throw. A DBNull value becomes an empty string.
                    list.Value = dataSource.Rows[i]["Codigo"].ToString();
                    list.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    selecList.Add(list);
                }
            }
            return selecList;
        }
        #endregion
    }
}
