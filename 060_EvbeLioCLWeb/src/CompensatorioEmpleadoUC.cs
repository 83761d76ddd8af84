/*
 * Keeps the hours an employment (vinculación) has in one compensatory-time process, keyed by both
 * codes. The Init handler builds the Motor; Page_Load reads the mode from the "Modo" parameter
 * and, on the first "U" request, copies both keys into hidden fields and calls CargarDatos, which
 * fills and locks the key fields. The two TextChanged handlers resolve typed codes into a process
 * description and an employee with their employment list. btnAceptar_Click runs ValidarFormulario
 * and inserts or updates through CompensatorioEmpleadoPrc, while Eliminar deletes by the hidden
 * keys. Errors are raised as ApplicationException and turned into lblMensajes text by
 * UtilHGPrc.EventoCatch.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using ClasesGeneralesBD = EvbeLio.CL.BD.ClasesGeneralesBD; // CL and PP (043) both have one
using VinculacionesLsSel2 = EvbeLio.CL.BD.VinculacionesLsSel2; // CL and PP (043) both have one

namespace EvbeLio.CL.Web
{
    public class CompensatorioEmpleadoUC : IUserControl
    {
        #region VARIABLES PRIVADAS
        /// <summary>
        /// Created in CompensatorioEmpleadoUC_Init from the session's "Certificado", so it exists
        /// before Page_Load and every handler.
        /// </summary>
        EVROLIN.HG.BD.Motor Motor;

        /// <summary>
        /// These fields last one request: sModo is reread in each Page_Load, and the two keys are
        /// set only on the first "U" request, so postbacks read the keys from the hidden fields
        /// instead.
        /// </summary>
        string sModo;
        decimal dNumVinculacion;
        decimal dCodCompensatorioProceso;
        #endregion

        #region CONTROLES
        protected Button btnAceptar;
        protected TextBox txtCodEmpleado;
        protected DropDownList ddlVinculacion;
        protected TextBox txtCodCompensatorioProceso;
        protected Button btnCompensatorioProceso;
        protected TextBox txtCompensatorioProceso;
        protected Label lblMensajes;
        protected Button btnEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtHoras;
        protected HiddenField hdNumVinculacion;
        protected HiddenField hdCodCompensatorioProceso;
        #endregion

        #region EVENTOS LOAD
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // A failed token check sets the message and rethrows, so none of the setup below
                // runs.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            try
            {

                lblMensajes.Text = "";

                this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

                btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
                btnCompensatorioProceso.Attributes.Add("onclick", BuscarJs.BuscarCompensatorioProcesoConPostBackIl("", txtCodCompensatorioProceso.ClientID, txtCompensatorioProceso.ClientID));

                // Read on every request, postbacks included, because btnAceptar_Click chooses
                // insert or update from it.
                sModo = this.Page.Request.Params["Modo"];
                if (!this.Page.IsPostBack)
                {
                    if (sModo == "U")
                    {
                        // If NumVinculacion or CodCompensatorioProceso is missing, ToString throws
                        // and the general catch below reports it.
                        hdNumVinculacion.Value = this.Page.Request.Params["NumVinculacion"].ToString();
                        hdCodCompensatorioProceso.Value = this.Page.Request.Params["CodCompensatorioProceso"].ToString();

                        dNumVinculacion = decimal.Parse(hdNumVinculacion.Value);
                        dCodCompensatorioProceso = decimal.Parse(hdCodCompensatorioProceso.Value);

                        CargarDatos();
                    }
                }
            }
            catch (ApplicationException aex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, aex, "CL", "CompensatorioEmpleadoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoUC");
            }
        }
        #endregion

        #region OVERRIDES
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el Diseñador Web Forms.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit so the Init handler that creates Motor
            // is attached before Init is raised.
            base.OnInit(e);
        }

        #endregion

        #region Designer generated code
        /// <summary>
        /// Metodo requerido para admitir el Diseñador. No se puede modificar
        /// el contenido del metodo con el editor de codigo.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodCompensatorioProceso.TextChanged += new System.EventHandler(this.txtCodCompensatorioProceso_TextChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CompensatorioEmpleadoUC_Init);
        }
        #endregion

        #region EVENTOS CONTROLES
        /// <summary>
        /// In update mode the employment comes from the key kept in hdNumVinculacion, not from the
        /// list, whose first item may be another employment of the same employee. Any mode other
        /// than "I" or "U" is refused with a message.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";

                // Throws at the first failing check, which skips the save and RedireccionDesdeCRUD
                // and shows the message instead.
                ValidarFormulario();

                using (CompensatorioEmpleadoPrc LcCompensatorio = new CompensatorioEmpleadoPrc(Motor))
                {
                    if (sModo == "I")
                        LcCompensatorio.Insertar(decimal.Parse(ddlVinculacion.SelectedValue), decimal.Parse(txtCodCompensatorioProceso.Text), decimal.Parse(txtHoras.Text));
                    else if (sModo == "U")
                        LcCompensatorio.Actualizar(decimal.Parse(hdNumVinculacion.Value), decimal.Parse(txtCodCompensatorioProceso.Text), decimal.Parse(txtHoras.Text));
                    else
                        throw new ApplicationException("Modo invalido. Consulte con su proveedor");

                    RedireccionDesdeCRUD();
                }
            }
            catch (ApplicationException aex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, aex, "CL", "CompensatorioEmpleadoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoUC");
            }
        }

        /// <summary>
        /// Checks each code and then that its lookup text is filled, in the order process,
        /// employee, employment list, hours; the first failure throws its message. The TextChanged
        /// handlers clear the name and description and refill them only on a successful lookup, so
        /// a typed code that was not found fails here. Hours are only checked to be numeric.
        /// </summary>
        private void ValidarFormulario()
        {
            if (!Validar.EsNumero(txtCodCompensatorioProceso.Text))
                throw new ApplicationException("El codigo del proceso de compensatorio NO es valido");
            if (txtCompensatorioProceso.Text == "")
                throw new ApplicationException("El proceso de compensatorio NO existe");

            if (!Validar.EsNumero(txtCodEmpleado.Text))
                throw new ApplicationException("El codigo del empleado NO es valido");
            if (txtEmpleado.Text == "")
                throw new ApplicationException("El empleado NO existe");
            if (ddlVinculacion.Items.Count == 0)
                throw new ApplicationException("NO existe vinculacion para este empleado");

            if (!Validar.EsNumero(txtHoras.Text))
                throw new ApplicationException("El numero de horas NO es valido");
        }

        #endregion

        /// <summary>
        /// Requires exactly one record for dNumVinculacion and dCodCompensatorioProceso; zero rows,
        /// for example, throws "No se puede Editar. Registros leidos: 0". The employee code comes
        /// from Vinculacion_TPP, then the description, name and employment list are loaded and the
        /// key controls are disabled, leaving only the hours editable.
        /// </summary>
        private void CargarDatos()
        {
            CompensatorioEmpleadoDs.CompensatorioEmpleadoDataTable LdTabla;
            CompensatorioEmpleadoDs.CompensatorioEmpleadoRow LdRow;
            decimal LdCodEmpleado;

            using (CompensatorioEmpleadoPrc LcCompensatorio = new CompensatorioEmpleadoPrc(Motor))
            {
                LdTabla = (CompensatorioEmpleadoDs.CompensatorioEmpleadoDataTable)LcCompensatorio.Seleccionar(dNumVinculacion, dCodCompensatorioProceso);
                if (LdTabla.Rows.Count == 1)
                {
                    LdRow = (CompensatorioEmpleadoDs.CompensatorioEmpleadoRow)LdTabla.Rows[0];
                    LdCodEmpleado = decimal.Parse(Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.Sql.Numero(dNumVinculacion), 0).ToString());
                    // Must be set before CargarCompensatorioProceso, which reads the code from
                    // this textbox.
                    txtCodCompensatorioProceso.Text = dCodCompensatorioProceso.ToString();
                    CargarCompensatorioProceso(dCodCompensatorioProceso);
                    txtCodEmpleado.Text = LdCodEmpleado.ToString();
                    CargarVinculaciones(LdCodEmpleado);
                    txtHoras.Text = LdRow.Horas.ToString();

                    txtCodCompensatorioProceso.Enabled = false;
                    btnCompensatorioProceso.Enabled = false;
                    txtCompensatorioProceso.Enabled = false;
                    txtCodEmpleado.Enabled = false;
                    btnEmpleado.Enabled = false;
                    ddlVinculacion.Enabled = false;
                }
                else
                    throw new ApplicationException("No se puede Editar. Registros leidos: " + LdTabla.Rows.Count.ToString());
            }
        }

        /// <summary>
        /// An empty name from ValidaEmpleado throws before the list is touched, so ddlVinculacion
        /// keeps its previous items; an empty list throws after binding, with the name already
        /// shown.
        /// </summary>
        private void CargarVinculaciones(decimal CodEmpleado)
        {
            string LsNombreEmpleado;

            using (ClasesGeneralesBD LcClases = new ClasesGeneralesBD(Motor))
            {
                LsNombreEmpleado = LcClases.ValidaEmpleado(CodEmpleado);
                if (LsNombreEmpleado == "")
                    throw new ApplicationException("El empleado NO existe");
                txtEmpleado.Text = LsNombreEmpleado;

                // The decimal code reaches long.Parse through its text, so a code with a
                // fractional part such as 12.5 makes it throw.
                VinculacionesLsSel2 LcVinculacionesLsSel = new VinculacionesLsSel2(Motor, false, long.Parse(CodEmpleado.ToString()));
                LcVinculacionesLsSel.CargarDatos();
                ddlVinculacion.DataSource = LcVinculacionesLsSel.DataSource;
                ddlVinculacion.DataTextField = LcVinculacionesLsSel.DataTextField;
                ddlVinculacion.DataValueField = LcVinculacionesLsSel.DataValueField;
                ddlVinculacion.DataBind();
                if (ddlVinculacion.Items.Count == 0)
                    throw new ApplicationException("NO existe vinculacion para el empleado");
            }
        }

        /// <summary>
        /// Looks up the code in txtCodCompensatorioProceso, not the argument, and throws on an
        /// empty description, leaving the box unchanged.
        /// </summary>
        private void CargarCompensatorioProceso(decimal CodCompensatorioProceso)
        {
            string LsDescripcion;

            using (CompensatorioEmpleadoBD LcCompEmp = new CompensatorioEmpleadoBD(Motor))
                LsDescripcion = LcCompEmp.CargarCompensatorioProceso(decimal.Parse(txtCodCompensatorioProceso.Text));
            if (LsDescripcion == "")
                throw new ApplicationException("El proceso de compensatorio NO existe");
            txtCompensatorioProceso.Text = LsDescripcion;
        }

        /// <summary>
        /// The description is cleared first, so an invalid or unknown code leaves it empty and
        /// ValidarFormulario then refuses the save.
        /// </summary>
        private void txtCodCompensatorioProceso_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                txtCompensatorioProceso.Text = "";

                if (!Validar.EsNumero(txtCodCompensatorioProceso.Text))
                    throw new ApplicationException("El codigo del proceso de compensatorio NO es valido");

                CargarCompensatorioProceso(decimal.Parse(txtCodCompensatorioProceso.Text));
            }
            catch (ApplicationException aex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, aex, "CL", "CompensatorioEmpleadoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoUC");
            }

        }

        /// <summary>
        /// Clears the name so a failed lookup blocks saving; ddlVinculacion is not cleared and
        /// keeps the items of the last employee loaded.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                txtEmpleado.Text = "";

                if (!Validar.EsNumero(txtCodEmpleado.Text))
                    throw new ApplicationException("El codigo del empleado NO es valido");

                CargarVinculaciones(decimal.Parse(txtCodEmpleado.Text));
            }
            catch (ApplicationException aex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, aex, "CL", "CompensatorioEmpleadoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoUC");
            }
        }

        private void CompensatorioEmpleadoUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Passes bImplementaEliminar: true, matching the Eliminar override below.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(bImplementaEliminar: true);
        }

        /// <summary>
        /// Deletes only when both hidden keys are non-empty; they are filled on the first "U"
        /// request, so outside update mode the call does nothing and shows no message. After the
        /// delete, RedireccionDesdeCRUD is called with Modo "D".
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                lblMensajes.Text = "";

                if (!hdNumVinculacion.Value.Equals(String.Empty, StringComparison.OrdinalIgnoreCase)
                    && !hdCodCompensatorioProceso.Value.Equals(String.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    decimal LdNumVinculacion = decimal.Parse(hdNumVinculacion.Value);
                    decimal LdCodCompensatorioProceso = decimal.Parse(hdCodCompensatorioProceso.Value);
                    using (CompensatorioEmpleadoPrc LcCompensatorio = new CompensatorioEmpleadoPrc(Motor))
                    {
                        LcCompensatorio.Eliminar(LdNumVinculacion, LdCodCompensatorioProceso);
                        RedireccionDesdeCRUD(Modo: "D");
                    }
                }
            }
            catch (ApplicationException aex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, aex, "CL", "CompensatorioEmpleadoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
        }
    }
}
