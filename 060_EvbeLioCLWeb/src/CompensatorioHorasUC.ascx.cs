/*
 * Edit form for a compensatory-hours limit keyed either by a company position plus grade (type 1)
 * or by an employee's vinculación (type 2). Page_Load reads Modo on every request; on the first
 * "U" request it also reads Tipo, loads the stored record and locks the key fields.
 * EstablecerEstados shows one of two panels from the selected type, and the visible panel then
 * decides which validation rules and which insert, update or delete overload run. Code text boxes
 * post back through TextChanged to ValidarCargo or ValidarEmpleado, which fill descriptions and
 * rebind the grade or vinculación list. Failures are raised as ApplicationException and turned
 * into the lblMensajes text by UtilHGPrc.EventoCatch.
 */
using System;
using System.Collections.Generic;

using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.BD;
using EVROLIN.HG.Comun;
using VinculacionesLsSel2 = EvbeLio.CL.BD.VinculacionesLsSel2; // CL and PP (043) both have one

namespace EvbeLio.CL.Web
{
    public class CompensatorioHorasUC : EVROLIN.HG.Web.IUserControl
    {
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlVinculacion;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Panel paVinculacion;
        protected System.Web.UI.WebControls.DropDownList ddlCodTipoLimite;
        protected System.Web.UI.WebControls.TextBox txtCodCargoEmpresa;
        protected System.Web.UI.WebControls.Button btnCodCargoEmpresa;
        protected System.Web.UI.WebControls.TextBox txtCargoEmpresa;
        protected System.Web.UI.WebControls.Panel paCargoGrado;
        protected System.Web.UI.WebControls.DropDownList ddlGrado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.TextBox txtHoras;
        protected System.Web.UI.WebControls.HiddenField hdCodCargoEmpresa;
        protected System.Web.UI.WebControls.HiddenField hdCodGrado;
        protected System.Web.UI.WebControls.HiddenField hdNumVinculacion;

        /// <summary>
        /// Built by the Init handler from the session's Certificado and passed to every data-access
        /// object this control creates, so it must exist before Load runs.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// "I" for insert or "U" for update, read from the query string on every request, postbacks
        /// included, because btnAceptar_Click picks its operation from it.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Assigned only on the first "U" request and read only by CargarDatos, which runs in that
        /// same request.
        /// </summary>
        private decimal dTipo;

        private void Page_Load(object sender, EventArgs e)
        {
            // ---- CSRF validation (runs before anything else) ----
            try
            {
                if (IsPostBack)
                    System.Web.Helpers.AntiForgery.Validate();
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set but the exception is rethrown, so the request still fails
                // instead of going on to the data code below.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // ------------------------------------------------------
            try
            {
                // Registers the search script that the lookup buttons' onclick handlers call.
                Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

                // The search popup writes the chosen code and its description into the text box
                // pair; the code box's TextChanged then validates it on the next postback.
                btnCodCargoEmpresa.Attributes.Add("onclick", BuscarCLJs.BuscarCargoEmpresaConPostBackIl("", txtCodCargoEmpresa.ClientID, txtCargoEmpresa.ClientID));
                btnCodEmpleado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

                // If the query string has no Modo, ToString on null throws and the general catch
                // below shows the error.
                sModo = Page.Request["Modo"].ToString();

                // Loading only on the first request keeps later postbacks from overwriting what
                // the user has edited.
                if (Page.IsPostBack == false)
                {
                    if (sModo == "U")
                    {
                        // Tipo must parse as a decimal; "1" selects the position and grade panel
                        // and "2" the vinculación panel. It is selected in the list before
                        // EstablecerEstados reads it.
                        dTipo = decimal.Parse(Page.Request["Tipo"].ToString());
                        ddlCodTipoLimite.SelectedValue = dTipo.ToString();
                        CargarDatos();
                        // Runs after CargarDatos; because sModo is "U", EstablecerEstados shows
                        // the right panel without clearing the fields that were just loaded.
                        EstablecerEstados();
                    }
                }
            }
            catch (ApplicationException ep)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ep, "CL", "CompensatorioHorasUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "CompensatorioHorasUC");
            }
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        #region Código generado por el Diseñador de Web Forms

        private void InitializeComponent()
        {
            this.ddlCodTipoLimite.SelectedIndexChanged += new System.EventHandler(this.ddlCodTipoLimite_SelectedIndexChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodCargoEmpresa.TextChanged += new System.EventHandler(this.txtCodCargoEmpresa_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CompensatorioHorasUC_Init);

        }

        private void CompensatorioHorasUC_Init(object sender, EventArgs e)
        {
            //CODIGO NUEVO PARA INICIAR MOTOR //
            Motor = new Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }
        #endregion

        /// <summary>
        /// Switching the type swaps the visible panel and, outside "U" mode, empties the fields of
        /// the panel being shown.
        /// </summary>
        private void ddlCodTipoLimite_SelectedIndexChanged(object sender, EventArgs e)
        {
            EstablecerEstados();
        }

        private void txtCodCargoEmpresa_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";

            try
            {
                ValidarCargo(txtCodCargoEmpresa.Text);
            }
            catch (ApplicationException ep)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ep, "CL", "CompensatorioHorasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "CompensatorioHorasUC");
            }
        }

