/*
 * An ASP.NET user control that registers people in a subprogram of a program, either one person at
 * a time or in bulk from a saved query, and that also edits and deletes those registrations.
 * InscripcionUC_Init builds the Motor from the session certificate, and every database helper here
 * is created on that Motor, so it must run before Page_Load and the event handlers. Page_Load
 * reads the Modo and OPCIONES request parameters on every request, fills the dropdowns on the
 * first load, and in mode U loads the existing record by the key in the query string.
 * btnAceptar_Click validates the form and then inserts or updates, while the dropdown and text-box
 * handlers keep dependent fields in step during postbacks. Each handler catches its own errors,
 * logs them through UtilHG.EventoCatch and, in most cases, shows the message in lblMensajes.
 */
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using System.Collections.Generic;
using System.Globalization;
using EvbeLio.BS.BD;
using System.Data;
namespace EvbeLio.BS.Web
{
    /// <summary>
    /// Edit form for one registration record, whose key is program code, subprogram code and the
    /// registrant's document number. The field values are rebuilt from the request on each round
    /// trip and are not kept in view state.
    /// </summary>
    public class InscripcionUC : IUserControl
    {
        /// <summary>
        /// Work mode taken from the Modo request parameter: "I" inserts and "U" loads and updates.
        /// Any other value makes btnAceptar_Click throw.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Raw OPCIONES request parameter, or an empty string when it is absent or blank. When
        /// non-empty it is parsed as an integer bit mask and tested against INSCRIBE and
        /// INIC_FINALIZA.
        /// </summary>
        private string sOpciones;
        /// <summary>
        /// Database engine created in InscripcionUC_Init from the session certificate. It is shared
        /// by every BD and LsSel helper the control creates.
        /// </summary>
        private Motor Motor;
        protected Label lblMensajes;
        protected Button btnAceptar;
        protected DropDownList ddlCodPrograma;
        protected DropDownList ddlCodSubPrograma;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected DropDownList ddlCodConvenio;
        protected TextBox txtEmpleado;
        /// <summary>
        /// Looks up an employee's display name from an employee code. An empty result is treated as
        /// "employee not found".
        /// </summary>
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        protected TextBox txtObs;
        protected DropDownList ddlTipoDoc;
        protected TextBox txtNumDocInscripcion;
        protected TextBox txtNombreInscrito;
        protected DropDownList ddlRelacion;
        protected TextBox txtFechaInscripcion;
        protected TextBox txtValorEmpleado;
        protected Label lblTipoInscripcion;
        protected DropDownList ddlResultado;
        protected Label lblConsultas;
        protected ListBox lstConsultas;
        protected Label lblEmpleado;
        protected Label lblRelacion;
        protected Label lblTipoDocumento;
        protected Label lblNumDocumento;
        protected Label lblParticipante;
        protected DropDownList ddlTipoInscripcion;
        protected Panel PnlEmpleado;
        /// <summary>
        /// Bit mask for the registration permission: Guardar is enabled when bit 1 of the options
        /// is set.
        /// </summary>
        const int INSCRIBE = 1;
        /// <summary>
        /// Mask with bits 1 and 2 set (value 3). A record counts as locked only when both bits are
        /// present, so options 2 or 1 alone do not lock it.
        /// </summary>
        const int INIC_FINALIZA = 3;

