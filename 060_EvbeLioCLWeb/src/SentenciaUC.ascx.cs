/*
 * Creates or edits a sentencia record linked to one of an employee's vinculaciones, then sends it
 * to SentenciaPrc. On the first request the three lookup lists are filled. In mode "U" the control
 * reads CodSentencia and NumVinculacion from the request, loads the employee code and the stored
 * record, and locks the key fields. Entering an employee code posts back and binds that employee's
 * vinculaciones. Aceptar validates the form, stores the optional values in the shared o* fields,
 * checks the retiro cause, then inserts or updates according to sModo. The Motor built in Init is
 * used by every data call, and every error ends up in lblMensajes.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.EL.Proceso;

namespace EvbeLio.CL.Web
{
    public class SentenciaUC : IUserControl
    {
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtObs;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected DropDownList ddlVinculacion;
        protected TextBox txtCodSentencia;
        protected DropDownList ddlTipoSentencia;
        protected Label lblFechaInicial;
        protected Label lblFechaFinal;
        protected Label lblMetodo;
        protected TextBox txtFechaInicial;
        protected TextBox txtFechaFinal;
        protected DropDownList ddlMetodo;
        protected Label lblActoAdministrativo;
        protected Label lblFecha;
        protected Label lblNumero;
        protected DropDownList ddlActoAdministrativo;
        protected TextBox txtFecha;
        protected TextBox txtNumero;
        protected HiddenField hdCodSentencia;
        protected HiddenField hdNumVinculacion;

        private String sModo;
        private Motor Motor;

        /// <summary>
        /// Values passed to Insertar/Actualizar. oNumero, oFecha, oObservaciones and
        /// oActoAdministrativo are filled by ValidarFormulario, and oFechaProceso and oEstado by
        /// Page_Load, so ValidarFormulario must run before they are read.
        /// </summary>
        private object oFechaInicial, oFechaFinal, oActoAdministrativo, oFecha, oFechaProceso, oObservaciones, oEstado, oNumero;

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (this.IsPostBack)
                {
                    // The anti-forgery token is checked only on postbacks. On failure the message
                    // is set and the exception is rethrown, so nothing after this block runs for
                    // that request.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }


            // Fields are not kept between requests, so these fixed values are set again on every
            // load, postbacks included.
            oFechaProceso = DBNull.Value;
            oEstado = "R";
            // sModo is read from the request on every load so btnAceptar_Click can see it on
            // postback: "I" inserts and "U" updates; with any other value Aceptar validates but
            // saves nothing.
            sModo = this.Page.Request.Params["Modo"];
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The client-side search writes its result back into txtCodEmpleado, whose ClientID is
            // passed as both target arguments.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtCodEmpleado.ClientID));
            
            if (!Page.IsPostBack)
            {
                // The lists are bound only on the first request, so a postback does not rebind
                // them and reset the user's choices. They must be bound before CargarDatos, which
                // selects items in them by value.
                CargarListas();
                if (sModo == "U")
                {
                    // The hidden fields keep both keys across postbacks; Eliminar depends on
                    // hdCodSentencia being non-empty.
                    hdCodSentencia.Value = Request.Params["CodSentencia"];
                    hdNumVinculacion.Value = Request.Params["NumVinculacion"];
                    // This is outside any try block, so a missing or non-numeric NumVinculacion
                    // throws straight out of Page_Load.
                    Decimal NumVinculacion = decimal.Parse(this.Page.Request["NumVinculacion"].ToString());
                    sModo = this.Page.Request["Modo"].ToString();
                    // CargarEmpleado must run first: CargarDatos reads txtCodEmpleado.Text to
                    // rebuild the vinculación list.
                    CargarEmpleado(NumVinculacion);
                    CargarDatos(NumVinculacion);
                }
            }
        }

        void SentenciaUC_Init(object sender, EventArgs e)
        {
            // Init runs before Load, so Motor exists before any handler uses it.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Finds the employee code for a vinculación. A result of 0 is treated as not found and
        /// only sets a message. txtCodEmpleado is then left empty, so the first block of
        /// CargarDatos also fails with "El Codigo del Empleado NO es valido".
        /// </summary>
        private void CargarEmpleado(Decimal NumVinculacion)
        {
            txtCodEmpleado.Text = "";
            decimal result;
            try
            {
                using (SentenciaBD U = new SentenciaBD(Motor))
                {
                    result = U.ObtenerCodEmpleado(NumVinculacion);
                    if (result == 0)
                        throw new ApplicationException("El CodEmpleado con NumVinculacion " + NumVinculacion.ToString() + " NO existe");
                    else
                    {
                        txtCodEmpleado.Text = result.ToString();
                        // In edit mode the employee and the sentencia code cannot be changed,
                        // since they identify the record being updated.
                        txtCodEmpleado.Enabled = false;
                        btnCodEmpleado.Enabled = false;
                        txtCodSentencia.Enabled = false;
                    }
                }
            }
            catch (ApplicationException AppEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, AppEx, "CL", "SentenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "SentenciaUC");
            }
        }

        /// <summary>
        /// Throws an ApplicationException on the first missing or malformed required field;
        /// btnAceptar_Click shows it. Optional fields become DBNull when empty and keep their text
        /// otherwise. For example, txtNumero "" gives DBNull, "12" gives "12", and "a" throws.
        /// </summary>
        private void ValidarFormulario()
        {
            if (txtCodEmpleado.Text == "")
                throw new ApplicationException("El Codigo del Empleado NO es valido");
            if (txtCodSentencia.Text == "")
                throw new ApplicationException("El Codigo de Sentencia NO es valido");
            if (ddlTipoSentencia.SelectedValue == "")
                throw new ApplicationException("El Tipo de Sentencia NO es valido");
            if (ddlMetodo.SelectedValue == "")
                throw new ApplicationException("El Metodo NO es valido");
            // An empty vinculación list also gives an empty SelectedValue, so this check runs
            // before btnAceptar_Click reads ddlVinculacion.SelectedItem.
            if (ddlVinculacion.SelectedValue == "")
                throw new ApplicationException("La Vinculacion NO es valida");
            // The date checks here are what btnAceptar_Click relies on before it calls
            // DateTime.Parse on the same text.
            if (txtFechaInicial.Text == "" || !Validar.EsFecha(txtFechaInicial.Text))
                throw new ApplicationException("La Fecha Inicial No es valida");
            if (txtFechaFinal.Text == "" || !Validar.EsFecha(txtFechaFinal.Text))
                throw new ApplicationException("La Fecha Final No es valida.");
            if (txtNumero.Text == "")
            {
                oNumero = DBNull.Value;
            }
            else
            {
                if (!Validar.EsNumero(txtNumero.Text))
                    throw new ApplicationException("Numero de Acto Administrativo No es valido.");
                else
                    oNumero = txtNumero.Text;
            }
            if (txtFecha.Text == "")
            {
                oFecha = DBNull.Value;
            }
            else
            {
                if (!Validar.EsFecha(txtFecha.Text))
                    throw new ApplicationException("La Fecha del Acto Administrativo No es valida.");
                else
                    oFecha = txtFecha.Text;
            }
            if (txtObs.Text == "")
            {
                oObservaciones = DBNull.Value;
            }
            else
            {
                oObservaciones = txtObs.Text;
            }
            if (ddlActoAdministrativo.SelectedValue == "")
            {
                oActoAdministrativo = DBNull.Value;
            }
            else
            {
                oActoAdministrativo = ddlActoAdministrativo.SelectedValue;
            }
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent must run before base.OnInit, which raises Init; otherwise
            // SentenciaUC_Init would not be attached and Motor would stay null.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.SentenciaUC_Init);
        }
        #endregion

        /// <summary>
        /// Steps run in this order: form validation, retiro-cause check, then save. Any exception
        /// stops the save, shows the message and keeps the user on the form.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
                // SelectedItem is not null here because ValidarFormulario has already rejected an
                // empty vinculación selection.
                ValidarCausaRetiro(decimal.Parse(ddlVinculacion.SelectedItem.Value));
                using (SentenciaPrc U = new SentenciaPrc(Motor))
                {
                    if (sModo == "I")
                    {
                        U.Insertar(decimal.Parse(ddlVinculacion.SelectedValue), txtCodSentencia.Text, DateTime.Parse(txtFechaInicial.Text), DateTime.Parse(txtFechaFinal.Text), oActoAdministrativo, oFecha, oNumero, decimal.Parse(ddlTipoSentencia.SelectedValue), decimal.Parse(ddlMetodo.SelectedValue), oFechaProceso, oObservaciones, oEstado);
                        // The redirect happens only after a successful save, because an exception
                        // skips it.
                        base.RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                    else if (sModo == "U")
                    {
                        U.Actualizar(decimal.Parse(ddlVinculacion.SelectedValue), txtCodSentencia.Text, DateTime.Parse(txtFechaInicial.Text), DateTime.Parse(txtFechaFinal.Text), oActoAdministrativo, oFecha, oNumero, decimal.Parse(ddlTipoSentencia.SelectedValue), decimal.Parse(ddlMetodo.SelectedValue), oFechaProceso, oObservaciones, oEstado);
                        base.RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                }
            }
            catch (ApplicationException AppEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, AppEx, "CL", "SentenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "SentenciaUC");
            }
        }

        /// <summary>
        /// Two independent try blocks are used, so a failure while rebuilding the vinculación list
        /// still lets the record fields load, and the reverse.
        /// </summary>
        private void CargarDatos(Decimal NumVinculacion)
        {
            string strResultado = "";

            lblMensajes.Text = "";

            try
            {
                using (ClasesGeneralesBD U1 = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        strResultado = U1.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));

                        if (strResultado != "")
                        {
                            VinculacionesLsSel2 U = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                            U.CargarDatos();
                            ddlVinculacion.DataSource = U.DataSource;
                            ddlVinculacion.DataTextField = U.DataTextField;
                            ddlVinculacion.DataValueField = U.DataValueField;
                            ddlVinculacion.DataBind();
                            ddlVinculacion.Enabled = false;
                            // NumVinculacion is converted to its string form to match the list's
                            // value field. If it is not in the list, the exception falls to the
                            // generic catch.
                            ddlVinculacion.SelectedValue = Convert.ToString(NumVinculacion);

                        }
                        else
                            throw new ApplicationException("El Empleado NO es valido");
                    }
                    else
                    {
                        throw new ApplicationException("El Codigo del Empleado NO es valido");
                    }
                }
            }
            catch (ApplicationException AppEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, AppEx, "CL", "SentenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "SentenciaUC");
            }

            try
            {
                using (SentenciaBD U = new SentenciaBD(Motor))
                {
                    U.Seleccionar(NumVinculacion);
                    SentenciaDs.SentenciaDataTable dt = (SentenciaDs.SentenciaDataTable)U.DataSource;
                    // Exactly one row is required. For example, 0 rows gives "No se puede editar.
                    // Registros leidos = 0" and the fields stay as they were.
                    if (dt.Rows.Count == 1)
                    {
                       SentenciaDs.SentenciaRow dr = (SentenciaDs.SentenciaRow)dt.Rows[0];
                        
                        txtCodSentencia.Text = dr.CodSentencia.ToString();
                        // If the stored code is not in the list, FindByValue returns null, IndexOf
                        // gives -1, and no item is selected.
                        ddlTipoSentencia.SelectedIndex = ddlTipoSentencia.Items.IndexOf(ddlTipoSentencia.Items.FindByValue(dr.CodSentenciaTipo.ToString()));
                        txtFechaInicial.Text = dr.FechaIni.ToShortDateString();
                        txtFechaFinal.Text = dr.FechaFin.ToShortDateString();
                        ddlMetodo.SelectedIndex = ddlMetodo.Items.IndexOf(ddlMetodo.Items.FindByValue(dr.CodSentenciaMetodo.ToString()));
                        // Nullable columns are checked first, because the typed row's properties
                        // throw when the column holds DBNull.
                        if (!dr.IsCodActoAdministrativoNull())
                            ddlActoAdministrativo.SelectedIndex = ddlActoAdministrativo.Items.IndexOf(ddlActoAdministrativo.Items.FindByValue(dr.CodActoAdministrativo.ToString()));
                        if (!dr.IsFechaActoAdministrativoNull())
                            txtFecha.Text = dr.FechaActoAdministrativo.ToShortDateString();
                        if (!dr.IsNumeroActoAdministrativoNull())
                            txtNumero.Text = dr.NumeroActoAdministrativo.ToString();
                        if (!dr.IsObsNull())
                            txtObs.Text = dr.Obs.ToString();
                    }
                    else
                        throw new ApplicationException("No se puede editar. Registros leidos = " + dt.Rows.Count.ToString());
                }
            }
            catch (ApplicationException AppEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, AppEx, "CL", "SentenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "SentenciaUC");
            }
        }

        /// <summary>
        /// Only the acto administrativo list is built with AgregarItemNinguno set, matching
        /// ValidarFormulario, which treats that field as optional.
        /// </summary>
        private void CargarListas()
        {
            ActoAdministrativoLsSel oActoAdministrativoLsSel = new ActoAdministrativoLsSel(Motor, false);
            oActoAdministrativoLsSel.AgregarItemNinguno = true;
            oActoAdministrativoLsSel.CargarDatos();
            ddlActoAdministrativo.DataSource = oActoAdministrativoLsSel.DataSource;
            ddlActoAdministrativo.DataTextField = oActoAdministrativoLsSel.DataTextField;
            ddlActoAdministrativo.DataValueField = oActoAdministrativoLsSel.DataValueField;
            ddlActoAdministrativo.DataBind();

            MetodoLsSel oMetodoLsSel = new MetodoLsSel(Motor, false);
            oMetodoLsSel.CargarDatos();
            ddlMetodo.DataSource = oMetodoLsSel.DataSource;
            ddlMetodo.DataTextField = oMetodoLsSel.DataTextField;
            ddlMetodo.DataValueField = oMetodoLsSel.DataValueField;
            ddlMetodo.DataBind();

            TipoSentenciaLsSel oTipoSentenciaLsSel = new TipoSentenciaLsSel(Motor, false);
            oTipoSentenciaLsSel.CargarDatos();
            ddlTipoSentencia.DataSource = oTipoSentenciaLsSel.DataSource;
            ddlTipoSentencia.DataTextField = oTipoSentenciaLsSel.DataTextField;
            ddlTipoSentencia.DataValueField = oTipoSentenciaLsSel.DataValueField;
            ddlTipoSentencia.DataBind();

        }


        /// <summary>
        /// Rebinds ddlVinculacion for the typed employee code. A non-empty string from
        /// ValidaEmpleado counts as a valid employee. Unlike CargarDatos, the list stays enabled
        /// and no item is preselected.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string strResultado = "";

            lblMensajes.Text = "";

            try
            {
                using (ClasesGeneralesBD U = new ClasesGeneralesBD(Motor))
                {
                    // Non-numeric text is rejected before decimal.Parse and long.Parse could
                    // throw.
                    if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        strResultado = U.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));

                        if (strResultado != "")
                        {
                            VinculacionesLsSel2 U1 = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                            U1.CargarDatos();
                            ddlVinculacion.DataSource = U1.DataSource;
                            ddlVinculacion.DataTextField = U1.DataTextField;
                            ddlVinculacion.DataValueField = U1.DataValueField;
                            ddlVinculacion.DataBind();
                        }
                        else
                            throw new ApplicationException("El Empleado NO es valido");
                    }
                    else
                    {
                        throw new ApplicationException("El Codigo del Empleado NO es valido");
                    }
                }
            }
            catch (ApplicationException AppEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, AppEx, "CL", "SentenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "SentenciaUC");
            }
        }

        /// <summary>
        /// Blocks saving when ObtenerCausaRetiro returns true for this vinculación and the
        /// configured code. The code is read from configuration entry 1030, falling back to "0".
        /// </summary>
        void ValidarCausaRetiro(decimal NumVinculacion)
        {
            string CodCausaRetiroNoPermitida = Motor.LeerConfiguracion(1030, "0");
            using (SentenciaBD U = new SentenciaBD(Motor))
            {
                if (U.ObtenerCausaRetiro(NumVinculacion, CodCausaRetiroNoPermitida))
                    throw new ApplicationException("La causa de retiro del Empleado NO permite crearle una sentencia");
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Does nothing unless hdCodSentencia holds a value, which only edit mode sets, so delete
        /// has no effect while inserting.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            if (!hdCodSentencia.Value.ToString().Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
            {
                string CodSentencia = hdCodSentencia.Value;
                using (SentenciaBD U = new SentenciaBD(Motor))
                {
                    // The text returned by SentenciaBD.Eliminar is placed in lblMensajes just
                    // before the redirect.
                    lblMensajes.Text = U.Eliminar(CodSentencia);
                }
                base.RedireccionDesdeCRUD(null, null, "S", null, null);
            }
        }

    }
}
