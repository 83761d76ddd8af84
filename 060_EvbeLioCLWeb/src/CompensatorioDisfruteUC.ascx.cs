/*
 * Edits one CompensatorioDisfrute record, in insert mode (Modo=I) or update mode (Modo=U), with
 * the mode read from the query string on every request. Init builds Motor from the session
 * Certificado, and every later database call uses it. On the first GET the administrative-act list
 * is bound. In update mode, the keys from the query string are copied to hidden fields and
 * CargarDatos fills and locks the form. Changing the employee code reloads the employee name and
 * vinculación list. btnAceptar validates, saves and redirects, and Eliminar calls
 * CompensatorioDisfrutePrc.Eliminar with keys from ParametrosReservados.
 */
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.BD;
using ActoAdministrativoLsSel = EvbeLio.CL.BD.ActoAdministrativoLsSel; // CL and PP (043) both have one
using ClasesGeneralesBD = EvbeLio.CL.BD.ClasesGeneralesBD; // CL and PP (043) both have one
using VinculacionesLsSel2 = EvbeLio.CL.BD.VinculacionesLsSel2; // CL and PP (043) both have one

namespace EvbeLio.CL.Web
{
    public class CompensatorioDisfruteUC : IUserControl
    {
        #region Variables, Propiedades y Metodos de la Pagina

        /// <summary>
        /// Created in CompensatorioDisfruteUC_Init from the session Certificado and passed to every
        /// data and process class here, including the error handling in the catch blocks.
        /// </summary>
        Motor Motor;

        /// <summary>
        /// Set only on the first load in update mode, and read only by CargarDatos. On postbacks
        /// they stay zero, so later code reads the keys from hdNumVinculacion, hdSecuencia or
        /// txtSecuencia instead.
        /// </summary>
        decimal dNumVinculacion;
        decimal dSecuencia;

        /// <summary>
        /// Re-read on every Load. btnAceptar_Click inserts for "I", updates for "U" and throws for
        /// any other value, including a missing parameter.
        /// </summary>
        string sModo;

        protected Button btnAceptar;
        protected TextBox txtFechaLiquidacion;
        protected DropDownList ddlTipoDisfrute;
        protected DropDownList ddlCodActoAdministrativo;
        protected TextBox txtActoAdministrativoFecha;
        protected TextBox txtActoAdministrativoNumero;
        protected TextBox txtCodEmpleado;
        protected Button btnEmpleado;
        protected DropDownList ddlVinculacion;
        protected TextBox txtEmpleado;
        protected TextBox txtHoras;
        protected TextBox txtSecuencia;
        protected Label lblMensajes;
        /// <summary>
        /// These carry the record keys across postbacks in update mode. Eliminar proceeds only when
        /// both are non-empty, so in insert mode it does nothing.
        /// </summary>
        protected HiddenField hdNumVinculacion;
        protected HiddenField hdSecuencia;

        #endregion

        #region Eventos de la Pagina

        void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Evita el ataque CSRF
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set and the exception is rethrown, so unlike the catch blocks
                // below, this failure leaves the handler and the rest of Load does not run.
                throw;
            }

            try
            {
                lblMensajes.Text = "";
                // Registrar JS
                Page.RegisterStartupScript( "Buscar", BuscarJs.Buscar() );

                btnEmpleado.Attributes.Add( "onclick", BuscarJs.BuscarEmpleadoConPostBackIl( "", txtCodEmpleado.ClientID, txtEmpleado.ClientID ) );

                // Read before the first-load check because btnAceptar_Click on later postbacks
                // also depends on sModo, so the parameter has to be present on postbacks too.
                sModo = Page.Request.Params["Modo"];

                // Cargar los combos la primera vez
                if (!IsPostBack)
                {
                    // Lista de Actos Administrativos
                    ActoAdministrativoLsSel actoA = new ActoAdministrativoLsSel(Motor,false);
                    actoA.AgregarItemNinguno = true;

                    actoA.CargarDatos();
                    ddlCodActoAdministrativo.DataSource = actoA.DataSource;
                    ddlCodActoAdministrativo.DataTextField = actoA.DataTextField;
                    ddlCodActoAdministrativo.DataValueField = actoA.DataValueField;
                    ddlCodActoAdministrativo.DataBind();

                    // The act list is bound before CargarDatos runs, because CargarDatos selects
                    // the stored act by value in ddlCodActoAdministrativo and would find nothing
                    // in an unbound list.
                    if (sModo == "U")
                    {
                        // If NumVinculacion or Secuencia is missing from the query string,
                        // ToString on the null value throws, and the general catch shows a message
                        // instead of the record.
                        hdNumVinculacion.Value = Page.Request.Params["NumVinculacion"].ToString();
                        hdSecuencia.Value = Page.Request.Params["Secuencia"].ToString();

                        dNumVinculacion = decimal.Parse(hdNumVinculacion.Value);
                        dSecuencia = decimal.Parse(hdSecuencia.Value);

                        CargarDatos();
                    }
                    
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks put into the label whatever UtilHGPrc.EventoCatch returns for
                // module CL and this control's name; the page still renders.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteUC");
            }
        }

