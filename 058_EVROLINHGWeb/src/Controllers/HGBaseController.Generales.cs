/*
 * Shared controller actions and helpers for the HG web module, all working through the inherited
 * Motor database engine, Session and ViewBag. It builds the generic "Buscar" lookup partial for
 * hour programmings and answers its description lookups, and records export requests with a row
 * cap that depends on the database provider. It also sets ViewBag flags for toolbar buttons, reads
 * texts from MENSAJE_TH, logs habeas data acceptance and serves the policy PDF. The remaining
 * actions look up an external user, storing the result in Session, and fill the access reason list
 * for views.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.Mvc;
using EvbeLio.Rpt.Proceso;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EVROLIN.HG.Web.Controllers
{
    public partial class HGBaseController : Controller
    {
        #region Métodos 
        /// <summary>
        /// Fills ViewBag with the search script, field names and current code and description, then
        /// renders the shared "Buscar" partial.
        /// </summary>
        public PartialViewResult BuscarProgramacionHoras(string CampoCodigo = "CODPROGRAMACION", string CampoDescripcion = "PROGRAMACION", string CodProgramacion = "", string Programacion = "", string CampoEtiqueta = "Programación", bool EsRequerido = false, bool CampoProgramacionHabilitado = false, string CodEmpleadoResponsable = "")
        {
            string filtroResponsable = string.Empty;
            // A blank or whitespace responsible code leaves the filter empty; otherwise it must
            // parse as a number.
            if (!string.IsNullOrWhiteSpace(CodEmpleadoResponsable))
            {
                decimal codResponsable;
                // Parsing is invariant-culture, and a non-numeric value throws before any ViewBag
                // entry is set.
                if (!decimal.TryParse(CodEmpleadoResponsable.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out codResponsable))
                    throw new ArgumentException("El código del empleado responsable debe ser numérico", "CodEmpleadoResponsable");
                // The filter is built from the parsed decimal, not the raw text, so " 1234 "
                // becomes "CODEMPLEADORESPONSABLE = 1234".
                filtroResponsable = "CODEMPLEADORESPONSABLE = " + codResponsable.ToString(CultureInfo.InvariantCulture);
            }
            ViewBag.JsBuscar = BuscarJs.BuscarProgramacionHorasResponsable(filtroResponsable, CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodProgramacion;
            ViewBag.Descripcion = Programacion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The partial posts typed codes to this action to fetch the matching description.
            ViewBag.NombreAccion = Url.Action("BuscarProgramacionHorasDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoProgramacionHabilitado;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarProgramacionHorasDescripcion(string Codigo)
        {
            string descripcion = string.Empty;
            using (EvbeLio.HG.BD.ClasesGeneralesHGBD db = new EvbeLio.HG.BD.ClasesGeneralesHGBD(Motor))
            {
                // A blank code returns empty content without querying, though the database object
                // is still created and disposed.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    descripcion = db.ValidarProgramacionHoras(Codigo);
            }
            return Content(descripcion);
        }

        [HttpPost]
        public JsonResult VariableSesion(int Valor, string NombreVariable)
        {
            // The key is prefixed with "HG_", so NombreVariable "Pagina" stores the boxed int
            // under Session["HG_Pagina"].
            Session["HG_" + NombreVariable] = Valor;
            return Json(new { Success = 1 });
        }

        [Obsolete("Método obsoleto, por favor usar el método 'ExportarFiltro'")]
        protected void Exportar(string NombreVistaUsuario, string CodModulo, string sqlWhere, string Area = "")
        {
            long codPeticion = 0;
            using (ExportarFiltroPrc ExportarFiltroPrc = new ExportarFiltroPrc(Motor))
            {
                // Caps the export at 5000 rows: SqlClient gets "TOP 5000" and OracleClient gets
                // "ROWNUM < 5001", while other providers get no cap. sqlWhere follows "WHERE 1=1",
                // so it must begin with " AND ...".
                string Sql = "SELECT " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? "TOP 5000" : string.Empty) + " * FROM " + NombreVistaUsuario + " WHERE 1=1 " + sqlWhere + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " AND ROWNUM < 5001" : string.Empty);
                // The request label is "Filtro " + Area + controller name. The returned request
                // code is shown to the user through Mensajes and MostrarMensajes.
                codPeticion = ExportarFiltroPrc.GenerarExportar("Filtro " + Area + " " + Url.RequestContext.RouteData.Values["controller"].ToString() + " ", CodModulo, Sql);
                Mensajes.Agregar("Se creó la petición " + codPeticion.ToString() + " en donde encontrará la información exportada.");
                MostrarMensajes(Mensajes);
            }
        }

        [Obsolete("Método obsoleto, por favor usar el método 'ExportarFiltro'")]
        protected void Exportar(string Sql, string CodModulo, string Area = "")
        {
            long codPeticion = 0;
            using (ExportarFiltroPrc ExportarFiltroPrc = new ExportarFiltroPrc(Motor))
            {
                // Wraps the caller's query as a derived table so that the same row cap can be
                // applied to any SELECT.
                Sql = "SELECT " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? "TOP 5000" : string.Empty) + " * FROM (" + Sql + ") WHERE 1=1 " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " AND ROWNUM < 5001" : string.Empty);
                codPeticion = ExportarFiltroPrc.GenerarExportar("Filtro " + Area + " " + Url.RequestContext.RouteData.Values["controller"].ToString() + " ", CodModulo, Sql);
                Mensajes.Agregar("Se creó la petición " + codPeticion.ToString() + " en donde encontrará la información exportada.");
                MostrarMensajes(Mensajes);
            }
        }

        protected void ExportarFiltro(object oModeloFiltro, string sVistaUsuario, string sNombreFuncionalidad)
        {
            using (EVROLIN.HG.Proceso.FiltroEstandarPrc FiltroEstandarPrc = new EVROLIN.HG.Proceso.FiltroEstandarPrc(Motor))
            {
                Dictionary<string, string> parametrosVisibles = new Dictionary<string, string>();
                Dictionary<string, string> parametrosOcultos = new Dictionary<string, string>();
                string tags = string.Empty;
                // The dictionaries and tags only receive the out arguments of
                // CargarFiltroCommandMVC, which gets the user view name and empty or null values
                // for the rest.
                FiltroEstandarPrc.CargarFiltroCommandMVC(string.Empty, null, out parametrosVisibles, out parametrosOcultos, out tags, null, sVistaUsuario);
            }
        }

        /// <summary>
        /// Every flag defaults to true, so a controller only passes false for the buttons its view
        /// should hide.
        /// </summary>
        protected void ConfigurarBotones(bool bImplementaBtnFiltro = true, bool bImplementaBtnNuevo = true, bool bImplementaBtnEliminar = true, bool bImplementaBtnExportar = true, bool bImplementaBtnGuardar = true)
        {
            ViewBag.HG_ImplementaBtnFiltro = bImplementaBtnFiltro;
            ViewBag.HG_ImplementaBtnNuevo = bImplementaBtnNuevo;
            ViewBag.HG_ImplementaBtnEliminar = bImplementaBtnEliminar;
            ViewBag.HG_ImplementaBtnExportar = bImplementaBtnExportar;
            ViewBag.HG_ImplementaBtnGuardar = bImplementaBtnGuardar;
        }

        protected void NoImplementaNavegacion()
        {
            // Only ever sets the flag to false; nothing here sets it back to true.
            ViewBag.HG_ImplementaNavegacion = false;
        }

        public ContentResult TraerMensaje(string codMensaje)
        {
            // The code is quoted through Motor.Sql.Cadena before being placed in the query, and it
            // is HTML-encoded in the descriptive second argument.
            return Content(Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TH WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje " + HttpUtility.HtmlEncode(codMensaje)).ToString());
        }

        public ContentResult AceptarHabeasData(string funcionalidad, string referencia)
        {
            // The certificate user is converted to decimal and logged as the employee code, so a
            // non-numeric user is rejected first.
            if (!Validar.EsNumero(Motor.Certificado.Usuario))
                throw new System.ApplicationException("No se puede insertar el log de habeas data para un usuario NO númerico");

            using (HabeasDataPrc habeasDataPrc = new HabeasDataPrc(Motor))
            {
                habeasDataPrc.InsertarLog(Convert.ToDecimal(Motor.Certificado.Usuario), funcionalidad, referencia);
            }
            // After logging, both acceptance actions return the same configured ALEHABDAT message
            // text.
            string codMensaje = "ALEHABDAT";
            return Content(Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TH WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje " + codMensaje).ToString());
        }

        public ContentResult AceptarHabeasDataWeb(string funcionalidad, string referencia, decimal codEmpleado)
        {
            // Uses the employee code supplied by the caller instead of the session user, rejecting
            // zero and negative values.
            if (codEmpleado <= 0)
                throw new System.ApplicationException("No se puede insertar el log de habeas data para un usuario que no existe");

            using (HabeasDataPrc habeasDataPrc = new HabeasDataPrc(Motor))
            {
                habeasDataPrc.InsertarLog(Convert.ToDecimal(codEmpleado), funcionalidad, referencia);
            }
            string codMensaje = "ALEHABDAT";
            return Content(Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TH WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje " + codMensaje).ToString());
        }

        public ActionResult DescargarDocumentoHabeasData()
        {
            try
            {
                RepositorioNASPrc repositorioNAS = new RepositorioNASPrc();
                // Fetches the fixed policy file from Archivos/HabeasData in the repository and
                // sends it as a download under the same name.
                var rutaArchivo = repositorioNAS.DescargarDocumento(System.IO.Path.Combine("Archivos", "HabeasData"), "Politica-tratamiento-datos.pdf");
                string contentType = MimeTypesUtil.GetContentType("Politica-tratamiento-datos.pdf");

                return File(rutaArchivo, contentType, "Politica-tratamiento-datos.pdf");
            }
            catch (Exception ex)
            {
                // Any failure becomes a plain-text "Error: ..." content response instead of a
                // file.
                return Content("Error: " + ex.Message);
            }
        }

        [HttpGet]
        public JsonResult ObtenerEtiqueta(string codEtiqueta, string valorDefecto)
        {
            try
            {
                // If reading the label throws for any reason, the caller still gets valorDefecto.
                string etiqueta = Motor.LeerEtiqueta(codEtiqueta, valorDefecto);
                return Json(new { Response = etiqueta }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(new { Response = valorDefecto }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult ConsultarUsuarioExterno(decimal CodTipoDocumentoFiltro, string IdentificacionFiltro, decimal CodEmpleadoFiltro, decimal MotivoAccesoFiltro)
        {
            try
            {
                using (UsuarioExternoPrc usuarioexterno = new UsuarioExternoPrc(Motor))
                {
                    // First checks the link between document, identification, employee and access
                    // reason. The person record is loaded only when that link exists.
                    var resUsuExterno = usuarioexterno.SeleccionarEmpleado(CodTipoDocumentoFiltro, IdentificacionFiltro, CodEmpleadoFiltro, MotivoAccesoFiltro);
                    if (resUsuExterno != null)
                    {
                        var resultado = usuarioexterno.Seleccionar(CodTipoDocumentoFiltro, IdentificacionFiltro);
                        // Null parts concatenate as empty, and each pair is trimmed: "Ana", "",
                        // "Ruiz", "Gil" gives "Ana Ruiz Gil". An empty Success string marks the
                        // found case.
                        var data = new { Success = string.Empty, Text = ((resultado.NOMBRE1 + " " + resultado.NOMBRE2).Trim() + " " + (resultado.APELLIDO1 + " " + resultado.APELLIDO2).Trim()).Trim() };

                        // Both objects stay in Session, where later requests can read them.
                        Session["UsuarioExterno"] = resultado;
                        Session["UsuarioExternoEmpleado"] = resUsuExterno;

                        return Json(data, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        // The not-found reply carries a Response property, while any exception
                        // yields empty Success and Text.
                        return Json(new { Response = "No se encontro usuario externo"}, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (Exception)
            {
                return Json(new { Success = "", Text = "" }, JsonRequestBehavior.AllowGet);
            }
        }

        public void CargarListaMotivoAcceso()
        {
            using (UsuarioExternoPrc usuarioexterno = new UsuarioExternoPrc(Motor))
            {
                var MotivoAcceso = usuarioexterno.CargarListaMotivoAcceso();
                var resultado = new List<SelectListItem>();
                // Maps each access reason to a SelectListItem, with the code as value and the name
                // as text. No reasons leaves an empty list in ViewBag.ListaMotivoAcceso.
                foreach (MotivoAcceso_TH item in MotivoAcceso)
                {
                    SelectListItem selectListItem = new SelectListItem();
                    selectListItem.Value = item.CODMOTIVOACCESO.ToString();
                    selectListItem.Text = item.MOTIVOACCESO.ToString();
                    resultado.Add(selectListItem);
                }
                ViewBag.ListaMotivoAcceso = resultado;
            }

        }
        #endregion
    }
}
