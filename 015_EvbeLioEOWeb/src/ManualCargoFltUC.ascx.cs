namespace EvbeLio.EO.Web
{
    using System;
    using System.Collections.Generic;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;

    /// <summary>
    /// Filter for job-description manuals: code lookup, search, delete and export.
    /// </summary>
    public class ManualCargoFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        protected System.Web.UI.WebControls.TextBox txtManualCargo;
        protected System.Web.UI.WebControls.Button btnCodManualCargo;
        protected System.Web.UI.WebControls.TextBox txtCodManualCargo;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        private Motor Motor;

        /// <summary>
        /// Evento de la página, en la que inicializa variables y objetos.
        /// </summary>
        /// <param name="sender">Objeto que generó el evento</param>
        /// <param name="e">Argumentos que tiene el evento</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            // The lookup writes the chosen code and name into these two textboxes, addressed by
            // client ID.
            btnCodManualCargo.Attributes.Add("onclick", BuscarEOJs.BuscarManualCargoIl("", this.txtCodManualCargo.ClientID, this.txtManualCargo.ClientID));
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            // Cleared on every load so a message from an earlier postback does not linger. Change
            // and click handlers run after Load and set a fresh one.
            this.lblMensajes.Text = "";
        }

        /// <summary>
        /// Evento que inicializa la pantalla y los componentes a utilizar.
        /// </summary>
        /// <param name="e">Argumentos que tiene el evento</param>
        protected override void OnInit(EventArgs e)
        {

            // Handlers must be attached before base.OnInit raises Init. Otherwise
            // ManualCargoFltUC_Init does not run and Motor is null.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Evento que inicializa la pantalla y los componentes a utilizar.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodManualCargo.TextChanged += new System.EventHandler(this.txtCodManualCargo_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ManualCargoFltUC_Init);
        }

        /// <summary>
        /// Evento que crea instancia del motor de la base de datos.
        /// </summary>
        /// <param name="sender">Objeto que generó el evento</param>
        /// <param name="e">Argumentos que tiene el evento</param>
        private void ManualCargoFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        /// Metodo que lee los datos que van en el filtro con los cuales se realiza la consulta a la base de datos.
        /// </summary>
        public void CargarDatos()
        {
            try
            {
                using (EvbeLio.EO.BD.ManualCargoBD ManualCargo = new EvbeLio.EO.BD.ManualCargoBD(Motor))
                {
                    // An empty code is passed through as the filter value, together with the
                    // selected state.
                    System.Data.IDbCommand cmdTmp = ManualCargo.CargarFiltro((System.Object)txtCodManualCargo.Text,this.ddlEstado.SelectedValue);
                    FiltroEstandarUC1.CargarDatosCommand(cmdTmp);
                }
            }
            catch (ApplicationException exAp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAp, "EO", "ManualCargoFltUC");
            }
            catch (Exception exGeneral)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exGeneral, "EO", "ManualCargoFltUC");
            }
        }

        /// <summary>
        /// Metodo que realiza la recarga de la página.
        /// </summary>
        /// <param name="sender">Objeto que generó el evento</param>
        /// <param name="e">Argumentos que tiene el evento</param>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            try
            {
                CargarDatos();

            }
            catch (ApplicationException exAp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAp, "EO", "ManualCargoFltUC");
            }
            catch (Exception exGeneral)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exGeneral, "EO", "ManualCargoFltUC");
            }
        }

        /// <summary>
        /// Metodo que valida que el manual de cargo digitado exista.
        /// </summary>
        /// <param name="sender">Objeto que generó el evento</param>
        /// <param name="e">Argumentos que tiene el evento</param>
        private void txtCodManualCargo_TextChanged(object sender, System.EventArgs e)
        {
            // The lookup runs only for a non-empty numeric code. Otherwise i stays empty.
            string i = "";
            using (EvbeLio.EO.BD.ManualCargoBD consultaBD = new EvbeLio.EO.BD.ManualCargoBD(Motor))
            {
                if (txtCodManualCargo.Text != "" && Validar.EsNumero(txtCodManualCargo.Text))
                    i = consultaBD.ValidaManualCargo(Decimal.Parse(txtCodManualCargo.Text));
            }

            this.lblMensajes.Text = "";
            // The name is cleared first so a stale name never stays next to a changed code.
            txtManualCargo.Text = "";
            string error = "";

            if (this.txtCodManualCargo.Text != "" && !Validar.EsNumero(txtCodManualCargo.Text))
                error = "El Código del ManualCargo no es válido";

            // An empty code raises no error and leaves the name blank. A numeric code with no
            // match reports that it does not exist.
            if (error == "")
            {
                if (this.txtCodManualCargo.Text != "")
                {
                    if (i == "")
                    {
                        error = "El ManualCargo no existe";
                    }
                    else
                        txtManualCargo.Text = i;
                }
            }

            this.lblMensajes.Text = error;
        }

        /// <summary>
        /// Configuración general de la úc
        /// </summary>
        public override void Configuracion()
        {
            this.ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Evento de actualización del origen de datos
        /// </summary>
        /// <param name="ParametrosReservados">Parámetros reservados IDMM, Modo</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (EvbeLio.EO.BD.ManualCargoBD ManualCargoBD = new EvbeLio.EO.BD.ManualCargoBD(Motor))
                {
                    // Deletion is refused when attributes exist or the state is "H", and the
                    // attribute check runs first. ValidarEliminar is set false before throwing,
                    // and the catch below shows the message.
                    if (ManualCargoBD.LeerExistenciaAtributoCargoEmpresa(ParametrosReservados["CODMANUALCARGO"])>0)
                    {
                            FiltroEstandarUC1.ValidarEliminar = false;
                            throw new ApplicationException("Este Registro no se puede Eliminar, Tiene Atributos Registrados.");
                               
                    }

                    // The state comes from the row parameters passed in, not from a fresh read.
                    if (ParametrosReservados["ESTADO"]=="H")
                    {
                            FiltroEstandarUC1.ValidarEliminar = false;
                            throw new ApplicationException("Este Registro no se puede Eliminar, Su Estado es Historico.");
                    }
                    
                    ManualCargoBD.Borrar(ParametrosReservados["CODMANUALCARGO"]);
                    // The delete is followed by reloading the filter page.
                    RedireccionDesdeCRUD(@"Default.aspx?IdMenu=EOMC&IdControl=EO/ManualCargoFltUC&IDMM=EOMC&Modo=I", null, "S", "D");
                }
            }
            catch (ApplicationException exAp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAp, "EO", "ManualCargoFltUC");
            }
            catch (Exception exGeneral)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exGeneral, "EO", "ManualCargoFltUC");
            }
        }

        /// <summary>
        /// Evento de exportación de resultado de la consulta
        /// </summary>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
    }
}
