/*
 * Filters PresupuestoDet rows by presupuesto code, unidad presupuestal, fuente presupuestal and
 * cuenta presupuestal, and hands the resulting query command to FiltroEstandarUC1. Motor is built
 * from the session Certificado in the Init handler, and every data call that follows uses it. On
 * the first request the two drop-down lists are filled, and on later postbacks the code boxes look
 * up typed codes and fill their description boxes. Search and delete both end in CargarDataGrid,
 * which rebuilds the command from whatever the controls hold at that moment. Delete first checks
 * the BORRAR bit of the presupuesto state.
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
    ///		User Control of URL: Presupuesto/PresupuestoDetFlt.ascx
    /// </summary>
    public class PresupuestoDetFltUC : HG.Web.IUserControlFiltro
    {
        #region miembros
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodPresupuesto;
        protected System.Web.UI.WebControls.DropDownList ddlCodUnidadPresupuestal;
        protected System.Web.UI.WebControls.TextBox txtCodCuentaPresupuestal;
        protected System.Web.UI.WebControls.TextBox txtCuentaPresupuestal;
        protected System.Web.UI.WebControls.DropDownList ddlCodFuentePresupuestal;
        protected System.Web.UI.WebControls.Button btnCodCuentaPresupuestal;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        /// <summary>
        /// Created in PresupuestoDetFltUC_Init from the session Certificado, which runs before Load
        /// and before any postback handler, so every method below can use it.
        /// </summary>
        Motor Motor;

        /// <summary>
        /// Bit flags tested against the mask returned by OpcionEstadoPresupuesto. For example, a
        /// mask of 5 (1 | 4) allows BORRAR and MOVIMIENTOS but not EDITAR, since 5 &amp; 2 is 0.
        /// </summary>
        const int BORRAR = 1;
        const int EDITAR = 2;
        protected System.Web.UI.WebControls.Button btnCodPresupuesto;
        protected System.Web.UI.WebControls.TextBox txtPresupuesto;
        const int MOVIMIENTOS = 4;

        #endregion

        #region subrutinas
        private void Page_Load(object sender, EventArgs e)
        {
            // Startup scripts only go out with the request that registers them, so they are
            // registered on every request, postbacks included.
            this.Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            this.Page.RegisterStartupScript("Buscar", HG.Web.BuscarJs.Buscar());
            // Each lookup button gets an onclick script built with the client IDs of the code box
            // and the description box it works with.
            this.btnCodPresupuesto.Attributes.Add("onclick", BuscarCLJs.BuscarPresupuestoIl("", this.txtCodPresupuesto.ClientID, this.txtPresupuesto.ClientID));
            this.btnCodCuentaPresupuestal.Attributes.Add("onclick", BuscarCLJs.BuscarCuentaPresupuestalIl("", this.txtCodCuentaPresupuestal.ClientID, this.txtCuentaPresupuestal.ClientID));
            // The lists are bound only on the first request. On postbacks they keep their items
            // and selection through view state, so binding again here would reset the user's
            // choice.
            if (!this.Page.IsPostBack)
            {
                UnidadPresupuestalLsSel UnidadPresupuestalLs = new UnidadPresupuestalLsSel(this.Motor, true);
                UnidadPresupuestalLs.CargarDatos();
                this.ddlCodUnidadPresupuestal.DataSource = UnidadPresupuestalLs.DataSource;
                this.ddlCodUnidadPresupuestal.DataTextField = UnidadPresupuestalLs.DataTextField;
                this.ddlCodUnidadPresupuestal.DataValueField = UnidadPresupuestalLs.DataValueField;
                this.ddlCodUnidadPresupuestal.DataBind();

                FuentePresupuestalLsSel FuentePresupuestalLs = new FuentePresupuestalLsSel(this.Motor, true);
                FuentePresupuestalLs.CargarDatos();
                this.ddlCodFuentePresupuestal.DataSource = FuentePresupuestalLs.DataSource;
                this.ddlCodFuentePresupuestal.DataTextField = FuentePresupuestalLs.DataTextField;
                this.ddlCodFuentePresupuestal.DataValueField = FuentePresupuestalLs.DataValueField;
                this.ddlCodFuentePresupuestal.DataBind();
            }
        }
        #endregion

        #region WebForm Designer generated code
        private void PresupuestoDetFltUC_Init(object sender, System.EventArgs e)
        {
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init. In the
        /// other order PresupuestoDetFltUC_Init would not yet be attached and Motor would stay
        /// null.
        /// </summary>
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
            this.txtCodPresupuesto.TextChanged += new System.EventHandler(this.txtCodPresupuesto_TextChanged);
            this.txtCodCuentaPresupuestal.TextChanged += new System.EventHandler(this.txtCodCuentaPresupuestal_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.PresupuestoDetFltUC_Init);
        }
        #endregion

        /// <summary>
        /// An empty code means no filter on the code. A non-empty code that is not numeric stops
        /// the search before CargarDataGrid is reached.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string Mensaje = "";
            this.lblMensajes.Text = "";
            if (this.txtCodPresupuesto.Text != "" && !Validar.EsNumero(this.txtCodPresupuesto.Text))
                Mensaje = "El Codigo del Presupuesto no es valido";
            if (Mensaje == "")
            {
                this.CargarDataGrid();
            }
        }

        /// <summary>
        /// Builds the filter command from the current control values and passes it to
        /// FiltroEstandarUC1. An empty code box becomes DBNull.Value rather than an empty string,
        /// and a filled one is passed as its text, without parsing. The selected values of the two
        /// lists and the cuenta text are passed as they stand. Any exception is turned into a
        /// message by EventoCatch and shown in lblMensajes instead of leaving the method.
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
                using (PresupuestoDetBD PresupuestoDet = new PresupuestoDetBD(this.Motor))
                {
                    PresupuestoDet.Seleccionar(0, " ", " ", " ");
                    IDbCommand ObjCmd = PresupuestoDet.CargarFiltroII(CodPresupuesto, this.ddlCodUnidadPresupuestal.SelectedValue, this.ddlCodFuentePresupuestal.SelectedValue, this.txtCodCuentaPresupuestal.Text);
                    this.FiltroEstandarUC1.CargarDatosCommand(ObjCmd);
                }
            }
            catch (ApplicationException Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetFltUC");
            }
            catch (Exception Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetFltUC");
            }
        }

        /// <summary>
        /// Reruns the filter so the grid shows the requested page. On a first request it does
        /// nothing.
        /// </summary>
        private void dgPresupuestoDetFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                this.CargarDataGrid();
            }
        }

        /// <summary>
        /// An empty code skips the database lookup, so it ends the same way as a code the lookup
        /// returns empty for: the description box is cleared and 'Cuenta Presupuestal no Valida' is
        /// shown.
        /// </summary>
        private void txtCodCuentaPresupuestal_TextChanged(object sender, EventArgs e)
        {
            string CuentaPresupuestal = "";
            using (PresupuestoDetBD MyObj = new PresupuestoDetBD(this.Motor))
            {
                if (this.txtCodCuentaPresupuestal.Text != "")
                    CuentaPresupuestal = MyObj.ValidaCuentaPresupuestal(this.txtCodCuentaPresupuestal.Text);
            }
            this.lblMensajes.Text = "";
            this.txtCuentaPresupuestal.Text = "";
            string Mensaje = "";
            if (CuentaPresupuestal == "")
                Mensaje = "Cuenta Presupuestal no Valida";
            else
                this.txtCuentaPresupuestal.Text = CuentaPresupuestal;
            this.lblMensajes.Text = Mensaje;
        }
        /// <summary>
        /// Empty or non-numeric text skips ValidaPresupuesto, so both cases end with 'El
        /// Presupuesto no existe' and an empty description box, the same as an unknown code.
        /// </summary>
        private void txtCodPresupuesto_TextChanged(object sender, EventArgs e)
        {
            string Presupuesto = "";
            try
            {
                using (PresupuestoDetBD MyObj = new PresupuestoDetBD(this.Motor))
                {
                    if (this.txtCodPresupuesto.Text != "" && Validar.EsNumero(this.txtCodPresupuesto.Text))
                        Presupuesto = MyObj.ValidaPresupuesto(decimal.Parse(this.txtCodPresupuesto.Text));
                }
                this.lblMensajes.Text = "";
                this.txtPresupuesto.Text = "";
                string Mensaje = "";
                if (Presupuesto == "")
                    Mensaje = "El Presupuesto no existe";
                else
                    this.txtPresupuesto.Text = Presupuesto;
                this.lblMensajes.Text = Mensaje;
            }
            catch (ApplicationException Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetFltUC");
            }
            catch (Exception Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetFltUC");
            }
        }
        #region IUserControlFiltro implementation
        public override void Configuracion()
        {
            this.ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// The keys come from the selected row's reserved parameters under upper-case names. A
        /// missing key makes the Dictionary indexer throw KeyNotFoundException, and a non-numeric
        /// CODPRESUPUESTO makes decimal.Parse throw; both exceptions propagate to the caller.
        /// </summary>
        public override void Eliminar(Dictionary<String, String> ParametrosReservados)
        {
            string CodPresupuesto = ParametrosReservados["CODPRESUPUESTO"];
            bool PermiteBorrar;
            using (PresupuestoDetBD ObjEstado = new PresupuestoDetBD(this.Motor))
            {
                // With BORRAR = 1, a mask of 6 gives 6 & 1 = 0 and the delete is refused with an
                // alert. A mask of 5 gives 1 and the delete goes ahead.
                PermiteBorrar = (ObjEstado.OpcionEstadoPresupuesto(decimal.Parse(CodPresupuesto)) & BORRAR) == BORRAR;
            }
            if (!PermiteBorrar)
            {
                string Script = "<script> alert('Este Registro no se puede Eliminar, El Estado del Presupuesto no lo permite'); </script>";
                this.Page.RegisterStartupScript("Ventana", Script);
            }
            else
            {
                string CodUnidadPresupuestal = ParametrosReservados["CODUNIDADPRESUPUESTAL"];
                string CodFuentePresupuestal = ParametrosReservados["CODFUENTEPRESUPUESTAL"];
                string CodCuentaPresupuestal = ParametrosReservados["CODCUENTAPRESUPUESTAL"];
                using (PresupuestoDetBD MyObj = new PresupuestoDetBD(this.Motor))
                {
                    MyObj.Borrar(decimal.Parse(CodPresupuesto), CodUnidadPresupuestal, CodFuentePresupuestal, CodCuentaPresupuestal);
                }
                // Reloads the grid with the filter values still in the controls, so the list is
                // rebuilt after the row is removed.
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
