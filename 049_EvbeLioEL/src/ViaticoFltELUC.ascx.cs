/*
 * Lets the user filter requests by code, employee, dates, rubro type, dependency, process task,
 * state and year. btnBuscar validates the filters, and CargarFiltro asks ViaticoPrc for matching
 * rows, bound to a paged grid. OnInit builds the engine and both process objects from the session
 * certificate, and Page_Load depends on them already existing. Grid commands open the view
 * control, or the approval control after an access check, saving a Navegar in session first. Event
 * errors are passed to UtilHG.EventoCatch and shown in lblMensajes.
 */
using System;
using System.Web.UI;
using EVROLIN.HG.Web;
using EvbeLio.VT.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Collections.Generic;
using EvbeLio.VT.Web;
using System.Web.UI.WebControls;

namespace EvbeLio.EL
{
    public partial class ViaticoFltELUC : System.Web.UI.UserControl
    {
        private ClasesGeneralesPrc prcClasesGenerales;
        private ViaticoPrc prcViatico;
        private Motor motor;

        // PAGE LOAD
        protected void Page_Load(object sender, EventArgs e)
        {
            // PAGE LOAD - EVENTOS CONTROLES
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The employee lookup fills the code and name boxes through their client IDs.
            btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            // The dependency lookup is limited to the type read from IdTipoDependenciaPrincipal,
            // with "1" passed as the fallback value; a non-numeric setting makes Convert.ToInt32
            // throw during load.
            int idTipoDependencia = Convert.ToInt32(prcClasesGenerales.Configuracion(Config.IdTipoDependenciaPrincipal, "1"));
            btnDependencia.Attributes.Add("onclick", BuscarVTJs.BuscarDependenciaXTipo_TEOIl(idTipoDependencia, txtCodDependencia.ClientID, txtDependencia.ClientID, motor));
            // Cleared on each request so a message from an earlier postback does not linger.
            lblMensajes.Text = string.Empty;
            prcViatico.EsHumanoEL = true;

            // PAGE LOAD - CARGAR LISTAS
            if (!IsPostBack)
            {
                // Lists are filled only on the first request; on postbacks the drop-downs keep
                // their items and selection.
                CargarListas();
            }
        }

        // ON INIT
        protected override void OnInit(EventArgs e)
        {
            this.motor = new Motor((Certificado)Page.Session["Certificado"]);
            this.prcClasesGenerales = new ClasesGeneralesPrc(this.motor);
            this.prcViatico = new ViaticoPrc(this.motor);
            base.OnInit(e);
        }

        // CARGAR LISTAS
        private void CargarListas()
        {
            LsSel lista;

            // PROCESO TAREA
            lista = prcClasesGenerales.CargarListaProcesoTarea(true, false, false);
            UtilVTWeb.CargarLista(ddlProcesoTarea, lista);

            // VIGENCIA
            CargarVigencia();

            // TIPO RUBRO
            lista = prcClasesGenerales.CargarListaTipoRubro(true, false, false);
            UtilVTWeb.CargarLista(ddlTipoRubro, lista);
        }

        // CARGAR VIGENCIA
        private void CargarVigencia()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("", "(todo)");
            for (int i = (DateTime.Now.Year - 3); i <= (DateTime.Now.Year + 3); i++)
            {
                data.Add(i.ToString(), i.ToString());
            }

            ddlVigencia.DataSource = data;
            ddlVigencia.DataTextField = "Value";
            ddlVigencia.DataValueField = "Key";
            ddlVigencia.DataBind();
        }

        // VALIDAR FORMULARIO
        private void ValidarFormulario()
        {
            // Each check applies only when its box has text, so an empty form passes; the employee
            // code is checked by ValidarEmpleado.
            if (!string.IsNullOrEmpty(txtCodSolicitudViatico.Text) && !Validar.EsNumero(txtCodSolicitudViatico.Text))
                throw new ApplicationException("El código de solicitud no es válido");
            if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
            if (!string.IsNullOrEmpty(txtFechaIni.Text) && !Validar.EsFecha(txtFechaIni.Text))
                throw new ApplicationException("La fecha inicial (Desde) no es válida");
            if (!string.IsNullOrEmpty(txtFechaFin.Text) && !Validar.EsFecha(txtFechaFin.Text))
                throw new ApplicationException("La fecha final (Hasta) no es válida");
        }

        // CARGAR FILTRO
        private void CargarFiltro(int page)
        {
            // The page index is set before binding so the grid shows the requested page of the new
            // data.
            dgViatico.CurrentPageIndex = page;
            // The signed-in user from the certificate must be numeric, otherwise Convert.ToDecimal
            // throws here.
            var codigoEmpleado = Convert.ToDecimal(motor.Certificado.Usuario);
            
            prcViatico.CargarFiltro(
                txtCodSolicitudViatico.Text,
                txtCodEmpleado.Text,
                txtFechaIni.Text,
                txtFechaFin.Text,
                ddlTipoRubro.SelectedValue,
                txtCodDependencia.Text,
                ddlProcesoTarea.SelectedValue,
                ddlEstado.SelectedValue,
                ddlVigencia.SelectedValue,
                codigoEmpleado);

            dgViatico.DataSource = prcViatico.Filtro;
            dgViatico.DataBind();
        }



        // EVENTOS
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtEmpleado.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                    txtEmpleado.Text = prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
                // A new search always starts at the first page.
                CargarFiltro(0);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgViatico_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "Ver")
                {
                    // The request code is read from the third cell of the clicked row, so the
                    // grid's columns must keep it in that position.
                    decimal pCodSolicitudViatico = Convert.ToDecimal(e.Item.Cells[2].Text);
                    // Stores a Navegar with the current path and query in session before leaving
                    // this page.
                    Session["Navegar"] = new Navegar(enumModoNavegar.Actual, Request.Url.PathAndQuery);
                    Response.Redirect("Default.aspx?IdControl=VerViaticoELUC&CodSolicitudViatico=" + pCodSolicitudViatico);
                }
                else if (e.CommandName == "Aprobar")
                {
                    decimal pCodSolicitudViatico = Convert.ToDecimal(e.Item.Cells[2].Text);
                    // If access is denied, nothing happens and the user stays on the list.
                    if (prcViatico.ValidarAccesoTarea(pCodSolicitudViatico, TipoProcesoTarea.ValidacionSolicitudViaticoRevision, false))
                    {
                        Session["Navegar"] = new Navegar(enumModoNavegar.Actual, Request.Url.PathAndQuery);
                        Response.Redirect("Default.aspx?IdControl=AprobarViaticoELUC&CodSolicitudViatico=" + pCodSolicitudViatico);
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgViatico_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // Reruns the search with the filter values now in the form, so filters edited without
            // pressing search also change the rows shown on the new page.
            if (IsPostBack)
                CargarFiltro(e.NewPageIndex);
        }


        protected void txtCodDependencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first so an empty or rejected code leaves no stale name.
                txtDependencia.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodDependencia.Text))
                    txtDependencia.Text = prcClasesGenerales.ValidarDependenciaXTipo(txtCodDependencia.Text);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

    }
}
