/*
 * Provides the create and edit form for one work history record of an employee. Modo from the base
 * control picks the path. With "I" it computes the next consecutive number and inserts. With "U"
 * it reads CodEmpleado and Consecutivo from the request, loads the record into the form on first
 * load and later updates it. Init builds the Motor from the session certificate. Load checks the
 * anti-forgery token on postbacks, wires the lookup buttons and binds four lookup lists once.
 * Postback handlers fill names for typed employee, country and city codes. btnAceptar validates
 * the form, maps blank optional fields to DBNull, writes, then redirects through the base control.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class HistoriaLaboralUC : IUserControl
    {
        #region "Controles"

        protected TextBox txtEmpleado;
        protected Button btnCodEmpleado;
        protected DropDownList ddlEmpresaTipo;
        protected TextBox txtEmpresa;
        protected TextBox txtCodCiudad;
        protected Button btnCodCiudad;
        protected TextBox txtCiudad;
        protected TextBox txtDireccion;
        protected TextBox txtTelefono;
        protected TextBox txtEMail;
        protected TextBox txtCargo;
        protected TextBox txtDependencia;
        protected DropDownList ddlCodOcupacionTipo;
        protected DropDownList ddlCodDedicacionLaboral;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected TextBox txtTiempoEfectivo;
        protected DropDownList ddlCodMedidaTiempo;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected TextBox txtCodEmpleado;
        protected DropDownList ddlCodCausaRetiro;
        /// <summary>
        /// Keys of the record being edited. They are filled only in mode "U" on first load and kept
        /// across postbacks by view state; Eliminar acts only when both are set.
        /// </summary>
        protected HiddenField hdCodEmpleado;
        protected HiddenField hdConsecutivo;
        protected TextBox txtCodPais;
        protected Button btnCodPais;
        protected TextBox txtPais;
        protected TextBox txtPersona;
        protected TextBox txtTelefonoP;
        protected TextBox txtObs;

        #endregion

        #region "Variables Globales"

        /// <summary>
        /// Copied from the base Modo on each load. "I" inserts and "U" updates; any other value
        /// makes btnAceptar show the missing-parameter message instead of writing.
        /// </summary>
        string sModo;
        String sIdMenu;
        /// <summary>
        /// Built in the Init handler from the session's Certificado and shared by every lookup and
        /// write in this control.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        #endregion

        #region "Eventos"

        void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The anti-forgery check runs on every postback. On failure the message is set and
                // the exception is rethrown, so nothing after this point in Load runs for that
                // request.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = Modo;
            sIdMenu = Page.Request.Params["IdMenu"];
            //Gestiona los Mensajes "JavasScript"
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodPais.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarPaisConPostBackIl(string.Empty, txtCodPais.ClientID, txtPais.ClientID));
            // The city lookup is limited to the current country by passing "CODPAIS=" plus its
            // code; with no country the filter is an empty string. This runs before CargarDatos
            // fills txtCodPais, so edit mode attaches it again there.
            btnCodCiudad.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCiudadxPaisIl(
                                                string.IsNullOrWhiteSpace(txtCodPais.Text) ? string.Empty : "CODPAIS=" + txtCodPais.Text,
                                                txtCodCiudad.ClientID,
                                                txtCiudad.ClientID));
            lblMensajes.Text = "";
            // Lists are bound only on the first request. On postbacks view state keeps their items
            // and selections, which rebinding would reset.
            if (!Page.IsPostBack)
            {
                //Carga cbxCodOcupacionTipo
                OcupacionTipoLsSel oCodOcupacionTipo = new OcupacionTipoLsSel(Motor, false);
                oCodOcupacionTipo.CargarDatos();
                ddlCodOcupacionTipo.DataSource = oCodOcupacionTipo.DataSource;
                ddlCodOcupacionTipo.DataTextField = oCodOcupacionTipo.DataTextField;
                ddlCodOcupacionTipo.DataValueField = oCodOcupacionTipo.DataValueField;
                ddlCodOcupacionTipo.DataBind();

                //Carga DedicacionLaboral
                DedicacionLaboralLsSel oCodDedicacionLaboral = new DedicacionLaboralLsSel(Motor, false);
                oCodDedicacionLaboral.CargarDatos();
                ddlCodDedicacionLaboral.DataSource = oCodDedicacionLaboral.DataSource;
                ddlCodDedicacionLaboral.DataTextField = oCodDedicacionLaboral.DataTextField;
                ddlCodDedicacionLaboral.DataValueField = oCodDedicacionLaboral.DataValueField;
                ddlCodDedicacionLaboral.DataBind();

                //Carga CausaRetiro
                CausaRetiroLsSel oCodCausaRetiro = new CausaRetiroLsSel(Motor, false);
                oCodCausaRetiro.CargarDatos();
                ddlCodCausaRetiro.DataSource = oCodCausaRetiro.DataSource;
                ddlCodCausaRetiro.DataTextField = oCodCausaRetiro.DataTextField;
                ddlCodCausaRetiro.DataValueField = oCodCausaRetiro.DataValueField;
                ddlCodCausaRetiro.DataBind();

                //Carga MedidaTiempo
                MedidaTiempoLsSel oCodMedidaTiempo = new MedidaTiempoLsSel(Motor, false);
                oCodMedidaTiempo.CargarDatos();
                ddlCodMedidaTiempo.DataSource = oCodMedidaTiempo.DataSource;
                ddlCodMedidaTiempo.DataTextField = oCodMedidaTiempo.DataTextField;
                ddlCodMedidaTiempo.DataValueField = oCodMedidaTiempo.DataValueField;
                ddlCodMedidaTiempo.DataBind();
                // In edit mode the keys come from the request parameters. If either is absent or
                // not a number, decimal.Parse throws out of Load.
                if (sModo == "U")
                {
                    hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
                    hdConsecutivo.Value = Page.Request.Params["Consecutivo"];
                    CargarDatos(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdConsecutivo.Value));
                }
            }

        }

        void HistoriaLaboralUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e)
        {
            // Handlers are attached before base.OnInit raises Init, so HistoriaLaboralUC_Init runs
            // and Motor is ready for Load.
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodPais.TextChanged += new System.EventHandler(this.txtCodPais_TextChanged);
            this.txtCodCiudad.TextChanged += new System.EventHandler(this.txtCodCiudad_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.HistoriaLaboralUC_Init);
        }
        /// <summary>
        /// Looks up the country name for the typed code and clears both city boxes, so a city
        /// chosen under the earlier country is not kept. Any failure is logged through
        /// UtilHG.EventoCatch, the country name is cleared and the exception text is shown.
        /// </summary>
        private void txtCodPais_TextChanged(object sender, EventArgs e)
        {
            try
            {
                using (EvbeLio.PP.Proceso.HistoriaLaboralPrc oPais = new EvbeLio.PP.Proceso.HistoriaLaboralPrc(Motor))
                {
                    txtPais.Text = oPais.BuscarPais(txtCodPais.Text);
                }
                txtCodCiudad.Text = string.Empty;
                txtCiudad.Text = string.Empty;

            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                txtPais.Text = string.Empty;
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Validates, then inserts or updates. The else-if chain stops at the first failure, in
        /// this order: employee code, company, city code, position, start date present and well
        /// formed, end date format, effective time, employee existence, city existence, e-mail.
        /// Format checks come before existence checks, so the decimal.Parse calls on the codes only
        /// see text that passed EsNumero.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sMensaje = "";
            object sDireccion, sTelefono, sEMail, sDependencia, sFechaFin, sTiempoEfectivo, sPersona, sTelefonoP, sObs;
            decimal iConsecutivo;
            using (EvbeLio.PP.Proceso.HistoriaLaboralPrc oGrabar = new HistoriaLaboralPrc(Motor))
            {
                using (EvbeLio.PP.BD.ClasesGeneralesBD oVlor = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                {
                    if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                        sMensaje = "El Código del Empleado no es válido";
                    else if (txtEmpresa.Text == "")
                        sMensaje = "Debe ingresar la Empresa";
                    else if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text))
                        sMensaje = "El Código de la Ciudad no es válido";
                    else if (txtCargo.Text == "")
                        sMensaje = "Debe ingresar el Cargo";
                    else if (txtFechaIni.Text == "")
                        sMensaje = "La Fecha Inicial no es válida";
                    else if (!Validar.EsFecha(txtFechaIni.Text))
                        sMensaje = "Formato de Fecha Inicial no válido";
                    else if (txtFechaFin.Text != "" && !Validar.EsFecha(txtFechaFin.Text))
                        sMensaje = "Formato de Fecha Final no válido";
                    else if (txtTiempoEfectivo.Text != "" && !Validar.EsNumero(txtTiempoEfectivo.Text))
                        sMensaje = "El Tiempo efectivo no es válido";
                    else if (txtCodEmpleado.Text != "" && oVlor.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                        sMensaje = "El Empleado no existe";
                    else if (txtCodCiudad.Text != "" && oVlor.ValidaCiudad(decimal.Parse(txtCodCiudad.Text)) == "")
                        sMensaje = "La Ciudad no existe";
                    else if (!string.IsNullOrWhiteSpace(txtEMail.Text) && !Validar.EsEmail(txtEMail.Text))
                        sMensaje = "Correo no válido";
                    // Blank optional text fields become DBNull.Value, so the write receives a
                    // database null rather than an empty string. The object-typed locals carry
                    // either form.
                    if (txtDireccion.Text != "")
                        sDireccion = txtDireccion.Text;
                    else
                        sDireccion = DBNull.Value;
                    if (txtTelefono.Text != "")
                        sTelefono = txtTelefono.Text;
                    else
                        sTelefono = DBNull.Value;
                    if (txtEMail.Text != "")
                        sEMail = txtEMail.Text;
                    else
                        sEMail = DBNull.Value;
                    if (txtDependencia.Text != "")
                        sDependencia = txtDependencia.Text;
                    else
                        sDependencia = DBNull.Value;
                    if (txtFechaFin.Text != "")
                        sFechaFin = txtFechaFin.Text;
                    else
                        sFechaFin = DBNull.Value;
                    // The date order check runs after the chain and can replace a message the
                    // chain set. It compares only when both dates pass EsFecha; a start date later
                    // than the end date gives the ordering message.
                    if (txtFechaFin.Text != "" && Validar.EsFecha(txtFechaFin.Text) && Validar.EsFecha(txtFechaIni.Text))
                    {
                        if (Fecha.ParseFecha(txtFechaIni.Text) > Fecha.ParseFecha(txtFechaFin.Text))
                            sMensaje = "La Fecha Inicial no puede ser mayor a la Fecha Final";
                    }
                    if (txtTiempoEfectivo.Text != "")
                        sTiempoEfectivo = txtTiempoEfectivo.Text;
                    else
                        sTiempoEfectivo = DBNull.Value;

                    if (txtPersona.Text != "")
                        sPersona = txtPersona.Text;
                    else
                        sPersona = DBNull.Value;
                    if (txtTelefonoP.Text != "")
                        sTelefonoP = txtTelefonoP.Text;
                    else
                        sTelefonoP = DBNull.Value;
                    if (txtObs.Text != "")
                        sObs = txtObs.Text;
                    else
                        sObs = DBNull.Value;


                    // Nothing is written while any message is pending.
                    if (sMensaje == "")
                    {
                        try
                        {
                            using (EvbeLio.PP.Proceso.HistoriaLaboralPrc oLaboral = new EvbeLio.PP.Proceso.HistoriaLaboralPrc(Motor))
                            {
                                if (sModo == "I")
                                {
                                    // The next consecutive number for this employee is computed
                                    // just before the insert. The pair of employee code and
                                    // consecutive number is the key that CargarDatos and Eliminar
                                    // use.
                                    iConsecutivo = oVlor.CalculaConsecutivoHistoria(decimal.Parse(txtCodEmpleado.Text));
                                    oLaboral.Insertar(decimal.Parse(txtCodEmpleado.Text), iConsecutivo, Fecha.ParseFecha(txtFechaIni.Text), sFechaFin, txtCargo.Text, sDependencia, txtEmpresa.Text, decimal.Parse(ddlCodOcupacionTipo.SelectedItem.Value), decimal.Parse(ddlCodDedicacionLaboral.SelectedItem.Value), decimal.Parse(ddlCodCausaRetiro.SelectedItem.Value), sTiempoEfectivo, decimal.Parse(ddlCodMedidaTiempo.SelectedItem.Value), ddlEmpresaTipo.SelectedItem.Value, decimal.Parse(txtCodCiudad.Text), sDireccion, sEMail, sTelefono, sPersona, sTelefonoP, sObs);
                                    // After a successful write the base control redirects with
                                    // "S". An exception skips the redirect, and the handled
                                    // message is shown instead.
                                    base.RedireccionDesdeCRUD(null, null, "S", null, null);

                                }
                                else if (sModo == "U")
                                {
                                    // In update mode the keys are read from the request parameters
                                    // again, not from the hidden fields or the employee code box.
                                    iConsecutivo = decimal.Parse(Page.Request.Params["Consecutivo"]);
                                    oLaboral.Actualizar(decimal.Parse(Page.Request.Params["CodEmpleado"]), iConsecutivo, Fecha.ParseFecha(txtFechaIni.Text), sFechaFin, txtCargo.Text, sDependencia, txtEmpresa.Text, decimal.Parse(ddlCodOcupacionTipo.SelectedItem.Value), decimal.Parse(ddlCodDedicacionLaboral.SelectedItem.Value), decimal.Parse(ddlCodCausaRetiro.SelectedItem.Value), sTiempoEfectivo, decimal.Parse(ddlCodMedidaTiempo.SelectedItem.Value), ddlEmpresaTipo.SelectedItem.Value, decimal.Parse(txtCodCiudad.Text), sDireccion, sEMail, sTelefono, sPersona, sTelefonoP, sObs);
                                    base.RedireccionDesdeCRUD(null, null, "S", null, null);
                                }
                                else
                                    lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                            }

                        }
                        catch (ApplicationException ex)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", nameof(HistoriaLaboralUC));
                        }
                        catch (Exception ex)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", nameof(HistoriaLaboralUC));
                        }
                    }
                    else
                        lblMensajes.Text = sMensaje;
                }
            }
        }

        /// <summary>
        /// Unlike the filter control, an empty code is an error here, because the employee is
        /// required. The lookup runs only for numeric text. An empty result means the employee does
        /// not exist; otherwise the result fills txtEmpleado.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sEmpleado = "";
            string sMensaje;

            using (EvbeLio.PP.BD.ClasesGeneralesBD oVista = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    sEmpleado = oVista.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }
            lblMensajes.Text = string.Empty;
            txtEmpleado.Text = "";
            sMensaje = "";
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                sMensaje = "El Código del Empleado no es válido";
            if (sMensaje == "" && txtCodEmpleado.Text != "")
            {
                if (sEmpleado == "")
                    sMensaje = "El Empleado no existe";
                else
                    txtEmpleado.Text = sEmpleado;
            }
            lblMensajes.Text = sMensaje;
        }
        /// <summary>
        /// Same checks as the employee code, for the city. Once ValidaCiudad confirms the city
        /// exists, the shown name comes from HistoriaLaboralPrc.Ciudad with the current country
        /// code. If that call throws, the name is cleared and the exception text becomes the
        /// message.
        /// </summary>
        private void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            string sCiudad = "";
            string sMensaje;

            using (EvbeLio.PP.BD.ClasesGeneralesBD oVisa = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text))
                    sCiudad = oVisa.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
            }
            lblMensajes.Text = "";
            txtCiudad.Text = "";
            sMensaje = "";
            if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text))
                sMensaje = "El Código de la Ciudad no es válido";
            if (sMensaje == "" && txtCodCiudad.Text != "")
            {
                if (sCiudad == "")
                    sMensaje = "La Ciudad no existe";
                else
                {
                    try
                    {
                        using (EvbeLio.PP.Proceso.HistoriaLaboralPrc oDepo = new EvbeLio.PP.Proceso.HistoriaLaboralPrc(Motor))
                        {
                            txtCiudad.Text = oDepo.Ciudad(txtCodCiudad.Text,txtCodPais.Text);
                            
                        }
                    }
                    catch (Exception ex)
                    {
                        EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                        txtCiudad.Text = string.Empty;
                        sMensaje = ex.Message;
                    }
                }
            }
            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Fills the form for edit mode from the record with this employee code and consecutive
        /// number. Exactly one row must come back; otherwise the fields stay unfilled and the row
        /// count is shown. The employee code box and its lookup button are locked, because the code
        /// is part of the key.
        /// </summary>
        public void CargarDatos(decimal CodEmpleado, decimal Consecutivo)
        {
            try
            {
                using (HistoriaLaboralPrc oRapc = new HistoriaLaboralPrc(Motor))
                {
                    using (ClasesGeneralesBD oVlor = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                    {
                        using (HistoriaLaboralBD oBd = new HistoriaLaboralBD(Motor))
                        {
                            oBd.Seleccionar(CodEmpleado, Consecutivo);
                            HistoriaLaboralDs.HistoriaLaboral_TPPDataTable dt = (HistoriaLaboralDs.HistoriaLaboral_TPPDataTable)oBd.DataSource;
                            if (dt.Rows.Count == 1)
                            {
                                EvbeLio.PP.BD.HistoriaLaboralDs.HistoriaLaboral_TPPRow myRow = (HistoriaLaboralDs.HistoriaLaboral_TPPRow)dt.Rows[0];
                                txtCodEmpleado.Text = CodEmpleado.ToString();
                                txtCodEmpleado.ReadOnly = true;
                                btnCodEmpleado.Enabled = false;
                                txtEmpleado.Text = oVlor.ValidaEmpleado(CodEmpleado);
                                // A stored value missing from the list makes FindByValue return
                                // null and IndexOf return -1, which leaves the list with no
                                // selection.
                                ddlEmpresaTipo.SelectedIndex = ddlEmpresaTipo.Items.IndexOf(ddlEmpresaTipo.Items.FindByValue(myRow.EmpresaTipo));
                                txtEmpresa.Text = myRow.Empresa;
                                txtCodCiudad.Text = myRow.CodCiudad.ToString();
                                txtCiudad.Text = oVlor.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
                                // The country code is derived from the city code, then its name is
                                // looked up. The city button's script is attached again because
                                // Load built it while txtCodPais was still empty.
                                txtCodPais.Text = oRapc.Pais(txtCodCiudad.Text);
                                txtPais.Text = oRapc.BuscarPais(oRapc.Pais(txtCodCiudad.Text));
                                if (!string.IsNullOrWhiteSpace(txtCodPais.Text))
                                    btnCodCiudad.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCiudadxPaisIl(string.IsNullOrWhiteSpace(txtCodPais.Text) ? string.Empty : "CODPAIS=" + txtCodPais.Text, txtCodCiudad.ClientID, txtCiudad.ClientID));

                                if (!myRow.IsDireccionNull())
                                    txtDireccion.Text = myRow.Direccion;
                                if (!myRow.IsTelefonoNull())
                                    txtTelefono.Text = myRow.Telefono;
                                if (!myRow.IsEMailNull())
                                    txtEMail.Text = myRow.EMail;
                                txtCargo.Text = myRow.Cargo;
                                if (!myRow.IsDependenciaNull())
                                    txtDependencia.Text = myRow.Dependencia;
                                ddlCodOcupacionTipo.SelectedIndex = ddlCodOcupacionTipo.Items.IndexOf(ddlCodOcupacionTipo.Items.FindByValue(myRow.CodOcupacionTipo.ToString()));
                                ddlCodDedicacionLaboral.SelectedIndex = ddlCodDedicacionLaboral.Items.IndexOf(ddlCodDedicacionLaboral.Items.FindByValue(myRow.CodDedicacionLaboral.ToString()));
                                txtFechaIni.Text = myRow.FechaIni.ToShortDateString();
                                if (!myRow.IsFechaFinNull())
                                    txtFechaFin.Text = myRow.FechaFin.ToShortDateString();
                                ddlCodCausaRetiro.SelectedIndex = ddlCodCausaRetiro.Items.IndexOf(ddlCodCausaRetiro.Items.FindByValue(myRow.CodCausaRetiro.ToString()));
                                // The effective time and its unit are shown only when the stored
                                // time is set and not zero; otherwise both keep their defaults.
                                if (!myRow.IsTiempoEfectivoNull())
                                {
                                    if (myRow.TiempoEfectivo != 0)
                                    {
                                        txtTiempoEfectivo.Text = myRow.TiempoEfectivo.ToString();
                                        ddlCodMedidaTiempo.SelectedIndex = ddlCodMedidaTiempo.Items.IndexOf(ddlCodMedidaTiempo.Items.FindByValue(myRow.CodMedidaTiempo.ToString()));
                                    }
                                }
                                if (!myRow.IsNOMBRECONTACTONull())
                                    txtPersona.Text = myRow.NOMBRECONTACTO;

                                if (!myRow.IsTELEFONOCONTACTONull())
                                    txtTelefonoP.Text = Convert.ToString(myRow.TELEFONOCONTACTO);

                                if (!myRow.IsOBSNull())
                                    txtObs.Text = myRow.OBS;
                            }
                            else
                                lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count;
                        }
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", nameof(HistoriaLaboralUC));
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", nameof(HistoriaLaboralUC));
            }
        }
        #endregion

        #region "Derivados de IUserControl"
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes only when both hidden keys are set, which happens only after an edit-mode load;
        /// in insert mode nothing is done. After deleting, the base control redirects with "S" and
        /// "D". Errors are logged and shown instead.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                if (!hdCodEmpleado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                 !hdConsecutivo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (EvbeLio.PP.Proceso.HistoriaLaboralPrc oHist = new EvbeLio.PP.Proceso.HistoriaLaboralPrc(Motor))
                    {
                        oHist.Eliminar(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdConsecutivo.Value));
                        base.RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", nameof(HistoriaLaboralUC));
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", nameof(HistoriaLaboralUC));
            }
        }
        #endregion
    }




}
