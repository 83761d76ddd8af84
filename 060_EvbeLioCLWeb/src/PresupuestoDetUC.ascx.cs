using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.Web
{
    using HG = EVROLIN.HG; // HG.BD/HG.Web mean EVROLIN.HG: EvbeLio.HG (020, 045) would hide it here
    /// <summary>
    ///		User Control of URL: Presupuesto/PresupuestoDetUC.ascx
    /// </summary>
    public class PresupuestoDetUC : EVROLIN.HG.Web.IUserControl
    {
        #region miembros
        string sModo = "";
        Motor Motor;

        /// <summary>
        /// Bits of the mask returned by OpcionEstadoPresupuesto: BORRAR gates delete, EDITAR gates
        /// saving in U mode, and MOVIMIENTOS must be set for any save to pass. A mask of 6 allows
        /// edit and saving details but refuses delete, since 6 &amp; 1 is 0.
        /// </summary>
        const int BORRAR = 1;
        const int EDITAR = 2;
        const int MOVIMIENTOS = 4;

        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCuentaPresupuestal;
        protected System.Web.UI.WebControls.Button btnCodCuentaPresupuestal;
        protected System.Web.UI.WebControls.TextBox txtCodCuentaPresupuestal;
        protected System.Web.UI.WebControls.DropDownList ddlCodFuentePresupuestal;
        protected System.Web.UI.WebControls.DropDownList ddlCodUnidadPresupuestal;
        protected System.Web.UI.WebControls.TextBox txtCodPresupuesto;
        protected System.Web.UI.WebControls.Button btnCodPresupuesto;
        protected System.Web.UI.WebControls.TextBox txtPresupuesto;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.TextBox txtApropiacionInicial;
        protected System.Web.UI.WebControls.TextBox txtObs;
        /// <summary>
        /// These fields hold the four keys and the options from the first U-mode request, so later
        /// postbacks read them from the posted form. Eliminar reads its keys here, not from the
        /// query string.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdCodPresupuesto;
        protected System.Web.UI.WebControls.HiddenField hdCodUnidadPresupuestal;
        protected System.Web.UI.WebControls.HiddenField hdCodFuentePresupuestal;
        protected System.Web.UI.WebControls.HiddenField hdCodCuentaPresupuestal;
        protected System.Web.UI.WebControls.HiddenField hdOpciones;
        #endregion

        #region subrutinas

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The token is checked only on postbacks, because the first request has nothing to
                // check. On failure the message is set and the exception is rethrown, so nothing
                // later in Load or in any event handler runs for that request.
                if (this.IsPostBack)
                    System.Web.Helpers.AntiForgery.Validate();
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            this.Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            this.Page.RegisterStartupScript("Buscar", BuscarCLJs.Buscar());
            this.btnCodPresupuesto.Attributes.Add("onclick", BuscarCLJs.BuscarPresupuestoIl("", this.txtCodPresupuesto.ClientID, this.txtPresupuesto.ClientID));
            this.btnCodCuentaPresupuestal.Attributes.Add("onclick", BuscarCLJs.BuscarCuentaPresupuestalIl("", this.txtCodCuentaPresupuestal.ClientID, this.txtCuentaPresupuestal.ClientID));

            this.sModo = this.Page.Request.Params["Modo"];
            if (!this.Page.IsPostBack)
            {
                try
                {
                    // Both lists are bound before the U-mode branch because CargarDatos selects
                    // the stored unidad and fuente by value, so the lists must already hold their
                    // items.
                    UnidadPresupuestalLsSel UnidadPresupuestalLs = new UnidadPresupuestalLsSel(this.Motor, false);
                    UnidadPresupuestalLs.CargarDatos();
                    this.ddlCodUnidadPresupuestal.DataSource = UnidadPresupuestalLs.DataSource;
                    this.ddlCodUnidadPresupuestal.DataTextField = UnidadPresupuestalLs.DataTextField;
                    this.ddlCodUnidadPresupuestal.DataValueField = UnidadPresupuestalLs.DataValueField;
                    this.ddlCodUnidadPresupuestal.DataBind();

                    FuentePresupuestalLsSel FuentePresupuestalLs = new FuentePresupuestalLsSel(this.Motor, false);
                    FuentePresupuestalLs.CargarDatos();
                    this.ddlCodFuentePresupuestal.DataSource = FuentePresupuestalLs.DataSource;
                    this.ddlCodFuentePresupuestal.DataTextField = FuentePresupuestalLs.DataTextField;
                    this.ddlCodFuentePresupuestal.DataValueField = FuentePresupuestalLs.DataValueField;
                    this.ddlCodFuentePresupuestal.DataBind();
                    if (this.sModo == "U")
                    {
                        // cargar el registro en los controles
                        this.hdCodPresupuesto.Value = this.Request.Params["CodPresupuesto"];
                        this.hdCodUnidadPresupuestal.Value = this.Request.Params["CodUnidadPresupuestal"];
                        this.hdCodFuentePresupuestal.Value = this.Request.Params["CodFuentePresupuestal"];
                        this.hdCodCuentaPresupuestal.Value = this.Request.Params["CodCuentaPresupuestal"];

                        this.hdOpciones.Value = this.Request.Params["Opciones"];
                        // decimal.Parse throws on a missing or non-numeric CodPresupuesto. The
                        // catch below then shows the EventoCatch message, and the locking and
                        // state check that follow are skipped.
                        this.CargarDatos(decimal.Parse(this.Page.Request.Params["CodPresupuesto"]));
                        // deshabilitar los controles que no se deben modificar
                        this.txtCodPresupuesto.ReadOnly = true;
                        this.ddlCodUnidadPresupuestal.Enabled = false;
                        this.ddlCodFuentePresupuestal.Enabled = false;
                        this.txtCodCuentaPresupuestal.ReadOnly = true;
                        this.btnCodPresupuesto.Enabled = false;
                        this.btnCodCuentaPresupuestal.Enabled = false;
                        // aplicar los permisos del estado guardado del presupuesto
                        bool PermiteEditar;
                        using (PresupuestoDetBD ObjEstado = new PresupuestoDetBD(this.Motor))
                        {
                            // If EDITAR is clear (for example, a mask of 1 gives 1 & 2 = 0), the
                            // user is warned and the editable fields and the accept button are
                            // disabled. btnAceptar_Click repeats this check on the server.
                            PermiteEditar = (ObjEstado.OpcionEstadoPresupuesto(decimal.Parse(this.Page.Request.Params["CodPresupuesto"])) & EDITAR) == EDITAR;
                        }
                        if (!PermiteEditar)
                        {
                            string Script = "<script> alert('Este Registro no se puede Editar, El Estado no lo permite'); </script>";
                            this.Page.RegisterStartupScript("Ventana", Script);
                            this.txtApropiacionInicial.ReadOnly = true;
                            this.txtObs.ReadOnly = true;
                            this.btnAceptar.Enabled = false;
                        }
                    }
                }
                catch (ApplicationException Ex)
                {
                    this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetUC");
                }
                catch (Exception Ex)
                {
                    this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetUC");
                }
            }
        }

        #endregion

        #region WebForm Designer generated code
        /// <summary>
        /// Runs during Init, before Page_Load and any postback handler, so all of them can use
        /// Motor.
        /// </summary>
        private void PresupuestoDetUC_Init(object sender, System.EventArgs e)
        {
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // base.OnInit raises Init, so it must follow InitializeComponent, which attaches
            // PresupuestoDetUC_Init. In the other order Motor would stay null.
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
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.PresupuestoDetUC_Init);
        }
        #endregion

        /// <summary>
        /// The description box and the message are cleared before the lookup, so a failed lookup
        /// never leaves an old description behind. An empty code counts as not valid without
        /// calling the database.
        /// </summary>
        private void txtCodCuentaPresupuestal_TextChanged(object sender, EventArgs e)
        {
            string CuentaPresupuestal = "";
            this.lblMensajes.Text = "";
            this.txtCuentaPresupuestal.Text = "";
            string Mensaje = "";
            try
            {
                using (PresupuestoDetBD MyObj = new PresupuestoDetBD(this.Motor))
                {
                    if (this.txtCodCuentaPresupuestal.Text != "")
                        CuentaPresupuestal = MyObj.ValidaCuentaPresupuestal(this.txtCodCuentaPresupuestal.Text);
                }
                if (CuentaPresupuestal == "")
                    Mensaje = "Cuenta Presupuestal no valida";
                else
                    this.txtCuentaPresupuestal.Text = CuentaPresupuestal;
                this.lblMensajes.Text = Mensaje;
            }
            catch (ApplicationException Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetUC");
            }
            catch (Exception Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetUC");
            }
        }
        /// <summary>
        /// The MOVIMIENTOS message is overwritten by 'El Presupuesto no existe' whenever the lookup
        /// returns empty, so only an existing presupuesto can show it. Non-numeric text skips
        /// ValidaPresupuesto but still reaches decimal.Parse in the state check. That call throws,
        /// and the EventoCatch message is shown.
        /// </summary>
        private void txtCodPresupuesto_TextChanged(object sender, EventArgs e)
        {
            string Presupuesto = "";
            this.lblMensajes.Text = "";
            this.txtPresupuesto.Text = "";
            string Mensaje = "";
            try
            {
                using (PresupuestoDetBD MyObj = new PresupuestoDetBD(this.Motor))
                {
                    if (this.txtCodPresupuesto.Text != "" && Validar.EsNumero(this.txtCodPresupuesto.Text))
                        Presupuesto = MyObj.ValidaPresupuesto(decimal.Parse(this.txtCodPresupuesto.Text));
                    if (this.txtCodPresupuesto.Text != "" && (MyObj.OpcionEstadoPresupuesto(decimal.Parse(this.txtCodPresupuesto.Text)) & MOVIMIENTOS) != MOVIMIENTOS)
                        Mensaje = "El Estado del presupuesto no admite Detalles";
                }
                if (Presupuesto == "")
                    Mensaje = "El Presupuesto no existe";
                else
                    this.txtPresupuesto.Text = Presupuesto;
                this.lblMensajes.Text = Mensaje;
            }
            catch (ApplicationException Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetUC");
            }
            catch (Exception Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetUC");
            }
        }

        /// <summary>
        /// Each check below overwrites Mensaje, so when several fail only the last failing one is
        /// shown. For example, with no presupuesto, both lists filled and an empty Apropiacion
        /// Inicial, the user sees 'Apropiacion Inicial no valida' rather than 'Se Requiere un
        /// Presupuesto'.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string Mensaje = "";
            this.lblMensajes.Text = "";
            decimal CodContratoCL;
            object Obs = DBNull.Value;
            try
            {
                using (PresupuestoDetBD MyObj = new PresupuestoDetBD(this.Motor))
                {
                    // A non-numeric presupuesto code makes decimal.Parse throw here. Control then
                    // goes to the catch, which shows the EventoCatch message instead of a
                    // validation message.
                    if (this.txtCodPresupuesto.Text == "" || MyObj.ValidaPresupuesto(decimal.Parse(this.txtCodPresupuesto.Text)) == "")
                        Mensaje = "Se Requiere un Presupuesto";
                    if (this.txtCodCuentaPresupuestal.Text == "" || MyObj.ValidaCuentaPresupuestal(this.txtCodCuentaPresupuestal.Text) == "")
                        Mensaje = "Se Requiere una Cuenta Presupuestal";
                    if (this.txtCodPresupuesto.Text != "" && (MyObj.OpcionEstadoPresupuesto(decimal.Parse(this.txtCodPresupuesto.Text)) & MOVIMIENTOS) != MOVIMIENTOS)
                        Mensaje = "El Estado del presupuesto no admite Detalles";
                    // In U mode the EDITAR bit is read again using the request's CodPresupuesto,
                    // so a state change made after the form was loaded still blocks the update.
                    if (this.sModo == "U" && (MyObj.OpcionEstadoPresupuesto(decimal.Parse(this.Page.Request.Params["CodPresupuesto"])) & EDITAR) != EDITAR)
                        Mensaje = "Este Registro no se puede Editar, El Estado no lo permite";
                }
                // These four checks form an else-if chain, so only the first failing one among
                // them applies. A list passes as soon as it has at least one item.
                if (this.ddlCodUnidadPresupuestal.Items.Count < 1)
                    Mensaje = "Seleccione una Unidad Presupuestal";
                else if (this.ddlCodFuentePresupuestal.Items.Count < 1)
                    Mensaje = "Seleccione una Fuente Presupuestal";
                else if (this.txtApropiacionInicial.Text == "" || !Validar.EsNumero(this.txtApropiacionInicial.Text))
                    Mensaje = "Apropiacion Inicial no valida";
                else if (this.txtObs.Text.Length > 250)
                    Mensaje = "Demasiados Caracteres en el Campo Observacion";

                if (Mensaje == "")
                {
                    // An empty Obs stays DBNull.Value, so it is passed as a database null rather
                    // than an empty string.
                    if (this.txtObs.Text != "")
                        Obs = this.txtObs.Text;
                    // declarar los objetos
                    using (PresupuestoDetBD ObjRegistro = new PresupuestoDetBD(this.Motor))
                    {
                        if (this.sModo == "I")
                        {
                            // Insertar un nuevo Registro
                            CodContratoCL = decimal.Parse(this.txtCodPresupuesto.Text);
                            ObjRegistro.Insertar(CodContratoCL, this.ddlCodUnidadPresupuestal.SelectedValue, this.ddlCodFuentePresupuestal.SelectedValue, this.txtCodCuentaPresupuestal.Text, decimal.Parse(this.txtApropiacionInicial.Text), Obs);
                            base.RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else if (this.sModo == "U")
                        {
                            // Actualizar un Registro existente
                            CodContratoCL = decimal.Parse(this.Page.Request.Params["CodPresupuesto"]);
                            ObjRegistro.Actualizar(CodContratoCL, this.ddlCodUnidadPresupuestal.SelectedValue, this.ddlCodFuentePresupuestal.SelectedValue, this.txtCodCuentaPresupuestal.Text, decimal.Parse(this.txtApropiacionInicial.Text), Obs);
                            base.RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else
                            this.lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                else
                    this.lblMensajes.Text = Mensaje;
            }
            catch (ApplicationException Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetUC");
            }
            catch (Exception Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetUC");
            }
        }

        /// <summary>
        /// Reads the row by all four keys, taking the three string keys straight from the request.
        /// It fills the form only when exactly one row comes back. With any other count, such as 0,
        /// the controls are left as they are and 'Registros leidos=0' is shown.
        /// </summary>
        private void CargarDatos(decimal CodPresupuesto)
        {
            try
            {
                using (PresupuestoDetBD MyObj = new PresupuestoDetBD(this.Motor))
                {
                    MyObj.Seleccionar(CodPresupuesto, Request.Params["CodUnidadPresupuestal"], Request.Params["CodFuentePresupuestal"], this.Page.Request.Params["CodCuentaPresupuestal"]);
                    EvbeLio.CL.BD.PresupuestoDetDs.PresupuestoDet_TCLDataTable MyPresupuestoDetTb = (EvbeLio.CL.BD.PresupuestoDetDs.PresupuestoDet_TCLDataTable)MyObj.DataSource;
                    if (MyPresupuestoDetTb.Rows.Count == 1)
                    {
                        EvbeLio.CL.BD.PresupuestoDetDs.PresupuestoDet_TCLRow MyPresupuestoDetRow;
                        MyPresupuestoDetRow = (EvbeLio.CL.BD.PresupuestoDetDs.PresupuestoDet_TCLRow)MyPresupuestoDetTb.Rows[0];
                        // FindByValue returns null for a value that is not in the list, and
                        // IndexOf(null) gives -1. Setting SelectedIndex to -1 clears the selection
                        // instead of throwing.
                        this.ddlCodUnidadPresupuestal.SelectedIndex = this.ddlCodUnidadPresupuestal.Items.IndexOf(this.ddlCodUnidadPresupuestal.Items.FindByValue(MyPresupuestoDetRow.CodUnidadPresupuestal.ToString()));
                        this.ddlCodFuentePresupuestal.SelectedIndex = this.ddlCodFuentePresupuestal.Items.IndexOf(this.ddlCodFuentePresupuestal.Items.FindByValue(MyPresupuestoDetRow.CodFuentePresupuestal.ToString()));
                        // cargar los datos en los controles del formulario
                        this.txtCodPresupuesto.Text = CodPresupuesto.ToString();
                        this.txtCodCuentaPresupuestal.Text = MyPresupuestoDetRow.CodCuentaPresupuestal.ToString();
                        // The descriptions come from the same lookups the text-change handlers
                        // use, so a loaded row shows the same text as a typed code would.
                        if (this.txtCodPresupuesto.Text != "")
                            this.txtPresupuesto.Text = MyObj.ValidaPresupuesto(CodPresupuesto);
                        if (this.txtCodCuentaPresupuestal.Text != "")
                            this.txtCuentaPresupuestal.Text = MyObj.ValidaCuentaPresupuestal(MyPresupuestoDetRow.CodCuentaPresupuestal.ToString());
                        this.txtApropiacionInicial.Text = MyPresupuestoDetRow.ApropiacionInicial.ToString();
                        // Obs can be null in the typed row, and reading a null column through its
                        // typed property throws StrongTypingException. The null check avoids that,
                        // leaving the box empty instead.
                        if (MyPresupuestoDetRow.IsObsNull() == false)
                            this.txtObs.Text = MyPresupuestoDetRow.Obs.ToString();
                    }
                    else
                    {
                        this.lblMensajes.Text = "No se puede editar. Registros leidos=" + MyPresupuestoDetTb.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetUC");
            }
            catch (Exception Ex)
            {
                this.lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "CL", "PresupuestoDetUC");
            }
        }

        #region IUserControl implementation
        public override void Configuracion()
        {
            this.ConfigurarBotones(true, true, true, true);
        }
        /// <summary>
        /// The keys come from the hidden fields filled on the first U-mode load;
        /// ParametrosReservados is not read. An empty or non-numeric hdCodPresupuesto makes
        /// decimal.Parse in the state check throw, outside the try below.
        /// </summary>
        public override void Eliminar(Dictionary<String, String> ParametrosReservados)
        {
            string CodPresupuesto = this.hdCodPresupuesto.Value;
            bool PermiteBorrar;
            using (PresupuestoDetBD ObjEstado = new PresupuestoDetBD(this.Motor))
            {
                PermiteBorrar = (ObjEstado.OpcionEstadoPresupuesto(decimal.Parse(CodPresupuesto)) & BORRAR) == BORRAR;
            }
            if (!PermiteBorrar)
            {
                string Script = "<script> alert('Este Registro no se puede Eliminar, El Estado del Presupuesto no lo permite'); </script>";
                this.Page.RegisterStartupScript("Ventana", Script);
            }
            else
            {
                try
                {
                    string CodUnidadPresupuestal = this.hdCodUnidadPresupuestal.Value;
                    string CodFuentePresupuestal = this.hdCodFuentePresupuestal.Value;
                    string CodCuentaPresupuestal = this.hdCodCuentaPresupuestal.Value;
                    using (PresupuestoDetBD MyObj = new PresupuestoDetBD(this.Motor))
                    {
                        MyObj.Borrar(decimal.Parse(CodPresupuesto), CodUnidadPresupuestal, CodFuentePresupuestal, CodCuentaPresupuestal);
                    }
                    // On success control leaves through RedireccionDesdeCRUD. If Borrar throws,
                    // the form stays on screen with the EventoCatch message.
                    base.RedireccionDesdeCRUD(null, null, "S", "D", null);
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
        }
        #endregion
    }
}
