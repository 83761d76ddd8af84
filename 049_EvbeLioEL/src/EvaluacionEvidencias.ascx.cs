/*
 * Lists and filters the evidence records of one employee's evaluation and sends the user to the
 * edit form for new or existing records. On every request, Page_Load reads the evaluation,
 * employee and sequence keys, shows the evaluation and employee names, and sets up the evidence
 * lookup button; the first request also fills the evidence-type filter. Search, delete and paging
 * all reload the grid through cargarEvidencias, which checks the filter codes, queries
 * EvaluacionEvidencias2BD and rebinds while keeping the current page when it still exists. Edit
 * and new redirect to EvaluacionEvidencias2UC, passing the keys through Encriptar.Encripta with
 * Modo U or I.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Globalization;

using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using EvbeLio.EL.BD;

namespace EvbeLio.EL
{
    public class EvaluacionEvidencias : System.Web.UI.UserControl
    {
        /// <summary>
        /// Keys from the request, read again on each request by Page_Load and passed on by the edit
        /// and new redirects.
        /// </summary>
        private string sCodEvaluacion;
        private string sCodEmpleado;
        private string sSecuencia;
        Motor Motor;

        protected TextBox txtEvaluacion;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtCodEvidencia;
        protected Button btnCodEvidencia;
        protected TextBox txtEvidencia;
        protected DropDownList ddlTipoEvidencia;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Button btnVolver;
        protected Label lblmensaje;
        protected DataGrid dgEvaluacionEmpleadoFlt;

        /// <summary>
        /// Runs on every request, including postbacks, so the names are queried and the lookup
        /// button is set up again each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        #region Prender Indicando IdControl
           
            sCodEmpleado = Encriptar.Desencripta(this.Page.Request.Params["CodEmpleado"]);
            sCodEvaluacion = Encriptar.Desencripta(this.Page.Request.Params["CodEvaluacion"]);
            sSecuencia = Encriptar.Desencripta(this.Page.Request.Params["Secuencia"]);
        #endregion
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // This overwrites the employee box on every request, so cargarEvidencias always
            // filters by the employee from the request.
            txtCodEmpleado.Text = sCodEmpleado;
            using (EvaluacionEmpleadosBD oEmpleados = new EvaluacionEmpleadosBD(Motor))
            {
                // The condition is built by joining text; decimal.Parse turns each key into a
                // number first and throws if one is not numeric. The first row supplies both
                // names.
                oEmpleados.CargarDatosEmpleadoEvaluacion("EVALUACION,NOMBREEVALUADO", "CODEVALUACION=" + decimal.Parse(sCodEvaluacion) + " and CODEMPLEADO=" + decimal.Parse(sCodEmpleado) + " and SECUENCIA=" + decimal.Parse(sSecuencia), "");
                DataTable dt = oEmpleados.Datos;
                txtEvaluacion.Text = Convert.ToString(dt.Rows[0]["EVALUACION"]);
                txtEmpleado.Text = Convert.ToString(dt.Rows[0]["NOMBREEVALUADO"]);
            }

            // The client-side lookup is limited to this employee and evaluation, and fills the
            // code and description boxes by their client ids.
            btnCodEvidencia.Attributes.Add("onclick", BuscarJs.BuscarEvidenciaConPostBackIl("CodEmpleado=" + decimal.Parse(sCodEmpleado) + " and CodEvaluacion=" + decimal.Parse(sCodEvaluacion), txtCodEvidencia.ClientID, txtEvidencia.ClientID));

            if (!Page.IsPostBack)
            {
                EvbeLio.EL.BD.EvidenciaTipoSel Seleccionar = new EvbeLio.EL.BD.EvidenciaTipoSel(Motor, false);
                Seleccionar.CargarDatos();
                ddlTipoEvidencia.DataSource = Seleccionar.DataSource;
                ddlTipoEvidencia.DataTextField = Seleccionar.DataTextField;
                ddlTipoEvidencia.DataValueField = Seleccionar.DataValueField;
                ddlTipoEvidencia.DataBind();
                // Added after binding so it stays first; its value "0" is sent as the type filter
                // when no type is chosen.
                ddlTipoEvidencia.Items.Insert(0, new ListItem("(todo)", "0"));
            }
                
        }

        #region Page: Init
        /// <summary>
        /// Builds the Motor used by Page_Load and every handler from the Certificado in the
        /// session.
        /// </summary>
        private void Page_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion

        /// <summary>
        /// Any text left in the message label blocks the search. txtCodEvidencia_TextChanged runs
        /// before this click in the same postback, so an invalid code entered just now stops the
        /// reload.
        /// </summary>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            if (lblmensaje.Text == "")
            {
                cargarEvidencias();
            }
        }

        /// <summary>
        /// Stores a view-mode Navegar in the session before going back to the employee evaluation
        /// filter page.
        /// </summary>
        protected void btnVolver_Click(object sender, EventArgs e)
        {
            try
            {
                Session["Navegar"] = new Navegar(enumModoNavegar.Visualizar, "Default.aspx?IdControl=EvaluacionEmpleadoFltUC");
                Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoFltUC");
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                lblmensaje.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Shared reload for search, delete and paging. It checks the employee and optional
        /// evidence codes, queries by evaluation, employee, evidence code and type, then rebinds
        /// the grid.
        /// </summary>
        private void cargarEvidencias()
        {
            decimal dCodEmpleadoFlt;
            decimal dCodEvidenciaFlt;
            string sCodEvidenciaFlt = "";

            // NumberStyles.Integer accepts " 12 " or "-3" but rejects "12.5" and "1,000", and
            // InvariantCulture makes the result the same for every user culture.
            if (!decimal.TryParse(txtCodEmpleado.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out dCodEmpleadoFlt))
            {
                lblmensaje.Text = "Código del Empleado No es Válido";
                return;
            }
            // An empty evidence code is passed as "" so that no code filter applies; a non-empty
            // code must parse or the reload stops with a message.
            if (txtCodEvidencia.Text != "")
            {
                if (!decimal.TryParse(txtCodEvidencia.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out dCodEvidenciaFlt))
                {
                    lblmensaje.Text = "Código de la Evidencia No es Válido";
                    return;
                }
                sCodEvidenciaFlt = dCodEvidenciaFlt.ToString(CultureInfo.InvariantCulture);
            }

            using (EvaluacionEvidencias2BD oEvidencias = new EvaluacionEvidencias2BD(Motor))
            {
                // The page shown before the reload is saved, and the grid is bound at page 0 first
                // so that PageCount reflects the new data.
                int indice = 0;
                indice = dgEvaluacionEmpleadoFlt.CurrentPageIndex;
                oEvidencias.Seleccionar(sCodEvaluacion, dCodEmpleadoFlt.ToString(CultureInfo.InvariantCulture), sCodEvidenciaFlt,ddlTipoEvidencia.SelectedItem.Value);
                dgEvaluacionEmpleadoFlt.DataSource = oEvidencias.Datos;
                dgEvaluacionEmpleadoFlt.CurrentPageIndex = 0;
                dgEvaluacionEmpleadoFlt.DataBind();

                // The saved page is restored only if it still exists: if page index 2 was showing
                // and the new data has PageCount 2, then 2 < 2 fails and the grid stays on the
                // first page.
                if (indice < dgEvaluacionEmpleadoFlt.PageCount)
                {
                    dgEvaluacionEmpleadoFlt.CurrentPageIndex = indice;
                    dgEvaluacionEmpleadoFlt.DataBind();
                }
               
            }
        }
        #region Editar Registro
        /// <summary>
        /// The cell positions 2, 3, 4 and 6 must match the grid's column order. The locals hide the
        /// fields of the same names, but sSecuencia still comes from the field.
        /// </summary>
        protected void dgEvaluacionEmpleadoFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string sCodEvaluacion;
            string sCodEmpleado;
            string sCodEvidencia;
            string sCodEvidenciaTipo;
            sCodEvaluacion = e.Item.Cells[2].Text;
            sCodEmpleado = e.Item.Cells[3].Text;
            sCodEvidencia = e.Item.Cells[4].Text;
            sCodEvidenciaTipo = e.Item.Cells[6].Text ;
            

            // Opens the form in edit mode; the evidence type is passed so that the form can fetch
            // the row and show the type.
            Response.Redirect("Default.aspx?IdControl=EvaluacionEvidencias2UC&Modo=U&CodEvaluacion=" + Encriptar.Encripta(sCodEvaluacion) + "&CodEmpleado=" + Encriptar.Encripta(sCodEmpleado) + "&CodEvidencia=" + Encriptar.Encripta(sCodEvidencia) + "&Secuencia=" + Encriptar.Encripta(sSecuencia)+"&CodEvidenciaTipo="+Encriptar.Encripta(sCodEvidenciaTipo));
        }
        #endregion

        #region Grabar Nuevo  registro
        /// <summary>
        /// Opens the same form in insert mode with only the evaluation, employee and sequence keys.
        /// </summary>
        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            Response.Redirect("Default.aspx?IdControl=EvaluacionEvidencias2UC&Modo=I&CodEvaluacion=" + Encriptar.Encripta(sCodEvaluacion) + "&CodEmpleado=" + Encriptar.Encripta(sCodEmpleado) + "&Secuencia=" + Encriptar.Encripta(sSecuencia));
        }
        #endregion

        /// <summary>
        /// Looks up the description for a typed code, and clears both the label and the description
        /// first so that an older result is not left showing.
        /// </summary>
        protected void txtCodEvidencia_TextChanged(object sender, EventArgs e)
        {
            string Evidencia = "";
            string msg = "";
            lblmensaje.Text = "";
            if (!Validar.EsNumero(txtCodEvidencia.Text) && txtCodEvidencia.Text != "")
                msg = "Código de la Evidencia No es Válido";

            if (msg == "")
            {
                using (EvaluacionEvidencias2BD oEvidencia = new EvaluacionEvidencias2BD(Motor))
                {
                    if (txtCodEvidencia.Text != "")
                    {
                        Evidencia = oEvidencia.DescripcionEvidencia(txtCodEvidencia.Text);
                    }
                }
                lblmensaje.Text = "";
                txtEvidencia.Text = "";
                if (txtCodEvidencia.Text != "")
                {
                    // "" and "0" both count as not found: for "" the else branch below still runs
                    // and sets the description to "", and for "0" it is cleared explicitly.
                    if (Evidencia == "")
                        lblmensaje.Text = "La Evidencia No esta registrada";
                    if (Evidencia == "0")
                    {
                        lblmensaje.Text = "La Evidencia No esta registrada";
                        txtEvidencia.Text = "";
                    }
                    else
                        txtEvidencia.Text = Evidencia;
                }
            }
            else
                lblmensaje.Text = msg;  
        }

        #region bloque eliminar
        /// <summary>
        /// Reads the keys from the same cell positions as the edit command, deletes that evidence,
        /// and reloads with the current filters.
        /// </summary>
        protected void dgEvaluacionEmpleadoFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            decimal dCodigoEvidencia = Convert.ToDecimal(e.Item.Cells[4].Text);
            decimal dCodEmpleado = Convert.ToDecimal(e.Item.Cells[3].Text);
            decimal dCodEvaluacion = Convert.ToDecimal(e.Item.Cells[2].Text);

            using (EvaluacionEvidencias2BD oEvidencias = new EvaluacionEvidencias2BD(Motor))
            {
                oEvidencias.Borrar(dCodEvaluacion, dCodEmpleado, dCodigoEvidencia);
                cargarEvidencias();
            }
        }
        #endregion

        #region bloque pageindexchanged
        /// <summary>
        /// Setting the new index before the reload lets cargarEvidencias save it and restore it
        /// after rebinding.
        /// </summary>
        protected void dgEvaluacionEmpleadoFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                dgEvaluacionEmpleadoFlt.CurrentPageIndex = e.NewPageIndex;
                cargarEvidencias();
            }
        }
        #endregion

        #region itemdatabound
        /// <summary>
        /// Only data rows hold the cmdEliminar link; header, footer and pager rows are skipped, so
        /// FindControl is not called on them.
        /// </summary>
        protected void dgEvaluacionEmpleadoFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton lnkEliminar = (LinkButton)e.Item.Cells[4].FindControl("cmdEliminar");
                lnkEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }
        #endregion
    }
}
