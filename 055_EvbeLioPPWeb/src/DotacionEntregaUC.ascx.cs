/*
 * Edit form for one dotación delivery period, with a start date, an end date and a state, working
 * in insert mode "I" or update mode "U" as read from Modo. On the first update-mode load it copies
 * CodDotacionEntrega and Estado from the request into hidden fields. It also loads the record
 * through CargarDatos and locks the dates if deliveries exist. btnAceptar_Click validates the
 * inputs, then inserts a period coded from its end date or updates the requested one, and
 * redirects. ddlEstado_SelectedIndexChanged reveals the confirmation box that saving the historic
 * state "H" requires. Eliminar relies on the hidden fields and deletes through DotacionPrc only
 * when the period has no deliveries and is not historic.
 */
using System;
using System.Web.UI.WebControls;
using EvbeLio.PP.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class DotacionEntregaUC : EVROLIN.HG.Web.IUserControl
    {
        protected Button btnAceptar;
        protected Label lblMensajes;
	    /// <summary>
	    /// Copied from Modo on every Load; on a postback the click and selection handlers run after
	    /// Load, so they see the current mode.
	    /// </summary>
	    private string sModo;
        protected TextBox txtFechaInicio;
        protected DropDownList ddlEstado;
        protected TextBox txtFechaFin;
        protected CheckBox chkConfirmacion;
        /// <summary>
        /// Set only on the first update-mode load; they carry the code and state across postbacks
        /// for Eliminar, which does nothing while either is empty.
        /// </summary>
        protected HiddenField hdCodDotacionEntrega;
        protected HiddenField hdEstado;
        EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // On postback the anti-forgery token must validate; on failure a message is
                    // set and the exception is rethrown, so the rest of the load does not run.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = Modo;
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            if (!Page.IsPostBack)
            {
                if (sModo == "U")
                {
                    using(DotacionEntregaBD DotacionEntregaBD = new DotacionEntregaBD(Motor))
                    {
                        // Valida que el registro no tenga detalles.
                        string sScriptServerBlock;
		                // Editing stays possible when deliveries exist, but an alert is shown and
		                // both date boxes become read-only.
		                if (DotacionEntregaBD.LeerExistenciaDotacionEntregaDet(Page.Request.Params["CodDotacionEntrega"]) > 0)
		                {
                            sScriptServerBlock = ("<script> alert('No es posible Editar el periodo, Tiene Entregas de Dotacion Registradas.'); </script>");
                            Page.RegisterStartupScript("Ventana", sScriptServerBlock);
                            txtFechaInicio.ReadOnly = true;
                            txtFechaFin.ReadOnly = true;
		                }
                    }
                    // Stored in hidden fields so Eliminar can use them on later postbacks, when
                    // this first-load branch no longer runs.
                    hdCodDotacionEntrega.Value = Page.Request.Params["CodDotacionEntrega"];
                    hdEstado.Value = Page.Request.Params["Estado"];
                    CargarDatos(hdCodDotacionEntrega.Value);
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            ddlEstado.SelectedIndexChanged += new EventHandler(ddlEstado_SelectedIndexChanged);
            btnAceptar.Click += new EventHandler(btnAceptar_Click);
            Load += new EventHandler(Page_Load);
            Init += new EventHandler(DotacionEntregaUC_Init);
        }

        public void CargarDatos(string sCodDotacionEntrega)
        {
            try
            {
                using (DotacionEntregaBD DotacionEntregabd = new DotacionEntregaBD(Motor))
                {
                DotacionEntregaDs.DotacionEntrega_TPPDataTable tabla;
                DotacionEntregabd.Seleccionar(sCodDotacionEntrega);
                tabla = (DotacionEntregaDs.DotacionEntrega_TPPDataTable)DotacionEntregabd.DataSource;
                // Exactly one row is expected; zero or several rows leave the fields empty and
                // report the count read instead.
                if (tabla.Rows.Count == 1)
                {
                    DotacionEntregaDs.DotacionEntrega_TPPRow fila;
                    fila = (DotacionEntregaDs.DotacionEntrega_TPPRow)tabla.Rows[0];
                    txtFechaInicio.Text = fila.FechaIni.ToShortDateString();
                    txtFechaFin.Text = fila.FechaFin.ToShortDateString();
                    // The state is selected only if the list offers that value, so an unknown
                    // state keeps the default selection instead of throwing.
                    if (ddlEstado.Items.FindByValue(fila.Estado) != null) ddlEstado.SelectedValue = fila.Estado;
                    // A historic period can be viewed but not saved.
                    if (fila.Estado == "H") btnAceptar.Enabled = false;
                }
		        else lblMensajes.Text = "No se puede editar. Registros leidos=" + tabla.Rows.Count;
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaUC");
            }
            catch (System.Exception f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaUC");
            }
        }

        private void DotacionEntregaUC_Init(object sender, EventArgs e)
        {
            // Built in Init, before Load, so every handler on this control has a Motor from the
            // session certificate.
            Motor = new EVROLIN.HG.BD.Motor(((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]));
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sMensaje = "";
            // Each failing check overwrites sMensaje, so only the last failure is shown: with both
            // dates empty the end-date message wins, and a missing confirmation for state "H"
            // outranks both.
            if (txtFechaInicio.Text == "") sMensaje = "La Fecha de Inicio no es válida";
            if (txtFechaInicio.Text != "" && ! Validar.EsFecha(txtFechaInicio.Text)) sMensaje = "La Fecha de Inicio no es válida";
            if (txtFechaFin.Text == "") sMensaje = "La Fecha de Fin no es válida";
            if (txtFechaFin.Text != "" && ! Validar.EsFecha(txtFechaFin.Text)) sMensaje = "La Fecha de Fin no es válida";
            if (ddlEstado.SelectedValue == "H" && ! chkConfirmacion.Checked) sMensaje = "El Estado Historico necesita de la Confirmacion";
            if (sMensaje == "")
            {
                string sCodDotacionEntrega;
                // Parsed before the try block; the checks above only let through non-empty texts
                // that Validar.EsFecha accepted.
                DateTime sFechaInicio = Convert.ToDateTime(txtFechaInicio.Text);
                DateTime sFechaFin = Convert.ToDateTime(txtFechaFin.Text);
                
                try
                {
                    using (DotacionEntregaBD DotacionEntregabd = new DotacionEntregaBD(Motor))
                    {
                        if (sModo == "I")
                        {
                            // Validar que la fecha no este en intervalos ya Registrados
                            if (DotacionEntregabd.EstaEnIntervalo(txtFechaInicio.Text, txtFechaFin.Text) > 0)
                            {
                                lblMensajes.Text = "La Entrada esta en un Intervalo de Fechas ya Registrado";
                            }
                            else
                            {
                                // The new code is the end date's year followed by its month padded
                                // to two digits: an end month of 3 gives the year plus "03", and
                                // month 11 gives the year plus "11".
                                if (Fecha.ParseFecha(txtFechaFin.Text).Month.ToString().Length > 1)
                                    sCodDotacionEntrega = Fecha.ParseFecha(txtFechaFin.Text).Year.ToString() + Fecha.ParseFecha(txtFechaFin.Text).Month.ToString();
                                else
                                    sCodDotacionEntrega = Fecha.ParseFecha(txtFechaFin.Text).Year.ToString() + "0" + Fecha.ParseFecha(txtFechaFin.Text).Month.ToString();
                                DotacionEntregabd.Insertar(sCodDotacionEntrega, Fecha.ParseFecha(txtFechaInicio.Text), Fecha.ParseFecha(txtFechaFin.Text), ddlEstado.SelectedValue);
                                // After the insert, the CodDotacionEntrega_TPP sequence is set to
                                // its current consecutive value plus one.
                                DotacionEntregabd.Secuencia("CodDotacionEntrega_TPP", (DotacionEntregabd.ConsecutivoDotacionEntrega("CodDotacionEntrega_TPP") + 1));
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                        }
                        else if (sModo == "U")
                        {
                            // Update takes the code from the request parameter, not from
                            // hdCodDotacionEntrega.
                            sCodDotacionEntrega = Page.Request.Params["CodDotacionEntrega"];
                            DotacionEntregabd.Actualizar(sCodDotacionEntrega, Fecha.ParseFecha(txtFechaInicio.Text), Fecha.ParseFecha(txtFechaFin.Text), ddlEstado.SelectedValue);
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (System.ApplicationException f)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaUC");
                }
                catch (System.Exception f)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaUC");
                }
            }
            else lblMensajes.Text = sMensaje;
        }
        private void ddlEstado_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only in update mode does choosing "H" check pending deliveries; any other mode or
            // state hides the confirmation checkbox again.
            if (sModo == "U" && ddlEstado.SelectedValue == "H")
            {
                string sScriptServerBlock;
                try
                {
                    using (DotacionEntregaBD DotacionEntregabd = new DotacionEntregaBD(Motor))
                    {
                        // Any delivery still pending for this period blocks the move to historic
                        // with an alert; otherwise the confirmation checkbox appears, which
                        // btnAceptar_Click requires before it saves state "H".
                        if (DotacionEntregabd.LeerNoEntregadaDotacionEntregaDet(Page.Request.Params["CodDotacionEntrega"]) > 0)
                        {
                            sScriptServerBlock = ("<script> alert('No es Posible Pasar a Historico, Tiene Entregas de Dotacion Pendientes.'); </script>");
                            Page.RegisterStartupScript("Ventana", sScriptServerBlock);
                        }
                        else
                            chkConfirmacion.Visible = true;
                    }
                }
                catch (System.ApplicationException f)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaUC");
                }
                catch (System.Exception f)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaUC");
                }
            }
            else chkConfirmacion.Visible = false;
        }
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
        }
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // Both hidden fields are filled only on a first update-mode load, so in insert
                // mode, or before a record was loaded, this method does nothing.
                using (DotacionEntregaBD DotacionEntregabd = new DotacionEntregaBD(Motor))
                {
                    // Valida que el registro no tenga detalles.
                    if (hdCodDotacionEntrega.Value != "" && hdEstado.Value != "")
                    {
                        if (DotacionEntregabd.LeerExistenciaDotacionEntregaDet(hdCodDotacionEntrega.Value) > 0)
                        {
                            Page.RegisterStartupScript("Ventana", "<script> alert('Este Registro no se puede Eliminar, Tiene Entregas de Dotacion Registradas.'); </script>");
                        }
                        else
                        {
                            // Valida que el registro no sea historico.
                            DotacionEntregabd.Seleccionar(hdCodDotacionEntrega.Value);
                            DotacionEntregaDs.DotacionEntrega_TPPDataTable tabla = (DotacionEntregaDs.DotacionEntrega_TPPDataTable)DotacionEntregabd.DataSource;
                            // The state is re-read from the database rather than taken from
                            // hdEstado, and compared ignoring case.
                            if (tabla.Rows.Count == 1 && ((DotacionEntregaDs.DotacionEntrega_TPPRow)tabla.Rows[0]).Estado.Equals("H", StringComparison.OrdinalIgnoreCase))
                            {
                                Page.RegisterStartupScript("Ventana", "<script> alert('Este Registro no se puede Eliminar, Su Estado es Historico.'); </script>");
                            }
                            else
                            {
                                using (DotacionPrc dotacionpPrc = new EvbeLio.PP.Proceso.DotacionPrc(Motor))
                                {
                                    // Deletion goes through DotacionPrc; the redirect afterwards
                                    // passes "D" where saving passes null.
                                    dotacionpPrc.EliminarEntrega(hdCodDotacionEntrega.Value);
                                }

                                RedireccionDesdeCRUD(null, null, "S", "D", null);
                            }
                        }
                    }
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaUC");
            }
            catch (System.Exception f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "PP", "DotacionEntregaUC");
            }
        }
    }
}
