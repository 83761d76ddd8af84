/*
 * Lets the signed-in user pick a year and an optional month, lists that user's payroll settlements
 * in a grid, and opens ComprobantePago.aspx for a chosen row. The Init handler builds Motor from
 * the session certificate. The search button checks the year, runs the query through
 * ConsultaLiquidacionBD and binds the grid, whose row handler prepares each row's download link.
 * The edit command stores the row's payroll code and link number in session, where ComprobantePago
 * reads them on load.
 */
#region

using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

#endregion

namespace EvbeLio.EL
{
    public class ConsultaLiquidacionFltUC : System.Web.UI.UserControl
    {
        #region Variables

        protected System.Web.UI.WebControls.TextBox txtPeriodo;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensaje;
        protected System.Web.UI.WebControls.DropDownList ddlMes;
        protected System.Web.UI.WebControls.DataGrid dtgLiquidaciones;

        /// <summary>
        /// Created in the Init handler, which runs before Page_Load and every event handler that
        /// uses it.
        /// </summary>
        private Motor Motor;

        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            // On first load, the year box defaults to the current year. Column 1 holds the link
            // prepared in dtgLiquidaciones_ItemDataBound and is hidden when configuration 6205 is
            // N; column 4 is shown only when security setting 14 is D and configuration 6478 is S.
            if (!Page.IsPostBack)
            {
                DateTime dt = DateTime.Now;
                this.txtPeriodo.Text = dt.Year.ToString();

                if (Motor.LeerConfiguracion(6205, "N").Equals("N"))
                    this.dtgLiquidaciones.Columns[1].Visible = false;

                using (SeguridadBD oSeguridad = new SeguridadBD(Motor))
                {
                    if (oSeguridad.LeerConfiguracionSeguridad(14, "C") == "D" && Motor.LeerConfiguracion(6478, "N") == "S")
                        this.dtgLiquidaciones.Columns[4].Visible = true;
                }
            }
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ConsultaLiquidacionFltUC_Init);
            this.dtgLiquidaciones.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dtgLiquidaciones_ItemDataBound);

        }
        #endregion

        #region Métodos

        #region Eventos
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // The year must parse and lie strictly between 1950 and 2999, so 1951 to 2998; empty
            // or non-numeric input gets the same message.
            int iAnio = 1950;
            String sPeriodo;
            String sMsg = "";

            try
            {
                if (this.txtPeriodo.Text != "")
                {
                    iAnio = int.Parse(this.txtPeriodo.Text);
                    if (iAnio <= 1950 || iAnio >= 2999)
                        sMsg = "Periodo no válido";
                }
                else
                {
                    sMsg = "Periodo no válido";
                }
            }
            catch
            {
                sMsg = "Periodo no válido";
            }

            if (sMsg == "")
            {
                sPeriodo = iAnio.ToString();
                // A month value of 0 searches the whole year; any other value is appended, e.g.
                // 2024 and 03 give 202403.
                if (this.ddlMes.SelectedItem.Value != "0")
                    sPeriodo = sPeriodo + this.ddlMes.SelectedItem.Value;

                try
                {
                    using (SeguridadBD oSeguridad = new SeguridadBD(Motor))
                    {
                        // Security setting 14 goes to the query along with the user number from
                        // the certificate.
                        string sConfMultivincEmpelado = oSeguridad.LeerConfiguracionSeguridad(14, "C");
                        using (ConsultaLiquidacionBD oDatos = new ConsultaLiquidacionBD(Motor))
                        {
                            oDatos.CargarLiquidacionesEmpleado(sPeriodo, Convert.ToDecimal(Motor.Certificado.Usuario), sConfMultivincEmpelado);
                            this.dtgLiquidaciones.DataSource = oDatos.DataSourceLiquidaciones.DefaultView;
                            this.dtgLiquidaciones.DataBind();
                        }
                    }
                }
                catch (Exception al)
                {
                    // A query failure shows only the exception message.
                    this.lblMensaje.Text = al.Message;
                } 
            }
            else
                this.lblMensaje.Text = sMsg;
        }
        private void ConsultaLiquidacionFltUC_Init(object sender, System.EventArgs e)
        {
            if (Session["Certificado"] == null)
            {
                System.Web.Security.FormsAuthentication.SignOut();
                Response.Redirect("Ingresar.aspx");
            }
            else
                this.Motor = new Motor((Certificado)Session["Certificado"]);
        }
        
        /// <summary>
        /// Cell 2 holds the payroll code, cell 4 the link number and cell 6 a request code, where
        /// &amp;nbsp; means empty. Each data row writes its link number to session; the edit
        /// command writes the chosen row's value again. With configuration 6205 at S, the column 1
        /// link reads Descargar when a request code exists and carries both codes as attributes.
        /// </summary>
        protected void dtgLiquidaciones_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                String nomina, vinc;
                LinkButton lb;

                nomina = e.Item.Cells[2].Text;
                vinc = e.Item.Cells[4].Text;
                Session["NumVinculacion"] = vinc;

                lb = (LinkButton)e.Item.Cells[1].FindControl("lkbRetefuente");
                if (Motor.LeerConfiguracion(6205, "N").Equals("S"))
                {
                    lb.Visible = true;
                    if (!e.Item.Cells[6].Text.Equals("&nbsp;"))
                    {
                        lb.Text = "Descargar";
                        lb.CommandName = "Descargar";
                    }
                    lb.Attributes.Add("codpeticion", e.Item.Cells[6].Text.Equals("&nbsp;") ? "" : e.Item.Cells[6].Text);
                    lb.Attributes.Add("codnomina", nomina);
                }
            }

            // In pensioner mode (configuration 6425 at S), the column 5 header is renamed; the
            // count check guards an empty header.
            if (e.Item.ItemType == ListItemType.Header && e.Item.Cells.Count > 0)
            {
                if (Motor.LeerConfiguracion(6425, "N") == "S")
                {
                    e.Item.Cells[5].Text = "Nombre del Pensionado";
                }
            }
        }

        /// <summary>
        /// Session values are set before the startup script is registered, so the window it opens
        /// reads this row's codes; any error shows the full exception text.
        /// </summary>
        protected void dtgLiquidaciones_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            try
            {
                String sCodNomina;
                String sNumVinculacion;

                sCodNomina = e.Item.Cells[2].Text;
                sNumVinculacion = e.Item.Cells[4].Text;

                Session["CodNomina"] = sCodNomina;
                Session["NumVinculacion"] = sNumVinculacion;

                Page.ClientScript.RegisterStartupScript(this.GetType(), "OpenWindow", "window.open('ComprobantePago.aspx','_newtab');", true);

            }
            catch (Exception oErr)
            {
                this.lblMensaje.Text = oErr.ToString();
            }
        }

        #endregion

        #endregion
    }
}
