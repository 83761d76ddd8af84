/*
 * Filter screen for employees' family members. On the first request it fills the document-type and
 * relationship lists, each with an "all" item. Changing the employee code looks up and shows the
 * employee's name. The search button validates the code, then FiltroEstandarUC1 runs a command
 * built from all six filter values. Eliminar deletes the record identified by a grid row's
 * reserved keys, Exportar hands off to the grid control, and Motor, built in the Init handler from
 * the session certificate, is used by every database call.
 */
namespace EvbeLio.PP.Web
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Web;
    using EvbeLio.PP.BD;

    public class FamiliarFltUC : IUserControlFiltro
    {
        protected Label lblMensajes;
        protected TextBox txtConsecutivo;
        protected Button btnBuscar;
        protected TextBox txtNumDoc;
        protected DropDownList ddlTipoDocumento;
        protected TextBox txtNombre;
        protected DropDownList ddlCodParentesco;
        protected TextBox txtEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;
        protected FiltroEstandarUC FiltroEstandarUC1;
        private string sIdMenu;
        private Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            this.sIdMenu = Page.Request.Params["IdMenu"];
            //Declarando un script inicial
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));



            // Lists are bound only on the first request; on postbacks view state keeps their items
            // and the user's selection.
            if (!IsPostBack)
            {
                TipoDocumentoLsSel tipoDocumentoLsSel = new TipoDocumentoLsSel(this.Motor, false, false, false);
                    // Adds an "all" item so the filter can be left open for this field; the same
                    // is done for relationships below.
                    tipoDocumentoLsSel.AgregarItemTodo = true;
                    tipoDocumentoLsSel.CargarDatos();
                    ddlTipoDocumento.DataSource = tipoDocumentoLsSel.DataSource;
                    ddlTipoDocumento.DataTextField = tipoDocumentoLsSel.DataTextField;
                    ddlTipoDocumento.DataValueField = tipoDocumentoLsSel.DataValueField;
                    ddlTipoDocumento.DataBind();

                ParentescoLsSel parentescoLsSel = new ParentescoLsSel(this.Motor, false);
                    parentescoLsSel.AgregarItemTodo = true;
                    parentescoLsSel.CargarDatos();
                    ddlCodParentesco.DataSource = parentescoLsSel.DataSource;
                    ddlCodParentesco.DataTextField = parentescoLsSel.DataTextField;
                    ddlCodParentesco.DataValueField = parentescoLsSel.DataValueField;
                    ddlCodParentesco.DataBind();
            }
        }

        private void FamiliarFltUC_Init(object sender, EventArgs e)
        {
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Init handler that creates Motor is
        /// attached in time.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FamiliarFltUC_Init);
        }

        /// <summary>
        /// The numeric check comes first; the registration lookup runs only for a non-empty code,
        /// and a null result from ValidaEmpleado means the employee is not registered. The grid is
        /// loaded only when no message was set.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string Mensaje = "";
            using (var ClasesGeneralesBD = new ClasesGeneralesBD(this.Motor))
            {
                if (!Validar.EsNumero(txtCodEmpleado.Text))
                    Mensaje = "El Código de Empleado no es valido";
                else if (txtCodEmpleado.Text != "" && ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == null)
                    Mensaje = "El Empleado no esta registado";
            }
            lblMensajes.Text = Mensaje;
            if (Mensaje == "")
            {
                try
                {
                    using (var FamiliarBD = new FamiliarBD(this.Motor))
                    {
                        this.CargarDataGrid();
                    }
                }
                catch (ApplicationException ex)
                {
                    this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "VinculacionUC");
                }
                catch (Exception ex)
                {
                    this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "VinculacionUC");
                }
            }
        }

        private void CargarDataGrid()
        {
            try
            {
                using (FamiliarBD familiarBD = new FamiliarBD(this.Motor))
                {
                    // Filter values are passed as raw text and selected values; building the
                    // command is left to FamiliarBD, and running it is left to FiltroEstandarUC1.
                    IDbCommand vIDbCommand = familiarBD.CargarFiltro(
                        this.txtCodEmpleado.Text,
                        this.txtConsecutivo.Text,
                        this.ddlCodParentesco.SelectedItem.Value,
                        this.txtNombre.Text,
                        this.ddlTipoDocumento.SelectedItem.Value,
                        this.txtNumDoc.Text);

                    FiltroEstandarUC1.CargarDatosCommand(vIDbCommand);
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "FamiliarFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "FamiliarFltUC");
            }
        }
        /// <summary>
        /// An empty code clears the name and message without a lookup. A numeric code with an empty
        /// lookup result reports that the employee does not exist; otherwise the name is shown.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string NombreyCedula = "";
            using (var ClasesGeneralesBD = new ClasesGeneralesBD(this.Motor))
            {
                if (this.txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    NombreyCedula = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text));
            }
            this.lblMensajes.Text = "";
            this.txtEmpleado.Text = "";
            string Mensaje = "";
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                Mensaje = "El Código del Empleado no es válido";
            if (Mensaje == "" && txtCodEmpleado.Text != "")
            {
                if (NombreyCedula == "")
                    Mensaje = "El Empleado no existe";
                else
                    txtEmpleado.Text = NombreyCedula;
            }
            lblMensajes.Text = Mensaje;

        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Both keys must exist in the dictionary, or the indexer throws KeyNotFoundException. When
        /// either value is empty, nothing is deleted and no message is given.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            string sCodEmpleado = ParametrosReservados["CODEMPLEADO"];
            string sConsecutivo = ParametrosReservados["CONSECUTIVO"];
            using (FamiliarBD familiarBD = new FamiliarBD(this.Motor))
            {
                if (sCodEmpleado != "" && sConsecutivo != "")
                    familiarBD.Borrar(decimal.Parse(sCodEmpleado), decimal.Parse(sConsecutivo));
            }
        }

        public override void Exportar()
        {
            this.FiltroEstandarUC1.Exportar();
        }
    }
}