        #region Sobrecarga Config.
        /// <summary>
        /// Enables the toolbar buttons from the option bits. For example, "1" gives Guardar, Editar
        /// and Eliminar all true; "3" keeps Guardar but disables Editar and Eliminar; "2" disables
        /// Guardar only. Buscar is always enabled.
        /// </summary>
        public override void Configuracion()
        {
            // sOpciones is filled in Page_Load. If it is still null or blank when this runs, all
            // four buttons are enabled by the else branch.
            if (!string.IsNullOrWhiteSpace(this.sOpciones))
            {
                // int.Parse throws on a non-numeric OPCIONES value, and nothing here catches it.
                var iOpciones = int.Parse(this.sOpciones);
                bool Buscar = true;
                // Editar and Eliminar use the same test, so a locked record loses both at once.
                bool Editar = ((iOpciones & INIC_FINALIZA) != INIC_FINALIZA);
                bool Eliminar = ((iOpciones & INIC_FINALIZA) != INIC_FINALIZA);
                bool Guardar = ((iOpciones & INSCRIBE) == INSCRIBE);
                this.ConfigurarBotones(Guardar, Editar, Buscar, Eliminar);
            }
            else
                this.ConfigurarBotones(true, true, true, true);
        }
        #endregion
        #region Sobrecarga Eliminar
        /// <summary>
        /// Deletes the record named by the CODPROGRAMA, CODSUBPROGRAMA and NUMDOCINSCRITO request
        /// parameters, unless the option bits mark it as locked.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Same lock test as in Configuracion, so a locked record is refused here even if the
            // delete button could still be clicked.
            if (!string.IsNullOrWhiteSpace(sOpciones) && (int.Parse(sOpciones) & INIC_FINALIZA) == INIC_FINALIZA)
                MostrarMensajes("Este Registro no se puede Editar, El Estado de la Actividad no lo permite", ExcepcionTipo.Error);
            else
            {
                // A missing or non-numeric key parameter makes decimal.Parse throw inside this
                // try, so it ends up as a message in lblMensajes and no delete call is made.
                try
                {
                    using (InscripcionBD oInscripcionBD = new InscripcionBD(this.Motor))
                    {
                        oInscripcionBD.Borrar(decimal.Parse(this.Page.Request.Params["CODPROGRAMA"]), decimal.Parse(this.Page.Request.Params["CODSUBPROGRAMA"]), this.Page.Request.Params["NUMDOCINSCRITO"]);
                        // The redirect runs only after Borrar returns without throwing. A failed
                        // delete therefore stays on the page and shows the error.
                        RedireccionDesdeCRUD(null, null, "S", "D");                       
                    }
                }
                catch (Exception ex)
                {
                    // Logs the error first, then shows only the message text to the user.
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    this.lblMensajes.Text = ex.Message;
                }
            }
        }
        #endregion

