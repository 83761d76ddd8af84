/*
 * Searches depuración processes for schedule management by code, description and cut-off date and
 * shows them in a paged DataGrid. Columns and sort order come from the OpcionesFiltroUC child
 * found in OnInit, which also loads the grid from the command that DepuracionPlantaBD builds.
 * Postbacks must pass anti-forgery validation in Load before any handler runs. A row's edit
 * command stores a Navegar in session and moves to the schedule maintenance page for that code.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Web
{
    public class DepuracionPlantaGestionarCronogramaFlUC : System.Web.UI.UserControl
    {
        #region Variables locales

        protected DataGrid dgDepuracion;
        protected TextBox txtDescripcion;
        protected TextBox txtCodProceso;
        protected TextBox txtFechaDeCorte;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected Button btnCodProceso;

        /// <summary>
        /// The control is rebuilt on each request, so the message starts empty and only
        /// btnBuscar_Click sets it.
        /// </summary>
        private string sMensaje = "";
        private Motor obMotor;
        private OpcionesFiltroUC ucOpcionesFiltro;

        #endregion

        #region OnInit

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);

            obMotor = new Motor((Certificado)this.Page.Session["Certificado"]);

            ucOpcionesFiltro = (OpcionesFiltroUC)this.FindControl("OpcionesFiltroUC");
        }
        private void InitializeComponent()
        {
            this.txtCodProceso.TextChanged += new System.EventHandler(this.txtCodProceso_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);

            this.dgDepuracion.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgDepuracion_PageIndexChanged);
            this.dgDepuracion.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgDepuracion_EditCommand);
            this.dgDepuracion.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgDepuracion_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

        #region Load

        private void Page_Load(object sender, EventArgs e)
        {

            try
            {
                // Only postbacks are checked. A failed check sets a message and rethrows, so the
                // request ends in error and no click handler runs.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // No type filter is passed to the process search, unlike the type-bound search in
            // DepuracionPlantaFltUC.
            btnCodProceso.Attributes.Add("onclick", BuscarPPJs.ProcesoDepuracionBuscarProcesos("", txtCodProceso.ClientID, txtDescripcion.ClientID));

            // Identifies this filter to the options control on every request.
            ucOpcionesFiltro.CodFiltro = "DEPURACIONPLANTAGESTIONARCRONOGRAMAFLUC";
        }

        #endregion
        private void LimpiarGrid()
        {
            dgDepuracion.DataSource = null;
            dgDepuracion.DataBind();
        }

        #region btnBuscar_Click

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            if (txtFechaDeCorte.Text != "")
            {
                if (!Validar.EsFecha(txtFechaDeCorte.Text)) sMensaje = "La fecha de corte no es válida";
            }

            if (sMensaje == "")
            {
                // A new search goes back to the first page, because the previous page index may
                // lie beyond the new result.
                dgDepuracion.CurrentPageIndex = 0;
                CargarDataGridDeResultados();
            }
            else
                lblMensajes.Text = sMensaje;
        }
        #endregion

        #region CargarDataGridDeResultados

        private void CargarDataGridDeResultados()
        {
            // Without chosen columns, nothing is queried and the grid keeps its previous contents.
            if (ucOpcionesFiltro.Columnas != null)
            {
                using (ClasesGeneralesBD obCGen = new ClasesGeneralesBD(obMotor))
                {
                    try
                    {
                        using (DepuracionPlantaBD obDepurP = new DepuracionPlantaBD(obMotor))
                        {
                            IDbCommand loComando = obDepurP.CargarFiltroGestionarCronograma(
                                                    ucOpcionesFiltro.Columnas, ucOpcionesFiltro.Orden,
                                                    txtCodProceso.Text, txtDescripcion.Text,
                                                    txtFechaDeCorte.Text);

                            ucOpcionesFiltro.CargarGrid(loComando, dgDepuracion);
                        }
                    }
                    catch (ApplicationException ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaGestionarCronogramaFlUC");
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaGestionarCronogramaFlUC");
                    }
                }
            }
        }

        #endregion

        #region dgDepuracion_EditCommand

        private void dgDepuracion_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try 
            { 
                string codProceso;
                // The code is read from the second cell, so the edit URL depends on that column
                // order.
                codProceso = e.Item.Cells[1].Text;
                
                Session["Navegar"] = new Navegar(enumModoNavegar.Mantenimiento,
                                                    "Default.aspx?IdMenu=PPDP&IdControl=PP/DepuracionPlantaGestionarCronogramaFlUC");

                this.Response.Redirect("Default.aspx?IdMenu=PPDP&IdControl=PP/"
                                            + "DepuracionPlantaGestionarCronogramaUC&Modo=U&"
                                            + "CodProceso=" + codProceso);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaGestionarCronogramaFlUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaGestionarCronogramaFlUC");
            }
        }
        #endregion

        #region dgDepuracion_ItemDataBound

        private void dgDepuracion_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Turns the state cell into an enumDepuracionProcesoEstados name. Enum.Parse
                // accepts a numeric string, so a cell holding the number of Cerrado_Planificado
                // shows Cerrado_Planificado. An undefined number stays a number, and text that
                // matches no member throws.
                e.Item.Cells[2].Text = (Enum.Parse(typeof(enumDepuracionProcesoEstados), e.Item.Cells[2].Text)).ToString();
            }
        }
        #endregion

        private void txtCodProceso_TextChanged(object sender, EventArgs e)
        {
            // The grid is cleared first because its rows belong to the previous code.
            LimpiarGrid();
            txtCodProceso.Text = txtCodProceso.Text.ToUpper();
            using (DepuracionPlantaBD obDepurP = new DepuracionPlantaBD(obMotor))
            {
                txtDescripcion.Text = obDepurP.ValidadProceso(txtCodProceso.Text);
            }
            // An empty description from ValidadProceso is treated as an unknown code.
            if (txtDescripcion.Text == "")
            {
                lblMensajes.Text = "El Proceso no existe";
            }
        }
        #region dgDepuracion_PageIndexChanged


        private void dgDepuracion_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // DataGrid paging needs the data bound again after the index changes, so the query
            // runs again with the current criteria.
            dgDepuracion.CurrentPageIndex = e.NewPageIndex;
            CargarDataGridDeResultados();
        }
        #endregion
    }
}
