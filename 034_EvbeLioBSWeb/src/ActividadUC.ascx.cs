/*
 * Runs an edit form for one activity record inside a host page, which supplies the Modo,
 * CODACTIVIDAD and OPCIONES request parameters. The Init handler builds a Motor from the session
 * certificate, and every later handler uses it for data access. Page_Load sets the field labels
 * and binds the state list on first load; in mode "U" it also fills the fields through CargarDatos
 * and shows the file panel. Text-changed handlers look up descriptions for typed codes,
 * btnAceptar_Click validates the form and then inserts or updates, and the file buttons link or
 * unlink files. OPCIONES is read as a bit mask against the constants.
 */
using System;
using System.Collections.Generic;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.BS.Web
{
    public partial class ActividadUC : IUserControl
    {
        /// <summary>
        /// Raw OPCIONES value, or empty when the parameter is absent or blank; Configuracion and
        /// Eliminar parse it as an integer mask.
        /// </summary>
        private string sOpciones;
        /// <summary>
        /// Request mode: "I" inserts, "U" loads and updates. Any other value, including null, makes
        /// btnAceptar_Click report the missing parameter.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Created in ActividadUC_Init on every request and passed to every data or process object
        /// in this control, so it must exist before Page_Load runs.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Resolves an employee code to its description; CargarDatos and
        /// txtCodResponsable_TextChanged both use it.
        /// </summary>
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        /// <summary>
        /// Bit values tested with bitwise AND. FINALIZA equals INSCRIBE plus EDITA, so a FINALIZA
        /// test passes only when both low bits are set: for example 3 or 7 pass, but 1, 2 or 4
        /// fail.
        /// </summary>
        private const int INSCRIBE = 1;
        private const int FINALIZA = 3;
        private const int EDITA = 2;
        /// <summary>
        /// Collects the validation result in btnAceptar_Click. Empty means the save may proceed.
        /// Each failing check overwrites the text, so when several checks fail, only the message
        /// assigned last is shown.
        /// </summary>
        public string sMensaje = "";

        /// <summary>
        /// Runs on every request. It wires the lookup buttons and labels each time, but binds the
        /// state list and loads the record only on the first request.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, postbacks included, because btnAceptar_Click and the other
            // handlers depend on it and fields are not kept between requests.
            sModo = Page.Request.Params["Modo"];
            sOpciones = !string.IsNullOrWhiteSpace(Page.Request.Params["OPCIONES"]) ? Page.Request.Params["OPCIONES"] : string.Empty;

            // Registers the shared lookup script once under the key "Buscar"; the onclick handlers
            // attached below call into it.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Seleccionar empleado con el botón de buscar
            btnCodResponsable.Attributes.Add("onclick", BuscarBSJs.BuscarEmpleado_VIPPIl("", txtCodResponsable.ClientID, txtEmpleado.ClientID));

            // Seleccionar ciudad con el botón de buscar
            btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudad.ClientID, txtCiudad.ClientID));

            // Seleccionar Actividad Tipo con el botón de buscar
            BtnActividad.Attributes.Add("onclick", BuscarJs.BuscarActividadTipoConPostBackIl("", TxtCodActividad1.ClientID, TxtActividad.ClientID));

            // Seleccionar Institucion con el botón de buscar
            btnCodInstitucion.Attributes.Add("onclick", BuscarJs.BuscarInstitucionIl("", txtCodInstitucion.ClientID, txtInstitucion.ClientID));

            // Registers the delete-confirmation script used by the host page's delete action,
            // which ends in Eliminar.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            string sEtiqueta;

            // Label texts come from a lookup keyed by field name, so the wording on screen is
            // defined in data rather than in the markup.
            UtilHGBD UtilHGBD = new UtilHGBD(Motor);

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSCodInstitucion");
            lblInstitucion.Text = sEtiqueta;

            // El label y el textbox del control
            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSCodActividad1");
            lblActividad.Text = sEtiqueta;

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSActividad1");
            lblActividad.Text = sEtiqueta;

            // Label del control DropDownList
            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSEstado");
            lblEstado.Text = sEtiqueta;

            // Label del control DropDownList
            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSModalidad");
            lblModalidad.Text = sEtiqueta;

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSCodCiudad");
            lblCiudad.Text = sEtiqueta;

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSFechaIni");
            lblFechaHoraIni.Text = sEtiqueta;

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSFechaFin");
            lblFechaHoraFin.Text = sEtiqueta;

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSIntensidadHoraria");
            lblIntensidadHoraria.Text = sEtiqueta;

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSCodResponsable");
            lblResponsable.Text = sEtiqueta;

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSActividadLugar");
            lblLugar.Text = sEtiqueta;

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSActividadCupo");
            lblCupo.Text = sEtiqueta;

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSActividadCosto");
            lblCosto.Text = sEtiqueta;

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSCostoProgramado");
            lblCostoProgramado.Text = sEtiqueta;

            sEtiqueta = UtilHGBD.ObtenerEtiqueta("BSObs");
            lblObservaciones.Text = sEtiqueta;

            // Binding only on the first request keeps the posted selection; rebinding on a
            // postback would reset ddlEstado to its first item.
            if (!Page.IsPostBack)
            {
                // Carga del control de estado
                ActividadEstadoLsSel ActividadEstadoLsSel = new ActividadEstadoLsSel(Motor, false);

                // Datos
                ActividadEstadoLsSel.CargarDatos();
                ddlEstado.DataSource = ActividadEstadoLsSel.DataSource;
                ddlEstado.DataTextField = ActividadEstadoLsSel.DataTextField;
                ddlEstado.DataValueField = ActividadEstadoLsSel.DataValueField;
                ddlEstado.DataBind();

                if (sModo == "U")
                {
                    // A missing or non-numeric CODACTIVIDAD throws here, and nothing in Page_Load
                    // catches it. CargarDatos catches only its own errors.
                    CargarDatos(decimal.Parse(Page.Request.Params["CODACTIVIDAD"]));

                    // An empty OPCIONES means no restriction. The mask is 3, so values
                    // such as 3 or 7 show the message and 1 or 2 do not.
                    if (!string.IsNullOrWhiteSpace(sOpciones) && (int.Parse(sOpciones) & (EDITA + INSCRIBE)) == EDITA + INSCRIBE)
                    {
                        MostrarMensajes("Este Registro no se puede Editar, El Estado del Programa no lo permite", ExcepcionTipo.Error);
                    }

                    using (ActividadBD ActividadBD = new ActividadBD(Motor))
                    {
                        // When ControlEquipo returns false, the modality dropdown is locked, so an
                        // update posts the stored modality unchanged.
                        if (!ActividadBD.ControlEquipo(Page.Request.Params["CODACTIVIDAD"].ToString()))
                        {
                            MostrarMensajes("A esta Actividad no se le puede Editar la modalidad, ya tiene equipos Inscritos", ExcepcionTipo.Error);
                            ddlModalidad.Enabled = false;
                        }
                    }

                    // The file panel is shown only in mode "U", because linking files needs an
                    // existing activity key in txtCodActividad.
                    pnlArchivos.Visible = true;
                    CargarArchivosAsignados();
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, which raises Init. Without that order,
        /// ActividadUC_Init would not be subscribed in time, and Motor would still be null in
        /// Page_Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            TxtCodActividad1.TextChanged += new EventHandler(TxtCodActividad1_TextChanged);
            ddlEstado.SelectedIndexChanged += new EventHandler(ddlEstado_SelectedIndexChanged);
            ddlModalidad.SelectedIndexChanged += new EventHandler(ddlModalidad_SelectedIndexChanged);
            txtCodCiudad.TextChanged += new EventHandler(txtCodCiudad_TextChanged);
            txtCodResponsable.TextChanged += new EventHandler(txtCodResponsable_TextChanged);
            btnAceptar.Click += new EventHandler(btnAceptar_Click);
            Load += new EventHandler(Page_Load);
            Init += new EventHandler(ActividadUC_Init);
            txtCodInstitucion.TextChanged += new EventHandler(txtCodInstitucion_TextChanged);
            btnAdicionarArchivo.Click += new EventHandler(btnAdicionarArchivo_Click);
            btnBuscar.Click += new EventHandler(btnBuscar_Click);
            btnEliminarArchivo.Click += new EventHandler(btnEliminarArchivo_Click);
        }

        /// <summary>
        /// Reads the activity by key into a typed table and copies each column to its control.
        /// Exactly one row is expected; any other count leaves the form empty and shows that count.
        /// Parse or lookup errors are logged and their message is shown.
        /// </summary>
        private void CargarDatos(decimal dConsecutivo)
        {
            try
            {
                using (ActividadBD ActividadBD = new ActividadBD(Motor))
                {
                    ActividadBD.Seleccionar(dConsecutivo);
                    ActividadDs.Actividad_TBSDataTable Dt = (ActividadDs.Actividad_TBSDataTable)ActividadBD.DataSource;

                    if (Dt.Rows.Count == 1)
                    {
                        ActividadDs.Actividad_TBSRow Dr = (ActividadDs.Actividad_TBSRow)Dt.Rows[0];

                        TxtCodActividad1.Text = Dr.CodActividadTipo.ToString();
                        // Descriptions are not stored with the row; they are looked up again from
                        // the codes just written. Type and city names therefore reflect the
                        // current catalog.
                        TxtActividad.Text = ActividadBD.ValidaActividadTipo(decimal.Parse(TxtCodActividad1.Text));
                        txtActividad1.Text = Dr.Actividad;
                        txtCodActividad.Text = dConsecutivo.ToString() ?? "";
                        txtCodCiudad.Text = Dr.CodCiudad.ToString();
                        txtCiudad.Text = ActividadBD.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
                        // Código del control DropDownList
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(Dr.CodEstado.ToString()));
                        // Written as short date plus short time so that btnAceptar_Click can read
                        // the value back through Validar.EsFechaHora and Fecha.ParseFechaHora.
                        txtFechaIni.Text = Dr.FechaIni.ToShortDateString() + " " + Dr.FechaIni.ToShortTimeString();
                        txtFechaFin.Text = Dr.FechaFin.ToShortDateString() + " " + Dr.FechaFin.ToShortTimeString();
                        // Código del control DropDownList
                        ddlModalidad.SelectedIndex = ddlModalidad.Items.IndexOf(ddlModalidad.Items.FindByValue(Dr.Modalidad.ToString()));

                        // The hidden fields keep the loaded key, type code and name in the page,
                        // separate from the editable text boxes.
                        hdCodActividad.Value = dConsecutivo.ToString();
                        hdCodActividadTipo.Value = Dr.CodActividadTipo.ToString();
                        hdActividad.Value = Dr.Actividad;

                        // Same rule as ddlModalidad_SelectedIndexChanged: the cupo label gets the
                        // required style unless modality is "L", matching the cupo check in
                        // btnAceptar_Click.
                        if (ddlModalidad.SelectedValue != "L") lblCupo.CssClass = "FormaEtiqueta";
                        else lblCupo.CssClass = "FormaEtiquetaOpcional";

                        // Nullable columns are copied only when present; otherwise the text box
                        // keeps its markup default. The empty-to-DBNull mapping in
                        // btnAceptar_Click turns that back into null on save.
                        if (!Dr.IsCodResponsableNull())
                        {
                            txtCodResponsable.Text = Dr.CodResponsable.ToString();
                            txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodResponsable.Text);
                        }
                        if (!Dr.IsActividadLugarNull()) txtActividadLugar.Text = Dr.ActividadLugar ?? "";
                        if (!Dr.IsActividadCupoNull()) txtActividadCupo.Text = Dr.ActividadCupo.ToString();
                        if (!Dr.IsActividadCostoNull()) txtActividadCosto.Text = Dr.ActividadCosto.ToString();
                        if (!Dr.IsCostoProgramadoNull()) txtCostoProgramado.Text = Dr.CostoProgramado.ToString();
                        if (!Dr.IsObsNull()) txtObs.Text = Dr.Obs ?? "";
                        txtPublicar.Text = Dr.Publicar ?? "";

                        if (!Dr.IsCodInstitucionNull()) txtCodInstitucion.Text = Dr.CodInstitucion.ToString();

                        using (ActividadPrc ActividadPrc = new ActividadPrc(Motor))
                        {
                            // The institution name is looked up only for a non-empty numeric code,
                            // which avoids a decimal.Parse failure on bad stored data.
                            if (txtCodInstitucion.Text != "" && Validar.EsNumero(txtCodInstitucion.Text))
                                txtInstitucion.Text = ActividadPrc.ValidaInstitucion(decimal.Parse(txtCodInstitucion.Text));
                        }

                        if (!Dr.IsIntensidadHorariaNull()) txtIntensidadHoraria.Text = Dr.IntensidadHoraria.ToString();

                        CargarArchivosAsignados();
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + Dt.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Subscribed in InitializeComponent. It rebuilds Motor from the session certificate on
        /// every request, so all data access runs under the current session's credentials.
        /// </summary>
        private void ActividadUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        /// <summary>
        /// Validates in two passes, first the form fields and then the lookups against the
        /// database. If sMensaje is still empty afterwards, it inserts in mode "I" or updates in
        /// mode "U", then redirects.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            object oCodResponsable;
            object oActividadLugar;
            object oActividadCupo;
            object oActividadCosto;
            object oCostoProgramado;
            object oObs;
            object oCodInstitucion;
            object oIntensidadHoraria;
            // The raw date texts are kept so that validation and parsing below read the same
            // strings.
            string sFechaIni = string.Empty;
            string sFechaFin = string.Empty;

            sFechaIni = txtFechaIni.Text;
            sFechaFin = txtFechaFin.Text;

            //  Chequeo de Errores de forma.
            if (TxtCodActividad1.Text == "")
                sMensaje = "Debe escoger un Tipo Programa Actividad";
            else if (!Validar.EsNumero(TxtCodActividad1.Text))
                sMensaje = "No es válido el código del tipo de actividad";
            else if (TxtActividad.Text == "")
                sMensaje = "No es válido el tipo de actividad";
            else if (txtActividad1.Text == "")
                sMensaje = "No es válida la actividad";
            else if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text))
                sMensaje = "El Código de la Ciudad no es válido";
            else if (ddlEstado.Items.Count == 0 || ddlEstado.SelectedValue.Equals("Z"))
                sMensaje = "Debe indicar un Estado";
            else if (!Validar.EsFechaHora(sFechaIni))
                sMensaje = "La Fecha-Hora Inicial no es válida";
            else if (!Validar.EsFechaHora(sFechaFin))
                sMensaje = "La Fecha-Hora Final no es válida";
            else if (Fecha.ParseFechaHora(sFechaFin) < Fecha.ParseFechaHora(sFechaIni))
                sMensaje = "La Fecha-Hora Final no puede ser menor que la Fecha Inicial";
            else if (ddlModalidad.Items.Count == 0)
                sMensaje = "Debe indicar una Modalidad";
            else if (txtActividadCupo.Text == "" && ddlModalidad.SelectedValue != "L")
                sMensaje = "El Cupo es Requerido en esta Modalidad";
            else if (txtActividadCupo.Text != "" && !Validar.EsNumero(txtActividadCupo.Text))
                sMensaje = "El Cupo no es válido";
            else if (txtActividadCosto.Text != "" && !Validar.EsNumero(txtActividadCosto.Text))
                sMensaje = "El Costo no es válido";
            else if (txtCodInstitucion.Text != "" && txtInstitucion.Text == "")
                sMensaje = "La Institución no es válida";
            else if (txtIntensidadHoraria.Text != "" && !Validar.EsNumero(txtIntensidadHoraria.Text))
                sMensaje = "La Intensidad Horaria no es válida";
            else if (!string.IsNullOrWhiteSpace(txtCostoProgramado.Text) && !Validar.EsNumero(txtCostoProgramado.Text))
                sMensaje = "El Costo Programado no es válido";
            else if (!string.IsNullOrWhiteSpace(txtCodResponsable.Text) && string.IsNullOrWhiteSpace(txtEmpleado.Text))
                sMensaje = "El Responsable no es válido";

            // Created before the try so that the finally block can dispose it on every path
            // through the save, including redirects and caught errors.
            ActividadPrc ActPrc = new ActividadPrc(Motor);

            try
            {
                //  Chequeo de Errores de fondo.
                // VALIDA LLAVES FORÁNEAS 
                if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text) && ActPrc.ValidaCiudad(decimal.Parse(txtCodCiudad.Text)) == "")
                    sMensaje = "La Ciudad no existe";

                // Optional fields that are left empty are sent as DBNull.Value so that the stored
                // column becomes null rather than an empty string.
                if (txtCodResponsable.Text != "") oCodResponsable = txtCodResponsable.Text; else oCodResponsable = System.DBNull.Value;
                if (txtActividadLugar.Text != "") oActividadLugar = txtActividadLugar.Text; else oActividadLugar = System.DBNull.Value;
                if (txtActividadCupo.Text != "") oActividadCupo = txtActividadCupo.Text; else oActividadCupo = System.DBNull.Value;
                if (txtActividadCosto.Text != "") oActividadCosto = txtActividadCosto.Text; else oActividadCosto = System.DBNull.Value;
                if (txtCostoProgramado.Text != "") oCostoProgramado = txtCostoProgramado.Text; else oCostoProgramado = System.DBNull.Value;
                if (txtObs.Text != "") oObs = txtObs.Text; else oObs = System.DBNull.Value;
                if (txtCodInstitucion.Text != "") oCodInstitucion = txtCodInstitucion.Text; else oCodInstitucion = System.DBNull.Value;
                if (txtIntensidadHoraria.Text != "") oIntensidadHoraria = txtIntensidadHoraria.Text; else oIntensidadHoraria = System.DBNull.Value;

                // chkConfirmacion becomes visible only when ddlEstado_SelectedIndexChanged finds
                // the FINALIZA bits on the chosen state. Saving such a state then requires the box
                // to be ticked.
                if (chkConfirmacion.Visible && !chkConfirmacion.Checked)
                    sMensaje = "Es necesario la Confirmacion de la Seleccion de Estado";

                if (sMensaje == "")
                {
                    // Stays 0 in update mode, where the key comes from txtCodActividad instead.
                    decimal dConsecutivo = 0;

                    try
                    {
                        if (sModo == "I")
                        {
                            // Generar secuencial (la PK no tiene auto-incremento en BD)
                            dConsecutivo = decimal.Parse(Motor.ValorSecuencia("Actividad_TBS").ToString());
                            ActPrc.Insertar(dConsecutivo, decimal.Parse(TxtCodActividad1.Text), txtActividad1.Text,
                                            decimal.Parse(txtCodCiudad.Text), ddlEstado.SelectedItem.Value.ToString(),
                                            Fecha.ParseFechaHora(sFechaIni), Fecha.ParseFechaHora(sFechaFin),
                                            ddlModalidad.SelectedItem.Value.ToString(), oCodResponsable, oActividadLugar,
                                            oActividadCupo, oActividadCosto, oCostoProgramado, oObs,
                                            txtPublicar.Text, oCodInstitucion, oIntensidadHoraria);

                            // Redirección a la página principal
                            RedireccionDesdeCRUD();
                        }
                        else if (sModo == "U")
                        {
                            // The key comes from txtCodActividad, which CargarDatos filled when
                            // the page first loaded in mode "U".
                            ActPrc.Actualizar(
                                         decimal.Parse(txtCodActividad.Text),
                                         decimal.Parse(TxtCodActividad1.Text),
                                         txtActividad1.Text,
                                         decimal.Parse(txtCodCiudad.Text),
                                         ddlEstado.SelectedItem.Value.ToString(),
                                         Fecha.ParseFechaHora(sFechaIni),
                                         Fecha.ParseFechaHora(sFechaFin),
                                         ddlModalidad.SelectedItem.Value.ToString(),
                                         oCodResponsable,
                                         oActividadLugar,
                                         oActividadCupo,
                                         oActividadCosto.ToString(),
                                         oCostoProgramado,
                                         oObs,
                                         txtPublicar.Text,
                                         oCodInstitucion,
                                         oIntensidadHoraria
                                         );

                            // Redirección a la página principal
                            RedireccionDesdeCRUD(Modo: "U");
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                    catch (Exception Ex)
                    {
                        // A failure inside insert or update is logged and shown in place, and no
                        // redirect happens.
                        UtilHG.EventoCatch(Ex);
                        lblMensajes.Text = Ex.Message;
                    }
                }
                else
                {
                    // Shows only the last failing check, because each check overwrites sMensaje.
                    lblMensajes.Text = sMensaje;
                }
            }
            finally
            {
                if (ActPrc != null) ActPrc.Dispose();
            }
        }

        /// <summary>
        /// The lookup runs before the fields are cleared, so the result is ready when the
        /// description box is rewritten. An empty code clears both the description and the message.
        /// </summary>
        private void txtCodResponsable_TextChanged(object sender, EventArgs e)
        {
            string sDescripcion = "";
            // This local shadows the field of the same name, so this handler never changes the
            // state used by btnAceptar_Click.
            string sMensaje = "";

            if (txtCodResponsable.Text != "" && Validar.EsNumero(txtCodResponsable.Text))
                sDescripcion = bsBuscarDescripcionEmpleado.Valor(txtCodResponsable.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            if (txtCodResponsable.Text != "" && !Validar.EsNumero(txtCodResponsable.Text)) sMensaje = "El Código del Responsable no es válido";

            if (sMensaje == "" && txtCodResponsable.Text != "")
            {
                if (sDescripcion == "") sMensaje = "El Responsable no existe";
                else txtEmpleado.Text = sDescripcion;
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Opens the team or participant entry form for this activity once the capacity check
        /// passes. Modality "E" checks team capacity and "I" checks participant capacity; any other
        /// modality does nothing.
        /// </summary>
        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            string sCodActividad = txtCodActividad.Text.ToString();

            // The cupo text must be numeric before any capacity check. For example, an empty cupo
            // under modality "L" reaches the else branch and shows the cupo message.
            if (Validar.EsNumero(txtActividadCupo.Text))
            {
                if (ddlModalidad.SelectedItem.Value.ToString() == "E")
                {
                    using (EquipoBD EquipoBD = new EquipoBD(Motor))
                    {
                        if (EquipoBD.ControlCupo(decimal.Parse(sCodActividad)))
                        {
                            // The navigation target is stored in the session before
                            // Response.Redirect. The one-argument overload ends the current
                            // response, so nothing after it runs.
                            Session["Navegar"] = new Navegar(enumModoNavegar.OpenResize100x100, "Default.aspx?IdMenu=BSEVAC&IdControl=BS/EquipoUC&Modo=I&CodActividad=" + sCodActividad);
                            Response.Redirect("Default.aspx?IdMenu=BSEVAC&IdControl=BS/EquipoUC&Modo=I&CodActividad=" + sCodActividad);
                        }
                        else lblMensajes.Text = "El cupo de Equipos inscritos en esta Actividad ya ha sido superado";
                    }
                }
                else if (ddlModalidad.SelectedItem.Value.ToString() == "I")
                {
                    using (ParticipanteBD ParticipanteBD = new ParticipanteBD(Motor))
                    {
                        if (ParticipanteBD.ControlCupoParticipantes(decimal.Parse(sCodActividad)))
                        {
                            Session["Navegar"] = new Navegar(enumModoNavegar.OpenResize100x100, "Default.aspx?IdMenu=BSEVAC&IdControl=BS/ParticipanteUC&Modo=I&CodActividad=" + sCodActividad + "&CodEquipo=0");
                            Response.Redirect("Default.aspx?IdMenu=BSEVAC&IdControl=BS/ParticipanteUC&Modo=I&CodActividad=" + sCodActividad + "&CodEquipo=0");
                        }
                        else lblMensajes.Text = "El cupo de Participantes inscritos en esta Actividad ya ha sido superado";
                    }
                }
            }
            else lblMensajes.Text = "El cupo para esta Actividad no es válido";
        }

        /// <summary>
        /// Unlike the responsible-person lookup, an empty city code is reported as invalid here,
        /// because the city is required.
        /// </summary>
        private void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            string sCiudad = "";
            using (ActividadPrc Prc = new ActividadPrc(Motor))
            {
                // Parsed only after the numeric check, so a text such as "abc" skips the lookup
                // instead of throwing.
                if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text)) sCiudad = Prc.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
            }

            string sMensaje;

            lblMensajes.Text = "";
            txtCiudad.Text = "";

            sMensaje = "";

            if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text)) sMensaje = "El Código de la Ciudad no es válido";

            if (sMensaje == "" && txtCodCiudad.Text != "")
            {
                if (sCiudad == "") sMensaje = "La Ciudad no existe";
                else txtCiudad.Text = sCiudad;
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Restyles the cupo label whenever modality changes, so the required marker matches the
        /// check in btnAceptar_Click.
        /// </summary>
        private void ddlModalidad_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlModalidad.SelectedItem.Value != "L") lblCupo.CssClass = "FormaEtiqueta";
            else lblCupo.CssClass = "FormaEtiquetaOpcional";
        }

        private void ddlEstado_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            try
            {
                // Revisar, si la opcion seleccionada es terminada
                using (ActividadPrc EstadoPrc = new ActividadPrc(Motor))
                {
                    // OpcionEstado returns a bit mask for the selected state. When both FINALIZA
                    // bits are set, the confirmation box appears. Otherwise the box is hidden and
                    // unticked, so an earlier tick cannot carry over to another state.
                    if ((EstadoPrc.OpcionEstado(ddlEstado.SelectedValue.ToString()) & FINALIZA) == FINALIZA)
                        chkConfirmacion.Visible = true;
                    else
                    {
                        chkConfirmacion.Visible = false;
                        chkConfirmacion.Checked = false;
                    }
                }
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Resolves a typed institution code to its name. btnAceptar_Click later rejects a
        /// non-empty code whose name box is still empty.
        /// </summary>
        private void txtCodInstitucion_TextChanged(object sender, EventArgs e)
        {
            string sInstitucion = "";

            using (ActividadPrc Prc = new ActividadPrc(Motor))
            {
                if (txtCodInstitucion.Text != "" && Validar.EsNumero(txtCodInstitucion.Text)) sInstitucion = Prc.ValidaInstitucion(decimal.Parse(txtCodInstitucion.Text));
            }

            string sMensaje;

            txtInstitucion.Text = "";

            sMensaje = "";

            // The message depends only on Validar.EsNumero, so how an empty code is treated rests
            // on that helper.
            if (!Validar.EsNumero(txtCodInstitucion.Text)) sMensaje = "El Código de la Institucion no es válido";

            if (sMensaje == "" && txtCodInstitucion.Text != "")
            {
                if (sInstitucion == "") sMensaje = "La Institucion no existe";
                else txtInstitucion.Text = sInstitucion;
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Resolves the activity-type code. An empty code clears the description without a message,
        /// and btnAceptar_Click then reports the missing type.
        /// </summary>
        private void TxtCodActividad1_TextChanged(object sender, EventArgs e)
        {
            string sActividad = "";
            using (ActividadPrc Prc = new ActividadPrc(Motor))
            {
                if (TxtCodActividad1.Text != "" && Validar.EsNumero(TxtCodActividad1.Text)) sActividad = Prc.ValidaActividadTipo(decimal.Parse(TxtCodActividad1.Text));
            }

            string sMensaje;

            lblMensajes.Text = "";
            TxtActividad.Text = "";

            sMensaje = "";

            if (TxtCodActividad1.Text != "" && !Validar.EsNumero(TxtCodActividad1.Text)) sMensaje = "El Código de la actividad no es válido";

            if (sMensaje == "" && TxtCodActividad1.Text != "")
            {
                if (sActividad == "") sMensaje = "La actividad no existe";
                else TxtActividad.Text = sActividad;
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Rebinds the list of files already linked to the current activity. The filter keeps only
        /// files that have a row in ActividadArchivo_TBS for the key in txtCodActividad.
        /// </summary>
        private void CargarArchivosAsignados()
        {
            using (new ArchivoBD(Motor))
            {
                ArchivoLsSel ArchivoLsSel = new ArchivoLsSel(Motor, false);

                // The key goes through Motor.Sql.Numero before it is put into the condition text,
                // so it appears as a numeric literal.
                ArchivoLsSel.Condicion = "A.CodArchivo = (Select AA.CodArchivo From ActividadArchivo_TBS AA Where AA.CodArchivo = A.CodArchivo And AA.CodActividad =" + Motor.Sql.Numero(txtCodActividad.Text) + ")";

                // Datos
                ArchivoLsSel.CargarDatos();
                lstArchivosAsignados.DataSource = ArchivoLsSel.DataSource;
                lstArchivosAsignados.DataTextField = ArchivoLsSel.DataTextField;
                lstArchivosAsignados.DataValueField = ArchivoLsSel.DataValueField;
                lstArchivosAsignados.DataBind();
            }
        } // CargarArchivosAsignados()

        /// <summary>
        /// Fills the searchable file list. With an empty name, no condition is set and all files
        /// are listed; otherwise DividirParaLike builds a LIKE filter on the file name.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                using (new ArchivoBD(Motor))
                {
                    ArchivoLsSel ArchivoLsSel = new ArchivoLsSel(Motor, false);

                    if (txtNombreArchivo.Text != "")
                        ArchivoLsSel.Condicion = Motor.Sql.DividirParaLike(txtNombreArchivo.Text, "A.ArchivoNombre");

                    // Datos
                    ArchivoLsSel.CargarDatos();
                    lstArchivos.DataSource = ArchivoLsSel.DataSource;
                    lstArchivos.DataTextField = ArchivoLsSel.DataTextField;
                    lstArchivos.DataValueField = ArchivoLsSel.DataValueField;
                    lstArchivos.DataBind();
                }
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Links every selected file in lstArchivos to the current activity, one InsertarArchivo
        /// call per item. SelectedIndex of -1 means nothing is selected.
        /// </summary>
        private void btnAdicionarArchivo_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstArchivos.SelectedIndex != -1)
                {
                    foreach (System.Web.UI.WebControls.ListItem li in lstArchivos.Items)
                    {
                        if (li.Selected)
                        {
                            using (ActividadPrc ActividadPrc = new ActividadPrc(Motor))
                            {
                                ActividadPrc.InsertarArchivo(decimal.Parse(txtCodActividad.Text), decimal.Parse(li.Value));
                                // The linked-file list is refreshed after each insert.
                                CargarArchivosAsignados();
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Unlinks every selected file from the current activity, then reloads the linked list once
        /// after the loop.
        /// </summary>
        private void btnEliminarArchivo_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstArchivosAsignados.SelectedIndex != -1)
                {
                    foreach (System.Web.UI.WebControls.ListItem li in lstArchivosAsignados.Items)
                    {
                        if (li.Selected)
                        {
                            using (ActividadPrc ActividadPrc = new ActividadPrc(Motor))
                            {
                                ActividadPrc.BorrarArchivo(decimal.Parse(txtCodActividad.Text), decimal.Parse(li.Value));
                            }
                        }
                    }
                    CargarArchivosAsignados();
                }
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// With an empty OPCIONES, all four button flags are enabled. A value with both FINALIZA
        /// bits, such as 3, uses the restricted flags. A value such as 1 or 2 makes no
        /// ConfigurarBotones call.
        /// </summary>
        public override void Configuracion()
        {
            if (!string.IsNullOrWhiteSpace(sOpciones))
            {
                if ((int.Parse(sOpciones) & FINALIZA) == FINALIZA)
                    ConfigurarBotones(false, false, true, true);
            }
            else ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the activity named in the request unless OPCIONES carries both FINALIZA bits,
        /// then redirects with mode "D".
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            if (!string.IsNullOrWhiteSpace(sOpciones) && (int.Parse(sOpciones) & FINALIZA) == FINALIZA)
            {
                MostrarMensajes("Este Registro no se puede Eliminar, El Estado del Programa no lo permite", ExcepcionTipo.Advertencia);
            }
            else
            {
                string sCodActividad = Page.Request.Params["CODACTIVIDAD"];

                try
                {
                    using (ActividadPrc ActividadPrc = new ActividadPrc(Motor))
                    {
                        ActividadPrc.Borrar(decimal.Parse(sCodActividad));
                    }
                    RedireccionDesdeCRUD(Modo: "D");
                }
                catch (ApplicationException Ex)
                {
                    lblMensajes.Text = Ex.Message;
                }
                catch (Exception Ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "BS", "ActividadUC");
                }
            }
        }
    }
}
