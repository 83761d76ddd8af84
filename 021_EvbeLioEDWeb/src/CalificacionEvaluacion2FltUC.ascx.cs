/*
 * Builds a search screen: an employee code and one of that employee's evaluations filter three
 * grids, which are grades (CalificacionEvaluacion2BD), ContribucionExtraordinariaBD rows and
 * EvidenciaEvaluacionBD rows. Changing the code posts back to txtCodEmpleado_TextChanged, which
 * fills txtEmpleado with the looked-up description and loads the evaluation dropdown; btnBuscar
 * then checks both and binds all three grids. Edit and new commands put a Navegar object in
 * session and redirect to Default.aspx with the target control, the mode and, for edits, the row
 * keys from cells 2 to 4. Delete commands parse those same cells, delete the row and rebind only
 * their own grid. Motor is built at Init from the session certificate and passed to every data
 * object the handlers create.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
//
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
//
using EvbeLio.ED.BD;

namespace EvbeLio.ED.Web
{
    public class CalificacionEvaluacion2FltUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.DataGrid dgCalificacionEvaluacion2Flt;
        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
        protected System.Web.UI.WebControls.Table Table2;
        protected System.Web.UI.WebControls.LinkButton lbkNuevaContribucion;
        protected System.Web.UI.WebControls.DataGrid dgContribucionesFlt;
        protected System.Web.UI.WebControls.LinkButton lbkNuevaEvidencia;
        protected System.Web.UI.WebControls.DataGrid dgEvidenciasFlt;
        /// <summary>
        /// Created in the Init handler and handed to every data-access and lookup object this
        /// control creates during the request.
        /// </summary>
        Motor Motor;
        /// <summary>
        /// Resolves an employee code to its description; an empty result is treated as an unknown
        /// employee in txtCodEmpleado_TextChanged.
        /// </summary>
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

        #region "Eventos"

        /// <summary>
        /// Runs on every request, postbacks included, so the scripts and the client click on
        /// btnCodEmpleado are present on each rendered page; the client IDs let the BuscarJs script
        /// address txtCodEmpleado and txtEmpleado.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
        }

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent must come first: base.OnInit raises Init, and the Init handler
            // that creates Motor is only attached inside InitializeComponent.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.dgCalificacionEvaluacion2Flt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCalificacionEvaluacion2Flt_EditCommand);
            this.dgCalificacionEvaluacion2Flt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCalificacionEvaluacion2Flt_DeleteCommand);
            this.dgCalificacionEvaluacion2Flt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgCalificacionEvaluacion2Flt_ItemDataBound);
            this.dgContribucionesFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgContribucionesFlt_EditCommand);
            this.dgContribucionesFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgContribucionesFlt_DeleteCommand);
            this.dgContribucionesFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgContribucionesFlt_ItemDataBound);
            this.lbkNuevaContribucion.Click += new System.EventHandler(this.lkbNuevaContribucion_Click);
            this.dgEvidenciasFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvidenciasFlt_EditCommand);
            this.dgEvidenciasFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvidenciasFlt_DeleteCommand);
            this.dgEvidenciasFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEvidenciasFlt_ItemDataBound);
            this.lbkNuevaEvidencia.Click += new System.EventHandler(this.lbkNuevaEvidencia_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CalificacionEvaluacion2FltUC_Init);
        }
        #endregion

        #region "Eventos de Controles"

        /// <summary>
        /// Raised from base.OnInit, before Load and the postback event handlers, so Motor and the
        /// lookup exist for every handler below.
        /// </summary>
        private void CalificacionEvaluacion2FltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        /// <summary>
        /// Rules are checked in order and the first failure wins. For example, code "12" with an
        /// empty txtEmpleado (the TextChanged lookup found nothing) gives "El Empleado no esta
        /// registrado". An empty dropdown gives the evaluation message, and all three loaders need
        /// a selected evaluation.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sMensaje = "";

            if (txtCodEmpleado.Text == "" || !(EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)))
                sMensaje = "El Codigo del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
                sMensaje = "El Empleado no esta registrado";
            else if (ddlCodEvaluacion.Items.Count == 0)
                sMensaje = "Debe escoger una Evaluacion";

            if (sMensaje == "")
            {
                // Only the grades grid is put back to its first page, so a new filter starts its
                // results from the top.
                dgCalificacionEvaluacion2Flt.CurrentPageIndex = 0;
                CargarDataGrid();
                CargarContribuciones();
                CargarEvidencias();
            }
            else lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Insert mode carries no return URL in Navegar, unlike the edit handlers, which store the
        /// current path and query.
        /// </summary>
        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.I);
            Response.Redirect("Default.aspx?IdMenu=EDCE&IdControl=ED/CalificacionEvaluacion2UC&Modo=I");

        }

        #endregion

        private void CargarDataGrid()
        {
            var objeto = new CalificacionEvaluacion2BD(Motor);

            objeto.Seleccionar(decimal.Zero, decimal.Zero, decimal.Zero);
            // Here the employee code is the first argument and the evaluation the second; the
            // other two loaders pass them in the opposite order.
            objeto.CargarFiltro(txtCodEmpleado.Text, ddlCodEvaluacion.SelectedItem.Text == "" ? "" : ddlCodEvaluacion.SelectedItem.Value.ToString());
            dgCalificacionEvaluacion2Flt.DataSource = objeto.DataSourceFiltro;
            dgCalificacionEvaluacion2Flt.DataBind();
        }

        private void CargarContribuciones()
        {
            var objeto = new ContribucionExtraordinariaBD(Motor);

            objeto.Seleccionar(decimal.Zero, decimal.Zero, decimal.Zero);
            objeto.CargarFiltro(ddlCodEvaluacion.SelectedItem.Text == "(todo)" ? "" : ddlCodEvaluacion.SelectedItem.Value.ToString(), txtCodEmpleado.Text);
            dgContribucionesFlt.DataSource = objeto.DataSourceFiltro;
            dgContribucionesFlt.DataBind();

        }

        private void CargarEvidencias()
        {
            var objeto = new EvidenciaEvaluacionBD(Motor);

            objeto.Seleccionar(decimal.Zero, decimal.Zero, decimal.Zero);
            objeto.CargarFiltro(ddlCodEvaluacion.SelectedItem.Text == "(todo)" ? "" : ddlCodEvaluacion.SelectedItem.Value.ToString(), txtCodEmpleado.Text);
            dgEvidenciasFlt.DataSource = objeto.DataSourceFiltro;
            dgEvidenciasFlt.DataBind();

        }
        /// <summary>
        /// Cells 2, 3 and 4 hold the evaluation, employee and attribute codes. decimal.Parse runs
        /// inside the try, so non-numeric cell text is reported through lblMensajes instead of
        /// escaping the handler.
        /// </summary>
        private void dgCalificacionEvaluacion2Flt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            var objeto = new CalificacionEvaluacion2BD(Motor);

            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sCodAtributo = e.Item.Cells[4].Text;


            try
            {
                objeto.Borrar(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sCodAtributo));
                // Only this grid is rebound after the delete; the other two grids keep what they
                // showed before.
                CargarDataGrid();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Navegar receives the current path and query so the edit control can send the user back
        /// to this filtered list.
        /// </summary>
        private void dgCalificacionEvaluacion2Flt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sCodAtributo = e.Item.Cells[4].Text;
            Session["Navegar"] = new Navegar(enumModoNavegar.U, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDCE&IdControl=ED/CalificacionEvaluacion2UC&Modo=U&CodEvaluacion=" + sCodEvaluacion + "&CodEmpleado=" + sCodEmpleado + "&CodAtributo=" + sCodAtributo);

        }

        /// <summary>
        /// Only data rows (Item and AlternatingItem) contain cmdEliminar. Header, footer and pager
        /// rows are skipped because FindControl would return null there.
        /// </summary>
        private void dgCalificacionEvaluacion2Flt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                var bCmd = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                bCmd.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        private void lkbNuevaContribucion_Click(object sender, System.EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.I);
            Response.Redirect("Default.aspx?IdMenu=EDCO&IdControl=ED/ContribucionExtraordinariaUC&Modo=I");

        }

        /// <summary>
        /// Same pattern as the grades delete, but cell 4 holds Secuencia instead of an attribute
        /// code.
        /// </summary>
        private void dgContribucionesFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            var objeto = new ContribucionExtraordinariaBD(Motor);

            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;


            try
            {
                objeto.Borrar(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia));
                CargarContribuciones();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// The redirect names ContribucionExtraordinariaUC and passes Secuencia as the third key.
        /// </summary>
        private void dgContribucionesFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            Session["Navegar"] = new Navegar(enumModoNavegar.U, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDCO&IdControl=ED/ContribucionExtraordinariaUC&Modo=U&CodEvaluacion=" + sCodEvaluacion + "&CodEmpleado=" + sCodEmpleado + "&Secuencia=" + sSecuencia);

        }

        private void dgContribucionesFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                var bCmd = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                bCmd.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        /// <summary>
        /// The lookup runs only for non-empty numeric text. txtEmpleado and lblMensajes are cleared
        /// before validation, so a failed lookup leaves the name blank, which btnBuscar then
        /// rejects. When the code is invalid the evaluation dropdown is not rebound and keeps its
        /// earlier items.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sDescripcion = "";

            if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                sDescripcion = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sMensaje = "";

            if (txtCodEmpleado.Text == "" || !(EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)))
                sMensaje = "El Codigo del Empleado no es válido";

            if (sMensaje == "" && txtCodEmpleado.Text != "")
            {
                if (sDescripcion == "")
                    sMensaje = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = sDescripcion;
                    var objeto = new EvaluacionLsSel(Motor, false);
                    // decimal.Parse normalises the text before it goes into the condition, so
                    // "007" becomes "CodEmpleado=7"; EsNumero has already passed at this point.
                    objeto.Condicion = "CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString();
                    objeto.CargarDatos();
                    ddlCodEvaluacion.DataSource = objeto.DataSource;
                    ddlCodEvaluacion.DataTextField = objeto.DataTextField;
                    ddlCodEvaluacion.DataValueField = objeto.DataValueField;
                    ddlCodEvaluacion.DataBind();
                }
            } //fin de if (sMensaje == "")

            // An empty message on success clears any earlier error.
            lblMensajes.Text = sMensaje;

        }

        private void lbkNuevaEvidencia_Click(object sender, System.EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.I);
            Response.Redirect("Default.aspx?IdMenu=EDCO&IdControl=ED/EvidenciaEvaluacionUC&Modo=I");
        }

        private void dgEvidenciasFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                var bCmd = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                bCmd.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        private void dgEvidenciasFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            Session["Navegar"] = new Navegar(enumModoNavegar.U, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDCO&IdControl=ED/EvidenciaEvaluacionUC&Modo=U&CodEvaluacion=" + sCodEvaluacion + "&CodEmpleado=" + sCodEmpleado + "&Secuencia=" + sSecuencia);

        }

        /// <summary>
        /// Same pattern as the other deletes; only the evidence grid is reloaded.
        /// </summary>
        private void dgEvidenciasFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            var objeto = new EvidenciaEvaluacionBD(Motor);

            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;


            try
            {
                objeto.Borrar(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia));
                CargarEvidencias();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }
    }
}
