/*
 * Search screen for the signed-in employee's travel expense requests. It filters by code, date
 * range, process task, state and year, lists the results in a paged grid, and redirects to other
 * controls to create, view, modify or settle a request. OnInit builds one Motor from the session
 * certificate and the three process objects that share it. Page_Load then reads the employee code
 * from session and prepares the Modificar label and confirmation text that ItemDataBound puts on
 * each row. The button and grid command handlers turn exceptions into an on-page message or alert.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using EvbeLio.VT.Proceso;
using EvbeLio.VT.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.EL
{
    public class SolicitudViaticoFltUC : System.Web.UI.UserControl
    {
        private SolicitudViaticoPrc prcSolicitudViatico;
        private ClasesGeneralesPrc prcClasesGenerales;
        private ViaticoPrc prcViatico;
        private Motor motor;
        private decimal codEmpleado;
        private string _lnkModificarEtiqueta;
        private string _lnkModificarMensaje;

        #region Controles del formulario
        protected TextBox txtCodSolicitudViatico;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected DropDownList ddlProcesoTarea;
        protected DropDownList ddlEstado;
        protected DropDownList ddlVigencia;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected DataGrid dgSolicitudViatico;
        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;
            // The flags are set on every request before any event handler runs, so they are in
            // place whenever a handler calls into these process objects.
            prcSolicitudViatico.EsHumanoEL = true;
            prcViatico.EsHumanoEL = true;
            AsignarParametros();
            Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());
            // The label and message are rebuilt on each request because they live in fields.
            // ItemDataBound reads them whenever the grid is bound, on first load or on a postback.
            _lnkModificarEtiqueta = prcClasesGenerales.Etiqueta("VTSolicitudViaticoFltModificar", "Modificar");
            _lnkModificarMensaje = prcClasesGenerales.ConfiguracionTexto((int)TipoConfiguracionTexto.ViaticosSolicitudViaticoFltModificarMensajeConfirmacion, "Esta opción le permitirá realizar una adición de dinero a su solicitud inicial. El sistema creará una nueva solicitud de Viáticos. Desea continuar?");
            if (!Page.IsPostBack)
                CargarListas();
        }

        protected override void OnInit(EventArgs e)
        {
            // These objects are created before base.OnInit and before Load, so Page_Load and all
            // event handlers can use them.
            motor = new Motor((Certificado)Page.Session["Certificado"]);
            prcSolicitudViatico = new SolicitudViaticoPrc(motor);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            prcViatico = new ViaticoPrc(motor);
            base.OnInit(e);
        }

        private void CargarListas()
        {
            // Request.Params combines query string, form, cookies and server variables; only a
            // MostrarMensaje value of exactly S shows the save alert.
            if (!String.IsNullOrEmpty(Page.Request.Params["MostrarMensaje"]))
            {
                if (Page.Request.Params["MostrarMensaje"] == "S")
                    Page.RegisterStartupScript("Ventana", "<script> alert('Se guardo satisfactoriamente la solicitud de viático'); </script>");
            }
            // Cargar los tipos de proceso tarea
            LsSel procesoTareaLs = prcClasesGenerales.CargarListaProcesoTarea(true, false, false);
            UtilVTWeb.CargarLista(ddlProcesoTarea, procesoTareaLs);
            CargarVigencia();
        }
        /// <summary>
        /// Carga los años desde el actual-3 hasta el actual+3
        /// </summary>
        private void CargarVigencia()
        {
            Dictionary<string, string> vigencias = new Dictionary<string, string>();
            vigencias.Add("", "(todo)");
            for (int i = DateTime.Now.Year - 3; i <= DateTime.Now.Year + 3; i++)
                vigencias.Add(i.ToString(), i.ToString());
            ddlVigencia.DataSource = vigencias;
            ddlVigencia.DataTextField = "Value";
            // Binding a dictionary enumerates KeyValuePair items, so Key becomes the submitted
            // value and Value the shown text.
            ddlVigencia.DataValueField = "Key";
            ddlVigencia.DataBind();
        }

        private void AsignarParametros()
        {
            try
            {
                // Convert.ToDecimal returns 0 for a null session value, so a missing Usuario
                // leaves codEmpleado at 0 without an error. A non-numeric value throws and is
                // shown as a message.
                codEmpleado = Convert.ToDecimal(Session["Usuario"]);
            }
            catch (Exception exc)
            {
                UtilHG.EventoCatch(exc);
                lblMensajes.Text = exc.Message;
            }
        }

        private void ValidarFormulario()
        {
            // Each field is optional and checked only when filled. The first invalid one throws an
            // ApplicationException, and the search handler shows its text.
            if (!String.IsNullOrEmpty(txtCodSolicitudViatico.Text) && !Validar.EsNumero(txtCodSolicitudViatico.Text))
                throw new ApplicationException("El código de solicitud no es válido");
            if (!String.IsNullOrEmpty(txtFechaIni.Text) && !Validar.EsFecha(txtFechaIni.Text))
                throw new ApplicationException("La fecha inicial (Desde) no es válida");
            if (!String.IsNullOrEmpty(txtFechaFin.Text) && !Validar.EsFecha(txtFechaFin.Text))
                throw new ApplicationException("La fecha final (Hasta) no es válida");
        }

        private void CargarFiltro(int page)
        {
            // The page index is set before binding so the DataGrid shows that page of the new
            // result; searches pass 0 to start from the first page.
            dgSolicitudViatico.CurrentPageIndex = page;
            // codEmpleado is sent as text, so a failed or missing session read sends "0".
            prcViatico.CargarFiltro1(txtCodSolicitudViatico.Text, codEmpleado.ToString(), txtFechaIni.Text, txtFechaFin.Text,
                string.Empty, string.Empty, ddlProcesoTarea.SelectedValue, ddlEstado.SelectedValue, ddlVigencia.SelectedValue);
            dgSolicitudViatico.DataSource = prcViatico.Filtro;
            dgSolicitudViatico.DataBind();
        }
        #endregion

        #region Eventos del formulario

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
                // Validation runs first so no query is made with malformed input.
                CargarFiltro(0);
            }
            catch (Exception exc)
            {
                UtilHG.EventoCatch(exc);
                lblMensajes.Text = exc.Message;
            }
        }

        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                // If this call throws, no redirect happens and the exception message is shown in a
                // JavaScript alert instead of the label.
                prcSolicitudViatico.ValidarSolicitudesEnProceso(codEmpleado);
                // Each redirect in this control first stores the current path and query in
                // Session["Navegar"].
                Session["Navegar"] = new Navegar(enumModoNavegar.Pasar, Request.Url.PathAndQuery);
                Response.Redirect("Default.aspx?IdControl=SolicitudViaticoUC&Modo=I");
            }
            catch (Exception exc)
            {
                UtilHG.EventoCatch(exc);
                Page.RegisterStartupScript("Ventana", "<script> alert('" + exc.Message + "'); </script>");
            }
        }

        protected void dgSolicitudViatico_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            try
            {
                // Cell 4 of the row is read as the request code here and in every row command.
                // Moving that grid column would change what all of them read.
                decimal codSolicitudViatico = Convert.ToDecimal(e.Item.Cells[4].Text);
                // The redirect to edit mode (Modo=U) happens only when ValidarAccesoTarea returns
                // true for the Solicitud task; otherwise the page simply reloads.
                if (prcViatico.ValidarAccesoTarea(codSolicitudViatico, TipoProcesoTarea.Solicitud, true))
                {
                    Session["Navegar"] = new Navegar(enumModoNavegar.Pasar, Request.Url.PathAndQuery);
                    Response.Redirect("Default.aspx?IdControl=SolicitudViaticoUC&Modo=U&CodSolicitudViatico=" + codSolicitudViatico);
                }
            }
            catch (Exception exc)
            {
                UtilHG.EventoCatch(exc);
                lblMensajes.Text = exc.Message;
            }
        }

        protected void dgSolicitudViatico_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "Ver")
                {
                    decimal codSolicitudViatico = Convert.ToDecimal(e.Item.Cells[4].Text);
                    Session["Navegar"] = new Navegar(enumModoNavegar.Pasar, Request.Url.PathAndQuery);
                    Response.Redirect("Default.aspx?IdControl=VerViaticoELUC&CodSolicitudViatico=" + codSolicitudViatico);
                }
                else if (e.CommandName == "Modificar")
                {
                    decimal codSolicitudViatico = Convert.ToDecimal(e.Item.Cells[4].Text);
                    // Opens the change page when the request is in process, or for any request
                    // when the setting does not return "S"; otherwise the click does nothing visible.
                    if (prcSolicitudViatico.EsSolicitudEnProceso(codSolicitudViatico) || prcClasesGenerales.Configuracion(Config.ViaticosSolicitudViaticoFltModificarSolicitarAdicionSoloSolicitudEnProceso, "N") != "S")
                    {
                        Session["Navegar"] = new Navegar(enumModoNavegar.Pasar, Request.Url.PathAndQuery);
                        Response.Redirect("Default.aspx?IdControl=ModificarViaticoUC&CodSolicitudViatico=" + codSolicitudViatico);
                    }
                }
                else if (e.CommandName == "Legalizar")
                {
                    decimal codSolicitudViatico = Convert.ToDecimal(e.Item.Cells[4].Text);
                    // Settling uses the same access check as editing, but for the Legalizacion
                    // task.
                    if (prcViatico.ValidarAccesoTarea(codSolicitudViatico, TipoProcesoTarea.Legalizacion, true))
                    {
                        Session["Navegar"] = new Navegar(enumModoNavegar.Pasar, Request.Url.PathAndQuery);
                        Response.Redirect("Default.aspx?IdControl=LegalizacionViaticoELUC&CodSolicitudViatico=" + codSolicitudViatico);
                    }
                }
            }
            catch (Exception exc)
            {
                UtilHG.EventoCatch(exc);
                lblMensajes.Text = exc.Message;
            }
        }

        protected void dgSolicitudViatico_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // The new page is loaded with the filter boxes' current values, which are not
            // revalidated here. Edits made since the last search therefore apply to the page being
            // shown.
            if (Page.IsPostBack)
                CargarFiltro(e.NewPageIndex);
        }

        protected void dgSolicitudViatico_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Header, footer and pager rows have no cmdModificar link, so only data rows are
            // handled; for the others FindControl would return null.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdModificar = (LinkButton)e.Item.Cells[2].FindControl("cmdModificar");
                cmdModificar.Text = _lnkModificarEtiqueta;
                // The onclick script is built from the configured confirmation message prepared in
                // Page_Load.
                cmdModificar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl(_lnkModificarMensaje));
            }
        }
        #endregion
    }
}