        #region Sobrecarga Page_Load
        /// <summary>
        /// Runs on every request, including postbacks. Only the dropdown loading and the
        /// mode-specific setup are limited to the first load.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            #region Modo,Opciones
            // Modo and OPCIONES are read again on each request, because the fields are not
            // persisted between postbacks and handlers such as btnAceptar_Click depend on sModo.
            this.sModo = Page.Request.Params["Modo"];
            this.sOpciones = !string.IsNullOrWhiteSpace(this.Page.Request.Params["OPCIONES"])
                ? this.Page.Request.Params["OPCIONES"]
                : string.Empty;
            #endregion
            // The search script and the employee-search button's client onclick are registered on
            // every request, because registered startup scripts and added attributes do not carry
            // over to the next response.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The client search writes the chosen code and name into txtCodEmpleado and
            // txtEmpleado by their client IDs, which then feeds txtCodEmpleado_TextChanged on
            // postback.
            this.btnCodEmpleado.Attributes.Add("onclick", BuscarBSJs.BuscarEmpleado_VIPPIlConPostBackIl("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
            if (!Page.IsPostBack)
            {
                // On the first load each dropdown is filled from its LsSel list: CargarDatos
                // queries, then DataSource, text field and value field are copied before DataBind.
                ProgramaLsSel oProgramaLsSel = new ProgramaLsSel(this.Motor, false);
                oProgramaLsSel.CargarDatos();
                ddlCodPrograma.DataSource = oProgramaLsSel.DataSource;
                ddlCodPrograma.DataTextField = oProgramaLsSel.DataTextField;
                ddlCodPrograma.DataValueField = oProgramaLsSel.DataValueField;
                ddlCodPrograma.DataBind();
                ConvenioLsSel oConvenioLsSel = new ConvenioLsSel(this.Motor, false);
                oConvenioLsSel.CargarDatos();
                // Adds a "(Ninguno)" entry with a DBNull value, so a registration can be saved
                // without an agreement. btnAceptar_Click sends DBNull when the selected agreement
                // value is empty.
                oConvenioLsSel.AgregarItem(DBNull.Value, "(Ninguno)", 0);
                ddlCodConvenio.DataSource = oConvenioLsSel.DataSource;
                ddlCodConvenio.DataTextField = oConvenioLsSel.DataTextField;
                ddlCodConvenio.DataValueField = oConvenioLsSel.DataValueField;
                ddlCodConvenio.DataBind();

                TipoDocumentoLsSel oTipoDocumentoLsSel = new TipoDocumentoLsSel(this.Motor, false);
                oTipoDocumentoLsSel.CargarDatos();
                ddlTipoDoc.DataSource = oTipoDocumentoLsSel.DataSource;
                ddlTipoDoc.DataTextField = oTipoDocumentoLsSel.DataTextField;
                ddlTipoDoc.DataValueField = oTipoDocumentoLsSel.DataValueField;
                ddlTipoDoc.DataBind();

                // The subprogram list starts unfiltered. It is narrowed only when
                // ddlCodPrograma_SelectedIndexChanged fires.
                SubProgramaLsSel oSubProgramaLsSel = new SubProgramaLsSel(this.Motor, false);
                oSubProgramaLsSel.CargarDatos();
                ddlCodSubPrograma.DataSource = oSubProgramaLsSel.DataSource;
                ddlCodSubPrograma.DataTextField = oSubProgramaLsSel.DataTextField;
                ddlCodSubPrograma.DataValueField = oSubProgramaLsSel.DataValueField;
                ddlCodSubPrograma.DataBind();

                ResultadoLsSel oResultadoLsSel = new ResultadoLsSel(this.Motor, false);
                oResultadoLsSel.CargarDatos();
                ddlResultado.DataSource = oResultadoLsSel.DataSource;
                ddlResultado.DataTextField = oResultadoLsSel.DataTextField;
                ddlResultado.DataValueField = oResultadoLsSel.DataValueField;
                ddlResultado.DataBind();

                // Removes the item with value "M" on the first load, so that type is not offered
                // in the registration-type dropdown.
                this.ddlTipoInscripcion.Items.Remove(this.ddlTipoInscripcion.Items.FindByValue("M"));

                // In update mode the record key comes from the query string. A missing key
                // parameter throws here, outside any try in Page_Load.
                if (sModo == "U")  //Hace cuenta con el modo para trabajar
                {
                    this.CargarDatos(decimal.Parse(this.Page.Request.Params["CODPROGRAMA"]), decimal.Parse(this.Page.Request.Params["CODSUBPROGRAMA"]), this.Page.Request.Params["NUMDOCINSCRITO"].ToString());
                    // The record is still loaded when locked, so it can be viewed. Only a message
                    // is shown, and Configuracion has already disabled editing.
                    if (!string.IsNullOrWhiteSpace(sOpciones) && (int.Parse(sOpciones) & INIC_FINALIZA) == INIC_FINALIZA)
                        MostrarMensajes("Este Registro no se puede Editar, El Estado del Programa no lo permite", ExcepcionTipo.Error);
                }
                else if (sModo == "I")
                {
                    // Only insert mode shows the registration-type selector. In update mode the
                    // default type's fields stay as laid out in the markup.
                    lblTipoInscripcion.Visible = true;
                    ddlTipoInscripcion.Visible = true;
                }
            }
        }
        #endregion
        #region CargarDatos
        /// <summary>
        /// Loads one registration by its full key and copies it into the form. Anything other than
        /// exactly one row raises an error, which is caught and shown in lblMensajes.
        /// </summary>
        private void CargarDatos(decimal dPrograma, decimal dSubPrograma, string sDocumento)
        {
            try
            {
                using (InscripcionBD oInscripcionBD = new InscripcionBD(this.Motor))
                {
                    oInscripcionBD.Seleccionar(dPrograma, dSubPrograma, sDocumento);
                    var dt = (InscripcionDs.Inscripcion_TBSDataTable)oInscripcionBD.DataSource;
                    // Zero rows (record gone) and several rows (key not unique) are both refused,
                    // so the form never shows a partial or ambiguous record.
                    if (dt.Rows.Count == 1)
                    {
                        InscripcionDs.Inscripcion_TBSRow dr = (InscripcionDs.Inscripcion_TBSRow)dt.Rows[0];
                        txtNumDocInscripcion.Text = dr.NumDocInscrito ?? "";
                        // FindByValue returns null when the stored value is not in the list, and
                        // IndexOf(null) gives -1, so the dropdown is left with no matched
                        // selection instead of throwing.
                        this.ddlTipoDoc.SelectedIndex = this.ddlTipoDoc.Items.IndexOf(ddlTipoDoc.Items.FindByValue(dr.TipoDoc.ToString()));
                        txtNombreInscrito.Text = dr.NombreInscrito ?? "";
                        txtCodEmpleado.Text = dr.CodEmpleado.ToString();
                        // The employee name is looked up again rather than stored in the row, so
                        // it reflects the current employee data.
                        txtEmpleado.Text = this.bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        this.ddlRelacion.SelectedIndex = this.ddlRelacion.Items.IndexOf(ddlRelacion.Items.FindByValue(dr.Relacion.ToString()));
                        this.txtFechaInscripcion.Text = dr.FechaInscripcion.ToShortDateString();
                        // Program and subprogram come from the request, not from the row.
                        // Request.Params lookups ignore case, so "CodPrograma" matches
                        // "CODPROGRAMA".
                        this.ddlCodPrograma.SelectedIndex = this.ddlCodPrograma.Items.IndexOf(ddlCodPrograma.Items.FindByValue(decimal.Parse(this.Page.Request.Params["CodPrograma"]).ToString()));
                        this.ddlCodSubPrograma.SelectedIndex = this.ddlCodSubPrograma.Items.IndexOf(ddlCodSubPrograma.Items.FindByValue(decimal.Parse(this.Page.Request.Params["CodSubPrograma"]).ToString()));
                        this.ddlResultado.SelectedIndex = this.ddlResultado.Items.IndexOf(ddlResultado.Items.FindByValue(dr.CodResultado.ToString()));
                        // Nullable columns are checked with their Is…Null methods before being
                        // read, because the typed-row accessors throw on DBNull.
                        if (!dr.IsValorEmpleadoNull()) this.txtValorEmpleado.Text = dr.ValorEmpleado.ToString();
                        if (!dr.IsCodConvenioNull()) this.ddlCodConvenio.SelectedIndex = this.ddlCodConvenio.Items.IndexOf(ddlCodConvenio.Items.FindByValue(dr.CodConvenio.ToString()));
                        if (!dr.IsObsNull()) this.txtObs.Text = dr.Obs ?? "";
                        // The document number is part of the key, so it is locked in edit mode.
                        // btnAceptar_Click passes it unchanged to Actualizar as the record to
                        // update.
                        txtNumDocInscripcion.Enabled = false;
                        txtNumDocInscripcion.Attributes.Add("class", "form-control");
                    }
                    else
                    {
                        throw new ApplicationException("No se puede editar. Registros leidos=" + dt.Rows.Count.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region Click                
        #region bntAceptar        
        /// <summary>
        /// Validates the form and then, depending on sModo, inserts one registration, bulk-inserts
        /// from a saved query, or updates. Any failed check throws an ApplicationException whose
        /// message ends up in lblMensajes, and nothing is written.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {                
                string FechaFinSubPrograma;
                // These three optional values default to DBNull and are replaced only when the
                // user filled them in.
                object dValor = DBNull.Value;
                object dCodConvenio = DBNull.Value;
                object dObs = DBNull.Value;
                // The first InscripcionBD is used only for the checks and is disposed before the
                // write phase opens a new one.
                using (InscripcionBD oInscripcionBD = new InscripcionBD(this.Motor))
                {
                    if (ddlCodPrograma.Items.Count == 0)
                        throw new ApplicationException("Debe escoger un Programa");
                    if (ddlCodSubPrograma.Items.Count == 0)
                        throw new ApplicationException("Debe escoger un SubPrograma");
                    // ControlInscribe runs before the date and value checks, so a subprogram whose
                    // state forbids registrations is reported first.
                    if (!oInscripcionBD.ControlInscribe(decimal.Parse(this.ddlCodPrograma.SelectedValue), decimal.Parse(this.ddlCodSubPrograma.SelectedValue)))
                        throw new ApplicationException("El Estado del SubPrograma no permite Inscripciones");
                    if (!Validar.EsFecha(this.txtFechaInscripcion.Text))
                        throw new ApplicationException("La Fecha de Inscripción no es válida");
                    if (!Validar.EsNumero(this.txtValorEmpleado.Text))
                        throw new ApplicationException("El Valor por Empleado no es Valido");
                    // Person fields are required only for single registration ("I"). For type "M",
                    // only a query selection is checked.
                    if (this.ddlTipoInscripcion.SelectedValue=="I")
                    {
                        if(txtNumDocInscripcion.Text=="")
                            throw new ApplicationException("Debe ingresar el número de documento del Inscrito");
                        if(ddlTipoDoc.Items.Count==0)
                            throw new ApplicationException("Debe escoger un tipo de documento");
                        if(txtNombreInscrito.Text=="")
                            throw new ApplicationException("Debe ingresar el nombre del Inscrito");
                        if(txtCodEmpleado.Text=="" || !Validar.EsNumero(txtCodEmpleado.Text))
                            throw new ApplicationException("El Código del Empleado no es válido");
                        // txtEmpleado is filled only when the employee lookup succeeded, so an
                        // empty name beside a code means the code was not found.
                        if (this.txtCodEmpleado.Text != "" && this.txtEmpleado.Text == "")
                            throw new ApplicationException("El Empleado no esta registrado");
                        if(ddlRelacion.Items.Count==0)
                            throw new ApplicationException("Debe incicar una relación entre el Inscrito y el Empleado");
                    }
                    else if(this.ddlTipoInscripcion.SelectedValue=="M")
                    {
                        if (this.lstConsultas.SelectedValue == "" || lstConsultas.Items.Count==0) 
                            throw new ApplicationException("Seleccione una Consulta");
                    }
                }
                using (SubProgramaBD oBD = new SubProgramaBD(this.Motor))
                {
                    // The subprogram's end date comes back as a string and is parsed below with
                    // DateTime.Parse in the current culture. The registration date goes through
                    // Fecha.ParseFecha.
                    FechaFinSubPrograma = oBD.ObtenerFechaFinSubPrograma(decimal.Parse(ddlCodSubPrograma.SelectedValue));
                }
                // A registration dated after the subprogram's end date is refused. For example, an
                // end date of 30/06 and a registration date of 01/07 throw; a date equal to the
                // end date passes.
                if(Fecha.ParseFecha(this.txtFechaInscripcion.Text) > DateTime.Parse(FechaFinSubPrograma))
                    throw new ApplicationException("Fecha de inscripcion no puede ser mayor a la fecha final del SubPrograma");
                using (InscripcionBD oInscripcionBD = new InscripcionBD(this.Motor))
                {
                    // The "(Ninguno)" agreement has an empty value, so dCodConvenio stays DBNull
                    // for it.
                    if (this.ddlCodConvenio.SelectedItem.Value != "") dCodConvenio = ddlCodConvenio.SelectedItem.Value;
                    if (this.txtValorEmpleado.Text != "") dValor = decimal.Parse(this.txtValorEmpleado.Text);
                    if (this.txtObs.Text != "") dObs = this.txtObs.Text;
                    if (sModo == "I")  //Hace cuenta con el modo para trabajar
                    {                        
                        // ControlEstadoPrograma gates every insert in mode I. Note that here the
                        // codes are parsed with int.Parse, while the other calls use
                        // decimal.Parse.
                        if (oInscripcionBD.ControlEstadoPrograma(int.Parse(ddlCodPrograma.SelectedValue), int.Parse(ddlCodSubPrograma.SelectedValue)))
                        {
                            if (this.ddlTipoInscripcion.SelectedValue=="I")
                            {
                                // Seat availability is checked just before a single insert. A full
                                // subprogram throws instead of inserting.
                                if (oInscripcionBD.ControlCupo(decimal.Parse(this.ddlCodPrograma.SelectedValue), decimal.Parse(this.ddlCodSubPrograma.SelectedValue)))
                                {
                                    oInscripcionBD.Insertar(decimal.Parse(ddlCodPrograma.SelectedItem.Value),
                                        decimal.Parse(ddlCodSubPrograma.SelectedItem.Value),
                                        txtNumDocInscripcion.Text, dCodConvenio, decimal.Parse(ddlTipoDoc.SelectedItem.Value),
                                        decimal.Parse(txtCodEmpleado.Text), ddlRelacion.SelectedItem.Value.ToString(),
                                        Fecha.ParseFecha(txtFechaInscripcion.Text), txtNombreInscrito.Text, this.ddlResultado.SelectedValue,                                                 
                                        dValor, dObs);
                                    // Redirects back to the subprogram registration list in insert
                                    // mode after a successful single insert.
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=BSFOPR&IdControl=BS/InscripcionSubProgramaFltUC&IDMM=BSFOPRIP&Modo=I");
                                }
                                else
                                {
                                    throw new ApplicationException("Se esta superando el cupo establecido para este SubPrograma");
                                }
                            }
                            else 
                            {
                                // Bulk registration: the selected saved query is run for its
                                // CodEmpleado column, and each returned code is registered as its
                                // own participant.
                                using (EVROLIN.HG.Proceso.GestorConsultaPrc oGestor = new EVROLIN.HG.Proceso.GestorConsultaPrc(Motor))
                                {
                                    decimal dConsInscritos=0;
                                    oGestor.CargarCodigoConsulta(lstConsultas.SelectedValue, "CodEmpleado");
                                    DataTable Codigos = oGestor.bdGestorConsulta.dsDatos.Tables["CodigoConsulta"];
                                    // Each code is inserted only when ControlInscrito returns true
                                    // for it. Codes where it returns false are skipped silently
                                    // and not counted.
                                    foreach (DataRow dAux in Codigos.Rows)
                                    {
                                        // The code does triple duty: it is the document number,
                                        // the employee code and the key for the participant's name
                                        // and document-type lookups. The relation is fixed as "E".
                                        decimal codDato = decimal.Parse(dAux.ItemArray[0].ToString());
                                        string NomConsulta = oInscripcionBD.NombreParticipante(dAux.ItemArray[0].ToString()); 
                                        if (oInscripcionBD.ControlInscrito(ddlCodPrograma.SelectedItem.Value,ddlCodSubPrograma.SelectedItem.Value,codDato.ToString()))
                                        {
                                            // Seats are re-checked before every insert, because
                                            // each insert uses one. At the first refusal the loop
                                            // stops and the remaining codes are not attempted.
                                            if (oInscripcionBD.ControlCupo(decimal.Parse(this.ddlCodPrograma.SelectedValue), decimal.Parse(this.ddlCodSubPrograma.SelectedValue)))
                                            {
                                                oInscripcionBD.Insertar(decimal.Parse(ddlCodPrograma.SelectedItem.Value),
                                                    decimal.Parse(ddlCodSubPrograma.SelectedItem.Value),
                                                    codDato.ToString(), dCodConvenio, oInscripcionBD.TipoDocParticipante(codDato.ToString()),
                                                    codDato, "E",
                                                    Fecha.ParseFecha(txtFechaInscripcion.Text), NomConsulta, this.ddlResultado.SelectedValue,
                                                    dValor, dObs);
                                                // Counts only successful inserts. For example, if
                                                // the query returns 10 codes, 2 are skipped by
                                                // ControlInscrito and seats run out after 5 inserts,
                                                // the message reads "Se Inscribieron 5 de 10".
                                                dConsInscritos++;
                                            }
                                            else
                                            {
                                                MostrarMensajes("Se Excedio el Limite del Cupo", ExcepcionTipo.Error);
                                                break;
                                            }
                                        }
                                    }
                                    string sControlCupo = "Default.aspx?IdMenu=BSFOPR&IdControl=BS/InscripcionSubProgramaFltUC&IDMM=BSFOPRIP&Modo=I";
                                    string sModoCRUD = sModo;
                                    // The total in the message is the full row count of the query
                                    // result, so skipped and unattempted codes are included in the
                                    // denominator.
                                    RedireccionDesdeCRUD(sControlCupo, "Se Inscribieron " + dConsInscritos.ToString() + " de " + oGestor.bdGestorConsulta.dsDatos.Tables["CodigoConsulta"].Rows.Count.ToString() + " Registros en la Consulta", "S", sModoCRUD);
                                }
                            }
                        }
                        else
                            throw new ApplicationException("El programa esta finalizado");
                    }
                    else if (sModo == "U")
                    {
                        // The update uses the same argument order as the single insert. The record
                        // is matched by program, subprogram and the locked document number.
                        oInscripcionBD.Actualizar(decimal.Parse(ddlCodPrograma.SelectedItem.Value),
                            decimal.Parse(ddlCodSubPrograma.SelectedItem.Value),
                            txtNumDocInscripcion.Text, dCodConvenio, decimal.Parse(ddlTipoDoc.SelectedItem.Value),
                            decimal.Parse(txtCodEmpleado.Text), ddlRelacion.SelectedItem.Value.ToString(),
                            Fecha.ParseFecha(txtFechaInscripcion.Text), txtNombreInscrito.Text, this.ddlResultado.SelectedValue,
                            dValor, dObs);
                        RedireccionDesdeCRUD("Default.aspx?IdMenu=BSFOPR&IdControl=BS/InscripcionSubProgramaFltUC&IDMM=BSFOPRIP&Modo=I");
                    }
                    else
                        throw new ApplicationException("Falta parametro Modo. Consulte con su proveedor del programa");
                }
            }
            catch (Exception ex)
            {
                // Validation messages and database errors both end here and are shown the same
                // way.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }
        #endregion
        #region txtCodEmpleado_TextChanged
        /// <summary>
        /// Runs on postback when the employee code changes. It clears and refills the employee
        /// name, and shows a message when the code is blank, non-numeric or unknown.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string Aux="";
            // The lookup is made only for a non-blank numeric code, so Aux stays empty otherwise.
            if(txtCodEmpleado.Text!="" && Validar.EsNumero(txtCodEmpleado.Text))
                Aux = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
            this.lblMensajes.Text = "";
            // The name is cleared first, so a stale name never stays beside a new code.
            this.txtEmpleado.Text = "";
            string Error = "";
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                Error = "El Código del Empleado no es válido";
            if (Error == "" && txtCodEmpleado.Text!="")
            {
                // An empty lookup result means no employee has that code.
                if (Aux == "")
                {
                    Error = "El Empleado no existe";
                    if (this.txtCodEmpleado.Text == "" && this.txtEmpleado.Text == "")
                    {
                        this.txtEmpleado.Text = "";
                        txtCodEmpleado.Text = "";
                    }
                }
                else
                {
                    this.txtEmpleado.Text = Aux;
                    // When the selected relation is "Empleado", the employee is registering
                    // themself, so the name and document number are copied from the employee and
                    // the document type is looked up.
                    if (this.ddlRelacion.SelectedItem.Text == "Empleado")
                    {
                        txtNombreInscrito.Text = Aux;
                        txtNumDocInscripcion.Text = this.txtCodEmpleado.Text;                        
                        BuscaTipoDocumento();
                    }
                }
            }
            // An empty Error clears any earlier message.
            this.lblMensajes.Text = Error;
        }
        /// <summary>
        /// Selects the document type stored for the participant whose code is in txtCodEmpleado. It
        /// matches the dropdown by display text, not by value.
        /// </summary>
        public void BuscaTipoDocumento()
        {
            try
            {
                decimal dTipo;
                string sTipo = "";
                using (ParticipanteBD oParticipanteBD = new ParticipanteBD(this.Motor))
                {
                    // A returned type code of 0 is treated as "no type stored", and then the
                    // dropdown is left unchanged.
                    dTipo = oParticipanteBD.GetCodTipoDocumentoParticipante(decimal.Parse(txtCodEmpleado.Text));
                    if (dTipo != 0)
                    {
                        sTipo = oParticipanteBD.GetTipoDocumento(dTipo);
                    }
                }
                if (sTipo != "")
                {
                    // If the type name is not among the dropdown's texts, IndexOf(null) gives -1.
                    ddlTipoDoc.SelectedIndex = this.ddlTipoDoc.Items.IndexOf(ddlTipoDoc.Items.FindByText(sTipo));
                }
            }
            catch (Exception ex)
            {
                // Errors, including a non-numeric code, are only logged here and not shown, so the
                // user just sees no document type selected.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
            }
        }
        #endregion
        private void ddlCodPrograma_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (this.ddlCodPrograma.SelectedItem.Text != "(todo)")
                {
                    SubProgramaLsSel oSubProgramaLsSel = new SubProgramaLsSel(this.Motor, false);
                    decimal dCodPrograma;
                    // If the value does not parse, dCodPrograma stays 0 and the filter becomes
                    // "CodPrograma=0".
                    decimal.TryParse(this.ddlCodPrograma.SelectedValue, out dCodPrograma);
                    // Formats with the invariant culture, so a decimal separator never comes out
                    // as a comma inside the filter text.
                    oSubProgramaLsSel.Condicion = "CodPrograma=" + dCodPrograma.ToString(CultureInfo.InvariantCulture);
                    oSubProgramaLsSel.CargarDatos();
                    ddlCodSubPrograma.DataSource = oSubProgramaLsSel.DataSource;
                    ddlCodSubPrograma.DataTextField = oSubProgramaLsSel.DataTextField;
                    ddlCodSubPrograma.DataValueField = oSubProgramaLsSel.DataValueField;
                    ddlCodSubPrograma.DataBind();
                }
                else
                {
                    SubProgramaLsSel oSubProgramaLsSel = new SubProgramaLsSel(this.Motor, false);
                    oSubProgramaLsSel.CargarDatos();
                    ddlCodSubPrograma.DataSource = oSubProgramaLsSel.DataSource;
                    ddlCodSubPrograma.DataTextField = oSubProgramaLsSel.DataTextField;
                    ddlCodSubPrograma.DataValueField = oSubProgramaLsSel.DataValueField;
                    ddlCodSubPrograma.DataBind();
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }        
        /// <summary>
        /// Switches the form between single registration ("I"), which shows the person fields, and
        /// bulk registration ("M"), which hides them and lists the saved queries.
        /// </summary>
        private void ddlTipoInscripcion_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.lblMensajes.Text = "";            
            if (ddlTipoInscripcion.SelectedValue == "M")
            {
                lblConsultas.Visible = true;
                lstConsultas.Visible = true;
                lblEmpleado.Visible = false; lblRelacion.Visible = false;
                lblTipoDocumento.Visible = false; lblNumDocumento.Visible = false;
                lblParticipante.Visible = false;
                txtCodEmpleado.Visible = false; btnCodEmpleado.Visible = false; txtEmpleado.Visible = false;
                ddlRelacion.Visible = false; ddlTipoDoc.Visible = false;
                txtNumDocInscripcion.Visible = false; txtNombreInscrito.Visible = false;                
                this.PnlEmpleado.Visible = false;
                try
                {
                    // The query list is loaded only when "M" is chosen, and it is reloaded each
                    // time the type switches to "M".
                    using (ListaConsultasLsSel cConsultas = new ListaConsultasLsSel(Motor))
                    {
                        cConsultas.CargarDatos();
                        lstConsultas.DataSource = cConsultas.DataSource;
                        lstConsultas.DataTextField = cConsultas.DataTextField;
                        lstConsultas.DataValueField = cConsultas.DataValueField;
                        lstConsultas.DataBind();
                    }
                }
                catch (Exception ex)
                {
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    this.lblMensajes.Text = ex.Message;
                }
            }
            else if (ddlTipoInscripcion.SelectedValue == "I")
            {
                lblEmpleado.Visible = true; lblRelacion.Visible = true;
                lblTipoDocumento.Visible = true; lblTipoDocumento.Visible = true; lblNumDocumento.Visible = true;
                lblParticipante.Visible = true;
                txtCodEmpleado.Visible = true; btnCodEmpleado.Visible = true; txtEmpleado.Visible = true;
                ddlRelacion.Visible = true; ddlTipoDoc.Visible = true;
                txtNumDocInscripcion.Visible = true; 
                txtNumDocInscripcion.Attributes.Add("class", "form-control");
                txtNombreInscrito.Visible = true;
                lblConsultas.Visible = false;
                lstConsultas.Visible = false;
                PnlEmpleado.Visible = true;
            }
        }        
        /// <summary>
        /// Warns as soon as a subprogram is picked whose seats are exhausted. It only shows a
        /// message and does not change the selection.
        /// </summary>
        private void ddlCodSubPrograma_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                using (InscripcionBD oInscripcionBD = new InscripcionBD(this.Motor))
                {
                    // decimal.Parse throws on an empty program or subprogram value, and that error
                    // is shown the same way.
                    if (!oInscripcionBD.ControlCupo(decimal.Parse(this.ddlCodPrograma.SelectedValue), decimal.Parse(this.ddlCodSubPrograma.SelectedValue)))
                    {
                        throw new ApplicationException("El cupo del Subprograma se ha excedido");
                    }
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// When the relation is "Empleado", the registrant is the employee, so the name and
        /// document number mirror the employee fields. Any other relation clears them for manual
        /// entry.
        /// </summary>
        private void ddlRelacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlRelacion.SelectedItem.Text == "Empleado")
            {
                txtNombreInscrito.Text = txtEmpleado.Text;
                txtNumDocInscripcion.Text = txtCodEmpleado.Text;
                // The CSS class is set again on each change because added attributes are not
                // carried between responses.
                txtNumDocInscripcion.Attributes.Add("class", "form-control");
                BuscaTipoDocumento();
            }
            else
            {
                txtNombreInscrito.Text = "";
                txtNumDocInscripcion.Text = "";
                txtNumDocInscripcion.Attributes.Add("class", "form-control");
            }
        }
        #endregion
        #region Initialice Component
        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Init handler that creates Motor is
        /// attached in time to fire. Without this order, Motor would be null in Page_Load.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
        }              
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ddlCodPrograma.SelectedIndexChanged += new System.EventHandler(this.ddlCodPrograma_SelectedIndexChanged);
            this.ddlCodSubPrograma.SelectedIndexChanged += new System.EventHandler(this.ddlCodSubPrograma_SelectedIndexChanged);
            this.ddlTipoInscripcion.SelectedIndexChanged += new System.EventHandler(this.ddlTipoInscripcion_SelectedIndexChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlRelacion.SelectedIndexChanged += new System.EventHandler(this.ddlRelacion_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.InscripcionUC_Init);
        }
        #endregion

        /// <summary>
        /// Creates the Motor from the "Certificado" session entry, and then the employee lookup on
        /// that same Motor. A missing session entry leaves a null certificate for the Motor
        /// constructor.
        /// </summary>
        private void InscripcionUC_Init(object sender, System.EventArgs e)
        {
            this.Motor = new Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
            this.bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(this.Motor);
        }
    }
}
