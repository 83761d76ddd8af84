/*
 * Edits one health-program execution record and lists its participants in a paged grid. Init
 * builds the shared Motor from the session certificate, along with the employee-name lookup. On
 * postbacks, Load checks the anti-forgery token. On the first request it fills the program and
 * entity lists, and in mode "U" it copies the two key parts from the query string into hidden
 * fields and loads the record. Accept validates the form, then inserts with a sequence-generated
 * key or updates. Grid commands and the New button rely on the hidden fields to carry the
 * composite key across postbacks and into the participant page's URL.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using System.Web.UI;
using EvbeLio.SS.BD;
using EvbeLio.SS.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.SS.Web
{
    public partial class EjecucionProgramaSaludUC : IUserControl
    {

        #region Variables
        /// <summary>
        /// Read from the "Modo" request parameter on every Load. "I" inserts, "U" updates, and any
        /// other value makes Accept show a message instead of saving.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Created in the Init handler, so it exists before Load and before every postback event
        /// handler runs.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Returns an employee's name for a code. TextChanged treats an empty result as an unknown
        /// employee, and Accept then rejects the form because the name box stays empty.
        /// </summary>
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

        #endregion

        #region Eventos

        /// <summary>
        /// Runs on every request, after Init has created Motor and the lookup.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // ✅ Anti-forgery
            try
            {
                // Only postbacks carry the form token, so the first GET of the page is not
                // validated.
                if (Page.IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                // The message is set and the exception is rethrown, so the rest of Load does not
                // run for an invalid request.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = Page.Request.Params["Modo"];
            // Session["EtiquetaEmpleado"] must be set; a null value throws here on every request.
            dgParticipanteFlt.Columns[3].HeaderText = Session["EtiquetaEmpleado"].ToString();

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Passes the client IDs of the code and name boxes so the client-side employee search
            // can fill both.
            btnCodEmpleadoResponsable.Attributes.Add("onclick", BuscarSSJs.BuscarEmpleado_VIPPIl("",
                                                             txtCodEmpleadoResponsable.ClientID, txtEmpleado.ClientID));

            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The lists are bound only on the first request; on postbacks view state restores them
            // and keeps the user's selection.
            if (!Page.IsPostBack)
            {
                ProgramaSaludLsSel LsSel = new ProgramaSaludLsSel(Motor, false);

                LsSel.CargarDatos();
                ddlCodProgramaSalud.DataSource = LsSel.DataSource;
                ddlCodProgramaSalud.DataTextField = LsSel.DataTextField;
                ddlCodProgramaSalud.DataValueField = LsSel.DataValueField;
                ddlCodProgramaSalud.DataBind();

                EntidadProgramaSaludLsSel EntidadProgramaSaludLS = new EntidadProgramaSaludLsSel(Motor, false);
                EntidadProgramaSaludLS.CargarDatos();
                ddlCodEntidadProgramaSalud.DataSource = EntidadProgramaSaludLS.DataSource;
                ddlCodEntidadProgramaSalud.DataTextField = EntidadProgramaSaludLS.DataTextField;
                ddlCodEntidadProgramaSalud.DataValueField = EntidadProgramaSaludLS.DataValueField;
                ddlCodEntidadProgramaSalud.DataBind();

                if (sModo == "U")
                {
                    // The keys are kept in hidden fields so that paging, participant delete, edit
                    // and Eliminar can read them on later postbacks. Both request values must be
                    // numeric, or Decimal.Parse throws before CargarDatos' own try block.
                    hdCodEjecucionProgramaSalud.Value = Page.Request.Params["CodEjecucionProgramaSalud"];
                    hdCodProgramaSalud.Value = Page.Request.Params["CODPROGRAMASALUD"];

                    CargarDatos(Decimal.Parse(hdCodEjecucionProgramaSalud.Value), Decimal.Parse(hdCodProgramaSalud.Value));

                }
                // No record exists yet in insert mode, so New stays hidden; CargarParticipantes is
                // the only place that shows it again.
                if (sModo == "I")
                    btnNuevo.Visible = false;
            }


        }

        #region Código generado por el Diseñador de Web Forms
        /// <summary>
        /// InitializeComponent subscribes the Init handler before base.OnInit raises the Init
        /// event, so Motor is built in time.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleadoResponsable.TextChanged += new System.EventHandler(this.txtCodEmpleadoResponsable_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.dgParticipanteFlt.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgParticipanteFlt_PageIndexChanged);
            this.dgParticipanteFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgParticipanteFlt_EditCommand);
            this.dgParticipanteFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgParticipanteFlt_DeleteCommand);
            this.dgParticipanteFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgParticipanteFlt_ItemDataBound);
            this.btnNuevo.Click += new System.EventHandler(this.btnNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EjecucionProgramaSaludUC_Init);
        }

        #endregion

        /// <summary>
        /// The DataGrid does not page itself: the new index is stored and the whole record and
        /// participant list are reloaded from the hidden keys.
        /// </summary>
        private void dgParticipanteFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                dgParticipanteFlt.CurrentPageIndex = e.NewPageIndex;
                CargarDatos(Decimal.Parse(hdCodEjecucionProgramaSalud.Value), Decimal.Parse(hdCodProgramaSalud.Value));
            }
        }

        /// <summary>
        /// Loads the master row by its composite key (execution number, program) into the form
        /// controls, then binds the participant grid. The load only proceeds when exactly one row
        /// comes back.
        /// </summary>
        private void CargarDatos(Decimal dConsecutivo, Decimal dPrograma)
        {
            try
            {
                using (EjecucionProgramaSaludBD Tabla = new EjecucionProgramaSaludBD(Motor))
                {
                    Tabla.Seleccionar(dConsecutivo, dPrograma);
                    EjecucionProgramaSaludDs.EjecucionProgramaSalud_TSSDataTable dtbMaestro = (EjecucionProgramaSaludDs.EjecucionProgramaSalud_TSSDataTable)Tabla.DataSource;
                    if (dtbMaestro.Rows.Count == 1)
                    {
                        EjecucionProgramaSaludDs.EjecucionProgramaSalud_TSSRow row = (EjecucionProgramaSaludDs.EjecucionProgramaSalud_TSSRow)dtbMaestro.Rows[0];
                        txtCodEjecucionProgramaSalud.Text = dConsecutivo.ToString();
                        // FindByValue returns null when no item matches, and IndexOf(null) then
                        // yields -1.
                        ddlCodProgramaSalud.SelectedIndex = ddlCodProgramaSalud.Items.IndexOf(ddlCodProgramaSalud.Items.FindByValue(dPrograma.ToString()));
                        txtFechaIni.Text = row.FechaIni.ToShortDateString();
                        txtFechaFin.Text = row.FechaFin.ToShortDateString();
                        ddlTipoEntidad.SelectedIndex = ddlTipoEntidad.Items.IndexOf(ddlTipoEntidad.Items.FindByValue(row.TipoEntidad.ToString()));
                        ddlCodEntidadProgramaSalud.SelectedIndex = ddlCodEntidadProgramaSalud.Items.IndexOf(ddlCodEntidadProgramaSalud.Items.FindByValue(row.CodEntidadProgramaSalud.ToString()));
                        // Only "S" checks a box; any other stored value leaves it unchecked.
                        if (row.ParticipanAfiliados == "S") chkParticipanAfiliados.Checked = true; else chkParticipanAfiliados.Checked = false;
                        if (row.ParticipanBeneficiarios == "S") chkParticipanBeneficiarios.Checked = true; else chkParticipanBeneficiarios.Checked = false;
                        if (row.ParticipanNoAfiliados == "S") chkParticipanNoAfiliados.Checked = true; else chkParticipanNoAfiliados.Checked = false;
                        txtCodEmpleadoResponsable.Text = row.CodEmpleadoResponsable.ToString();
                        // The responsible employee's name is not read from the row but looked up
                        // again from the code.
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleadoResponsable.Text);
                        txtObs.Text = row.Obs.ToString();
                        dgParticipanteFlt.Visible = true;
                        // Participants are loaded only after the master row has been found.
                        CargarParticipantes(dConsecutivo, dPrograma);
                    }
                    else
                    {
                        // For example, a missing record shows "No se puede editar. Registros
                        // leidos=0".
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dtbMaestro.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                UtilHG.EventoCatch(exc);
                lblMensajes.Text = exc.Message;
            }
        }

        private void EjecucionProgramaSaludUC_Init(object sender, System.EventArgs e)
        {
            // Session["Certificado"] must hold a Certificado; every database call on this control
            // goes through the Motor built from it.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        /// <summary>
        /// Checks run in order and only the first failing rule's message is kept in scn. The date
        /// comparison comes after both date checks, so ParseFecha only sees text that EsFecha
        /// accepted. For example, a start date later than the end date stops at the fourth rule.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string scn = "";
            if (ddlCodProgramaSalud.Items.Count == 0)
                scn = "Debe indicar un Programa de Salud";
            else if (!Validar.EsFecha(txtFechaIni.Text))
                scn = "La Fecha de Inicio no es válida";
            else if (!Validar.EsFecha(txtFechaFin.Text))
                scn = "La Fecha de Finalizacion no es válida";
            else if (Fecha.ParseFecha(txtFechaIni.Text) > Fecha.ParseFecha(txtFechaFin.Text))
                scn = "La fecha finalizacion no puede ser menor que la fecha inicial";
            else if (ddlCodEntidadProgramaSalud.Items.Count == 0)
                scn = "Debe escoger una Entidad";
            else if ((txtCodEmpleadoResponsable.Text == "") || (!Validar.EsNumero(txtCodEmpleadoResponsable.Text)))
                scn = "El Código del Empleado no es válido";
            else if ((txtCodEmpleadoResponsable.Text != "") && (txtEmpleado.Text == ""))
                scn = "El Empleado no esta registrado";
            else if (txtObs.Text.Length > 255)
                scn = "La longitud del texto en observaciones es demasiado grande";

            // Nothing is written unless every check passed.
            if (scn == "")
            {
                Decimal decConsecutivo = 0;
                try
                {
                    using (EjecucionProgramaSaludBD Tabla = new EjecucionProgramaSaludBD(Motor))
                    {
                        if (sModo == "I")
                        {
                            // The new key is taken from the "EjecucionProgramaSalud_TSS" sequence
                            // before the insert, not returned by it.
                            decConsecutivo = Decimal.Parse(Motor.ValorSecuencia("EjecucionProgramaSalud_TSS").ToString());
                            // Flags are stored as "S"/"N". A space is appended to Obs, so an empty
                            // observation is saved as " ".
                            Tabla.Insertar(decConsecutivo, Decimal.Parse(ddlCodProgramaSalud.SelectedItem.Value), Fecha.ParseFecha(txtFechaIni.Text),
                                           Fecha.ParseFecha(txtFechaFin.Text), ddlTipoEntidad.SelectedItem.Value.ToString(),
                                           Decimal.Parse(ddlCodEntidadProgramaSalud.SelectedItem.Value),
                                           chkParticipanAfiliados.Checked ? "S" : "N",
                                           chkParticipanBeneficiarios.Checked ? "S" : "N",
                                           chkParticipanNoAfiliados.Checked ? "S" : "N",
                                           Decimal.Parse(txtCodEmpleadoResponsable.Text), txtObs.Text + " ");

                            // After a successful save, control passes to RedireccionDesdeCRUD.
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else if (sModo == "U")
                        {
                            // The update key comes from txtCodEjecucionProgramaSalud, which
                            // CargarDatos filled from the loaded record.
                            Tabla.Actualizar(Decimal.Parse(txtCodEjecucionProgramaSalud.Text), Decimal.Parse(ddlCodProgramaSalud.SelectedItem.Value), Fecha.ParseFecha(txtFechaIni.Text),
                                             Fecha.ParseFecha(txtFechaFin.Text), ddlTipoEntidad.SelectedItem.Value.ToString(),
                                             Decimal.Parse(ddlCodEntidadProgramaSalud.SelectedItem.Value),
                                             chkParticipanAfiliados.Checked ? "S" : "N",
                                             chkParticipanBeneficiarios.Checked ? "S" : "N",
                                             chkParticipanNoAfiliados.Checked ? "S" : "N",
                                             Decimal.Parse(txtCodEmpleadoResponsable.Text), txtObs.Text + " ");

                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (Exception exc)
                {
                    UtilHG.EventoCatch(exc);
                    lblMensajes.Text = exc.Message;
                }
            }
            else
            {
                lblMensajes.Text = scn;
            }
        }

        /// <summary>
        /// Refreshes the responsible's name after the code changes. Empty or non-numeric text gives
        /// "El Código del Responsable no es válido". A numeric code with no match gives "El
        /// Responsable no existe" and leaves the name box empty, which Accept then rejects.
        /// </summary>
        private void txtCodEmpleadoResponsable_TextChanged(object sender, System.EventArgs e)
        {
            string sDescripcion = "";
            if ((txtCodEmpleadoResponsable.Text != "") && (Validar.EsNumero(txtCodEmpleadoResponsable.Text)))
                sDescripcion = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleadoResponsable.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string scn = "";
            if ((txtCodEmpleadoResponsable.Text == "") || (!Validar.EsNumero(txtCodEmpleadoResponsable.Text)))
                scn = "El Código del Responsable no es válido";
            if ((scn == "") && (txtCodEmpleadoResponsable.Text != ""))
            {
                if (sDescripcion == "")
                    scn = "El Responsable no existe";
                else
                    txtEmpleado.Text = sDescripcion;
            }
            lblMensajes.Text = scn;
        }

        /// <summary>
        /// Binds the participants filtered by the execution/program key, and shows the grid and the
        /// New button.
        /// </summary>
        private void CargarParticipantes(Decimal dConsecutivo, Decimal dPrograma)
        {
            using (ParticipanteProgramaSaludBD Tabla = new ParticipanteProgramaSaludBD(Motor))
            {
                Tabla.CargarFiltro(dConsecutivo, dPrograma);
                dgParticipanteFlt.DataSource = Tabla.DataSourceFiltro.DefaultView;
                dgParticipanteFlt.DataBind();
                dgParticipanteFlt.Visible = true;
                btnNuevo.Visible = true;
            }
        }

        /// <summary>
        /// The participant is identified by the text of cell 2, its document number, plus the two
        /// hidden-field keys.
        /// </summary>
        private void dgParticipanteFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sDocumento = e.Item.Cells[2].Text;

            using (ParticipanteProgramaSaludBD Tabla = new ParticipanteProgramaSaludBD(Motor))
            {
                Tabla.Borrar(Decimal.Parse(hdCodEjecucionProgramaSalud.Value), Decimal.Parse(hdCodProgramaSalud.Value), sDocumento);
                // Sends the user back to this control in mode "U" with both keys, so the record
                // and the grid reload after the delete.
                RedireccionDesdeCRUD("Default.aspx?IdMenu=SSEJ&IdControl=SS/EjecucionProgramaSaludFltUC&IDMM=SSEJ&Modo=U&CODEJECUCIONPROGRAMASALUD=" + hdCodEjecucionProgramaSalud.Value +
                                    "&CODPROGRAMASALUD=" + hdCodProgramaSalud.Value + "&HGA=C", null, "S", "D", null);
            }
        }

        private void dgParticipanteFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string NumDocParticipante = e.Item.Cells[2].Text;
            String sProgramaSalud, sEjecucionSalud;
            sEjecucionSalud = txtCodEjecucionProgramaSalud.Text;
            sProgramaSalud = ddlCodProgramaSalud.SelectedItem.Value;
            // Stores an edit-mode Navegar with the current path and query before leaving for the
            // participant page.
            Session["Navegar"] = new Navegar(enumModoNavegar.Editar, Request.Url.PathAndQuery);
            // The program and execution numbers go through Decimal.Parse, so both hidden fields
            // must be numeric. The dates are passed exactly as typed.
            Response.Redirect("Default.aspx?IdMenu=SSEJP&IdControl=SS/ParticipanteProgramaSaludUC&IDMM=SSEJ" + "&Modo=U&CodProgramaSalud=" + Decimal.Parse(hdCodProgramaSalud.Value).ToString()
                              + "&CodEjecucionProgramaSalud=" + Decimal.Parse(hdCodEjecucionProgramaSalud.Value).ToString() + "&NumDocParticipante=" + NumDocParticipante + "&FecIni="
                              + txtFechaIni.Text + "&FecFin=" + txtFechaFin.Text );
        }

        private void btnNuevo_Click(object sender, System.EventArgs e)
        {
            // txtCodEjecucionProgramaSalud must already hold a number, which it does only after
            // CargarDatos has loaded a record.
            String sProgramaSalud = ddlCodProgramaSalud.SelectedItem.Value;

            Session["Navegar"] = new Navegar(enumModoNavegar.Insertar);
            Response.Redirect("Default.aspx?IdMenu=SSEJPA&IdControl=SS/ParticipanteProgramaSaludUC&IDMM=SSEJ" + "&Modo=I&CodProgramaSalud=" + Decimal.Parse(sProgramaSalud).ToString()
                              + "&CodEjecucionProgramaSalud=" + Decimal.Parse(txtCodEjecucionProgramaSalud.Text).ToString() + "&FecIni="
                              + txtFechaIni.Text + "&FecFin=" + txtFechaFin.Text);
        }

        private void dgParticipanteFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Only data rows contain cmdEliminar; header, footer and pager rows are skipped.
            if ((e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item) || (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem))
            {
                System.Web.UI.WebControls.LinkButton objEliminar = (System.Web.UI.WebControls.LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                // Attaches a client-side confirmation to each row's delete link.
                objEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        #endregion

        #region Funciones

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the whole execution record, but only when both hidden keys are non-empty.
        /// Otherwise it does nothing and shows no message.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                if (!hdCodEjecucionProgramaSalud.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdCodProgramaSalud.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (EjecucionProgramaSaludBD Tabla = new EjecucionProgramaSaludBD(Motor))
                    {
                        Tabla.Borrar(Decimal.Parse(hdCodEjecucionProgramaSalud.Value), Decimal.Parse(hdCodProgramaSalud.Value));
                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                }
            }
            catch (Exception exc)
            {
                UtilHG.EventoCatch(exc);
                lblMensajes.Text = exc.Message;
            }
        }

        #endregion
    }
}