        /// <summary>
        /// Returns nothing: it fills txtCargoEmpresa with the description and rebinds ddlGrado with
        /// the grades for the position, or throws ApplicationException. The emptiness check reads
        /// txtCodCargoEmpresa.Text while the lookup uses CodCargo, and every caller here sets the
        /// text box to that same code first.
        /// </summary>
        public void ValidarCargo(string CodCargo)
        {
            string sMensaje = "";

            using (EvbeLio.PP.BD.ClasesGeneralesBD cClases = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                if (txtCodCargoEmpresa.Text != "")
                {
                    sMensaje = cClases.ValidaCargoEmpresa(CodCargo, 0);
                    txtCargoEmpresa.Text = sMensaje;
                }
                else
                    throw new ApplicationException("El Codigo del Cargo  no es valido");

                // An empty description from ValidaCargoEmpresa means the position was not found,
                // so the grade list is never reloaded.
                if (sMensaje == "")
                    throw new ApplicationException("El Cargo no existe");
            }

            using (VinculacionDetBD cVinculacionDetBD = new VinculacionDetBD(Motor))
            {
                GradoVinculacionLsSel cGradosLsSel = new GradoVinculacionLsSel(Motor, true, CodCargo, "0");
                // The list has a "none" item but no "all" item, so a user can leave the grade
                // unchosen; ValidarFormulario rejects that only if the selected value is empty.
                cGradosLsSel.AgregarItemTodo = false;
                cGradosLsSel.AgregarItemNinguno = true;
                cGradosLsSel.CargarDatos();

                ddlGrado.DataSource = cGradosLsSel.DataSource;
                ddlGrado.DataTextField = cGradosLsSel.DataTextField;
                ddlGrado.DataValueField = cGradosLsSel.DataValueField;
                ddlGrado.DataBind();
            }
        }