        /// <summary>
        /// InitializeComponent attaches CompensatorioDisfruteUC_Init before base.OnInit raises the
        /// Init event, so Motor exists before Page_Load. Swapping these two calls would leave Motor
        /// unset.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es exigida por el diseñador de Web Forms ASP.NET.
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
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            btnAceptar.Click += new EventHandler(btnAceptar_Click);
            Load += new EventHandler(Page_Load);
            Init += new EventHandler(CompensatorioDisfruteUC_Init);
        }
        #endregion

        void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                object oActoAdministrativo = DBNull.Value;
                object oFechaActoAdministrativo = DBNull.Value;
                object oNumeroActoAdministrativo = DBNull.Value;

                ValidarFormulario();
                // An empty selection or text is sent as DBNull.Value. For example, with only the
                // act number left blank, oNumeroActoAdministrativo stays DBNull while the other
                // two carry their strings.
                if (ddlCodActoAdministrativo.SelectedValue != "") oActoAdministrativo = ddlCodActoAdministrativo.SelectedValue;
                if (txtActoAdministrativoFecha.Text != "") oFechaActoAdministrativo = txtActoAdministrativoFecha.Text;
                if (txtActoAdministrativoNumero.Text != "") oNumeroActoAdministrativo = txtActoAdministrativoNumero.Text;

                using (CompensatorioDisfrutePrc dt = new CompensatorioDisfrutePrc(Motor))
                {
                    // Insert takes the vinculación from ddlVinculacion and the date and hours from
                    // the text boxes. Update takes its keys from hdNumVinculacion and txtSecuencia
                    // and sends neither date nor hours, which CargarDatos has disabled.
                    if (sModo == "I") dt.Insertar(decimal.Parse(ddlVinculacion.SelectedValue), ddlTipoDisfrute.SelectedValue, DateTime.Parse(txtFechaLiquidacion.Text), decimal.Parse(txtHoras.Text), oActoAdministrativo, oFechaActoAdministrativo, oNumeroActoAdministrativo);
                    else if (sModo == "U") dt.Actualizar(decimal.Parse(hdNumVinculacion.Value), decimal.Parse(txtSecuencia.Text), ddlTipoDisfrute.SelectedValue, oActoAdministrativo, oFechaActoAdministrativo, oNumeroActoAdministrativo);
                    else throw new ApplicationException("Modo invalido. Consulte con su proveedor");

                    RedireccionDesdeCRUD(null, null, "S", null, null);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteUC");
            }
        }

        void CargarDatos()
        {
            CompensatorioDisfruteDs.CompensatorioDisfruteDataTable dt;
            CompensatorioDisfruteDs.CompensatorioDisfruteRow dr;

            decimal dCodEmpleado;

            using (CompensatorioDisfrutePrc dtC = new CompensatorioDisfrutePrc(Motor))
            {
                // Anything but exactly one row throws. With no matching record the message ends in
                // "Registros leidos: 0", and the Load catch shows it.
                dt = (CompensatorioDisfruteDs.CompensatorioDisfruteDataTable)dtC.Seleccionar(dNumVinculacion, dSecuencia);

                if (dt.Rows.Count == 1)
                {
                    dr = (CompensatorioDisfruteDs.CompensatorioDisfruteRow)dt.Rows[0];

                    // The employee code is read from Vinculacion_TPP by the vinculación number and
                    // then drives CargarVinculaciones.
                    dCodEmpleado = decimal.Parse(Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.Sql.Numero(dNumVinculacion), 0).ToString());

                    txtCodEmpleado.Text = dCodEmpleado.ToString();
                    CargarVinculaciones(dCodEmpleado);

                    // If the stored type is not among the items, FindByValue returns null, IndexOf
                    // gives -1 and the list is left with no selection.
                    ddlTipoDisfrute.SelectedIndex = ddlTipoDisfrute.Items.IndexOf(ddlTipoDisfrute.Items.FindByValue(dr.TipoDisfrute.ToString()));
                    txtFechaLiquidacion.Text = dr.FechaLiquidacion.ToShortDateString();
                    txtHoras.Text = dr.Horas.ToString();

                    txtSecuencia.Text = dSecuencia.ToString();

                    // The optional act columns are tested with the Is...Null methods first,
                    // because reading a typed-dataset column that holds DBNull throws.
                    if (!dr.IsCodActoAdministrativoNull()) ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(dr.CodActoAdministrativo.ToString()));
                    if (!dr.IsFechaActoAdministrativoNull()) txtActoAdministrativoFecha.Text = dr.FechaActoAdministrativo.ToShortDateString();
                    if (!dr.IsNumeroActoAdministrativoNull()) txtActoAdministrativoNumero.Text = dr.NumeroActoAdministrativo;

                    // Locks the employee, vinculación, type, date and hours controls, so in update
                    // mode the user can change only the three administrative-act fields.
                    txtCodEmpleado.Enabled = false;
                    btnEmpleado.Enabled = false;
                    ddlVinculacion.Enabled = false;
                    ddlTipoDisfrute.Enabled = false;
                    txtFechaLiquidacion.Enabled = false;
                    txtHoras.Enabled = false;
                }
                else throw new ApplicationException("No se puede Editar. Registros leidos: " + dt.Rows.Count.ToString());
            }
        }

        /// <summary>
        /// Checks run in order, and the first failure throws an ApplicationException with its
        /// message. txtEmpleado is empty whenever the last employee lookup failed, which is how a
        /// numeric but unknown code is caught. The act date is checked only when one is given.
        /// </summary>
        void ValidarFormulario()
        {
            if (!Validar.EsNumero(txtCodEmpleado.Text)) throw new ApplicationException("El codigo del empleado NO es valido");
            if (txtEmpleado.Text == "") throw new ApplicationException("El empleado NO existe");
            if (ddlVinculacion.Items.Count == 0) throw new ApplicationException("NO existe vinculacion para este empleado");
            if (!Validar.EsFecha(txtFechaLiquidacion.Text)) throw new ApplicationException("La fecha de liquidacion NO es valida");
            if (!Validar.EsNumero(txtHoras.Text)) throw new ApplicationException("El numero de horas NO es valido");
            if (txtActoAdministrativoFecha.Text != "" && !Validar.EsFecha(txtActoAdministrativoFecha.Text)) throw new ApplicationException("La fecha de acto administrativo NO es valida");
        }

        private void CargarVinculaciones(decimal CodEmpleado)
        {
            string sEmpleado;

            using (ClasesGeneralesBD dt = new ClasesGeneralesBD(Motor))
            {
                sEmpleado = dt.ValidaEmpleado(CodEmpleado);
                // This throws before the rebind, so ddlVinculacion keeps its previous items while
                // txtEmpleado is not set, and ValidarFormulario then refuses the save.
                if (sEmpleado == "") throw new ApplicationException("El empleado NO existe");
                txtEmpleado.Text = sEmpleado;
                // The decimal code reaches VinculacionesLsSel2 as a long through its text, so a
                // code with a fractional part, such as 12.5, fails long.Parse.
                VinculacionesLsSel2 ls = new VinculacionesLsSel2(Motor, false, long.Parse(CodEmpleado.ToString()));
                ls.CargarDatos();
                ddlVinculacion.DataSource = ls.DataSource;
                ddlVinculacion.DataTextField = ls.DataTextField;
                ddlVinculacion.DataValueField = ls.DataValueField;
                ddlVinculacion.DataBind();
                if (ddlVinculacion.Items.Count == 0) throw new ApplicationException("NO existe vinculacion para el empleado");
            }
        }

        void CompensatorioDisfruteUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// The name is cleared first so that any failure below leaves it empty, which
        /// ValidarFormulario treats as an unknown employee.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                txtEmpleado.Text = "";

                if (!Validar.EsNumero(txtCodEmpleado.Text)) throw new ApplicationException("El codigo del empleado NO es valido");
                CargarVinculaciones(decimal.Parse(txtCodEmpleado.Text));
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteUC");
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }


        /// <summary>
        /// Acts only when both hidden keys are present, which means the form was opened in update
        /// mode. The keys actually deleted come from ParametrosReservados, and the type comes from
        /// ddlTipoDisfrute. With either hidden field empty, the call returns without a message.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                lblMensajes.Text = "";
                if (!hdNumVinculacion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdSecuencia.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    decimal oNumVinculacion = decimal.Parse(ParametrosReservados["NUMVINCULACION"]);
                    decimal oSecuencia = decimal.Parse(ParametrosReservados["SECUENCIA"]);
                    string oTipoDisfrute = ddlTipoDisfrute.SelectedValue;

                    using (CompensatorioDisfrutePrc dt = new CompensatorioDisfrutePrc(Motor))
                    {
                        dt.Eliminar(oNumVinculacion, oSecuencia, oTipoDisfrute);
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteUC");
            }
        }

    }
}
