/*
 * Searches variables through a shared filter grid and, for a chosen variable, lists its dated
 * schema entries in a second grid. Search loads the filter grid from the code and description
 * boxes and empties the detail grid. The row button relabelled Detalle fills the detail grid for
 * that row's code. In the detail grid, edit redirects to VariableEsquemaUC in update mode with the
 * code and sequence, and delete removes the entry and reloads the list. New opens VariableUC in
 * insert mode, and Eliminar deletes a whole variable named by the reserved CODVARIABLE parameter.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// CONSULTAR - CREAR
    /// </summary>
    public class VariableFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        protected Button btnBuscar;
        protected TextBox txtCodVariable;
        protected TextBox txtVariable;
        protected Label lblMensajes;
        protected LinkButton lkbNuevo;
        protected DataGrid dgVariableEsquemaFlt;
        
        /// <summary>
        /// Built from the session certificate in VariableFltUC_Init, before Load and the event
        /// handlers run.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every load so the delete links rendered in the grids can call the
            // confirmation script.
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            lblMensajes.Text = "";
        }

        private void VariableFltUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodVariable.TextChanged += new System.EventHandler(this.txtCodVariable_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.dgVariableEsquemaFlt.EditCommand += new DataGridCommandEventHandler(this.dgVariableEsquemaFlt_EditCommand);
            this.dgVariableEsquemaFlt.DeleteCommand += new DataGridCommandEventHandler(this.dgVariableEsquemaFlt_DeleteCommand);
            this.dgVariableEsquemaFlt.ItemDataBound += new DataGridItemEventHandler(this.dgVariableEsquemaFlt_ItemDataBound);
            this.Load += new EventHandler(this.Page_Load);
            Init += new EventHandler(VariableFltUC_Init);
            FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC1_Filtro_RowDataBound;
            FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += Filtro_BtnConsultarPersonalizado_Click;
        }

        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // The navigation target is stored in session before redirecting to the same VariableUC
            // insert URL.
            this.Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.AbrirControl,
                "Default.aspx?IdMenu=CLPMVR&IdControl=CL/VariableUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=CLPMVR&IdControl=CL/VariableUC&Modo=I");
        }

        public void CargarDataGrid()
        {
            using (VariablePrc prc = new VariablePrc(Motor))
            {
                // Both boxes feed the filter command, and FiltroEstandarUC1 runs it and owns the
                // resulting grid.
                System.Data.IDbCommand parameters = prc.CargarFiltro(txtCodVariable.Text, txtVariable.Text);
                FiltroEstandarUC1.CargarDatosCommand(parameters);
            }
            GridView QueryGridView = (GridView)FiltroEstandarUC1.FiltroRegilla;
            // Column 2 of the filter grid is made visible before binding.
            QueryGridView.Columns[2].Visible = true;
            QueryGridView.DataBind();
        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (VariableBD Dt = new VariableBD(Motor))
                {
                    Dt.Seleccionar(" ");
                    CargarDataGrid();
                    // Binding an empty string yields zero rows, clearing any detail list left from
                    // an earlier Detalle choice.
                    dgVariableEsquemaFlt.DataSource = "";
                    dgVariableEsquemaFlt.DataBind();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableFltUC");
            }
            catch(Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableFltUC");
            }
        }

        private void txtCodVariable_TextChanged(object sender, System.EventArgs e)
        {
            // Typed codes are normalised to upper case before the search reads them.
            if (txtCodVariable.Text != "")
                txtCodVariable.Text = txtCodVariable.Text.ToUpper();
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Only data rows hold the button; header and footer rows are skipped so FindControl is
            // not cast on them.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton button = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                button.Text = "Detalle";
            }
        }

        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            string CodVariable;
            // The column of CODVARIABLE is asked of the filter control instead of being fixed, so
            // the code is read from the matching cell.
            int Posicion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODVARIABLE");

            CodVariable = gridViewRow.Cells[Posicion].Text;
            CargarDataGridVariableEsquema(CodVariable);
        }

        /// <summary>
        /// Reloads the detail grid from VariableEsquemaBD's filter table for one code; called after
        /// Detalle and after each delete.
        /// </summary>
        public void CargarDataGridVariableEsquema(string CodVariable)
        {
            using (VariableEsquemaBD Dt = new VariableEsquemaBD(Motor))
            {
                Dt.CargarFiltro(CodVariable);
                dgVariableEsquemaFlt.DataSource = Dt.DataSourceFiltro.DefaultView;
                dgVariableEsquemaFlt.DataBind();
            }
        }

        private void dgVariableEsquemaFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // Detail grid cells 2 and 3 hold the code and sequence. A non-numeric sequence makes
            // decimal.Parse throw, and the message goes to lblMensajes.
            string CodVariable = e.Item.Cells[2].Text;
            string Secuencia = e.Item.Cells[3].Text;

            try
            {

                using (VariableEsquemaBD Dt = new VariableEsquemaBD(Motor))
                {
                    Dt.Borrar(CodVariable, decimal.Parse(Secuencia));
                    CargarDataGridVariableEsquema(CodVariable);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableFltUC");
            }
        }

        protected void dgVariableEsquemaFlt_ItemDataBound(Object sender, DataGridItemEventArgs e)
        {
            // Only item and alternating rows carry cmdEliminar1 in cell 1; its onclick adds the
            // client confirmation before the delete postback.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton btnEliminar;
                btnEliminar = (LinkButton)e.Item.Cells[1].FindControl("cmdEliminar1");
                btnEliminar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
            }
        }

        private void dgVariableEsquemaFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string CodVariable = e.Item.Cells[2].Text;
            string Secuencia = e.Item.Cells[3].Text;

            try
            {

                using (VariableEsquemaBD Dt = new VariableEsquemaBD(Motor))
                {
                    // The record is read before redirecting. The session entry points back to this
                    // filter control, while the query string carries the key that
                    // VariableEsquemaUC parses on its first load.
                    Dt.Seleccionar(CodVariable, decimal.Parse(Secuencia));
                    //Preparar Modo de Operacion y parametros para pasar y regresar desde el formulario a editar
                    this.Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.AbrirControl,
                        "Default.aspx?IdMenu=CLPMVRDT&IdControl=CL/VariableFltUC");
                    Response.Redirect("Default.aspx?IdMenu=CLPMVRDT&IdControl=CL/VariableEsquemaUC&Modo=U&CodVariable=" +
                        CodVariable + "&Secuencia=" + Secuencia);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableFltUC");
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Indexing the dictionary throws KeyNotFoundException when CODVARIABLE is absent, and
            // this happens before the try, so it is not caught here.
            string CodVariable = ParametrosReservados["CODVARIABLE"];
            try
            {

                using (VariableBD Dt = new VariableBD(Motor))
                {
                    Dt.Borrar(CodVariable);
                    
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableFltUC");
            }
        }

        public override void Exportar()
        {
            // Export is handed entirely to the filter control.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
