/*
 * Filters Presupuesto rows by code, the txtPresupuesto text and state, and hands the resulting
 * command to FiltroEstandarUC1. Motor comes from the session Certificado in the Init handler. The
 * state list is bound only on the first request. Search and delete both end in CargarDataGrid.
 * Delete goes ahead only when the BORRAR bit of the presupuesto state is set.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
//using EvbeLio.CL.Proceso.Externos; // held by no part, and nothing of it is used here

namespace EvbeLio.CL.Web
{
    using HG = EVROLIN.HG; // HG.BD/HG.Web mean EVROLIN.HG: EvbeLio.HG (020, 045) would hide it here
    /// <summary>
    ///		User Control of URL: Presupuesto/PresupuestoFlt.ascx
    /// </summary>
    public class PresupuestoFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        #region miembros
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtPresupuesto;
        protected System.Web.UI.WebControls.TextBox txtCodPresupuesto;
        protected System.Web.UI.WebControls.DropDownList ddlCodPresupuestoEstado;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        Motor Motor;

        /// <summary>
        /// Only BORRAR is tested in this control. For a mask of 3, 3 &amp; 1 = 1, so the delete is
        /// allowed.
        /// </summary>
        const int BORRAR = 1;
        const int EDITAR = 2;
        const int MOVIMIENTOS = 4;

        #endregion

        #region subrutinas

        private void Page_Load(object sender, EventArgs e)
        {
            this.Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());

            // Bound only on the first request; on postbacks view state keeps the items and the
            // chosen state.
            if (!this.Page.IsPostBack)
            {
                PresupuestoEstadoLsSel LsPresupuestoEstado = new PresupuestoEstadoLsSel(this.Motor, true);
                LsPresupuestoEstado.CargarDatos();
                this.ddlCodPresupuestoEstado.DataSource = LsPresupuestoEstado.DataSource;
                this.ddlCodPresupuestoEstado.DataTextField = LsPresupuestoEstado.DataTextField;
                this.ddlCodPresupuestoEstado.DataValueField = LsPresupuestoEstado.DataValueField;
                this.ddlCodPresupuestoEstado.DataBind();
            }
        }
        #endregion

        #region WebForm Designer generated code
        private void PresupuestoFltUC_Init(object sender, System.EventArgs e)
        {
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // Must follow InitializeComponent, because it raises Init, and that must reach
            // PresupuestoFltUC_Init so that Motor is set.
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
            this.Init += new System.EventHandler(this.PresupuestoFltUC_Init);
        }
        #endregion

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string Mensaje = "";

            this.lblMensajes.Text = "";
            // An empty code means no filter on the code. A non-numeric one stops the search before
            // CargarDataGrid is reached.
            if (this.txtCodPresupuesto.Text != "" && !Validar.EsNumero(this.txtCodPresupuesto.Text))
                Mensaje = "El Codigo del Presupuesto no es valido";
            if (Mensaje == "")
            {
                this.CargarDataGrid();
            }
        }

        /// <summary>
        /// An empty code becomes DBNull.Value. The txtPresupuesto text and the state value go
        /// through unchanged, so CargarFiltroII is left to handle their empty values.
        /// </summary>
        private void CargarDataGrid()
        {
            // Declaracion de variables locales
            object CodPresupuesto = DBNull.Value;

            // Consultar el Registro seleccionado
            if (this.txtCodPresupuesto.Text != "")
                CodPresupuesto = this.txtCodPresupuesto.Text;
            try
            {
                using (PresupuestoBD Presupuesto = new PresupuestoBD(this.Motor))
                {
                    Presupuesto.Seleccionar(0);
                    IDbCommand ObjCmd = Presupuesto.CargarFiltroII(CodPresupuesto, this.txtPresupuesto.Text, this.ddlCodPresupuestoEstado.SelectedValue);
                    this.FiltroEstandarUC1.CargarDatosCommand(ObjCmd);
                }
            }
            catch (ApplicationException Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoFltUC");
            }
            catch (Exception Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoFltUC");
            }
        }

        #region IUserControlFiltro implementation

        public override void Configuracion()
        {
            this.ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// The state mask is read through PresupuestoDetBD.OpcionEstadoPresupuesto, the same call
        /// the detail controls use, so header and detail deletes follow one rule. A missing
        /// CODPRESUPUESTO key throws KeyNotFoundException.
        /// </summary>
        public override void Eliminar(Dictionary<String, String> ParametrosReservados)
        {
            string CodPresupuesto = ParametrosReservados["CODPRESUPUESTO"];
            bool PermiteBorrar;
            using (PresupuestoDetBD ObjEstado = new PresupuestoDetBD(this.Motor))
            {
                PermiteBorrar = (ObjEstado.OpcionEstadoPresupuesto(decimal.Parse(CodPresupuesto)) & BORRAR) == BORRAR;
            }
            if (!PermiteBorrar)
            {
                string Script = "<script> alert('Este Registro no se puede Eliminar, El Estado no lo permite'); </script>";
                this.Page.RegisterStartupScript("Ventana", Script);
            }
            else
            {
                using (PresupuestoBD MyObj = new PresupuestoBD(this.Motor))
                {
                    MyObj.Borrar(decimal.Parse(CodPresupuesto));
                }
                // Reruns the search with the current filter values so the grid is rebuilt after
                // the delete.
                this.CargarDataGrid();
            }
        }

        public override void Exportar()
        {
            this.FiltroEstandarUC1.Exportar();
        }
        #endregion
    }
}
