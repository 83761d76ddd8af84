/*
 * Searches formula records by concept code, concept description, two type lists and formula group,
 * and passes the resulting command to FiltroEstandarUC, which shows and exports it. The Init
 * handler builds Motor from the session certificate, and the dropdown load, concept lookup, search
 * and delete all use it. Editing the concept code triggers a server-side lookup that fills its
 * description, and a delete reloads the grid with the current filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Web
{
    public class FormulaFltUC : IUserControlFiltro
    {
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected TextBox txtCodReglaValidacion;
        protected TextBox txtReglaValidacion;
        protected TextBox txtCodConcepto;
        protected Button btnCodConcepto;
        protected TextBox txtConcepto;
        protected DropDownList ddlTipoRetact;
        protected DropDownList ddlCodFormulaGrupo;
        protected DropDownList ddlTipoConcepto;
        protected FiltroEstandarUC FiltroEstandarUC1;

        Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Startup scripts are registered on every request, postbacks included, because
            // registered scripts are not carried over between requests.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The picker opens a client-side search limited to active concepts and writes the
            // chosen code and description into the two text boxes by client ID.
            btnCodConcepto.Attributes.Add("onclick",
                BuscarCLJs.BuscarConceptoIl(" Activo = 'S' ", txtCodConcepto.ClientID, txtConcepto.ClientID));

            // Dropdown items are kept in view state, so the group list is read only on first load;
            // rebinding on a postback would reset the user's selection.
            if (!this.Page.IsPostBack)
            {
                FormulaGrupoLsSel FormulaGrupo = new FormulaGrupoLsSel(Motor, true);
                FormulaGrupo.CargarDatos();
                ddlCodFormulaGrupo.DataSource = FormulaGrupo.DataSource;
                ddlCodFormulaGrupo.DataTextField = FormulaGrupo.DataTextField;
                ddlCodFormulaGrupo.DataValueField = FormulaGrupo.DataValueField;
                ddlCodFormulaGrupo.DataBind();
            }

            lblMensajes.Text = "";
        }

        protected override void OnInit(EventArgs e)
        {
            // Handlers are wired before base.OnInit so the Init event raised there already reaches
            // FormulaFltUC_Init and Motor exists by Page_Load.
            InitializeComponent();

            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodConcepto.TextChanged += new EventHandler(this.txtCodConcepto_TextChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.FormulaFltUC_Init);
        }

        private void FormulaFltUC_Init(object sender, System.EventArgs e)
        {
            // Inicio Cabecera (Puede llegar modificación) -------------------
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            // Fin Cabecera --------------------------------------------------
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                CargarDataGrid();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FormulaFltUC");
            }
        }

        public void CargarDataGrid()
        {
            using (FormulaBD FormulaBD = new FormulaBD(Motor))
            {
                IDbCommand cmd = FormulaBD.CargarFiltroII(txtCodConcepto.Text, txtConcepto.Text,
                                    ddlTipoRetact.SelectedValue == "(todo)" ? "" : ddlTipoRetact.SelectedValue,
                                    ddlCodFormulaGrupo.SelectedValue,
                                    ddlTipoConcepto.SelectedValue == "(todo)" ? "" : ddlTipoConcepto.SelectedValue);
                FiltroEstandarUC1.CargarDatosCommand(cmd);
            }
        }

        /// <summary>
        /// Runs on a postback where the code text changed, before the button's click event.
        /// Example: typing "abc" stores "ABC"; if ValidaConcepto returns "" the message says the
        /// concept does not exist, otherwise its result becomes the description. An empty code only
        /// clears description and message.
        /// </summary>
        private void txtCodConcepto_TextChanged(Object sender, EventArgs e)
        {
            try
            {
                string Resultado;
                string Mensaje = "";

                Resultado = txtCodConcepto.Text;
                txtCodConcepto.Text = Resultado.ToUpper();

                using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodConcepto.Text != "")
                        Resultado = ClasesGeneralesBD.ValidaConcepto(Resultado.ToUpper());
                }

                lblMensajes.Text = "";
                txtConcepto.Text = "";
                if (txtCodConcepto.Text != "")
                {
                    if (Resultado == "")
                        Mensaje = "El Concepto no existe";
                    else
                        txtConcepto.Text = Resultado;
                }
                lblMensajes.Text = Mensaje;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FormulaFltUC");
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // A missing key throws KeyNotFoundException and a non-numeric group code makes
            // decimal.Parse throw; neither is caught here.
            string CodFormulaGrupo = ParametrosReservados["CODFORMULAGRUPO"];
            string CodConcepto = ParametrosReservados["CODCONCEPTO"];

            using (FormulaBD FormulaBD = new FormulaBD(Motor))
            {
                FormulaBD.Borrar(decimal.Parse(CodFormulaGrupo), CodConcepto);
                // Reloading with the current filter values removes the deleted row from the grid.
                CargarDataGrid();
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
    }
}