        /// <summary>
        /// Only the values "1" and "2" change anything; any other selection leaves both panels as
        /// they were.
        /// </summary>
        public void EstablecerEstados()
        {
            if (ddlCodTipoLimite.SelectedValue == "1")
            {
                paCargoGrado.Visible = true;
                paVinculacion.Visible = false;
                // In update mode the loaded key values must survive, so clearing applies only when
                // inserting.
                if (sModo != "U")
                {
                    txtCodCargoEmpresa.Text = "";
                    txtCargoEmpresa.Text = "";
                    ddlGrado.Items.Clear();
                }
            }
            if (ddlCodTipoLimite.SelectedValue == "2")
            {
                paCargoGrado.Visible = false;
                paVinculacion.Visible = true;
                if (sModo != "U")
                {
                    txtCodEmpleado.Text = "";
                    ddlVinculacion.Items.Clear();
                }
            }
        }

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                ValidarEmpleado(txtCodEmpleado.Text);
            }
            catch (ApplicationException ep)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ep, "CL", "CompensatorioHorasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "CompensatorioHorasUC");
            }
        }

        /// <summary>
        /// Clears the description, message and vinculación list first, so a failed lookup never
        /// leaves an earlier employee's vinculaciones selectable.
        /// </summary>
        public void ValidarEmpleado(string CodEmpleado)
        {
            string sSql = "";

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            ddlVinculacion.Items.Clear();

            using (EvbeLio.PP.BD.ClasesGeneralesBD cClasesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {

                // The code must be non-empty and pass Validar.EsNumero before it is parsed, once
                // as decimal for the existence check and once as long for the list.
                if (CodEmpleado != "" && Validar.EsNumero(CodEmpleado))
                {
                    sSql = cClasesBD.ValidaEmpleado(decimal.Parse(CodEmpleado));
                    if (sSql != "")
                    {
                        VinculacionesLsSel2 cVinculaciones = new VinculacionesLsSel2(Motor, false, long.Parse(CodEmpleado));
                        cVinculaciones.CargarDatos();
                        ddlVinculacion.DataSource = cVinculaciones.DataSource;
                        ddlVinculacion.DataTextField = cVinculaciones.DataTextField;
                        ddlVinculacion.DataValueField = cVinculaciones.DataValueField;
                        ddlVinculacion.DataBind();
                    }
                    else
                        throw new ApplicationException("El Empleado no existe");
                }
                else
                {
                    ddlVinculacion.Items.Clear();
                    throw new ApplicationException("El Código del Empleado no es válido");
                }
            }
            // An existing employee whose list loads empty still fails here, after the using block
            // has closed.
            if (ddlVinculacion.Items.Count == 0)
            {
                throw new ApplicationException("No existe vinculacion para este empleado");
            }
        }

        /// <summary>
        /// ValidarFormulario runs first, and any exception it throws skips saving and redirecting.
        /// sModo picks insert or update, and the visible panel picks the keys that are sent.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
                if (sModo == "I")
                {
                    using (CompensatorioHorasPrc cLimHoras = new CompensatorioHorasPrc(Motor))
                    {
                        if (paCargoGrado.Visible == true)
                        {
                            // Hours are parsed again here; ValidarFormulario has already rejected
                            // values that are not numeric, not positive, or above 999.
                            cLimHoras.Insertar(txtCodCargoEmpresa.Text, ddlGrado.SelectedValue.ToString(), decimal.Parse(txtHoras.Text));
                        }

                        if (paVinculacion.Visible == true)
                        {
                            cLimHoras.Insertar(decimal.Parse(ddlVinculacion.SelectedValue.ToString()), decimal.Parse(txtHoras.Text));
                        }

                        // Called only after a successful save; an exception from Insertar jumps to
                        // the catch and the user stays on the form with the message.
                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                }
                if (sModo == "U")
                {
                    using (CompensatorioHorasPrc cLimHoras = new CompensatorioHorasPrc(Motor))
                    {
                        if (paCargoGrado.Visible == true)
                        {
                            cLimHoras.Actualizar(txtCodCargoEmpresa.Text, ddlGrado.SelectedValue.ToString(), decimal.Parse(txtHoras.Text));
                        }

                        if (paVinculacion.Visible == true)
                        {
                            cLimHoras.Actualizar(ddlVinculacion.SelectedValue.ToString(), decimal.Parse(txtHoras.Text));
                        }

                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                }
            }
            catch (ApplicationException ep)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ep, "CL", "CompensatorioHorasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "CompensatorioHorasUC");
            }
        }

        /// <summary>
        /// Checks only the fields of the visible panel, then the hours in a fixed order: numeric,
        /// at most 999, above zero. For example "1000" fails the second check, "0" fails the third,
        /// and "999" passes all of them.
        /// </summary>
        public void ValidarFormulario()
        {
            lblMensajes.Text = "";

            if (paCargoGrado.Visible == true)
            {
                if (txtCodCargoEmpresa.Text == "")
                    throw new ApplicationException("Se requiere Codigo del Cargo Empresa");

                if (ddlGrado.SelectedValue == "")
                    throw new ApplicationException("Debe escoger un item de la Lista Grados");
            }

            if (paVinculacion.Visible == true)
            {
                if (txtCodEmpleado.Text == "")
                    throw new ApplicationException("Se requiere el Codigo del Empleado");
            }

            if (!Validar.EsNumero(txtHoras.Text))
                throw new ApplicationException("El valor del Campo Horas no es Valido");

            // decimal.Parse is reached only after Validar.EsNumero accepted the text.
            if (decimal.Parse(txtHoras.Text) > (decimal)999)
                throw new ApplicationException("El valor del Campo Horas es mayor al prmitido (máximo 999).");

            if (decimal.Parse(txtHoras.Text) <= 0)
                throw new ApplicationException("El valor del Campo Horas no es Valido");
        }

        /// <summary>
        /// Copies the keys from the query string into hidden fields so they survive postbacks and
        /// can be read later by Eliminar. Exactly one stored row is required; otherwise the error
        /// shows how many rows were read. The validation methods refill the descriptions and lists
        /// before the stored grade or vinculación is selected.
        /// </summary>
        public void CargarDatos()
        {
            try
            {
                using (CompensatorioHorasPrc cLimHoras = new CompensatorioHorasPrc(Motor))
                {
                    if (dTipo == 1)
                    {
                        hdCodCargoEmpresa.Value = Page.Request["CodCargo"].ToString();
                        hdCodGrado.Value = Page.Request["Grado"].ToString();

                        CompensatorioHorasDs.COMPENSATORIOCARGOEMPRESA_TCLDataTable dt = (CompensatorioHorasDs.COMPENSATORIOCARGOEMPRESA_TCLDataTable)cLimHoras.Seleccionar(hdCodCargoEmpresa.Value, hdCodGrado.Value);
                        if (dt.Rows.Count == 1)
                        {
                            CompensatorioHorasDs.COMPENSATORIOCARGOEMPRESA_TCLRow dr = (CompensatorioHorasDs.COMPENSATORIOCARGOEMPRESA_TCLRow)dt.Rows[0];

                            txtCodCargoEmpresa.Text = hdCodCargoEmpresa.Value;
                            // Must run before the grade is selected, because it rebinds ddlGrado;
                            // selecting first would be lost on the rebind.
                            ValidarCargo(hdCodCargoEmpresa.Value);
                            // If the stored grade is not in the list, FindByValue gives null,
                            // IndexOf gives -1, and the list ends up with no selection.
                            ddlGrado.SelectedIndex = ddlGrado.Items.IndexOf(ddlGrado.Items.FindByValue(hdCodGrado.Value));
                            txtHoras.Text = dr.LIMITEHORAS.ToString();
                            txtCodCargoEmpresa.Text = hdCodCargoEmpresa.Value;
                        }
                        else
                            throw new ApplicationException("No se puede Editar. Registros leidos: " + dt.Rows.Count.ToString());
                    }
                    if (dTipo == 2)
                    {
                        hdNumVinculacion.Value = Page.Request["NumVinculacion"].ToString();
                        CompensatorioHorasDs.COMPENSATORIOVINCULACION_TCLDataTable dt = (CompensatorioHorasDs.COMPENSATORIOVINCULACION_TCLDataTable)cLimHoras.Seleccionar(hdNumVinculacion.Value);
                        if (dt.Rows.Count == 1)
                        {
                            CompensatorioHorasDs.COMPENSATORIOVINCULACION_TCLRow dr = (CompensatorioHorasDs.COMPENSATORIOVINCULACION_TCLRow)dt.Rows[0];

                            txtCodEmpleado.Text = dr.CODEMPLEADO.ToString();
                            // Rebinds ddlVinculacion for this employee so the stored vinculación
                            // can be found in the list on the next line.
                            ValidarEmpleado(txtCodEmpleado.Text);
                            ddlVinculacion.SelectedIndex = ddlVinculacion.Items.IndexOf(ddlVinculacion.Items.FindByValue(hdNumVinculacion.Value));
                            txtHoras.Text = dr.LIMITEHORAS.ToString();
                        }
                        else
                            throw new ApplicationException("No se puede Editar. Registros leidos: " + dt.Rows.Count.ToString());
                    }
                }
                // Reached only when loading succeeded; these locks leave the hours as the only
                // editable value during an update.
                ddlCodTipoLimite.Enabled = false;
                txtCodCargoEmpresa.Enabled = false;
                btnCodCargoEmpresa.Enabled = false;
                ddlGrado.Enabled = false;
                btnCodEmpleado.Enabled = false;
                txtCodEmpleado.Enabled = false;
                ddlVinculacion.Enabled = false;
            }
            catch (ApplicationException ep)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ep, "CL", "CompensatorioHorasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "CompensatorioHorasUC");
            }
        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Elimina un registro del modelo
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                string sCodCargo, sGrado;
                decimal nNumVinculacion;


                // Keys come from the hidden fields filled by CargarDatos, not from
                // ParametrosReservados, and the visible panel chooses the Eliminar overload. An
                // empty vinculación field makes decimal.Parse throw, and the catch reports it.
                using (CompensatorioHorasPrc cCompensatorioHorasPrc = new CompensatorioHorasPrc(Motor))
                {
                    if (paCargoGrado.Visible == true)
                    {
                        sCodCargo = hdCodCargoEmpresa.Value;
                        sGrado = hdCodGrado.Value;
                        cCompensatorioHorasPrc.Eliminar(sCodCargo, sGrado);
                    }
                    if (paVinculacion.Visible == true)
                    {
                        nNumVinculacion = decimal.Parse(hdNumVinculacion.Value);
                        cCompensatorioHorasPrc.Eliminar(nNumVinculacion);
                    }

                    RedireccionDesdeCRUD(null, null, "S", null, null);
                }
            }
            catch (ApplicationException eep)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, eep, "CL", "CompensatorioHorasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "CompensatorioHorasFltUC");
            }
        }
    }
}
